/*
 * Drives a horizontally scrolling strip of chapter cards for the current world. ShowChapters
 * rebuilds it: it destroys the old cards, creates one card per table chapter, sets their images
 * and equal widths, shows only opened chapters and counts them, then derives each card's center
 * ratio and the scroll band of each opened chapter before jumping to the chapter picked on the
 * world map. Arrow clicks, drag ends and scroll-view callbacks all move
 * _currentChapterCollectionIndex, which indexes _uiChapters, feeds _uiScrollView.currentScreen and
 * sets the arrow states. Moves are iTween animations of the content that hand control back to the
 * scroll view's smooth scrolling when they finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIChapterCatalog : MonoBehaviour
    {
        // Contain child prefabs in game root
        [SerializeField]
        private UIWorldMap _uiWorldMap;

        [SerializeField]
        private GameObject _chapterRoot;

        [SerializeField]
        private GameObject _uiChapterPrefab;

        [SerializeField]
        private RectTransform _uiChapterContents;

        [SerializeField]
        private Button btnLeft;

        [SerializeField]
        private Button btnRight;


        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private UIScrollView _uiScrollView;


        public float cur;

        public HorizontalLayoutGroup hhh;

        /// <summary>
        /// One card per chapter of the current world; position i holds chapter StartChapterIndex +
        /// i, as assigned in InitializeChapters.
        /// </summary>
        private List<UIChapter> _uiChapters = new List<UIChapter>();

        /// <summary>
        /// Children of the effect root, taken by CreateEffect, which takes the first chapterCount
        /// of them.
        /// </summary>
        private List<UnityEngine.Transform> _chapterOutlineEffects = new List<Transform>();

        /// <summary>
        /// One normalized horizontal scroll band per opened chapter, built by
        /// InitializeChapterScrollRange and used to map a scroll position to a chapter and back.
        /// </summary>
        private SimpleRange<float>[] _chapterScrollRanges;
        

        /// <summary>
        /// Position in _uiChapters of the centered card; kept in step with
        /// _uiScrollView.currentScreen.
        /// </summary>
        private int _currentChapterCollectionIndex;

        private GameObject _chapterOutlineEffectRoot;

        private bool _isFirst = true;

        private bool _didEffectCreate;

        private float _currentNorm;

        private float _nextNorm;

        private bool _didChapterCreate;

        private bool _didDifficultyUpdate;

        /// <summary>
        /// Set by OpenChapters; bounds arrow navigation and sizes the scroll bands.
        /// </summary>
        private int _openedChapterCount;

        /// <summary>
        /// Normalized position at the previous OnEndDrag, compared with the new one to get the drag
        /// direction.
        /// </summary>
        private float _oldScrollPosition;

        private int _chapterIndex;

        private int _selectChapterIndexFromWorld;

        /// <summary>
        /// Overwritten with the card count by InitializeChapters; CreateEffect uses it as the
        /// number of effect children to collect.
        /// </summary>
        private int chapterCount = 5;

        private bool _didChapterSelectFromWorld;

        private float _oldScrollRectWidth;

        /// <summary>
        /// Setting this true makes the next Update forward the chapter picked on the world map,
        /// once.
        /// </summary>
        public bool DidChapterSelectFromWorld
        {
            get { return _didChapterSelectFromWorld; }
            set { _didChapterSelectFromWorld = value; }
        }

        public UIChapter CurrentUIChapter
        {
            // The list indexer throws if no cards exist or the index is out of range.
            get { return _uiChapters[_currentChapterCollectionIndex]; }
        }

        /// <summary>
        /// Each Enable/Disable method acts only when the state actually changes, so calling it
        /// again in the same state does not reload the sprite.
        /// </summary>
        public void EnableLeftArrow()
        {
            if (btnLeft.interactable == false)
            {
                btnLeft.interactable = true;
                btnLeft.image.sprite = AssetBundleLoader.Instance.LoadSprite("worldmap_arrow_left_on");
            }
        }

        public void DisableLeftArrow()
        {
            if (btnLeft.interactable == true)
            {
                btnLeft.interactable = false;
                btnLeft.image.sprite = AssetBundleLoader.Instance.LoadSprite("worldmap_arrow_left_off");
            }
        }

        public void EnableRightArrow()
        {
            if (btnRight.interactable == false)
            {
                btnRight.interactable = true;
                btnRight.image.sprite = AssetBundleLoader.Instance.LoadSprite("worldmap_arrow_right_on");
            }
        }

        public void DisableRightArrow()
        {
            if (btnRight.interactable == true)   
            {
                btnRight.interactable = false;
                btnRight.image.sprite = AssetBundleLoader.Instance.LoadSprite("worldmap_arrow_right_off");
            }
        }

        #region Chapter list animation

        /// <summary>
        /// Targets the card one to the left: stores its center ratio, stops smooth scrolling,
        /// animates the content to the negated local x of that card so the card lands at the
        /// content origin (a card at x 800 moves the content to -800), then steps the index back
        /// and refreshes the screen, difficulty and arrows.
        /// </summary>
        public void OnLeftArrowClicked(UIScrollView scrollView)
        {
            if (_currentChapterCollectionIndex == 0)
            {
                return;
            }
            
            _currentNorm = _uiChapters[_currentChapterCollectionIndex - 1].CenterRatio.x;

            int chapterIndex = _uiChapters[_currentChapterCollectionIndex - 1].ChapterIndex;
            ShowChapterEffect(chapterIndex);

            scrollView.StopScrollSmooth();

            Vector3 listPosition = _uiChapterContents.localPosition;
            listPosition.x = -1f * _uiChapters[_currentChapterCollectionIndex - 1].Transform.localPosition.x;

            SetChapterListAnimation("leftArrow", listPosition, scrollView);

            _currentChapterCollectionIndex--;
            _currentChapterCollectionIndex = Mathf.Clamp(_currentChapterCollectionIndex, 0, _openedChapterCount);
            _uiScrollView.currentScreen = _currentChapterCollectionIndex;

            _uiWorldMap.DisableDifficulty();

            SettingArrowState();
        }

        /// <summary>
        /// Mirrors the left arrow. With 3 opened chapters, index 1 moves to 2; at index 2 the guard
        /// returns because 2 &gt;= 3 - 1.
        /// </summary>
        public void OnRightArrowClicked(UIScrollView scrollView)
        {
            // Already at the last opened chapter, so there is nothing to the right.
            if (_currentChapterCollectionIndex >= _openedChapterCount - 1)
            {
                return;
            }

            _currentNorm = _uiChapters[_currentChapterCollectionIndex + 1].CenterRatio.x;

            int chapterIndex = _uiChapters[_currentChapterCollectionIndex + 1].ChapterIndex;
            ShowChapterEffect(chapterIndex);

            scrollView.StopScrollSmooth();

            Vector3 listPosition = _uiChapterContents.localPosition;
            listPosition.x = -1f * _uiChapters[_currentChapterCollectionIndex + 1].Transform.localPosition.x;

            SetChapterListAnimation("rightArrow", listPosition, scrollView);

            _currentChapterCollectionIndex++;
            _currentChapterCollectionIndex = Mathf.Clamp(_currentChapterCollectionIndex, 0, _openedChapterCount - 1);
            _uiScrollView.currentScreen = _currentChapterCollectionIndex;

            _uiWorldMap.DisableDifficulty();
            
            SettingArrowState();
        }

        /// <summary>
        /// Builds a 0.5 s local easeOutSine iTween move of the content. onComplete sends
        /// StartScrollSmooth to the scroll view's GameObject, so the smooth scrolling that callers
        /// stop beforehand starts again once the tween ends.
        /// </summary>
        private void SetChapterListAnimation(string name, Vector3 listPosition, UIScrollView scrollView)
        {
            Hashtable hash = new Hashtable();
            hash.Add("name", name);
            hash.Add("position", listPosition);
            hash.Add("islocal", true);
            hash.Add("time", 0.5f);
            hash.Add("easetype", iTween.EaseType.easeOutSine);
            hash.Add("onCompleteTarget", scrollView.gameObject);
            hash.Add("onComplete", "StartScrollSmooth");
            iTween.MoveTo(_uiChapterContents.gameObject, hash);
        }

        private void StopiTweenAnimation(string name)
        {
        }

        /// <summary>
        /// Re-centers the card at the current index with the same content animation as the arrows,
        /// then syncs the scroll view's screen and turns off the difficulty UI until the drag-end
        /// handling enables it again.
        /// </summary>
        private void SnapScroll(bool isForward)
        {
            _uiScrollView.StopScrollSmooth();
            Vector3 listPosition = _uiChapterContents.localPosition;

            int index = _currentChapterCollectionIndex;
            index = Mathf.Clamp(index, 0, _openedChapterCount);
            listPosition.x = -1f * _uiChapters[index].Transform.localPosition.x;

            SetChapterListAnimation("snapScroll", listPosition, _uiScrollView);

            int chapterIndex = _uiChapters[index].ChapterIndex;
            ShowChapterEffect(chapterIndex);
          
            _currentChapterCollectionIndex = Mathf.Clamp(index, 0, _openedChapterCount);
            _uiWorldMap.DisableDifficulty();
            _uiScrollView.currentScreen = index;
        }

        /// <summary>
        /// Takes the scroll view's current screen as the centered card and refreshes the arrows to
        /// match.
        /// </summary>
        public void OnScroll(UIScrollView scrollView)
        {
            _currentChapterCollectionIndex = scrollView.currentScreen;
           
            SettingArrowState();
        }
        #endregion

        #region Chapter scroll rect action

        /// <summary>
        /// Registered through SetDragAction in ShowChapters; hides the effect root while the user
        /// drags.
        /// </summary>
        private void OnDragAction()
        {
            HideAllChapterEffectsWithoutChild();
        }

        /// <summary>
        /// Maps the final scroll position to a chapter index, selects that chapter on the world
        /// map, clears and then rebuilds its achievement progress, and shows the effects and the
        /// difficulty UI again.
        /// </summary>
        private void OnDragEndAction()
        {
            float scrollPosition = _scrollRect.horizontalNormalizedPosition;

            int chapterIndex = GetChapterIndexFromScroll(scrollPosition);
            _uiWorldMap.SelectChapterInCatalog(chapterIndex);

            _uiWorldMap.ClearAchievementProgress();
            _uiWorldMap.InitAchievementProgress();

            ShowChapterEffects();
            _uiWorldMap.EnableDifficulty();
        }

        #endregion

        #region Chapter scroll rect range codes

        /// <summary>
        /// Without isReset, an existing array is reused, so openedChapterCount must not exceed its
        /// length.
        /// </summary>
        public void InitializeChapterScrollRange(int openedChapterCount, bool isReset = false)
        {
            if (_chapterScrollRanges == null || isReset)
            {
                _chapterScrollRanges = new SimpleRange<float>[openedChapterCount];
            }

            // With one opened chapter the step is taken as the whole range.
            float separatedScrollRange = 1.0f / Mathf.Max(openedChapterCount - 1f, 1f);
            // Band i is centered on i * step. With 3 chapters the step is 0.5 and the bands are
            // [-0.25, 0.25], [0.25, 0.75] and [0.75, 1.25]; with 1 chapter it is [-0.5, 0.5].
            float halfSeparatedScrollRange = separatedScrollRange * 0.5f;
            for (int i = 0; i < openedChapterCount; i++)
            {
                _chapterScrollRanges[i] = new SimpleRange<float>();
                _chapterScrollRanges[i].Min = i * separatedScrollRange - halfSeparatedScrollRange;
                _chapterScrollRanges[i].Max = (i + 1) * separatedScrollRange - halfSeparatedScrollRange;
            }
        }

        /// <summary>
        /// Scans the bands in order and returns StartChapterIndex plus the first band that contains
        /// the position. With start 10, 3 bands and position 0.6, band 1 matches and the result is
        /// 11; with no bands or no match it returns the start index.
        /// </summary>
        private int GetChapterIndexFromScroll(float scrollNormalizedPositionX)
        {
            TRWorld trWorld = Tables.Instance.GetWorld(Sharing.CurrentWorld);
            int startChapterIndex = trWorld.StartChapterIndex;

            if (_chapterScrollRanges == null)
            {
                return startChapterIndex;
            }

            for (int i = 0; i < _chapterScrollRanges.Length; i++ )
            {
                if (_chapterScrollRanges[i] == null)
                {
                    continue;
                }

                if (_chapterScrollRanges[i].IsInRange(scrollNormalizedPositionX))
                {
                    return startChapterIndex + i;
                }
            }

            return startChapterIndex;
        }

        

        /// <summary>
        /// Rebuilds the bands when the chapter's number within its pack, minus one, is greater than
        /// the array length.
        /// </summary>
        private void CheckChapterIndexAndUpdateScrollRange(int chapterIndex)
        {
            int chapterNumber = StageHelper.GetChapterNumberFromPack(chapterIndex) - 1;
            if (_chapterScrollRanges.Length < chapterNumber)
            {
                InitializeChapterScrollRange(_openedChapterCount, true);
            }
        }

        /// <summary>
        /// Returns the band's center, Min + half step, which equals i * step. With 3 opened
        /// chapters, a chapter numbered 2 in its pack gives 0.25 + 0.25 = 0.5; that number minus
        /// one must be a valid band index.
        /// </summary>
        private float GetChapterPositionFromScroll(int chapterIndex)
        {
            float separatedScrollRange = 1.0f / Mathf.Max(_openedChapterCount - 1f, 1f);
            float halfSeparatedScrollRange = separatedScrollRange * 0.5f;

            int chapterNumber = StageHelper.GetChapterNumberFromPack(chapterIndex) - 1;

            return _chapterScrollRanges[chapterNumber].Min + halfSeparatedScrollRange;
        }

        private float GetScrollRatioFromChapterIndex(int chapterIndex)
        {
            // Uses the argument directly as a band index and returns that band's lower edge.
            return _chapterScrollRanges[chapterIndex].Min;
        }

        #endregion

        #region Chapter load / unload

        public void Show()
        {
            _chapterRoot.SetActive(true);
        }

        public void Hide()
        {
            _chapterRoot.SetActive(false);
        }

        /// <summary>
        /// The order matters: cards must be created and opened before CalculateCenter, because the
        /// bands depend on _openedChapterCount, and the bands must exist before
        /// GetChapterPositionFromScroll reads them.
        /// </summary>
        public void ShowChapters(int selectedChapterIndex)
        {
            _selectChapterIndexFromWorld = selectedChapterIndex;
            _uiScrollView.SetDragAction(OnDragEndAction, OnDragAction);
                ClearChapters();
                CreateChapters();
                StopiTweenAnimation("leftArrow");
                StopiTweenAnimation("rightArrow");
                StopiTweenAnimation("snapScroll");
                InitializeChapters();
                OpenChapters();

            _scrollRect.horizontalNormalizedPosition = 0.0f;

            CalculateCenter();

            _uiScrollView.Reset();
            _uiScrollView.ResetPivot(_openedChapterCount);

            // The collection index is the chapter's number within its pack minus one, clamped to
            // at least 0.
            _uiScrollView.currentScreen = GetCurrentChapterCollectionIndex(_selectChapterIndexFromWorld);
            _currentChapterCollectionIndex = GetCurrentChapterCollectionIndex(_selectChapterIndexFromWorld);

            float chapterPosition = GetChapterPositionFromScroll(_selectChapterIndexFromWorld);
            _scrollRect.horizontalNormalizedPosition = chapterPosition;
            _scrollRect.horizontalNormalizedPosition = chapterPosition;
            _scrollRect.horizontalNormalizedPosition = chapterPosition;

            _chapterIndex = selectedChapterIndex;

            // Cleared after OpenChapters, so a NeedToUpdateForDifficulty request is applied only
            // during the rebuild that follows it.
            _didDifficultyUpdate = false;
            _uiWorldMap.EnableDifficulty();

            BindButtonFunction();
        }

        private int GetCurrentChapterCollectionIndex(int chapterIndex)
        {
            int currentChapter = StageHelper.GetChapterNumberFromPack(chapterIndex) - 1;
            return currentChapter < 0 ? 0 : currentChapter;
        }

        /// <summary>
        /// Removing all listeners first keeps repeated ShowChapters calls from stacking duplicate
        /// arrow handlers.
        /// </summary>
        private void BindButtonFunction()
        {
            UnbindButtonFunction();

            btnLeft.onClick.AddListener(() =>
            {
                OnLeftArrowClicked(_uiScrollView);
            });

            btnRight.onClick.AddListener(() =>
            {
                OnRightArrowClicked(_uiScrollView);
            });
        }

        private void UnbindButtonFunction()
        {
            btnLeft.onClick.RemoveAllListeners();
            btnRight.onClick.RemoveAllListeners();
        }

        private void ClearChapters()
        {
            for (int i = 0; i < _uiChapters.Count; i++)
            {
                // DestroyImmediate removes the old cards right away, not at the end of the frame,
                // so they are gone from the content before the new cards are parented in the same
                // call.
                DestroyImmediate(_uiChapters[i].gameObject);
            }

            _uiChapters.Clear();
        }

        private void CreateChapters()
        {
            int currentWorld = Sharing.CurrentWorld;
            TRWorld trWorld = Tables.Instance.GetWorld(currentWorld);
            // This local shadows the chapterCount field; the field is set later in
            // InitializeChapters.
            int chapterCount = trWorld.ChapterCount;

            for (int i = 0; i < chapterCount; i++)
            {
                GameObject chapterObject = Instantiate(_uiChapterPrefab) as GameObject;
                RectTransform chapterRectTransform = chapterObject.GetComponent<RectTransform>();
                UIChapter uiChapter = CustomHelper.GetSafeComponent<UIChapter>(chapterObject);

                chapterRectTransform.SetParent(_uiChapterContents);
                chapterRectTransform.localScale = Vector3.one;

                _uiChapters.Add(uiChapter);
            }
      
            _didChapterCreate = true;
        }

        /// <summary>
        /// Gives the cards consecutive chapter indices from the world's start index (start 10 with
        /// 4 cards gives 10 to 13), then evens out their widths.
        /// </summary>
        private void InitializeChapters()
        {
            chapterCount = _uiChapters.Count;
            int currentWorld = Sharing.CurrentWorld;
            TRWorld trWorld = Tables.Instance.GetWorld(currentWorld);
            int chapterIndex = trWorld.StartChapterIndex;

            for (int i = 0; i < _uiChapters.Count; i++)
            {
                InitializeChapter(_uiChapters[i], chapterIndex);
                chapterIndex++;
            }

            AdjustAllChaptersSize();
        }

        private void InitializeChapter(UIChapter uiChapter, int chapterIndex)
        {
            TRChapter trChapter = Tables.Instance.GetChapter(chapterIndex);
            uiChapter.Initialize(_uiWorldMap, chapterIndex, 0);

            // Image1 becomes the card image and Image2 its shadow, both loaded through the asset
            // bundle loader.
            Sprite chapterImage = AssetBundleLoader.Instance.LoadSprite(trChapter.Image1);
            Sprite chapterShadowImage = AssetBundleLoader.Instance.LoadSprite(trChapter.Image2);
            uiChapter.SetChapterImage(chapterImage);
            uiChapter.SetChapterImageShadow(chapterShadowImage);
        }

        /// <summary>
        /// Applies the widest card image width to every card, so widths of 300 and 340 both become
        /// 340 and the strip stays uniform.
        /// </summary>
        private void AdjustAllChaptersSize()
        {
            float maximunSize = 0.0f;
            for (int i = 0; i < _uiChapters.Count; i++)
            {
                maximunSize = Mathf.Max(maximunSize, _uiChapters[i].GetChapterImageSize().x);
            }

            for (int i = 0; i < _uiChapters.Count; i++)
            {
                _uiChapters[i].SetChapterImageSizeX(maximunSize);
            }
        }

        /// <summary>
        /// Shows and opens the acts of each unlocked chapter and hides the rest. The count it keeps
        /// becomes the scroll view's screen count and the bound used by the arrows.
        /// </summary>
        public void OpenChapters()
        {
            int currentWorld = Sharing.CurrentWorld;
            _openedChapterCount = 0;
            for (int i = 0; i < _uiChapters.Count; i++)
            {
                UIChapter uiChapter = _uiChapters[i];
                int chapterIndex = uiChapter.ChapterIndex;
                if (StageHelper.IsChapterOpened(currentWorld, chapterIndex))
                {
                    uiChapter.Show();
                    uiChapter.OpenActs();
                    if (_didDifficultyUpdate)
                    {
                        uiChapter.ChangeDifficulty((StageDifficulty)Sharing.CurrentDifficulty);
                    }

                    _openedChapterCount++;
                }
                else
                {
                    uiChapter.Hide();
                }
            }

            _uiScrollView.screenCount = _openedChapterCount;
            SettingArrowState();
        }
        #endregion

        #region Chapter outline effect

        /// <summary>
        /// Runs once, guarded by _didEffectCreate. It creates the effect root, attaches it to the
        /// world map camera at camera distance on z, and collects its children. GetChild throws if
        /// the root has fewer than chapterCount children.
        /// </summary>
        private void CreateEffect()
        {
            if (_didEffectCreate)
            {
                return;
            }

            TRWorld trWorld = Tables.Instance.GetWorld(111);
            TRChapter trChapter = Tables.Instance.GetChapter(trWorld.StartChapterIndex);
            string effectResourceKey = trChapter.EffectRoot;
            Object effectRoot = AppHelper.LoadResource(Bundles.SkillParticles, effectResourceKey);
            _chapterOutlineEffectRoot = Instantiate(effectRoot) as GameObject;
            Transform chapterOutlineEffectRootTransform = _chapterOutlineEffectRoot.GetComponent<Transform>();

            _uiWorldMap.AttachToCamera(chapterOutlineEffectRootTransform);

            for (int i = 0; i < chapterCount; i++)
            {
                _chapterOutlineEffects.Add(chapterOutlineEffectRootTransform.GetChild(i));
            }

            Transform _rectTransform = _chapterOutlineEffectRoot.GetComponent<Transform>();
            _rectTransform.localPosition = new Vector3(0, 0, _uiWorldMap.GetCameraDistance());
            _rectTransform.localScale = Vector3.one;

            HideAllChapterEffects();

            _didEffectCreate = true;
        }

        private void ShowChapterEffect(int chapterIndex)
        {
        }

        /// <summary>
        /// Toggles only the root; each child keeps its own active state.
        /// </summary>
        private void ShowChapterEffects()
        {
            if (null != _chapterOutlineEffectRoot)
            {
                _chapterOutlineEffectRoot.SetActive(true);
            }
        }

        private void HideAllChapterEffectsWithoutChild()
        {
            if (null != _chapterOutlineEffectRoot)
            {
                _chapterOutlineEffectRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Unlike HideAllChapterEffectsWithoutChild, this also deactivates every collected child.
        /// </summary>
        private void HideAllChapterEffects()
        {
            for (int i = 0; i < _chapterOutlineEffects.Count; i++)
            {
                _chapterOutlineEffects[i].gameObject.SetActive(false);
            }

            if (null != _chapterOutlineEffectRoot)
            {
                _chapterOutlineEffectRoot.SetActive(false);
            }
        }
        #endregion
        /// <summary>
        /// The flag is read by OpenChapters and cleared near the end of ShowChapters.
        /// </summary>
        public void NeedToUpdateForDifficulty()
        {
            _didDifficultyUpdate = true;
        }

        public void OnEndDrag()
        {
            float scrollPosition = _scrollRect.horizontalNormalizedPosition;
            // The direction comes from the change since the previous drag end; 0.2 to 0.6 counts
            // as forward.
            bool isForward = scrollPosition - _oldScrollPosition > 0;
            _oldScrollPosition = scrollPosition;

            int chapterIndex = GetChapterIndexFromScroll(scrollPosition);
            ShowChapterEffect(chapterIndex);

            // Turns the chapter index back into a card position (its number within the pack minus
            // one) before SnapScroll centers that card.
            _currentChapterCollectionIndex = StageHelper.GetChapterNumberFromPack(chapterIndex) - 1;
            SnapScroll(isForward);
        }

        /// <summary>
        /// Each card's center ratio is its PositionX divided by the content width (600 / 2400 gives
        /// 0.25). The bands are then rebuilt from the current opened count.
        /// </summary>
        private void CalculateCenter()
        {
            for (int i = 1; i < _uiChapters.Count; i++)
            {
                float width = _uiChapterContents.sizeDelta.x;
                float localX = _uiChapters[i].PositionX;

                _uiChapters[i].CenterRatio = new Vector2(localX / width, 0f);
            }

            InitializeChapterScrollRange(_openedChapterCount, true);
        }

        /// <summary>
        /// Disables both arrows, then enables the ones that apply. With 3 opened chapters, index 0
        /// leaves only the right arrow on, index 2 only the left, and with a single chapter both
        /// stay off.
        /// </summary>
        private void SettingArrowState()
        {
            DisableLeftArrow();
            DisableRightArrow();

            if (_currentChapterCollectionIndex > 0)
            {
                EnableLeftArrow();
            }

            if (_currentChapterCollectionIndex < _openedChapterCount - 1)
            {
                EnableRightArrow();
            }
        }

        /// <summary>
        /// Called from both OnDisable and OnDestroy, so the creation flag resets whenever the
        /// catalog goes inactive.
        /// </summary>
        private void Deactive()
        {
            _didChapterCreate = false;
        }
        private void Start()
        {
        }

        private void OnDestroy()
        {
            Deactive();
        }

        void OnDisable()
        {
            Deactive();
        }

        void Update()
        {
            if (_oldScrollRectWidth != _scrollRect.content.sizeDelta.x)
            {
                _oldScrollRectWidth = _scrollRect.content.sizeDelta.x;
            }

            // Forwards the world-map chapter and the current act without saving, then clears the
            // flag so it runs once per request.
            if (_didChapterSelectFromWorld)
            {
                _uiWorldMap.SelectActWithoutSave(_selectChapterIndexFromWorld, Sharing.CurrentAct);
                _didChapterSelectFromWorld = false;
            }

        }
    }
}
