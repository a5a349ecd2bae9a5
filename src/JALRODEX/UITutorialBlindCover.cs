/*
 * Builds a tutorial overlay that darkens the whole 1280x720 reference layout except one
 * rectangular hole, and can point a finger at that hole. SetPoint reparents the overlay under the
 * battle grid and arms a 0.5 second timer, which Update ticks; when it expires, the timer only
 * sets the clickable flag. SetPoint then sizes four cover strips around the hole's min and max
 * corners. Coordinates run from the top-left with y growing downward, so y values are negated when
 * they become local positions.
 */
using UnityEngine;
using System;

namespace JALRODEX
{
	public class UITutorialBlindCover : MonoBehaviour 
	{
		private Vector2 _min;
		private Vector2 _max;
		[SerializeField]
		private UnityEngine.UI.Image[] _cover;
		[SerializeField]
		private GameObject _tutorialFinger;
		[SerializeField]
		private GameObject _grid;

		private OnSimpleMessageDelegate OnEvent;
		private bool _isOnClickable;

		private Timer _waitTimer = new Timer();
		private float _waitTime = 0.5f;

		private void Start()
		{

		}

		public void SetPoint(Vector2 min, Vector2 max)
		{	
			// Passing false to SetParent keeps the local values rather than the world position,
			// and the next line then resets the local position to the origin.
			transform.SetParent(UIBattle.Instance.Grid, false);
			transform.localPosition = new Vector3(0f, 0f, 0f);

			gameObject.AddComponent<UIRatioFixer>();

			_waitTimer.SetTimer(_waitTime);
			_waitTimer.SetTimeOverAction(this, OnBlindWaitTimeOver);

			_min = min;
			_max = max;
			SetCover();
			_isOnClickable = false;
		}

		/// <summary>
		/// Lays out the left, top, bottom and right strips, each placed by its top-left corner.
		/// With min (400,200) and max (600,300), the left strip is 400x720 at (0,0), the top is
		/// 200x200 at (400,0), the bottom is 200x420 at (400,-300), and the right is 680x720 at
		/// (600,0).
		/// </summary>
		private void SetCover()
		{
			float referenceResolutionX = 1280;
			float referenceResolutionY = 720;

			Vector2 sizeDelta;
			
			sizeDelta.x = _min.x;
			sizeDelta.y = referenceResolutionY;

			Vector3 localPosition;
			localPosition.x = 0;
			localPosition.y = 0;
			localPosition.z = 0;

			_cover[0].gameObject.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			_cover[0].gameObject.transform.localPosition = localPosition;

			sizeDelta.x = _max.x - _min.x;
			sizeDelta.y = _min.y;

			localPosition.x = _min.x;
			localPosition.y = 0;
			localPosition.z = 0;
			
			_cover[1].gameObject.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			_cover[1].gameObject.transform.localPosition = localPosition;

			sizeDelta.x = _max.x - _min.x;
			sizeDelta.y = referenceResolutionY - _max.y;
			
			localPosition.x = _min.x;
			localPosition.y = _max.y* (-1);
			localPosition.z = 0;

			_cover[2].gameObject.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			_cover[2].gameObject.transform.localPosition = localPosition;

			sizeDelta.x = referenceResolutionX - _max.x;
			sizeDelta.y = referenceResolutionY;
			
			localPosition.x = _max.x;
			localPosition.y = 0;
			localPosition.z = 0;
			
			_cover[3].gameObject.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			_cover[3].gameObject.transform.localPosition = localPosition;
		}

		public void SetTutorialFinger(int fingerType)
		{
			// Type 0 means no finger. Any other value gets the same finger.
			if(fingerType == 0)
			{
				return;
			}

			Vector2 sizeDelta;
			
			sizeDelta.x = _max.x - _min.x;
			sizeDelta.y = _max.y - _min.y;
			
			Vector3 localPosition;
			localPosition.x = _min.x;
			localPosition.y = _min.y* (-1);
			localPosition.z = 0;
			
			// Sizes the grid to exactly the hole and places it at the hole's top-left corner, so
			// the finger child is positioned relative to the hole.
			_grid.gameObject.GetComponent<RectTransform>().sizeDelta = sizeDelta;
			_grid.gameObject.transform.localPosition = localPosition;

			GameObject prefabTutorialFinger = AppHelper.LoadResource ("Prefabs/Tutorial/", "TutorialFinger") as GameObject;
			_tutorialFinger = AppHelper.AddChild (_grid, prefabTutorialFinger);

			Vector2 offset = new Vector2(0, 0);

			offset.x = 50;
			offset.y = 70;
			
			_tutorialFinger.transform.localPosition = new Vector3(offset.x ,offset.y ,0 );
			// The finger is offset 50 right and 70 up inside the grid and turned 180 degrees about
			// z.
			_tutorialFinger.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
		}

		public void SetActivateCover(bool bVisible)
		{	
			for(int i = 0; i < _cover.Length; i++)
			{
				_cover[i].gameObject.SetActive(bVisible);
			}
		}

		private void Update()
		{	
			_waitTimer.Update();
		}

		public void OnBlindWaitTimeOver(System.Object sender)
		{
			_isOnClickable = true;
		}

		public void OnClickImage()
		{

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
