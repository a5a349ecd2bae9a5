/*
 * Shows one party member's portrait and level in the sweep results and plays a frame-by-frame
 * level-up badge. SetSweepParty records which Sharing.Party entry this slot reads; ShowLevelUp
 * later re-reads that entry's level and restarts the badge.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace JALRODEX
{
	public class SweepParty : MonoBehaviour {
		public Image CharImage;
		public Text Level;
		public Image LevelUp;
		public Sprite[] LevelUpSprite;

		private int charArrayIndex;
		Coroutine lastRoutine;
		WaitForSeconds _levelUpAnimationWait;

		void Start()
		{
			LevelUp.gameObject.SetActive (false);

		}
		
		public void SetSweepParty(int index)
		{
			charArrayIndex = index;

			CharImage.sprite = AssetBundleLoader.Instance.LoadSprite("affinity_img_character_" + Sharing.Party[charArrayIndex].Definition.Path);

			Level.text = Sharing.Party[charArrayIndex].Level.ToString();
		}

		public void ShowLevelUp()
		{
			// Stopping the previous run makes a repeated level-up restart from the first frame
			// instead of two coroutines swapping sprites.
			if (lastRoutine != null)
				StopCoroutine (lastRoutine);
			
			LevelUp.sprite = null;
			LevelUp.gameObject.SetActive (true);

			Level.text = Sharing.Party[charArrayIndex].Level.ToString();
			_levelUpAnimationWait = new WaitForSeconds(0.05f);
			lastRoutine = StartCoroutine(LevelUpAnimation());
		}
		IEnumerator LevelUpAnimation()
		{
			// Each sprite is held 0.05 s. With an empty LevelUpSprite array the badge is hidden at
			// once.
			for (int i = 0; i < LevelUpSprite.Length; i++) 
			{
				LevelUp.sprite = LevelUpSprite[i];
				yield return _levelUpAnimationWait;
			}
			LevelUp.gameObject.SetActive (false);
		}
}
}
