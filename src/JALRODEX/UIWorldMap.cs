/*
 * Drives the world map screen, switching between a world view (world catalog, chapter list and
 * title) and a chapter view (chapter catalog, stage list, difficulty selector, move covers and
 * arrows, bottom menus). Most steps first write the chosen chapter, act, stage, difficulty or
 * world into the shared Sharing state and StageHelper, then rebuild the child panels from that
 * state. A chapter view is reached either through ActivateChapter or through GoToChapter followed
 * by GotoChapter, and both set the activation flag that lets Update keep the achievement progress
 * panel in step with the top frame. Achievement box rewards use a request and response pair:
 * RequestReward remembers what was asked for, ReceiveReward accepts only a matching response, and
 * ConfirmReceivedReward clears the request once the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    /// <summary>
    /// 월드맵 등 전체에 대한 컨트롤.
    /// </summary>
    public class UIWorldMap : MonoBehaviour
    {
        /// <summary>
        /// The serialized panel references are assigned in the inspector, and the methods below use
        /// most of them without a null check, so each one must be set.
        /// </summary>
        [SerializeField]
        private UIChapterDifficulty _uiDifficulty;
        [SerializeField]
        private UIChapterStage      _stageDetails;

        [SerializeField]
        private UIChapterStageList _uiStageList;

        [SerializeField]
        private UIChapterCatalog _uiChapterCatalog;
        [SerializeField]
        private UIWorldCatalog _uiWorldCatalog;
        [SerializeField]
        private UIChapterList _uiChapterList;

		[SerializeField]
		private Image _diffButtonText;
		[SerializeField]
		private Sprite[] _diffButtonTextSprites;

        [SerializeField]
        private UIWorldMapBottomInfo _contentsMenus;
        [SerializeField]
        private UIAlertBox _updateBox;
        /// <summary>
        /// Each Color32 below is an RGBA color passed to ColorHelper to tint the gold or experience
        /// bonus text in ShowBonusEvent.
        /// </summary>
        private string _updateText = string.Empty;

        [SerializeField]
        private Camera _worldMapCamera;
        [SerializeField]
        private Canvas _rootCanvas;
        [SerializeField]
        private RectTransform _rectTransform;

        [SerializeField]
        private GameObject _worldTitleRoot;
        [SerializeField]
        private Text _worldTitle;

        [SerializeField]
        private GameObject _leftMoveCover;
        [SerializeField]
        private GameObject _rightMoveCover;

        [SerializeField]
        private GameObject _leftMoveArrow;
        [SerializeField]
        private GameObject _rightMoveArrow;

        [SerializeField]
        private GameObject _achievementProgressRoot;
        [SerializeField]
        private UIAchievementProgress _uiAchievementProgress;

        [SerializeField]
        private GameObject _currentSelectedMarkPrefab;
        [SerializeField]
        private RectTransform _currentSelectedMark;

        [SerializeField]
        private Button _raidButton = null;

        [SerializeField]
        private Image _newAdventureFlag = null;

        private UIWorld _currentWorldMap;

        private int _currentWorldIndex;

        private int _selectChapterIndexFromChapterList;
        private int _selectChapterIndexFromWorldCatalog;

        private StageDifficulty _currentDifficulty = StageDifficulty.Easy;

        private float _smoothDampRatio = 0.3f;

        private bool _isReturnToLobby = false;

        /// <summary>
        /// Becomes true only after ActivateChapter or GotoChapter has built the chapter view, and
        /// goes back to false in OnDisable; Update does nothing while it is false.
        /// </summary>
        private bool _didWorldMapActivationFinish = false;

        private bool _updateAchievementProgress = false;
        /// <summary>
        /// Holds the last reward request so ReceiveReward can check the server response against it;
        /// being a struct, it is changed in place through the field.
        /// </summary>
        private AchievementRewardRequest _achievementRewardRequest;

        [SerializeField] // 보너스 이벤트 연출
        GameObject _stageBonusEventRoot;
        [SerializeField]
        UIEventAlarm _stageBonusEvent;

        private readonly Color32 GoldColor = new Color32(0xff,0xcc,0x00,0xff); // 스테이지 단계별 골드량
        private readonly Color32 ExpColor = new Color32(0x69,0xe6,0x25,0xff); // 스테이지 단계별 경험치량

		public Button DailyDungeon;

        private void Awake()
        {
            this.useGUILayout = false;

            // Gives the chapter list a reference back to this controller before any other method
            // runs.
            _uiChapterList.SetUIWorldMap(this);
        }

        void OnDestroy() {
        }



        public UIChapterCatalog UiChapterCatalog { get { return _uiChapterCatalog; } }
        public UIChapterList UiChapterList { get { return _uiChapterList; } }
        public UIChapterStageList UiStageList { get { return _uiStageList; } }
        public UIChapterStage StageDetails { get { return _stageDetails; } }

        public bool UpdateAchievementProgress
        { 
            get { return _updateAchievementProgress; } 
            set { _updateAchievementProgress = value; }
        }

        public Camera Camera { get { return _worldMapCamera; } }

        public Button RaidButton { get { return _raidButton; } }

#region Activation
        private void ShowContentsMenus()
        {
            _contentsMenus.Show();
            _contentsMenus.PlaceAtOrigin();
        }

        private void HideContentsMenus()
        {
            _contentsMenus.Hide();
        }
#endregion

        void Update() {
            // Once activation has finished, both branches run on every frame and show the progress
            // panel for a chapter frame or hide it for a world frame. The only difference is that
            // the first branch also clears the UpdateAchievementProgress flag.
            if (_didWorldMapActivationFinish && _updateAchievementProgress)
            {
                switch (Sharing.FrameTop())
                {
                    case FrameType.WorldMapWorld:
                        HideAchievementProgress();
                    break;

                    case FrameType.WorldMapChapter:
                        ShowAchievementProgress();
                        // Init runs every frame while the chapter frame is on top, so the progress
                        // figures always match Sharing.CurrentChapter.
                        InitAchievementProgress();
                    break;
                }
                _updateAchievementProgress = false;

            }else if(_didWorldMapActivationFinish && !_updateAchievementProgress)
            {
                switch (Sharing.FrameTop())
                {
                    case FrameType.WorldMapWorld:
                        HideAchievementProgress();
                    break;

                    case FrameType.WorldMapChapter:
                        ShowAchievementProgress();
                        InitAchievementProgress();
                    break;
                }
            }

           
        }

        public void OnDisable()
        {
            // The loader is checked for null because OnDisable can run while the scene is being
            // torn down; the atlas group unloaded here is the one OnEnable loads.
            if (AssetBundleLoader.Instance != null)
                AssetBundleLoader.Instance.UnloadLocalAtlasWithGroup(AtlasGroup.WorldMap);

            // Resetting both flags stops Update from touching the progress panel until the next
            // activation sets the flag again.
            _didWorldMapActivationFinish = false;
            UpdateAchievementProgress = false;
        }

        void OnEnable() {
            // Loads the world map atlas group each time the object is enabled, paired with the
            // unload in OnDisable.
            AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.WorldMap);
            CheckResolution();
        }

        void CheckResolution() {
        }

        public void Show() {
            gameObject.SetActive ( true );
        }

        // 월드맵으로 전환
        public void Activate()
        {
            // Clears every other game mode flag so that stages picked from the world map run as
            // normal stages.
            Sharing.IsDailyDungeon = false;
            Sharing.IsInfinityDungeon = false;
            Sharing.IsMultiuser = false;
            Sharing.IsPvPMode = false;
            Sharing.IsRaidBattle = false;

            // Shows the receiving indicator while the achievement reward history request is in
            // flight; the history fills Sharing.AchievementRewardHistoryRecords, which
            // ReceiveReward searches later.
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallGetAchievementRewardHistory();
            // Queues the world map tutorial input unless tutorial slot 13 already holds 10000.
            if (Sharing.Tutorial[13] != 10000)
            {
                TutorialManager.Instance.SetTutorialInputCommand(TutorialType.WorldMapTutorial);
            }

            // The difficulty selector is initialized before it enables items, because the enable
            // step works from the current difficulty.
            _uiDifficulty.Initialize();
            _uiDifficulty.EnableDifficultyBasedOnCurrent();

            ShowBonusEvent();

            Show();
        }

        /// <summary>
        /// Builds the bonus event banner from the gold and experience bonus events that are
        /// currently available, and hides the whole banner when neither exists.
        /// </summary>
        private void ShowBonusEvent()
        {
            bool goldFlag = false; // 이벤트 보유 유뮤
            bool expFlag  = false;

            TREvent goldData = LobbyManager.GetAvailableBonusEvent(SpecialEventType.StageGold);
            if (goldData != null)
            {
                goldFlag = true;
            }

            TREvent expData  = LobbyManager.GetAvailableBonusEvent(SpecialEventType.StageExp);
            if (expData != null)
            {
                expFlag = true;
            }

            if (null != _stageBonusEvent)
                _stageBonusEvent.HideArrow();

            // 이벤트 문구 포맷 설정
            string strGold = string.Empty;
            string strExp  = string.Empty;

            if (goldFlag && expFlag)
            {
                // Each event value is multiplied by 100 before it fills the table string's format
                // placeholder, then wrapped in the color markup for its type.
                strGold = string.Format(GetStringFromTable(UIWorldMapString.GoldBonus), goldData.EventValue * 100);
                strExp  = string.Format(GetStringFromTable(UIWorldMapString.ExpBonus), expData.EventValue  * 100);

                strGold = ColorHelper.GetColorMarkup(GoldColor, strGold);
                strExp  = ColorHelper.GetColorMarkup(ExpColor, strExp);

                // The two flags passed here switch the banner's two description lines; both are
                // shown only when both events exist.
                _stageBonusEvent.SetEventDescVisibility(true, true);
            }
            else if (goldFlag)
            {
                strGold = string.Format(GetStringFromTable(UIWorldMapString.GoldBonus), goldData.EventValue * 100);

                strGold = ColorHelper.GetColorMarkup(GoldColor, strGold);

                _stageBonusEvent.SetEventDescVisibility(true, false);
            }
            else if (expFlag)
            {
                // With only an experience event, its text goes into the first slot (strGold) in
                // experience color, so the single visible line always comes from the first slot.
                strGold = string.Format(GetStringFromTable(UIWorldMapString.ExpBonus), expData.EventValue * 100);

                strGold = ColorHelper.GetColorMarkup(ExpColor, strGold);

                _stageBonusEvent.SetEventDescVisibility(true, false);
            }


            // Init always runs, even with two empty strings; only the root's active state depends
            // on whether any event exists.
            _stageBonusEvent.Init(strGold, strExp);
            if (goldFlag || expFlag)
                _stageBonusEventRoot.SetActive(true);
            else
                _stageBonusEventRoot.SetActive(false);
        }


        /// <summary>
        /// Builds the chapter view straight from Sharing.CurrentChapter. The chapter's difficulty
        /// and world are stored first, because the difficulty change inside GoToChapterFromActivate
        /// reads Sharing.CurrentDifficulty.
        /// </summary>
        public void ActivateChapter()
        {
            int chapterIndex = Sharing.CurrentChapter;

            int chapterDifficulty = StageHelper.GetChapterDifficulty(chapterIndex);
            int chapterWorldIndex = StageHelper.GetWorldIndexFromChapterIndex(chapterIndex);

            Sharing.SetCurrentDifficulty(chapterDifficulty);
            Sharing.SetCurrentWorld(chapterWorldIndex);

            HideWorldMap();

            ShowMoveCover();
            ShowMoveArrow();
            ShowContentsMenus();
            _stageDetails.Hide();

            _uiDifficulty.CloseDifficultyList();

            // The flag is set before the chapter is shown, so from the next frame on Update starts
            // syncing the achievement progress panel.
            _didWorldMapActivationFinish = true;
            GoToChapterFromActivate(Sharing.CurrentChapter, true);

            // Copies the current chapter into the chapter list selection and marks the catalog
            // selection as coming from the world map.
            SelectChaperFromRaid();
        }
#region Deactivation
        public void SetReturnToLobby(bool isReturnToLobby)
        {
            _isReturnToLobby = isReturnToLobby;
        }

        /// <summary>
        /// Closes the world scene: it goes to the lobby when SetReturnToLobby(true) was called
        /// earlier, and otherwise only deactivates this object.
        /// </summary>
        public void SceneEndingWorld()
        {
            if (_isReturnToLobby)
            {
                GoToLobby();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void SceneEndingWorldChapterScene()
        {
            if (_isReturnToLobby)
            {
                GoToLobby();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void GoToLobby()
        {
            // Only a chapter frame needs cleanup: its panels are hidden and its frame is popped
            // before the lobby steps back to its previous frame. A world frame needs no extra
            // cleanup.
            switch (Sharing.FrameTop())
            {
                case FrameType.WorldMapWorld:
                {
                }
                break;
                case FrameType.WorldMapChapter:
                {
                    HideChapter();
                    Sharing.FramePop();

                }
                break;
            }

            // The return request is used once and then cleared.
            _isReturnToLobby = false;

            LobbyManager.Instance.GoToBackFrame();
        }
#endregion // Deactivation

        public void SelectChapterInCatalog(int chapterIndex)
        {
            // The chapter is written to Sharing and StageHelper before the table lookup and the
            // act selection, since both of these read the chapter index.
            Sharing.SetCurrentChapter(chapterIndex);
            StageHelper.CheckAndUpdateChapterIndex(chapterIndex);
            TRChapter currentChapterTable = Tables.Instance.GetChapter(chapterIndex);

            // Reopens the act held in Sharing.CurrentAct, which makes the stage list show that act
            // of the newly chosen chapter.
            SelectAct(chapterIndex, Sharing.CurrentAct);

            // TopInfo can be missing, so the title is only set when it exists; the chapter table
            // row is still expected to exist.
            if (null != LobbyManager.Instance.TopInfo)
        	{
          		LobbyManager.Instance.TopInfo.SetFrameTitle(currentChapterTable.Name);
        	}

            DebugText();
        }

        public void SelectChaperFromRaid()
        {
            _selectChapterIndexFromChapterList = Sharing.CurrentChapter;
            _uiChapterCatalog.DidChapterSelectFromWorld = true;
        }

        /// <summary>
        /// Unlike SelectActWithoutSave, this overload also saves the act to Sharing and
        /// StageHelper, so later screens reopen at this act.
        /// </summary>
        public void SelectAct(int chapterIndex, int actIndex)
        {
            Sharing.SetCurrentAct(actIndex);
            StageHelper.CheckAndUpdateActIndex(actIndex);
            _uiStageList.ChangeStageList(chapterIndex, actIndex);
        }

        public void SelectActWithoutSave(int chapterIndex, int actIndex)
        {
            _uiStageList.ChangeStageList(chapterIndex, actIndex);
        }

        /// <summary>
        /// Takes the chapter from Sharing.Chapter, not from Sharing.CurrentChapter, and saves
        /// nothing.
        /// </summary>
        public void SelectAct(int actIndex)
        {
            int chapterIndex = Sharing.Chapter;
            _uiStageList.ChangeStageList(chapterIndex, actIndex);
        }

        /// <summary>
        /// Writes the target chapter, its difficulty and its world into shared state, then hands
        /// the frame change to LobbyManager; doesSceneFramePush is passed on as is. The UI is not
        /// rebuilt here, that is GotoChapter's job.
        /// </summary>
        public void GoToChapter(int chapterIndex, bool doesSceneFramePush = true)
        {
            int chapterDifficulty = StageHelper.GetChapterDifficulty(chapterIndex);
            int chapterWorldIndex = StageHelper.GetWorldIndexFromChapterIndex(chapterIndex);

            Sharing.SetCurrentDifficulty(chapterDifficulty);
            Sharing.SetCurrentWorld(chapterWorldIndex);

            Sharing.SetCurrentChapter(chapterIndex);
            StageHelper.CheckAndUpdateChapterIndex(chapterIndex);

            _selectChapterIndexFromChapterList = chapterIndex;

            LobbyManager.Instance.WorldMapChapterMove(doesSceneFramePush);
        }

        /// <summary>
        /// Rebuilds the chapter view from the state that GoToChapter stored: the world view is
        /// hidden, the chapter controls are shown, the selector is moved to
        /// Sharing.CurrentDifficulty, and the current chapter is displayed.
        /// </summary>
        public void GotoChapter()
        {
            HideWorldMap();

            ShowMoveCover();
            ShowMoveArrow();
            ShowContentsMenus();
            _stageDetails.Hide();

            _uiDifficulty.ChangeDifficulty(GetStageDifficultyFromDifficulty(Sharing.CurrentDifficulty));

            _didWorldMapActivationFinish = true;
            ShowChapter(Sharing.CurrentChapter);
            _uiChapterCatalog.DidChapterSelectFromWorld = true;

            DebugText();
        }

        public void ClearAchievementProgress()
        {
            _uiAchievementProgress.Clear();
        }

        /// <summary>
        /// Progress is the chapter's earned achievement against its total; for example 7 earned of
        /// 9 gives the panel the values 7 and 9 for the current chapter.
        /// </summary>
        public void InitAchievementProgress()
        {
            int chapterIndex = Sharing.CurrentChapter;
            int chapterAchievement = StageHelper.CalculateChapterAchievementFromChapterIndex(chapterIndex);
            int totalAchievement = StageHelper.CalculateTotalActAchievement(chapterIndex);
            
            _uiAchievementProgress.Init(this, chapterIndex, chapterAchievement, totalAchievement);
        }

        /// <summary>
        /// Chapter setup used only by ActivateChapter; doesSceneFramePush is accepted but not read.
        /// </summary>
        private void GoToChapterFromActivate(int chapterIndex, bool doesSceneFramePush = true)
        {
            HideWorldMap();

            _uiDifficulty.ChangeDifficulty(GetStageDifficultyFromDifficulty(Sharing.CurrentDifficulty));
            
            // Speicla:
            // 오해하기 쉬운 코드!!
            // 월드맵에서 챕터로 전환 먼저 된 후에 참조를 하고,
            // 챕터맵에서는 참조를 먼저 한 후에 전환이 일어님.
            // 신경쓰지 않는다면 버그가 일어날 수 있으니 주의!
            ShowChapter(Sharing.CurrentChapter);

            DebugText();
        }
 
        /// <summary>
        /// A plain cast, so the integer difficulty values in Sharing must line up with the
        /// StageDifficulty enum values.
        /// </summary>
        private StageDifficulty GetStageDifficultyFromDifficulty(int difficulty)
        {
            return (StageDifficulty)difficulty;
        }

        public string GetCurrentChapterName()
        {
            TRChapter Chapter = Tables.Instance.GetChapter(Sharing.CurrentChapter);

            return Chapter.Name;
        }

        public void DebugText()
        {
        }
        
        /// <summary>
        /// Works out the act from the current stage and writes it back only when it differs from
        /// the stored act.
        /// </summary>
        private void CheckAndUpdateStageIndex()
        {
            int actIndex = StageHelper.GetActIndexFromStageIndex(Sharing.CurrentStage);
            if (actIndex != Sharing.CurrentAct)
            {
                Sharing.CurrentAct = actIndex;
            }
        }

        /// <summary>
        /// Stores the stage and updates StageHelper before the details panel reads its title and
        /// description, so the panel shows this stage.
        /// </summary>
        public void ShowStageDetail(int stageIndex)
        {
            Sharing.SetCurrentStage(stageIndex);
            StageHelper.UpdateStageIndex(stageIndex);

            _stageDetails.SetTitleAndDescription();
            _stageDetails.Show();

            DebugText();
        }

        /// <summary>
        /// Same flow as ShowStageDetail, except StageHelper is updated through
        /// UpdateStageIndexByDirect.
        /// </summary>
        public void ShowStageDetailFromQuest(int stageIndex)
        {
            Sharing.SetCurrentStage(stageIndex);
            StageHelper.UpdateStageIndexByDirect(stageIndex);

            _stageDetails.SetTitleAndDescription();
            _stageDetails.Show();

            DebugText();
        }

        /// <summary>
        /// Order matters: the catalog and stage list are shown, then SelectChapterInCatalog stores
        /// the chapter and fills the stage list, and only then are the catalog's chapters laid out
        /// around that index.
        /// </summary>
        public void ShowChapter(int chapterIndex)
        {
            _uiChapterCatalog.Show();
            _uiStageList.Show();
            SelectChapterInCatalog(chapterIndex);
            _uiChapterCatalog.ShowChapters(chapterIndex);
            ShowDifficulty();
            _uiAchievementProgress.HideBackgroundButton();
        }

        /// <summary>
        /// Stage details are null checked here but the catalog and stage list are not, so the last
        /// two must always be assigned.
        /// </summary>
        private void HideChapter()
        {
            if (null != _stageDetails)
            {
                _stageDetails.Hide();
            }
            _uiChapterCatalog.Hide();
            _uiStageList.Hide();
        }

        /// <summary>
        /// Switches to the world view by removing every chapter view element, then shows the world
        /// catalog and rebuilds the chapter list for Sharing.CurrentWorld.
        /// </summary>
        public void ShowWorld()
        {
            HideChapter();
            HideDifficulty();

            ShowWorldTitle();
            SetWorldTitle();
            HideAchievementProgress();

            HideMoveCover();
            HideMoveArrow();
            HideContentsMenus();

            _uiWorldCatalog.Show();
            _uiWorldCatalog.ShowWorlds();
            _uiChapterList.ChangeChapterList(Sharing.CurrentWorld);
        }

        private void HideWorldMap()
        {
            _uiWorldCatalog.Hide();
            _uiChapterList.Hide();
            HideWorldTitle();
        }

        private void ShowDifficulty()
        {
            _uiDifficulty.gameObject.SetActive(true);
        }

        private void HideDifficulty()
        {
            // The open difficulty dropdown is closed before the selector is deactivated, so it is
            // not left open for the next time the selector is shown.
            _uiDifficulty.CloseDifficultyList();
            _uiDifficulty.gameObject.SetActive(false);
        }

        public void EnableDifficulty()
        {
            _uiDifficulty.EnableCurrentDifficultyItem();
        }

        public void DisableDifficulty()
        {
            _uiDifficulty.DisableCurrentDifficultyItem();
        }

        /// <summary>
        /// Allows a difficulty only up to the user's unlocked level; for example, with
        /// UserGoodsInfo.CurrentDifficulty at 1, an item of difficulty 2 returns false and
        /// difficulty 0 or 1 returns true.
        /// </summary>
        public bool CanChangeDifficulty(UIChapterDifficultyItem difficultyItem)
        {
            if (UserGoodsInfo.CurrentDifficulty < (int)difficultyItem.Difficulty)
            {
                return false;
            }

            return true;
        }

        public void ChangeDifficulty(UIChapterDifficultyItem difficultyItem)
        {
            int difficulty = (int)difficultyItem.Difficulty;

            // The new difficulty is stored before the catalog is flagged and redrawn, so
            // ShowChapter builds the chapter with the new difficulty's data.
            Sharing.SetCurrentDifficulty(difficulty);
            StageHelper.CheckAndUpdateDifficulty(difficulty);

            // 여기에서 강제로 업데이트할 것을 할당
            _uiChapterCatalog.NeedToUpdateForDifficulty();

            int chapterWorldNumber = StageHelper.GetWorldNumberFromPack(Sharing.CurrentWorld);
            int chapterWorldIndex = StageHelper.GetWorldIndexFromSingle(difficulty, chapterWorldNumber);

            int chapterIndex = Sharing.CurrentChapter;
            _uiChapterCatalog.DidChapterSelectFromWorld = true;
            
            ShowChapter(chapterIndex);

        }

        /// <summary>
        /// Moves the given transform under the world map camera so it follows the camera.
        /// </summary>
        public void AttachToCamera(Transform childTransform)
        {
            childTransform.SetParent(_worldMapCamera.GetComponent<Transform>());
        }

        /// <summary>
        /// Sums the achievement of every act in the chapter, starting at StartActIndex for ActCount
        /// acts, and also tracks whether all of those acts are cleared. The state is Open if any
        /// act is not cleared, Clear if all are cleared but the total is not reached, and AllClear
        /// at exactly the total; a sum above the total keeps the starting Open value. For example,
        /// acts scoring 2, 3 and 3 out of 9, all cleared, give Clear with a ratio of 8/9, about
        /// 0.89.
        /// </summary>
        public ChapterState GetChapterAchievement(int worldNumber, int chapterNumber, int chapterIndex, out float ratio)
        {
            ChapterState state = ChapterState.Open;
            int difficulty = Sharing.CurrentDifficulty;
            int achie = 0;
            bool open = true;

            TRChapter Chapter = Tables.Instance.GetChapter(chapterIndex);

            int actIndex = Chapter.StartActIndex;

            for( int idx = 0; idx < Chapter.ActCount; idx++ )
            {
                int actAchivement = StageHelper.CalculateActAchievement(difficulty, worldNumber, chapterNumber, actIndex);
                achie += actAchivement;
                open &= StageHelper.DidActClear(difficulty, worldNumber, chapterNumber, actIndex);
                actIndex++;
            }
            

            int totalAchievement = StageHelper.CalculateTotalActAchievement(chapterIndex);
            // Clamp01 keeps the ratio between 0 and 1 for the progress display.
            ratio = Mathf.Clamp01((float)achie / (float)totalAchievement);
            
            if (false == open)
            {
                state = ChapterState.Open;
            }
            else if (achie < totalAchievement)
            {
                state = ChapterState.Clear;
            }
            else if (achie == totalAchievement)
            {
                state = ChapterState.AllClear;
            }

            return state;
        }
        
        /// <summary>
        /// Same sum as GetChapterAchievement, but it walks StartActIndex to EndActIndex inclusive,
        /// uses the difficulty passed in and returns only the clamped ratio.
        /// </summary>
        public float GetChapterAchievementRatio(int difficulty, int worldNumber, int chapterNumber, int chapterIndex)
        {
            int achievement = 0;
            
            TRChapter chapter = Tables.Instance.GetChapter(chapterIndex);

            for (int actIndex = chapter.StartActIndex; actIndex <= chapter.EndActIndex; actIndex++)
            {
                int act = StageHelper.CalculateActAchievement(difficulty, worldNumber, chapterNumber, actIndex);
                achievement += act;
            }

            int totalAchievement = StageHelper.CalculateTotalActAchievement(chapterIndex);
            float ratio = Mathf.Clamp01((float)achievement / (float)totalAchievement);

            return ratio;
        }

        public float GetCameraDistance()
        {
            return _rootCanvas.planeDistance;
        }

        // 리워드 정보 요청
        // Note: HttpResponseResolver가 응답 내용을 처리합니다.
        public void RequestReward(int difficulty, int worldIndex, int chapterIndex, int step, int resType, int resIndex, int resValue)
        {
            // The request is stored with pack indices, while the server call below gets world and
            // chapter numbers; DoesMatch converts the response's numbers back to indices before
            // comparing them.
            _achievementRewardRequest.difficulty = difficulty;
            _achievementRewardRequest.worldIndex = worldIndex;
            _achievementRewardRequest.chapterIndex = chapterIndex;
            _achievementRewardRequest.achievementCount = step;
            _achievementRewardRequest.resType = resType;
            _achievementRewardRequest.resIndex = resIndex;
            _achievementRewardRequest.resValue = resValue;
            
            int worldNumber = StageHelper.GetWorldNumberFromPack(worldIndex);
            int chapterNumber = StageHelper.GetChapterNumberFromPack(chapterIndex);
            
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallGetAchievementReward(difficulty, worldNumber, chapterNumber, step);
        }

        // 리워드 받음
        // Note: HttpResponseResolver가 응답 내용을 처리합니다.
        public void ReceiveReward(int difficulty, int worldNumber, int chapterNumber, int step, int resType, int resIndex, int resValue, int status)
        {
            // 유저가 요청한 정보와 일치하는지 확인
            if (_achievementRewardRequest.DoesMatch(difficulty, worldNumber, chapterNumber, resType, resIndex, resValue))
            {
                // 히스토리 레코드가 없는 경우
                if (Sharing.AchievementRewardHistoryRecords == null)
                    return;

                // The response's difficulty, world number and chapter number are turned back into
                // a chapter index so they can be compared with the history records.
                int chapterIndex = StageHelper.GetChapterIndexFromSingle(difficulty, worldNumber, chapterNumber);

                int recordIndex = System.Array.FindIndex(Sharing.AchievementRewardHistoryRecords, 0, Sharing.AchievementRewardHistoryRecords.Length, 
                    record => record.chapterIndex == chapterIndex && record.boxIndex == step);

                // 받은 보상상자가 최종 보상상자가 아닌 경우
                if (status != 1)
                    return;

                // 히스토리 판단 결과 범주 유효하지 않는 경우 
                if (recordIndex == -1)
                    return;

                // 보상 받은 상자는 이후 갱신하지 않아도 상관 없으므로 바로 수정
                Sharing.AchievementRewardHistoryRecords[recordIndex].status = status;

                // 팝업을 생성
                PopupControl.Instance.PopupCreation("TogoMailPopup");
                // 리워드 정보를 적용
                // 재화, 아이템 타입별 value 할당

                CommonRewardType rewardResType = (CommonRewardType)resType;
                // The popup shows one reward item, built from the type and whichever of amount or
                // index that type uses.
                TogoMailPopup.Instance.Activate(GetCommonItemList(rewardResType, GetResValueOrIndex(rewardResType, resIndex, resValue)), null);

                // 팝업 종료 액션을 할당
                TogoMailPopup.Instance.SetMethod(ConfirmReceivedReward);

                // 진행도 초기화
                InitAchievementProgress();
            }
        }

        // 보상 타입 별로 OpenBox에서 사용해야하는 값을 판별
        private int GetResValueOrIndex(CommonRewardType resType, int resIndex, int resValue)
        {
            // Currency and potion types use the amount, and item-like types use the table index;
            // any other type gives -1.
            switch (resType)
            {
                // OpenBox에서 resValue를 사용하는 보상 타입들
                case CommonRewardType.Gold:
                case CommonRewardType.Crystal:
                case CommonRewardType.HonorPoint:
                case CommonRewardType.StagePotion:
                case CommonRewardType.PvpPotion:
                case CommonRewardType.AffinityPotion:
                    return resValue;
                // OpenBox에서 resIndex를 사용하는 보상 타입들
                case CommonRewardType.Item:
                case CommonRewardType.Gacha:
                case CommonRewardType.CharacterIcon:
                case CommonRewardType.SweepTicket:
                case CommonRewardType.Systems:
                    return resIndex;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Wraps the reward in an array of exactly one CommonItem, the form the mail popup's
        /// Activate takes.
        /// </summary>
        private CommonItem[] GetCommonItemList(CommonRewardType resType, int resValue)
        {
            CommonItem[] typeArray = new CommonItem[1];
            for(int uvI = 0; uvI < 1; uvI++)
            {
                typeArray[uvI] = new CommonItem();
                typeArray[uvI].SetItem(resType, resValue);
            }
            return typeArray;

        }

        // 리워드를 받은 후 호출되어. 게임 데이터에 보상을 할당하고 아이템 획득 연출을 보여줌.
        private void ConfirmReceivedReward()
        {
            // The progress panel's own reward step runs before the request is reset and the popup
            // is destroyed.
            _uiAchievementProgress.ReceiveReward();
            _achievementRewardRequest.Clear();

            TogoMailPopup.Instance.DestroyPopup();
        }
        

        
        
      
        /// <summary>
        /// Creates the selection mark from its prefab on first use and reuses it after that; if the
        /// instance is destroyed, Unity's null check makes the next call create a new one.
        /// </summary>
        public RectTransform GetCurrentSelectedMark()
        {
            if(null == _currentSelectedMark)
            {
                GameObject markObject = Instantiate(_currentSelectedMarkPrefab) as GameObject;
                _currentSelectedMark = markObject.GetComponent<RectTransform>();
            }

            return _currentSelectedMark;
        }

        private void SetWorldTitle()
        {
            // The title comes from the world table row for Sharing.CurrentWorld, so the world must
            // be stored before ShowWorld calls this.
            TRWorld currentWorldTable = Tables.Instance.GetWorld(Sharing.CurrentWorld);
            _worldTitle.text = currentWorldTable.Name;
        }

        public void ShowWorldTitle()
        {
            _worldTitleRoot.gameObject.SetActive(true);
        }

        public void HideWorldTitle()
        {
            _worldTitleRoot.gameObject.SetActive(false);
        }

        public void ShowAchievementProgress()
        {
            _achievementProgressRoot.gameObject.SetActive(true);
        }

        public void HideAchievementProgress()
        {
            _achievementProgressRoot.gameObject.SetActive(false);
            // Hiding the progress panel also hides the background button of the progress widget.
            _uiAchievementProgress.HideBackgroundButton();
        }

        public void InitAchievementNotice(int chapterIndex)
        {
            _uiAchievementProgress.InitAchievementNotice(chapterIndex);
        }

        public void ShowMoveCover()
        {
            _leftMoveCover.SetActive(true);
            _rightMoveCover.SetActive(true);
        }

        public void HideMoveCover()
        {
            _leftMoveCover.SetActive(false);
            _rightMoveCover.SetActive(false);
        }

        public void ShowMoveArrow()
        {
            _leftMoveArrow.SetActive(true);
            _rightMoveArrow.SetActive(true);
        }

        public void HideMoveArrow()
        {
            _leftMoveArrow.SetActive(false);
            _rightMoveArrow.SetActive(false);
        }



        public void OnRaidBtnClicked()
        {
            // Each menu handler asks LobbyManager to move to its screen, so frame changes are
            // handled there.
            SoundManager.Instance.PlaySound(1,10);

            LobbyManager.Instance.RaidMove();
        } 

        public void OnInfinityDungeonClicked()
        {
            SoundManager.Instance.PlaySound(1,10);

            LobbyManager.Instance.InfinityDungeonMove();
        }

        public void OnDailyRaidBtnClicked()
        {
            SoundManager.Instance.PlaySound(1,10);

            LobbyManager.Instance.DailyDungeonMove();

        }

        public void OnAdventureBtnClicked()
        {
            Debug.Log("OnAdventureBtnClicked !");
            SoundManager.Instance.PlaySound(1,10);

            LobbyManager.Instance.AdventureMove();
        }

        public void OnHeroBtnClicked()
        {
            LobbyManager.Instance.HeroMove();
        }

        public void OnShopBtnClicked()
        {
            LobbyManager.Instance.ShopMove(0);
        }

        public void OnWorldBtnClicked()
        {
            LobbyManager.Instance.WorldMapMove();
        }

        public void OnClickHelpBtn()
        {
            LobbyManager.Instance.HelpMove(HelpType.WorldMapAchieve);
        }

        public string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }

        /// <summary>
        /// Holds the parameters of the reward request that is waiting for a response; Clear sets
        /// every field to zero after the reward is confirmed.
        /// </summary>
        private struct AchievementRewardRequest
        {
            public int difficulty;
            public int worldIndex;
            public int chapterIndex;
            public int achievementCount;
            public int resType;
            public int resIndex;
            public int resValue;

            public void Clear()
            {
                difficulty = 0;
                worldIndex = 0;
                chapterIndex = 0;
                achievementCount = 0;
                resType  = 0;
                resIndex = 0;
                resValue = 0;

            }

            /// <summary>
            /// Rebuilds the world and chapter indices from the response's numbers through
            /// StageHelper, in the same form RequestReward stored, and returns false at the first
            /// field that differs.
            /// </summary>
            public bool DoesMatch(int difficulty, int worldNumber, int chapterNumber, int resType, int resIndex, int resValue)
            {
                if (this.difficulty != difficulty)
                    return false;

                int worldIndex = StageHelper.GetWorldIndexFromSingle(difficulty, worldNumber);
                if (this.worldIndex != worldIndex)
                    return false;

                int chapterIndex = StageHelper.GetChapterIndexFromSingle(difficulty, worldNumber, chapterNumber);
                if (this.chapterIndex != chapterIndex)
                    return false;
                
                if (this.resType != resType)
                    return false;

                if (this.resIndex != resIndex)
                    return false;

                if (this.resValue != resValue)
                    return false;

                return true;
            }
        }
    }
}
