using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// Pages a horizontal ScrollRect: screenCount screens, of which currentScreen is shown. The
	/// content glides to the current screen unless a drag or an outside tween moves it (then
	/// StopScrollSmooth; the tween ends with StartScrollSmooth). A drag end picks the nearest screen
	/// and tells _scrollListener's OnScroll(UIScrollView). The drag calls come from the scroll's
	/// event trigger.
	/// </summary>
	public class UIScrollView : MonoBehaviour
	{
		[SerializeField]
		private ScrollRect _scrollRect;

		// Receives OnScroll(UIScrollView) after a drag has picked a screen.
		[SerializeField]
		private GameObject _scrollListener;

		// How fast the content glides to the current screen (share of the way a second).
		[SerializeField]
		private float _smoothSpeed = 10f;

		public int currentScreen;
		public int screenCount = 1;

		private bool _isSmooth = true;
		private bool _isDragging;
		private Action _onDragEnd;
		private Action _onDrag;

		public void SetDragAction(Action onDragEnd, Action onDrag)
		{
			_onDragEnd = onDragEnd;
			_onDrag = onDrag;
		}

		/// <summary>
		/// Back to the first screen.
		/// </summary>
		public void Reset()
		{
			currentScreen = 0;
			_isDragging = false;
			_isSmooth = true;
			_scrollRect.horizontalNormalizedPosition = 0f;
		}

		/// <summary>
		/// Pages over count screens from now on.
		/// </summary>
		public void ResetPivot(int count)
		{
			screenCount = Mathf.Max(count, 1);
			currentScreen = Mathf.Clamp(currentScreen, 0, screenCount - 1);
		}

		public void StopScrollSmooth()
		{
			_isSmooth = false;
		}

		public void StartScrollSmooth()
		{
			_isSmooth = true;
		}

		public void OnBeginDrag()
		{
			_isDragging = true;
		}

		public void OnDrag()
		{
			if (_onDrag != null)
			{
				_onDrag();
			}
		}

		public void OnEndDrag()
		{
			_isDragging = false;
			_isSmooth = true;
			currentScreen = Mathf.Clamp(Mathf.RoundToInt(_scrollRect.horizontalNormalizedPosition * (screenCount - 1)), 0, screenCount - 1);

			if (_scrollListener != null)
			{
				_scrollListener.SendMessage("OnScroll", this, SendMessageOptions.DontRequireReceiver);
			}
			if (_onDragEnd != null)
			{
				_onDragEnd();
			}
		}

		void Update()
		{
			if (!_isSmooth || _isDragging || screenCount < 2)
			{
				return;
			}

			float target = (float)currentScreen / (screenCount - 1);
			float position = _scrollRect.horizontalNormalizedPosition;
			_scrollRect.horizontalNormalizedPosition = Mathf.Lerp(position, target, Mathf.Clamp01(_smoothSpeed * Time.unscaledDeltaTime));
		}
	}
}
