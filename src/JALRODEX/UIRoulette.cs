/*
 * Drives a slot-style roulette strip. While IsRolling is set, Update scrolls the image down at a
 * random speed and wraps it back to the top. PlayRouletteAni stops the scroll and plays a separate
 * animation object for delayTime. RouletteEnding then tweens the strip to the stop position for
 * the result, and RouletteAniEnd shows a colored result line a second later. InitRoulette restores
 * the rolling state for the next spin.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIRoulette : MonoBehaviour
	{
		public GameObject AnimationObj;
		public GameObject RouletteImg;
		public Image RouletteLine;
		public GameObject CircleImg;

		int[] stopOrder = new int[3];

		/// <summary>
		/// Local y positions of the strip: it wraps from EndPos back to StartPos, and results 4, 3
		/// and 2 stop at the heart, star and dia positions.
		/// </summary>
		float StartPos = 540.0f;
		float HeartEndPos = -423.3f;
		float StarEndPos = -309.7f;
		float DiaEndPos = -200f;
		float EndPos = -468.2f;

		float rollingSpeed;
		public bool IsRolling = true;

		int RouletteResult;
		bool FinishRoulette;

		void Start()
		{
			// The integer overload is used, so the speed is a whole number from 100 to 999 units
			// per second.
			rollingSpeed = UnityEngine.Random.Range (100, 1000);
		}

		void Update()
		{
			if (IsRolling)
			{
				RouletteImg.transform.localPosition -= new Vector3(0, rollingSpeed * Time.deltaTime, 0);

				if (RouletteImg.transform.localPosition.y <= EndPos)
				{
					RouletteImg.transform.localPosition = new Vector3 (0, StartPos, 0);
					rollingSpeed = UnityEngine.Random.Range (100, 1000);
				}
			}
		}

		public void InitRoulette()
		{
			IsRolling = true;
			AnimationObj.SetActive (false);
			RouletteImg.transform.localPosition = new Vector3 (0, StartPos, 0);
			RouletteImg.SetActive (true);
			CircleImg.SetActive (false);
			RouletteLine.gameObject.SetActive (false);
		}

		public void PlayRouletteAni(int finalNum, float delayTime, bool isFinish)
		{
			IsRolling = false;
			RouletteResult = finalNum;
			FinishRoulette = isFinish;
			RouletteImg.SetActive (false);
			AnimationObj.SetActive (true);

			StartCoroutine (ChangeRouletteImg (delayTime));
		}

		IEnumerator ChangeRouletteImg(float delayTime)
		{
			yield return new WaitForSeconds (delayTime);
			RouletteImg.transform.localPosition = new Vector3 (0, StartPos, 0);
			AnimationObj.SetActive (false);
			RouletteImg.SetActive (true);
			
			RouletteEnding ();
		}

		public void RouletteEnding()
		{
			Hashtable ht = new Hashtable ();

			// Only results 2, 3 and 4 get a target position.
			if (RouletteResult == 4)
				ht.Add ("position", new Vector3 (0, HeartEndPos, 0));
			else if (RouletteResult == 3)
				ht.Add ("position", new Vector3 (0, StarEndPos, 0));
			else if (RouletteResult == 2)
				ht.Add ("position", new Vector3 (0, DiaEndPos, 0));

			ht.Add ("islocal", true);
			ht.Add ("time", 1.0f);
			if (FinishRoulette)
			{
				// Only the final spin notifies UIAffinityTalk, by sending RouletteEnd to its
				// object when the tween ends.
				ht.Add ("onCompleteTarget", UIAffinityTalk.Instance.gameObject);
				ht.Add ("onComplete", "RouletteEnd");
			}
			ht.Add ("easetype", iTween.EaseType.easeOutExpo);
			iTween.MoveTo (RouletteImg, ht);

			StartCoroutine (RouletteAniEnd ());
		}

		IEnumerator RouletteAniEnd()
		{
			// Waits the same 1 second as the move tween, so the line appears when the strip stops.
			yield return new WaitForSeconds (1.0f);

			string spriteString = string.Empty;
			if (RouletteResult == 2)
			{
				spriteString = "affinity_line_blue";
			}
			else if (RouletteResult == 3)
			{
				spriteString = "affinity_line_yellow";
			}
			else if (RouletteResult == 4)
			{
				spriteString = "affinity_line_purple";
				CircleImg.SetActive (true);
			}

			RouletteLine.sprite = AssetBundleLoader.Instance.LoadSprite (spriteString);
			RouletteLine.gameObject.SetActive (true);
		}
	}
}
