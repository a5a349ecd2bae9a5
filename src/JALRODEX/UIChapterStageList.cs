/*
 * Shows the stages of one act as a scrolling column of buttons, with the highest stage index
 * first. ChangeStageList stores the chapter and act and rebuilds the list. GetClearCount turns the
 * player's current progress into a count of reachable stages. ShowStageList then reuses pooled
 * buttons from _stageList or instantiates new ones, fills each one through SetButton, and hides
 * any surplus children. FixedUpdate samples the scroll position every physics step and swaps the
 * top and bottom arrow sprites to match, while OnStageButton passes a stage index on to
 * _uiWorldMap.ShowStageDetail.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIChapterStageList : MonoBehaviour
    {
        [SerializeField] private UIWorldMap							_uiWorldMap        = null;

        #region Act Title
        [SerializeField] private ScrollRect                         _scroll            = null;
        [SerializeField] private Text                               _actTitle          = null;
        [SerializeField] private Text                               _actDesc           = null;
        #endregion

        #region Stage List
        [SerializeField] private RectTransform                      _stageListContentTransform = null;
        [SerializeField] private GameObject                         _normalStageButtonPrefab = null;
        #endregion

        #region Setting the button image corresponding to the language.
        [SerializeField] private Image                              _buttonText        = null;
        #endregion

        #region graphic
        /// <summary>
        /// _starSprites is indexed directly by the grade read from Sharing, so it needs one entry
        /// for every grade value that can come back.
        /// </summary>
        [SerializeField] private Sprite[]                           _starSprites       = null;
        /// <summary>
        /// _topArrowSprite and _bottomArrowSprite are indexed by the integer value of
        /// ChapterStageListArrowState, and _listArrow by ChapterStageListArrowDirection, so the
        /// order of each array must follow those enums.
        /// </summary>
        [SerializeField] private Sprite[]                           _topArrowSprite    = null;
        [SerializeField] private Sprite[]                           _bottomArrowSprite = null;
        [SerializeField] private Image[]                            _listArrow         = null;
        #endregion

        /// <summary>
        /// Pool of stage buttons created so far; InitStateList creates it lazily, later rebuilds
        /// reuse its buttons, and only OnDestroy empties it.
        /// </summary>
        private List<UIChapterStageButton>                          _stageList         = null;
        /// <summary>
        /// Both indices stay -1 until ChangeStageList sets them; Show also overwrites
        /// _chapterIndex.
        /// </summary>
        private int                                                 _chapterIndex      = -1;
        private int                                                 _actIndex          = -1;
        /// <summary>
        /// Cached ScrollRect vertical position, where 1 is the top of the content and 0 the bottom;
        /// FixedUpdate refreshes it before the arrows are updated.
        /// </summary>
        private float                                               _contentNormalizedVerticalPosition = 0f;

        public RectTransform                                        StageListContentTransform { get { return _stageListContentTransform; } }
        public ScrollRect                                           Scroll { get { return _scroll; } }

        #region MonoBehaviour
        
        void Awake()
        {
        	useGUILayout = false;
            SetTextFont();
            // The list starts hidden, and Show is what activates it.
            gameObject.SetActive( false );
        }

        void FixedUpdate()
        {
            _contentNormalizedVerticalPosition = _scroll.normalizedPosition.y;
            UpdateListArrowSprite();
        }

        void OnDestroy()
        {
            DeleteTextFont();
            if ( _stageList != null )
            {
                for ( int i = 0; i < _stageList.Count; i++ )
                {
                    if ( _stageList[i] != null )
                    {
                        // Each pooled button is destroyed and the pool reference dropped, so a
                        // later InitStateList would start from an empty list.
                        DestroyImmediate( _stageList[i] );
                    }
                }
                _stageList.Clear();
                _stageList = null;
            }
        }
        #endregion

        #region Internal Functions
        /// <summary>
        /// Creates the pool on first use only; an existing pool keeps its buttons so later rebuilds
        /// can reuse them.
        /// </summary>
        private void InitStateList()
        {
            if ( _stageList == null )
            {
                _stageList = new List<UIChapterStageButton>();
                if ( _stageList == null )
                {
                    AppHelper.Quit( "Failed: _stageList = new List<UINormalStageButton>()" );
                    return;
                }
            }
        }
        
        /// <summary>
        /// Example: at the top (y &gt;= 1) the top arrow gets its Disable sprite and the bottom
        /// arrow its Enable sprite; mid-scroll, at y = 0.4, both arrows get Enable.
        /// </summary>
        private void UpdateListArrowSprite()
        {
            if ( _contentNormalizedVerticalPosition >= 1f )
            {
                SetTopArrowSprite( ChapterStageListArrowState.Disable );
                SetBottomArrowSprite( ChapterStageListArrowState.Enable );
            }
            else if ( _contentNormalizedVerticalPosition <= 0f )
            {
                SetTopArrowSprite( ChapterStageListArrowState.Enable );
                SetBottomArrowSprite( ChapterStageListArrowState.Disable );
            }
            else
            {
                SetTopArrowSprite( ChapterStageListArrowState.Enable );
                SetBottomArrowSprite( ChapterStageListArrowState.Enable );
            }
        }

        private void SetTopArrowSprite( ChapterStageListArrowState state )
        {
            _listArrow[(int)ChapterStageListArrowDirection.Top].sprite = _topArrowSprite[(int)state];
        }

        private void SetBottomArrowSprite( ChapterStageListArrowState state )
        {
            _listArrow[(int)ChapterStageListArrowDirection.Bottom].sprite = _bottomArrowSprite[(int)state];
        }
        #endregion

        #region Set TextFont
        public void SetTextFont()
        {
        }

        public void DeleteTextFont()
        {
        }
        #endregion

        #region Chanage Stage List
        public void ChangeStageList( int chapterIndex, int actIndex )
        {
            _chapterIndex = chapterIndex;
            _actIndex = actIndex;
            ShowStageList();
        }

        /// <summary>
        /// Halts any ongoing scroll velocity before the content is refilled.
        /// </summary>
        private void ShowStageList()
        {
            _scroll.StopMovement();
            InitStateList();

            // set Act Title
            SetActTitle();
            
            TRChapter chapter = Tables.Instance.GetChapter( _chapterIndex );
            TRAct act = Tables.Instance.GetAct( _actIndex );

            int start = act.StartStageIndex;
            int index = 0;
            // Buttons are filled from the highest reachable stage down. Example: with
            // StartStageIndex 10 and clearCount 3, slot 0 gets stage 12, slot 1 gets 11 and slot 2
            // gets 10. A clearCount of zero or less skips the loop, which leaves every child
            // hidden.
            int clearCount = GetClearCount();
            int j = clearCount - 1;
            for ( int i = clearCount - 1; i >= 0; --i )
            {
                UIChapterStageButton new1 = null;
                // Reuse a pooled button when one exists at this slot, otherwise grow the pool.
                if ( index < _stageList.Count )
                {                    
                    new1 = _stageList[index];
                }
                else
                {
                    new1 = AddNewStage();
                }

                SetButton( new1, start + j );
                // Sibling order sets the display order inside the content, so the on-screen
                // position matches the slot index.
                new1.GetComponent<RectTransform>().SetSiblingIndex( index );
                ++index;
                --j;
            }

            // Every content child past the filled slots is deactivated, including pooled buttons
            // left over from an act with more stages.
            for ( int i = index; i < StageListContentTransform.childCount; ++i )
            {
                StageListContentTransform.GetChild( i ).gameObject.SetActive( false );
            }

            // Slot 0 holds the highest stage, so this records the act's highest reachable stage as
            // current; with no filled slots the current stage is left unchanged.
            if ( _stageList != null && 0 < index )
            {
                Sharing.SetCurrentStage( _stageList[0].StageNum );
            }
        }

        /// <summary>
        /// Orders the pool by StageNum, highest first: returning 1 when s1 is lower moves s1 after
        /// s2.
        /// </summary>
        private void SortStageList()
        {
            _stageList.Sort((s1,s2) => 
            {
                if (s1.StageNum < s2.StageNum)
                    return 1;

                if (s1.StageNum > s2.StageNum)
                    return -1;

                return 0;
            });
        }

        private void SetActTitle()
        {
            TRAct act = Tables.Instance.GetAct( _actIndex );
            _actTitle.text = act.Name;
            // Shows the raw act index, e.g. "Act.3" for index 3.
            _actDesc.text = "Act." + _actIndex;
        }

        /// <summary>
        /// Moves the button under the list content, fills its labels from the stage table row, and
        /// shows the star sprite for the grade stored for this stage under the current difficulty,
        /// world and chapter.
        /// </summary>
        private void SetButton( UIChapterStageButton button, int stageIndex )
        {
            button.SetParent( StageListContentTransform );

            TRStage stage = Tables.Instance.GetStage( stageIndex );

            button.Set(stageIndex, this, stage.Name, stage.SubName );

            int grade = Sharing.GetStageGradeFromPackIndex( Sharing.CurrentDifficulty,
														  Sharing.CurrentWorld, 
			                                              Sharing.CurrentChapter, 
			                                              _actIndex, 
			                                              stageIndex );
            button.ShowResultStars( _starSprites[grade] );
        }

        /// <summary>
        /// Instantiates a button from the prefab and appends it to the pool; if instantiation fails
        /// it calls AppHelper.Quit and returns null.
        /// </summary>
        private UIChapterStageButton AddNewStage()
        {
            GameObject go = Instantiate( _normalStageButtonPrefab ) as GameObject;
            if ( go == null )
            {
                AppHelper.Quit( "Failed: go = Instantiate(" + _normalStageButtonPrefab.name + ") as GameObject" );
                return null;
            }

            UIChapterStageButton button = go.GetSafeComponent<UIChapterStageButton>();
            _stageList.Add( button );
            return button;
        }

        /// <summary>
        /// Counts how many stages of the act the player has reached, including the current one;
        /// progress comes from UserGoodsInfo, not from _chapterIndex or _actIndex. Example: for
        /// stages 10 to 19 with progress at 12, the count is 12 - 10 + 1 = 3. Progress at 25 is
        /// past the end, so all StageCount stages show. Progress at 8 gives -1, and the list shows
        /// nothing.
        /// </summary>
        private int GetClearCount()
        {
            TRAct act = Tables.Instance.GetAct( _actIndex );
            int startStage = act.StartStageIndex;
            int endStage = act.EndStageIndex;

            int stage = StageHelper.GetStageIndexFromSingle( UserGoodsInfo.CurrentDifficulty,
                                                             UserGoodsInfo.CurrentWorld,
                                                             UserGoodsInfo.CurrentChapter,
                                                             UserGoodsInfo.CurrentAct,
                                                             UserGoodsInfo.CurrentStage );
            if ( stage > endStage )
            {
                return act.StageCount;
            }
            else
            {
                return stage - startStage + 1;
            }
        }

        /// <summary>
        /// Deactivates pooled buttons from startIndex onward, whereas ShowStageList hides surplus
        /// slots by walking the content's children.
        /// </summary>
        private void HideRemainStage( int startIndex )
        {
            for ( int i = startIndex; i < _stageList.Count; i++ )
            {
                _stageList[i].gameObject.SetActive( false );
            }
        }
        #endregion

        #region Button Event
        /// <summary>
        /// Only activates the panel and records Sharing.Chapter; the buttons are not rebuilt until
        /// ChangeStageList runs.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive( true );
            _chapterIndex = Sharing.Chapter;
        }

        public void Hide()
        {
            gameObject.SetActive( false );
        }

        public void OnStageButton( int stageIndex )
        {
            _uiWorldMap.ShowStageDetail( stageIndex );
        }
        #endregion
    }
}
