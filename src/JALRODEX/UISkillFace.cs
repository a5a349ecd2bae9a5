/*
 * Plays a short two-portrait cut-in in which each UIFace slides its image in from the left to its
 * layout x position, waits, and then reports completion. SetActive activates the object, restarts
 * both face animations with halved durations and tweens two white lines with iTween. Only
 * _faces[0] has a completion callback, and that callback deactivates the whole object, so how long
 * the cut-in lasts depends on the first face.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UISkillFace : MonoBehaviour
	{
		[Serializable]
		public class UIFace
		{
			[SerializeField] private Image _face;
			/// <summary>
			/// Resting x position read from the layout in Awake; the slide ends here.
			/// </summary>
			private float _destination;
			private RectTransform _faceTransform;
			
			private OnWhateverDelegate OnCompleted;
			public OnWhateverDelegate OnCompletedCallback { set { OnCompleted = value; } }

			public void Awake()
			{
				_faceTransform = _face.GetComponent<RectTransform>();
				if (_faceTransform == null)
				{
					AppHelper.Quit("Failed: _faceTransform = _face.GetComponent<RectTransform>()");
					return;
				}
				
				_destination = _faceTransform.localPosition.x;
			}
			
			public void OnDestroy()
			{
				if (_face != null)
				{
					_face.sprite = null;
				}
			}

			public void SetActivate(Sprite face, MonoBehaviour monoBehaviour, float d1, float d2)
			{
				if (face != null)
				{
					_face.sprite = face;

					// 출발위치를 화면 밖에 잡는다.
					Vector3 pos = _faceTransform.localPosition;
					// Example: a face 200 units wide starts at x = -300, one and a half widths to
					// the left of its local origin.
					pos.x = -_faceTransform.sizeDelta.x * 1.5f;
					_faceTransform.localPosition = pos;

					monoBehaviour.StartCoroutine(AnimateFace(d1, d2));
				}
				
				// A null sprite hides the face and starts no animation; for _faces[0], that also
				// means no completion callback runs.
				_face.gameObject.SetActive(face != null);
			}

			private IEnumerator AnimateFace(float duration1, float duration2)
			{
				Vector3 pos = _faceTransform.localPosition;
				// The speed makes the slide cover the distance in duration1 real seconds, and the
				// clamp stops it exactly on the destination; a start at or past the destination
				// skips the loop.
				float speed = (_destination - pos.x) / duration1;
				while (pos.x < _destination)
				{
					pos.x += speed * TimeHelper.DeltaRealTime;
					pos.x = (pos.x > _destination) ? _destination : pos.x;
					_faceTransform.localPosition = pos;
					yield return null;
				}
				
				// 타이머를 쓰면 다음 프레임까지 지연되서 여기서는 Time을 직접 사용.
				float destTime = Time.realtimeSinceStartup + duration2;
				while (Time.realtimeSinceStartup < destTime)
				{
					yield return null;
				}

				if (OnCompleted != null)
				{
					OnCompleted();
				}
			}
		}
		
		[SerializeField] private UIFace[] _faces;
		[SerializeField] private Image _backFocus;
		[SerializeField] private Image _back;
		[SerializeField] private float _duration1 = 0.4f;
		[SerializeField] private float _duration2 = 0.4f;
		[SerializeField]private GameObject CharFace;
		public GameObject WhiteLine_Top;
		public GameObject WhiteLine_Bot;

		private float _destination;
		private bool _IsbackFocus;

		private RectTransform _faceTransform;

		private void Awake()
		{
			useGUILayout = false;
			
			for (int i = 0; i < _faces.Length; i++)
			{
				_faces[i].Awake();
			}

			// Only the first face reports completion, and its completion hides this object.
			_faces[0].OnCompletedCallback = OnCompleted;
			// Starts hidden; SetActive turns it on.
			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			for (int i = 0; i < _faces.Length; i++)
			{
				_faces[i].OnDestroy();
			}
		}

		private void OnCompleted()
		{
			gameObject.SetActive(false);
		}
		public void SetFocus(bool _isFocus)
		{
			_IsbackFocus = _isFocus;
		}

		public void SetActive(Sprite face1, Sprite face2)
		{
			if (gameObject.activeSelf == true)
			{
				// The face coroutines run on this component, so stopping them here cancels the old
				// slides, the old waits and the old run's completion callback before the restart.
				StopAllCoroutines();
			}
			
			// 이게 꺼져 있으면 코루틴이 작동하지 않는다.
			gameObject.SetActive(true);
			_backFocus.gameObject.SetActive(true);
			
			// 그런 상황에서 바로 false로 바꾸면? 끝.
			if(gameObject.activeSelf == false)
				return;

			// Both durations are halved, so with the defaults each slide and each wait takes 0.2
			// seconds.
			_faces[0].SetActivate(face1, this, _duration1 * 0.5f, _duration2 * 0.5f);
			_faces[1].SetActivate(face2, this, _duration1 * 0.5f, _duration2 * 0.5f);

			// The lines are reset to x = 950 and x = -950 each time, then both tween inward to x =
			// -340 and x = 340 in local space over 0.4 seconds.
			WhiteLine_Top.transform.localPosition = new Vector3(950, 56, 0);
			WhiteLine_Bot.transform.localPosition = new Vector3(-950, -55, 0);
			Hashtable args = new Hashtable();
			args.Add("position", new Vector3(-340, 56, 0));
			args.Add("islocal", true);
			args.Add("time", 0.4f);
			args.Add("easetype", iTween.EaseType.easeInOutCirc);
			iTween.MoveTo(WhiteLine_Top, args);

			Hashtable args2 = new Hashtable();
			args2.Add("position", new Vector3(340, -55, 0));
			args2.Add("islocal", true);
			args2.Add("time", 0.4f);
			args2.Add("easetype", iTween.EaseType.easeInOutCirc);
			iTween.MoveTo(WhiteLine_Bot, args2);
		}
	}
}
