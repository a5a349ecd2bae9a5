/*
 * Drives the lobby scene: it loads the top bar, the lobby main screen and the party's lobby bodies
 * at start-up, then switches between lobby screens such as hero, shop, world map or raid. Each
 * screen lives in a fixed slot of SCENE_OBJ and is created the first time it is needed. Navigation
 * runs through a frame stack kept in Sharing. A ...Move method records the target in
 * CurrentMainScene and starts MoveScene, which fades out, builds or reuses the screen, may push a
 * frame, and fades back in. Going back pops that stack: SceneEnding hides the frame on top and
 * SceneStarting restores the one beneath. Update routes the Escape key through BackCheck, forwards
 * taps on lobby players, and polls the stage and blacksmith bonus events on a frame counter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace JALRODEX
{

/// <summary>
/// StartScene uses _loading without a null check and passes the route objects straight to AddChild,
/// so the serialized fields and routes must be wired in the scene before Start runs.
/// </summary>
public class LobbyManager : MonoBehaviour
{
    /// <summary>
    /// Number of Update calls counted between bonus-event checks. Each counter is tested before it
    /// is incremented, so a check runs once every 313 Updates: counter values 0 through 312 span
    /// 313 calls, the last of which runs the check and resets to 0.
    /// </summary>
    const int CheckFrequency = 312;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. The static helpers CreateUIOption and
    /// CreateTeamBattleNotice dereference it without a null check, so they work only while a lobby
    /// is alive.
    /// </summary>
    static LobbyManager _instance;
    [SerializeField]
    UILoading _loading;
	[SerializeField]
    LobbyCameraPivot _cameraPivot;
    [SerializeField]
    GameObject[]	    _lobbyMainObjects;
    /// <summary>
    /// Top bar shared by all screens. StartScene creates it, and MoveScene and SceneStarting show
    /// or hide it for each screen.
    /// </summary>
    UITopInfo _topInfo;
    UILobbyMain _lobbyMain;
    UIWorldMap _worldMap;
    UIDailyDungeon _dailyDungeon;
    UIHero _hero;
    UILobbyTeamBattle _lobbyTeamBattle;
    UIShop _shop;
    /// <summary>
    /// Tab index handed to UIShop.Activate. It is kept after the move, so SceneStarting reopens the
    /// shop on the same tab when the player returns to the Shop frame.
    /// </summary>
    int _shopTapState = 0;
    UIAffinity _affinity;
    UIAffinityTalk _affinityTalk;
    UIMail _mail;
    UIOptionManager _option;
    UICostume _costume;
    UIPvP _pvp;
    UIFriends _friends;
    UILobbyRaid _lobbyRaid;
    UIBlacksmith _blacksmith;
    /// <summary>
    /// These three values are written by the Blacksmith...Move methods and read by MoveScene when
    /// it builds the Blacksmith screen. A grade of 100 selects the Activate call that passes no
    /// grade of its own.
    /// </summary>
    int _blacksmithPageType = 0;
    int _blacksmithGradeType;
    int _blacksmithFactorInitIndex = 0;
    Gotcha _gotcha;
    /// <summary>
    /// The retry flag and mail serial are handed to the Gotcha screen by MoveScene. A serial of 0
    /// opens the screen normally, and a positive serial opens it through ActivateWithMail.
    /// </summary>
    bool _gotchaRetry = false;
    long _gotchaMailSrl = 0;
    UIMission _mission;
    UIQuest _quest;
    UIAdventure _adventure;
    UIHelp _help;
    /// <summary>
    /// Help topic passed to UIHelp.Activate on the next Help move.
    /// </summary>
    HelpType _helpType;
    /// <summary>
    /// One-shot flag. SetReturnToLobby sets it, CreateWorldMapScene and WorldMapChapterMoveSecond
    /// pass it to the world map, and each MoveScene run resets it after building a screen. It must
    /// therefore be set before the move that should see it.
    /// </summary>
    bool _isReturnToLobbyForScene = false;
    /// <summary>
    /// Multicast callbacks managed by the Set/Remove method pairs and fired by OnRefreshInventory
    /// and OnRefreshAttackPower.
    /// </summary>
    Action _onRefreshInventoryEvent;
    Action _onRefreshAttackPower;
    /// <summary>
    /// Target screen read by MoveScene and PlaySound. The ...Move methods set it before starting
    /// MoveScene, which reads it only after its fade-out, so the last value written before then
    /// wins.
    /// </summary>
    public MainScene CurrentMainScene;
    /// <summary>
    /// One slot per lobby screen, allocated with 19 entries in Start. SceneCreation also loops to
    /// 19, so both numbers must change together. Each screen keeps a fixed index: 0 LobbyMain, 1
    /// Hero, 7 WorldMap, 16 GotchaNew2, 18 InfinityDungeon.
    /// </summary>
    public GameObject[] SCENE_OBJ = null;
    /// <summary>
    /// Parents for instantiated objects: ROUTE_OBJ or ROUTECAM_OBJ for screens, depending on
    /// SceneCreation's isCam flag, and ROUTE_TOPINFO for the top bar. Every SceneCreation call in
    /// this class passes isCam true.
    /// </summary>
    public GameObject ROUTE_OBJ = null;
    public GameObject ROUTECAM_OBJ = null;
    public GameObject ROUTE_TOPINFO = null;
    /// <summary>
    /// While true, BackCheck ignores the back key. MoveScene clears it when a move finishes, and
    /// other code sets it through IsFrameAnimating.
    /// </summary>
    bool _isFrameAnimating = false;
    AttendanceController _attendanceController;
    List<int> _frameStack;
    UITeamMarkNew _uiTeamMark;
    UICouponPopup _uiCouponPopup;
    UIInfinityDungeon _uiInfinityDungeon;
    TeamBattleNotice _teamBattleNotice;

    /// <summary>
    /// Bit mask holding only the "Unit" layer, built in Awake by shifting 1 left by that layer's
    /// index; a layer index of 8 would give 256. Update raycasts against it to find tapped lobby
    /// players.
    /// </summary>
    public static int TargetingLayerMask;
    /// <summary>
    /// Gates lobby taps in Update. MoveScene clears it on every move, including a move to
    /// MainLobby. Only SceneStarting, when it lands on the Lobby frame, sets it back to true.
    /// </summary>
    bool _isLobbyPlayerToTouch = true;
    /// <summary>
    /// World positions for the lobby party bodies, indexed by party slot. StartScene indexes this
    /// array with every party member, so the party may hold at most three members.
    /// </summary>
    public static readonly Vector3[] PlayerPositions = new Vector3[]
    {
        new Vector3(0.36f, 0.9f, 0.834f),
        new Vector3(1.1f, 0.9f, -0.155f),
        new Vector3(-0.6f, 0.9f, 0.142f)
    };
    
    /// <summary>
    /// Frame counters for the two bonus-event polls. Both start at 0 and reset together, so both
    /// checks run on the same Update.
    /// </summary>
    int _checkCountStageBonusEvent = 0;
    int _checkCountBlacksmithBonusEvent = 0;
    
    #region  Properties.
    public static LobbyManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public UITopInfo TopInfo
    {
        get
        {
            return _topInfo;
        }
    }

    public UILobbyMain LobbyMain
    {
        get
        {
            return _lobbyMain;
        }
    }
    
    public UIWorldMap WorldMap
    {
        get
        {
            return _worldMap;
        }
        set
        {
            _worldMap = value;
        }
    }

    public UIDailyDungeon DailyDungeon
    {
        get
        {
            return _dailyDungeon;
        }
        set
        {
            _dailyDungeon = value;
        }
    }

    public UIHero Hero
    {
        get
        {
            return _hero;
        }
        set
        {
            _hero = value;
        }
    }

    public UILobbyTeamBattle LobbyTeamBattle
    {
        get
        {
            return _lobbyTeamBattle;
        }
        set
        {
            _lobbyTeamBattle = value;
        }
    }

    public UIShop Shop
    {
        get
        {
            return _shop;
        }
        set
        {
            _shop = value;
        }
    }
    
    public UICostume Costume
    {
        get
        {
            return _costume;
        }
        set
        {
            _costume = value;
        }
    }

    public UIPvP PvP
    {
        get
        {
            return _pvp;
        }
        set
        {
            _pvp = value;
        }
    }

    public UILobbyRaid LobbyRaid
    {
        get
        {
            return _lobbyRaid;
        }
        set
        {
            _lobbyRaid = value;
        }
    }

    public Gotcha Gotcha
    {
        get
        {
            return _gotcha;
        }
        set
        {
            _gotcha = value;
        }
    }

    public UIMission Mission
    {
        get
        {
            return _mission;
        }
        set
        {
            _mission = value;
        }
    }

    public UIQuest Quest
    {
        get
        {
            return _quest;
        }
        set
        {
            _quest = value;
        }
    }

	public LobbyCameraPivot CameraPivot
	{
		get { return _cameraPivot; }
	}
	

    public UIAffinity Affinity
    {
        get
        {
            return _affinity;
        }
        set
        {
            _affinity = value;
        }
    }

    public UIAffinityTalk AffinityTalk
    {
        get
        {
            return _affinityTalk;
        }
        set
        {
            _affinityTalk = value;
        }
    }

    public UIMail Mail
    {
        get
        {
            return _mail;
        }
        set
        {
            _mail = value;
        }
    }

    public UIOptionManager Option
    {
        get
        {
            return _option;
        }
        set
        {
            _option = value;
        }
    }
    
    public UIBlacksmith BlackSmith
    {
        get
        {
            return _blacksmith;
        }
        set
        {
            _blacksmith = value;
        }
    }

    public UIAdventure Adventure
    {
        get
        {
            return _adventure;
        }
        set
        {
            _adventure = value;
        }
    }
    
    /// <summary>
    /// Writable from outside; while it is true, BackCheck returns false.
    /// </summary>
    public bool IsFrameAnimating
    {
        get
        {
            return _isFrameAnimating;
        }
        set
        {
            _isFrameAnimating = value;
        }
    }

    public AttendanceController AttendanceController
    {
        get
        {
            return _attendanceController;
        }
        set
        {
            _attendanceController = value;
        }
    }

    public UIFriends Friends
    {
        get
        {
            return _friends;
        }
        set
        {
            _friends = value;
        }
    }

    public UITeamMarkNew TeamMark
    {
        get
        {
            return _uiTeamMark;
        }
    }

    /// <summary>
    /// Write-only. It sets the tab used the next time the shop is built or restored, without
    /// starting a move.
    /// </summary>
    public int ShopTabState
    {
        set
        {
            _shopTapState = value;
        }
    }

    public UICouponPopup CouponPopup
    {
        get
        {
            return _uiCouponPopup;
        }
        set
        {
            _uiCouponPopup = value;
        }
    }

    public UIInfinityDungeon InfinityDungeon
    {
        get
        {
            return _uiInfinityDungeon;
        }
        set
        {
            _uiInfinityDungeon = value;
        }
    }

    public TeamBattleNotice TeamBattleNotice
    {
        get
        {
            return _teamBattleNotice;
        }
        set
        {
            _teamBattleNotice = value;
        }
    }
    #endregion
    
    #region Unity functions

    void Awake()
    {
        // Turns off Unity's OnGUI layout pass for this component.
        useGUILayout = false;
        
        _frameStack = Sharing.FrameStack;
        // The instance is published in Awake so other objects can reach it from their own Start.
        _instance = this;
        TargetingLayerMask = 1 << LayerMask.NameToLayer("Unit");

        // Drops every loaded asset bundle, then swaps atlas groups: the Ingame group is unloaded
        // before the Outgame group is loaded.
        AssetBundleLoader.Instance.ReleaseAll();
        AssetBundleLoader.Instance.UnloadLocalAtlasWithGroup(AtlasGroup.Ingame);
        AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.Outgame);
    }

    void Start()
    {
        // From here on Unity reports only one touch at a time.
        Input.multiTouchEnabled = false;
        
        // Clears battle state left over from a previous scene before the lobby builds: the
        // multiuser-finished hook, the raid stage index (reset to -1), the raid, PvP and field
        // flags, and the PvP enemies.
        Sharing.OnMultiuserBattleFinished();
        Sharing.FoundRaidStageIndex = -1;
        Sharing.IsRaidBattle = false;
        Sharing.IsPvPMode = false;
        Sharing.IsFieldBattleMode = false;
        
        Sharing.ReleasePvPEnemies();
        
		if (SoundManager.Instance != null)
			SoundManager.Instance.PlayRandomSound(0, 0.5f);
        
        Sharing.MakePartyBeAlive();

        // Must be allocated before the StartScene coroutine runs, because StartScene calls
        // SceneCreation, which indexes this array.
        SCENE_OBJ = new GameObject[19];
        StartCoroutine(StartScene());
    }

    void Update()
    {
        // In Unity the Android back button arrives as Escape. BackCheck may itself close a popup
        // and return false, so one press closes one layer or pops one frame, never both.
        if(Input.GetKeyDown(KeyCode.Escape))
            if(BackCheck())
                GoToBackFrame();
        
        // Taps on lobby players are ignored while any popup exists under the first child of
        // PopupControl. These early returns leave Update entirely, so the notice check and both
        // bonus-event counters below also pause while a popup is open.
        if (_isLobbyPlayerToTouch)
        {
            if (PopupControl.Instance != null)
            {
                Transform popupRoute = PopupControl.Instance.transform.GetChild(0);
                if (popupRoute != null)
                {
                    if (popupRoute.childCount != 0)
                        return;
                }
                else return;
            }
			
			// When SelectFirst returns true, the selected screen position is cast as a ray from
			// the follow camera, testing only TargetingLayerMask.
			TouchHelper touch = TouchHelper.Instance;
            if (touch != null && touch.SelectFirst())
            {
                Ray ray = OffsetFollowCamera.Instance.Camera.ScreenPointToRay(touch.SelectedPosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, TargetingLayerMask))
                {
                    // The hit collider may sit on a child object, so the LobbyPlayer is looked up
                    // on the root of the hit transform. Hits on roots without one are ignored.
                    LobbyPlayer player = hit.collider.GetComponent<Transform>().root.GetComponent<LobbyPlayer>();
                    if (player != null)
                        player.CallChangeAniamtion();
                }
            }
        }

        // Tries to create the team battle notice while none exists and the lobby screen is
        // visible. If CreateTeamBattleNotice's checks fail, nothing is stored and it is tried
        // again on the next frame. Once a notice is stored, this no longer fires.
        bool lobbyActiveInHierarchy = this.TeamBattleNotice == null && LobbyMain != null && LobbyMain.gameObject.activeInHierarchy;
        if (lobbyActiveInHierarchy)
            CreateTeamBattleNotice();
        
        // The counter runs from 0 to 312 over 313 Updates; then the stage check runs and the
        // counter returns to 0.
        if (_checkCountStageBonusEvent >= CheckFrequency)
        {
            CheckStageBonusEvent();
            _checkCountStageBonusEvent = 0;
        }
        else
        {
            _checkCountStageBonusEvent++;
        }

        // The blacksmith event check uses the same cadence.
        if (_checkCountBlacksmithBonusEvent >= CheckFrequency)
        {
            CheckBlacksmithBonusEvent();
            _checkCountBlacksmithBonusEvent = 0;
        }
        else
        {
            _checkCountBlacksmithBonusEvent++;
        }
    }

    void OnDestroy()
    {
        _topInfo = null;
        _lobbyMain = null;
        _worldMap = null;
        _dailyDungeon = null;
        _hero = null;
        
        // Releases item icons, lobby player resources, illustrations and raid data held by shared
        // singletons. Only Illustrations is null-checked here.
        Tables.Instance.ReleaseItemIcons();
        Players.ReleaseLobbyResources();
        if (Illustrations.Instance != null)
            Illustrations.Instance.ReleaseAll();
        Raids.Instance.Clear();
        
        // Cleared last, so static callers see null once the lobby is gone.
        _instance = null;
    }
    #endregion
    
    #region Load/Unload scene
    /// <summary>
    /// Decides whether Escape may step back a frame, and may consume the press itself. It returns
    /// false while a tutorial, fade, frame animation, indicator, loading screen or scenario is
    /// active. Next it tries, in order, to close a web view, the last event popup, the last normal
    /// popup and the last camera popup, returning false after the first one that closes. Finally
    /// ExceptionFrame has a say. Only when every step passes does Update call GoToBackFrame.
    /// </summary>
    public bool BackCheck()
    {
        if (TutorialInputController.Instance != null)
            if (TutorialInputController.Instance.CheckTutorialing())
                return false;

        if (UIFadeInOut.Instance != null)
            if (UIFadeInOut.Instance.IsFading)
                return false;
        
        if (_isFrameAnimating)
            return false;
        
        if (UIIndicator.Instance != null)
            if (UIIndicator.Instance.gameObject.activeSelf)
                return false;

        // _loading stays non-null until StartScene finishes, so the back key does nothing during
        // loading.
        if (_loading != null)
            return false;

        if (ScenarioManager.Instance != null)
            if (ScenarioManager.Instance.gameObject.activeSelf)
                return false;
        
        int childCount = PopupControl.Instance.POPUP_ROUTE.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
        }
        

        // Each of these closes at most one layer and returns true if it did. A press that closes
        // something never also pops a frame.
        if(IsDestroyWebViewPopup())
            return false;
        if (IsDestroyEventPopup())
            return false;
        if (IsDestroyPopup())
            return false;
        if (IsdestroyCamPopup())
            return false;
        
        if (!ExceptionFrame())
            return false;

        return true;
    }
    
    /// <summary>
    /// Builds the lobby over several frames: top bar, lobby main, login wait, managers, party
    /// bodies, then the screen named by Sharing.SceneParameter, and finally the banners. The
    /// loading gauge advances in three steps with totalCount 3: 1/3 ≈ 0.33 after the top bar, 2/3
    /// after lobby main, and 3/3 = 1 after login. Failing to create the top bar, to load lobby
    /// resources or to create a party body quits the application.
    /// </summary>
    IEnumerator StartScene()
    {
        _loading.SelectTipMessageWithRandom();
        // Waits for unused assets from the previous scene to be unloaded before building anything.
        yield return Resources.UnloadUnusedAssets();
        
        int totalCount = 3;
        int count = 0;

        AppHelper.CreateFromResources("Prefabs/Unlock/", "UnlockManager");
                
        {//topinfo
            // A missing prefab and a missing UITopInfo component both quit the application; only
            // the second passes a message.
            GameObject go = TopInfoCreation();
            if (go == null)
            {
                AppHelper.Quit();
                yield break;
            }
			
            _topInfo = go.GetComponent<UITopInfo>();
            if (_topInfo == null)
            {
                AppHelper.Quit("Failed: _topInfo = go.GetComponent<UITopInfo>()");
                yield break;
            }
            count++;
            _loading.Gauge.Ratio = ((float)count / (float)totalCount);
            yield return null;
        }
        
        // Slot 0 holds the lobby main screen. It is created here so later code can reference
        // _lobbyMain, but it is hidden again below until the target screen is chosen.
        _lobbyMain = SceneCreation("LobbyMain", 0, true).GetComponent<UILobbyMain>();
        count++;
        _loading.Gauge.Ratio = ((float)count / (float)totalCount);
        yield return null;

        //Default Data Controller
        if (DataController.Instance == null)
            AppHelper.CreateFromResources("Prefabs/Data/", "DataController");

        // Shows the receiving indicator and polls each frame until login completes, with no
        // timeout, then switches the indicator to IndicatorState.Length.
        if (!HttpManager.Instance.IsLogin)
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            while (!HttpManager.Instance.IsLogin)
                yield return null;
            UIIndicator.Instance.Show(IndicatorState.Length);
        }

        count++;
        _loading.Gauge.Ratio = ((float)count / (float)totalCount);
        yield return null;
        
        AppHelper.CreateFromResources("Prefabs/Tutorial/", "TutorialManager");
        
        if (RealTimeManager.Instance == null)
            AppHelper.CreateFromResources("Prefabs/Data/", "RealTimeManager");
        
        if (!Players.LoadLobbyResources())
        {
            AppHelper.Quit();
            yield break;
        }
        
        // A lobby body is created only for members that lack one, so existing bodies are reused.
        // Member i is placed at PlayerPositions[i].
        for (int i = 0; i < Sharing.Party.Length; i++)
        {
            if (Sharing.Party[i].LobbyBody == null && !Sharing.Party[i].CreateLobbyBody())
            {
                AppHelper.Quit("Failed: Sharing.Party[" + i + "].CreateLobbyBody()");
                yield break;
            }

            Sharing.Party[i].LobbyBody.Transform.position = LobbyManager.PlayerPositions[i];
        }
        // Camera pivots come from the first party member, so the party must not be empty. The
        // follow camera is then set to lobby mode and hidden.
        Sharing.Party[0].LobbyBody.SetCameraPivots();
        UIHeroBack.Instance.SetActive(false);
        OffsetFollowCamera.Instance.ChangeCameraInfo(OFCameraType.Lobby, 0, true);
        OffsetFollowCamera.Instance.gameObject.SetActive(false);

        _lobbyMain.gameObject.SetActive(false);

        SceneParameter path = (SceneParameter)Sharing.SceneParameter;
        if (!Enum.IsDefined(typeof(SceneParameter), Sharing.SceneParameter))
        {
            // 잘못된 값이 넘어오면 일단 진행하게 해보자.
        }

        // Waits until the gauge reads 1 before showing the target screen.
        while (_loading.Gauge.Ratio < 1)
            yield return null;

        // Picks the first screen from the scene parameter left by the previous scene. Lobby, PvP,
        // Hero, Shop and Affinity clear the frame stack and move on top of the lobby. TeamBattle,
        // WorldMapChapter, Raid and the two dungeon cases keep the saved stack and rebuild its top
        // through GotoTopFrame. Raid first pushes LobbyRaid so GotoTopFrame finds it. A value
        // matching no case leaves every screen hidden.
        switch( path )
        {
            case SceneParameter.Lobby:
                Sharing.FrameClear();
                _lobbyMain.Activate();
                break;

            case SceneParameter.TeamBattle:
            case SceneParameter.WorldMapChapter:
                _topInfo.Show(true);
                GotoTopFrame();
                break;

            case SceneParameter.Raid:
                Sharing.FramePush(FrameType.LobbyRaid);
                _topInfo.Show(true);
                GotoTopFrame();
                break;

            case SceneParameter.PvP:
                Sharing.FrameClear();
                _lobbyMain.Activate();
                PvpMove();
                break;

            case SceneParameter.DailyDungeon:
                _topInfo.Show(true);
                GotoTopFrame();
                break;

            case SceneParameter.InfinityDungeon:
                _topInfo.Show(true);
                GotoTopFrame();
                break;

            case SceneParameter.Hero:
                Sharing.FrameClear();
                _lobbyMain.Activate();
                HeroMove(true);
                break;

            case SceneParameter.Shop:
                Sharing.FrameClear();
                _lobbyMain.Activate();
                ShopMove(0);
                break;

            case SceneParameter.Affinity:
                Sharing.FrameClear();
                _lobbyMain.Activate();
                AffinityMove();
                break;
        }

        ScenarioManager.Instance.Activate(true);
        // Reset so the next lobby load starts on the plain lobby unless another scene sets a
        // different value.
        Sharing.SceneParameter = (int)SceneParameter.Lobby;

        yield return null;

        // The event button is hidden when DailyRewards is null.
        if (ServerTRDailyReward.Instance.DailyRewards == null)
            LobbyMain.EventBtn.gameObject.SetActive(false);
        
        // Clearing _loading re-enables the back key in BackCheck.
        _loading.OnLoadingCompleted();
        _loading = null;
        TimeHelper.OnAwake();

        UIFadeInOut.Instance.FadeIn(0.3f);

        CheckNewFlag();

        MissionManager.Instance.InitMissionData();
        QuestManager.Instance.InitQuestData();
        QuestManager.Instance.CheckQuestNotice();
        AffinityQuestManager.Instance.InitQuestRecords();
        AffinityQuestManager.Instance.CheckQuestNotice();
        
        // If the banners are ready they show at once. Otherwise this coroutine starts the download
        // and, on each frame until DidDownload returns true, advances the banner timer and shows
        // the banner again.
        BannerManager.Instance.StartTimeoutTimer();
        if(BannerManager.Instance.IsReady())
        {
            Debug.Log("Show Banner");
            LobbyMain.Banner.Show();
            LobbyMain.Banner.ResetAudoSlideTimer();
        }
        else
        {
            BannerManager.Instance.DownloadBannerImages();
            while (!BannerManager.Instance.DidDownload())
            {
                BannerManager.Instance.UpdateTimer();
                LobbyMain.Banner.Show();
                LobbyMain.Banner.ResetAudoSlideTimer();
                yield return null;
            }
            Debug.Log("Show Banner");
        }
    }
    #endregion

    /// <summary>
    /// Runs the Lobby list's refresh delegate and then its check delegate.
    /// </summary>
    void CheckNewFlag()
    {
        ListController.Instance.OnRefrashDelegate(ListType.Lobby);
        ListController.Instance.OnCheckDelegate(ListType.Lobby);
    }

    void CheckRefreshPower()
    {
    }

    public void EnableLobbyObjects(bool enable)
    {
        if (_lobbyMainObjects == null)
            return;

        for (int i = 0; i < _lobbyMainObjects.Length; ++i)
        {
            if (_lobbyMainObjects[i] != null)
                _lobbyMainObjects[i].SetActive(enable);
        }
    }

    /// <summary>
    /// Instantiates the TopInfo prefab from the LobbyUIs bundle under ROUTE_TOPINFO. It returns
    /// null when the prefab does not load, which StartScene treats as fatal.
    /// </summary>
    GameObject TopInfoCreation()
    {
        GameObject prefab = AppHelper.LoadResource(Bundles.LobbyUIs, "TopInfo") as GameObject;
        if (prefab != null)
            return AppHelper.AddChild(ROUTE_TOPINFO, prefab);
        else
            return null;
    }

    /// <summary>
    /// Shows one screen slot. It disables the navigation UI, hides every other slot, and on first
    /// use instantiates the named prefab from the Scene bundle into the slot given by index. Later
    /// calls return the cached object, so each screen is built once per lobby visit. The method
    /// does not activate the returned object; callers follow up with their own Activate methods. If
    /// the slot is empty and the prefab fails to load, it returns null, and the caller's
    /// GetComponent then throws.
    /// </summary>
    GameObject SceneCreation(string name, int index, bool isCam)
    {
        ControlTower.DisableNavUI();

        for (int i=0; i<19; i++)
        {
            if (i != index)
            {
                if (SCENE_OBJ[i] != null)
                    SCENE_OBJ[i].SetActive(false);
            }
        }

        if (SCENE_OBJ[index] == null)
        {
            GameObject prefab = AppHelper.LoadResource(Bundles.Scene, name) as GameObject;
            if (prefab != null)
            {
                if (isCam)
                    SCENE_OBJ[index] = AppHelper.AddChild(ROUTECAM_OBJ, prefab);
                else
                    SCENE_OBJ[index] = AppHelper.AddChild(ROUTE_OBJ, prefab);

                SCENE_OBJ[index].name = name;
            }
        }

        return SCENE_OBJ[index];
    }

    /// <summary>
    /// Fades out, waits until IsFadeOut, resets the lobby bodies and lobby taps, then builds the
    /// screen named by CurrentMainScene. _isPush controls whether a frame is pushed; callers that
    /// restore an existing stack pass false. Afterwards it clears the return-to-lobby flag and
    /// _isFrameAnimating, starts the fade-in without waiting for it, and resets and hides the
    /// follow camera.
    /// </summary>
    IEnumerator MoveScene(bool _isPush)
    {
        PlaySound();
        UIFadeInOut.Instance.FadeOut(0.3f);
        while (!UIFadeInOut.Instance.IsFadeOut)
            yield return null;
        
        Sharing.LobbyBodyStartIndex = 0;
        Sharing.ResetLobbyBodyPositions();

        _isLobbyPlayerToTouch = false;

        // Some cases also set the Sharing mode flags their screen needs. WorldMap,
        // WorldMapChapter, DailyDungeon and InfinityDungeon use single-user field mode, TeamBattle
        // uses multiuser field mode, and Pvp uses PvP field mode. The other cases leave the flags
        // as they are.
        switch (CurrentMainScene)
        {
            case MainScene.MainLobby:
                _topInfo.Show(true);
                _lobbyMain = SceneCreation("LobbyMain", 0, true).GetComponent<UILobbyMain>();
                _lobbyMain.Activate();
                // Moving to MainLobby empties the frame stack instead of pushing a frame, whatever
                // _isPush says.
                Sharing.FrameClear();
                break;
            case MainScene.Hero:
                _topInfo.Show(true);
                _hero = SceneCreation("Hero", 1, true).GetComponent<UIHero>();
                _hero.ActivateHeros();
                if(_isPush) Sharing.FramePush(FrameType.Hero);
                break;
            case MainScene.Mission:
                _topInfo.Show(true);
                _mission = SceneCreation("Mission", 2, true).GetComponent<UIMission>();
                _mission.Activate();
                if (_isPush) Sharing.FramePush(FrameType.Mission);
                break;
            case MainScene.Costume:
                _topInfo.Show(true);
                _costume = SceneCreation("Costume", 3, true).GetComponent<UICostume>();
                _costume.Activate(true);
                if (_isPush) Sharing.FramePush(FrameType.Costume);
                break;
            case MainScene.Shop:
                _topInfo.Show(true);
                _shop = SceneCreation("Shop", 4, true).GetComponent<UIShop>();
                _shop.Activate(_shopTapState);
                // The push is skipped when Shop is already on top, so a repeated shop move does
                // not stack a second Shop frame.
                if (_isPush && Sharing.FrameTop() != FrameType.Shop) Sharing.FramePush(FrameType.Shop);
                break;
            case MainScene.Gotcha:
                // The top bar is hidden for this screen, as it is for Affinity.
                _topInfo.Show(false);
                _gotcha = SceneCreation("GotchaNew2", 16, true).GetComponent<Gotcha>();
                // Serial 0 opens the screen normally and a positive serial opens it with that
                // mail; a negative serial calls neither.
                if (_gotchaMailSrl == 0)
                    _gotcha.Activate();
                else if (_gotchaMailSrl > 0)
                    _gotcha.ActivateWithMail(_gotchaMailSrl);
                _gotcha.SetRetryButton(_gotchaRetry);
                if(_isPush) Sharing.FramePush(FrameType.Gotcha);
                break;
            case MainScene.Affinity:
                _topInfo.Show(false);
                _affinityTalk = SceneCreation("AffinityTalk", 6, true).GetComponent<UIAffinityTalk>();
                _affinityTalk.Activate(Sharing.MyPlayerSelf);
                if (_isPush) Sharing.FramePush(FrameType.Affinity);
                break;
            case MainScene.Friend:
                _topInfo.Show(true);
                _friends = SceneCreation("Friends", 13, true).GetComponent<UIFriends>();
                _friends.Activate();
                if (_isPush) Sharing.FramePush(FrameType.Friend);
                break;
            case MainScene.WorldMap:
                _topInfo.Show(true);
                Sharing.IsMultiuser = false;
                Sharing.IsPvPMode = false;
                Sharing.IsFieldBattleMode = true;
                CreateWorldMapScene();
                _worldMap.ShowWorld();
                // Pushes two frames, chapter then world, so backing out of the world view lands on
                // the chapter view.
                if (_isPush)
                {
                    Sharing.FramePush(FrameType.WorldMapChapter);
                    Sharing.FramePush(FrameType.WorldMapWorld);
                }
                break;
            case MainScene.WorldMapChapter:
                _topInfo.Show(true);
                Sharing.IsMultiuser = false;
                Sharing.IsPvPMode = false;
                Sharing.IsFieldBattleMode = true;
                _worldMap = SceneCreation("WorldMap", 7, true).GetComponent<UIWorldMap>();
                _worldMap.Activate();
                int chapterIndex = Sharing.CurrentChapter;
                StageHelper.CheckAndUpdateChapterIndex(chapterIndex);
                _worldMap.GotoChapter();
                if (_isPush) Sharing.FramePush(FrameType.WorldMapChapter);
                break;
           case MainScene.DailyDungeon:
                _topInfo.Show(true);
                Sharing.IsMultiuser = false;
                Sharing.IsPvPMode = false;
                Sharing.IsFieldBattleMode = true;
               CreateDailyDungeonScene();
               if(_isPush) Sharing.FramePush(FrameType.DailyDungeon);
                break;
           case MainScene.TeamBattle:
                _topInfo.Show(true);
                Sharing.IsMultiuser = true;
                Sharing.IsPvPMode = false;
                Sharing.IsFieldBattleMode = true;
                _lobbyTeamBattle = SceneCreation("TeamBattle", 9, true).GetComponent<UILobbyTeamBattle>();
                _lobbyTeamBattle.Activate();
                if (_isPush) Sharing.FramePush(FrameType.TeamBattleModeSelect);
                break;
            case MainScene.Pvp:
                _topInfo.Show(true);
                Sharing.IsPvPMode = true;
                Sharing.IsFieldBattleMode = true;
                Sharing.IsMultiuser = false;
                _pvp = SceneCreation("Pvp", 10, true).GetComponent<UIPvP>();
                _pvp.Activate();
                if (_isPush)
					Sharing.FramePush(FrameType.PvP);
                break;
            case MainScene.Raid:
				_topInfo.Show(true);
				_lobbyRaid = SceneCreation("LobbyRaid", 11, true).GetComponent<UILobbyRaid>();
                _lobbyRaid.Activate();
				if (_isPush)
					Sharing.FramePush(FrameType.LobbyRaid);
                break;
           case MainScene.Blacksmith:
                _topInfo.Show(true);
                _blacksmith = SceneCreation("Blacksmith", 12, true).GetComponent<UIBlacksmith>();

                // Grade 100 is the value stored by BlacksmithMove and BlacksmithFactorDestMove.
                // With a factor index, the screen opens at grade 0 and that factor; without one,
                // it opens on the page alone. Any other grade opens at that grade with factor 0.
                // Examples: BlacksmithDestMove(2, 3) gives Activate(2, 3, 0),
                // BlacksmithFactorDestMove(2, g, 5) gives Activate(2, 0, 5), and BlacksmithMove(2)
                // gives Activate(2).
                if (_blacksmithGradeType == 100)
                {
                    if (_blacksmithFactorInitIndex != 0)
                        _blacksmith.Activate(_blacksmithPageType, 0, _blacksmithFactorInitIndex);
                    else
                        _blacksmith.Activate(_blacksmithPageType);
                }
                else
                {
                    _blacksmith.Activate(_blacksmithPageType, _blacksmithGradeType, 0);
                }

                if(_isPush) Sharing.FramePush(FrameType.Blacksmith);
                break;
            case MainScene.Quest:
                _topInfo.Show(true);
                _quest = SceneCreation("Quest", 14, true).GetComponent<UIQuest>();
                _quest.Activate();
                if (_isPush) Sharing.FramePush(FrameType.Quest);
                break;
            case MainScene.Adventure:
                _topInfo.Show(true);
                _adventure = SceneCreation("Adventure", 15, true).GetComponent<UIAdventure>();
                _adventure.Activate();
                if (_isPush) Sharing.FramePush(FrameType.Adventure);
                break;
            case MainScene.Help:
                _topInfo.Show(true);
                _help = SceneCreation("UIHelp", 17, true).GetComponent<UIHelp>();
                _help.Activate(_helpType);
                if (_isPush) Sharing.FramePush(FrameType.Help);
                break;
            case MainScene.InfinityDungeon:
				Sharing.IsMultiuser = false;
				Sharing.IsPvPMode = false;
				Sharing.IsFieldBattleMode = true;
                _topInfo.Show(true);
                _uiInfinityDungeon = SceneCreation("InfinityDungeon", 18, true).GetComponent<UIInfinityDungeon>();
                _uiInfinityDungeon.Activate();
                if (_isPush) Sharing.FramePush(FrameType.InfinityDungeon);
                break;
        }

        // Cleared after the switch, so only the screen built in this move sees the flag.
        _isReturnToLobbyForScene = false;
        
        if (_topInfo != null)
        {            
            _topInfo.SetFrameTitle();
            _topInfo.TopBlockActive(false);
            _topInfo.BlockActive(false);
        }

        _isFrameAnimating = false;
        // The fade-in is started but not awaited; the coroutine ends here.
        UIFadeInOut.Instance.FadeIn(0.3f);

        OffsetFollowCamera.Instance.ChangeCameraInfo(OFCameraType.Lobby, 0, true);
        OffsetFollowCamera.Instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Must be called before the world map move it should affect, because MoveScene clears the flag
    /// once it has built a screen.
    /// </summary>
    public void SetReturnToLobby(bool isReturnToLobby)
    {
        _isReturnToLobbyForScene = isReturnToLobby;
    }

    /// <summary>
    /// Applies the saved SE mute and volume from PlayerPrefs on every move, then plays the
    /// navigation sound for the listed screens. A missing "se" key reads as 0 and therefore mutes
    /// SE. MainLobby, Gotcha, DailyDungeon, Raid, Adventure, Help and InfinityDungeon get no
    /// navigation sound.
    /// </summary>
    public void PlaySound()
    {
        if (PlayerPrefs.GetInt("se") == 1)
        {
            SoundManager.Instance.TurnOffMuteSound(SoundType.SE);
            SoundManager.Instance.SetSoundVolume(SoundType.SE, PlayerPrefs.GetFloat("seVolume"));
        }
        else
        {
			SoundManager.Instance.TurnOnMuteSound(SoundType.SE);
        }

        switch (CurrentMainScene)
        {
            case MainScene.Hero:
            case MainScene.Mission:
            case MainScene.Costume:
            case MainScene.Shop:
            case MainScene.Affinity:
            case MainScene.WorldMap:
            case MainScene.WorldMapChapter:
            case MainScene.TeamBattle:
            case MainScene.Pvp:
            case MainScene.Blacksmith:
            case MainScene.Friend:
            case MainScene.Quest:
				SoundManager.Instance.PlaySound((int)SoundType.OneShotSE, (int)SE.Obj.Nav, 0);
                break;
        }
    }

    /// <summary>
    /// Maps a MovingSceneInfo to the matching move with default arguments: shop tab 0, blacksmith
    /// page 0, and a frame push for every screen. MainLobby, Gotcha, Help and InfinityDungeon have
    /// no case and do nothing.
    /// </summary>
    public void MoveSceneWithInfo(MovingSceneInfo info, bool isReturnToLobby=false)
    {
        switch (info.mainType)
        {
            case MainScene.Hero:
                HeroMove();
                break;
            case MainScene.Mission:
                MissionMove();
                break;
            case MainScene.Costume:
                CostumeMove();
                break;
            case MainScene.Shop:
                ShopMove();
                break;
            case MainScene.DailyDungeon:
                DailyDungeonMove(true);
                break;
            case MainScene.Affinity:
                AffinityMove();
                break;
            case MainScene.WorldMap:
                WorldMapMove(true);
                break;
            case MainScene.WorldMapChapter:
                WorldMapChapterMove(true);
                break;
            case MainScene.TeamBattle:
                TeamBattleMove(true);
                break;
            case MainScene.Pvp:
                PvpMove();
				break;
			case MainScene.Raid:
				RaidMove(true);
				break;
            case MainScene.Blacksmith:
                BlacksmithMove(0);
                break;
            case MainScene.Friend:
                FriendMove();
                break;
            case MainScene.Quest:
                QuestMove();
                break;
            case MainScene.Adventure:
                AdventureMove(true);
                break;
        }
    }

    /// <summary>
    /// Each ...Move method below sets CurrentMainScene and any parameters before starting
    /// MoveScene, which reads them only after its fade-out. Starting a second move during that fade
    /// makes both coroutines build the later target.
    /// </summary>
    public void LobbyMainMove()
    {
        CurrentMainScene = MainScene.MainLobby;
        StartCoroutine(MoveScene(true));
    }

    public void HeroMove(bool isPush = true)
    {
        CurrentMainScene = MainScene.Hero;
        StartCoroutine(MoveScene(isPush));
    }

    /// <summary>
    /// Pushes HeroSkill at once, before the fade, and opens the skill view for the leader's player
    /// info through FadingHeroSkillMove rather than MoveScene.
    /// </summary>
    public void HeroSkillMove()
    {
        Sharing.FramePush(FrameType.HeroSkill);
        StartCoroutine(FadingHeroSkillMove(Players.FindSelf(Sharing.LeaderIndex)));
    }

    public void MissionMove()
    {
        CurrentMainScene = MainScene.Mission;
        StartCoroutine(MoveScene(true));
    }

    public void HelpMove(HelpType type = HelpType.None)
    {
        CurrentMainScene = MainScene.Help;
        _helpType = type;
        StartCoroutine(MoveScene(true));
    }

    public void CostumeMove()
    {
        CurrentMainScene = MainScene.Costume;
        StartCoroutine(MoveScene(true));
    }

    /// <summary>
    /// tapState is stored in _shopTapState, so it persists until SceneStarting restores the Shop
    /// frame.
    /// </summary>
    public void ShopMove(int tapState = 0)
    {
        CurrentMainScene = MainScene.Shop;
        _shopTapState = tapState;
        StartCoroutine(MoveScene(true));
    }

    /// <summary>
    /// A mailSrl of 0 means no mail; see the Gotcha case in MoveScene.
    /// </summary>
    public void GotchaMove(bool doesRetry,long mailSrl = 0)
    {
        _gotchaMailSrl = mailSrl;
        _gotchaRetry = doesRetry;
        CurrentMainScene = MainScene.Gotcha;
        StartCoroutine(MoveScene(true));
    }

    public void AffinityMove()
    {
        CurrentMainScene = MainScene.Affinity;
        StartCoroutine(MoveScene(true));
    }

    public void DailyDungeonMove(bool _isPush = true)
    {
        CurrentMainScene = MainScene.DailyDungeon;
        StartCoroutine(MoveScene(_isPush));
    }


    public void WorldMapMove(bool _isPush = true)
    {
        CurrentMainScene = MainScene.WorldMap;
        StartCoroutine(MoveScene(_isPush));
    }

    /// <summary>
    /// Pushes a WorldMapChapter frame itself, below whatever MoveScene adds for the world map. With
    /// _isPush false, that chapter frame is the only one pushed.
    /// </summary>
    public void WorldMapFromLobbyMove(bool _isPush)
    {
        Sharing.FramePush(FrameType.WorldMapChapter);
        CurrentMainScene = MainScene.WorldMap;
        StartCoroutine(MoveScene(_isPush));
    }

    public void WorldMapChapterMove(bool _isPush)
    {
        CurrentMainScene = MainScene.WorldMapChapter;
        StartCoroutine(MoveScene(_isPush));
    }

    public void FriendMove()
    {
        CurrentMainScene = MainScene.Friend;
        StartCoroutine(MoveScene(true));
    }
    
     /// <summary>
     /// Shows a two-button common popup: one button closes it and the other goes to the hero
     /// inventory through MoveInventory. The texts are read from the string table by id.
     /// </summary>
     public void OnSetFullItemCnt()
    {
        PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, ClosePopup, MoveInventory, null);
        CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(26811), Tables.Instance.GetString(1004), Tables.Instance.GetString(1000), string.Empty);
    }

    /// <summary>
    /// On the lobby the team mark popup opens at once. From any other frame this goes back one
    /// frame and opens the popup 0.4 seconds later. Invoke looks the method up by name, so
    /// CreateTeamMark must keep that name.
    /// </summary>
    public void MoveTeamMarkPopup()
    {
        if(Sharing.FrameTop() != FrameType.Lobby)
        {
            GoToBackFrame();
            Invoke("CreateTeamMark", 0.4f);
            return;
        }
        else
        {
            CreateTeamMark();
            return;
        }
    }

    /// <summary>
    /// Creates the popup and stores its UITeamMarkNew in _uiTeamMark through SetTeamMarkPopup.
    /// </summary>
    void CreateTeamMark()
    {
        GameObject go = PopupControl.Instance.PopupCreation("UITeamMarkNew");
        Instance.SetTeamMarkPopup(go.GetComponent<UITeamMarkNew>());
    }
                
    /// <summary>
    /// Static helper that creates the Option popup and activates it on the live lobby instance.
    /// </summary>
    public static void CreateUIOption()
    {
        GameObject prefab = PopupControl.Instance.PopupGetCreation("Option");
        Instance.Option = prefab.GetComponent<UIOptionManager>();
        Instance.Option.Activate(true);
    }

    /// <summary>
    /// Shows the team battle notice only when TeamBattleManager exists, its invitation notice is
    /// visible and still remains, the PartyBattle_Lobby tutorial entry equals 10000, the player is
    /// not in game, and no room select screen is open. The notice is created as an event popup once
    /// and reactivated on later calls.
    /// </summary>
    public static void CreateTeamBattleNotice()
    {
        if (null == TeamBattleManager.Instance)
            return;

        if (!TeamBattleManager.Instance.IsInvitationNoticeVisible())
            return;

        if (!TeamBattleManager.Instance.DoesNoticeRemain())
            return;

        if (Sharing.Tutorial[(int)TutorialType.PartyBattle_Lobby] != 10000)
            return;

        if (!Sharing.IsInGame && null == UIRoomSelect.Instance)
        {
            if (null == Instance.TeamBattleNotice)
            {
                GameObject go = PopupControl.Instance.EventPopupCreation("TeamBattleNotice");
                Instance.TeamBattleNotice = go.GetComponent<TeamBattleNotice>();
                Instance.TeamBattleNotice.Activate();
            }
            else
            {
                Instance.TeamBattleNotice.Activate();
            }
        }
    }

    /// <summary>
    /// Closes the mail and sweep popups if they are open, then the common popup, before moving to
    /// the hero inventory.
    /// </summary>
    void MoveInventory()
    {
        if (UIMail.Instance != null)
            UIMail.Instance.OnClickExitBtn();
        if (SweepPopup.Instance != null)
            SweepPopup.Instance.OnClickExit();

        CommonPopup.Instance.DestroyPopup();
        HeroInventoryMove();
    }

    void ClosePopup()
    {
        CommonPopup.Instance.DestroyPopup();
    }

    /// <summary>
    /// Pushes HeroInventory before the fade starts; the inventory opens for the leader's player
    /// info.
    /// </summary>
    public void HeroInventoryMove()
    {
        Sharing.FramePush(FrameType.HeroInventory);
        StartCoroutine(FadingHeroInventoryMove(Players.FindSelf(Sharing.LeaderIndex)));
    }

    /// <summary>
    /// Unlike MoveScene, this waits for the fade-in to finish, and it does not reset the lobby
    /// bodies, lobby taps or camera.
    /// </summary>
    IEnumerator FadingHeroInventoryMove(PlayerInfo playerInfo)
    {
        UIFadeInOut.Instance.FadeOut(0.3f);
        while (!UIFadeInOut.Instance.IsFadeOut)
            yield return null;

        _hero = SceneCreation("Hero", 1, true).GetComponent<UIHero>();
        _hero.ActivateHeroInventory(playerInfo, false);
        _topInfo.Show(true);
        UIFadeInOut.Instance.FadeIn(0.3f);
        while (!UIFadeInOut.Instance.IsFadeIn)
            yield return null;
    }

    /// <summary>
    /// Follows the same sequence as FadingHeroInventoryMove but opens the skill view instead.
    /// </summary>
    IEnumerator FadingHeroSkillMove(PlayerInfo playerInfo)
    {
        UIFadeInOut.Instance.FadeOut(0.3f);
        while (!UIFadeInOut.Instance.IsFadeOut)
            yield return null;

        _hero = SceneCreation("Hero", 1, true).GetComponent<UIHero>();
        _hero.ActivateHeroSkill(playerInfo, false);
        _topInfo.Show(true);
        UIFadeInOut.Instance.FadeIn(0.3f);
        while (!UIFadeInOut.Instance.IsFadeIn)
            yield return null;
    }
    
    /// <summary>
    /// Builds or reuses slot 6 and activates it with Sharing.MyPlayerSelf. SceneStarting uses it
    /// when no affinity screen exists yet.
    /// </summary>
    void CreateAffinityScene()
    {
        _affinityTalk = SceneCreation("AffinityTalk", 6, true).GetComponent<UIAffinityTalk>();
        _affinityTalk.Activate(Sharing.MyPlayerSelf);
    }

    /// <summary>
    /// Builds or reuses slot 7, activates it, and passes on the one-shot return-to-lobby flag.
    /// </summary>
    void CreateWorldMapScene()
    {
        _worldMap = SceneCreation("WorldMap", 7, true).GetComponent<UIWorldMap>();
        _worldMap.Activate();
        _worldMap.SetReturnToLobby(_isReturnToLobbyForScene);
    }

    /// <summary>
    /// Jumps straight to the saved chapter with no fade and without calling Activate. isPush is
    /// handed to GoToChapter here, not to the frame stack.
    /// </summary>
    void WorldMapChapterMoveSecond(bool isPush)
    {
        _worldMap = SceneCreation("WorldMap", 7, true).GetComponent<UIWorldMap>();
        _worldMap.SetReturnToLobby(_isReturnToLobbyForScene);
        _worldMap.GoToChapter(Sharing.CurrentChapter, isPush);
    }

    /// <summary>
    /// Builds or reuses slot 5 and activates it.
    /// </summary>
    void CreateDailyDungeonScene()
    {
        _dailyDungeon = SceneCreation("DailyDungeon", 5, true).GetComponent<UIDailyDungeon>();
        _dailyDungeon.Activate();
    }

    public void TeamBattleMove(bool _isPush)
    {
        CurrentMainScene = MainScene.TeamBattle;
        StartCoroutine(MoveScene(_isPush));
    }

    public void PvpMove()
    {
        CurrentMainScene = MainScene.Pvp;
        StartCoroutine(MoveScene(true));
    }

    public void RaidMove(bool _isPush = true)
    {
        CurrentMainScene = MainScene.Raid;
        StartCoroutine(MoveScene(_isPush));
    }

    public void BlacksmithMove(int pageType)
    {
        _blacksmithPageType = pageType;
        _blacksmithGradeType = 100;
        _blacksmithFactorInitIndex = 0;
        CurrentMainScene = MainScene.Blacksmith;
        StartCoroutine(MoveScene(true));
    }

    public void BlacksmithDestMove(int pageType, int gradeType)
    {
        _blacksmithPageType = pageType;
        _blacksmithGradeType = gradeType;
        _blacksmithFactorInitIndex = 0;
        CurrentMainScene = MainScene.Blacksmith;
        StartCoroutine(MoveScene(true));
    }

    /// <summary>
    /// Stores grade 100 with the factor index, so MoveScene opens the page at that factor.
    /// </summary>
    public void BlacksmithFactorDestMove(int pageType, int gradeType, int factorIndex)
    {
        _blacksmithPageType = pageType;
        _blacksmithGradeType = 100;
        _blacksmithFactorInitIndex = factorIndex;
        CurrentMainScene = MainScene.Blacksmith;
        StartCoroutine(MoveScene(true));
    }

    public void QuestMove()
    {
        CurrentMainScene = MainScene.Quest;
        StartCoroutine(MoveScene(true));
    }

    public void AdventureMove(bool isPush = true)
    {
        CurrentMainScene = MainScene.Adventure;
        StartCoroutine(MoveScene(isPush));
    }

	public void InfinityDungeonMove(bool _isPush = true)
	{
		CurrentMainScene = MainScene.InfinityDungeon;
		StartCoroutine(MoveScene(_isPush));
	}

    /// <summary>
    /// Plays the back sound on every call, then steps back only when the top frame is one of the
    /// listed screens. On Lobby or any other frame nothing more happens.
    /// </summary>
    public void GoToBackFrame()
    {
        SoundManager.Instance.PlaySound((int)SoundType.OneShotSE, (int)SE.Obj.Back, 0);

        FrameType topFrame = Sharing.FrameTop();

        switch (topFrame)
        {
            case FrameType.Hero:
            case FrameType.HeroInventory:
            case FrameType.HeroSkill:
            case FrameType.Shop:
            case FrameType.Costume:
            case FrameType.Affinity:
            case FrameType.WorldMapWorld:
            case FrameType.WorldMapChapter:
            case FrameType.DailyDungeon:
            case FrameType.TeamBattleModeSelect:
            case FrameType.TeamBattleRoom:
			case FrameType.LobbyRaid:
            case FrameType.PvPModeSelect:
            case FrameType.PvP:
            case FrameType.Mission:
            case FrameType.Blacksmith:
            case FrameType.Friend:
            case FrameType.Quest:
            case FrameType.Adventure:
            case FrameType.Gotcha:
            case FrameType.Help:
            case FrameType.InfinityDungeon:
                StartCoroutine(MovingUseFade());
                break;
        }
    }

    /// <summary>
    /// Order matters: SceneEnding must read the frame being left before FramePop, and SceneStarting
    /// reads the new top after it. Unlike MoveScene, this waits for the fade-in to finish.
    /// </summary>
    IEnumerator MovingUseFade()
    {
        UIFadeInOut.Instance.FadeOut(0.3f);
        while (!UIFadeInOut.Instance.IsFadeOut)
            yield return null;
        
        SceneEnding();

        Sharing.FramePop();
        SceneStarting();
        Instance.TopInfo.SetFrameTitle();
        
        UIFadeInOut.Instance.FadeIn(0.3f);
        while (!UIFadeInOut.Instance.IsFadeIn)
            yield return null;
    }

    /// <summary>
    /// Hides the screen of the current top frame. Most cases just deactivate it. Affinity first
    /// destroys the hero objects listed by the talk screen and empties that list. Lobby and
    /// unlisted frames do nothing.
    /// </summary>
    void SceneEnding()
    {
        FrameType topFrame = Sharing.FrameTop();
        switch (topFrame)
        {
            case FrameType.Hero:
            case FrameType.HeroInventory:
            case FrameType.HeroSkill:
                _hero.SceneEndingHero();
                break;
            case FrameType.Shop:
                _shop.Deactivate();
                break;
            case FrameType.Gotcha:
                _gotcha.Deactivate();
                break;
            case FrameType.Mission:
                _mission.Deactivate();
                break;
            case FrameType.Costume:
                _costume.gameObject.SetActive(false);
                break;
            case FrameType.Affinity:
                for (int i = 0; i < _affinityTalk.HeroList.Count; i++)
                    Destroy(_affinityTalk.HeroList[i]);
                _affinityTalk.HeroList.Clear();
                _affinityTalk.gameObject.SetActive(false);
                break;
            case FrameType.WorldMapWorld:
                _worldMap.SceneEndingWorld();
                break;
            case FrameType.WorldMapChapter:
                _worldMap.SceneEndingWorldChapterScene();
                break;
            case FrameType.DailyDungeon:
                _dailyDungeon.gameObject.SetActive(false);
                break;
			case FrameType.LobbyRaid:
				_lobbyRaid.gameObject.SetActive(false);
				break;
            case FrameType.TeamBattleModeSelect:
            case FrameType.TeamBattleRoom:
                _lobbyTeamBattle.gameObject.SetActive(false);
                break;
            case FrameType.PvPModeSelect:
            case FrameType.PvP:
                _pvp.gameObject.SetActive(false);
                break;
            case FrameType.Blacksmith:
                _blacksmith.gameObject.SetActive(false);
                break;
            case FrameType.Friend:
                _friends.gameObject.SetActive(false);
                break;
            case FrameType.Quest:
                _quest.Deactivate();
                break;
            case FrameType.Adventure:
                _adventure.Deactivate();
                break;
            case FrameType.Help:
                _help.Deactivate();
                break;
            case FrameType.InfinityDungeon:
                _uiInfinityDungeon.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Restores the screen of the frame now on top. If popping emptied the stack, Lobby is pushed,
    /// so there is always a frame to show. The top bar is shown first and hidden again for
    /// Affinity. Returning to Lobby resets the three Sharing mode flags and re-enables lobby taps.
    /// Affinity and world map screens are created when their reference is null; the other cases
    /// assume their object still exists.
    /// </summary>
    void SceneStarting()
    {
        if (Sharing.FrameStack.Count == 0)
            Sharing.FramePush(FrameType.Lobby);
        
        _topInfo.Show(true);

        FrameType topFrame = Sharing.FrameTop();
        switch (topFrame)
        {
            case FrameType.Lobby:
                Sharing.IsMultiuser = false;
                Sharing.IsPvPMode = false;
                Sharing.IsFieldBattleMode = false;
                _lobbyMain.Activate();
                _isLobbyPlayerToTouch = true;
                break;
            case FrameType.Hero:
                _hero.ActivateHeros();
                break;
            case FrameType.HeroInventory:
                // Reopens the inventory and skill views for the player they last showed.
                _hero.ActivateHeroInventory(_hero.GetUIHeroInventory.GetCurrentPlayerInfo, false);
                break;
            case FrameType.HeroSkill:
                _hero.ActivateHeroSkill(_hero.GetUIHeroSkill.GetCurrentPlayerInfo, false);
                break;
            case FrameType.Mission:
                _mission.Activate();
                break;
            case FrameType.Costume:
                _costume.Activate(true);
                break;
            case FrameType.Affinity:
                if (null == _affinityTalk)
                {
                    _topInfo.Show(false);          
                    CreateAffinityScene();
                }
                else
                {
                    _topInfo.Show(false);
                    _affinityTalk.Activate(Sharing.MyPlayerSelf);
                }
                break;
            case FrameType.WorldMapWorld:
                if (null == _worldMap)
                {
                    CreateWorldMapScene();
                }
                else
                {
                    _worldMap.Show();
                    _worldMap.Activate();
                }
                break;
            case FrameType.WorldMapChapter:
                if (null == _worldMap)
                {
                    CreateWorldMapScene();
                }

                _worldMap.Show();
                _worldMap.ActivateChapter();
                break;
            case FrameType.DailyDungeon:
                _dailyDungeon.Activate();
                break;
			case FrameType.LobbyRaid:
				_lobbyRaid.Activate();
				break;
            case FrameType.TeamBattleModeSelect:
                _lobbyTeamBattle.Activate();
                break;
            case FrameType.TeamBattleRoom:
                _lobbyTeamBattle.gameObject.SetActive(true);
                _lobbyTeamBattle.ShowCurentScene();
                UIRoomSelect.Instance.Activate();
                break;
            case FrameType.PvPModeSelect:
                _pvp.Activate();
                break;
            case FrameType.PvP:
                _pvp.gameObject.SetActive(true);
                _pvp.OnEnterRankingMatch();
                break;
            case FrameType.Blacksmith:
                // Reopens the blacksmith on the page it was last on, not the page stored by the
                // last move.
                _blacksmith.Activate((int)_blacksmith.MainPageState);
                break;
            case FrameType.Friend:
                _friends.Activate();
                break;
            case FrameType.Quest:
                _quest.Activate();
                break;
            case FrameType.Adventure:
                _adventure.Activate();
                break;
            case FrameType.Shop:
                _topInfo.Show(true);
                // Uses the tab stored by the last ShopMove.
                _shop.Activate(_shopTapState);
               break;
            case FrameType.Help:
                _help.gameObject.SetActive(true);
                break;
            case FrameType.InfinityDungeon:
                _uiInfinityDungeon.Activate();
                break;
            default:
                break;
        }
    }


    void MovingWithoutFade()
    {
    }
    
    /// <summary>
    /// Rebuilds the screen for a frame stack kept from before the lobby loaded; StartScene calls
    /// it. Most cases create their screen through the matching move with isPush false, so the stack
    /// is not pushed again, and only when the reference is null. WorldMapChapter always goes
    /// through WorldMapChapterMoveSecond, without a fade. Frames not listed do nothing.
    /// </summary>
    void GotoTopFrame()
    {
        PlaySound();

        switch (Sharing.FrameTop())
        {
            case FrameType.TeamBattleRoom:
                if (_lobbyTeamBattle == null)
                    TeamBattleMove(false);
                // Puts the team battle screen into room select, using the battle mode from
                // StageHelper, and opens UIRoomSelect.
                _lobbyTeamBattle.gameObject.SetActive(true);
                _lobbyTeamBattle.CurrentBattleMode = (BattleMode)StageHelper.GetTeamBattleMode();
                _lobbyTeamBattle.CurrentSceneState = UILobbyTeamBattle.SceneState.RoomSelect;
                _lobbyTeamBattle.ShowCurentScene();
                UIRoomSelect.Instance.Activate();
                break;
            case FrameType.WorldMapWorld:
                if (_worldMap == null)
                    WorldMapMove(false);
                break;
            case FrameType.WorldMapChapter:
                    WorldMapChapterMoveSecond(false);
                break;
			case FrameType.LobbyRaid:
				if (_lobbyRaid == null)
                    RaidMove(false);
				break;
            case FrameType.DailyDungeon:
                if (_dailyDungeon == null)
                    DailyDungeonMove(false);
                break;
            case FrameType.InfinityDungeon:
                if (_uiInfinityDungeon == null)
                    InfinityDungeonMove(false);
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Handlers are combined with +=, so adding the same handler twice makes it run twice; -=
    /// removes one occurrence.
    /// </summary>
    public void SetOnRefreshInventoryEvent(Action action)
    {
        _onRefreshInventoryEvent += action;
    }

    public void RemoveRefreshInventoryEvent(Action action)
    {
        _onRefreshInventoryEvent -= action;
    }

    /// <summary>
    /// An empty delegate is null, which is why it is checked before invoking.
    /// </summary>
    public void OnRefreshInventory()
    {
        if (_onRefreshInventoryEvent != null)
        {
            _onRefreshInventoryEvent();
        }
    }

    public void SetRefreshAttackPower(Action action)
    {
        _onRefreshAttackPower += action;
    }

    public void RemoveRefreshAttackPower(Action action)
    {
        _onRefreshAttackPower -= action;
    }

    /// <summary>
    /// Runs every handler added through SetRefreshAttackPower, in the order they were added.
    /// </summary>
    public void OnRefreshAttackPower()
    {
        if (_onRefreshAttackPower != null)
        {
            _onRefreshAttackPower();
        }
    }

    //Team mark popup control
    public void SetTeamMarkPopup(UITeamMarkNew uiTeamMark)
    {
        _uiTeamMark = uiTeamMark;
    }

    public void CloseCommonPopup()
    {
        if(CommonPopup.Instance != null)
            CommonPopup.Instance.DestroyPopup();
    }

    /// <summary>
    /// ShopMove only starts the coroutine, so the common popup is destroyed right away, before the
    /// shop fade-out finishes.
    /// </summary>
    public void GoToCrystalShop()
    {
		ShopMove(3);
		if(CommonPopup.Instance != null)
            CommonPopup.Instance.DestroyPopup();
    }

    #region Esc key popup control

    /// <summary>
    /// Is destroy webView popup return false if it is deactivated
    /// </summary>
    bool IsDestroyWebViewPopup()
    {
        // Closes the first web view whose parent is active and returns true. With no lobby main,
        // no web views, or none open, it returns false.
        if (_lobbyMain == null)
            return false;

        if (_lobbyMain.Banner.WebViewList.Count == 0)
            return false;

        for (int i = 0; i < _lobbyMain.Banner.WebViewList.Count; i++)
        {
            if (_lobbyMain.Banner.WebViewList[i].Parent.activeSelf)
            {
                _lobbyMain.Banner.WebViewList[i].Click_Close();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Is destroy last event popup return false if there is no event popup
    /// </summary>
    bool IsDestroyEventPopup()
    {
        // Destroys the child with the highest sibling index under the event popup root. Unity's
        // Destroy takes effect at the end of the frame, so the child count does not drop until
        // then.
        int childCount = PopupControl.Instance.POPUP_EVENT_ROUTE.transform.childCount;

        if (childCount == 0)
            return false;

        //Get last popup
        Transform popup = PopupControl.Instance.POPUP_EVENT_ROUTE.transform.GetChild(childCount - 1);

        Destroy(popup.gameObject);

        return true;
    }

    /// <summary>
    /// Destroys last popup in cam based popup route, if there is no popup in popup route, it returns false.
    /// </summary>
    bool IsdestroyCamPopup()
    {
        return PopupControl.Instance.DestroyLastCreatedCamPopup();
    }

    /// <summary>
    /// Is destroy last popup return false if there is no popup
    /// </summary>
    bool IsDestroyPopup()
    {
        return PopupControl.Instance.DestroyLastCreatedPopup();
    }

    /// <summary>
    /// Excepts special frame(frames will not proceed backbutton.
    /// </summary>
    bool ExceptionFrame()
    {
        // Returns true only when the top frame may be popped. An empty stack blocks back, and
        // Gotcha always blocks. Blacksmith, WorldMapChapter, LobbyRaid and DailyDungeon first
        // close their own open sub-popup and then block; PvP blocks while matching. On Lobby it
        // opens a two-button quit confirmation and blocks. Hero and unlisted frames pass.
        if (Sharing.FrameStack.Count == 0)
            return false;

        switch(Sharing.FrameTop())
        {
            case FrameType.Gotcha:
                return false;
            case FrameType.Hero:
                    break;
            case FrameType.Blacksmith:
                if (_blacksmith.IsBlacksmithPopupActiveSelf())
                {
                    _blacksmith.InvokeBlacksmithPopupExitButton();
                    return false;
                }
                if (_blacksmith.IsCreateCompletePopupActiveSelf())
                {
                    _blacksmith.InvokeCreateCompletePopupOkButton();
                    return false;
                }
                    break;
            case FrameType.PvP:
                if (_pvp.IsMatching)
                    return false;
                    break;
            case FrameType.WorldMapChapter:
                if (_worldMap.StageDetails.gameObject.activeSelf)
                {
                    _worldMap.StageDetails.OnCloseButton();
                    return false;
                }
                    break;
            case FrameType.LobbyRaid:
                if (_lobbyRaid.BossInfoPopup.gameObject.activeSelf)
                {
                    _lobbyRaid.BossInfoPopup.ExitBtnClicked();
                    return false;
                }
                    break;
            case FrameType.DailyDungeon:
               if (_dailyDungeon.IsOpenDetailInfo)
				   {
						_dailyDungeon.DungeonDetailInfo.OnCloseButton();
						return false;
				   }
                    break;
            case FrameType.Lobby:
                // An open common popup is reused by rebinding its buttons to close or quit, so
                // repeated presses do not stack more popups.
                if (CommonPopup.Instance == null)
                    PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, ClosePopup, QuitAppication, null);
                else
                    CommonPopup.Instance.SetMethod(CommonPopup.CommonPopupState.DOUBLE, ClosePopup, QuitAppication);

                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(999003), Tables.Instance.GetString(1004), Tables.Instance.GetString(1000));
                return false;
        }

        return true;
    }
    
    void QuitAppication()
    {
        AppHelper.Quit();
    }
    #endregion
    

   /// <summary>
   /// Asks the event table for an event whose type matches, whose Availability flag is set, and
   /// whose start and end dates include the current local time from DateTime.Now, inclusive at both
   /// ends. Callers treat a null result as no running event.
   /// </summary>
   public static TREvent GetAvailableBonusEvent(SpecialEventType eventType)
    {
        DateTime currentDate = DateTime.Now;
        TREvent aEvent = Tables.Instance.GetEvent( delegate(TREvent e) 
                { return e.StartDate <= currentDate && e.EndDate >= currentDate && e.EventType == (int)eventType && e.Availability; });

        return aEvent;
    }

    /// <summary>
    /// Reads the running stage gold and exp events and updates the lobby flag. A missing bonus
    /// stays 0: with only a gold event of value 1.5, the flag gets (1.5, 0). The branches below
    /// amount to taking each value from its own event when present.
    /// </summary>
    public void CheckStageBonusEvent()
    {
        bool hasStageGoldEvt = false;
        bool hasStageExpEvt = false;

        TREvent goldEvt = GetAvailableBonusEvent(SpecialEventType.StageGold);
        if(goldEvt != null)
        {
            hasStageGoldEvt = true;
        }

        TREvent expEvt = GetAvailableBonusEvent(SpecialEventType.StageExp);
        if (expEvt != null)
        {
            hasStageExpEvt = true;
        }


        float goldBonus = 0f;
        float expBonus = 0f;

        if (hasStageGoldEvt && hasStageExpEvt)
        {
            goldBonus = goldEvt.EventValue;
            expBonus = expEvt.EventValue;
        }
        else if (hasStageGoldEvt && !hasStageExpEvt)
        {
            goldBonus = goldEvt.EventValue;
        }
        else if (!hasStageGoldEvt && hasStageExpEvt)
        {
            expBonus = expEvt.EventValue;
        }

        //Lobby에 현재 돌고 있는 보너스 이벤트 아이콘 갱신
        if(LobbyMain.gameObject.activeInHierarchy == true)
        {
            if (hasStageGoldEvt || hasStageExpEvt)
                LobbyMain.ShowStageEventFlag(goldBonus, expBonus);
            else
                LobbyMain.HideStageEventFlag();
        }
    }
    
    /// <summary>
    /// Reads the running blacksmith material and cost events. Bonuses default to 1 rather than 0:
    /// with only a material event of 0.8, the flag gets (0.8, 1).
    /// </summary>
    public void CheckBlacksmithBonusEvent()
    {
        bool hasBlackSmithMaterialEvt = false;
        bool hasBlacksmithCostEvt = false;

        TREvent materialEvt = GetAvailableBonusEvent(SpecialEventType.BlacksmithMaterial);
        if (materialEvt != null)
        {
            hasBlackSmithMaterialEvt = true;
        }

        TREvent costEvt = GetAvailableBonusEvent(SpecialEventType.BlacksmithCost);
        if (costEvt != null)
        {
            hasBlacksmithCostEvt = true;
        }


        float materialBonus = 1f;
        float costBonus = 1f;

        if (hasBlackSmithMaterialEvt)
        {
            materialBonus = materialEvt.EventValue;
        }

        if (hasBlacksmithCostEvt)
        {
            costBonus = costEvt.EventValue;
        }

        //Lobby에 현재 돌고 있는 보너스 이벤트 아이콘 갱신
        if (LobbyMain.gameObject.activeInHierarchy == true)
        {
            if (hasBlackSmithMaterialEvt || hasBlacksmithCostEvt)
            {
                if (UserGoodsInfo.CanFreeCostumeCreate())
                {
                    LobbyMain.ShowFreeCostumeEventFlag();
                }
                else
                {
                    LobbyMain.ShowBlacksmithEventFlag(materialBonus, costBonus);
                }
            }
            else
            {
                LobbyMain.HideBlacksmithEventFlag();
                if (UserGoodsInfo.CanFreeCostumeCreate())
                {
                    LobbyMain.ShowFreeCostumeEventFlag();
                }
            }
        }

        // Runs even when the lobby is not active, so the free costume flag is hidden whenever free
        // creation is unavailable.
        if (!UserGoodsInfo.CanFreeCostumeCreate())
        {
            LobbyMain.HideFreeCostumeEventFlag();
        }
    }
}
}
