/*
 * A Unity component for one chapter on the world map: it shows the chapter image and its shadow,
 * sizes a LayoutElement to match the image, and passes act and difficulty work to a
 * UIActIconController. Initialize must run before Start, because Start uses the stored map and
 * chapter index. Start sets up the icon controller and activates the acts that StageHelper reports
 * as opened. It then selects the act from Sharing.CurrentAct when StageHelper.IsLastChapter
 * returns true. Awake caches the transforms that Transform and PositionX read.
 */
using UnityEngine;

namespace JALRODEX
{
#region <=== UIChapter
	public class UIChapter : MonoBehaviour
	{
		[SerializeField] UIActIconController 					_uiActIconController;
		[SerializeField] UnityEngine.UI.LayoutElement			_layoutElement;
		[SerializeField] UnityEngine.UI.Image 					_chapterImage;
		[SerializeField] UnityEngine.UI.Image					_chapterImageShadow;

		UIWorldMap												_uiWorldMap;
		/// <summary>
		/// Stays -1 until Initialize sets it, and Start uses it for the table lookup and the
		/// StageHelper queries.
		/// </summary>
		int 													_chapterIndex = -1;
		int														_openedActCount;

		#region Static Variables
		float 													_speed = 10.0f;
		#endregion

		#region Cache
		Transform 												_transform;
		RectTransform											_rectTransform;
		Vector2													_center;
		float													_screenWidth;
		float													_localWidth;
		float													_ratio;		
		#endregion

		#region Transition
		Vector3													_initLocation;
		Vector3													_initScale;
		Color													_initColor;
		public float 											fadeSpeed 		= 4;
		public float 											fadeTime 		= 8;
		int 													IsFocusType;
		#endregion		

		public int 							ChapterIndex 				{ get { return _chapterIndex; } }

		public Vector2 						CenterRatio 				{
											get { return _center; }
											set { _center = value; }
											}

		public Transform 					Transform 					{ get { return _transform; } }
		public float 						PositionX 					{ get { return _rectTransform.anchoredPosition.x; } }
		public UIActIconController 			UIActIconController 		{ get { return _uiActIconController; } }

		#region Initialize
		/// <summary>
		/// Only stores the map and chapter index for Start. The icon controller gets no setup here.
		/// </summary>
		public void Initialize(UIWorldMap uiWorldMap, int chapterIndex, int lastActIndex)
		{
			_uiWorldMap = uiWorldMap;
			_chapterIndex = chapterIndex;
		}

		public Vector2 GetChapterImageSize()
		{
	        RectTransform rt = _chapterImage.GetComponent<RectTransform>();
			return rt.sizeDelta;
		}

		public void SetChapterImageSizeX(float sizeDeltaX)
		{
			_layoutElement.preferredWidth = sizeDeltaX;
		}

		public void SetChapterImageSize(Vector2 sizeDelta)
		{
	        _layoutElement.preferredWidth = sizeDelta.x;
	        _layoutElement.preferredHeight = sizeDelta.y;
		}

		/// <summary>
		/// SetNativeSize resizes the image's RectTransform to the sprite's size, and that size goes
		/// into the LayoutElement so the parent layout gives the chapter the image's full area.
		/// </summary>
		public void SetChapterImage(Sprite sprite)
		{
	        _chapterImage.sprite = sprite;
			_chapterImage.SetNativeSize();
	        RectTransform rt = _chapterImage.GetComponent<RectTransform>();
	        _layoutElement.preferredWidth = rt.sizeDelta.x;
	        _layoutElement.preferredHeight = rt.sizeDelta.y;
		}

		public void SetChapterImageShadow(Sprite sprite)
		{
	        _chapterImageShadow.sprite = sprite;
			_chapterImageShadow.SetNativeSize();
		}

		public int GetStartActIndex()
		{
			// Looks up this chapter's row in the shared tables, so _chapterIndex must already be
			// set to an index the table holds.
			TRChapter trChapter = Tables.Instance.GetChapter(_chapterIndex);
			return trChapter.StartActIndex;
		}

		public void SetClearCount(int clearCount)
		{
			_openedActCount = clearCount;
		}
		#endregion

		public void OpenActs()
		{
			// Recomputes the count from StageHelper, which replaces any value passed to
			// SetClearCount.
			_openedActCount = StageHelper.GetOpenedActCount(_chapterIndex);
		}

		#region Show/Hide
		public void Show() 
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
		#endregion

		public void ActivateAct(int index)
		{
		}

		public void ChangeDifficulty(StageDifficulty stageDifficulty)
		{
			_uiActIconController.ChangeDifficulty(stageDifficulty);
		}

		#region MonoBehaviour
		void Awake()
		{
			// Cached once here so that the Transform and PositionX getters do not call
			// GetComponent each time.
			_transform = GetComponent<Transform>();		
			_rectTransform = GetComponent<RectTransform>();					
		}

		void Start()
		{		
			_openedActCount = StageHelper.GetOpenedActCount(_chapterIndex);

			// The controller must be initialized before InitializeActIcons and ActivateAct run,
			// and it takes the difficulty from the shared Sharing state.
			_uiActIconController.Initialize(_uiWorldMap, _chapterIndex, GetStartActIndex(), (StageDifficulty)Sharing.CurrentDifficulty);
			_uiActIconController.InitializeActIcons();

			int focusActIndex = -1;

			// Activates acts 0 through _openedActCount - 1 in order. When the count is 0, no act
			// is activated.
			for(int ai=0; ai<_openedActCount; ai++)
			{
				_uiActIconController.ActivateAct(ai);
				focusActIndex = _uiActIconController.GetActIndex(ai);
			}

			// 현재 스테이지로 포커스
			focusActIndex = Sharing.CurrentAct;		

			if (StageHelper.IsLastChapter(_chapterIndex, focusActIndex))
	        {
	            _uiActIconController.SelectCurrentAct(focusActIndex);
	        }				
		}	

		void OnDestroy() 
		{
		}
		#endregion
	}
#endregion 	// <=== UIChapter
}
