/*
 * Drives the in-battle HUD. It builds mode-specific widgets from resource bundles, shows or hides
 * controls for each game play mode, animates gauges and effects every frame, and turns button
 * presses into registered callbacks. Awake reads the current play mode, sets up the controller
 * managers (the second manager is only used in PvP), registers empty normal-attack handlers and
 * then hides everything. A later ShowInterface(true) call reveals the controls that the mode
 * allows. Update polls Escape for pausing, advances the player managers, tracks the held
 * normal-attack button and refreshes the extra gauge marker and the effects. Other systems reach
 * the single live component through the static Instance and push values in through its setters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace JALRODEX
{
    /// <summary>
    /// Scene-wide singleton component. Awake publishes it through Instance and OnDestroy clears it,
    /// so callers must check Instance once the object is gone. Most widgets are assigned in the
    /// inspector. The rest are instantiated lazily and cached in private fields or flags, so
    /// repeated show calls do not duplicate them.
    /// </summary>
    public class UIBattle : MonoBehaviour
    {        
        private const float ExtraGuageRadianOffset = -0.803025960922241210937500f;
        /// <summary>
        /// Radius, in anchored-position units, of the circle the extra gauge marker travels along
        /// in UpdateExtraGaugePeek.
        /// </summary>
        private const float ExtraGaugeRadius = 100f;
        /// <summary>
        /// Base z rotation of the extra gauge marker. UpdateExtraGaugePeek subtracts 180 degrees
        /// times the fill ratio from it.
        /// </summary>
        private const float ExtraGaugePeekAngleOffset = 138f;
        /// <summary>
        /// Centre of the marker's circle in anchored coordinates. It is added after the unit
        /// direction has been scaled by ExtraGaugeRadius.
        /// </summary>
        private readonly Vector2 PositionOffset = new Vector2(526f, -256f);

        /// <summary>
        /// Start and end values that ShowNormalAttackButtonEffect hands to the two Timer2
        /// instances. Alpha goes from 1 to 0 while scale starts and ends at 1, so the pulse only
        /// fades and never grows.
        /// </summary>
        private const float NormalAttackEffectAlphaStart = 1f;
        private const float NormalAttackEffectAlphaEnd = 0f;
        private const float NormalAttackEffectScaleStart = 1f;
        private const float NormalAttackEffectScaleEnd = 1f;
        /// <summary>
        /// Both durations are 0.5 seconds. The scale timer's expiry hides the effect, so it
        /// disappears at the moment the fade reaches its end value.
        /// </summary>
        private const float NormalAttackEffectAlphaLimitTime = 0.5f;
        private const float NormalAttackEffectScaleLimitTime = 0.5f;

        /// <summary>
        /// Backing field for Instance. It is assigned at the end of Awake and reset in OnDestroy.
        /// </summary>
        private static UIBattle _instance = null;

        [SerializeField] private RectTransform _interfaces;
        [SerializeField] private RectTransform _uiPvPPlayerRoot;
        [SerializeField] private RectTransform _uiRemotePvPPlayerRoot;
        [SerializeField] private GameObject _timerAndWaveCounter;
        [SerializeField] private UIWaveCounter _waveCounter2;

        [SerializeField] private Text _stageName;

        #region Normal Attack        
        [SerializeField] private Button _normalAttackButton;
        [SerializeField] private Image _normalAttackButtonImage;
        [SerializeField] private Image _normalAttackButtonImageCover;
        #endregion Normal Attack        

        [SerializeField] private GameObject _timer;
        [SerializeField] private GameObject _pvpTimer;
        [SerializeField] private Text _waveCounter;        
        [SerializeField] private Image _extraSkill;
        [SerializeField] private GameObject _extraGaugeEffect;        

        [SerializeField] private RectTransform _extraGaugePeek;
        [SerializeField] private RectTransform _skillControllerCenter;

        [SerializeField] private RectTransform[] _playerControllersPosInTeamBattle;
        [SerializeField] private Image _playerControllerRotationBase;
        [SerializeField] private Image _playerControllerRotationBaseForPvP;
        [SerializeField] private Image _playerControllerRotationBaseForRemotePvP;
        /// <summary>
        /// In PvP, CreatePvPPlayerController replaces these entries with freshly instantiated
        /// prefabs. Any reference taken from the inspector array before Awake no longer points at
        /// the live controllers after it.
        /// </summary>
        [SerializeField] private UIPlayerController[] PlayerControllers;
        /// <summary>
        /// Controllers for the remote side in PvP, filled by CreatePvPPlayerController and driven
        /// by _uiPvPPlayerMan. No mode other than PvP fills them.
        /// </summary>
        [SerializeField] private UIPlayerController[] PvPPlayerControllers;
        [SerializeField] private UISkillController[] SkillControllers;
        private Vector3 _pvpPlayerRotationCenter = new Vector3(470, 211, 0);
        [SerializeField] private GameObject _uiPvPPlayerPrefab;
        [SerializeField] private Transform _grid;

        #region Normal Attack Effect

        [SerializeField] private Image _normalAttackEffect;
        /// <summary>
        /// SpriteState is a struct, so SetNormalAttackButtonClassIcon edits this copy and then
        /// assigns it back to the button.
        /// </summary>
        private SpriteState _normalAttackSprites = new SpriteState();
        private RectTransform _normalAttackEffectTrans = null;
        /// <summary>
        /// These timers produce the alpha and scale of the normal-attack pulse.
        /// UpdateNormalAttackEffect advances both of them every frame.
        /// </summary>
        private Timer2 _normalAttackEffectAlphaTimer = new Timer2();
        private Timer2 _normalAttackEffectScaleTimer = new Timer2();

        #endregion Normal Attack Effect

        #region AttackedEffect

        [SerializeField] private Transform _UIPlayerRoot;
        [SerializeField] private Image _attackedEffect;
        /// <summary>
        /// Multiplier on Time.time in UpdateAttackedEffect. The flashing period is pi divided by
        /// this value, so the default 1 gives about 3.14 seconds per cycle.
        /// </summary>
        [SerializeField] private float _attackedEffectSpeed = 1f;

        #endregion AttackedEffect

        #region Camera View
        [SerializeField] private RectTransform _changeViewButtonRoot;
        [SerializeField] private Text _cameraViewNumber;
        [SerializeField] private Image _cameraViewImage;
        [SerializeField] private Button _cameraViewBtn;
        #endregion Camera View

        #region Tactics
        [SerializeField] private Button _changeTacticsButton;
        #endregion Tactics

        #region TimeScale
        [SerializeField] private Button _gamePlayTimeScaleCheckBtn;
        [SerializeField] private Button _gamePlayTimeScaleTextBtn;
        [SerializeField] private GameObject _gamePlayTimeScaleRoot;
        #endregion TimeScale

        [SerializeField] private GameObject _changeTacticsRoot;
        [SerializeField] private RectTransform _battleModeSwitch;
        [SerializeField] private UIBattleModeSwitch _battleMode;
        [SerializeField] private RectTransform _changeViewButtonPositionInPvP;
        [SerializeField] private RectTransform _battleModeSwitchPositionInPvP;
        [SerializeField] private RectTransform _changeViewButtonPositionInTeamBattle;
        [SerializeField] private RectTransform _battleModeSwitchPositionInTeamBattle;

        #region TutorialRect
        [SerializeField] private RectTransform _tutorialChangeSelectPlayerArrowPosition;
        [SerializeField] private RectTransform _tutorialNormalAttackCirclePosition;
        [SerializeField] private GameObject _tutorialBackground;
        [SerializeField] public GameObject _pauseButton;
        [SerializeField] public GameObject _pauseButtonLockCover;
        #endregion TutorialRect

        [SerializeField] private RectTransform _contributionRankingPosition;
        [SerializeField] private RectTransform _goalListRankingPosition;
        private UITeamBattlePlayTimer _uiTeamBattlePlayTimer;
        [SerializeField] private RectTransform _teamBattlePlayTimerPosition;
        [SerializeField] private RectTransform _enemyKillCounterPosition;
        [SerializeField] private RectTransform _emojiUIPosition;

        #region Team Battle Counter        
        [SerializeField] private GameObject _teamBattleCounterObj;
        [SerializeField] private Image _teamBattleCount;

        [SerializeField] private GameObject _waitingPlayerObj;
        [SerializeField] private Text _waitingOtherUserText;
        #endregion //Team Battle Counter 
        
        public static UIBattle Instance { get { return _instance; } }
        public MiddleBossAppear MiddleBossAppear { get { return _middleBossAppear; } }
        public RectTransform SkillControllerCenter { get { return _skillControllerCenter; } }
        public Transform Grid { get { return _grid; } }

        public RectTransform TutorialChangeSelectPlayerArrowPosition { get { return _tutorialChangeSelectPlayerArrowPosition; } } 
        public RectTransform TutorialNormalAttackCirclePosition { get { return _tutorialNormalAttackCirclePosition; } } 
        public GameObject TutorialBackground { get { return _tutorialBackground; } } 
        /// <summary>
        /// Looks up the RectTransform on every access instead of caching it.
        /// </summary>
        public RectTransform TutorialTacticsPosition { get { return _changeTacticsRoot.GetComponent<RectTransform>(); } }

        public UIPlayTimer PlayTimer = null;
        public UIPvPPlayTimer PvPPlayTimer = null;
        public UIPvPHPGauge PvPHPGauge = null;
        public UITargetHPGauge TargetHPGauge = null;
        public UIFillGauge BossShieldGauge = null;
        public UISkillFace SkillFace = null;
        public UIFixedPad Pad = null;
        public UIFillGauge LimitBreakGauge = null;
        /// <summary>
        /// Public field that is also exposed through the MiddleBossAppear property.
        /// </summary>
        public MiddleBossAppear _middleBossAppear = null;

        public Transform CheckRectChangePlayer = null;
        public Sprite[] PCFaceBorder;
        public Sprite[] PCLeaderFaceBorder;
        public Sprite[] EnemyAttributes;
        public Sprite[] EnemyHPBars;
        public Sprite[] PvPHPBars;
        public GameObject PreSkillRangeObj;

        /// <summary>
        /// Manager for the local player's controllers, used in every mode. _uiPvPPlayerMan handles
        /// the opponent's side and is only initialized and updated in PvP.
        /// </summary>
        private UIPlayerManager _uiPlayerMan = new UIPlayerManager();
        private UIPlayerManager _uiPvPPlayerMan = new UIPlayerManager();
        private UIButtonTarget _uiTarget;

        private UIComboCounter _uiComboCounter;
        /// <summary>
        /// Last count applied by SetComboCount, used to skip repeated values.
        /// </summary>
        private int _previousComboCounter;
        /// <summary>
        /// Once-only guards. InitializeRetreat, InitializeTargetChange and InitializeComboCounter
        /// each set their flag before instantiating, so each widget is built at most once per
        /// component lifetime.
        /// </summary>
        private bool _isRetreatInitial = false;
        private bool _isTargetButtonInitial = false;
        private bool _didComboCounterInitialize = false;
        /// <summary>
        /// When true, Update recomputes the attacked overlay's alpha every frame. It is toggled
        /// separately from the overlay's visibility.
        /// </summary>
        private bool _doesAttackedEffectShow = false;
        private int _rankPoint = 0;
        private int _rank = 0;
        private PausePopup _pausePopup = null;

        #region Normal Attack Action
        /// <summary>
        /// Multicast delegates for the normal attack button. Down fires once on press, pressed
        /// fires from Update on later frames while the button is held, and clicked fires on a
        /// release inside the button. Initialize adds an empty handler to each, so they stay
        /// non-null unless that handler is removed.
        /// </summary>
        private Action _normalAttackDown = null;
        private Action _normalAttackPressed = null;
        private Action _normalAttackClicked = null;
        /// <summary>
        /// _didNormalAttackDown stays true while a press is held and the pointer has not left the
        /// button. _isFirstNormalAttackDown makes Update skip the pressed callback on its first
        /// pass after the press.
        /// </summary>
        private bool _didNormalAttackDown = false;
        private bool _isFirstNormalAttackDown = false;
        #endregion // Normal Attack

        #region Wave Counter
        private bool _didWaveCounterInitialize = false;
        #endregion //Wave Counter

        /// <summary>
        /// Single-slot callbacks. Their Register methods assign rather than add, so a new
        /// registration replaces the previous one.
        /// </summary>
        private Action _changeViewAction = null;
        private Action _changeTactics = null;
        private Action _changeGamePlayTimeScale = null;        

        private UIGoalList _uiGoalList = null;

        #region Team Battle
        /// <summary>
        /// Remaining countdown steps before a team battle. ActiveTeamBattleCounter sets it to 3,
        /// and each StartTeamBattleCount call shows the matching image and then decrements it.
        /// </summary>
        private int _teamBattleCountValue = 0;      
        #endregion //Team Battle

        #region Enemy Kill Ranking
        /// <summary>
        /// Captured once in Initialize. Several methods query Sharing.GetCurrentGamePlayMode() on
        /// each call instead, so the two sources agree only while the mode stays the same for the
        /// whole scene.
        /// </summary>
        private GamePlayMode _playMode;
        /// <summary>
        /// Member count passed to the last ShowInterface call and forwarded to the player managers.
        /// </summary>
        private int _maxPlayerCount;
        /// <summary>
        /// Set through SetGameGoal and read when ShowTeamBattleSideUI first builds the Survival
        /// goal list.
        /// </summary>
        private GameGoal _gameGoal;
        #endregion //Enemy Kill Ranking

        #region Enemy Kill Counter
        private UIEnemyKillCounter _uiEnemyKillCounter;
        #endregion //Enemy Kill Counter

        #region Emoji UI
        private UIEmoji _uiEmoji;
        #endregion //Emoji UI

        private UIStageStart _stageStart;

        /// <summary>
        /// The order matters. Initialize needs the inspector references, and ShowUI(false) then
        /// hides what it set up. Instance is assigned last, so UIBattle.Instance is still null
        /// while Initialize and ShowUI run.
        /// </summary>
        private void Awake()
        {
            // Turning off useGUILayout skips Unity's OnGUI layout pass for this component.
            useGUILayout = false;
            Initialize();
            ShowUI(false);
            _teamBattleCounterObj.SetActive(false);
            _instance = this;
        }

        private void Initialize()
        {
            _playMode = Sharing.GetCurrentGamePlayMode();

            // TeamBattle and InfinityDungeon hide the rotation base, and the other listed modes
            // show it. PvP also builds both controller sets and initializes the remote manager
            // with no skill controllers, no team-battle positions and its final flag set to true.
            switch (_playMode)
            {
                case GamePlayMode.Stage:
                case GamePlayMode.Tutorial:
                    {
                        ShowPlayerControllerRotationBase();
                    } break;
                case GamePlayMode.TeamBattle:
                    {
                        HidePlayerControllerRotationBase();
                    } break;
                case GamePlayMode.PvP:
                    {
                        ShowPlayerControllerRotationBase();
                        // Must run before _uiPlayerMan.Initialize below. It overwrites the entries
                        // of PlayerControllers with new instances, and the local manager must
                        // receive those instances.
                        CreatePvPPlayerController();

                        _uiPvPPlayerMan.Initialize(this, PvPPlayerControllers, null, null, _playMode, true);
                    } break;
                case GamePlayMode.Raid:
                    {
                        ShowPlayerControllerRotationBase();
                    } break;
                case GamePlayMode.DailyDungeon:
                    {
                        ShowPlayerControllerRotationBase();
                    } break;
                case GamePlayMode.InfinityDungeon:
                    {
                        HidePlayerControllerRotationBase();
                    } break;
            }

            // Only a Survival team battle creates a timer here. All other cases leave
            // _uiTeamBattlePlayTimer null.
            InitializePlayTimer();

            _uiPlayerMan.Initialize(this, PlayerControllers, SkillControllers, _playerControllersPosInTeamBattle, _playMode, false);

            // Registers empty defaults so the three multicast delegates start out non-null.
            RegisterNormalAttackPressedAction(DefaultNormalAttackPressed);
            RegisterNormalAttackDownAction(DefaultNormalAttackDown);
            RegisterNormalAttackClickedAction(DefaultNormalAttackClicked);

            // Caches the effect's RectTransform for the per-frame scale update. The effect starts
            // hidden until ShowNormalAttackButtonEffect runs.
            _normalAttackEffectTrans = _normalAttackEffect.GetComponent<RectTransform>();
            _normalAttackEffect.gameObject.SetActive(false);

            HideAttacekedEffect();

            // Creates the stage start banner now, so ShowStageStart, HideStageStart and
            // StartStageStartFade already have a target.
            CreateStageStartInfo();
        }

        /// <summary>
        /// Replaces any scene object named PlayerSelector with a new one under this UI's parent,
        /// then hands its PlayerSelector component to BattleManager.
        /// </summary>
        public void CreatePlayerSelector()
        {
            GameObject retval = GameObject.Find("PlayerSelector");
            if(retval != null)
            {
                // Object.Destroy is deferred to the end of the frame, so the old selector still
                // exists alongside the new one for the rest of this frame. GameObject.Find returns
                // only the first match.
                UnityEngine.Object.Destroy(retval);
            }

            GameObject resource = AppHelper.LoadResource(Bundles.Ingame, "PlayerSelector") as GameObject;
            GameObject battleScene = (GetComponent<Transform>().parent.gameObject);
            GameObject obj = AppHelper.AddChild(battleScene, resource);
            BattleManager.Instance.SetPlayerSelector(obj.GetComponent<PlayerSelector>());
        }

        /// <summary>
        /// Prepares the team battle countdown. It resets the count to three steps, shows the
        /// waiting-for-players message from the string table and keeps the count image hidden until
        /// StartTeamBattleCount is called.
        /// </summary>
        public void ActiveTeamBattleCounter()
        {
            Debug.Log("?");

            _teamBattleCountValue = 3;

            _waitingOtherUserText.text = Tables.Instance.GetString(130002);
            _teamBattleCounterObj.SetActive(true);
            _teamBattleCount.gameObject.SetActive(false);

            _waitingPlayerObj.SetActive(true);
        }

        /// <summary>
        /// Shows one countdown step and chains itself through iTween until the last step. Starting
        /// from 3, it shows uibattle_count_3 and schedules itself, leaving 2. Next it shows _2 and
        /// schedules itself, leaving 1. Then it shows _1 and schedules EndTeamBattleCount, leaving
        /// 0. Each image shrinks from five times size to normal over one second.
        /// </summary>
        public void StartTeamBattleCount()
        {
            Debug.Log("??");
            _waitingPlayerObj.SetActive(false);

            _teamBattleCount.gameObject.SetActive(true);

            _teamBattleCount.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_count_" + _teamBattleCountValue.ToString());
            _teamBattleCount.gameObject.transform.localScale = new Vector3(5, 5, 1);

            Hashtable param = new Hashtable();
            param.Add("scale", new Vector3(1, 1, 1));
            param.Add("islocal", true);
            param.Add("time", 1.0f);
            // iTween finds the onComplete method by name on this GameObject, so renaming
            // StartTeamBattleCount or EndTeamBattleCount breaks the chain without any compile
            // error.
            param.Add("onCompleteTarget", gameObject);

            // The check happens before the decrement below, so a value of 1 means the image now
            // being shown is the last one.
            if(_teamBattleCountValue == 1)
            {
                param.Add("onComplete", "EndTeamBattleCount");
            }
            else
            {
                param.Add("onComplete", "StartTeamBattleCount");
            }

            param.Add("easetype", iTween.EaseType.easeOutExpo);

            _teamBattleCountValue--;

            iTween.ScaleTo(_teamBattleCount.gameObject, param);
        }

        /// <summary>
        /// Called by iTween after the last countdown step. It hides the countdown and lets
        /// BattleManager start the battle.
        /// </summary>
        public void EndTeamBattleCount()
        {
            _teamBattleCounterObj.SetActive(false);
            BattleManager.Instance.StartBattleInternal();
        }

        /// <summary>
        /// Same replace-by-name pattern as CreatePlayerSelector, but the banner is added with
        /// AddUIChild under the RectTransform parent, and its component is kept in _stageStart.
        /// </summary>
        private void CreateStageStartInfo()
        {
            GameObject retval = GameObject.Find("StageStart");
            if (retval != null)
            {
                UnityEngine.Object.Destroy(retval);
            }

            GameObject resource = AppHelper.LoadResource(Bundles.Ingame, "StageStart") as GameObject;
            GameObject battleScene = (GetComponent<RectTransform>().parent.gameObject);
            GameObject obj = AppHelper.AddUIChild(battleScene, resource);
            _stageStart = obj.GetComponent<UIStageStart>();
        }

        /// <summary>
        /// Stage, DailyDungeon and InfinityDungeon get the light effect, while TeamBattle, PvP and
        /// Raid do not. Tutorial leaves the banner's light setting unchanged, and Activate runs in
        /// every case.
        /// </summary>
        public void ShowStageStart()
        {
            switch(_playMode)
            {
                case GamePlayMode.Stage:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                    {   
                        _stageStart.EnableLightEffect();
                    } break;
                case GamePlayMode.TeamBattle:
                case GamePlayMode.PvP:
                case GamePlayMode.Raid:
                    {                                                
                        _stageStart.DisableLightEffect();
                    } break;
            }

            _stageStart.Activate();
        }

        public void HideStageStart()
        {
            _stageStart.Hide();
        }

        public void StartStageStartFade()
        {
            _stageStart.StartFade();
        }

        /// <summary>
        /// Hides the inspector-assigned local controllers and builds prefab copies for both sides.
        /// It creates one copy per PlayerControllers slot under _uiPvPPlayerRoot and one per
        /// PvPPlayerControllers slot under _uiRemotePvPPlayerRoot. The array lengths set by the
        /// inspector never change.
        /// </summary>
        private void CreatePvPPlayerController()
        {
            for (int i = 0; i < PlayerControllers.Length; ++i)
            {
                PlayerControllers[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < PlayerControllers.Length; ++i)
            {
                GameObject pvpPlayerObj = AppHelper.AddUIChild(_uiPvPPlayerRoot.gameObject, _uiPvPPlayerPrefab);
                // Appends a one-based index, so slot 0 gets 1. Remote copies also get a Remote
                // prefix, which tells the two sets apart in the hierarchy.
                pvpPlayerObj.name += (i + 1).ToString();
                PlayerControllers[i] = pvpPlayerObj.GetComponent<UIPlayerController>();
                PlayerControllers[i].gameObject.SetActive(true);
            }

            for (int i = 0; i < PvPPlayerControllers.Length; ++i)
            {
                GameObject pvpPlayerObj = AppHelper.AddUIChild(_uiRemotePvPPlayerRoot.gameObject, _uiPvPPlayerPrefab);
                pvpPlayerObj.name = "Remote" + pvpPlayerObj.name + (i + 1).ToString();
                PvPPlayerControllers[i] = pvpPlayerObj.GetComponent<UIPlayerController>();
                PvPPlayerControllers[i].gameObject.SetActive(true);
            }
        }              

        /// <summary>
        /// Builds the Survival team battle timer under _teamBattlePlayTimerPosition. Boss team
        /// battles and all other modes create nothing here.
        /// </summary>
        private void InitializePlayTimer()
        {
            switch(_playMode)
            {
                case GamePlayMode.TeamBattle:
                    {
                        switch((BattleMode)StageHelper.GetTeamBattleMode())
                        {
                            case BattleMode.Boss:
                                break;
                            case BattleMode.Survival:
                                {
                                    GameObject battleBossScorePrefab = AppHelper.LoadResource(Bundles.Battle, "TeamBattleSurviorPlayTimer") as GameObject;
                                    GameObject obj = AppHelper.AddUIChild(_teamBattlePlayTimerPosition.gameObject, battleBossScorePrefab);                                    
                                    _uiTeamBattlePlayTimer = obj.GetComponent<UITeamBattlePlayTimer>();
                                } break;
                        }
                    } break;
            }
        }

        /// <summary>
        /// Awake calls this with false. That stores a member count of 0 and hides the interface,
        /// the timer and wave counter, and both boss gauges.
        /// </summary>
        private void ShowUI(bool enabled)
        {
            ShowInterface(enabled, 0);
            ShowTimerAndWaveCounter(enabled);
            ShowBossUI(enabled, enabled);
        }

        /// <summary>
        /// Show and Hide toggle the whole HUD object. Deactivating it also stops coroutines started
        /// on this component, including GoBack.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// PvP uses a pair of rotation bases, one per side. Every other mode uses the single shared
        /// base.
        /// </summary>
        private void ShowPlayerControllerRotationBase()
        {
            switch (_playMode)
            {
                case GamePlayMode.PvP:
                    {
                        _playerControllerRotationBaseForPvP.gameObject.SetActive(true);
                        _playerControllerRotationBaseForRemotePvP.gameObject.SetActive(true);
                    } break;
                default:
                    {
                        _playerControllerRotationBase.gameObject.SetActive(true);
                    } break;
            }            
        }

        private void HidePlayerControllerRotationBase()
        {
            switch (_playMode)
            {
                case GamePlayMode.PvP:
                    {
                        _playerControllerRotationBaseForPvP.gameObject.SetActive(false);
                        _playerControllerRotationBaseForRemotePvP.gameObject.SetActive(false);
                    } break;
                default:
                    {
                        _playerControllerRotationBase.gameObject.SetActive(false);
                    } break;
            }
        }

        private void Start()
        {
            // Start runs after every Awake, so PvPHPBars is filled only from the first frame on.
            LoadSprite();            
        }        

        /// <summary>
        /// Each frame handles, in order: the pause key, the controller managers, the held normal
        /// attack, the extra gauge marker, the normal attack pulse, and then the attacked overlay
        /// when it is enabled.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if(PauseCheck())
                {
                    // Escape toggles the pause. It opens the popup when none exists or it is
                    // hidden, and otherwise acts like the popup's continue button.
                    if (_pausePopup == null || !_pausePopup.gameObject.activeSelf)
                    {
                        PauseButtonClicked();
                    }
                    else
                    {
                        _pausePopup.ContinueBtnClicked();
                    }
                }                
            }
            
            _uiPlayerMan.UpdateUIPlayerAndUISkillController();

            if (_playMode == GamePlayMode.PvP)
            {
                _uiPvPPlayerMan.UpdateUIPlayerAndUISkillController();
            }

            // While the button is held, moving the pointer off its circle cancels the hold, so the
            // later release does not count as a click. The pressed callback still fires for the
            // frame in which the pointer left.
            if (_didNormalAttackDown)
            {
                Vector2 mousePos = Input.mousePosition;
                if (!IsPointInNormalAttackButton(mousePos))
                {
                    _didNormalAttackDown = false;
                }

                if (_isFirstNormalAttackDown)
                {
                    _isFirstNormalAttackDown = false;
                }
                else if (_normalAttackPressed != null)
                {
                    _normalAttackPressed();
                }
            }

            UpdateExtraGaugePeek();
            UpdateNormalAttackEffect();

            if(_doesAttackedEffectShow)
            {
                UpdateAttackedEffect();
            }
        }

        /// <summary>
        /// Runs every frame even while the effect is hidden. It writes the timers' current values
        /// into the image alpha and into a uniform x and y scale.
        /// </summary>
        private void UpdateNormalAttackEffect()
        {
            _normalAttackEffectAlphaTimer.Update();
            _normalAttackEffectScaleTimer.Update();

            Color tempColor = _normalAttackEffect.color;
            tempColor.a = _normalAttackEffectAlphaTimer.CurrentValue;
            _normalAttackEffect.color = tempColor;


            float currentValue = _normalAttackEffectScaleTimer.CurrentValue;
            _normalAttackEffectTrans.localScale = new Vector3(currentValue, currentValue, 1);
        }

        /// <summary>
        /// Places and rotates the marker at the tip of the extra skill fill. The angle in radians
        /// is 3.909363 minus pi times the fill ratio, so a full gauge sweeps half a circle of
        /// radius 100 around PositionOffset. For ratio 0.25 the angle is about 3.1240, cos is about
        /// -0.9998 and sin about 0.0176, which gives an anchored position near (426.0, -254.2) and
        /// a rotation of 138 - 45 = 93 degrees.
        /// </summary>
        public void UpdateExtraGaugePeek()
        {
            float ratio = _extraSkill.fillAmount;

            float peekRadian = 3.909363f - Mathf.PI * ratio;
            Vector2 peekCircumference = new Vector2(Mathf.Cos(peekRadian), Mathf.Sin(peekRadian));
            peekCircumference *= ExtraGaugeRadius;
            peekCircumference += PositionOffset;
            
            _extraGaugePeek.anchoredPosition = peekCircumference;
            _extraGaugePeek.localRotation = Quaternion.Euler(0, 0, ExtraGaugePeekAngleOffset - 180 * ratio);

            // The marker is hidden when the gauge is empty or full, with Mathf.Approximately
            // absorbing float rounding. Any value in between shows it.
            if (Mathf.Approximately(ratio, 1f) || Mathf.Approximately(ratio, 0f))
            {
                HideExtraGaugePeek();
            }
            else
            {
                ShowExtraGaugePeek();
            }
        }

        public void ShowExtraGaugePeek()
        {
            _extraGaugePeek.gameObject.SetActive(true);
        }

        public void HideExtraGaugePeek()
        {
            _extraGaugePeek.gameObject.SetActive(false);
        }

        /// <summary>
        /// The flicker and shake helpers send the index to the opponent's manager when isPvPEnemy
        /// is true and to the local manager otherwise. The opponent's manager is only initialized
        /// in PvP.
        /// </summary>
        public void StartPlayerControllerFlicker(int index, bool isPvPEnemy)
        {
            if (isPvPEnemy)
            {
                _uiPvPPlayerMan.StartPlayerControllerFlicker(index);
            }
            else
            {
                _uiPlayerMan.StartPlayerControllerFlicker(index);
            }            
        }

        public void StartPlayerControllerShake(int index, bool isPvPEnemy)
        {
            if (isPvPEnemy)
            {
                _uiPvPPlayerMan.StartPlayerControllerShake(index);
            }
            else
            {
                _uiPlayerMan.StartPlayerControllerShake(index);
            }                      
        }

        public void ShowFlikerEffect(int index, bool isPvPEnemy)
        {
            if (isPvPEnemy)
            {
                _uiPvPPlayerMan.ShowFlickerEffect(index);
            }
            else
            {
                _uiPlayerMan.ShowFlickerEffect(index);
            }
        }

        public void HideFlikerEffect(int index, bool isPvPEnemy)
        {
            if (isPvPEnemy)
            {
                _uiPvPPlayerMan.HideFlickerEffect(index);
            }
            else
            {
                _uiPlayerMan.HideFlickerEffect(index);
            }
        }

        #region AttackedEffect
        /// <summary>
        /// These flags only control whether Update animates the overlay. ShowAttacekedEffect and
        /// HideAttacekedEffect control whether it is visible at all.
        /// </summary>
        public void EnableAttackedEffectShow()
        {
            _doesAttackedEffectShow = true;
        }

        public void DisableAttackedEffectShow()
        {
            _doesAttackedEffectShow = false;
        }

        public void ShowAttacekedEffect()
        {
            _attackedEffect.gameObject.SetActive(true);
        }

        public void HideAttacekedEffect()
        {
            _attackedEffect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Alpha is the absolute sine of scaled time, so it swings between 0 and 1. With speed 1 it
        /// is about 0 at 0 s, 1 at 1.571 s and back to 0 at 3.142 s.
        /// </summary>
        public void UpdateAttackedEffect()
        {
            Color color = _attackedEffect.color;
            color.a = Mathf.Abs(Mathf.Sin(Time.time * _attackedEffectSpeed));
            _attackedEffect.color = color;
        }
        #endregion AttackedEffect
        /// <summary>
        /// Replaces any inspector-assigned PvPHPBars with three sprites loaded by name: the
        /// character gauge, the enemy gauge and the frame, in that order.
        /// </summary>
        private void LoadSprite()
        {
            PvPHPBars = new Sprite[3];
            string[] hpBarFileNames1 = new string[] { "ingame_gauge_hp_character", "ingame_gauge_hp_enemy", "ingame_frame_hp" };
            string hpBarFileNames2 = Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.PvP;
            for (int i = 0; i < 3; ++i)
            {
                PvPHPBars[i] = AssetBundleLoader.Instance.LoadSprite(hpBarFileNames1[i]);
                if (hpBarFileNames1[i] == null)
                {
                    AppHelper.Quit(string.Format("invalid a pvp hp bar: {0}", i));
                    return;
                }
            }
        }

        /// <summary>
        /// Clearing _instance lets callers detect through a null Instance that the HUD is gone.
        /// </summary>
        private void OnDestroy()
        {            
            _instance = null;
            _isTargetButtonInitial = false;
            _uiPlayerMan = null;
            _uiPvPPlayerMan = null;
        }

        /// <summary>
        /// Main show and hide entry point. With bShown false it hides the pad, the target HP gauge
        /// and the tactics, camera view and battle mode controls. With true it builds one-time
        /// widgets, shows the controller managers and then picks the controls the current mode
        /// allows. memberCount is stored in both cases.
        /// </summary>
        public void ShowInterface(bool bShown, int memberCount, int totalWaveCount = 0)
        {
            _maxPlayerCount = memberCount;

            // The wave counter is initialized once, and only by a show call that passes a nonzero
            // totalWaveCount. The default of 0 skips it.
            if (bShown && !_didWaveCounterInitialize && totalWaveCount != 0)
            {
                _waveCounter2.Init(totalWaveCount);
                _didWaveCounterInitialize = true;
            }
            HideSkillFace();

            _interfaces.gameObject.SetActive(bShown);
            // The target change widget is created once, outside PvP, Raid and PvP AI battles, and
            // is left inactive here.
            if (bShown && CanShowTargetChangeButton())
            {
                AdjustPadAlpha();
                InitializeTargetChange();
                _uiTarget.gameObject.SetActive(false);
            }

            if (bShown)
            {
                InitializeComboCounter();

                _uiPlayerMan.ShowUIPlayerAndUISkillController(_maxPlayerCount);
                // Layout pass keyed on the mode cached in Awake. The block further down switches
                // on the mode again through Sharing and decides which controls are shown and
                // enabled.
                switch (_playMode)
                {
                    case GamePlayMode.Tutorial:
                    {
                        ShowPauseButton();
                        SetPauseEnabel(false);
                    }
                    break;
                    case GamePlayMode.PvP:
                    {
                        _uiPvPPlayerMan.ShowUIPlayerAndUISkillController(_maxPlayerCount);
                        PlaceChangeViewButtonInPvP();
                        PlaceBattleModeSwitchInPvP();
                        HidePauseButton();
                    }
                    break;
                    case GamePlayMode.TeamBattle:
                    {
                        PlaceChangeViewButtonInTeamBattle();
                        PlaceBattleModeSwitchInTeamBattle();
                        HidePauseButton();
                        // The team battle side panels depend on the battle mode. Boss builds the
                        // contribution ranking and the kill counter, and Survival builds the goal
                        // list from _gameGoal, so SetGameGoal must be called before the first show
                        // in Survival.
                        ShowTeamBattleSideUI();
                        ShowTeamBattleEmojiUI();
                        HideWaveClearCounter2();
                        HidePlayTimer();

                        switch((BattleMode)StageHelper.GetTeamBattleMode())
                        {
                            case BattleMode.Boss:
                                break;
                            case BattleMode.Survival:
                                ShowTeamBattlePlayTimer();
                                break;
                        }
                    }
                    break;
                    default:
                    break;
                }

                // Runs after the local manager is shown, so the icon matches the type of the
                // player selected at that point.
                SetNormalAttackButtonClassIcon(_uiPlayerMan.GetSelectedPlayerType());
            }

            if (bShown)
            {
                // Raid hides the pad, shows the target HP gauge and shows the camera view button
                // in a locked state. The tactics button ends up hidden and so does the time scale
                // toggle. The camera lock must follow ShowChangeViewButton because that call
                // unlocks the button.
                if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.Raid)
                {
                    Pad.Show(false);
                    ShowTargetHPGauge(true);
                    ShowChangeTacticsButton();
                    ShowChangeViewButton();
                    ShowBattleModeSwitch();
                    HideChangeTacticsButton();
                    SetCameraViewButtonEnabel(false);
                    HideChangeGamePlayTimeScale();
                }
                else if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP)
                {
                    // PvP hides the pad and locks tactics, battle mode and the normal attack. It
                    // enables the camera view, shows the time scale toggle and disables every
                    // local skill button. SetBattleModeEnable(false) comes after
                    // ShowBattleModeSwitch because showing re-enables the switch.
                    Pad.Show(false);
                    ShowChangeTacticsButton();
                    ShowChangeViewButton();
                    ShowBattleModeSwitch();
                    SetTacticsButtonEnabel(false);
                    SetCameraViewButtonEnabel(true);
                    SetBattleModeEnable(false);
                    SetNormalAttackButtonEnable(false);
                    ShowChangeGamePlayTimeScale();

                    for (int i = 0; i < PlayerControllers.Length; ++i)
                    {
                        PlayerControllers[i].SetSkillButtonEnable(false);
                    }
                }
                else if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
                {
                    Pad.Show(true);
                    ShowChangeViewButton();
                    ShowBattleModeSwitch();
                    HideChangeGamePlayTimeScale();
                }
                else if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial)
                {
                    // Tutorial shows the pad and controls. While a tutorial sequence is playing,
                    // it also locks tactics and every local extra skill button and covers them.
                    Pad.Show(true);
                    ShowChangeTacticsButton();
                    ShowChangeViewButton();
                    ShowBattleModeSwitch();
                    HideChangeGamePlayTimeScale();

                    //튜토튜얼 재생 중이면 비활성화
                    if (BattleManager.Instance.TutorialController.IsTutorialPlaying)
                    {
                        SetTacticsButtonEnabel(false);

                        for (int i = 0; i < PlayerControllers.Length; ++i)
                        {
                            PlayerControllers[i].SetExtraSkillButtonEnable(false);
                            PlayerControllers[i].ShowExtraSkillLockCover();
                        }
                    }
                }
                else if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.InfinityDungeon)
                {
                    // InfinityDungeon never shows the tactics button, and the target HP gauge
                    // appears only on middle boss stages.
                    Pad.Show(true);

                    if(Sharing.IsMiddleBossStage)
                    {
                        ShowTargetHPGauge(true);
                    }

                    ShowChangeViewButton();
                    ShowBattleModeSwitch();
                    HideChangeGamePlayTimeScale();
                }
                else
                {
                    // The remaining modes, such as Stage and DailyDungeon, show the pad and the
                    // tactics, camera and battle mode controls, plus the target HP gauge on middle
                    // boss stages.
                    Pad.Show(true);

                    if (Sharing.IsMiddleBossStage)
                    {
                        ShowTargetHPGauge(true);
                    }

                    ShowChangeTacticsButton();
                    ShowChangeViewButton();
                    ShowBattleModeSwitch();
                    HideChangeGamePlayTimeScale();
                }
            }
            else
            {
                Pad.Show(false);
                ShowTargetHPGauge(false);
                HideChangeTacticsButton();
                HideChangeViewButton();
                HideBattleModeSwitch();
            }
        }

        /// <summary>
        /// Sets the alpha of every Image on the pad and its active descendants to the stored
        /// JoystickAlpha value divided by 20, so 10 gives 0.5 and 20 gives 1. Without the key the
        /// alpha is 1. GetComponentsInChildren includes the pad's own transform and skips inactive
        /// objects.
        /// </summary>
        public void AdjustPadAlpha()
        {
            Transform[] children = Pad.gameObject.GetComponentsInChildren<Transform>();
            foreach (Transform child in children)
            {
                Image childImage = child.GetComponent<Image>();
                if (null != childImage)
                {
                    Color childColor = childImage.color;
                    childColor.a = PlayerPrefs.HasKey("JoystickAlpha") ? (float)PlayerPrefs.GetInt("JoystickAlpha") / 20.0f : 1;
                    childImage.color = childColor;
                }
            }
        }

        private void ShowTeamBattleSideUI()
        {
            switch(StageHelper.GetTeamBattleMode())
            {
                case (int)BattleMode.Boss:
                    {
                        InitializeContributionRanking();
                        InitializeEnemyKillCounter();
                    }
                    break;
                case (int)BattleMode.Survival:
                    {
                        InitializeGoalList(_gameGoal);
                    }
                    break;
            }
        }

        private void ShowTeamBattleEmojiUI()
        {
            InitializeEmojiUI();
        }        

        public void ShowSkillFace(Sprite face1, Sprite face2)
        {
            Debug.Log("Show Skill Face");
            SkillFace.gameObject.SetActive(true);
            SkillFace.SetActive(face1, face2);
        }

        /// <summary>
        /// ShowInterface calls this on every show and every hide, so a skill face never stays up
        /// across an interface toggle.
        /// </summary>
        public void HideSkillFace()
        {
            SkillFace.gameObject.SetActive(false);
        }

        public void ShowTimerAndWaveCounter(bool bShown)
        {
            _timerAndWaveCounter.SetActive(bShown);
        }

        public void ShowPauseButton()
        {
            _pauseButton.SetActive(true);
        }

        public void HidePauseButton()
        {
            _pauseButton.SetActive(false);
        }

        /// <summary>
        /// Locking greys out the pause button and shows its cover. PauseCheck only looks at whether
        /// the button is active, so outside Tutorial mode Escape can still open the popup while the
        /// button is visible but locked.
        /// </summary>
        public void SetPauseEnabel(bool enable)
        {
            _pauseButton.GetComponent<Button>().interactable = enable;
            _pauseButtonLockCover.SetActive(!enable);
        }

        /// <summary>
        /// Forces the shared timer container on and the normal timer off, then shows or hides only
        /// the PvP timer.
        /// </summary>
        public void ShowPvPTimer(bool isShown)
        {
            _timerAndWaveCounter.SetActive(true);
            _timer.SetActive(false);
            _pvpTimer.SetActive(isShown);
        }

        /// <summary>
        /// Shield gauge visibility is set independently of the HP gauge. Awake's ShowUI(false)
        /// hides both.
        /// </summary>
        public void ShowBossUI(bool bHP, bool bShield)
        {
            ShowTargetHPGauge(bHP);
            BossShieldGauge.gameObject.SetActive(bShield);
        }

        public void ShowTargetHPGauge(bool isShow)
        {
            TargetHPGauge.gameObject.SetActive(isShow);       
        }

        public bool IsTargetHPGaugeActive()
        {
            return TargetHPGauge.gameObject.activeSelf;            
        }

        /// <summary>
        /// Converts a one-based wave number into the counter's zero-based point index, so wave 3
        /// lights point 2.
        /// </summary>
        public void ShowWaveClearCounter(int currentWaveIndex)
        {
            int waveIndex = currentWaveIndex - 1;            
            _waveCounter2.ShowWavePoint(waveIndex);
        }

        public void HideWaveClearCounter2()
        {
            _waveCounter2.HideWaveCount();
        }

        public void SetStageName(string stageName)
        {
            _stageName.text = stageName;
        }        

        public void ChangeTargetForTargetHPGauge(SkillUser target)
        {
            TargetHPGauge.ChangeTarget(target);
        }

        public void AddStatusChangerToTarget(StatusChangerType type, float leftTime, bool isPersistent)
        {
            TargetHPGauge.StatusChangers.Add(type, leftTime, isPersistent);
        }

        public void RemoveStatusChangerToTarget(StatusChangerType type)
        {
            TargetHPGauge.StatusChangers.Remove(type);
        }

        public void SetTargetHPGaugeRatio(float ratio, bool IsImmediateRatio = false)
        {
            if (IsImmediateRatio)
            {
                TargetHPGauge.Gauge.ImmediateRatio = ratio;
            }
            else
            {
                TargetHPGauge.Gauge.Ratio = ratio;
            }
        }        

        /// <summary>
        /// Creates the pause popup lazily as a child of this HUD on the first request and reuses it
        /// afterwards. In both cases Activate shows it.
        /// </summary>
        public void PauseButtonClicked()
        {
            if (_pausePopup == null)
            {
                GameObject pausePopupResource = AppHelper.LoadResource(Bundles.Popup, "PausePopup") as GameObject;
                GameObject pausePopupSource = AppHelper.AddChild(this.gameObject, pausePopupResource);

                _pausePopup = pausePopupSource.GetComponent<PausePopup>();
                _pausePopup.Activate();
            }
            else
            {
                _pausePopup.Activate();
            }
        }

        #region Retreat        
        /// <summary>
        /// Every listed mode records a loss in Sharing.SceneParameter before leaving.
        /// InfinityDungeon hands the exit to BattleManager, and all other listed modes fade back to
        /// the lobby.
        /// </summary>
        public void ExitInGame()
        {
            switch(Sharing.GetCurrentGamePlayMode())
            {
                case GamePlayMode.TeamBattle:                    
                    {
                        Sharing.SceneParameter = (int)ResultType.Loose;
                        GoBackToLobby();
                    }
                    break;
                case GamePlayMode.PvP:                    
                    {
                        Sharing.SceneParameter = (int)ResultType.Loose;
                        GoBackToLobby();
                    }
                    break;
                case GamePlayMode.Stage:
                case GamePlayMode.Raid:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.Tutorial:
                    {
                        Sharing.SceneParameter = (int)ResultType.Loose;
                        GoBackToLobby();
                    }
                    break;
                case GamePlayMode.InfinityDungeon:
                    {
                        Sharing.SceneParameter = (int)ResultType.Loose;
                        BattleManager.Instance.ExitInfinityDungeon();
                    }
                    break;
            }           
        }

        public void GoBackToLobby()
        {
            StartCoroutine(GoBack());
        }

        /// <summary>
        /// Waits until the fade-out has finished, polling once per frame, before it releases every
        /// loaded asset bundle and loads the lobby. The screen is therefore already faded when the
        /// level switch begins.
        /// </summary>
        IEnumerator GoBack()
        {
           UIFadeInOut.Instance.FadeOut(0.3f);  

            
            while (UIFadeInOut.Instance.IsFadeOut == false)
            {
                yield return null;
            }
            AssetBundleLoader.Instance.ReleaseAll();
            AssetBundleLoader.Instance.LoadLevel("lobby");
        }

        #endregion // Retreat

        /// <summary>
        /// Builds the combo counter once. It is instantiated without a parent and then attached to
        /// _interfaces at the middle-centre anchor by its own Initialize.
        /// </summary>
        public void InitializeComboCounter()
        {
            if (!_didComboCounterInitialize)
            {
                _didComboCounterInitialize = true;
                GameObject comboCounterObject = (GameObject)Instantiate(AppHelper.LoadResource(Bundles.Battle, "ComboCounter"));
                comboCounterObject.SetActive(true);
                _uiComboCounter = comboCounterObject.GetComponent<UIComboCounter>();
                _uiComboCounter.Initialize(_interfaces, (int)ANCHOR.MID_CENTER);
            }
        }

        /// <summary>
        /// Calls are ignored until the counter exists, and when the count repeats. A count of 0
        /// hides the counter and any other value shows it. Because _previousComboCounter starts at
        /// 0, a first call with 0 changes nothing.
        /// </summary>
        public void SetComboCount(int count)
        {
            if (null != _uiComboCounter &&
                _previousComboCounter != count)
            {
                _previousComboCounter = count;

                if (count == 0)
                {
                    _uiComboCounter.Hide();
                }
                else
                {
                    _uiComboCounter.Show();
                    _uiComboCounter.SetComboCounter(count);
                }
            }
        }        

        #region Emoji UI 
        /// <summary>
        /// Built once under _emojiUIPosition, then shifted to x = -400 in local space while keeping
        /// the prefab's y and z.
        /// </summary>
        private void InitializeEmojiUI()
        {
            if(_uiEmoji != null)
            {
                return;
            }

            GameObject uiEmoji = AppHelper.LoadResource(Bundles.Battle, "EmojiUI") as GameObject;            
            GameObject emojiUILocation = AppHelper.AddUIChild(_emojiUIPosition.gameObject, uiEmoji);
            _uiEmoji = emojiUILocation.GetComponent<UIEmoji>();

            Vector3 position = _uiEmoji.transform.localPosition;
            position.x = -400.0f;
            _uiEmoji.transform.localPosition = position;
        }
        #endregion // Emoji UI

        #region Enemy Kill Counter
        /// <summary>
        /// Built once, and only for Boss team battles through ShowTeamBattleSideUI.
        /// SetEnemyKillCount ignores calls until then.
        /// </summary>
        private void InitializeEnemyKillCounter()
        {
            if (_uiEnemyKillCounter != null)
            {
                return;
            }


            GameObject uiEnemyKillCounter = AppHelper.LoadResource(Bundles.Battle, "EnemyKillCounter") as GameObject;            
            GameObject enemyKillCounterLocation = AppHelper.AddUIChild(_enemyKillCounterPosition.gameObject, uiEnemyKillCounter);
            _uiEnemyKillCounter = enemyKillCounterLocation.GetComponent<UIEnemyKillCounter>();
        }
        #endregion // Enemy Kill Counter

        /// <summary>
        /// Skips the build when the anchor already has exactly one child, which is the state after
        /// a first call on an empty anchor. The new ranking is initialized right after it is added.
        /// </summary>
        private void InitializeContributionRanking()
        {
            if (_contributionRankingPosition.transform.childCount == 1)
            {
                return;
            }

                    
            GameObject uiContributionRanking = AppHelper.LoadResource(Bundles.Battle, "ContributionRanking") as GameObject;            
            GameObject contributionRankingLocation = AppHelper.AddUIChild(_contributionRankingPosition.gameObject, uiContributionRanking);

            UIContributionRanking contributionRankingComponent = contributionRankingLocation.GetComponent<UIContributionRanking>();
            contributionRankingComponent.Initailize();            
        }

        /// <summary>
        /// Uses the same single-child guard. The list is kept in _uiGoalList so ChangeGoalState can
        /// forward result updates, and those updates are dropped while the list does not exist.
        /// </summary>
        private void InitializeGoalList(GameGoal gameGoal)
        {
            if (_goalListRankingPosition.transform.childCount == 1)
            {
                return;
            }
            
            GameObject uiGoalList = AppHelper.LoadResource(Bundles.Battle, "GoalList") as GameObject;            
            GameObject contributionRankingLocation = AppHelper.AddUIChild(_goalListRankingPosition.gameObject, uiGoalList);
            _uiGoalList = contributionRankingLocation.GetComponent<UIGoalList>();
            _uiGoalList.Initialize(gameGoal);
        }    

        public void ChangeGoalState(int index, bool result)
        {
            if(null == _uiGoalList)
            {
                return ;
            }

            _uiGoalList.ChagneGoalState(index, result);            
        }

        /// <summary>
        /// Builds the retreat widget once under _interfaces at anchored (-550, -230). The scale is
        /// reset after SetParent because reparenting keeps the world transform, which would
        /// otherwise change the local scale.
        /// </summary>
        public void InitializeRetreat()
        {
            if (!_isRetreatInitial)
            {
                _isRetreatInitial = true;
                GameObject retreatObject =
                    (GameObject)Instantiate(AppHelper.LoadResource(Bundles.LobbyRaid, "Retreat"));
                RectTransform retreatRectTransform = retreatObject.GetComponent<RectTransform>();
                retreatRectTransform.SetParent(_interfaces);
                retreatRectTransform.anchoredPosition = new Vector2(-550, -230);
                retreatRectTransform.localScale = Vector3.one;
            }
        }

        #region Change Target
        /// <summary>
        /// True only outside PvP, Raid and PvP AI battles.
        /// </summary>
        private bool CanShowTargetChangeButton()
        {
            return !Sharing.IsPvPMode && !Sharing.IsRaidBattle && !Sharing.IsPvPAIMode;
        }

        /// <summary>
        /// Same once-only pattern as InitializeRetreat, placed at (363, -279). _uiTarget stays null
        /// until this runs, and BlockTargetButton needs it.
        /// </summary>
        public void InitializeTargetChange()
        {
            if (!_isTargetButtonInitial)
            {
                _isTargetButtonInitial = true;
                GameObject targetButtonObject = (GameObject)Instantiate(AppHelper.LoadResource(Bundles.Battle, "TargetChange"));
                RectTransform targetButtonRectTransform = targetButtonObject.GetComponent<RectTransform>();
                targetButtonRectTransform.SetParent(_interfaces);
                targetButtonRectTransform.anchoredPosition = new Vector2(363, -279);
                targetButtonRectTransform.localScale = Vector3.one;
                _uiTarget = targetButtonObject.GetComponent<UIButtonTarget>();
            }
        }

        /// <summary>
        /// The value becomes the button's interactable state, so true enables the button and false
        /// blocks it.
        /// </summary>
        public void BlockTargetButton(bool setValue)
        {
            _uiTarget.GetComponent<Button>().interactable = setValue;
        }
        #endregion // Change Target      

        /// <summary>
        /// Escape pausing is refused while BattleManager is loading, while the pause button is
        /// hidden, while the wind fade overlay is active, and in Tutorial mode.
        /// </summary>
        private bool PauseCheck()
        {
            if(BattleManager.Instance.IsLoading)
            {                
                return false;
            }

            if(!_pauseButton.activeSelf)
            {
                return false;
            }

            if (UIWindFadeInOut.Instance.gameObject.activeSelf)
            {      
                return false;
            }

            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial)
            {
                return false;
            }

            return true;
        }

        public void DisableUIPlayerController(int index)
        {
            _uiPlayerMan.DisableUIPlayerController(index);
        }

        public void EnableSkillController(int index)
        {
            _uiPlayerMan.EnableSkillController(index);
        }

        public void DisableSkillController(int index)
        {
            _uiPlayerMan.DisableSkillController(index);
        }

        /// <summary>
        /// Switching is never allowed in TeamBattle or InfinityDungeon. When
        /// BattleManager.CheckTimeScale fails, only the tutorial's change-player step may switch.
        /// In Tutorial, switching stays blocked until the current command index reaches that step's
        /// table index. In all other cases the local manager decides.
        /// </summary>
        public bool CanSwitchSelectedPlayer()
        {                
            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
            {              
                return false;
            }

            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.InfinityDungeon)
            {
                return false;
            }
            
            if(!BattleManager.Instance.CheckTimeScale())
            {
                //튜토리얼일때 움짤은 실행되게
                if (BattleManager.Instance.GetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitChangeSelectPlayer))
                {
                    return true;
                }

                return false;
            }           

            //튜토리얼에서 마스킹처리 컨트롤 풀리고 움짤 재생 전까진 캐릭터 교체 막기
            if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial)
            {                
                int currentCommandIndex = BattleManager.Instance.TutorialController.CurrentCommandIndex;
                TRTutorialInGame tableData = Tables.Instance.GetTutorialInGameByType(TutorialStateInGamePlayer.WaitChangeSelectPlayer);
                if (tableData.Index > currentCommandIndex)
                {
                    return false;
                }
            }

            return _uiPlayerMan.CanSwitchSelectedPlayer();
        }

        public void SwitchSelectedPlayer()
        {
            _uiPlayerMan.SwitchSelectedPlayer();
        }

        public void SwitchPlayerAndSkillControllerMoveForward()
        {
            _uiPlayerMan.SwitchPlayerAndSkillControllerMoveForward();
        }

        public void SwitchPlayerAndSkillControllerMoveBackward()
        {
            _uiPlayerMan.SwitchPlayerAndSkillControllerMoveBackward();
        }

        /// <summary>
        /// The PvP variants drive the opponent's manager, so they need the PvP initialization done
        /// in Awake.
        /// </summary>
        public void SwitchSelectedPlayerInPvP()
        {
            _uiPvPPlayerMan.SwitchSelectedPlayer();
        }

        public void SwitchPlayerAndSkillControllerMoveForwardInPvP()
        {
            _uiPvPPlayerMan.SwitchPlayerAndSkillControllerMoveForward();
        }

        public void SwitchPlayerAndSkillControllerMoveBackwardInPvP()
        {
            _uiPvPPlayerMan.SwitchPlayerAndSkillControllerMoveBackward();
        }

        /// <summary>
        /// UpdateExtraGaugePeek reads this fill amount on the next frame to place the marker.
        /// </summary>
        public void SetExtraSkillGaugeRatio(float value)
        {
            _extraSkill.fillAmount = value;            
        }

        public void ShowExtraGaugeEffect()
        {
            _extraGaugeEffect.gameObject.SetActive(true);
        }

        public void HideExtraGaugeEffect()
        {
            _extraGaugeEffect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restarts the pulse on every call. Both timers start again from their start values, and
        /// the scale timer's time-over callback hides the effect after 0.5 s.
        /// </summary>
        public void ShowNormalAttackButtonEffect()
        {
            _normalAttackEffect.gameObject.SetActive(true);
            _normalAttackEffectAlphaTimer.SetTimer(NormalAttackEffectAlphaStart, NormalAttackEffectAlphaEnd, NormalAttackEffectAlphaLimitTime);
            _normalAttackEffectScaleTimer.SetTimer(NormalAttackEffectScaleStart, NormalAttackEffectScaleEnd, NormalAttackEffectScaleLimitTime);
            _normalAttackEffectScaleTimer.SetTimeOverAction(this, StopNormalAttackButtonEffect);
        }

        private void StopNormalAttackButtonEffect(object sender)
        {
            _normalAttackEffect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hit test against a fixed 60-unit radius around the button's transform position,
        /// regardless of the button's drawn size. Update and OnNormalAttackUp pass in
        /// Input.mousePosition.
        /// </summary>
        public bool IsPointInNormalAttackButton(Vector2 point)            
        {
            var mainRectTransform = _normalAttackButton.GetComponent<RectTransform>();
            return CollisionHelper.IsPointInCircle(mainRectTransform.position, 60f, point);
        }

        /// <summary>
        /// The radius is half the check area's rect width, so the test circle scales with that
        /// rect.
        /// </summary>
        public bool IsPointInCheackAreaChangePlayer(Vector2 point)
        {
            var mainRectTransform = CheckRectChangePlayer.GetComponent<RectTransform>();
            return CollisionHelper.IsPointInCircle(mainRectTransform.position, mainRectTransform.rect.width / 2f, point);
        }

        // Have to call it in OnPress (Button)
        public void OnNormalAttackDown()
        {           
           // Both flags are set before the down callback runs, so handlers already see the hold as
           // active. The next Update treats that pass as the first held frame and skips the
           // pressed callback.
           _didNormalAttackDown = true;           
           _isFirstNormalAttackDown = true;
            if (_normalAttackDown != null)
            {                
                _normalAttackDown();
            }           
        }

        // Have to call it in OnPress (Button)
        public void OnNormalAttackUp()
        {
            // A release counts as a click only if the hold was not cancelled by leaving the button
            // and the pointer is still inside the circle. The flag is cleared either way.
            if (_didNormalAttackDown)
            {
                _didNormalAttackDown = false;
                TouchHelper touchHelper = TouchHelper.Instance;
                Vector2 mousePos = Input.mousePosition;                
                if (IsPointInNormalAttackButton(mousePos))
                {
                    if (_normalAttackClicked != null)
                    {
                        _normalAttackClicked();
                    }
                }
            }
        }

        /// <summary>
        /// These empty defaults keep the delegates non-null from Initialize on.
        /// </summary>
        private void DefaultNormalAttackPressed()
        {
        }

        private void DefaultNormalAttackDown()
        {
        }

        private void DefaultNormalAttackClicked()
        {
        }

        /// <summary>
        /// Handlers are added, not replaced. Registering the same handler twice makes it run twice
        /// until it has been unregistered twice.
        /// </summary>
        public void RegisterNormalAttackPressedAction(Action action)
        {
            _normalAttackPressed += action;
        }

        public void RegisterNormalAttackDownAction(Action action)
        {
            _normalAttackDown += action;
        }

        public void RegisterNormalAttackClickedAction(Action action)
        {
            _normalAttackClicked += action;
        }

        public void UnregisterNormalAttackPressedAction(Action action)
        {
            _normalAttackPressed -= action;
        }

        public void UnregisterNormalAttackDownAction(Action action)
        {
            _normalAttackDown -= action;
        }

        public void UnregisterNormalAttackClickedAction(Action action)
        {
            _normalAttackClicked -= action;
        }

        /// <summary>
        /// Returns the opponent's controller only in PvP with isPvPEnemy set. The other listed
        /// modes ignore the flag, and any unlisted mode yields null. An out-of-range index throws
        /// from the array access.
        /// </summary>
        public UIPlayerController GetUIPlayerController(int index, bool isPvPEnemy = false)
        {
            switch(Sharing.GetCurrentGamePlayMode())
            {
                case GamePlayMode.PvP:
                    {
                        if (isPvPEnemy)
                        {
                            return PvPPlayerControllers[index];
                        }
                        else
                        {
                            return PlayerControllers[index];
                        }
                    }
                case GamePlayMode.Stage:
                case GamePlayMode.TeamBattle:
                case GamePlayMode.Raid:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                case GamePlayMode.Tutorial:
                    {
                        return PlayerControllers[index];
                    }
                default:
                    {
                        return null;
                    }
            }                        
        }

        /// <summary>
        /// Counts only the local controllers, not the PvP opponent's.
        /// </summary>
        public int GetUIPlayerControllerCount()
        {
            return PlayerControllers.Length;
        }

        public UISkillController GetUISkillController(int index)
        {
            return SkillControllers[index];
        }

        public RectTransform GetSelectedPlayerExtraSkillRectForTutorial()
        {
            return _uiPlayerMan.GetSelectedPlayerExtraSkillRectForTutorial();
        }

        /// <summary>
        /// The cover image is shown exactly when the button is not interactable.
        /// </summary>
        public void SetNormalAttackButtonEnable(bool enable)
        {
            _normalAttackButton.interactable = enable;
            _normalAttackButtonImageCover.gameObject.SetActive(!enable);
        }

        /// <summary>
        /// Sprite names are built from the numeric value of the player type. The on sprite serves
        /// the normal and highlighted states and the off sprite serves pressed and disabled. The
        /// struct is assigned back so the button picks up the change.
        /// </summary>
        public void SetNormalAttackButtonClassIcon(PlayerType playerType)
        {
            Sprite onSprite = AssetBundleLoader.Instance.LoadSprite("uibattle_btn_attack_on_class_" + (int)playerType);
            Sprite offSprite = AssetBundleLoader.Instance.LoadSprite("uibattle_btn_attack_off_class_" + (int)playerType);
            _normalAttackButton.image.sprite = onSprite;

            _normalAttackSprites.pressedSprite = offSprite;
            _normalAttackSprites.highlightedSprite = onSprite;
            _normalAttackSprites.disabledSprite = offSprite;
            _normalAttackButton.spriteState = _normalAttackSprites;
        }

        public void RegisterButtonAction(int controllerIndex, int buttonIndex, Action<int> buttonDown, Action<int> buttonPressed, Action<int> buttonClicked)
        {
            _uiPlayerMan.RegisterButtonAction(controllerIndex, buttonIndex, buttonDown, buttonPressed, buttonClicked);
        }

        public void UnregisterButtonAction(int controllerIndex, int buttonIndex, Action<int> buttonDown, Action<int> buttonPressed, Action<int> buttonClicked)
        {
            _uiPlayerMan.UnregisterButtonAction(controllerIndex, buttonIndex, buttonDown, buttonPressed, buttonClicked);
        }

        public void RegisterChangeViewAction(Action action)
        {
            _changeViewAction = action;
        }

        /// <summary>
        /// The view, tactics and time scale click handlers do nothing until their single handler
        /// has been registered.
        /// </summary>
        public void OnChangeViewClicked()
        {
            if(_changeViewAction != null)
            {
                _changeViewAction();
            }
        }

        /// <summary>
        /// order is zero-based while the label and sprite name are one-based, so 0 shows 1 and
        /// loads uibattle_btn_camera_change_1.
        /// </summary>
        public void SetCameraViewNumber(int order)
        {
            _cameraViewNumber.text = (order + 1).ToString();
            _cameraViewImage.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_btn_camera_change_" + (order + 1));
        }

        /// <summary>
        /// Locking swaps in the locked sprite and blanks the number. Unlocking restores the number
        /// and sprite from the saved CameraTypeIndex preference, which is 0 when absent.
        /// </summary>
        public void SetCameraViewButtonEnabel(bool enable)
        {
            if (!enable)
            {
                _cameraViewImage.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_btn_camera_locked");
                _cameraViewBtn.interactable = enable;
                _cameraViewNumber.text = string.Empty;
            }
            else
            {
                int index = PlayerPrefs.GetInt("CameraTypeIndex");
                SetCameraViewNumber(index);
                _cameraViewBtn.interactable = enable;
            }
        }

        /// <summary>
        /// Showing always unlocks the button, so a caller that wants it locked must lock it
        /// afterwards.
        /// </summary>
        public void ShowChangeViewButton()
        {
            _changeViewButtonRoot.gameObject.SetActive(true);
            SetCameraViewButtonEnabel(true);
        }

        public void HideChangeViewButton()
        {
            _changeViewButtonRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// The Place methods move a control under a mode-specific anchor and zero its local
        /// position so it sits exactly on that anchor.
        /// </summary>
        public void PlaceChangeViewButtonInPvP()
        {
            _changeViewButtonRoot.SetParent(_changeViewButtonPositionInPvP);
            _changeViewButtonRoot.localPosition = Vector2.zero;
        }

        public void PlaceBattleModeSwitchInPvP()
        {
            _battleModeSwitch.SetParent(_battleModeSwitchPositionInPvP);
            _battleModeSwitch.localPosition = Vector2.zero;
        }

        public void PlaceChangeViewButtonInTeamBattle()
        {
            _changeViewButtonRoot.SetParent(_changeViewButtonPositionInTeamBattle);
            _changeViewButtonRoot.localPosition = Vector2.zero;
        }

        public void PlaceBattleModeSwitchInTeamBattle()
        {
            _battleModeSwitch.SetParent(_battleModeSwitchPositionInTeamBattle);
            _battleModeSwitch.localPosition = Vector2.zero;
        }

        /// <summary>
        /// Replaces any previously registered tactics handler.
        /// </summary>
        public void RegisterChangeTacticsAction(Action action)
        {
            _changeTactics = action;
        }

        public void RegisterChangeGamePlayTimeScale(Action action)
        {
            _changeGamePlayTimeScale = action;
        }

        public void OnChangeTacticsClicked()
        {
            if(_changeTactics != null)
            {
                _changeTactics();
            }
        }

        public void OnChangeGamePlayTimeScale()
        {
            if (_changeGamePlayTimeScale != null)
            {
                _changeGamePlayTimeScale();
            }
        }

        public void ChangeTacticsButtonImage(TacticsType type)
        {
            switch (type)
            {
                case TacticsType.Individual:
                    {
                        _changeTacticsButton.image.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_btn_target_off");
                    }
                    break;
                case TacticsType.IsCooperative:
                    {
                        _changeTacticsButton.image.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_btn_target");
                    }
                    break;
            }
        }

        /// <summary>
        /// Only swaps sprites. Either button may be unassigned, and an unassigned button is
        /// skipped.
        /// </summary>
        public void ChangeGamePlayTimeScaleImage(GamePlayTimeScale type)
        {
            switch(type)
            {
                case GamePlayTimeScale.Basic:
                    {
                        if(_gamePlayTimeScaleCheckBtn != null)
                        {
                            _gamePlayTimeScaleCheckBtn.image.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_check_off");
                        }
                        if (_gamePlayTimeScaleTextBtn != null)
                        {
                            _gamePlayTimeScaleTextBtn.image.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_x2_off");
                        }
                    }
                    break;
                case GamePlayTimeScale.Duble:
                    {
                        if (_gamePlayTimeScaleCheckBtn != null)
                        {
                            _gamePlayTimeScaleCheckBtn.image.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_check_on");
                        }

                        if (_gamePlayTimeScaleTextBtn != null)
                        {
                            _gamePlayTimeScaleTextBtn.image.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_x2_on");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Refreshes the images from Sharing.CurTimeScale before showing, so the toggle matches the
        /// current speed.
        /// </summary>
        public void ShowChangeGamePlayTimeScale()
        {
            ChangeGamePlayTimeScaleImage(Sharing.CurTimeScale);
            _gamePlayTimeScaleRoot.gameObject.SetActive(true);
        }

        public void HideChangeGamePlayTimeScale()
        {
            _gamePlayTimeScaleRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// Refreshes the image from Sharing.CurTacticsType before showing.
        /// </summary>
        public void ShowChangeTacticsButton()
        {
            ChangeTacticsButtonImage(Sharing.CurTacticsType);
            _changeTacticsRoot.gameObject.SetActive(true);
        }

        public void HideChangeTacticsButton()
        {
            _changeTacticsRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unlocking clears the sprite, so the image must be set again afterwards, for example
        /// through ChangeTacticsButtonImage or ShowChangeTacticsButton.
        /// </summary>
        public void SetTacticsButtonEnabel(bool enable)
        {
            if (!enable)
            {
                _changeTacticsButton.image.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_btn_target_locked");
                _changeTacticsButton.interactable = enable;
            }
            else
            {
                _changeTacticsButton.image.sprite = null;
                _changeTacticsButton.interactable = true;
            }
        }

        public void HideBattleModeSwitch()
        {
            _battleModeSwitch.gameObject.SetActive(false);
        }

        /// <summary>
        /// Refreshes the switch's mode and re-enables it on every call. To keep the switch locked,
        /// SetBattleModeEnable(false) must follow.
        /// </summary>
        public void ShowBattleModeSwitch()
        {
            _battleModeSwitch.gameObject.SetActive(true);
            _battleMode.SetBattleMode();
            SetBattleModeEnable(true);
        }

        public void SetBattleModeEnable(bool enable)
        {
            _battleMode.SetButtonEnable(enable);
        }

        public void SetSelectedSkillControllerIndex(int index)
        {
            _uiPlayerMan.SetSelectedSkillControllerIndex(index);
        }                

        public void ShowPlayTimer()
        {
            PlayTimer.gameObject.SetActive(true);
        }

        public void HidePlayTimer()
        {
            PlayTimer.gameObject.SetActive(false);
        }

        /// <summary>
        /// _uiTeamBattlePlayTimer exists only in Survival team battles, which is the only case in
        /// which ShowInterface calls this.
        /// </summary>
        public void ShowTeamBattlePlayTimer()
        {
            _uiTeamBattlePlayTimer.gameObject.SetActive(true);
        }

        public void HideTeamBattlePlayTimer()
        {
            _uiTeamBattlePlayTimer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Routes the time to the timer for the mode cached in Awake. Boss team battles have no
        /// timer and ignore it, and the Survival timer is null-checked.
        /// </summary>
        public void SetPlayTimerTime(int time)
        {
            switch(_playMode)
            {
                case GamePlayMode.Stage:
                case GamePlayMode.Raid:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                case GamePlayMode.Tutorial:
                    {
                        PlayTimer.SetPlayTime(time);
                    } break;
                case GamePlayMode.PvP:
                    {
                        PvPPlayTimer.SetPlayTime(time);
                    } break;
                case GamePlayMode.TeamBattle:
                    {
                        switch((BattleMode)StageHelper.GetTeamBattleMode())
                        {
                            case BattleMode.Boss:
                                break;
                            case BattleMode.Survival:
                                if(null != _uiTeamBattlePlayTimer)
                                {
                                    _uiTeamBattlePlayTimer.SetTime(time);
                                }                             
                                break;
                        }
                    } break;
            }
        }

        /// <summary>
        /// Ignored when no Survival timer exists.
        /// </summary>
        public void ChangeTeamBattlePlayTimerState(UITeamBattlePlayTimerState state)
        {
            if(null == _uiTeamBattlePlayTimer)
            {
                return;
            }

            _uiTeamBattlePlayTimer.ChangeTimerState(state);
        }

        /// <summary>
        /// Must be called before the first ShowInterface(true) of a Survival team battle, or the
        /// goal list is built without this goal.
        /// </summary>
        public void SetGameGoal(GameGoal gameGoal)
        {
            _gameGoal = gameGoal;
        }

        #region Enemt Kill Counter
        /// <summary>
        /// Dropped until the kill counter exists, which only happens in Boss team battles.
        /// </summary>
        public void SetEnemyKillCount(int count, int totalCount)
        {
            if(null == _uiEnemyKillCounter)
            {
                return ;
            }

            _uiEnemyKillCounter.SetCount(count, totalCount);
        }
        #endregion // Enemy Kil Counter
    }
}
