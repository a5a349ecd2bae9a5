/*
 * Shows one chapter's star progress on the world map: a count label, three segmented progress
 * bars, three threshold notices and three reward boxes. Awake must fill the box sprite-name map
 * before Init runs. Init then turns the chapter's reward thresholds from the TRAchievementReward
 * table into fractions of the chapter total, fills the bars, spawns the notices and sets each
 * box's sprite, interactability and glow from the received-reward records in Sharing. Clicking a
 * box spawns a reward popup whose claim callback forwards to UIWorldMap, and the background button
 * dismisses it. Every table lookup filters on the shared _chapterIndex field.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JALRODEX
{
    /// <summary>
    /// Step index, box index and notice index all share the same 0..2 numbering.
    /// </summary>
    public class UIAchievementProgress : MonoBehaviour
    {
        [SerializeField]
        private Text _totalAchievementCount;
	    [SerializeField]
        private GameObject _achievementNoticeRoot;
	    [SerializeField]
        private GameObject _achievementNoticePrefab;
        [SerializeField]
        private RectTransform[] _achievementNoticePositions;
	    [SerializeField]
        private GameObject _stageAchievementRewardPopupRoot;
	    [SerializeField]
        private GameObject _stageAchievementRewardPopupPrefab;
        [SerializeField]
        private Image[] _achievementProgressBars;
        [SerializeField]
        private Image[] _achievementButtonImages;
        [SerializeField]
        private Button[] _achievementButtons;
        [SerializeField]
        private GameObject _backgroundButton;
        /// <summary>
        /// Per-box glow, turned on only for a box whose reward can be claimed now.
        /// </summary>
        [SerializeField]
        private GameObject[] _worldmapRewardEffect;
		
		/// <summary>
		/// Receives reward claims forwarded from RequestReward.
		/// </summary>
		private UIWorldMap _uiWorldMap;
		/// <summary>
		/// The popup currently open, if any. Only one exists at a time because it is destroyed
		/// before a new one is spawned.
		/// </summary>
		private StageAchievementRewardPopup stageAchievementRewardPopup;
		
        /// <summary>
        /// Used by every table lookup below, so it must be set before any of them run.
        /// </summary>
        private int _chapterIndex;
        /// <summary>
        /// Lower fraction of each step, e.g. 0, 0.333, 0.667 for thresholds 10, 20, 30 out of 30.
        /// </summary>
        private float[] _achievementStep;
        /// <summary>
        /// Fraction interval covered by each progress bar, rebuilt on each Init.
        /// </summary>
        private List<SimpleRange<float>> _achievementRanges = new List<SimpleRange<float>>();
        /// <summary>
        /// Holds references to the spawned notice components; slots stay null until the first
        /// InitAchievementNotice.
        /// </summary>
        private UIAchievementNotice[] _uiAchievementNotice = new UIAchievementNotice[3];

        private readonly string[] AchievementButtonSpriteNames1 = { "worldmap_star_itembox1_off", "worldmap_star_itembox1_open", "worldmap_star_itembox1_get" };
        private readonly string[] AchievementButtonSpriteNames2 = { "worldmap_star_itembox2_off", "worldmap_star_itembox2_open", "worldmap_star_itembox2_get" };
        private readonly string[] AchievementButtonSpriteNames3 = { "worldmap_star_itembox3_off", "worldmap_star_itembox3_open", "worldmap_star_itembox3_get" };
        /// <summary>
        /// Maps box index 0..2 to its three sprite names. The (int) value of AchievementButtonState
        /// picks an entry.
        /// </summary>
        private Dictionary<int, string[]> _achievementButtonStateMap = new Dictionary<int, string[]>();

        private const int MaxAchievementStep = 3;

        /// <summary>
        /// Call after Awake. Sets _chapterIndex first because InitAchievementStep,
        /// InitAchievementNotice and InitAchievementButton all look up the reward row through that
        /// field. If totalAchievementCount is zero, the float division gives infinity or NaN
        /// instead of throwing.
        /// </summary>
        public void Init(UIWorldMap uiWorldMap, int chapterIndex, int currentAchievementCount, int totalAchievementCount)
		{
            _uiWorldMap = uiWorldMap;
            _chapterIndex = chapterIndex;
            SetTotalAchievementCount(currentAchievementCount, totalAchievementCount);
            InitAchievementStep(chapterIndex);
            float ratio = (float)currentAchievementCount / (float)totalAchievementCount;
            InitAchievementProgressBar(ratio);
            InitAchievementNotice();
            InitAchievementButton(currentAchievementCount);
        }

        /// <summary>
        /// Destroys the three notices made by InitAchievementNotice, so it expects them to exist.
        /// </summary>
        public void Clear()
        {
            for (int index = 0; index < MaxAchievementStep; ++index)
            {
                Destroy(_uiAchievementNotice[index].gameObject);
            }
        }

        /// <summary>
        /// Builds Unity rich text. For 5 of 10 it gives "5/&lt;color=#ffc000&gt;10&lt;/color&gt;";
        /// for 10 of 10 the first number is wrapped in the same colour as well.
        /// </summary>
        private void SetTotalAchievementCount(int achievementCount, int totalAchievementCount)
        {
            if (achievementCount == totalAchievementCount)
            {
                _totalAchievementCount.text =  "<color=#ffc000>" + achievementCount.ToString() + "</color>";
            }
            else
            {
                _totalAchievementCount.text = achievementCount.ToString();
            }
            _totalAchievementCount.text += "/<color=#ffc000>" + totalAchievementCount.ToString() + "</color>";
        }

        /// <summary>
        /// Lazily allocates the three-slot step array, so repeated inits reuse it.
        /// </summary>
        private float[] CreateOrGetAchievementStepArray()
        {
            if (null == _achievementStep)
            {
                _achievementStep = new float[MaxAchievementStep];
            }
            return _achievementStep;
        }

        /// <summary>
        /// Splits 0..1 into equal thirds (0, 0.333, 0.667), leaving steps that are already set
        /// untouched.
        /// </summary>
        private void InitAchievementStep()
        {
            if (null != _achievementStep)
            {
                return;
            }
            float step = 1.0f / (float)MaxAchievementStep;
            _achievementStep = CreateOrGetAchievementStepArray();
            SimpleRange<float> range = null;
            for (int index = 0; index < MaxAchievementStep; ++index)
            {
                _achievementStep[index] = (index * step);
                range = CreateOrGetAchievementRange(index);
                range.Min = (index * step);
                range.Max = ((index + 1) * step);
            }
        }

        /// <summary>
        /// Appends at most one element per call, so indices must be requested in increasing order
        /// starting from the current count. Both other branches just return the existing element.
        /// </summary>
        private SimpleRange<float> CreateOrGetAchievementRange(int index)
        {
            if (index > _achievementRanges.Count - 1)
            {
                _achievementRanges.Add(new SimpleRange<float>());
                return _achievementRanges[index];
            }
            else if (index < (_achievementRanges.Count - 1))
            {
                return _achievementRanges[index];
            }
            else
            {
                return _achievementRanges[index];
            }
        }

        /// <summary>
        /// Example: chapter total 30 with thresholds 10, 20, 30 gives term 1/30 and fractions 0,
        /// 0.333, 0.667, 1.0. Range i then spans fraction i to fraction i+1. The reward row is
        /// found through _chapterIndex while the total uses the parameter, so both must name the
        /// same chapter.
        /// </summary>
        private void InitAchievementStep(int chapterIndex)
        {
            // 보상 업적 개수를 계산.
            TRAchievementReward achievementReward = Tables.Instance.GetAchievementReward((TRAchievementReward t) => { return t.ChapterIndex == _chapterIndex; });
            int totalChapterAchievement = StageHelper.CalculateTotalActAchievement(chapterIndex);
            float term = 1.0f / totalChapterAchievement;

            // Four entries so that range index i can read its upper bound from index i+1.
            float[] achievementArray = new float[] { 0.0f
                                                    , achievementReward.AchievementCount1 * term
                                                    , achievementReward.AchievementCount2 * term
                                                    , achievementReward.AchievementCount3 * term};

            _achievementStep = CreateOrGetAchievementStepArray();
            // Cleared so that CreateOrGetAchievementRange appends fresh ranges 0, 1, 2 in order.
            _achievementRanges.Clear();
            
            SimpleRange<float> range = null;
            for (int index = 0; index < MaxAchievementStep; ++index)
            {
                _achievementStep[index] = achievementArray[index];
                range = CreateOrGetAchievementRange(index);
                range.Min = achievementArray[index];
                range.Max = achievementArray[index + 1];
            }
        }

        /// <summary>
        /// Finds the segment that contains ratio and normalises ratio inside it. Example: ratio 0.5
        /// in range [0.333, 0.667] gives (0.5-0.333)/0.333 = 0.5, so bar 0 is full, bar 1 is half
        /// full and bar 2 is empty.
        /// </summary>
        private void InitAchievementProgressBar(float ratio)
        {
            int rangeIndex = -1;
            // Later matches overwrite earlier ones, so if two ranges accept a boundary ratio the
            // higher segment wins.
            for (int index = 0; index < MaxAchievementStep; ++index)
            {
                if (_achievementRanges[index].IsInRange(ratio))
                {
                    rangeIndex = index;
                }
            }

            SimpleRange<float> range = _achievementRanges[rangeIndex];
            float fillAmount = (ratio - range.Min) / (range.Max - range.Min);

            for (int index = 0; index < MaxAchievementStep; ++index)
            {
                if (index < rangeIndex)
                {
                    _achievementProgressBars[index].fillAmount = 1.0f;
                }
                else if (index == rangeIndex)
                {
                    _achievementProgressBars[index].fillAmount = fillAmount;
                }
                else
                {
                    _achievementProgressBars[index].fillAmount = 0.0f;
                }
            }
        }

        private void InitAchievementNotice()
        {
            InitAchievementNotice(_chapterIndex);
        }

        /// <summary>
        /// Replaces any existing notices with three new ones. Each is built from the prefab under
        /// the root and initialised with its threshold count and anchor position.
        /// </summary>
        public void InitAchievementNotice(int chapterIndex)
        {
            // Destroy is deferred to the end of the frame; the array slots are overwritten just
            // below.
            ClearAchievementNotice();

            TRAchievementReward achievementReward = Tables.Instance.GetAchievementReward((TRAchievementReward t) => { return t.ChapterIndex == chapterIndex; });
            int[] achievementCounts = achievementReward.AchievementCounts;

            for (int index = 0; index < MaxAchievementStep; ++index)
            {
                GameObject achievementNoticeGo = AppHelper.AddUIChild(_achievementNoticeRoot, _achievementNoticePrefab);
                _uiAchievementNotice[index] = achievementNoticeGo.GetComponent<UIAchievementNotice>();
                _uiAchievementNotice[index].Init(achievementCounts[index], _achievementNoticePositions[index].anchoredPosition);
            }
        }

        /// <summary>
        /// The null check lets this run before any notice exists. It also skips already-destroyed
        /// notices, because Unity objects compare equal to null after destruction, so OnDisable can
        /// run repeatedly.
        /// </summary>
        private void ClearAchievementNotice()
        {
            for (int index = 0; index < MaxAchievementStep; ++index)
            {
                if (null != _uiAchievementNotice[index])
                {
                    Destroy(_uiAchievementNotice[index].gameObject);
                }
            }
        }

        private void ShowAchievementNotice(int index)
        {
            _uiAchievementNotice[index].gameObject.SetActive(true);
        }

        private void HideAchievementNotice(int index)
        {
            _uiAchievementNotice[index].gameObject.SetActive(false);
        }

        /// <summary>
        /// Uses Add, so a second call on the same instance would throw on the duplicate keys. Awake
        /// calls it once.
        /// </summary>
        private void InitAchievementButtonSpriteNames()
        {
            int mapKey = 0;
            _achievementButtonStateMap.Add(mapKey, AchievementButtonSpriteNames1);
            ++mapKey;
            _achievementButtonStateMap.Add(mapKey, AchievementButtonSpriteNames2);
            ++mapKey;
            _achievementButtonStateMap.Add(mapKey, AchievementButtonSpriteNames3);
            ++mapKey;
        }

        /// <summary>
        /// Opened boxes are not interactable and have no glow. Active boxes are interactable and
        /// glow. Any other state stays interactable without glow, so a box that is not yet reached
        /// can still be clicked to preview its reward. stepIndex is the 1-based step used by the
        /// received-reward records.
        /// </summary>
        private void InitAchievementButton(int currentAchievementCount)
        {
            TRAchievementReward achievementReward = Tables.Instance.GetAchievementReward((TRAchievementReward t) => { return t.ChapterIndex == _chapterIndex; });

            int[] achievementCountArray = achievementReward.AchievementCounts;
            int difficulty = achievementReward.Difficulty;
            int worldIndex = achievementReward.WorldIndex;
            int chapterIndex = achievementReward.ChapterIndex;
            int stepIndex = 0;

            for (int index = 0; index < MaxAchievementStep; ++index)
            {
                stepIndex = index + 1;

                AchievementButtonState buttonState = GetAchievementButtonState(index, currentAchievementCount, difficulty, worldIndex, chapterIndex, stepIndex);
                string spriteName = GetAchievementButtonSpriteName(index, buttonState);
                // The sprite is loaded by name from the asset bundles each time the buttons are
                // initialised.
                _achievementButtonImages[index].sprite = AssetBundleLoader.Instance.LoadSprite(spriteName);

                if (AchievementButtonState.Opened == buttonState)
                {
                    DisableAchievementButton(index);
                    _worldmapRewardEffect[index].SetActive(false);
                }
                else if (AchievementButtonState.Active == buttonState)
                {
                    EnableAchievementButton(index);
                    _worldmapRewardEffect[index].SetActive(true);
                }
                else
                {
                    EnableAchievementButton(index);
                    _worldmapRewardEffect[index].SetActive(false);
                }
            }
        }

        private string GetAchievementButtonSpriteName(int index, AchievementButtonState state)
        {
            return _achievementButtonStateMap[index][(int)state];
        }

        /// <summary>
        /// Below the box's threshold the box is Inactive. At or above it, the box is Opened if
        /// Sharing records the reward as received, otherwise Active. The greater-than and equal
        /// branches give the same result.
        /// </summary>
        private AchievementButtonState GetAchievementButtonState(int index
                                                                , int currentAchievementCount
                                                                , int diffuclty
                                                                , int worldIndex
                                                                , int chapterIndex
                                                                , int stepIndex)
        {
            TRAchievementReward achievementReward = Tables.Instance.GetAchievementReward((TRAchievementReward t) => { return t.ChapterIndex == _chapterIndex; });
            int[] achievementCountArray = achievementReward.AchievementCounts;

            if (currentAchievementCount < achievementCountArray[index])
            {
                return AchievementButtonState.Inactive;
            }
            else if (currentAchievementCount > achievementCountArray[index])
            {
                if (Sharing.DidAchievementRewardReceive(diffuclty, worldIndex, chapterIndex, stepIndex))
                {
                    return AchievementButtonState.Opened;
                }
                return AchievementButtonState.Active;
            }
            else
            {
                if (Sharing.DidAchievementRewardReceive(diffuclty, worldIndex, chapterIndex, stepIndex))
                {
                    return AchievementButtonState.Opened;
                }
                return AchievementButtonState.Active;
            }
        }

        /// <summary>
        /// Returns true exactly when GetAchievementButtonState would return Active: the threshold
        /// is reached and the reward is not yet received.
        /// </summary>
        private bool CanAchievementReceive(int index
                                          , int currentAchievementCount
                                          , int diffuclty
                                          , int worldIndex
                                          , int chapterIndex
                                          , int stepIndex)
        {
            TRAchievementReward achievementReward = Tables.Instance.GetAchievementReward((TRAchievementReward t) => { return t.ChapterIndex == _chapterIndex; });
            int[] achievementCountArray = achievementReward.AchievementCounts;

            if (currentAchievementCount < achievementCountArray[index])
            {
                return false;
            }
            else if (currentAchievementCount > achievementCountArray[index])
            {
                if (Sharing.DidAchievementRewardReceive(diffuclty, worldIndex, chapterIndex, stepIndex))
                {
                    return false;
                }
                return true;
            }
            else
            {
                if (Sharing.DidAchievementRewardReceive(diffuclty, worldIndex, chapterIndex, stepIndex))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Recomputes the current count through StageHelper instead of using the count passed to
        /// Init, so the claimability passed to the popup reflects the latest progress. The popup is
        /// placed at the box's notice anchor and gets this component plus RequestReward as its
        /// claim callback.
        /// </summary>
        public void ShowPopup(int index)
        {
            TRAchievementReward achievementReward = Tables.Instance.GetAchievementReward((TRAchievementReward t) => { return t.ChapterIndex == _chapterIndex; });

            int[] rewardType = achievementReward.RewardTypes;
            int[] rewardIndex = achievementReward.RewardIndexes;
            int[] rewardValue = achievementReward.RewardValues;
            int stepIndex = 0;

            // Any earlier popup is destroyed first so that only one is open.
            ClearStageAchievementRewardPopup();

            stepIndex = index + 1;
            int difficulty = achievementReward.Difficulty;
            int worldIndex = achievementReward.WorldIndex;
            int chapterIndex = achievementReward.ChapterIndex;

            int currentAchievementCount = StageHelper.CalculateChapterAchievementFromChapterIndex(chapterIndex);

            bool isCanAchievementReceive = CanAchievementReceive(index, currentAchievementCount, difficulty, worldIndex, chapterIndex, stepIndex);

            int rewardCollectionIndex = index;
            GameObject stageAchievementRewardPopupGo = AppHelper.AddUIChild(_stageAchievementRewardPopupRoot, _stageAchievementRewardPopupPrefab);
            stageAchievementRewardPopup = stageAchievementRewardPopupGo.GetComponent<StageAchievementRewardPopup>();
            stageAchievementRewardPopup.Init(_achievementNoticePositions[index].anchoredPosition
                , index
                , rewardType[index]
                , rewardIndex[index]
                , rewardValue[index]
                , isCanAchievementReceive
                , this);
            stageAchievementRewardPopup.SetReceiveReward(RequestReward);

            // 보상 상자와 별 보상창 우선순위 조절.
            stageAchievementRewardPopup.RectTransform.SetAsLastSibling();

            ShowBackgroundButton();
        }

        private void ClearStageAchievementRewardPopup()
        {
            if (null != stageAchievementRewardPopup)
            {
                Destroy(stageAchievementRewardPopup.gameObject);
            }
        }

        /// <summary>
        /// collectionIndex is the 0-based box index. act becomes the 1-based step, so box 0 claims
        /// step 1. Difficulty and world come from StageHelper for _chapterIndex; the reward type,
        /// index and value come from the table row.
        /// </summary>
        private void RequestReward(int collectionIndex)
        {
            TRAchievementReward achievementReward = Tables.Instance.GetAchievementReward((TRAchievementReward t) => { return t.ChapterIndex == _chapterIndex; });

            int[] rewardType = achievementReward.RewardTypes;
            int[] rewardIndex = achievementReward.RewardIndexes;
            int[] rewardValue = achievementReward.RewardValues;
			
			int difficulty = StageHelper.GetChapterDifficulty(_chapterIndex);
			int world = StageHelper.GetWorldIndexFromChapterIndex(_chapterIndex);
			int chapter = _chapterIndex;
			int act = collectionIndex + 1;
			
            _uiWorldMap.RequestReward(difficulty, world, chapter, act, rewardType[collectionIndex], rewardIndex[collectionIndex], rewardValue[collectionIndex]);
        }

        /// <summary>
        /// Only removes the popup; the background button stays as it is.
        /// </summary>
        public void ReceiveReward()
        {
            ClearStageAchievementRewardPopup();
        }
		
		/// <summary>
		/// ShowPopup already clears the previous popup and shows the background button, so the
		/// surrounding calls repeat that work harmlessly.
		/// </summary>
		public void OnAchievementBoxClicked(int index)
		{
			ClearStageAchievementRewardPopup();
			ShowPopup(index);
            ShowBackgroundButton();
		}
		
		/// <summary>
		/// Dismisses the popup when the player taps outside it.
		/// </summary>
		public void OnBackgroundButtonClicked()
		{
			ClearStageAchievementRewardPopup();
            HideBackgroundButton();
		}

        /// <summary>
        /// Hides only the click catcher and leaves any popup in place.
        /// </summary>
        public void CloseRewwardPopup()
        {
            HideBackgroundButton();
        }

        public void ShowBackgroundButton()
        {
            _backgroundButton.SetActive(true);
        }

        public void HideBackgroundButton()
        {
            _backgroundButton.SetActive(false);
        }

        private void EnableAchievementButton(int index)
        {
            _achievementButtons[index].interactable = true;
        }

        private void DisableAchievementButton(int index)
        {
            _achievementButtons[index].interactable = false;
        }

        /// <summary>
        /// Fills the sprite-name map before any Init call can read it.
        /// </summary>
        private void Awake()
        {
            InitAchievementButtonSpriteNames();
        }

        private void Start()
        {

        }

        /// <summary>
        /// Destroys the spawned notices and popup, so the component needs a new Init after it is
        /// re-enabled.
        /// </summary>
        void OnDisable()
        {
            ClearAchievementNotice();
            ClearStageAchievementRewardPopup();
        }

        private void Update()
        {

        }
        }
        }
