/*
 * Drives the post-battle result screen. Awake localizes the screen and hides it. Callers then pass
 * in stage gold, experience, star grade, play time and reward data through setters, and Show fills
 * in the texts, loads the party slots and starts two coroutines that count experience and gold up
 * frame by frame. A tap while counting finishes both counts at once. Meanwhile an iTween chain
 * animates wings, swords, stars, sparks and the victory banner and ends by revealing the buttons
 * for the current play mode; the gold coroutine also reveals them once its count ends. The buttons
 * fade back to the lobby or a map, retry, or load the next stage, and CheckMissionAndQuest reports
 * the result to the mission and quest trackers.
 */
namespace JALRODEX
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIBattleResult : MonoBehaviour
    {
        /// <summary>
        /// Result slots for party members; CreateResultPlayer loads them in order and AddExp feeds
        /// each one the same amount of experience.
        /// </summary>
        [SerializeField]
        private UIResultPlayer[] _players = null;

        /// <summary>
        /// Labels are filled by position with table strings 110004, 110005 and so on, so their
        /// order in the inspector sets which string each one gets.
        /// </summary>
        [SerializeField]
        private Text[] _labels = null;

        /// <summary>
        /// Read only through GetFieldText, which indexes this array by the numeric value of
        /// FieldType, so its order must match that enum.
        /// </summary>
        [SerializeField]
        private Text[] _fields = null;

        /// <summary>
        /// ShowButtons and the tutorial code address these by position 0 to 3: position 3 is the
        /// one CheckAndHideNextStageButton hides, and position 1 is the only one left enabled
        /// during the tutorial.
        /// </summary>
        [SerializeField]
        private GameObject[] _buttons = null;

        [SerializeField]
        private Text _stageName = null;

        [SerializeField]
        private Text _txtReward = null;

        [SerializeField]
        private Text _txtRewardDesc = null;

        [SerializeField]
        private Text _txtLobby = null;

        [SerializeField]
        private Text _txtWorldMap = null;

        [SerializeField]
        private Text _txtRetry = null;

        [SerializeField]
        private Text _txtNextStage = null;

        [SerializeField]
        private Text _txtItemName = null;

        [SerializeField]
        private Text _txtItemCount = null;

        [SerializeField]
        private Text _txtRewardNotice = null;

        [SerializeField]
        private RectTransform _expInfo = null;

        [SerializeField]
        private RectTransform _goldInfo = null;

        [SerializeField]
        private RectTransform _rewardInfo = null;

        /// <summary>
        /// Marker whose local position is copied onto _rewardInfo when Show is called with the
        /// reward description on.
        /// </summary>
        [SerializeField]
        private RectTransform _rewardInfoPosition = null;

        [SerializeField]
        private RectTransform _rewardItemsRoot = null;

        /// <summary>
        /// Marker whose local position is copied onto _rewardItemsRoot in the same case.
        /// </summary>
        [SerializeField]
        private RectTransform _rewardItemsRootPosition = null;

        [SerializeField]
        private RectTransform _rewardItemsGridPosition = null;

        [SerializeField]
        private GameObject _grid = null;

        /// <summary>
        /// Replaced by the spawned finger instance in SetTutorialFinger.
        /// </summary>
        [SerializeField]
        private GameObject _tutorialFinger = null;

        /// <summary>
        /// Parent under which every reward cell created by CreatRewardFromServer and CreateReward
        /// is placed.
        /// </summary>
        [SerializeField]
        private RectTransform _itemGrid = null;

        [SerializeField]
        private Button _retryButton = null;

        [SerializeField]
        private Button _nextButton = null;

        [SerializeField]
        private ScrollRect _itemsScroll = null;

        [SerializeField]
        private Text _eventBonusGold = null;

        [SerializeField]
        private Text _eventBonusExp = null;

        /// <summary>
        /// Rotated back to zero local rotation by WingAni; the scene is expected to start them
        /// rotated.
        /// </summary>
        public GameObject LeftWing;
        public GameObject RightWing;
        public GameObject LeftSword;
        public GameObject RightSword;
        /// <summary>
        /// Made fully opaque and scaled in by VictoryAni; SetResultText can swap its sprite.
        /// </summary>
        public Image Victory;
        /// <summary>
        /// Star, StarSpark and StarLight are indexed from 0 up to _starGrade - 1, so each needs at
        /// least as many entries as the highest grade passed to SetStageGrade.
        /// </summary>
        public GameObject[] Star;
        public GameObject[] StarBG;
        public GameObject[] StarSpark;
        public GameObject[] StarLight;

        /// <summary>
        /// Mutable structs held in fields; Show and the coroutines call their methods through the
        /// field, so the changes stay in the field, whereas calling them on a local copy would lose
        /// them.
        /// </summary>
        private ExpInfo _exp;
        private GoldInfo _gold;
        /// <summary>
        /// Handles to the running count coroutines; Update checks them to know whether counting is
        /// still in progress, and each coroutine clears its own handle when it ends.
        /// </summary>
        private IEnumerator _expRoutine = null;
        private IEnumerator _goldRoutine = null;

        /// <summary>
        /// Filled through the write-only properties below by whoever receives the server's victory
        /// result.
        /// </summary>
        private ServerVictoryPlayer[] _serverPlayers = null;
        private ServerVictoryItem[] _serverItems = null;

        /// <summary>
        /// Set through SetStageGold and SetStageExp; these setters must run before Show, which
        /// reads the values.
        /// </summary>
        private long _stageGold = 0;
        private long _stageBonusGold = 0;
        private long _stageExp = 0;
        private long _stageBonusExp = 0;
        private int _playTime = 0;
        /// <summary>
        /// Set by SetStageGrade; it sets how many stars animate and light up, and which spark
        /// SwordAniEnd shows.
        /// </summary>
        private int _starGrade = 0;

        /// <summary>
        /// These defaults only hold until Show, which overwrites every flag except one with its own
        /// parameters.
        /// </summary>
        private bool _doesGradeEffectJump = true;
        private bool _doesGoldShow = true;
        private bool _doesExpShow = true;
        private bool _doesRewardDescShow = false;
        private bool _doesRewardNoticeShow = false;
        private bool _doesItemDescShow = false;

        /// <summary>
        /// Cached and reused for the pause between stars, so no new wait object is allocated on
        /// each pass of StarAni.
        /// </summary>
        private WaitForSeconds _starAniLoopWait = new WaitForSeconds(0.4f);

        public ServerVictoryPlayer[] ServerPlayers
        {
            set { _serverPlayers = value; }
        }

        public ServerVictoryItem[] ServerReward
        {
            set { _serverItems = value; }
        }

        public bool IsVictoryReceived
        {
            // Becomes true once a non-null array is assigned through ServerPlayers; OnDestroy
            // clears it again.
            get { return _serverPlayers != null; }
        }

        public bool IsVictoryReceived2
        {
            get { return _serverPlayers != null; }
        }

        public int PlayTime
        {
            get { return this._playTime; }
            set { this._playTime = value; }
        }

        #region MonoBehaviour
        private void Awake()
        {
            // Turning off legacy GUI layout skips the layout pass Unity would otherwise run for
            // OnGUI on this behaviour.
            base.useGUILayout = false;

            // Fonts are set before any text is written, so every string below is drawn in the font
            // for the current language.
            this.SetFont();

            for (int i = 0; i < _labels.Length; ++i)
            {
                // Label i receives string 110004 + i, for example the third label gets 110006;
                // SetText repeats this on every Show.
                _labels[i].text = GetStringFromTable(110004 + i);
            }

            this.HideButtons();
            this.InitText();
            this.PlayTime = 0;
            // The screen starts hidden and only becomes visible in Show.
            base.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0)) // 결과창 화면 터치시 실행
            {
                // A tap during counting jumps straight to the final figures: the exp coroutine is
                // stopped and OnUpdate with true grants all remaining experience in one step.
                if (_doesExpShow == true && _expRoutine != null)
                {
                    StopCoroutine(_expRoutine);
                    _exp.OnUpdate(this, true);
                    _expRoutine = null;
                }

                // The gold coroutine is not stopped here; after the jump it finds the count
                // finished on its next step, leaves its loop, and goes on to reveal the buttons
                // after its one-second wait.
                if (_doesGoldShow == true && _goldRoutine != null)
                {
                    _gold.OnUpdate(GetFieldText(FieldType.Gold), true);
                    _goldRoutine = null;
                }
            }
        }
        
        private void OnDestroy()
        {
            // Clears the dungeon flags and the server result so the next battle scene does not
            // inherit them.
            Sharing.IsDailyDungeon = false;
            Sharing.IsInfinityDungeon = false;
            this._serverPlayers = null;
        }

        #endregion

        /// <summary>
        /// Passes the same amount to every result slot, including slots that CreateResultPlayer
        /// loaded with null.
        /// </summary>
        private void AddExp(long exp, bool bImmediately)
        {
            for (int i = 0; i < this._players.Length; ++i)
            {
                this._players[i].AddExp(exp, bImmediately);
            }
        }

        private void CreateResultPlayer()
        {
            // In the infinity dungeon only the first slot shows a player, taken from battle player
            // 0, and every other slot is cleared.
            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.InfinityDungeon)
            {
                PlayerInfo player = BattleManager.Instance.GetPlayer(0).Self;
                for (int i = 0; i < this._players.Length; ++i)
                {
                    if (i == 0)
                        this._players[i].Load(player);
                    else
                        this._players[i].Load(null);
                }
            }
            else
            {
                // Otherwise slots follow the party order and any slot past the end of the party
                // gets null; for example a party of 2 with 4 slots leaves slots 2 and 3 empty.
                PlayerInfo[] infos = Sharing.CurrentParty;
                for (int i = 0; i < this._players.Length; ++i)
                {
                    this._players[i].Load(infos.Length > i ? infos[i] : null);
                }
            }
        }

        public void SetRewardDesc(string rewardDesc)
        {
            _txtRewardDesc.text = rewardDesc;
        }

        public void SetResultText(Sprite sprite)
        {
            Victory.sprite = sprite;
            Victory.SetNativeSize();
        }

        public void HideRetryButton()
        {
            _retryButton.gameObject.SetActive(false);
        }

        public void HideNextButton()
        {
            _nextButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Fills in and reveals the screen. The stage figures, grade and play time must already be
        /// set, and the flags are stored first because SetText reads them.
        /// </summary>
        public void Show(
            string stageName,
            bool doesGradeEffectJump = false,
            bool doesGoldShow = true,
            bool doesExpShow = true,
            bool doesGradeEffect = true,
            bool doesRewardDescShow = false,
            bool doesRewardNoticeShow = false,
            bool doesItemDescShow = false)
        {
            _doesGradeEffectJump = doesGradeEffectJump;
            _doesGoldShow = doesGoldShow;
            _doesExpShow = doesExpShow;
            _doesRewardDescShow = doesRewardDescShow;
            _doesRewardNoticeShow = doesRewardNoticeShow;
            _doesItemDescShow = doesItemDescShow;

            this.CreateResultPlayer();
            this.SetText();
            this.SetStageName(stageName);

            if (_doesRewardDescShow == true)
            {
                // With the reward description showing, the reward block and item row move to their
                // alternate marker positions; there is no step that moves them back.
                _rewardInfo.localPosition = _rewardInfoPosition.localPosition;
                _rewardItemsRoot.localPosition = _rewardItemsRootPosition.localPosition;
            }

            if (doesGradeEffect == false)
            {
                for (int i = 0; i < StarBG.Length; i++)
                {
                    StarBG[i].SetActive(false);
                }
            }

            // A play time handed in earlier through PlayTime or SetPlayTime takes priority; a
            // value of 0 means none was given, and the time is read from the running BattleManager
            // instead.
            if (this.PlayTime != 0)
            {
                GetFieldText(FieldType.PlayerTimer).text = BattleManager.GetPlayTime(this.PlayTime);
            }
            else
            {
                GetFieldText(FieldType.PlayerTimer).text = BattleManager.Instance.GetPlayTime();
            }

            long expBonus = this._stageBonusExp;
            long exp = this._stageExp;
            if (doesExpShow == true)
            {
                _expInfo.gameObject.SetActive(true);
                // ExpInfo counts from 0 up to exp + bonus; the text it writes shows the base and
                // bonus amounts separately.
                _exp.Set(GetFieldText(FieldType.Exp), exp, expBonus);
            }
            else
            {
                _expInfo.gameObject.SetActive(false);
            }

            long currentGoldBonus = this._stageBonusGold;
            long currentGold = this._stageGold;

            if (doesGoldShow == true)
            {
                _goldInfo.gameObject.SetActive(true);
                // GoldInfo counts only up to the base gold; the bonus is printed beside it but is
                // not added to the count.
                _gold.Set(GetFieldText(FieldType.Gold), currentGold, currentGoldBonus);
            }
            else
            {
                _goldInfo.gameObject.SetActive(false);
            }

            this.ShowBonusEvent();
            // Both tweens are queued here; the right sword's completion callback starts the star
            // sequence, which ends by calling ButtonOn.
            this.WingAni();
            this.SwordAni();

            // Unity cannot start coroutines on an inactive GameObject, so the object is activated
            // before the two StartCoroutine calls below.
            this.gameObject.SetActive(true);

            for (int i = 0; i < this._players.Length; ++i)
            {
                this._players[i].Initialize();
            }

            // The handles are stored before the coroutines start, so a tap in Update can detect
            // counting that is still running.
            if (doesExpShow == true)
            {
                _expRoutine = this.UpdateExp();
                StartCoroutine(_expRoutine);
            }

            if (doesGoldShow == true)
            {
                _goldRoutine = this.UpdateGold();
                StartCoroutine(_goldRoutine);
            }
        }

        private void ShowBonusEvent()
        {
            // Event bonus labels appear only in the normal stage mode; in every other mode both
            // are hidden.
            if (Sharing.GetCurrentGamePlayMode() != GamePlayMode.Stage)
            {
                _eventBonusGold.gameObject.SetActive(false);
                _eventBonusExp.gameObject.SetActive(false);
                return;
            }

            bool needShowGold = false;
            bool needShowExp = false;

            TREvent goldEvent = LobbyManager.GetAvailableBonusEvent(SpecialEventType.StageGold);
            if (goldEvent != null)
            {
                needShowGold = true;
            }

            TREvent expEvent = LobbyManager.GetAvailableBonusEvent(SpecialEventType.StageExp);
            if (expEvent != null)
            {
                needShowExp = true;
            }

            if (needShowGold == true)
            {
                // EventValue is a fraction shown as a percentage, for example 0.5 becomes "+50%".
                _eventBonusGold.text = "+" + goldEvent.EventValue * 100f + "%";
                _eventBonusGold.gameObject.SetActive(true);
            }
            else
            {
                _eventBonusGold.gameObject.SetActive(false);
            }

            if (needShowExp == true)
            {
                _eventBonusExp.text = "+" + expEvent.EventValue * 100f + "%";
                _eventBonusExp.gameObject.SetActive(true);
            }
            else
            {
                _eventBonusExp.gameObject.SetActive(false);
            }
        }
        #region Reward UI

        /// <summary>
        /// Requires ServerReward to be set first. Each server item is added to the inventory with a
        /// count of one, then the items are grouped by their index so each distinct index gets a
        /// single cell with a count; for example the indices A, A, B produce a cell for A with 2
        /// and a cell for B with 1.
        /// </summary>
        public void CreatRewardFromServer()
        { 
            Dictionary<int, int> itemDictionary = new Dictionary<int, int>();
            for (int i = 0; i < _serverItems.Length; i++)
            {
                ItemFoundation newItem = Items.Instance.AddItem(_serverItems[i].srl, _serverItems[i].index, 1, 0, _serverItems[i].option);
                if (itemDictionary.ContainsKey(_serverItems[i].index) == false)
                {
                    itemDictionary.Add(_serverItems[i].index, 1);
                    continue;
                }
                itemDictionary[_serverItems[i].index]++;
            }
            // Cells are 65 by 65 here, smaller than the 70 by 70 default that CreateReward uses.
            int rewardItemSize = 65;
            RectTransform parent = _itemGrid;
            foreach (KeyValuePair<int, int> item in itemDictionary)
            {
                int index = item.Key;
                UIItem itemCell = Items.CreateItem(index, rewardItemSize, rewardItemSize, parent, true, true, string.Empty);
                itemCell.CheckAndShowItemClass();
                itemCell.SetCount(item.Value);
                itemCell.ShowItemGrade(itemCell._item.Definition);

                // The class icon, grade and count positions and scales are tuned for the 65-pixel
                // cell.
                itemCell.SetClassIconPosition(-23f, 23f);
                itemCell.SetClassIconScale(0.6f);

                itemCell.SetItemGradePosition(5f, -20f);
                itemCell.SetItemGradeScale(0.6f);

                itemCell.SetCountPosition(-5f, -11f);
                itemCell.SetCountScale(0.7f);
            }
        }

        /// <summary>
        /// Convenience overload that uses a 70 by 70 cell.
        /// </summary>
        public void CreateReward(int resType, int resValue, int resCount)
        {
            const int width = 70;
            const int height = 70;
            this.CreateReward(width, height, resType, resValue, resCount);
        }

        public void SetScroll(bool isAble)
        {
            _itemsScroll.enabled = isAble;
        }

        /// <summary>
        /// Builds one reward cell under _itemGrid and writes its name and count to the shared item
        /// texts; each call overwrites those texts, so after several calls they describe the last
        /// reward. A type not listed in the switch creates no cell and clears both texts.
        /// </summary>
        public void CreateReward(int rewardItemWidth, int rewardItemHeight, int resType, int resValue, int resCount)
        {
            RectTransform parent = _itemGrid;
            string rewardName = string.Empty;
            string rewardCount = string.Empty;
            switch ((CommonRewardType)resType)
            {
                case CommonRewardType.Gold:
                // For currency-style rewards the amount is resValue and resCount is ignored; the
                // cell uses item index 0 and a type-specific icon.
                case CommonRewardType.Crystal:
                case CommonRewardType.HonorPoint:
                case CommonRewardType.StagePotion:
                case CommonRewardType.PvpPotion:
                case CommonRewardType.AffinityPotion:
                    {
                        UIItem newItem = Items.CreateItem(0, rewardItemWidth, rewardItemHeight, parent, true, true, Items.GetIconSpriteName((CommonRewardType)resType));
                        rewardName = Items.GetRewardName((CommonRewardType)resType, 0);
                        rewardCount = "x " + resValue;
                    }
                    break;
                case CommonRewardType.Gacha:
                    {
                        // For gacha rewards resValue is a shop id; the shop's Index picks the icon
                        // and name, and resCount supplies the shown amount.
                        TRShop shopInfo = Tables.Instance.GetShop(resValue);
                        int iconIndex = shopInfo.Index;
                        UIItem newItem = Items.CreateItem(0, rewardItemWidth, rewardItemHeight, parent, true, true, Items.GetIconSpriteName((CommonRewardType)resType, iconIndex));
                        newItem.HideItemGrade();
                        newItem.HideItemClass();
                        newItem.SetCountPosition(-4f, -11f);
                        newItem.SetCountScale(0.7f);
                        rewardName = Items.GetRewardName((CommonRewardType)resType, iconIndex);
                        rewardCount = "x " + resCount;
                    }
                    break;
                case CommonRewardType.Item:
                case CommonRewardType.SweepTicket:
                    {
                        // For items and sweep tickets resValue is the item index and resCount the
                        // amount.
                        int itemIndex = resValue;
                        UIItem newItem = Items.CreateItem(itemIndex, rewardItemWidth, rewardItemHeight, parent, true, true, Items.GetIconSpriteName((CommonRewardType)resType));
                        newItem.CheckAndShowItemClass();
                        newItem.SetClassIconPosition(-27f, 27f);
                        newItem.SetClassIconScale(0.7f);
                        newItem.SetItemGradePosition(2f, -20f);
                        newItem.SetItemGradeScale(0.7f);
                        newItem.SetCountPosition(-4f, -11f);
                        newItem.SetCountScale(0.7f);
                        rewardName = Items.GetRewardName((CommonRewardType)resType, itemIndex);
                        rewardCount = "x " + resCount;
                    }
                    break;
            }
            _txtItemName.text = rewardName;
            _txtItemCount.text = rewardCount;
        }

        #endregion

        /// <summary>
        /// Reports the finished stage to missions and quests. The stage gold is always added to
        /// accumulated gold. Daily dungeons count as a single play; any other stage records
        /// achievement grades for the stage, its act, its chapter and its world.
        /// </summary>
        public void CheckMissionAndQuest(TRStage trStage)
        {
            long gold = this._stageGold;
            MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.AccumGold, gold);

            int stageIndex = trStage.Index;
            int difficulty = StageHelper.GetStageDifficulty(trStage.Index);

            MissionManager missionMgr = MissionManager.Instance;
            int starGrade = _starGrade;

            if (Sharing.IsDailyDungeon == false)
            {
                // The stage achievement grade comes from the saved perfect-clear state, either 3
                // or 0, not from the grade set by SetStageGrade.
                if (StageHelper.IsStagePerectClear(stageIndex) == true)
                    starGrade = 3;
                else
                    starGrade = 0;

                MissionManager.Instance.SetStageRecordCount(PlayRecordType.StageAchievement, trStage.Index, difficulty, starGrade);

                // The act, chapter and world grades each use the same rule: 0 if not cleared, 1 if
                // cleared, 3 if perfectly cleared.
                int actStarGrade = 0;
                if (StageHelper.DidActClearWithStageIndex(stageIndex) == true)
                {
                    if (StageHelper.IsActPerfectClearWithStageIndex(stageIndex) == true)
                        actStarGrade = 3;
                    else
                        actStarGrade = 1;
                }
                MissionManager.Instance.SetStageRecordCount(PlayRecordType.ActAchievement,
                    StageHelper.GetActIndexFromStageIndex(stageIndex), difficulty, actStarGrade);

                int chapterStarGrade = 0;
                if (StageHelper.DidChapterClearWithStageIndex(stageIndex) == true)
                {
                    if (StageHelper.IsChapterPerfectClearWithStageIndex(stageIndex) == true)
                        chapterStarGrade = 3;
                    else
                        chapterStarGrade = 1;
                }
                MissionManager.Instance.SetStageRecordCount(PlayRecordType.ChapterAchievement,
                    StageHelper.GetChapterIndexFromStageIndex(stageIndex), difficulty, chapterStarGrade);

                int worldStarGrade = 0;
                if (StageHelper.DidWorldClearWithStageIndex(stageIndex) == true)
                {
                    if (StageHelper.IsWorldPerfectClearWithStageIndex(stageIndex) == true)
                        worldStarGrade = 3;
                    else
                        worldStarGrade = 1;
                }
                MissionManager.Instance.SetStageRecordCount(PlayRecordType.WorldAchievement,
                    StageHelper.GetWorldIndexFromStageIndex(stageIndex), difficulty, worldStarGrade);

                QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.Stage, 1);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.Stage, 1);
            }
            else
            {
                MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.DayDungeon, 1);
                QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.DayDungeon, 1);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.DayDungeon, 1);
            }
        }

        private void SetStageName(string stageName)
        {
            _stageName.text = stageName;
        }

        private void SetText()
        {
            for (int i = 0; i < _labels.Length; ++i)
            {
                _labels[i].text = GetStringFromTable(110004 + i);
            }
            // The notice first gets the same string as the reward title; both are replaced just
            // below when their flags are on.
            _txtReward.text = GetStringFromTable(27071);
            _txtRewardNotice.text = GetStringFromTable(27071);
            _txtLobby.text = GetStringFromTable(29026);
            _txtWorldMap.text = GetStringFromTable(29056);
            _txtRetry.text = GetStringFromTable(29048);
            _txtNextStage.text = GetStringFromTable(29047);

            if (_doesRewardDescShow == true)
            {
                _txtReward.text = GetStringFromTable(745020);
                _txtRewardDesc.gameObject.SetActive(true);
            }
            else
            {
                _txtRewardDesc.gameObject.SetActive(false);
            }

            if (_doesRewardNoticeShow == true)
            {
                _txtRewardNotice.text = GetStringFromTable(26035);
                _txtRewardNotice.gameObject.SetActive(true);
            }
            else
            {
                _txtRewardNotice.gameObject.SetActive(false);
            }

            if (_doesItemDescShow == true)
            {
                _txtItemName.gameObject.SetActive(true);
                _txtItemCount.gameObject.SetActive(true);
            }
            else
            {
                _txtItemName.gameObject.SetActive(false);
                _txtItemCount.gameObject.SetActive(false);
            }
        }

        public void SetStageGrade(int currentStageGrade)
        {
            this._starGrade = currentStageGrade;
        }

        private void InitText()
        {
            // Best fit with the maximum size pinned to the authored font size lets long
            // translations shrink but never grow past the design size.
            _txtLobby.resizeTextForBestFit = true;
            _txtLobby.resizeTextMaxSize = _txtLobby.fontSize;
            _txtWorldMap.resizeTextForBestFit = true;
            _txtWorldMap.resizeTextMaxSize = _txtWorldMap.fontSize;
        }

        /// <summary>
        /// Called from button events with a BattleResultButtonType value; a click sound plays
        /// before any action.
        /// </summary>
        public void OnButton(int index)
        {
            SoundManager.Instance.PlaySound(1, 16, 0f);
            BattleResultButtonType buttonType = (BattleResultButtonType)index;
            switch (buttonType)
            {
                case BattleResultButtonType.Lobby:                  // 로비     
                    // SceneParameter is stored before GoBack runs and presumably tells the next
                    // scene where to open; in a mode not covered by the inner switch, the world
                    // map button leaves the previous value in place.
                    Sharing.SceneParameter = 0;
                    StartCoroutine(GoBack());
                    break;
                case BattleResultButtonType.WorldMap:               // 월드맵    
                    switch (Sharing.GetCurrentGamePlayMode())
                    {
                        case GamePlayMode.Stage:
                            Sharing.SceneParameter = 102;
                            break;
                        case GamePlayMode.DailyDungeon:
                            Sharing.SceneParameter = 104;
                            break;
                        case GamePlayMode.InfinityDungeon:
                            Sharing.SceneParameter = 9;
                            break;
                    }
                    StartCoroutine(GoBack());
                    break;
                case BattleResultButtonType.Retry:                  // 다시하기   
                    // Retry and next stage are both blocked while the item inventory is full; the
                    // player instead gets a single-button popup built from table strings.
                    if (Items.Instance.IsFullItemCnt)
                    {
                        PopupControl.Instance.CommonPopupCreation(
                            "CommonPopup",
                            CommonPopup.CommonPopupState.SINGLE,
                            null,
                            null,
                            null
                            );
                        CommonPopup.Instance.SetTextToType(GetStringFromTable(1003), GetStringFromTable(26812), GetStringFromTable(1000), string.Empty, string.Empty);
                    }
                    else
                    {
                        BattleManager.Instance.RestartGame();
                    }
                    break;
                case BattleResultButtonType.NextStage:              // 다음 스테이지    
                    if (Items.Instance.IsFullItemCnt)
                    {
                        PopupControl.Instance.CommonPopupCreation(
                            "CommonPopup",
                            CommonPopup.CommonPopupState.SINGLE,
                            null,
                            null,
                            null
                            );
                        CommonPopup.Instance.SetTextToType(GetStringFromTable(1003), GetStringFromTable(26812), GetStringFromTable(1000), string.Empty, string.Empty);
                    }
                    else
                    {
                        BattleManager.Instance.NextStage();
                    }
                    break;
            }
        }

        /// <summary>
        /// Waits half a second, then adds a small step of experience on each frame until OnUpdate
        /// reports the count reached its target, and finally clears its own handle.
        /// </summary>
        private IEnumerator UpdateExp()
        {
            yield return new WaitForSeconds(0.5f);

            while (true)
            {
                if (_exp.OnUpdate(this, false) == true)
                    break;

                yield return null;
            }

            _expRoutine = null;
        }

        /// <summary>
        /// Counts gold the same way, then after a further second reveals the buttons and, during
        /// the tutorial, locks them and points the finger at the one allowed button.
        /// </summary>
        private IEnumerator UpdateGold()
        {
            yield return new WaitForSeconds(0.5f);

            while (true)
            {
                if (_gold.OnUpdate(GetFieldText(FieldType.Gold), false) == true)
                    break;

                yield return null;
            }

            _goldRoutine = null;

            yield return new WaitForSeconds(1.0f);

            this.ShowButtons();

            // A first tutorial entry other than 10000 takes the tutorial path; the same test in
            // ShowButtons shows only button 1.
            if (Sharing.Tutorial[0] != 10000)
            {
                this.DisableButtonToTutorial();
                this.SetTutorialFinger();
            }
        }

        /// <summary>
        /// Fades out over 0.3 seconds and polls each frame until the fade finishes, then goes to
        /// the lobby, or loads the raid stage when a raid index other than -1 has been found.
        /// </summary>
        private IEnumerator GoBack()
        {
            UIFadeInOut.Instance.FadeOut(0.3f);

            while (UIFadeInOut.Instance.IsFadeOut == false)
            {
                yield return null;
            }

            if (Sharing.FoundRaidStageIndex == -1)
            {
                BattleManager.Instance.GoToLobby();
            }
            else
            {
                if (BattleManager.Instance.LoadRaidStage() == false)
                    yield break;
            }
        }

        /// <summary>
        /// Hides every button first, so calling this both from the gold coroutine and from ButtonOn
        /// leaves one consistent set visible.
        /// </summary>
        private void ShowButtons()
        {
            this.HideButtons();
            GamePlayMode currentGamePlayMode = Sharing.GetCurrentGamePlayMode();

            switch (currentGamePlayMode)
            {
                case GamePlayMode.Stage:
                    {
                        _buttons[0].SetActive(true);
                        _buttons[1].SetActive(true);
                        _buttons[2].SetActive(true);
                        _buttons[3].SetActive(true);
                    }
                    break;
                case GamePlayMode.DailyDungeon:
                    {
                        _buttons[0].SetActive(true);
                        _buttons[1].SetActive(true);
                    }
                    break;
                // During the tutorial only button 1 appears until the tutorial check passes; after
                // that the full set of four appears.
                case GamePlayMode.Tutorial:
                    {
                        if (Sharing.Tutorial[0] != 10000)
                        {
                            _buttons[1].SetActive(true);
                        }
                        else
                        {
                            _buttons[0].SetActive(true);
                            _buttons[1].SetActive(true);
                            _buttons[2].SetActive(true);
                            _buttons[3].SetActive(true);
                        }
                    }
                    break;
                case GamePlayMode.InfinityDungeon:
                    {
                        _buttons[0].SetActive(true);
                        _buttons[1].SetActive(true);
                    }
                    break;
            }
            this.CheckAndHideNextStageButton();
        }

        private void HideButtons()
        {
            for (int i = 0; i < _buttons.Length; ++i)
            {
                _buttons[i].SetActive(false);
            }
        }

        private void CheckAndHideNextStageButton()
        {
            TRStage stage = Sharing.CurrentStageDefinition;

            if (this.CheckEnterStageToTest() == false)
            {
                // Button 3 stays hidden when the entry check fails or when the current stage has
                // index 13160505.
                _buttons[3].SetActive(false);
                return;
            }

            if (stage.Index == 13160505)
            {
                _buttons[3].SetActive(false);
            }
        }

        public bool CheckEnterStageToTest()
        { // 컨텐츠 테스트 호수 입장 여부 판단.
            return true;
        }

        /// <summary>
        /// Only button 1 stays clickable; the others remain visible but their Button components are
        /// disabled.
        /// </summary>
        public void DisableButtonToTutorial()
        {
            _buttons[0].GetComponent<Button>().enabled = false;
            _buttons[1].GetComponent<Button>().enabled = true;
            _buttons[2].GetComponent<Button>().enabled = false;
            _buttons[3].GetComponent<Button>().enabled = false;
        }

        public void SetTutorialFinger()
        {
            var obj = AppHelper.LoadResource("Prefabs/Tutorial/", "TutorialFinger") as GameObject;
            _tutorialFinger = AppHelper.AddChild(_grid, obj);
            Vector2 pos = new Vector2();
            pos.x = _buttons[1].transform.localPosition.x;
            // The finger sits above button 1 by twice the button's height; for a button at y -200
            // that is 60 high it lands at y -80. It is then rotated 180 degrees about z.
            pos.y = _buttons[1].transform.localPosition.y + _buttons[1].GetComponent<RectTransform>().sizeDelta.y * 2.0f;
            _tutorialFinger.transform.localPosition = new Vector3(pos.x, pos.y, 0.0f);
            _tutorialFinger.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f));
        }

        private void WingAni()
        {
            Hashtable hash = new Hashtable();
            // The same settings are applied to both wings, so they rotate back to zero local
            // rotation over half a second together.
            hash.Add("rotation", new Vector3(0, 0, 0));
            hash.Add("islocal", true);
            hash.Add("time", 0.5f);
            hash.Add("easetype", iTween.EaseType.easeOutBack);
            iTween.RotateTo(LeftWing, hash);
            iTween.RotateTo(RightWing, hash);
        }

        private void SwordAni()
        {
            Hashtable hash = new Hashtable();
            // The left sword moves after a 0.45 second delay; the right sword follows at 0.65
            // seconds and calls StartStarAni by name when it finishes, so renaming that method
            // would silently break the sequence.
            hash.Add("position", new Vector3(-50.7f, 45.5f, 0));
            hash.Add("islocal", true);
            hash.Add("time", 0.15f);
            hash.Add("delay", 0.45f);
            hash.Add("easetype", iTween.EaseType.easeInOutBack);
            iTween.MoveTo(LeftSword, hash);

            Hashtable hash2 = new Hashtable();
            hash2.Add("position", new Vector3(50.7f, 45.5f, 0));
            hash2.Add("islocal", true);
            hash2.Add("time", 0.15f);
            hash2.Add("delay", 0.65f);
            hash2.Add("onCompleteTarget", gameObject);
            hash2.Add("onComplete", "StartStarAni");
            hash2.Add("easetype", iTween.EaseType.easeInOutBack);
            iTween.MoveTo(RightSword, hash2);
        }

        /// <summary>
        /// Called by name from the final star's tween; it lights the spark for the highest star and
        /// then starts the banner.
        /// </summary>
        private void SwordAniEnd()
        {
            StarSparkAni(_starGrade - 1);

            StartCoroutine(VictoryAni());
        }

        /// <summary>
        /// Half a second after the last star, the banner turns opaque and scales to 0.9, and on
        /// completion ButtonOn is called by name.
        /// </summary>
        private IEnumerator VictoryAni()
        {
            yield return new WaitForSeconds(0.5f);

            Victory.color = new Color32(255, 255, 255, 255);
            Hashtable hash = new Hashtable();
            hash.Add("scale", new Vector3(0.9f, 0.9F, 1.0f));
            hash.Add("islocal", true);
            hash.Add("onCompleteTarget", this.gameObject);
            hash.Add("onComplete", "ButtonOn");
            hash.Add("time", 0.2f);
            hash.Add("easetype", iTween.EaseType.easeInOutBack);
            iTween.ScaleTo(Victory.gameObject, hash);
        }

        /// <summary>
        /// Starts the delayed star lights and shows the mode buttons.
        /// </summary>
        private void ButtonOn()
        {
            StartCoroutine(this.StarLightAni());
            this.ShowButtons();
        }

        /// <summary>
        /// After 0.3 seconds a light appears on each earned star, from index 0 up to _starGrade -
        /// 1.
        /// </summary>
        private IEnumerator StarLightAni()
        {
            yield return new WaitForSeconds(0.3f);

            for (int i = 0; i < _starGrade; ++i)
            {
                StarLight[i].SetActive(true);
            }
        }

        private void StartStarAni()
        {
            StartCoroutine(this.StarAni());

        }

        /// <summary>
        /// When the grade effect is set to jump, the stars are skipped and the banner animates at
        /// once. Otherwise, after half a second, each earned star turns opaque and rotates and
        /// scales to normal over 0.15 seconds, 0.4 seconds apart. Each star but the last gets its
        /// spark when its tween ends, passing its own index, and the last star calls SwordAniEnd
        /// instead.
        /// </summary>
        private IEnumerator StarAni()
        {
            if (this._doesGradeEffectJump == true)
            {
                StartCoroutine(this.VictoryAni());
                yield break;
            }

            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < _starGrade; ++i)
            {
                if (i == _starGrade - 1)
                {
                    Star[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    var hash = new Hashtable();
                    hash.Add("scale", new Vector3(1.0f, 1.0f, 1.0f));
                    hash.Add("rotation", new Vector3(0.0f, 0.0f, 0.0f));
                    hash.Add("onCompleteTarget", this.gameObject);
                    hash.Add("onComplete", "SwordAniEnd");
                    hash.Add("islocal", true);
                    hash.Add("time", 0.15f);
                    hash.Add("easetype", iTween.EaseType.easeOutCubic);
                    iTween.RotateTo(Star[i], hash);
                    // The same hashtable drives both the rotate and the scale tween, so both
                    // complete at the same moment and the completion callback runs once for each
                    // tween.
                    iTween.ScaleTo(Star[i], hash);
                }
                else
                {
                    Star[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    var hash = new Hashtable();
                    hash.Add("scale", new Vector3(1.0f, 1.0f, 1.0f));
                    hash.Add("rotation", new Vector3(0.0f, 0.0f, 0.0f));
                    hash.Add("onCompleteTarget", this.gameObject);
                    hash.Add("onComplete", "StarSparkAni");
                    hash.Add("onCompleteparams", i);
                    hash.Add("islocal", true);
                    hash.Add("time", 0.15f);
                    hash.Add("easetype", iTween.EaseType.easeOutCubic);
                    iTween.RotateTo(Star[i], hash);
                    iTween.ScaleTo(Star[i], hash);
                }
                yield return this._starAniLoopWait;
            }
        }

        /// <summary>
        /// Public and called by name through iTween with the star index as its parameter.
        /// </summary>
        public void StarSparkAni(int value)
        {
            StarSpark[value].SetActive(true);
        }

        public void SetStageGold(long gold, long goldBonus)
        {
            this._stageGold = gold;
            this._stageBonusGold = goldBonus;
        }

        public void SetStageExp(long exp, long expBonus)
        {
            this._stageExp = exp;
            this._stageBonusExp = expBonus;
        }

        public void SetPlayTime(int playTime)
        {
            this.PlayTime = playTime;
            // Besides storing the time, this writes it to the timer field at once, so the call has
            // an effect even after Show has run.
            GetFieldText(FieldType.PlayerTimer).text = BattleManager.GetPlayTime(this.PlayTime);
        }

        public Text GetFieldText(FieldType fieldType)
        {
            // A FieldType value without a matching entry in the serialized array throws an index
            // error.
            return _fields[(int)fieldType];
        }

        #region Locale

        private void SetFont()
        {
            Font font = ControlTower.Instance.GetFont(LangSettings.Current);

            for (int i = 0; i < this._labels.Length; ++i)
            {
                this._labels[i].font = font;
            }

            for (int i = 0; i < this._fields.Length; ++i)
            {
                this._fields[i].font = font;
            }

            this._stageName.font = font;
            this._txtReward.font = font;
            this._txtRewardDesc.font = font;
            this._txtLobby.font = font;
            this._txtWorldMap.font = font;
            this._txtRetry.font = font;
            this._txtNextStage.font = font;
            this._txtItemName.font = font;
            this._txtItemCount.font = font;
            this._txtRewardNotice.font = font;
        }

        /// <summary>
        /// All localized strings come from the shared table, indexed by number.
        /// </summary>
        private static string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }
        #endregion

        /// <summary>
        /// Counts experience up for display and hands each step to the player slots. The shown text
        /// stays fixed at the base and bonus amounts; only the granted total grows.
        /// </summary>
        private struct ExpInfo
        {
            /// <summary>
            /// _totalExp is the experience granted so far and _current is the target exp + bonus,
            /// so counting ends when they meet.
            /// </summary>
            public bool IsDone { get { return this._totalExp == this._current; } }

            private long _totalExp;
            private long _current;

            private long _exp;
            private long _bonus;

            private void SetText(Text text)
            {
                text.text = "+" + this._exp.ToString("N0") + "<color=#FFCC00>(+" + this._bonus.ToString("N0") + ")</color>";
            }

            /// <summary>
            /// Resets the granted total to 0 and sets the target; for example exp 100 and bonus 20
            /// give a target of 120 and show "+100(+20)".
            /// </summary>
            public void Set(Text text, long exp, long bonus)
            {
                this._totalExp = 0;
                this._current = exp + bonus;
                this._exp = exp;
                this._bonus = bonus;
                this.SetText(text);
            }

            public bool OnUpdate(UIBattleResult battleResult, bool bImmediately)
            {
                if (bImmediately)
                {
                    // The immediate path grants whatever remains in one call; for example 45 of
                    // 120 granted adds 75.
                    battleResult.AddExp(this._current - this._totalExp, true);
                    this._totalExp = this._current;
                }
                else
                {
                    // While below the target, the integer Random.Range excludes its upper bound,
                    // so each step is 1 or 2; a target of 120 therefore takes roughly 80 frames.
                    long increment = this._totalExp < this._current ?
                        Random.Range(1, 3) :
                        Random.Range((int)(_exp * 0.01f), (int)(_exp * 0.03f));
                    // A step is cut to the remainder, so with 1 left a step of 2 becomes 1, and
                    // once the target is reached each step is 0.
                    increment = (this._totalExp >= this._current) ? 0 : System.Math.Min(increment, this._current - this._totalExp);
                    this._totalExp += increment;
                    // Clamp so the count never passes the target; the step above is already
                    // limited to the remainder.
                    if (this._totalExp > this._current)
                        this._totalExp = this._current;

                    // Slots receive the same step that was counted, so across all calls the amount
                    // they receive adds up to the target.
                    battleResult.AddExp(increment, false);
                }

                this.SetText(battleResult.GetFieldText(FieldType.Exp));
                return this.IsDone;
            }
        }

        /// <summary>
        /// Counts the gold figure from 0 up to the base gold for display; the bonus is shown beside
        /// it but never counted.
        /// </summary>
        private struct GoldInfo
        {
            public bool IsDone { get { return this._current == this._target; } }

            private long _current;
            private long _target;
            private long _bonus;

            private void SetText(Text text)
            {
                text.text = "+" + this._current.ToString("N0") + "<color=#FFCC00>(+" + this._bonus.ToString("N0") + ")</color>";
            }

            /// <summary>
            /// For example gold 500 and bonus 50 start the text at "+0(+50)" and count up to
            /// "+500(+50)".
            /// </summary>
            public void Set(Text text, long gold, long bonus)
            {
                this._current = 0;
                this._target = gold;
                this._bonus = bonus;
                this.SetText(text);
            }

            public bool OnUpdate(Text text, bool bImmediately)
            {
                if (bImmediately)
                {
                    this._current = this._target;
                }
                else
                {
                    // As with experience, each step is 1 or 2 while below the target; an overshoot
                    // is clamped just below, so the count stops exactly at the target.
                    long increment = this._current < this._target ?
                        Random.Range(1, 3) :
                        Random.Range((int)(_target * 0.01f), (int)(_target * 0.03f));
                    increment = (this._current >= this._target) ? 0 : increment;
                    this._current += increment;
                    if (this._current > this._target)
                        this._current = this._target;
                }
                // The text is rewritten on every call, including the immediate jump from a tap.
                this.SetText(text);
                return this.IsDone;
            }
        }
    }
}
