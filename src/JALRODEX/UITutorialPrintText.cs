/*
 * Shows a full-screen tutorial text panel that passes one tap on to a registered callback. SetText
 * reparents the panel under the battle grid and sizes it to the CanvasScaler reference resolution
 * with a top-left pivot. It fills the text from the string table and arms a 0.5 second timer that
 * Update ticks. Taps before the timer expires are ignored.
 */
using UnityEngine;
using System;

namespace JALRODEX
{
	public class UITutorialPrintText : MonoBehaviour 
	{
		[SerializeField]
		private UnityEngine.UI.Text _text;

		private OnSimpleMessageDelegate OnEvent;
		private bool _isOnClickable;

		private Timer _waitTimer = new Timer();
		private float _waitTime = 0.5f;

		public void SetText(int stringIndex)
		{
			transform.SetParent(UIBattle.Instance.Grid, false);

			float referenceResolutionX = GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution.x;
			float referenceResolutionY = GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution.y;

			GetComponent<RectTransform>().pivot = new Vector2(0.0f, 1.0f); 
			GetComponent<RectTransform>().sizeDelta = new Vector2(referenceResolutionX, referenceResolutionY); 

			// Moving by half the size centres the panel on the parent's origin. For 1280x720 the
			// position is (-640, 360).
			transform.localPosition = new Vector3(-referenceResolutionX/2f, referenceResolutionY/2f, 0 );
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			_isOnClickable = false;

			_waitTimer.SetTimer(_waitTime);
			_waitTimer.SetTimeOverAction(this, OnPrintTextWaitTimeOver);

			_text.text = Tables.Instance.GetString(stringIndex);
		}

		private void Update()
		{	
			_waitTimer.Update();
		}

		public void OnPrintTextWaitTimeOver(System.Object sender)
		{
			_isOnClickable = true;
		}

		public void OnClickText()
		{
			if(OnEvent != null)
			{
				if(_isOnClickable)
				{
					// The flag is cleared before the callback runs, so each SetText allows at most
					// one callback. No callback is set means the tap is dropped without using up
					// the flag.
					_isOnClickable = false;
					OnEvent(this);
				}
			}
		}

		public void SetEvent(OnSimpleMessageDelegate onEventCallback)
		{
			OnEvent = onEventCallback;
		}

		public void UnsetEvent()
		{
			OnEvent = null;	
		}
	}
} // namespace JALRODEX
