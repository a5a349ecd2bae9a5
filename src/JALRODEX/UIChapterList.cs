/*
 * Presents the chapters of the current world as a scrolling list of buttons, latest reached
 * chapter first, each with a star sprite chosen from its achievement state. Show activates the
 * panel and hides every pooled button. It then reactivates or instantiates only as many buttons as
 * GetClearCount allows and fills them from the table data. Achievement data comes from the
 * UIWorldMap passed to SetUIWorldMap, so that call must happen before the list is shown, and
 * chapter button clicks go back to the same map. Every physics step the scroll position is read to
 * swap the top and bottom arrow sprites.
 */
namespace JALRODEX
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;


    public class UIChapterList : MonoBehaviour
    {
        [SerializeField] private ScrollRect _scroll;
        [SerializeField] private Text _title;
        [SerializeField] private RectTransform _chapterListContentTransform = null;
        [SerializeField] private GameObject _chapterButtonPrefab = null;
        [SerializeField] private Image _buttonText = null;
		/// <summary>
		/// Both star arrays are indexed 0 to 3 by GetChapterAchievementStarSprite, so each needs at
		/// least four sprites.
		/// </summary>
		[SerializeField] private Sprite[] _goldStarSprites = null;
		[SerializeField] private Sprite[] _silverStarSprites = null;
		/// <summary>
		/// Indexed by the integer value of ChapterStageListArrowState; _listArrow[0] shows the top
		/// arrow and _listArrow[1] the bottom one.
		/// </summary>
		[SerializeField] private Sprite[] _topArrowSprite = null;
		[SerializeField] private Sprite[] _bottomArrowSprite = null;
		[SerializeField] private Image[] _listArrow = null;

        public RectTransform ChapterListContent { get { return _chapterListContentTransform; } }
        public ScrollRect ScrollRect { get { return _scroll; } }
		
		private int _chapterIndex = -1;
        /// <summary>
        /// Pool of created buttons reused across Show calls; it only grows, and entries that are
        /// not needed are hidden rather than destroyed.
        /// </summary>
        private List<UIChapterButton> _chapterList = null;
		private UIWorldMap _uiWorldMap = null;
		private float _contentNormalizedVerticalPosition = 0.0f;
		
        void Awake()
        {
            useGUILayout = false;
            // The panel starts inactive until ChangeChapterList calls Show.
            Hide();
        }

		void FixedUpdate()
		{
			// 스크롤 버튼 스프라이트 갱신
			_contentNormalizedVerticalPosition = _scroll.normalizedPosition.y;
			UpdateListArrowSprite();
		}

        void OnDestroy()
        {
            _title.font = null;
			if (_chapterList != null)
			{
				for (int i=0; i < _chapterList.Count; ++i)
				{
					if (_chapterList[i] != null)
					{
						// Destroys the button components held in the pool, then drops the list.
						DestroyImmediate(_chapterList[i]);
					}
				}
				_chapterList.Clear();
				_chapterList = null;
		
			}
    	}
	
		void InitStateList()
		{
			if (_chapterList == null)
			{
				_chapterList = new List<UIChapterButton>();
				if (_chapterList == null)
				{
					AppHelper.Quit("Failed: _chapterList = new List<UIChapterButton>()");
					return;
				}
			}
			else
			{
				// Hiding every pooled button first means a shorter list after a world change
				// leaves no stale buttons visible.
				for (int i=0; i < _chapterList.Count; ++i)
				{
					_chapterList[i].gameObject.SetActive(false);
				}
			}
		}
		
		void UpdateListArrowSprite()
		{
			// 리스트의 위와 아래 부분에 있는 화살표를 리스트의 스크롤 위치에 따라 활성/비활성 시키는 함수
			if (_contentNormalizedVerticalPosition >= 1.0f)
            {
				SetTopArrowSprite(ChapterStageListArrowState.Disable);
				SetBottomArrowSprite(ChapterStageListArrowState.Enable);
			}
			else if (_contentNormalizedVerticalPosition <= 0.0f)
            {
				SetTopArrowSprite(ChapterStageListArrowState.Enable);
				SetBottomArrowSprite(ChapterStageListArrowState.Disable);
			}
			else {
				SetTopArrowSprite(ChapterStageListArrowState.Enable);
				SetBottomArrowSprite(ChapterStageListArrowState.Enable);
			}
		}

		void SetTopArrowSprite(ChapterStageListArrowState state)
		{
			_listArrow[0].sprite = _topArrowSprite[(int)state];
		}

		void SetBottomArrowSprite(ChapterStageListArrowState state)
		{
			_listArrow[1].sprite = _bottomArrowSprite[(int)state];
		}

	    public void SetUIWorldMap(UIWorldMap uiWorldMap)
		{
			_uiWorldMap = uiWorldMap;
		}

        public void ChangeChapterList(int worldIndex)
        {
            Show();
		}

        void Show()
        {
            gameObject.SetActive(true);
			// Stops leftover scroll momentum before the content is rebuilt.
			_scroll.StopMovement();
			InitStateList();
			SetWorldTitle();
			_chapterIndex = Sharing.Chapter;

			var worldIndex = Sharing.CurrentWorld;
			var world = Tables.Instance.GetWorld(worldIndex);
			var chapter_index = world.StartChapterIndex;
			
			int j = 0;
			int clearCount = GetClearCount();
			// Counting i down fills buttons from the latest chapter back to the first; with
			// clearCount 3 and a start index of 10, buttons 0, 1 and 2 get chapters 12, 11 and 10.
			for (int i=clearCount-1; i >= 0; --i)
			{
				UIChapterButton button = null;
				if (j < _chapterList.Count)
				{
					button = _chapterList[j];
					button.gameObject.SetActive(true);
				}
				else
				{
					// Grows the pool when more chapters are needed than buttons exist.
					button = AddNewChapter();
				}
				
				SetButton(button, chapter_index + i);
				j++;
			}
		}

        void SetWorldTitle()
        {
            var world = Tables.Instance.GetWorld(Sharing.CurrentWorld);
            _title.text = world.Name;
        }
		
        void SetButton(UIChapterButton button, int chapterIndex)
		{
			var chapter = Tables.Instance.GetChapter(chapterIndex);
			button.Set(chapterIndex, this, chapter.Name, chapter.Desc);

			int worldNumber = StageHelper.GetWorldNumberFromPack(Sharing.CurrentWorld);
			int chapterNumber = StageHelper.GetChapterNumberFromPack(chapterIndex);
			
            // The star sprite comes from the world map's achievement state for this chapter and
            // the current difficulty.
            button.ShowResultStars(GetChapterAchievementStar(worldNumber, chapterNumber, chapterIndex));
		}
		
		
		Sprite GetChapterAchievementStar(int worldNumber , int chapterNumber, int chapterIndex)
		{
			float achievementRatio = 0.0f;
			ChapterState chapterState = _uiWorldMap.GetChapterAchievement(worldNumber, chapterNumber, chapterIndex, out achievementRatio);
			StageDifficulty stageDifficulty = (StageDifficulty)Sharing.CurrentDifficulty;
			
			return GetChapterAchievementStarSprite(chapterState, stageDifficulty, achievementRatio);
		}
		
		Sprite GetChapterAchievementStarSprite(ChapterState chapterState, StageDifficulty stageDifficulty, float achievementRatio)
		{
			int silverStarImageIndex = 0;
			// Ratio thresholds: below a third picks sprite 0, a third up to two thirds picks 1,
			// two thirds up to three quarters picks 2, and three quarters or more picks 3; for
			// example 0.5 gives 1 and 0.8 gives 3.
			float[] standardAchievementList = new float[]{ 0.33333334f, 0.6666667f, 0.750000f, 1.0f};

			if (standardAchievementList[3] <= achievementRatio)
            {
				silverStarImageIndex = 3;
			}
			else if (standardAchievementList[2] <= achievementRatio)
            {
				silverStarImageIndex = 3;
			}
			else if (standardAchievementList[1] <= achievementRatio)
            {
			 	silverStarImageIndex = 2;
			}
			else if (standardAchievementList[0] <= achievementRatio)
            {
				silverStarImageIndex = 1;
			}
			else {
				silverStarImageIndex = 0;
			}
			
			int goldStarImageIndex = 0;
			// The gold sprite follows difficulty: Easy 1, Normal 2, Hard 3, any other value 0.
			switch (stageDifficulty)
			{
			case StageDifficulty.Easy:
				goldStarImageIndex = 1;
				break;
			case StageDifficulty.Normal:
				goldStarImageIndex = 2;
				break;
			case StageDifficulty.Hard:
				goldStarImageIndex = 3;
				break;
			default:
				break;
			}
			
			// A cleared chapter shows the silver sprite for its ratio, a fully cleared one the
			// gold sprite for the difficulty, and any other state the first silver sprite.
			switch (chapterState)
			{
			case ChapterState.Clear:
				return _silverStarSprites[silverStarImageIndex];
			case ChapterState.AllClear:
				return _goldStarSprites[goldStarImageIndex];
			default:
				break;
			}
			
			return _silverStarSprites[0];
		}
		
		/// <summary>
		/// Maps the chapter state to a count: Open or any unlisted state gives 0, Clear gives 1,
		/// AllClear gives 2.
		/// </summary>
		int GetChapterAchievementCount(int worldNumber , int chapterNumber, int chapterIndex)
		{
			float achievementRatio = 0.0f;
			ChapterState chapterState = _uiWorldMap.GetChapterAchievement(worldNumber, chapterNumber, chapterIndex, out achievementRatio);
			switch (chapterState)
			{
			case ChapterState.Open:
				return 0;
			case ChapterState.Clear:
				return 1;
			case ChapterState.AllClear:
				return 2;
			default:
				break;	
			}
			
			return 0;
		}

		
		UIChapterButton AddNewChapter()
        {
            var go = Instantiate(_chapterButtonPrefab) as GameObject;
            if (go == null)
            {
                AppHelper.Quit("Failed: go = Instantiate(" + _chapterButtonPrefab.name + ") as GameObject");
                return null;
            }

            // The new button is registered in the pool so later Show calls reuse it.
            UIChapterButton chapterButton = CustomHelper.GetSafeComponent<UIChapterButton>(go);
            _chapterList.Add(chapterButton);
            return chapterButton;
        }
		
		int GetClearCount()
		{
			var world = Tables.Instance.GetWorld(Sharing.CurrentWorld);
            var startIndex = world.StartChapterIndex;
            var endIndex = world.EndChapterIndex;
			var index = StageHelper.GetChapterIndexFromSingle(UserGoodsInfo.CurrentDifficulty, UserGoodsInfo.CurrentWorld, UserGoodsInfo.CurrentChapter);
			// Offset of the user's current chapter within this world, clamped to the world's
			// range, plus one; with start 10 and 5 chapters, index 12 gives 3, index 20 gives 5
			// and index 5 gives 1, so at least one button always shows.
			return Mathf.Clamp(index - startIndex, 0, world.ChapterCount - 1) + 1;
		}
		
        void HideRemainStage(int startIndex)
        {
            // Hides pooled buttons from startIndex to the end of the pool.
            for (int i = startIndex; i < _chapterList.Count; ++i)
            {
                _chapterList[i].gameObject.SetActive(false);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
		
		public void OnChapterButton(int chapterIndex)
		{
			// Navigation to the chosen chapter is handled by the world map.
			_uiWorldMap.GoToChapter(chapterIndex, true);
		}
    }
}
