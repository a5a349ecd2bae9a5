/*
 * Builds the act icons for one chapter and manages their look and selection. Initialize stores the
 * chapter and difficulty and borrows the shared selection mark from UIWorldMap. InitializeActIcons
 * creates one icon per act from the chapter table, treats the last one as the boss, disables all
 * of them and then builds the difficulty-by-state sprite tables. ActivateAct enables an icon with
 * its open, clear or all-clear sprite. Selecting an icon moves the mark under it and notifies
 * UIWorldMap, either with or without saving. Acts are identified by global index, and their list
 * position is actIndex minus the chapter's StartActIndex.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
    public class UIActIconController : MonoBehaviour
    {
        [SerializeField]
        private UIWorldMap _uiWorldMap;
        [SerializeField]
        private GameObject _uiActPrefab;
        [SerializeField]
        private RectTransform _uiActContents;
        [SerializeField]
        private Sprite _currentSprite;
        [SerializeField]
        private Sprite[] _lockSprite;
        [SerializeField]
        private Sprite[] _usualActEasySprite;
        [SerializeField]
        private Sprite[] _usualActNormalSprite;
        [SerializeField]
        private Sprite[] _usualActHardSprite;
        [SerializeField]
        private Sprite[] _bossActEasySprite;
        [SerializeField]
        private Sprite[] _bossActNormalSprite;
        [SerializeField]
        private Sprite[] _bossActHardSprite;

        /// <summary>
        /// Indexed [difficulty - 1][(int)ActState], built by InitIconSprites.
        /// </summary>
        private Sprite[][] _usualActSprites;
        private Sprite[][] _bossActSprites;

        /// <summary>
        /// Icons in act order; position 0 holds the chapter's StartActIndex.
        /// </summary>
        private List<UIActIcon> _uiActs = new List<UIActIcon>();

        /// <summary>
        /// -1 means Initialize has not run yet; CheckChapterIndexSetting tests for it.
        /// </summary>
        private int _chapterIndex = -1;
        private int _actIndex = -1;

        private StageDifficulty _stageDifficulty;

        /// <summary>
        /// Belongs to UIWorldMap and is re-parented under whichever icon is selected.
        /// </summary>
        private RectTransform _currentSelectedMark;

        private const int MaxActCount = 7;

        public void Initialize(UIWorldMap uiWorldMap, int chapterIndex, int actIndex, StageDifficulty stageDifficulty)
        {

            _uiWorldMap = uiWorldMap;
            _currentSelectedMark = _uiWorldMap.GetCurrentSelectedMark();
            _chapterIndex = chapterIndex;
            _stageDifficulty = stageDifficulty;
        }

        /// <summary>
        /// Needs Initialize first, since every chapter lookup uses _chapterIndex.
        /// </summary>
        public void InitializeActIcons()
        {
            int startStageIndex = GetStartActIndex();
            int actCount = GetActCount();
            // Last list position, not a global act index. The icon at this position is the boss.
            int endStageIndex = actCount - 1;
            for (int index = 0; index < actCount; ++index)
            {
                GameObject go = Instantiate(_uiActPrefab) as GameObject;
                RectTransform rectTransform = go.GetComponent<RectTransform>();

                UIActIcon uiAct = go.GetComponent<UIActIcon>();
                if (null == uiAct)
                {
                    AppHelper.Quit("Failed: uiAct = go.GetComponent<UIChapter>()");
                }

                rectTransform.SetParent(_uiActContents);
                // SetParent keeps the world position by default, so the local position and scale
                // are reset to sit cleanly inside the content.
                rectTransform.localPosition = Vector3.zero;
                rectTransform.localScale = Vector3.one;

                bool isBoss = (index == endStageIndex);
                
                ActLockType actLockType = ActLockType.Normal;
                if (isBoss)
                {
                    actLockType = ActLockType.Boss;
                }
                
                // startStageIndex advances once per icon, so it holds the global act index of the
                // current icon.
                TRAct actTable = Tables.Instance.GetAct(startStageIndex);

                int completeStepAchievementCount = StageHelper.CalculateActAchievementFromActIndex(startStageIndex);
                int totalActAchievementCount = StageHelper.CalculateTotalStageAchievement(startStageIndex);
                
                uiAct.Initialize(startStageIndex
                                , GetCurrentSprite()
                                , GetLockSprite(actLockType)
                                , (Vector2)actTable.IconPosition
                                , isBoss
                                , completeStepAchievementCount
                                , totalActAchievementCount
                                , GetAchievementMarkSprite(completeStepAchievementCount, totalActAchievementCount)
                                , this);
                // Icons stay disabled until ActivateAct, OpenAct, ClearAct or AllClearAct enables
                // them.
                uiAct.Disable();
                
                _uiActs.Add(uiAct);

                ++startStageIndex;
            }
            // The sprite tables are filled only here, so ActivateAct and the other state setters
            // must come after this call.
            InitIconSprites();
        }
        
        /// <summary>
        /// index is a list position. If every stage of the act is open, a count equal to the total
        /// (e.g. 9 of 9) gives AllClear and a lower count (6 of 9) gives Clear. Otherwise the act
        /// only shows Open.
        /// </summary>
        public void ActivateAct(int index)
        {
            UIActIcon actIcon = _uiActs[index];

            int actIndex = actIcon.ActIndex;

            if(StageHelper.DidAllStageOpen(actIcon.ActIndex))
            {
                int complateStageAchievementCount = StageHelper.CalculateActAchievementFromPackIndex(Sharing.CurrentDifficulty
                                                                                                    , Sharing.CurrentWorld
                                                                                                    , _chapterIndex
                                                                                                    , actIndex);
                int totalActAchievementCount = StageHelper.CalculateTotalStageAchievement(actIndex);
                
                if(complateStageAchievementCount == totalActAchievementCount)
                {
                    AllClearAct(index);
                }
                else
                {
                    ClearAct(index);
                }
            }
            else
            {
                OpenAct(index);
            }
        }

        public void OpenAct(int index)
        {
            UIActIcon actIcon = _uiActs[index];
            actIcon.Enable();
            SetActStateSprite(actIcon, _stageDifficulty, ActState.Open);
        }

        public void ClearAct(int index)
        {
            UIActIcon actIcon = _uiActs[index];
            actIcon.Enable();
            SetActStateSprite(actIcon, _stageDifficulty, ActState.Clear);
        }

        public void AllClearAct(int index)
        {
            UIActIcon actIcon = _uiActs[index];
            actIcon.Enable();
            SetActStateSprite(actIcon, _stageDifficulty, ActState.AllClear);
        }

        /// <summary>
        /// Gold when the act is fully completed, otherwise silver, loaded by name from the asset
        /// bundles.
        /// </summary>
        private Sprite GetAchievementMarkSprite(int currentAchievementCount, int totalAchievementCount)
        {
            if(currentAchievementCount == totalAchievementCount)
            {
                return AssetBundleLoader.Instance.LoadSprite("worldmap_star_gold");
            }
            else
            {
                return AssetBundleLoader.Instance.LoadSprite("worldmap_star_silver");
            }
        }

        /// <summary>
        /// Picks between the boss and normal sprite tables using the icon's boss flag.
        /// </summary>
        private void SetActStateSprite(UIActIcon actIcon, StageDifficulty difficulty, ActState actState)
        {
            Sprite state = actIcon.IsBoss ? GetBossActIcon(difficulty, actState) : GetUsualActIcon(difficulty, actState); 
            actIcon.SetState(state);
        }

        public Sprite GetCurrentSprite()
        {
            return _currentSprite;
        }

        public Sprite GetUsualActIcon(StageDifficulty difficulty, ActState actState)
        {
            return _usualActSprites[GetCollectionIndexFromDifficulty(difficulty)][(int)actState];
        }

        public Sprite GetBossActIcon(StageDifficulty difficulty, ActState actState)
        {
            return _bossActSprites[GetCollectionIndexFromDifficulty(difficulty)][(int)actState];
        }

        private int GetCollectionIndexFromDifficulty(StageDifficulty difficulty)
        {
            return (int)difficulty - 1; // Easy=1, Normal=2, Hard=3 이기 때문에.
        }

        /// <summary>
        /// (int)lockType indexes the serialized lock sprites, so that array needs an entry for each
        /// value that is used.
        /// </summary>
        public Sprite GetLockSprite(ActLockType lockType)
        {
            return _lockSprite[(int)lockType];
        }

        private void ShowCurrentSelectedMark()
        {
            _currentSelectedMark.gameObject.SetActive(true);
            // Runs after re-parenting, so a zeroed local position centres the mark on the new
            // icon.
            _currentSelectedMark.localPosition = Vector3.zero;
            _currentSelectedMark.localScale = Vector3.one;
        }

        private void HideCurrentSelectedMark()
        {
            _currentSelectedMark.gameObject.SetActive(false);
            
        }

        /// <summary>
        /// Highlights only the chosen icon, moves the mark to it and has UIWorldMap select the act.
        /// SelectCurrentActWithoutSave does the same but calls SelectActWithoutSave.
        /// </summary>
        public void SelectCurrentAct(int actIndex)
        {
            HideAllCurrent();
            
            GetUIActIcon(actIndex).ShowCurrent();
            
            _currentSelectedMark.SetParent(GetUIActIcon(actIndex).RectTransform);
            ShowCurrentSelectedMark();
            
            _uiWorldMap.SelectAct(_chapterIndex, actIndex);
        }
        
        public bool CheckChapterIndexSetting()
        {
            if(_chapterIndex != -1)
            {
                return true;
            }
            return false;
        }

        public void SelectCurrentActWithoutSave(int actIndex)
        {
            HideAllCurrent();

            GetUIActIcon(actIndex).ShowCurrent();

            _currentSelectedMark.SetParent(GetUIActIcon(actIndex).RectTransform);
            ShowCurrentSelectedMark();

            _uiWorldMap.SelectActWithoutSave(_chapterIndex, actIndex);
        }

        /// <summary>
        /// Only affects sprites set afterwards; icons already shown keep their sprites until they
        /// are activated again.
        /// </summary>
        public void ChangeDifficulty(StageDifficulty stageDifficulty)
        {
            _stageDifficulty = stageDifficulty;
        }

        public int GetActIndex(int collectionIndex)
        {
            return _uiActs[collectionIndex].ActIndex;
        }

        /// <summary>
        /// Converts a global act index to a list position. Example: StartActIndex 14 and actIndex
        /// 16 give position 2.
        /// </summary>
        private UIActIcon GetUIActIcon(int actIndex)
        {
            TRChapter chapter = Tables.Instance.GetChapter(_chapterIndex);
            int collectionIndex = actIndex - chapter.StartActIndex;
            return _uiActs[collectionIndex];
        }

        private void HideAllCurrent()
        {
            for (int index = 0; index < _uiActs.Count; ++index)
            {
                _uiActs[index].HideCurrent();
            }
        }

        private int GetStartActIndex()
        {
            TRChapter chapter = Tables.Instance.GetChapter(_chapterIndex);
            return chapter.StartActIndex;
        }

        private int GetActCount()
        {
            TRChapter chapter = Tables.Instance.GetChapter(_chapterIndex);
            return chapter.ActCount;
        }

        private void InitIconSprites()
        {
            // Three difficulties by three states; ActState values cast to int must lie in 0..2.
            _usualActSprites = new Sprite[3][];
            _bossActSprites = new Sprite[3][];
            for (int index = 0; index < _usualActSprites.Length; ++index)
            {
                _usualActSprites[index] = new Sprite[3];
                _bossActSprites[index] = new Sprite[3];
            }
            BindIconSprite();
        }

        /// <summary>
        /// The inner loops use _usualActSprites.Length (3) as the state count, so each serialized
        /// difficulty array needs at least three sprites.
        /// </summary>
        private void BindIconSprite()
        {
            int collectionIndex = 0;

            // 쉬움.
            for (int stateIndex = 0; stateIndex < _usualActSprites.Length; ++stateIndex)
            {
                _usualActSprites[collectionIndex][stateIndex] = _usualActEasySprite[stateIndex];
                _bossActSprites[collectionIndex][stateIndex] = _bossActEasySprite[stateIndex];
            }
            ++collectionIndex;

            // 보통.
            for (int stateIndex = 0; stateIndex < _usualActSprites.Length; ++stateIndex)
            {
                _usualActSprites[collectionIndex][stateIndex] = _usualActNormalSprite[stateIndex];
                _bossActSprites[collectionIndex][stateIndex] = _bossActNormalSprite[stateIndex];
            }
            ++collectionIndex;

            // 어려움.
            for (int stateIndex = 0; stateIndex < _usualActSprites.Length; ++stateIndex)
            {
                _usualActSprites[collectionIndex][stateIndex] = _usualActHardSprite[stateIndex];
                _bossActSprites[collectionIndex][stateIndex] = _bossActHardSprite[stateIndex];
            }
        }

        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
