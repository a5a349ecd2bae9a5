/*
 * Runs one battle scene from loading to result. Awake builds the BattleScene prefab and resets
 * loaded assets. Start applies the per-mode control, tactics and time-scale settings, then starts
 * either the Load coroutine or the raid-boss appearance. Load creates the squads one player per
 * frame and hands off to Warmup, then ActiveWave and PrepareToStart, which waits for cut scenes
 * and other users before StartBattle. While _state is Battle, Update ticks the combo, squads and
 * timers and calls CheckWaveCleared; a clear leads through WaveClearedCoroutine to NextWave or
 * Victory, which report to the server through HttpManager. The static On* handlers take network
 * messages, find the target player through CharActivities and apply the change, using the shared
 * _state, squads and timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX {
    /// <summary>
    /// Ingame Logic
    /// </summary>
    public class BattleManager : MonoBehaviour {
        /// <summary>
        /// Copy of the combo controller's count, refreshed each Update while UIBattle exists, so
        /// other components can read it without going through GetComboCount.
        /// </summary>
        public int combo;

        /// <summary>
        /// Next time for not to increase combo count from enemy you defeat.
        /// So it's a temporary variable.
        /// </summary>
        public float comboLeftTime;

        /// <summary>
        /// Singleton access. Awake sets it and OnDestroy clears it, so the static network handlers
        /// can see null between scenes; several of them check for that and the rest assume a live
        /// instance.
        /// </summary>
        public static BattleManager Instance {
            get { return _instance; }
        }

        private static BattleManager _instance;

        #region Wave Synchronization
        /// <summary>
        /// Looks up a localized string by table index. It is used for popup text and for the prefix
        /// of the synchronization panel.
        /// </summary>
        private static string GetStringFromTable(int index) {
            return Tables.Instance.GetString(index);
        }
        /// <summary>
        /// Counts how many users have reached a synchronization point. It is a struct held in the
        /// field _waitUserInfo, and its methods are always called on that field, so the count and
        /// text they change are stored back in it; copying it into a local first would lose those
        /// updates.
        /// </summary>
        private struct WaitUserInfo {
            public int Count { get { return _count; } }
            public string Text { get { return _text; } }
            /// <summary>
            /// Selects which per-player flag SetText counts. Warmup and CheckWaveRewardCompleted
            /// assign it in the same expression that sets _state, so it always matches the current
            /// synchronization phase.
            /// </summary>
            public BattleState CounterType;

            /// <summary>
            /// Raises the cached count by one without recounting or rebuilding the text; SetText
            /// overwrites the value the next time the live count differs.
            /// </summary>
            public void IncreaseCount() {
                _count++;
            }

            /// <summary>
            /// Recounts on every call by walking CharActivities.Players and checking IsReady or
            /// IsWaveActivated, depending on CounterType. With 2 of 3 players ready the result is
            /// "2/3". This recount is also the only place _count is updated here, and
            /// PrepareToStart polls Count, so the wait only moves forward when a handler such as
            /// OnReadyToStart or OnWaveActivated calls SetText.
            /// </summary>
            public string SetText() {
                int count = 0;
                for (int i = 0; i < CharActivities.Players.Count; i++) {
                    Player member = CharActivities.Players[i] as Player;
                    // For any CounterType other than the two synchronization states nothing is
                    // counted, so the text reads "0/N".
                    if (CounterType == BattleState.ReadySynchronization) {
                        if (member.Self.IsReady)
                            count++;
                    } else if (CounterType == BattleState.WaveSynchronization) {
                        if (member.IsWaveActivated)
                            count++;
                    }
                }

                // Rebuilds the string only when the first call leaves it empty or the count has
                // changed, which avoids a new allocation on each refresh while the number stays
                // the same.
                if (string.IsNullOrEmpty(_text) || count != _count) {
                    _count = count;
                    _text = count.ToString() + "/" + CharActivities.Players.Count;
                }
                return _text;
            }

            private int _count;
            private string _text;
        }
        #endregion

        /// <summary>
        /// Tracks the combo. Update ticks it every frame, and AddComboCount, which is registered as
        /// the damage-complete callback of the enemy manager and the boss, adds to it.
        /// </summary>
        private ComboController _comboController = new ComboController();

        /// <summary>
        /// One-second wait, created in StartCheckPvPFinished and yielded by CheckPvPFinished after
        /// the winner has been decided and before the state changes.
        /// </summary>
        private UnityEngine.WaitForSeconds _checkPvPFinishWait;

        /// <summary>
        /// Result panels are created on demand from prefabs under _parentObj by the
        /// Create...IfNotExist helpers, or in Load for team battle, and then reused for the rest of
        /// the scene.
        /// </summary>
        private UIBattleResult _uiBattleResult;
        private UITeamBattleResult _uiTeamBattleResult;
        private UIMissionFail _uiMissionFail;
        #region TeamBattle
        /// <summary>
        /// Timer for teambattle survival mode. (second)
        /// </summary>
        private float _teamBattleLimitPlayTimeInSurvivorMode = 300f;
        /// <summary>
        /// Bonus Time for teambattle survival mode. (second)
        /// </summary>
        private float _teamBattleBonusPlayTimeInSurvivorMode = 30f;

        /// <summary>
        /// Timer for teambattle survival mode.
        /// </summary>
        private Timer _teamBattlePlayTimer = new Timer();
        /// <summary>
        /// Bonus Timer for teambattle survival mode.
        /// </summary>
        private Timer _teamBattleBonusPlayTimer = new Timer();

        /// <summary>
        /// Lets TeamBattleFinished add the boss or survival play record only once per scene. Start
        /// sets it back to true.
        /// </summary>
        private bool _bFirstTeamBattleFinish = true;
        #endregion
        /// <summary>
        /// Counts up for Stage, Raid, DailyDungeon, InfinityDungeon, Tutorial and TeamBattle.
        /// GetPlayTime, GetPlayTime2 and the victory report read its Count.
        /// </summary>
        private Counter _playTimer = new Counter();
        /// <summary>
        /// Counts down from Sharing.timeLimitCount in PvP. StartBattleInternal switches it to
        /// real-time delta, so the 2x PvP time scale does not shorten the match.
        /// </summary>
        private Timer _pvpPlayTimer = new Timer();

        /// <summary>
        /// Holds the three team-battle goal records added in InitializeGameGoal. Update only ticks
        /// it in TeamBattle boss mode.
        /// </summary>
        private GameGoal _gameGoal = new GameGoal();

        /// <summary>
        /// Maps a texture name to the names of the sprites found on it. AddAtlasName fills it and
        /// PrintAtlasName writes it out; entries are never removed here.
        /// </summary>
        private Dictionary<string, List<string>> spriteDic = new Dictionary<string, List<string>>();

        /// <summary>
        /// SetComponent replaces this with the scene's warmup camera. Warmup, or LoadRaidAppear on
        /// the raid path, destroys its GameObject and clears the field.
        /// </summary>
        [SerializeField]
        private Camera _warmupCamera = null;

        /// <summary>
        /// Loading screen. Warmup or the raid path set it to null after OnLoadingCompleted, so
        /// IsLoading and every later access must allow for null.
        /// </summary>
        [SerializeField]
        private UILoading _loading;
        /// <summary>
        /// SetComponent overwrites this and the two selectors below with the BattleScene instance's
        /// references, so any values from the inspector are replaced in Awake.
        /// </summary>
        [SerializeField]
        private Transform _cameraPivot;
        [SerializeField]
        private PlayerSelector _playerSelector;
        [SerializeField]
        private EnemySelector _enemySelector;

        /// <summary>
        /// middle boss cut scene
        /// </summary>
        [SerializeField]
        private MovieScene[] _middleBossCutScenes = null;

        /// <summary>
        /// Root of the cut-scene props. DoMiddleBossCutScene places it one unit in front of the
        /// middle boss, turned only about the vertical axis.
        /// </summary>
        [SerializeField]
        private GameObject _middleBossCutPrefabs;

        /// <summary>
        /// Root objects that AllSearchAtlasName scans for Image and SpriteRenderer sprites.
        /// </summary>
        [SerializeField]
        private GameObject[] checkGameObjects;

        [SerializeField]
        private BattleScene _battleScene;

        /// <summary>
        /// Number of cut-scene entries that Start hides and that CheckMoviePlay steps through. With
        /// 1, the end of the first scene finishes the movie and runs its EndAction.
        /// </summary>
        private int _maxCountMovieScene = 1;

        /// <summary>
        /// Shown after an infinity-dungeon wave is cleared while waves are left. The clear then
        /// continues only when OnTrigger receives a Portal trigger.
        /// </summary>
        [SerializeField]
        private GameObject _infinityPortal;

        private GameObject _parentObj;
        private Transform _transform;

        /// <summary>
        /// Local players in party order, filled by CreateLocalParty. Each entry's
        /// OriginalPartyIndex equals its array index, which is also the UI controller slot that
        /// DisableUIPlayerController enables.
        /// </summary>
        private Player[] _originalParty = null;
        private TutorialController _tutorialController = null;
        /// <summary>
        /// Tutorial step flag. It only counts while the tutorial controller is in the state it was
        /// set for; see SetNextStateFlagForTutorial.
        /// </summary>
        private bool _bNextStateForTutorial = false;

        /// <summary>
        /// Local squad, created in Load. Until then methods that forward to it either guard for
        /// null or throw.
        /// </summary>
        private Squad _localSquad = null;
        /// <summary>
        /// Created only in PvP by Load. It is read by the PvP HP totals, by the result layout, and
        /// by GetLeaderToParty for PvP enemies.
        /// </summary>
        private Squad _remoteSquad = null;

        private WaitUserInfo _waitUserInfo;
        private BattleState _state;
        /// <summary>
        /// Waiting coroutine of a non-master client from PrepareToStart. StartBattleInternal stops
        /// it so it cannot call StartBattle a second time.
        /// </summary>
        private IEnumerator _syncRoutine;

        /// <summary>
        /// TotalLoad and LoadCount drive the loading gauge. CheckLoading sets LoadCount to -1 when
        /// everything is loaded, and Load waits for that value before starting Warmup.
        /// </summary>
        private LoadInformation _loadInfo;

        /// <summary>
        /// When this variable is true, PvP battle launches.
        /// </summary>
        private bool _isStagePrepared = default(bool);

        /// <summary>
        /// When this variable is true, Other member know the battle should be called.
        ///  For waiting other user actions to call the SendStart method,
        ///  this variable need.
        /// </summary>
        private bool _bReqStagePrepared = default(bool);

        /// <summary>
        /// Real time at the PvP battle start. CalculatePvPPlayTime subtracts it to get the clear
        /// time shown on the PvP result panel.
        /// </summary>
        private float _pvpStartTime = default(float);
        /// <summary>
        /// Real time recorded by StartPlayTime when a non-PvP battle starts.
        /// </summary>
        private float _commonStartTime = default(float);

        [SerializeField]
        private EnemyManager _enemyMan;
        /// <summary>
        /// Set true at the end of NextWave; CheckWaveRewardCompleted waits for it before preparing
        /// the next wave. StartWaveClearedCoroutine resets it.
        /// </summary>
        private bool _bGotoNextWave;

        /// <summary>
        /// Index of the cut scene being played. CheckMoviePlay advances it when the current scene's
        /// first animation stops.
        /// </summary>
        private int _currentMovieScene = 0;
        private int _oldCullingMask;

        /// <summary>
        /// _doesStartMovie is set by PlayMovie, and DoesEndMovie is cleared when a cut scene starts
        /// and set when the last scene ends. CheckMoviePlay only does work between the two.
        /// </summary>
        private bool _doesStartMovie = false;
        private bool _doesEndMovie = false;

        private bool _didInfinityDungeonVictoryReceived = false;
        #region TimeScale
        /// <summary>
        /// Last value passed to SetTimeScaleType. The boolean flags below are what CheckTimeScale
        /// actually reads.
        /// </summary>
        private TimeScaleType _timeScaleType;
        /// <summary>
        /// CheckTimeScale consults these flags every frame in a fixed priority order: skill, pause,
        /// cut scene, scenario, tutorial, then last-enemy slow motion.
        /// </summary>
        private bool _bLastEnemyAttacked = false;
        private bool _bPlayingSkill = false;
        private bool _bPauseed = false;
        private bool _bMiddleBossCutScene = false;
        private bool _bScenario = false;
        private bool _bTutorial = false;
        private bool _bLastEnmeyDead = false;
        #endregion
        public bool DoesEndMovie {
            get { return _doesEndMovie; }
            set { _doesEndMovie = value; }
        }

        public GameObject ParentObj {
            get { return _parentObj; }
        }

        /// <summary>
        /// Valid only after Load has allocated _originalParty; before that, reading it throws
        /// NullReferenceException.
        /// </summary>
        public int OriginalPartyLength {
            get { return _originalParty.Length; }
        }

        public BattleState State { get { return _state; } }

        /// <summary>
        /// PlayerSelector Pivot
        /// </summary>
        public Transform CameraPivot { get { return _cameraPivot; } }

        /// <summary>
        /// Get for UI Indicator
        /// </summary>
        public PlayerSelector PlayerSelector { get { return _playerSelector; } }
        public EnemySelector EnemySelector { get { return _enemySelector; } }

        public bool IsReqStagePrepared {
            get { return _bReqStagePrepared; }
        }

        public TutorialController TutorialController {
            get { return this._tutorialController; }
        }

        /// <summary>
        /// False once the loading screen has been released, because _loading is then null.
        /// </summary>
        public bool IsLoading {
            get {
                if (_loading == null) { return false; }
                return _loading.gameObject.activeSelf;
            }
        }

        public UIBattleResult UIBattleResult {
            get { return _uiBattleResult; }
        }
        public UIMissionFail UIMissionFail {
            get { return _uiMissionFail; }
        }

        #region MonoBehaviour Functions

        /// <summary>
        /// Scene setup. SetComponent must run first because later steps and Start use the
        /// BattleScene references it copies. The singleton is assigned before atlas loading, so
        /// later Awake-time code can already reach Instance.
        /// </summary>
        private void Awake() {
            useGUILayout = false;
            _transform = GetComponent<Transform>();
            SetComponent();
            CharActivities.Clear();

            _loading.SetAnimationSprite();
            _loading.SelectTipMessageWithRandom();

            _enemyMan.ClearId();
            _enemyMan.WasMiddleBossDead = false;

            _enemyMan.SetParent(this);
            _enemyMan.SetOnDamegeCompleteEvent(AddComboCount);

            _timeScaleType = TimeScaleType.Ordinary;

            _instance = this;

            // All asset bundles are released before the atlas groups are reset, so nothing from
            // the previous scene stays referenced through the loader.
            AssetBundleLoader.Instance.ReleaseAll();
            // 혹시 모르니 다른 로딩되어 있는 텍스쳐를 해제해준다.
            for (int i = 0; i < 17; ++i) {
                // The loop casts 1 through 16 to AtlasGroup and unloads each, skipping only value
                // 0. The Ingame group is loaded afterwards, so it is reloaded even if it was in
                // that range.
                if (i == 0) { continue; }
                AssetBundleLoader.Instance.UnloadLocalAtlasWithGroup(
                    (AtlasGroup)i);
            }
            AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.Ingame);

            // Asks the lobby server for the user data as soon as the scene starts, before loading
            // has finished.
            SocketLobbyProtocol.SendReqUser(true);
        }

        /// <summary>
        /// Clears every time-scale and team-battle flag so values from an earlier battle do not
        /// slow or pause this one, then applies the per-mode settings and chooses the load path.
        /// </summary>
        private void Start() {
            _bLastEnmeyDead = false;
            _bLastEnemyAttacked = false;
            _bPlayingSkill = false;
            _bPauseed = false;
            _bMiddleBossCutScene = false;
            _bScenario = false;
            _bTutorial = false;
            _bFirstTeamBattleFinish = true;

            BattleStatistics.Instance.InitRecords();

            UIBattle.Instance.SetGameGoal(_gameGoal);

            // Multi-touch is turned on for the battle input.
            Input.multiTouchEnabled = true;

            _isStagePrepared = false;
            _bReqStagePrepared = false;

            PlayBGMSound();

            // 모드별로 다른 설정
            // PvP 모드에서는 협동 모드 고정
            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP) {
                // PvP is forced to cooperative tactics and auto skill first. The tactics switch
                // below then assigns TacticsType.Length for PvP, so that value is the one left in
                // Sharing.CurTacticsType.
                Sharing.SwitchTacticsType(TacticsType.IsCooperative);
                Sharing.SwitchPlayControlType(PlayControlType.AutoSkill);
                Sharing.CurTacticsType = TacticsType.IsCooperative;
                Sharing.CurPlayControlType = PlayControlType.AutoSkill;
            }

            // PC에 저장된 조작방식 불러오기
            switch (Sharing.GetCurrentGamePlayMode()) {
                case GamePlayMode.Stage:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                    // PlayerPrefs.GetInt returns 0 for a missing key, so on a first run the saved
                    // control type becomes the enum value 0.
                    Sharing.CurPlayControlType = (PlayControlType)PlayerPrefs.GetInt("StageControlType");
                    Sharing.SwitchPlayControlType(Sharing.CurPlayControlType);
                    break;
                case GamePlayMode.TeamBattle:
                    Sharing.CurPlayControlType = (PlayControlType)PlayerPrefs.GetInt("TeamBattleControlType");
                    Sharing.SwitchPlayControlType(Sharing.CurPlayControlType);
                    break;
                case GamePlayMode.PvP:
                    Sharing.CurPlayControlType = PlayControlType.AutoSkill;
                    Sharing.SwitchPlayControlType(Sharing.CurPlayControlType);
                    break;
                case GamePlayMode.Raid:
                    Sharing.CurPlayControlType = (PlayControlType)PlayerPrefs.GetInt("RaidControlType");
                    Sharing.SwitchPlayControlType(Sharing.CurPlayControlType);
                    break;
            }

            // PC에 저장된 전술 타입 불러오기
            switch (Sharing.GetCurrentGamePlayMode()) {
                case GamePlayMode.Stage:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                    Sharing.CurTacticsType = (TacticsType)PlayerPrefs.GetInt("StageTacticsType");
                    Sharing.SwitchTacticsType(Sharing.CurTacticsType);
                    break;
                case GamePlayMode.TeamBattle:
                    Sharing.CurTacticsType = (TacticsType)PlayerPrefs.GetInt("TeamBattleTacticsType");
                    Sharing.SwitchTacticsType(Sharing.CurTacticsType);
                    break;

                case GamePlayMode.PvP:
                    Sharing.CurTacticsType = TacticsType.Length;
                    Sharing.SwitchTacticsType(Sharing.CurTacticsType);
                    break;
                case GamePlayMode.Raid:
                    Sharing.CurTacticsType = (TacticsType)PlayerPrefs.GetInt("RaidTacticsType");
                    Sharing.SwitchTacticsType(Sharing.CurTacticsType);
                    break;
            }
            // PC에 저장된 배속 타입 불러오기
            switch (Sharing.GetCurrentGamePlayMode()) {
                // Only PvP restores the saved speed setting. Every other mode is reset to Basic,
                // and CheckTimeScale also only speeds up PvP.
                case GamePlayMode.PvP:
                    Sharing.CurTimeScale = (GamePlayTimeScale)PlayerPrefs.GetInt("GamePlayTimeScale");
                    Sharing.SwitchGamePlayTimeScaleType(Sharing.CurTimeScale);
                    break;
                default:
                    Sharing.CurTimeScale = GamePlayTimeScale.Basic;
                    Sharing.SwitchGamePlayTimeScaleType(GamePlayTimeScale.Basic);
                    break;
            }

            // FoundRaidStageIndex is -1 unless a raid boss has just been found. In that case the
            // normal Load path is skipped and only the boss appearance runs.
            switch (Sharing.FoundRaidStageIndex) {
                case -1:
                    StartCoroutine(Load());
                    // Multiuser and PvP both start the five-second heartbeat; single-player modes
                    // send none.
                    if (Sharing.IsMultiuser)
                        StartCoroutine(SendHeartBeat());
                    else if (Sharing.IsPvPMode)
                        StartCoroutine(SendHeartBeat());
                    break;
                default:
                    // On the raid-appearance path the loading screen is closed at once and
                    // released, so Warmup, which would also close it, is not used here.
                    _loading.OnLoadingCompleted();
                    _loading = null;
                    StartCoroutine(LoadRaidAppear());
                    break;
            }

            for (int i = 0; i < _maxCountMovieScene; ++i) {
                // Both the array and each entry are checked because the serialized array may hold
                // empty slots.
                if (_middleBossCutScenes != null && _middleBossCutScenes[i] != null) {
                    _middleBossCutScenes[i].Hide();
                }
            }

            // Goals are added on every Start. Their conditions read the team-battle timers and are
            // only meaningful in TeamBattle survival.
            InitializeGameGoal();
            UIBattle.Instance.CreatePlayerSelector();
        }

        private void StopBGMSound() {
            if (SoundManager.Instance == null) { return; }
            SoundManager.Instance.StopSound(SoundType.BGM);
        }
        /// <summary>
        /// Chooses the stage BGM by mode and plays it with a 2-second fade. The index stays at -1
        /// when no stage applies, such as Stage with no current definition, and then nothing is
        /// played. TeamBattle, PvP, Raid and InfinityDungeon use the table entry without a null
        /// check.
        /// </summary>
        private void PlayBGMSound() {
            if (SoundManager.Instance == null) { return; }
            int bgmSoundIndex = -1;
            float fadeTime = 0.0f;

            switch (Sharing.GetCurrentGamePlayMode()) {
                case GamePlayMode.Stage:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.Tutorial:
                    TRStage stage = Sharing.CurrentStageDefinition;
                    if (stage != null) {
                        bgmSoundIndex = stage.BGMSoundIndex;
                        fadeTime = 2.0f;
                    }
                    break;
                case GamePlayMode.TeamBattle:
                    TRStage trTeamStage = Tables.Instance.GetStage(
                        Sharing.TeamBattleStageIndex);
                    bgmSoundIndex = trTeamStage.BGMSoundIndex;
                    fadeTime = 2.0f;
                    break;
                case GamePlayMode.PvP:
                    TRStage trPvpStage = Tables.Instance.GetStage(
                                            StageHelper.GetPvPStageIndex());
                    bgmSoundIndex = trPvpStage.BGMSoundIndex;
                    fadeTime = 2.0f;
                    break;
                case GamePlayMode.Raid:
                    TRStage trRaidStage = Tables.Instance.GetStage(
                        Sharing.RaidInformation.stageIndex);
                    bgmSoundIndex = trRaidStage.BGMSoundIndex;
                    fadeTime = 2.0f;
                    break;
                case GamePlayMode.InfinityDungeon:
                    int infinityDungeonStageIndex =
                        InfinityDungeonManager.Instance.CurrentInfinityDungeonIndex;
                    TRInfinityDungeon trInfinityDungeon =
                        Tables.Instance.GetInfinityDungeon(infinityDungeonStageIndex);
                    bgmSoundIndex = trInfinityDungeon.BGMSoundIndex;
                    fadeTime = 2.0f;
                    break;
            }
            if (bgmSoundIndex != -1)
                SoundManager.Instance.PlaySound(SoundType.BGM, bgmSoundIndex, fadeTime);
        }

        /// <summary>
        /// Runs once per frame in this order: combo and its UI, tutorial, both squads, cut-scene
        /// progress, time scale, camera pivot, mode timers and timer UI, and finally the wave-clear
        /// check, which only runs during Battle.
        /// </summary>
        private void Update() {
            _comboController.Update();

            if (UIBattle.Instance != null) {
                combo = GetComboCount();
                comboLeftTime = _comboController.LeftTime;

                // A combo that has expired to zero is pushed to the UI here, because AddComboCount
                // only updates the UI when the count grows.
                if (GetComboCount() == 0)
                    UIBattle.Instance.SetComboCount(0);
            }

            if (_tutorialController != null) {
                _tutorialController.Update();
            }

            if (_localSquad != null) _localSquad.Update();
            if (_remoteSquad != null) _remoteSquad.Update();
            // 중간보스 컷신 애니메이션 상태에 따른 다음 컷신 애니매이션 색션 플레이 처리
            CheckMoviePlay();

            CheckTimeScale();
            SetCameraPivot();

            // The number shown depends on the mode: elapsed seconds for stage-type modes, seconds
            // left in PvP, and seconds left of the main or bonus timer in survival. TeamBattle
            // boss mode leaves it at 0.
            int playtimeCount = 0;
            switch (Sharing.GetCurrentGamePlayMode()) {
                case GamePlayMode.Stage:
                case GamePlayMode.Raid:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                case GamePlayMode.Tutorial:
                    _playTimer.Update();
                    // The cast drops the fraction, so 65.9 seconds shows as 65.
                    playtimeCount = (int)_playTimer.Count;
                    break;
                case GamePlayMode.PvP:
                    _pvpPlayTimer.Update();
                    playtimeCount = (int)_pvpPlayTimer.LeftTime;
                    break;
                case GamePlayMode.TeamBattle:
                    _playTimer.Update();
                    BattleMode teamMode = (BattleMode)StageHelper.GetTeamBattleMode();
                    switch (teamMode) {
                        case BattleMode.Boss:
                            // Boss mode updates the goals, contribution ranks and kill counter
                            // each frame. Once the kill goal is reached, an instant-death telegram
                            // goes to all enemies on every frame from then on.
                            _gameGoal.Update();
                            BattleStatistics.Instance.CalculateContributionRank();
                            UIBattle.Instance.SetEnemyKillCount(Sharing.DeadEnemyCount, GetTeamBattleBossModeGoalCount());
                            if (IsTeamBattleCleared()) {
                                InstantaneousDeathTelegram telegram = new InstantaneousDeathTelegram();
                                MessageDispatcher.Instance.DispatchAllEnemy(null, telegram);
                            }
                            break;
                        case BattleMode.Survival:
                            _teamBattleBonusPlayTimer.Update();
                            _teamBattlePlayTimer.Update();

                            UITeamBattlePlayTimerState uiState;
                            // Shows the main timer's remaining time until it runs out. Then
                            // TimeOverTeamBattlePlayTime has started the 30-second bonus timer,
                            // and the display switches to it with the Bonus UI state.
                            if (_teamBattlePlayTimer.IsTimeOver() == false) {
                                playtimeCount = (int)_teamBattlePlayTimer.LeftTime;
                                uiState = UITeamBattlePlayTimerState.Normal;
                            }
                            else {
                                playtimeCount = (int)_teamBattleBonusPlayTimer.LeftTime;
                                uiState = UITeamBattlePlayTimerState.Bonus;
                            }

                            UIBattle.Instance.ChangeTeamBattlePlayTimerState(uiState);
                            break;
                    }
                    break;
            }
            UIBattle.Instance.SetPlayTimerTime(playtimeCount);

            // Only checked while fighting. A clear moves _state to Finish through
            // StartWaveClearedCoroutine, so the check stops, except on the infinity-portal path,
            // which leaves the state at Battle.
            if (State == BattleState.Battle) {
                CheckWaveCleared();
            }

        }

        public int GetPlayTimeInt() {
            return (int)_playTimer.Count;
        }

        /// <summary>
        /// Formats seconds as mm:ss, e.g. 125 gives "02:05". Minutes are not capped, so 3700 gives
        /// "61:40".
        /// </summary>
        public static string GetPlayTime(int currentTime) {
            return string.Format("{0:00}:{1:00}", (currentTime / 60), (currentTime % 60));
        }

        public string GetPlayTime() {
            return GetPlayTime((int)_playTimer.Count);
        }
        /// <summary>
        /// Formats seconds as hh:mm:ss through TimeSpan, e.g. 3700 gives "01:01:40". TimeSpan.Hours
        /// leaves out whole days, so 90000 seconds gives "01:00:00".
        /// </summary>
        public string GetPlayTime2(int currentTime) {
            TimeSpan time = TimeSpan.FromSeconds(currentTime);
            return string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
        }

        public string GetPlayTime2() {
            return GetPlayTime2((int)_playTimer.Count);
        }

        /// <summary>
        /// Boss-mode team battle counts as cleared once the shared dead-enemy count reaches the
        /// goal for the current difficulty.
        /// </summary>
        private bool IsTeamBattleCleared() {
            return Sharing.DeadEnemyCount >=
                    GetTeamBattleBossModeGoalCount();
        }
        /// <summary>
        /// Difficulties 1, 2 and 3 need 50, 75 and 100 kills. Any other difficulty value gets
        /// 999999.
        /// </summary>
        private int GetTeamBattleBossModeGoalCount() {
            switch (StageHelper.GetTeamBattleDifficulty()) {
                case 1: return 50;
                case 2: return 75;
                case 3: return 100;
            }

            return 999999;
        }
        #endregion
        /// <summary>
        /// Set Component to 'World' gameObject.
        /// </summary>
        private void SetComponent() {
            // Instantiates the BattleScene prefab from the Ingame bundle at the origin and keeps
            // it as _parentObj, under which later result panels are created.
            GameObject battleScene = UnityEngine.Object.Instantiate(
                AppHelper.LoadResource(Bundles.Ingame, "BattleScene"))
                as GameObject;
            battleScene.transform.position = new Vector3(0f, 0f, 0f);
            _parentObj = battleScene;
            _battleScene = _parentObj.GetComponent<BattleScene>();

            // These references replace the inspector values, so the camera, pivot and selectors
            // used everywhere else come from the instantiated scene.
            _warmupCamera = _battleScene.WarmupCamera;
            _cameraPivot = _battleScene.CameraPivot;
            _playerSelector = _battleScene.PlayerSelector;
            _enemySelector = _battleScene.EnemySelector;
            // The first cut scene is rewired to the scene's appear camera. Its Animation becomes
            // the one MovieScene.IsPlaying checks, so _middleBossCutScenes[0] must already have at
            // least one Objects and one Animations slot.
            _middleBossCutScenes[0].Objects[0] = _battleScene.AppearCam;
            _middleBossCutScenes[0].Animations[0] = _battleScene.AppearCam.GetComponent<Animation>();
            _middleBossCutScenes[0].CameraPivot = _battleScene.AppearCamPivot;
            _middleBossCutScenes[0].CameraTarget = _battleScene.AppearCamTarget;
            _middleBossCutPrefabs = _battleScene.MiddleBossCutPrefabs;
        }
        /// <summary>
        /// 게임의 목표를 초기화합니다.
        /// </summary>
        public void InitializeGameGoal() {
            // 팀배틀에서
            GameGoalRecord gameGoalRecord = new GameGoalRecord();
            // Top-ranker goal: true while neither the main timer nor the bonus timer has run out.
            gameGoalRecord.Initialize(GetStringFromTable(102034),
                ResultIcons.TopRanker,
                () => {
                    return !_teamBattlePlayTimer.IsTimeOver() &&
                            !_teamBattleBonusPlayTimer.IsTimeOver();
                }
            );
            _gameGoal.AddGoal(gameGoalRecord);

            gameGoalRecord = new GameGoalRecord();
            // Upper-half goal: the two clauses together reduce to "bonus timer not over", whatever
            // the main timer's state.
            gameGoalRecord.Initialize(GetStringFromTable(102035),
                                      ResultIcons.UpperHalf,
                                      () => {
                                          return (!_teamBattlePlayTimer.IsTimeOver() &&
                                                  !_teamBattleBonusPlayTimer.IsTimeOver()) ||
                                                  (_teamBattlePlayTimer.IsTimeOver() &&
                                                  !_teamBattleBonusPlayTimer.IsTimeOver());
                                      }
                               );
            _gameGoal.AddGoal(gameGoalRecord);

            gameGoalRecord = new GameGoalRecord();
            // Survival goal: true while the bonus timer is not over, or when this client's own
            // player is dead.
            gameGoalRecord.Initialize(GetStringFromTable(102036),
                                      ResultIcons.Alive,
                                      () => {
                                          return (!_teamBattlePlayTimer.IsTimeOver() &&
                                                  !_teamBattleBonusPlayTimer.IsTimeOver()) ||

                                                  (_teamBattlePlayTimer.IsTimeOver() &&
                                                  !_teamBattleBonusPlayTimer.IsTimeOver()) ||
                                                  Sharing.MyPlayerSelf.IsDead;
                                      }
                               );
            _gameGoal.AddGoal(gameGoalRecord);
        }
        /// <summary>
        /// Get Combo Count
        /// </summary>
        /// <returns></returns>
        public int GetComboCount() {
            return _comboController.ComboCount;
        }
        /// <summary>
        /// Get Current Target
        /// </summary>
        /// <returns></returns>
        public SkillUser GetPlayerTarget() {
            // Forwards to the local squad; it throws NullReferenceException if called before Load
            // has created the squad.
            return _localSquad.GetPlayerTarget();
        }

        public Player GetSelectedPlayer() {
            return _localSquad.SelectedPlayer;
        }
        public Player FindPlayerBySessId(int sessId) {
            return _localSquad.FindSelfInMembers(sessId);
        }

        /// <summary>
        /// Returns 0 while the local squad does not exist yet, so UI code can call it during
        /// loading.
        /// </summary>
        public int GetSelectedPlayerIndex() {
            if (_localSquad == null) return 0;
            return _localSquad.SelectedPlayerIndex;
        }
        /// <summary>
        ///     리더를 뽑아옵니다. PvP 상대편이면 상대 스쿼드의 선택된 플레이어를,
        ///     아니면 로컬 스쿼드의 선택된 플레이어를 반환합니다.
        /// </summary>
        /// <param name="party">SkillUser to distinguish Parterner</param>
        /// <returns>Leader of Party</returns>
        public Player GetLeaderToParty(Player party) {
            // Is PVP SkillUser
            if (party.IsPvPEnemy()) {
                // A PvP opponent's leader is the remote squad's selected player; every other
                // player gets the local one.
                return _remoteSquad.SelectedPlayer;
            }
            return GetSelectedLocalPlayer();
        }
        public Player GetSelectedLocalPlayer() {
            return _localSquad.SelectedPlayer;
        }

        private void LateUpdate() {
            // CharActivities is only updated while fighting or in the victory sequence, so
            // loading, synchronization and defeat do not tick characters.
            if (_state == BattleState.Battle ||
                _state == BattleState.Victory) {
                CharActivities.OnUpdate();
            }
        }

        /// <summary>
        /// Resets the time scale to 1 so a slow-motion or paused scale cannot carry over into the
        /// next scene, and clears the singleton for the static handlers.
        /// </summary>
        private void OnDestroy() {
            StopBGMSound();

            _originalParty = null;
            SkillDefinitions.Instance.OnDestroy();

            _instance = null;

            TimeHelper.SetTimeScaleImmediately(1.0f);
        }

        /// <summary>
        /// 파괴시 서버에게 응답을 받지 못했을 경우에 호출됩니다.
        /// </summary>
        public void DoDisconnectDead(int sessId, bool bExcept) {
            // Marks players as disconnected-dead. With bExcept true, every player except sessId is
            // marked; with false, only the matching player is, and the loop stops at the first
            // match. It walks backward, so lower indices stay valid if the list shrinks during the
            // loop.
            for (int i = CharActivities.Players.Count - 1; i >= 0; i--) {
                Player player = CharActivities.Players[i] as Player;
                if (bExcept) {
                    if (player.Self.NetworkInfo.SessId != sessId) {
                        player.OnDisconnectDead();
                    }
                }
                else {
                    if (player.Self.NetworkInfo.SessId == sessId) {
                        player.OnDisconnectDead();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as DoDisconnectDead, but applied to the IsDead flags in
        /// Sharing.MultiuserParty, which cover users who have no Player object yet.
        /// </summary>
        private void DoMultiuserDead(int sessId, bool bExcept) {
            for (int i = 0; i < Sharing.MultiuserParty.Count; i++) {
                if (bExcept) {
                    if (Sharing.MultiuserParty[i].NetworkInfo.SessId != sessId) {
                        Sharing.MultiuserParty[i].IsDead = true;
                    }
                }
                else {
                    if (Sharing.MultiuserParty[i].NetworkInfo.SessId == sessId) {
                        Sharing.MultiuserParty[i].IsDead = true;
                        break;
                    }
                }
            }
        }

        #region Raid
        /// <summary>
        /// Reports the damage dealt in this raid session: for example, a remaining HP of 10000 at
        /// entry and 7500 now sends 2500.
        /// </summary>
        private void OnRaidBattleFinished() {
            StopBGMSound();

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            // The boss HP is read as a float and cast to int before the subtraction, so fractional
            // HP is dropped.
            int damage = Sharing.RaidInformation.bossRemainHp - (int)CharActivities.Boss.GetStatus(StatusType.Hitpoint);
            HttpManager.Instance.CallFriendRaidEnd(Sharing.RaidInformation.srl, damage);
        }
        #endregion

        #region Multiplay
        private void OnMultiplayFinished() {
            StopBGMSound();
        }
        #endregion

        /// <summary>
        /// PvP Position
        /// </summary>
        private void ActivatePvP() {
            // Fixed spawn points, three per side, so each side can hold at most three members; a
            // fourth would index past these arrays.
            Vector3[] positions = new Vector3[] { new Vector3(-7.0f, 0.0f, -7.0f),
                                                  new Vector3(-7.0f, 0.0f, -10.0f),
                                                  new Vector3(-10.0f, 0.0f,-7.0f)  };
            Vector3[] enemyPositions = new Vector3[] { new Vector3(7.0f, 0.0f, 7.0f),
                                                  new Vector3(7.0f, 0.0f, 10.0f),
                                                  new Vector3(10.0f, 0.0f, 7.0f)  };

            // Load calls this for every mode. The local team takes the side picked by
            // IsPvPPositionAtRight and the PvP players take the other, and both turn to face the
            // origin. The second loop only does work when PvPPlayers has entries.
            for (int i = 0; i < CharActivities.Players.Count; i++) {
                if (UserGoodsInfo.IsPvPPositionAtRight) {
                    CharActivities.Players[i].NavAgent.Warp(enemyPositions[i]);
                }
                else {
                    CharActivities.Players[i].NavAgent.Warp(positions[i]);
                }
                CharActivities.Players[i].Transform.LookAt(Vector3.zero);
            }
            for (int i = 0; i < CharActivities.PvPPlayers.Count; i++) {
                if (UserGoodsInfo.IsPvPPositionAtRight) {
                    CharActivities.PvPPlayers[i].NavAgent.Warp(positions[i]);
                }
                else {
                    CharActivities.PvPPlayers[i].NavAgent.Warp(enemyPositions[i]);
                }
                CharActivities.PvPPlayers[i].Transform.LookAt(Vector3.zero);
            }
        }
        /// <summary>
        /// Get original party index.
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        public int GetOriginalPartyIndex(Player player) {
            // Matches by definition index and returns the first hit, or -1 when the player's
            // character is not in the original party.
            for (int i = 0; i < _originalParty.Length; i++) {
                if (_originalParty[i].Definition.Index == player.Definition.Index)
                    return i;
            }

            return -1;
        }
        /// <summary>
        /// get player according to index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Player GetPlayer(int index) {
            // Throws IndexOutOfRangeException for an index outside the party size.
            return _originalParty[index];
        }
        /// <summary>
        /// Handles a user who dropped off unexpectedly. Casting _state below 1 picks out the early
        /// states, where the Korean note says the server does not answer during load. If the
        /// dropped session is this client's own, every other user is marked dead instead, because
        /// from this client's view all of them are gone.
        /// </summary>
        public void OnUnnaturalDisconnect(int sessId) {
            if ((int)_state < 1) {
                // Sever doesn't respond during load.

                if (Sharing.MyPlayerSelf.NetworkInfo.SessId == sessId) {
                    DoDisconnectDead(sessId, true);
                    DoMultiuserDead(sessId, true);
                }
                else {
                    DoDisconnectDead(sessId, false);
                    DoMultiuserDead(sessId, false);
                }
            }
            else {
                // Player[] is dead

                if (Sharing.MyPlayerSelf.NetworkInfo.SessId == sessId) {
                    DoDisconnectDead(sessId, true);
                }
                else {
                    DoDisconnectDead(sessId, false);
                }
                // After the deaths, if any player remains, the first one in CharActivities.Players
                // may be told that the multiuser leader changed.
                if (CharActivities.Players.Count > 0) {
                    bool firstPlayerExists = CharActivities.Players[0];
                    if (firstPlayerExists != Player.IsMultiuserLeader) {
                        Player playerCom = CharActivities.Players[0] as Player;
                        playerCom.OnMultiuserLeaderChanged();
                    }
                }

                // Multiuser Master changed
                if (Sharing.IsMultiuser) {
                    // When the master is the one who left, a new one is chosen. The loop does not
                    // break, so the last living member in list order wins: with [A (master, left),
                    // B, C], C becomes master.
                    if (Sharing.MultiuserMaster.NetworkInfo.SessId == sessId) {
                        for (int i = 0; i < Sharing.MultiuserParty.Count; i++) {
                            if (!Sharing.MultiuserParty[i].IsDead &&
                                Sharing.MultiuserParty[i].NetworkInfo.SessId != sessId) {
                                Sharing.MultiuserMaster = Sharing.MultiuserParty[i];
                            }
                        }
                    }
                }
            }
        }

        public string SetCurWaitUserInfoText() {
            return _waitUserInfo.SetText();
        }

        public bool IsWaveDelaying() {
            return Waves.Instance.IsFirstSpawnDelaying();
        }
        public bool IsDelayedEnemiesRemain() {
            return Waves.Instance.IsDelayedEnemiesRemain();
        }

        /// <summary>
        /// 전투 시작할 때 불리는 메서드입니다.
        /// </summary>
        public void StartBattle() {
            // PvP waits for the start handshake and multiuser waits for every member's prepare
            // flag; only single-player modes start immediately.
            if (Sharing.IsPvPMode)
                StartCoroutine(StartPvPBattle());
            else if (Sharing.IsMultiuser) {
                Debug.Log("Team Battle");
                StartCoroutine(StartTeamBattle());
            }
            else
                StartBattleInternal();
        }

        /// <summary>
        /// Sends this client's prepare flag, marks it locally, then polls every frame until every
        /// MultiuserParty member is flagged through OnTeamBattlePrepare. It hands off to the UI
        /// countdown and does not call StartBattleInternal itself.
        /// </summary>
        IEnumerator StartTeamBattle() {
            SocketP2PProtocol.SendTeamBattlePrepare(Sharing.Party[0].NetworkInfo.SessId);
            Sharing.MyPlayerSelf.NetworkInfo.IsTeamBattlePrepare = true;
            UIBattle.Instance.ActiveTeamBattleCounter();
            while (true) {
                bool isAllPrepared = true;
                for (int i = 0; i < Sharing.MultiuserParty.Count; i++) {
                    if (Sharing.MultiuserParty[i].NetworkInfo.IsTeamBattlePrepare == false) {
                        isAllPrepared = false;
                        break;
                    }
                }

                if (isAllPrepared) {
                    UIBattle.Instance.StartTeamBattleCount();
                    break;
                }
                yield return null;
            }
            Debug.Log("Players All Ready");
        }

        /// <summary>
        /// In case of PvP, delayed a few seconds to start.
        /// </summary>
        public IEnumerator StartPvPBattle() {
            // Waits 5 seconds, then sets the request flag so SendReadyToPvPStart starts answering,
            // and resends the start message every frame until the opponent confirms. The 20-second
            // budget is reduced by the scaled Time.deltaTime, so at time scale 2 it lasts about 10
            // seconds. On timeout the opponent becomes AI.
            float TimeOut = 20.0f;
            yield return new WaitForSeconds(5.0f);
            _bReqStagePrepared = true;
            while (!_isStagePrepared) {
                // Send msg to other
                SocketP2PProtocol.SendStart();

                TimeOut -= Time.deltaTime;
                // In AI mode no opponent can answer, so the loop stops after the first send and
                // the battle starts.
                if (Sharing.IsPvPAIMode)
                    break;

                if (TimeOut <= 0f) {
                    // Switch to PvPAI mode
                    ChangePlayerInfoToPvPAI();
                    SocketP2PProtocol.SendDisconnectToTimeOut();
                    break;
                }
                yield return null;
            }
            StartBattleInternal();
        }
        public void SetStagePrepared() {
            _isStagePrepared = true;
        }

        /// <summary>
        /// Answers the opponent's start message only after this client's own StartPvPBattle has set
        /// the request flag, so neither side confirms before it is ready.
        /// </summary>
        public void SendReadyToPvPStart() {
            if (IsReqStagePrepared)
                SocketP2PProtocol.SendReadyToPvPStart();
        }

        /// <summary>
        /// if time out, you change the server to PVPAI
        /// </summary>
        public void DisconnectToTimeOut() {
            // Switches the opponent to AI, leaves the lobby server, and marks the stage prepared,
            // which lets StartPvPBattle's loop end on its next check.
            ChangePlayerInfoToPvPAI();
            SocketLobbyProtocol.SendOut(UserGoodsInfo.ServerIndex);
            _isStagePrepared = true;
        }

        #region TeamBattle
        /// <summary>
        /// Bonus time has run out, so the survival battle is ended by killing every enemy. The flag
        /// records that the finish did not happen inside the bonus time.
        /// </summary>
        private void TimeOverTeamBattleBonusPlayTime(object obj) {
            Sharing.DoesTeamBattleFinishInBonusPlayTime = false;
            InstantaneousDeathTelegram telegram = new InstantaneousDeathTelegram();
            MessageDispatcher.Instance.DispatchAllEnemy(null, telegram);
            Debug.Log(MyDebugHelper.Colored("TimeOverTeamBattleBonusPlayTime()"));
        }
        /// <summary>
        /// Main survival time is over, so the 30-second bonus timer starts, using scaled time, and
        /// chains to TimeOverTeamBattleBonusPlayTime when it runs out.
        /// </summary>
        private void TimeOverTeamBattlePlayTime(object obj) {
            _teamBattleBonusPlayTimer.DoesRealTimeDeltaUse = false;
            _teamBattleBonusPlayTimer.SetTimer(_teamBattleBonusPlayTimeInSurvivorMode);
            _teamBattleBonusPlayTimer.SetTimeOverAction(this, TimeOverTeamBattleBonusPlayTime);

            Sharing.DoesTeamBattleFinishInBonusPlayTime = true;
            Debug.Log(MyDebugHelper.Colored("void TimeOverTeamBattlePlayTime(object obj)"));
        }
        #endregion
        /// <summary>
        /// The play timers are paused and resumed rather than reset, so a revival continues from
        /// the time already counted.
        /// </summary>
        private void TurnOnPlayTimer() {
            _playTimer.Resume();
        }
        private void TurnOffPlayTimer() {
            _playTimer.Pause();
        }
        private void TurnOnPvPPlayTimer() {
            _pvpPlayTimer.Resume();
        }
        private void TurnOffPvPPlayTimer() {
            _pvpPlayTimer.Pause();
        }

        /// <summary>
        /// Set playerSelector (model) into BattleManager.
        /// </summary>
        /// <param name="playerSelector"></param>
        public void SetPlayerSelector(PlayerSelector playerSelector) {
            _playerSelector = playerSelector;
        }

        /// <summary>
        /// Start Battle(Channels original PartyMember indices and spawn timings into Characterman)
        /// </summary>
        public void StartBattleInternal() {
            // Starts combat in this order: restore the camera view and register the UI buttons,
            // hide the selector and portal, stop any waiting sync coroutine, start the mode's
            // timers and UI, set _state to Battle, then start the squads, and then the enemies or
            // the boss.
            _bLastEnmeyDead = false;

            // The saved camera index is read twice, once for the camera and once for the
            // view-number UI; both read the same key.
            int currentSavedCameraView = PlayerPrefs.GetInt("CameraTypeIndex");
            OffsetFollowCamera.Instance.ChangeCameraInfoToMode(OFCameraType.GameView, currentSavedCameraView);

            int savedCameraTypeIndex = PlayerPrefs.GetInt("CameraTypeIndex");
            UIBattle.Instance.SetCameraViewNumber(savedCameraTypeIndex);

            UIBattle.Instance.RegisterChangeViewAction(ChangeCameraViewText);
            UIBattle.Instance.RegisterChangeTacticsAction(ChangeTactics);
            UIBattle.Instance.RegisterChangeGamePlayTimeScale(ChangeTimeScale);
            _playerSelector.gameObject.SetActive(false);
            if (_infinityPortal != null) {
                _infinityPortal.SetActive(false);
            }

            // A non-master client may still be in WaitForStart. Stopping it here keeps it from
            // calling StartBattle again after the battle has begun.
            if (_syncRoutine != null) {
                StopCoroutine(_syncRoutine);
                _syncRoutine = null;
            }

            switch (Sharing.GetCurrentGamePlayMode()) {
                case GamePlayMode.Stage:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                    StartPlayTime();
                    UIBattle.Instance.ShowTimerAndWaveCounter(true);
                    _enemySelector.Pivot = GetPlayerTarget();
                    break;
                case GamePlayMode.TeamBattle:
                    UISystem.Instance.Show(false, string.Empty);

                    UIBattle.Instance.ShowChangeViewButton();
                    BattleStatistics.Instance.SetRecordsDefaultValue();

                    // The survival limit timer is set for both team-battle modes, but its
                    // time-over callback only matters for survival.
                    _teamBattlePlayTimer.SetTimer(_teamBattleLimitPlayTimeInSurvivorMode);
                    _teamBattlePlayTimer.SetTimeOverAction(this, TimeOverTeamBattlePlayTime);

                    StartPlayTime();
                    UIBattle.Instance.ShowTimerAndWaveCounter(true);
                    _enemySelector.Pivot = GetPlayerTarget();
                    break;
                case GamePlayMode.PvP:
                    StartPvPPlayTime();
                    UIBattle.Instance.PvPHPGauge.gameObject.SetActive(true);
                    UIBattle.Instance.ShowPvPTimer(true);
                    _enemySelector.Pivot = GetPlayerTarget();
                    break;
                case GamePlayMode.Tutorial:
                    UIBattle.Instance.HidePauseButton();
                    UIBattle.Instance.ShowTimerAndWaveCounter(true);
                    _enemySelector.Pivot = GetPlayerTarget();
                    break;
            }

            switch (Sharing.GetCurrentGamePlayMode()) {
                case GamePlayMode.Stage:
                case GamePlayMode.TeamBattle:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                case GamePlayMode.Tutorial:
                    UIBattle.Instance.ShowInterface(true, _localSquad.GetMemeberCount(), Waves.Instance.WaveLength);
                    TurnOnPlayTimer();
                    UIBattle.Instance.ShowChangeViewButton();
                    UIBattle.Instance.ShowWaveClearCounter(Waves.Instance.CurrentWaveIndex);
                    break;
                case GamePlayMode.PvP:
                    UIBattle.Instance.ShowInterface(true, _localSquad.GetMemeberCount(), 0);
                    TurnOnPvPPlayTimer();
                    // The PvP countdown is loaded after Resume and switched to real-time delta, so
                    // the 2x PvP speed does not shorten the match.
                    _pvpPlayTimer.SetTimer(Sharing.timeLimitCount);
                    _pvpPlayTimer.DoesRealTimeDeltaUse = true;
                    UIBattle.Instance.HideWaveClearCounter2();
                    UIBattle.Instance.ShowChangeViewButton();
                    break;
                case GamePlayMode.Raid:
                    UIBattle.Instance.ShowInterface(false, _localSquad.GetMemeberCount(), Waves.Instance.WaveLength);
                    TurnOnPlayTimer();
                    UIBattle.Instance.ShowChangeViewButton();
                    break;
            }

            UIBattle.Instance.HideStageStart();

            // _state becomes Battle before the squads start, so Update's wave check and
            // LateUpdate's character updates begin with the next frame.
            _state = BattleState.Battle;
            _localSquad.ClearSwitchSelectedPlayerCommand();
            _localSquad.SwitchLeaderPlayerMark();
            _localSquad.SetRigidbody();

            if (Sharing.IsPvPMode) {
                // In PvP the remote squad is only started by this client when the opponent is AI.
                if (Sharing.IsPvPAIMode == true)
                    _remoteSquad.StartBattle();
                _localSquad.StartBattle();
            }
            else if (!Sharing.IsPvPMode) {
                _localSquad.StartBattle();
                if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial) {
                    _tutorialController.StartController();
                }
            }
            // ENEMY HAS NO BOSS
            if (CharActivities.Boss == null) {
                // Without a boss, regular enemies start, and enemies whose first delay is zero are
                // started by hand, as the Korean note explains.
                _enemyMan.StartBattle();

                // check to start delayed enemies timing
                // Enemy Start에서 처리하기엔 Enemy가 Create 되는 시점에
                // FirstDelayTime을 체크하여 Enemy들의 Start 타이밍을 잡으므로
                // Start 정상 실행되지 않아서, FirstDelayTime이 0 일 때
                // 딜레이되는 Enemy의 Start 처리.
                Waves.Instance.StartBattleForDelayedEnemies();
            }
            // ENEMY HAS BOSS
            else {
                // The boss's camera dummy pose is stored in the enemy manager; Victory later
                // places the result camera there.
                _enemyMan.SetCameraDummyPivot(CharActivities.Boss.CameraDummyPivot.position,
                                              CharActivities.Boss.CameraDummyPivot.rotation);
                CharActivities.Boss.StartBattle();
                // Boss hits feed the same combo counter as regular enemies through AddComboCount.
                CharActivities.Boss.SetOnDamegeCompleteEvent(AddComboCount);
            }
        }

        public void OnBossBattleStarted() {
            _localSquad.OnBossBattleStarted();
        }

        /// <summary>
        /// if time out, switch mode
        /// </summary>
        public void ChangePlayerInfoToPvPAI() {
            Sharing.IsPvPAIMode = true;
            _remoteSquad.ChangePlayerInfoToPvPAI();
        }

        public void CheckPvPFinish() {
            // Checks the alive state of both sides and starts the finish sequence when either side
            // has nobody left.
            if (!Sharing.IsPvPMode) { return; }
            bool isNoPlayer = CharActivities.IsPlayersAlive() == false;
            bool isNoPvPPlayer = CharActivities.IsPvPPlayersAlive() == false;
            if (isNoPlayer || isNoPvPPlayer) {
                StartCheckPvPFinished();
            }
        }

        public void StartCheckPvPFinished() {
            _checkPvPFinishWait = new WaitForSeconds(1.0f);
            if (!Sharing.IsPvPMode) {
                Debug.LogWarning("this is not pvp mode");
            }

            // Only acts while fighting. Moving _state to Finish means further calls in the same
            // battle do not start a second CheckPvPFinished.
            if (_state == BattleState.Battle) {
                _playerSelector.gameObject.SetActive(false);
                UIBattle.Instance.ShowInterface(false, _localSquad.GetMemeberCount(), 0);

                TurnOffPlayTimer();
                TurnOffPvPPlayTimer();

                _state = BattleState.Finish;

                StartCoroutine(CheckPvPFinished());
            }
        }
        /// <summary>
        /// 무한 던전이 종료될 때 호출됩니다.
        /// clearType = 0 : 패배
        /// clearType = 1 : 승리
        /// clearType = 99 : 그만두기
        /// </summary>
        /// <param name="mailLists">
        /// 패배시에는 null입니다.
        /// </param>
        public void FinishInfinityDungeon(int clearType, int isFirstClear,
            int stageIndex, ServerMailItem[] mailLists) {

            // Shows the infinity-dungeon result for clearType 1 (win), 0 (loss) or 99 (quit). The
            // win branch uses UIBattleResult without creating it; on the victory path Victory
            // creates the panel before sending the finish request.
            UIIndicator.Instance.Hide();

            if (clearType == 1) {
                SoundManager.Instance.PlayBGMOnce("BGM_Win", 0.0f);

                TRInfinityDungeon infinityDungeon =
                    Tables.Instance.GetInfinityDungeon(stageIndex);
                // A missing table row ends the app with a message rather than showing a result.
                if (infinityDungeon == null) {
                    AppHelper.Quit("Could not find infinityDungeon: " +
                        stageIndex);
                    return;
                }

                string name =
                    InfinityDungeonManager.Instance.
                    GetCurrentInfinityDungeonName();

                bool isFirstClearB = isFirstClear > 0 ? true : false;
                int descTextIndex = 0;
                int resourceType = infinityDungeon.ResType;
                int resourceValue = infinityDungeon.ResValue;
                int resourceCount = infinityDungeon.ResCount;
                // The reward and description text come from the first-clear columns when
                // isFirstClear is positive, and from the repeat columns otherwise. The table
                // indices 745007 and 745008 select the matching text.
                if (isFirstClearB) {
                    resourceType = infinityDungeon.ResType;
                    resourceValue = infinityDungeon.ResValue;
                    resourceCount = infinityDungeon.ResCount;
                    descTextIndex = 745007;
                }
                else {
                    resourceType = infinityDungeon.RepeatResType;
                    resourceValue = infinityDungeon.RepeatResValue;
                    resourceCount = infinityDungeon.RepeatResCount;
                    descTextIndex = 745008;
                }

                UIBattleResult.HideRetryButton();
                UIBattleResult.HideNextButton();
                UIBattleResult.SetResultText(AssetBundleLoader.Instance.LoadSprite("ingame_result_text_result"));
                UIBattleResult.SetRewardDesc(GetStringFromTable(descTextIndex));
                UIBattleResult.SetScroll(false);
                UIBattleResult.CreateReward(resourceType, resourceValue, resourceCount);
                UIBattleResult.Show(name, true, false, false, false, true, true, true);
            }
            else if (clearType == 0) {
                // A loss needs the fail panel, which may not have been created yet in this scene.
                CreateUIMissionFailIfNotExist();
                string name =
                             InfinityDungeonManager.Instance.
                             GetCurrentInfinityDungeonName();

                UIMissionFail.SetMapButtonName(GetStringFromTable(745017));
                UIMissionFail.Show(name, GetPlayTime(), true, false);
            }
            else if (clearType == 99) {
                // 던전을 클리어하지 못했고 그만두기 선택
                OnExitInfinityDungeon();
            }
        }

        /// <summary>
        /// 무한 던전 화면 두 개에서 모두 방을 나가면 호출됩니다.
        /// </summary>
        public void ExitInfinityDungeon() {
            int infinityDungeonIndex =
                InfinityDungeonManager.Instance.CurrentInfinityDungeonIndex;
            string playerIndexList = GetPlayerIndexListInParty();
            // clearType 99 tells the server the player quit; the server's answer later reaches
            // FinishInfinityDungeon's 99 branch if it is passed the same type.
            int clearType = 99;
            int playerIndex =
                InfinityDungeonManager.Instance.CurrentPlayerIndex;
            int floor = StageHelper.GetInfinityDungeonFloor(
                infinityDungeonIndex);
            string playTime =
                GetPlayTime2();
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallFinishInfinityDungeon(clearType,
                playerIndex,
                floor,
                playTime,
                infinityDungeonIndex,
                Sharing.InGameHash);
        }

        /// <summary>
        /// 서버와 상호 작용을 모두 완료하고 로비로 돌아갑니다.
        /// </summary>
        public void OnExitInfinityDungeon() {
            UIBattle.Instance.GoBackToLobby();
        }

        /// <summary>
        /// Shows the team-battle result from the server mail. With result 1, the general
        /// team-battle record counts are added, and doesDailyQuestAdd turns false, which also lets
        /// survival look up the failed-goal title. The per-mode records are only added on the first
        /// call in this scene.
        /// </summary>
        public void TeamBattleFinished(ResultMails mail) {
            SoundManager.Instance.PlayBGMOnce("BGM_Win", 0.0f);

            BattleMode teamMode = (BattleMode)StageHelper.GetTeamBattleMode();
            bool doesDailyQuestAdd = true;
            // 업적 - 통합
            if (mail.result == 1) {
                doesDailyQuestAdd = false;
                switch (teamMode) {
                    case BattleMode.Boss:
                    case BattleMode.Survival:
                        MissionManager.Instance.
                            IncreasePlayRecordCountAllPeriod(
                            PlayRecordType.TeamBattle, 1);
                        QuestManager.Instance.IncreasePlayRecordCount(
                            PlayRecordType.TeamBattle, 1);
                        AffinityQuestManager.Instance.IncreasePlayRecordCount(
                            PlayRecordType.TeamBattle, 1);
                        break;
                }
            }

            string resultTime = string.Empty;
            bool doesSurvivorBonusShow = false;
            bool doesSurvivorBonusShake = false;
            switch (teamMode) {
                case BattleMode.Boss:
                    // 업적
                    {
                        if (_bFirstTeamBattleFinish) {
                            _bFirstTeamBattleFinish = false;
                            MissionManager.Instance.
                                IncreasePlayRecordCountAllPeriod(
                                PlayRecordType.TeamBattleBoss, 1);
                            QuestManager.Instance.IncreasePlayRecordCount(
                                    PlayRecordType.TeamBattleBoss, 1);
                            AffinityQuestManager.Instance.IncreasePlayRecordCount(
                                    PlayRecordType.TeamBattleBoss, 1);
                        }
                    }
                    resultTime = GetPlayTime();
                    doesSurvivorBonusShow = true;
                    doesSurvivorBonusShake = true;
                    break;
                case BattleMode.Survival:
                    // 업적
                    {
                        if (_bFirstTeamBattleFinish) {
                            _bFirstTeamBattleFinish = false;
                            MissionManager.Instance.
                                IncreasePlayRecordCountAllPeriod(
                                PlayRecordType.TeamBattleSurvive, 1);
                            QuestManager.Instance.IncreasePlayRecordCount(
                                    PlayRecordType.TeamBattleSurvive, 1);
                            AffinityQuestManager.Instance.IncreasePlayRecordCount(
                                    PlayRecordType.TeamBattleSurvive, 1);
                        }
                    }
                    resultTime = GetSurvivorTeamBattlePlayTime();
                    doesSurvivorBonusShow = false;
                    doesSurvivorBonusShake = false;
                    break;
            }

            string failedReason = string.Empty;
            switch (teamMode) {
                case BattleMode.Boss:
                    break;
                case BattleMode.Survival:
                    // The goal title is only looked up when result was 1; it comes from the goal
                    // record that matches the server's resultType.
                    if (!doesDailyQuestAdd) {
                        GameGoalRecord goalRecord =
                        _gameGoal.GetGameGoalRecordWithResultType(
                            mail.resultType);
                        failedReason = goalRecord.GoalTitle;
                    }
                    break;
            }

            bool isPlaying = this.State == BattleState.Battle ? true : false;
            _uiTeamBattleResult.gameObject.SetActive(true);
            // Difficulty is passed zero-based, so difficulty 2 becomes enum value 1.
            _uiTeamBattleResult.Activate(mail, teamMode,
                         (TeamBattleDifficulty)
                         (StageHelper.GetTeamBattleDifficulty() - 1),
                         resultTime,
                         failedReason,
                         doesSurvivorBonusShow,
                         doesSurvivorBonusShake,
                         isPlaying,
                         doesDailyQuestAdd);

        }

        /// <summary>
        /// Survival time as mm:ss. Both timers over gives 300 + 30 = 330, i.e. "05:30". Only the
        /// main one over, with 12 bonus seconds elapsed, gives 312, i.e. "05:12". Otherwise it is
        /// the elapsed main time, e.g. 185, i.e. "03:05".
        /// </summary>
        private string GetSurvivorTeamBattlePlayTime() {
            float playTime = 0.0f;
            if (_teamBattlePlayTimer.IsTimeOver() &&
                _teamBattleBonusPlayTimer.IsTimeOver()) {
                playTime = _teamBattlePlayTimer.MaxTime +
                           _teamBattleBonusPlayTimer.MaxTime;
            }
            else if (_teamBattlePlayTimer.IsTimeOver()) {
                playTime = _teamBattlePlayTimer.MaxTime +
                           _teamBattleBonusPlayTimer.ElapsedTime;
            }
            else {
                playTime = _teamBattlePlayTimer.ElapsedTime;
            }
            return GetPlayTime((int)playTime);
        }

        /// <summary>
        /// When a PvP battle finished,
        /// check whether victory or defeat and
        /// call a result panel.
        /// </summary>
        private IEnumerator CheckPvPFinished() {
            // Decides the PvP winner once per frame. If a side is empty, the result is a win only
            // when the local side still has players and the opponent has none, so both empty is a
            // loss. Otherwise the HP fractions are compared on each frame until the timer runs
            // out.
            bool IsVictory = true;
            while (true) {
                bool isNoPlayer = CharActivities.Players.Count == 0;
                bool isNoPvPPlayer = CharActivities.PvPPlayers.Count == 0;
                IsVictory = (!isNoPlayer && isNoPvPPlayer);
                if (isNoPlayer || isNoPvPPlayer) {
                    break;
                }
                // Example: 1200/3000 = 0.4 against 900/2700 ≈ 0.333 is a win; equal fractions
                // count as a loss because the test is strict.
                float playerHPProb = GetCurrentHPToPlayer() / GetMaxHPToPlayer();
                float pvpPlayerHPProb = GetCurrentHPToEnmey() / GetMaxHPToPvPEnemy();
                IsVictory = playerHPProb > pvpPlayerHPProb;
                if (_pvpPlayTimer.IsTimeOver()) {
                    break;
                }
                yield return null;
            }
            // A one-second pause before the state changes, using the wait created in
            // StartCheckPvPFinished.
            yield return _checkPvPFinishWait;
            if (IsVictory == true) {
                _state = BattleState.Victory;
            }
            else {
                _state = BattleState.Defeat;
            }
            UIPvPResult.Instance.SetResult(IsVictory);
            StartCoroutine(PvPResult());
        }

        /// <summary>
        /// Runs the PvP ending: makes sure the result panel exists, hides the PvP HUD, records the
        /// clear time, fades to black, lines up both teams and the camera, fades in, adds the play
        /// records, and then asks the server for the result, which arrives in OnShowPvPResult.
        /// </summary>
        private IEnumerator PvPResult() {
            if (UIPvPResult.Instance == null) {
                AppHelper.AddChild(_parentObj,
                    AppHelper.LoadResource(Bundles.Ingame, "PvpResult")
                                 as GameObject);
            }
            UIBattle.Instance.ShowPvPTimer(false);
            UIBattle.Instance.PvPHPGauge.gameObject.SetActive(false);

            CalculatePvPPlayTime();

            UIFadeInOut.Instance.FadeOut(Color.black, 0.8f);
            while (!UIFadeInOut.Instance.IsFadeOut) {
                yield return null;
            }
            _localSquad.HideLeaderPlayerMark();
            ChangePlayerPositionResultToPvP();

            // The camera pivot goes one unit in front of the selected player on a win, or of the
            // first squad member on a loss, and looks back at that player.
            if (_state == BattleState.Victory)
                _cameraPivot.position = _localSquad.SelectedPlayer.Transform.position + _localSquad.SelectedPlayer.Transform.forward;
            else
                _cameraPivot.position = _localSquad.Members[0].Transform.position + _localSquad.Members[0].Transform.forward;

            if (_state == BattleState.Victory)
                _cameraPivot.LookAt(_localSquad.SelectedPlayer.Transform, Vector3.up);
            else
                _cameraPivot.LookAt(_localSquad.Members[0].Transform, Vector3.up);

            OffsetFollowCamera.Instance.IsApplyRotation = true;
            OffsetFollowCamera.Instance.RotationChangeDumping = 1.0f;
            OffsetFollowCamera.Instance.ChangeCameraInfo(OFCameraType.Victory, 0);

            UIFadeInOut.Instance.FadeIn(0.5f);
            while (!UIFadeInOut.Instance.IsFadeIn) {
                yield return null;
            }

            MissionManager.Instance.
                IncreasePlayRecordCountAllPeriod(PlayRecordType.PvP, 1);
            QuestManager.Instance.IncreasePlayRecordCount(
                                            PlayRecordType.PvP, 1);
            AffinityQuestManager.Instance.IncreasePlayRecordCount(
                                            PlayRecordType.PvP, 1);
            if (_state == BattleState.Victory) {
                MissionManager.Instance.
                    IncreasePlayRecordCountAllPeriod(PlayRecordType.PvPWin, 1);
                QuestManager.Instance.IncreasePlayRecordCount(
                                            PlayRecordType.PvPWin, 1);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(
                                            PlayRecordType.PvPWin, 1);
                for (int i = 0; i < CharActivities.Players.Count; i++) {
                    Player player = CharActivities.Players[i] as Player;
                    player.StartVictory();
                }
            }
            // The winners' list decides whose animations are waited for: the local players on
            // Victory, the PvP players on Defeat.
            List<SkillUser> victoryTeamPlayers = new List<SkillUser>();
            if (_state == BattleState.Victory)
                victoryTeamPlayers = CharActivities.Players;
            else if (_state == BattleState.Defeat)
                victoryTeamPlayers = CharActivities.PvPPlayers;

            // Checks up to about 200 times whether every winning player has reached the none state
            // before the server request is sent.
            int count = 0;
            while (true) {
                bool bAllClear = true;
                for (int i = 0; i < victoryTeamPlayers.Count; i++) {
                    Player player = victoryTeamPlayers[i] as Player;
                    if (!player.IsNoneState) {
                        bAllClear = false;
                        break;
                    }
                }
                if (bAllClear) {
                    break;
                }
                if (count++ > 200) {
                    break;
                }
            }

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            bool IsWin = (BattleState.Victory == _state);
            HttpManager.Instance.CallPvPResult(IsWin, Sharing.roomSessId, Sharing.InGameHash);
        }

        /// <summary>
        /// Get Current HP To Players
        /// </summary>
        /// <returns></returns>
        public float GetCurrentHPToPlayer() {
            // Sums current HP over CharActivities.Players; with no players the result is 0.
            float hp = 0f;

            for (int i = 0; i < CharActivities.Players.Count; i++) {
                hp += CharActivities.Players[i].GetStatus(StatusType.Hitpoint);
            }
            return hp;
        }
        /// <summary>
        /// Get Current HP To PvPEnemy
        /// </summary>
        /// <returns></returns>
        public float GetCurrentHPToEnmey() {
            float hp = 0f;

            for (int i = 0; i < CharActivities.PvPPlayers.Count; i++) {
                hp += CharActivities.PvPPlayers[i].GetStatus(StatusType.Hitpoint);
            }
            return hp;
        }
        /// <summary>
        /// Get Max HP To Players
        /// </summary>
        /// <returns></returns>
        public float GetMaxHPToPlayer() {
            // The maximum covers every squad member, so the fraction in CheckPvPFinished falls as
            // members are damaged or lost.
            float returnValue = 0f;

            for (int i = 0; i < _localSquad.Members.Count; i++) {
                returnValue += _localSquad.Members[i].MaxHitpoint;
            }

            return returnValue;
        }

        public float GetMaxHPToPvPEnemy() {
            float returnValue = 0f;

            for (int i = 0; i < _remoteSquad.Members.Count; i++) {
                returnValue += _remoteSquad.Members[i].MaxHitpoint;
            }

            return returnValue;
        }

        /// <summary>
        /// Mission Fail
        /// </summary>
        public void OnMissionFail() {
            // Sets Defeat and stops both timers before the fail sequence, so the displayed time
            // stays where the defeat happened.
            _state = BattleState.Defeat;
            TurnOffPlayTimer();
            TurnOffPvPPlayTimer();
            StartCoroutine(MissionFail());
        }

        /// <summary>
        /// Applies the PvP result received from the server
        /// and shows the result panel.
        /// </summary>
        /// <param name="pvpResultData"></param>
        public void OnShowPvPResult(PvPResultData pvpResultData) {
            // Zero current wins picks the losing music; otherwise the win is logged with the
            // current win count.
            if (pvpResultData.currentWins == 0) {
                SoundManager.Instance.PlayBGMOnce("BGM_Lose", 0.0f);
            }
            else {
                SoundManager.Instance.PlayBGMOnce("BGM_Win", 0.0f);
                AdbrixManager.Log(AdbrixCategory.PvPWin, pvpResultData.currentWins.ToString());
            }
            // The old rank must be compared before UserGoodsInfo.Rank is overwritten below, or a
            // rank-up would never be logged.
            if (UserGoodsInfo.Rank < pvpResultData.rank)
                AdbrixManager.Log(AdbrixCategory.PvPLeagueUp, pvpResultData.rank.ToString());

            UIIndicator.Instance.Hide();
            TurnOffPlayTimer();
            TurnOffPvPPlayTimer();
            UIPvPResult.Instance.SetRankPoint(pvpResultData.appendRankPoint);
            UIPvPResult.Instance.SetRankImage(pvpResultData.rank);
            UIPvPResult.Instance.SetHonorPoint(pvpResultData.appendHonorPoint);

            // The battle count is incremented locally, while the other season values are copied
            // from the server result.
            Sharing.SeasonInfoData.userInfo.battleCount++;
            Sharing.SeasonInfoData.userInfo.rankInfo.Point = pvpResultData.rankPoint;
            Sharing.SeasonInfoData.userInfo.battleWin = pvpResultData.battleWin;
            Sharing.SeasonInfoData.userInfo.currentWins = pvpResultData.currentWins;

            UserGoodsInfo.RankPoint = pvpResultData.rankPoint;
            UserGoodsInfo.Rank = pvpResultData.rank;
            UserGoodsInfo.HonorPoint = pvpResultData.honorPoint;
            StartCoroutine(ShowPvPResult());
        }

        void StartPvPPlayTime() {
            _pvpStartTime = Time.realtimeSinceStartup;
        }

        void CalculatePvPPlayTime() {

            // Clear time uses TimeSpan.Minutes, which leaves out whole hours, so 3725 seconds
            // shows "02:05".
            float clearTime = Time.realtimeSinceStartup - _pvpStartTime;
            TimeSpan currentTime = TimeSpan.FromSeconds((int)clearTime);
            string clearTimeString = string.Format("{0:D2}:{1:D2}",
                                                    currentTime.Minutes, currentTime.Seconds);
            UIPvPResult.Instance.SetClearTime(clearTimeString);
        }

        void StartPlayTime() {
            _commonStartTime = Time.realtimeSinceStartup;
        }

        public bool DidAllPlayerArrive() {
            if (_localSquad != null)
                return _localSquad.DidAllPlayerArrive();
            return false;
        }

        /// <summary>
        /// when all player in the map died, return to lobby
        /// </summary>
        /// <returns></returns>
        public bool IsAllPlayerDead() {
            // False as soon as any player has positive HP. An empty player list counts as all
            // dead.
            for (int i = 0; i < CharActivities.Players.Count; i++) {
                if (CharActivities.Players[i].GetStatus(StatusType.Hitpoint) > 0f) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True only when every player has flagged the boss appearance; an empty list also returns
        /// true.
        /// </summary>
        public bool IsAllPlayerReadyForBoss() {
            for (int i = 0; i < CharActivities.Players.Count; i++) {
                Player player = CharActivities.Players[i] as Player;
                if (player.IsBossAppeared == false)
                    return false;
            }

            return true;
        }

        public void DidAllPlayerConfirmBoss() {
            _localSquad.DidAllPlayerConfirmBoss();
        }

        public void SwitchPlayControlType() {
            _localSquad.SwitchPlayControlType();
        }

        public void SwitchTacticsType() {
            _localSquad.SwitchTacticsType();
        }

        public bool RequestRevival() {
            // Needs 5 crystals. If the user has fewer, a popup is shown and false is returned;
            // otherwise the continue request is sent and the caller gets true before the server
            // has answered.
            if (CheckCrystalForRevival(GetCrystralCountForContinuingStage()) == false) {
                return false;
            }

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallContinueStage();
            return true;
        }

        public bool RequestRevivalInTeamBattle() {
            if (CheckCrystalForRevival(
                    GetCrystralCountForContinuingTeamBattle()) == false) {
                return false;
            }

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallContinueTeamBattle(
                StageHelper.IsTeamBattleSurviveMode(),
                UserGoodsInfo.ServerIndex,
                Sharing.MyPlayerSelf.Definition.Index);
            return true;
        }

        private bool CheckCrystalForRevival(int crytalCount) {
            // Shows a single-button popup with fixed table texts when the balance is short, and
            // lets the caller stop without sending a request.
            if (UserGoodsInfo.Crystal < crytalCount) {

                PopupControl.Instance.CommonPopupCreation(
                "CommonPopup",
                CommonPopup.CommonPopupState.SINGLE,
                null,
                null,
                null);

                CommonPopup.Instance.SetTextToType(
                                            GetStringFromTable(27013),
                                            GetStringFromTable(26016),
                                            GetStringFromTable(27028),
                                            GetStringFromTable(27029),
                                            string.Empty);
                return false;
            }
            return true;
        }

        private int GetCrystralCountForContinuingStage() {
            return 5;
        }

        private int GetCrystralCountForContinuingTeamBattle() {
            return 5;
        }

        /// <summary>
        /// Brings the whole local party back after a continue: the fail panel is unblocked and
        /// hidden, _state returns to Battle, the party and wave data are restored, enemies are
        /// revived, the play timer resumes, and the BGM restarts from the beginning.
        /// </summary>
        public void Revival() {
            UIMissionFail.IsBlockContinue = false;
            _state = BattleState.Battle;
            UIBattle.Instance.ShowInterface(true, _localSquad.GetMemeberCount(), 0);
            Sharing.MakePartyBeAlive();
            if (_localSquad != null) {
                _localSquad.RestoreMembers();
                Waves.Instance.Revival();
                _localSquad.RevivalAllMembers();
                _localSquad.ClearSwitchSelectedPlayerCommand();
            }
            _enemyMan.Revival();
            TurnOnPlayTimer();
            UIMissionFail.Hide();

            StopBGMSound();
            PlayBGMSound();
        }


        /// <summary>
        /// Revives only this client's player in a team battle, with 5 seconds of resistance, then
        /// sends the same 5 seconds to the peers so their copies match. If this client is the only
        /// member left, the squad's leader is reset.
        /// </summary>
        public void RevivalInTeamBattle() {
            _state = BattleState.Battle;
            UIBattle.Instance.Show();
            UIBattle.Instance.ShowInterface(true, _localSquad.GetMemeberCount(), 0);
            int selfSessId = Sharing.MyPlayerSelf.NetworkInfo.SessId;
            Sharing.MakeMultiUserBeAlive(selfSessId);
            Sharing.MakeSelfBeAlive();

            if (_localSquad != null) {
                _localSquad.RestoreSelf();
                Waves.Instance.Revival();
                _localSquad.RevivalSelf();
                _localSquad.MakePlayerAllResist(5f);
                _localSquad.ClearSwitchSelectedPlayerCommand();

                if (Sharing.MultiuserParty.Count == 1) {
                    _localSquad.ResetLeader();
                }
            }
            _localSquad.ApplyPassiveSkills();
            TurnOnPlayTimer();
            _uiTeamBattleResult.Hide();

            StopBGMSound();
            PlayBGMSound();

            SocketP2PProtocol.SendPlayerRevival(selfSessId, 5f);
        }

        public void RevivalRemotePlayerInTeamBattle(int playerSessId,
                                                    float resistDuration) {

            // A remote revival is only applied when the shared data confirms that the user was
            // brought back to life.
            if (_localSquad != null &&
                Sharing.MakeMultiUserBeAlive(playerSessId)) {
                _localSquad.RestoreOther(playerSessId);
                _localSquad.RevivalRemotePlayer(playerSessId, resistDuration);
            }
        }

        private bool CheckCrystalWithCount(int count) {
            if (UserGoodsInfo.Crystal < count) {

                PopupControl.Instance.CommonPopupCreation(
                "CommonPopup",
                CommonPopup.CommonPopupState.SINGLE,
                null,
                null,
                null);

                CommonPopup.Instance.SetTextToType(
                                            GetStringFromTable(27013),
                                            GetStringFromTable(26016),
                                            GetStringFromTable(27028),
                                            GetStringFromTable(27029),
                                            string.Empty);
                return false;
            }
            return true;
        }

        private int GetCrystralCountForNextStage() {
            return 1;
        }

        /// <summary>
        /// Same popup check as the crystal check, but against stage potions with a different
        /// message text.
        /// </summary>
        private bool CheckStagePotionWithCount(int count) {
            if (UserGoodsInfo.StagePotion < count) {

                PopupControl.Instance.CommonPopupCreation(
                "CommonPopup",
                CommonPopup.CommonPopupState.SINGLE,
                null,
                null,
                null);

                CommonPopup.Instance.SetTextToType(
                                            GetStringFromTable(27013),
                                            GetStringFromTable(29037),
                                            GetStringFromTable(27028),
                                            GetStringFromTable(27029),
                                            string.Empty);
                return false;
            }
            return true;
        }

        private int GetStagePotionCountForNextStage() {
            return 1;
        }

        /// <summary>
        /// Spends the potion check and then moves the stage selection to the next stage.
        /// Difficulty, world, chapter and act are derived from that stage's index before the stage
        /// itself is set, and then the new scene is loaded.
        /// </summary>
        public void NextStage() {
            if (CheckStagePotionWithCount(GetStagePotionCountForNextStage()) == false) {
                return;
            }

            TRStage stage = Tables.Instance.GetNextStage(Sharing.CurrentStage);
            Sharing.SetCurrentDifficulty(StageHelper.GetStageDifficulty(stage.Index));
            Sharing.SetCurrentWorld(StageHelper.GetWorldIndexFromStageIndex(stage.Index));
            Sharing.SetCurrentChapter(StageHelper.GetChapterIndexFromStageIndex(stage.Index));
            Sharing.SetCurrentAct(StageHelper.GetActIndexFromStageIndex(stage.Index));
            Sharing.SetCurrentStage(stage.Index);

            StartCoroutine(StartGameInternal());
        }

        public bool RequestRestart() {
            if (CheckStagePotionWithCount(GetStagePotionCountForRestart()) == false) {
                return false;
            }

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallRestartStage();
            return true;
        }

        private int GetStagePotionCountForRestart() {
            return 1;
        }

        /// <summary>
        /// The check reuses the next-stage potion count, which is also 1. The fail panel is hidden
        /// before the restart coroutine starts.
        /// </summary>
        public void RestartGame() {
            if (CheckStagePotionWithCount(GetStagePotionCountForNextStage()) == false) {
                return;
            }

            if (UIMissionFail != null) {
                UIMissionFail.WasRestartBlocked = false;
                UIMissionFail.Hide();
            }

            StartCoroutine(RestartGameInternal());
        }

        /// <summary>
        /// 게임 재시작
        /// </summary>
        /// <returns></returns>
        private IEnumerator RestartGameInternal() {
            // A found raid reloads the raid scene. Otherwise it asks the server to start the stage
            // and waits until a response fills Sharing.Rewards, with no timeout, then fades out,
            // revives the party data and loads the stage scene.
            if (Sharing.FoundRaidStageIndex != -1) {
                LoadRaidStage();
                yield break;
            }

            TRStage stage = Sharing.CurrentStageDefinition;
            if (stage == null) {
                AppHelper.Quit("Could not find TRStage: " + Sharing.ChapterStage);
                yield break;
            }

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            Sharing.Rewards = null;
            HttpManager.Instance.CallStageStart();
            while (Sharing.Rewards == null) {
                yield return null;
            }
            UIIndicator.Instance.Hide();

            UIFadeInOut.Instance.FadeOut(0.3f);
            while (!UIFadeInOut.Instance.IsFadeOut) {
                yield return null;
            }
            Sharing.IsFieldBattleMode = true;
            Sharing.MakePartyBeAlive();
            AssetBundleLoader.Instance.LoadLevel(stage.Scene);
        }

        /// <summary>
        /// Loads the scene of the found raid stage; a missing table row quits the app and returns
        /// false.
        /// </summary>
        public bool LoadRaidStage() {
            int stageIndex = Sharing.FoundRaidStageIndex;

            TRStage stage = Tables.Instance.GetStage(stageIndex);
            if (stage == null) {
                AppHelper.Quit("Could not find TRStage: " + stageIndex);
                return false;
            }

            AssetBundleLoader.Instance.LoadLevel(stage.Scene);
            return true;
        }

        /// <summary>
        /// Like RestartGameInternal, but it first plays the stage's lobby scenario when
        /// ScenarioIndex1 is set, and it does not revive the party data before loading.
        /// </summary>
        private IEnumerator StartGameInternal() {
            if (Sharing.FoundRaidStageIndex != -1) {
                LoadRaidStage();
                yield break;
            }

            TRStage stage = Sharing.CurrentStageDefinition;
            if (stage == null) {
                AppHelper.Quit("Could not find TRStage: " + Sharing.ChapterStage);
                yield break;
            }

            if (stage.ScenarioIndex1 != -1) {
                ScenarioManager.Instance.LobbyActivatedIndex = stage.ScenarioIndex1;
                ScenarioManager.Instance.Activate(true);
                while (!ScenarioManager.Instance.IsCompleted) {
                    yield return null;
                }
            }

            UIIndicator.Instance.Show(IndicatorState.Receiving);

            Sharing.Rewards = null;
            HttpManager.Instance.CallStageStart();
            while (Sharing.Rewards == null) {
                yield return null;
            }

            UIIndicator.Instance.Hide();

            UIFadeInOut.Instance.FadeOut(0.3f);
            while (!UIFadeInOut.Instance.IsFadeOut) {
                yield return null;
            }
            Sharing.IsFieldBattleMode = true;
            AssetBundleLoader.Instance.LoadLevel(stage.Scene);
        }

        private IEnumerator CheckLoading() {
            while (true) {
                // Percent loaded: for example, 2 of 3 party members plus 10 of 20 wave resources
                // gives 12/23 × 100 ≈ 52.2. PvP leaves the wave counts out.
                int total = _loadInfo.TotalLoad;
                int loadCount = _loadInfo.LoadCount;
                if (!Sharing.IsPvPMode) {
                    LoadInformation waveLoadInfo = Waves.Instance.LoadInfo;
                    loadCount += waveLoadInfo.LoadCount;
                    total += waveLoadInfo.TotalLoad;
                }
                _loading.Gauge.Ratio = loadCount / ((float)total) * 100f;
                // The yield comes before the exit test, so the gauge shows the final value for one
                // frame before the loop ends.
                yield return null;
                if (loadCount >= total) {
                    break;
                }
            }
            // -1 is the "loading done" signal that Load waits for before starting Warmup.
            _loadInfo.LoadCount = -1;
        }
        private void LoadPopupControl() {
            GameObject popupControl = AppHelper.LoadResource(
                Bundles.Battle, "PopupManagerIngame") as GameObject;
            UnityEngine.Object.Instantiate(popupControl);
        }

        /// <summary>
        /// Intialize To Load Resource
        /// </summary>
        /// <returns></returns>
        private IEnumerator Load() {
            // Frees unused assets and runs a full garbage collection before anything is created,
            // so the previous scene's memory is released first.
            yield return Resources.UnloadUnusedAssets();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            LoadPopupControl();
            int stageIndex = 0;

            // The shared kill count starts at zero; TeamBattle boss mode compares it to its goal.
            Sharing.DeadEnemyCount = 0;

            // Wave load
            bool doesLoadingWaveNeed = false;
            bool isPvPWaveLoad = false;
            switch (Sharing.GetCurrentGamePlayMode()) {
                case GamePlayMode.Stage:
                    stageIndex = Sharing.CurrentStageDefinition.Index;
                    doesLoadingWaveNeed = true;
                    break;
                case GamePlayMode.TeamBattle:
                    stageIndex = Sharing.TeamBattleStageIndex;
                    doesLoadingWaveNeed = true;
                    break;
                case GamePlayMode.PvP:
                    // PvP is independent to Waves. So no Wave handling needed
                    doesLoadingWaveNeed = false;
                    isPvPWaveLoad = true;
                    break;
                case GamePlayMode.Raid:
                    stageIndex = Sharing.RaidInformation.stageIndex;
                    doesLoadingWaveNeed = true;
                    break;
                case GamePlayMode.DailyDungeon:
                    stageIndex = Sharing.GetDailyStageIndex();
                    doesLoadingWaveNeed = true;
                    break;
                case GamePlayMode.InfinityDungeon:
                    stageIndex = InfinityDungeonManager.Instance.CurrentInfinityDungeonIndex;
                    doesLoadingWaveNeed = true;
                    break;
                case GamePlayMode.Tutorial:
                    stageIndex = Sharing.CurrentStageDefinition.Index;
                    doesLoadingWaveNeed = true;
                    break;
            }

            if (doesLoadingWaveNeed) {
                // A failed wave load ends the whole load coroutine here, before any player is
                // created.
                if (!Waves.Instance.Load(stageIndex)) {
                    yield break;
                }
                Waves.Instance.StartLoadResources();
            }
            else if (isPvPWaveLoad) {
                // PvP has no waves, but it still needs the damage and particle resources; failure
                // to load them quits the app.
                if (Waves.LoadResourcesForDamageForPvPMode() == false) {
                    AppHelper.Quit("Failed: Load PvP Damage");
                }
                if (Waves.LoadResourcesForParticlesForPvPMode() == false) {
                    AppHelper.Quit("Failed: Load PvP Particle");
                }
            }

            // Cache Party For creating Players
            PlayerInfo[] party;
            // The infinity dungeon fields a single character, the one chosen in the dungeon
            // manager, instead of the full party.
            if (Sharing.GetCurrentGamePlayMode() ==
                GamePlayMode.InfinityDungeon) {
                party = new PlayerInfo[1];
                party[0] = Players.FindSelf(
                    InfinityDungeonManager.Instance.CurrentPlayerIndex);
            }
            else {
                party = Sharing.CurrentParty;
            }

            // Load Information for party
            _loadInfo.TotalLoad = party.Length;
            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP) {
                _loadInfo.TotalLoad += Sharing.PvPEnemies.Length;
            }

            // Check 'Load Information'
            StartCoroutine(CheckLoading());

            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial) {
                _tutorialController = new TutorialController();
            }

            _localSquad = new Squad();
            _originalParty = new Player[party.Length];
            if (_originalParty == null) {
                AppHelper.Quit("Failed: _originalParty = new Player["
                               + party.Length + "]");
                yield break;
            }

            //매끄럽게 생성을 위해 1프레임에 1유저씩 생성
            //생성하는 유저의 갯수 인덱스가 여기서 사용됨
            for (int i = 0; i < _originalParty.Length; ++i) {
                
                // The counter is raised once per created member. Together with the yield, the
                // gauge advances by one step per frame.
                CreateLocalParty(i, party);
                ++_loadInfo.LoadCount;
                yield return null;
            }

            _localSquad.InitSelectedPlayerControllerToContorlType();
            _localSquad.HideLeaderPlayerMark();
            Sharing.MakePartyBeAlive();
            // Must run after every member exists, because it enables skill controllers by
            // comparing each party entry with this client's player.
            DisableUIPlayerController();

            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP) {
                _remoteSquad = new Squad();
                // CreateRemoteParty raises LoadCount once per opponent, matching the opponents
                // already added to TotalLoad.
                CreateRemoteParty();
            }
            ActivatePvP();

            _comboController.Initialize();

            // AllPlayerLoaded marks that the characters exist, while CheckLoading may still be
            // waiting on wave resources.
            _state = BattleState.AllPlayerLoaded;

            while (_loadInfo.LoadCount != -1) {
                yield return null;
            }
            // Warmup starts in the same frame as the result-panel setup below, so both panels
            // exist before any result can be shown.
            StartCoroutine(Warmup());
            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP &&
                UIPvPResult.Instance == null) {
                AppHelper.AddChild(_parentObj,
                    AppHelper.LoadResource(Bundles.Ingame, "PvpResult")
                                 as GameObject);
            }

            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle &&
                _uiTeamBattleResult == null) {
                GameObject prefab =
                    AppHelper.LoadResource(Bundles.Ingame, "TeamBattleResult")
                             as GameObject;
                GameObject go = AppHelper.AddChild(_parentObj, prefab);
                _uiTeamBattleResult = go.GetComponent<UITeamBattleResult>();
                go.SetActive(false);
            }
        }

        private bool CreateLocalParty(int index, PlayerInfo[] party) {
            int startIndex = 0;
            
            // Item option bonuses are raised only around Player.Create and lowered right after, so
            // the created player carries them and the PlayerInfo is left as it was.
            party[index].IncreaseItemOptionInfo();

            // startIndex is 0, so the creation slot equals the party index.
            _originalParty[index] = Player.Create(party[index], false, startIndex + index);
            party[index].DecreaseItemOptionInfo();
            
            Debug.Log(index);
            Debug.Log(_originalParty[index]);

            //사운드 오브젝트 생성
            _originalParty[index].CreateSoundObj(_originalParty[index]);

            if (_originalParty[index] == null) {
                AppHelper.Quit("Could not create player: " +
                               party[index].Definition.Name + " / " + index);
                return false;
            }
            _originalParty[index].OriginalPartyIndex = index;
            _originalParty[index].SetStateController();
            _originalParty[index].SetSquad(_localSquad);
            _localSquad.AddPlayer(_originalParty[index]);

            // Set Leader
            if (Sharing.GetCurrentGamePlayMode() ==
                GamePlayMode.InfinityDungeon) {
                if (_originalParty[index].Self == Players.FindSelf(
                    InfinityDungeonManager.Instance.CurrentPlayerIndex)) {
                    // The leader is the member whose Self matches the dungeon's chosen character,
                    // or this client's own player in other modes.
                    CharActivities.Leader = _originalParty[index];
                }
            }
            else {
                if (_originalParty[index].Self == Sharing.MyPlayerSelf)
                    CharActivities.Leader = _originalParty[index];
            }

            _originalParty[index].SetHPGaugeSprite(false);
            
            // A multiuser member who is already dead when the party is built is put straight into
            // the disconnected-dead state.
            if (Sharing.IsMultiuser && _originalParty[index].Self.IsDead) {
                _originalParty[index].OnDisconnectDead();
            }

            SetNetworkInfoForPvP(_originalParty[index]);
            _originalParty[index].SetImmunity(party[index].GetImmunity());
            return true;
        }
        private void CreateRemoteParty() {
            for (int i = 0; i < Sharing.PvPEnemies.Length; i++) {
                // Player's Player Controller
                Player remoteMember = Player.Create(Sharing.PvPEnemies[i], true, -1);
                if (remoteMember == null) {
                    AppHelper.Quit("Could not create PvP enemy: " +
                                    Sharing.PvPEnemies[i].Definition.Name + " / " + i);
                }

                //사운드 오브젝트 생성
                remoteMember.CreateSoundObj(remoteMember);

                remoteMember.SetStateController();
                if (i == 0)
                    CharActivities.PvPLeader = remoteMember;
                // PvP enemies add to LoadCount; TotalLoad already includes them in PvP.
                _loadInfo.LoadCount++;

                remoteMember.SetSquad(_remoteSquad);
                _remoteSquad.AddPlayer(remoteMember);
            }
            _remoteSquad.HideLeaderPlayerMark();
        }

        private void DisableUIPlayerController() {
            // In the UI, controller slots beyond the party size are disabled; e.g. 4 slots with a
            // party of 3 disables slot 3. All skill controllers are turned off, and then only this
            // client's own member is turned back on. Multiuser also selects that slot.
            int count = UIBattle.Instance.GetUIPlayerControllerCount();

            if (Sharing.IsMultiuser) {
                for (int i = _originalParty.Length; i < count; i++) {
                    UIBattle.Instance.DisableUIPlayerController(i);
                }

                for (int i = 0; i < count; i++) {
                    UIBattle.Instance.DisableSkillController(i);
                }

                for (int i = 0; i < _originalParty.Length; i++) {
                    if (_originalParty[i].Self == Sharing.MyPlayerSelf) {
                        UIBattle.Instance.SetSelectedSkillControllerIndex(i);
                        UIBattle.Instance.EnableSkillController(i);
                    }
                }
            }
            else {
                for (int i = _originalParty.Length; i < count; i++) {
                    UIBattle.Instance.DisableUIPlayerController(i);
                }

                for (int i = 0; i < count; i++) {
                    UIBattle.Instance.DisableSkillController(i);
                }

                for (int i = 0; i < _originalParty.Length; i++) {
                    if (Sharing.GetCurrentGamePlayMode() ==
                        GamePlayMode.InfinityDungeon) {
                        if (_originalParty[i].Self ==
                            Players.FindSelf(
                            InfinityDungeonManager.Instance.CurrentPlayerIndex
                            )) {
                            UIBattle.Instance.EnableSkillController(i);
                        }
                    }
                    else {
                        if (_originalParty[i].Self == Sharing.MyPlayerSelf) {
                            UIBattle.Instance.EnableSkillController(i);
                        }
                    }
                }
            }
        }

#region Tutorial
        public bool SetFullGaugeExSkillToTutorial(int deltaValue) {
            return _localSquad.SetFullGaugeExSkillToTutorial(deltaValue);
        }

        public void StopAllPlayerToTutorial() {
            _localSquad.StopAllPlayerToTutorial();
        }

        /// <summary>
        /// The flag is stored only when it is set for the tutorial's current state; a call made for
        /// any other state clears it instead.
        /// </summary>
        public void SetNextStateFlagForTutorial(TutorialStateInGamePlayer type,
                                                bool flag) {
            if (_tutorialController != null) {
                if (_tutorialController.CurrentState == type) {
                    _bNextStateForTutorial = flag;
                }
                else {
                    _bNextStateForTutorial = false;
                }
            }
        }

        public bool GetNextStateFlagForTutorial(
            TutorialStateInGamePlayer type) {
            if (_tutorialController != null) {
                if (_tutorialController.CurrentState == type) {
                    return _bNextStateForTutorial;
                }
                else {
                    return false;
                }
            }
            else {
                return false;
            }
        }

        public void SetSkillButtonInteractionAll(bool setValue) {
            _localSquad.SetSkillButtonInteractionAll(setValue);
        }

        public void BlockTargetButton(bool setValue) {
            UIBattle.Instance.BlockTargetButton(setValue);
        }

        public void MakeRunToEnemyToTutorial() {
            _localSquad.MakeRunToEnemyToTutorial();
        }

        public bool CheckPlayerIsNoneToTutorial() {
            return _localSquad.CheckPlayerIsNoneToTutorial();
        }

        public void CheckMoving(out Vector3 currentPlayerPos) {
            _localSquad.CheckMoving(out currentPlayerPos);
        }

        public bool CheckPlayingSkill() {
            return _localSquad.CheckPlayingSkill();
        }
#endregion

        private void SetNetworkInfoForPvP(Player player) {
            // In PvP, each local player is first given its default network info and then the room
            // session id and this user's nickname.
            if (Sharing.IsPvPMode) {
                player.Self.SetNetworkInfo();
                player.Self.SetNetworkInfo(Sharing.roomSessId, UserGoodsInfo.Nickname);
            }
        }

        /// <summary>
        /// Load 후 1프레임 실행
        /// </summary>
        /// <returns></returns>
        private IEnumerator Warmup() {
            // Warmup prepares for the first frame of play. All shaders are warmed and one of each
            // pooled particle is emitted at the origin; particles that loop or last more than 1
            // second are returned to the pool instead. The loop then waits until every emitted
            // particle has deactivated before the scene is shown.
            _state = BattleState.Warmup;
            // Warmup the shaders.
            // Help to prevent from animation delay when skill was used (Shader warmup related)
            Shader.WarmupAllShaders();

            // Moved from StpBattle to Warmup, and call at once for Batch Emit
            int particleCount = ParticlePool.Instance.NumberOfContents;
            ParticleHelper[] particles = new ParticleHelper[particleCount];
            if (particles != null) {
                for (int i = 0; i < particleCount; i++) {
                    var currentParticle = particles[i] = ParticlePool.Instance.Get(i);
                    if (null == currentParticle) {
                        continue;
                    }
                    // If current particle is looping or duration is over 1.0f.
                    // depress the particle because we don't have to play them in Window
                    // Depress and Return
                    if (currentParticle != null) {
                        if (currentParticle.IsLooping ||
                            currentParticle.Duration > 1.0f) {
                            currentParticle.OnPoolObjectReturn.Invoke(currentParticle);
                            currentParticle = null;
                            continue;
                        }
                    }

                    // Don't Depress the particle.
                    if (currentParticle != null) {
                        currentParticle.Emit(Vector3Helper.zero, Quaternion.identity);
                    }
                }
            }
            // Each frame, scans the particles and continues only once none is still active, so the
            // first skills do not stall on a cold effect.
            while (true) {
                bool bAllCompleted = true;

                // Batch emit of particles
                foreach (var particle in particles) {
                    if (null != particle) {
                        if (particle.gameObject.activeSelf) {
                            bAllCompleted = false;
                        }
                    }
                }
                if (bAllCompleted) {
                    break;
                }
                yield return null;
            }
            // Destroy Warmup camera.
            DestroyImmediate(_warmupCamera.gameObject);
            _warmupCamera = null;
            // The leader mark goes on the PvP opponent's leader in PvP, on the multiuser master's
            // body in team battle, and on the local leader otherwise.
            if (Sharing.IsPvPMode) {
                CharActivities.PvPLeader.ShowLeaderMark(true);
                CharActivities.PvPLeader.SetPlayerSelectorPivot(true);
            }
            else if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle) {
                Sharing.MultiuserMaster.Body.ShowLeaderMark(true);
                CharActivities.Leader.SetPlayerSelectorPivot(true);
            }
            else {
                CharActivities.Leader.ShowLeaderMark(true);
                CharActivities.Leader.SetPlayerSelectorPivot(true);
            }

            UIBattle.Instance.ShowStageStart();
            // Warmup is where the loading screen ends; _loading is null afterwards.
            _loading.OnLoadingCompleted();
            _loading = null;

            // Waves are re-intialized.
            ActiveWave();
            UIFadeInOut.Instance.FadeIn(0.5f);
            while (!UIFadeInOut.Instance.IsFadeIn) {
                yield return null;
            }
            UIBattle.Instance.StartStageStartFade();
            if (Sharing.IsMultiuser) {
                // Multiuser enters ready synchronization, and the same assignment makes the panel
                // count ready players.
                _waitUserInfo.CounterType = (_state = (BattleState.ReadySynchronization));
            }

            // pvp일때는 컷신을 무시하고 바로 시작 준비
            if (Sharing.IsPvPMode) {
                StartCoroutine(PrepareToStart(true, true));
            }
            else {
                StartCoroutine(PrepareToStart(true));
            }
        }
        /// <summary>
        /// Ignored before the local squad exists. Otherwise it starts the combo timer if needed,
        /// adds one hit, and pushes the new count to the UI.
        /// </summary>
        public void AddComboCount() {
            if (_localSquad != null) {
                _comboController.CheckAndStartComboTimer();
                _comboController.AddComboCount(1);
                if (UIBattle.Instance != null) {
                    UIBattle.Instance.SetComboCount(GetComboCount());
                }
            }
        }

        private void ActiveWave() {
            // Waves are activated for every non-PvP mode. The stage name shown comes from
            // Sharing.CurrentStage in every mode.
            if (!Sharing.IsPvPMode)
                Waves.Instance.Activate();

            // Camera Set and Adjustment
            TRStage stage = Tables.Instance.GetStage(Sharing.CurrentStage);
            UIBattle.Instance.SetStageName(stage.Name);

            // The camera pivot is placed one unit in front of the leader, looking back at them,
            // for the opening camera. NextWave uses the opposite side.
            _cameraPivot.position = CharActivities.Leader.Transform.position + CharActivities.Leader.Transform.forward;
            _cameraPivot.LookAt(CharActivities.Leader.Transform, Vector3.up);
            OffsetFollowCamera.Instance.ChangePivot(_cameraPivot,
                                                    _cameraPivot,
                                                    OFCameraType.Start,
                                                    0,
                                                     true);

            _playerSelector.gameObject.SetActive(false);
            _enemySelector.Pivot = null;

            TimeHelper.OnAwake();
        }

        private IEnumerator PrepareToStart(bool bStageStarted,
                                           bool bIgnoreCutScene = false) {
            // Shared entry for the first start and for every later wave. bStageStarted is true for
            // the stage start and false between waves. bIgnoreCutScene is true in PvP and when
            // DoMiddleBossCutScene calls back after its scene, which keeps the cut scene from
            // playing again.
            DebugTextManager.Instance.MakeInvisible();

            if (bStageStarted) {
                // The pivot looks at the boss, when there is one, after the delay noted here.
                yield return new WaitForSeconds(1.0f);	// Delay for a second to prevent screen fade overlapping

                OffsetFollowCamera.Instance.RotationChangeDumping = 1.0f;
                OffsetFollowCamera.Instance.IsApplyRotation = true;
                if (CharActivities.Boss != null)
                    _cameraPivot.LookAt(CharActivities.Boss.Transform, Vector3.up);
            }

            // With a pending middle-boss cut scene, the cut scene runs instead and later calls
            // this method again with bIgnoreCutScene true, so the rest of this flow runs only on
            // that second call.
            bool DoesMiddleBossExist = false;
            if (!bIgnoreCutScene)
                DoesMiddleBossExist = CharActivities.IsThereMiddleBossCutScene();

            if (CharActivities.GetMiddleBoss() != null) {
                Sharing.IsMiddleBossStage = true;
            }
            else {
                Sharing.IsMiddleBossStage = false;
            }

            if (DoesMiddleBossExist) {
                StartCoroutine(DoMiddleBossCutScene());
            }
            else {
                if (Sharing.IsMultiuser) {
                    // A stage start marks this client ready and sends it; between waves the leader
                    // is marked wave-activated and that is sent instead. The panel text is
                    // refreshed from the live count in both cases.
                    if (bStageStarted) {
                        Sharing.MyPlayerSelf.IsReady = true;
                        UISystem.Instance.Show(true, GetStringFromTable(120001) +
                            _waitUserInfo.SetText()); // 플레이어 동기화구문 판넬
                        SocketP2PProtocol.SendReadyToStart(Sharing.MyPlayerSelf.NetworkInfo.SessId);
                    }
                    else {
                        CharActivities.Leader.IsWaveActivated = true;
                        UISystem.Instance.Show(true, GetStringFromTable(120001) +
                            _waitUserInfo.SetText());
                        SocketP2PProtocol.SendWaveActivated(CharActivities.Leader.Self.NetworkInfo.SessId);
                    }
                }
                else if (Sharing.IsPvPMode && bStageStarted) {
                    Sharing.MyPlayerSelf.IsReady = true;
                }

                // A stage start or the return from a cut scene fades from black; between waves the
                // wind transition opened by NextWave is faded in.
                if (bStageStarted || bIgnoreCutScene) {
                    UIFadeInOut.Instance.FadeIn(0.3f);
                    while (!UIFadeInOut.Instance.IsFadeIn) {
                        yield return null;
                    }
                }
                else {
                    UIWindFadeInOut.Instance.FadeIn();
                    while (!UIWindFadeInOut.Instance.IsFadeIn) {
                        yield return null;
                    }
                }

                if (Sharing.IsMultiuser) {
                    if (!Sharing.IsPvPMode) {
                        // Multiuser, non-PvP clients wait here until the counted users equal the
                        // player count. The count only changes when SetText runs, which the
                        // network handlers do on each ready or wave message.
                        while (_waitUserInfo.Count < CharActivities.Players.Count) {
                            yield return null;
                        }
                    }

                    // The master sends start and begins; every other client waits, unless its
                    // state is already Battle, until OnStart arrives or it becomes master.
                    if (Sharing.IsMultiuserMasterToMe) {
                        SocketP2PProtocol.SendStart();
                        StartBattle();
                    }
                    else {
                        if (_state != BattleState.Battle)
                            StartCoroutine(_syncRoutine = WaitForStart());
                    }
                }
                else if (Sharing.GetCurrentGamePlayMode() ==
                         GamePlayMode.Tutorial) {
                    TRStage stage = Sharing.CurrentStageDefinition;
                    // Tutorial plays the in-battle scenario, when ScenarioIndex1 is set, before
                    // starting the battle.
                    if (stage.ScenarioIndex1 != -1) {
                        ScenarioManager.Instance.BattleActivatedIndex = stage.ScenarioIndex1;
                        ScenarioManager.Instance.Activate(false);
                        while (!ScenarioManager.Instance.IsCompleted) {
                            yield return null;
                        }
                    }
                    StartBattle();
                }
                else {
                    StartBattle();
                }

                Transform cameraPivot = CameraPivot;
                // Once the battle has started, the camera pivot snaps to the selected player.
                cameraPivot.position =
                    _localSquad.SelectedPlayer.Transform.position;

                if (Sharing.GetCurrentGamePlayMode() ==
                    GamePlayMode.Tutorial) {
                    // The tutorial advances to its next step one second after the battle starts.
                    yield return new WaitForSeconds(1);
                    _tutorialController.ChangeState();
                }
            }
        }
        IEnumerator WaitForStart() {
            // Polls every frame until this client becomes the multiuser master, for example after
            // the old master disconnects, and then sends start itself.
            while (true) {
                if (Sharing.IsMultiuserMasterToMe) {
                    SocketP2PProtocol.SendStart();
                    StartBattle();
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// BattleManager에서 타임스케일 변경을 담당.
        /// 몬스터와 유저는 각각 자체적인 시간 계산을 함.
        /// </summary>
        /// <returns></returns>
        public bool CheckTimeScale() {
            // The flags are checked in priority order. Skill, pause, cut scene and scenario leave
            // the scale unchanged and return false; tutorial freezes at 0; last-enemy slow motion
            // uses 0.2. Otherwise the scale is 1, or 2 in PvP battle when fast speed is chosen,
            // and true is returned.
            if (_bPlayingSkill == true)
                return false;

            if (_bPauseed == true)
                return false;

            if (_bMiddleBossCutScene == true)
                return false;

            if (_bScenario == true)
                return false;

            if (_bTutorial == true) {
                TimeHelper.SetTimeScaleImmediately(0);
                return false;
            }

            if (_bLastEnemyAttacked == true) {
                TimeHelper.SetTimeScaleImmediately(0.2f);
                return false;
            }

            // Outside Battle the scale is held at basic, so loading, synchronization and results
            // are never sped up.
            const float basic = 1f;
            const float accelerated = 2f;
            if (State != BattleState.Battle) {
                TimeHelper.SetTimeScaleImmediately(basic);
            }
            else {
                if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP) {
                    if (Sharing.IsBasicTimeScale) {
                        TimeHelper.SetTimeScaleImmediately(basic);
                    }
                    else {
                        TimeHelper.SetTimeScaleImmediately(accelerated);
                    }
                }
                else {
                    TimeHelper.SetTimeScaleImmediately(basic);
                }
            }
            return true;
        }

        /// <summary>
        /// Each start/end pair sets or clears one flag. Any other type clears both the last-enemy
        /// and the skill flags as a reset.
        /// </summary>
        public void SetTimeScaleType(TimeScaleType type) {
            _timeScaleType = type;
            switch (type) {
                case TimeScaleType.LastEnemyAttakStart:
                    _bLastEnemyAttacked = true;
                    break;
                case TimeScaleType.LastEnemyAttakEnd:
                    _bLastEnemyAttacked = false;
                    break;
                case TimeScaleType.PlayingSkillStart:
                    _bPlayingSkill = true;
                    break;
                case TimeScaleType.PlayingSkillEnd:
                    _bPlayingSkill = false;
                    break;
                case TimeScaleType.PauseStart:
                    _bPauseed = true;
                    break;
                case TimeScaleType.PauseEnd:
                    _bPauseed = false;
                    break;
                case TimeScaleType.MiddleBossCutSceneStart:
                    _bMiddleBossCutScene = true;
                    break;
                case TimeScaleType.MiddleBossCutSceneEnd:
                    _bMiddleBossCutScene = false;
                    break;
                case TimeScaleType.ScenarioStart:
                    _bScenario = true;
                    break;
                case TimeScaleType.ScenarioEnd:
                    _bScenario = false;
                    break;
                case TimeScaleType.TutorialStart:
                    _bTutorial = true;
                    break;
                case TimeScaleType.TutorialEnd:
                    _bTutorial = false;
                    break;
                default:
                    _bLastEnemyAttacked = false;
                    _bPlayingSkill = false;
                    break;
            }
        }

        /// <summary>
        /// Sets CameraPivot Position and Angle.
        /// </summary>
        public void SetCameraPivot() {
            // Raid keeps its own camera and non-battle states keep the pivot where the sequence
            // placed it. During last-enemy slow motion the pivot follows that enemy; otherwise it
            // follows the selected player's HP gauge. Both use a one-degree roll about z.
            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.Raid) {
                return;
            }
            if (_state != BattleState.Battle) {
                return;
            }
            Transform cameraPivot = Instance.CameraPivot;
            if (_bLastEnemyAttacked == true) {
                if (_enemyMan != null && _enemyMan.LastEnemy != null) {
                    cameraPivot.position =
                        _enemyMan.LastEnemy.Transform.position;
                    cameraPivot.rotation =
                        Quaternion.Euler(new Vector3(0.0f, 0.0f, 1.0f));
                }
            }
            else {
                if (_localSquad != null &&
                    _localSquad.SelectedPlayer != null) {
                    cameraPivot.position =
                        _localSquad.SelectedPlayer.HpGauge.transform.position;
                    cameraPivot.rotation =
                        Quaternion.Euler(new Vector3(0.0f, 0.0f, 1.0f));
                }
            }
        }

        /// <summary>
        /// Set by whatever detects the last enemy's death; WaveClearedCoroutine waits on this flag
        /// before moving to the next wave.
        /// </summary>
        public void SetClearWaveToEnemy(bool bLastEnmeyDead) {
            _bLastEnmeyDead = bLastEnmeyDead;
        }

        /// <summary>
        /// Checks whether the current Wave was cleared.
        /// </summary>
        /// <returns></returns>
        public bool CheckWaveCleared() {
            // Starts from "cleared" and rules it out per mode. PvP and Raid are never cleared
            // here. TeamBattle boss mode needs the kill goal. Survival needs no enemies alive, or
            // the middle boss dead. Every other mode needs no enemies alive and no delayed enemies
            // left to spawn.
            bool isClearedWave = true;
            bool isBossMode = false;
            switch (Sharing.GetCurrentGamePlayMode()) {
                case GamePlayMode.PvP:
                    isClearedWave = false;
                    break;
                case GamePlayMode.Raid:
                    isClearedWave = false;
                    break;
                case GamePlayMode.TeamBattle:
                    BattleMode teamMode = (BattleMode)StageHelper.GetTeamBattleMode();
                    switch (teamMode) {
                        case BattleMode.Boss:
                            isBossMode = true;
                            isClearedWave = false;
                            break;
                        case BattleMode.Survival:
                            isBossMode = false;
                            break;
                    }
                    break;
            }

            // isBossMode is only true for TeamBattle boss mode, so of the nested cases only that
            // one can be reached.
            if (isBossMode) {
                switch (Sharing.GetCurrentGamePlayMode()) {

                    case GamePlayMode.TeamBattle:
                        switch ((BattleMode)StageHelper.GetTeamBattleMode()) {
                            case BattleMode.Boss:
                                if (IsTeamBattleCleared()) {
                                    isClearedWave = true;
                                    InstantaneousDeathTelegram telegram =
                                    new InstantaneousDeathTelegram();
                                    // Reaching the kill goal kills every remaining enemy at once,
                                    // so the wave ends at the goal.
                                    MessageDispatcher.Instance.DispatchAllEnemy(null, telegram);
                                }
                                break;
                            case BattleMode.Survival:
                                break;
                        }
                        break;
                }
            }
            else {
                switch (Sharing.GetCurrentGamePlayMode()) {
                    case GamePlayMode.TeamBattle:
                        if (CharActivities.IsEnemiesAlive()) {
                            isClearedWave = false;
                        }

                        switch ((BattleMode)StageHelper.GetTeamBattleMode()) {
                            case BattleMode.Boss:
                                break;
                            case BattleMode.Survival:
                                // A dead middle boss clears the survival wave even while other
                                // enemies are still alive.
                                if (_enemyMan.WasMiddleBossDead) {
                                    isClearedWave = true;
                                }
                                break;
                        }

                        break;
                    default:
                        if (CharActivities.IsEnemiesAlive()) {
                            isClearedWave = false;
                        }
                        if (Instance.IsDelayedEnemiesRemain()) {
                            isClearedWave = false;
                        }
                        break;
                }

            }

            // While _state is Battle this can run every frame. StartWaveClearedCoroutine moves the
            // state to Finish; the infinity-portal path only shows the portal and leaves the state
            // at Battle.
            if (isClearedWave) {
                StartWaveClearSetting();
            }

            return isClearedWave;
        }

        /// <summary>
        /// 게임의 웨이브를 준비합니다.
        /// 무한던전 타입일 때는 포탈을 켜고 마지막으로 처치한 몬스터의
        /// 위치에 생성합니다.
        /// </summary>
        public void StartWaveClearSetting() {
            // An infinity dungeon with waves left shows the portal and returns; the clear then
            // continues from OnTrigger when a Portal trigger fires. Without a portal object it
            // continues immediately.
            if (Sharing.GetCurrentGamePlayMode() ==
                GamePlayMode.InfinityDungeon &&
                Waves.Instance.IsWaveLeft == true) {

                if (_infinityPortal != null) {
                    _infinityPortal.SetActive(true);
                }
                else {
                    StartWaveClearedCoroutine();
                }

                return;
            }


            StartWaveClearedCoroutine();
        }

        public bool CheckInfinityPortal() {
            return _infinityPortal.activeSelf;
        }

        public Vector3 GetInfinityPortalPos() {
            return _infinityPortal.transform.localPosition;
        }

        public void StartWaveClearedCoroutine() {
            // In multiuser, this client's battle record and wave-cleared message are sent each
            // time the method is called, even when the state is no longer Battle.
            if (Sharing.IsMultiuser) {
                Squad.SendPlayerBattleRecord();
                SocketP2PProtocol.SendWaveCleared(Sharing.MyPlayerSelf.NetworkInfo.SessId);
            }


            // The Battle check makes the clear sequence start at most once per wave: it sets
            // Finish, stops the timers, drops the squad's rigidbodies and resets the next-wave
            // flag.
            if (_state == BattleState.Battle) {
                _playerSelector.gameObject.SetActive(false);
                UIBattle.Instance.ShowInterface(false, _localSquad.GetMemeberCount(), 0);

                TurnOffPlayTimer();
                TurnOffPvPPlayTimer();

                UIBattle.Instance.OnNormalAttackUp();
                _state = BattleState.Finish;
                _localSquad.ClearRigidbody();
                _bGotoNextWave = false;
                StartCoroutine(WaveClearedCoroutine());
            }
        }

        /// <summary>
        /// This function is called when wave was cleared.
        /// 이 함수는 웨이브가 넘어갈 때 멤버의 스킬 사용을
        /// 강제로 끊지않고 스킬 사용이 완료되기를 기다렸다
        /// 다음 웨이브를 준비하는 코루틴입니다.
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaveClearedCoroutine() {
            // Gives running skills time to finish, as the Korean note says, for roughly 200 frames
            // at most, and then stops any still playing. It then waits for the last-enemy flag
            // with no timeout, and in multiuser for every other player's wave-cleared flag from
            // OnWaveCleared.
            int count = 0;
            while (true) {
                if (_localSquad.CheckSkillPlayingForAllPlayer() == true) {
                    break;
                }

                if (count++ > 200) {
                    break;
                }
                yield return null;
            }

            _localSquad.AllPlayerStopSkillPlaying();

            while (true) {
                if (_bLastEnmeyDead)
                    break;
                yield return null;
            }
            while (true) {
                bool isWaveClear = true;
                Debug.Log("WaveClearedCoroutine-2");
                for (int i = 0; i < CharActivities.Players.Count; i++) {
                    Player player = CharActivities.Players[i] as Player;
                    // Only other multiuser players are waited on; in single play the check passes
                    // at once.
                    if (Sharing.IsMultiuser && !player.IsWaveCleared &&
                        player.Self != Sharing.MyPlayerSelf) {
                        isWaveClear = false;
                    }

                }

                if (isWaveClear) {
                    break;
                }
                yield return null;
            }
            _localSquad.CancelPreSkillRangeParticle();

            // 특수한 이펙트 사운드 플레이 관련 동작
            // 웨이브가 끝나면 플레이 리스트 정리
            SEPDelegator.Instance.ClearActiveGroups();

            // The wave data moves past the cleared wave before deciding below whether any wave is
            // left.
            Waves.Instance.OnWaveCleared();

            // PvP goes straight to victory; otherwise the next wave is prepared if one is left,
            // and the stage victory runs when none are.
            if (Sharing.IsPvPMode) {
                _state = BattleState.Victory;
                StartCoroutine(Victory());
            }
            else if (Waves.Instance.IsWaveLeft) {
                StartCoroutine(CheckWaveRewardCompleted());
            }
            else {
                Debug.Log("WaveClearedCoroutine :: Victory");
                _state = BattleState.Victory;
                StartCoroutine(Victory());
            }
        }

        private IEnumerator CheckWaveRewardCompleted() {
            // Runs NextWave alongside and waits for its flag, then pauses half a second. Multiuser
            // switches to wave synchronization, so the panel counts wave-activated players, before
            // PrepareToStart runs the between-wave start.
            StartCoroutine(NextWave());
            while (!_bGotoNextWave) {
                yield return null;
            }

            yield return new WaitForSeconds(0.5f);
            if (Sharing.IsMultiuser) {
                _waitUserInfo.CounterType = (_state = (BattleState.WaveSynchronization));
                StartCoroutine(PrepareToStart(false));
            }
            else {
                StartCoroutine(PrepareToStart(false));
            }
        }

        /// <summary>
        /// 이전 Wave에서 돌리던 Wave를 종료하고 새 Wave준비를 위해 Creator기능을 초기화 하는 코루틴
        /// </summary>
        /// <returns></returns>
        private IEnumerator NextWave() {
            // Waits until every enemy object has gone back under the pool, that is until its child
            // count matches TotalLeftCount, then closes the wind transition, activates the next
            // wave and turns the players toward the center.
            while (EnemyPool.Instance.gameObject.transform.childCount != EnemyPool.Instance.TotalLeftCount) {
                yield return null;
            }

            UIWindFadeInOut.Instance.FadeOut();
            while (!UIWindFadeInOut.Instance.IsFadeOut) {
                yield return null;
            }

            Waves.Instance.Activate();
            // Reset player's index.
            // If you have no idea about "OriginalPartyIndex",
            // see Player.SetControlAI().
            CharActivities.OnWaveActivated();

            OffsetFollowCamera.Instance.IsApplyRotation = true;

            MakePlayerLookAtCenter();

            // Camera Set and Adjustment
            _cameraPivot.position = CharActivities.Leader.Transform.position +
                                    (CharActivities.Leader.Transform.forward * -1.0f);
            _cameraPivot.LookAt(CharActivities.Leader.Transform, Vector3.up);
            OffsetFollowCamera.Instance.ChangePivot(_cameraPivot,
                                                    _cameraPivot,
                                                    OFCameraType.Start,
                                                    0,
                                                     true);

            _bGotoNextWave = true;
        }

        private void MakePlayerLookAtCenter() {
            // PvP has no waves, so the players are only turned toward the center in other modes.
            if (!Sharing.IsPvPMode) {
                _localSquad.LookAtCenter();
            }
        }

        private void StartPlayerVictory() {
            // Puts every player into the victory state, which Victory then waits on.
            for (int i = 0; i < CharActivities.Players.Count; i++) {
                Player player = CharActivities.Players[i] as Player;
                player.ChangeState(PlayerState.Victory);
            }
        }

        /// <summary>
        /// Prepare Position For Player MVP
        /// </summary>
        private void ChangePlayerPositionResult() {
            // Raid plays the victory on each member in place. Other modes build a triangle
            // formation from the selected player's facing: the selected player takes slot 0, the
            // others take slots 1, 2 and so on in member order, and every HP gauge is hidden.
            bool isRaid = Sharing.IsRaidBattle;

            // Stop squad and get ready
            if (isRaid) {
                for (int i = 0; i < _localSquad.GetMemeberCount(); i++) {
                    Player player = _localSquad.Members[i];
                    player.StartVictory();
                }
            }
            // Create formation based on selected player
            else {
                Transform basePivot = _localSquad.SelectedPlayer.Transform;
                Vector3 baseDir = basePivot.forward;
                Vector3[] playerPositions =
                    _localSquad.CreateFormation(baseDir,
                                                new Vector3(0.0f, 0.0f, 0.0f),
                                                FormationType.Triangle);

                int unselectedPlayerOffset = 1;
                for (int i = 0; i < _localSquad.GetMemeberCount(); i++) {
                    Player player = _localSquad.Members[i];
                    player.Transform.rotation = Quaternion.LookRotation(baseDir, Vector3.up);
                    if (player == GetSelectedPlayer()) {
                        player.Transform.position = playerPositions[0];
                    }
                    else {
                        player.Transform.position =
                            playerPositions[unselectedPlayerOffset++];
                    }
                    player.EnableHPGauge(false, PvPHPBarType.Self);
                }
            }
        }
        private void ChangePlayerPositionResultToPvP() {
            Player leaderOfTeam;
            // The team's anchor is the selected player on a win or the first member on a loss. The
            // anchor is turned to face +z, and that facing is used for both formations.
            if (_state == BattleState.Victory) {
                leaderOfTeam = GetSelectedPlayer();
            }
            else {
                leaderOfTeam = _localSquad.Members[0];
            }
            Transform basePivot = leaderOfTeam.Transform;
            basePivot.rotation =
            Quaternion.LookRotation(new Vector3(0f, 0f, 10f), Vector3.up);
            Vector3 baseDir = basePivot.forward;
            Vector3[] playerPositions;
            int unselectedPlayerOffset = 1;

            // The local formation is built at the origin and the remote one at (0, 0, 10), both
            // facing the same way, so the two teams line up face to face for the result view.
            playerPositions =
                _localSquad.CreateFormation(baseDir,
                                            Vector3.zero,
                                            FormationType.Triangle);
            for (int i = 0; i < _localSquad.GetMemeberCount(); i++) {
                Player player = _localSquad.Members[i];
                player.Transform.rotation = Quaternion.LookRotation(baseDir, Vector3.up);
                if (player == leaderOfTeam) {
                    player.Transform.position = playerPositions[0];
                }
                else {
                    player.Transform.position =
                        playerPositions[unselectedPlayerOffset++];
                }
                player.EnableHPGauge(false, PvPHPBarType.Self);
            }

            playerPositions =
                _remoteSquad.CreateFormation(baseDir,
                                             new Vector3(0f, 0f, 10f), FormationType.Triangle);
            // Remote slots are filled from 0, because a remote member is not the local anchor and
            // never takes the reserved slot 0.
            unselectedPlayerOffset = 0;
            for (int i = 0; i < _remoteSquad.GetMemeberCount(); i++) {
                Player player = _remoteSquad.Members[i];
                player.Transform.rotation = Quaternion.LookRotation(baseDir, Vector3.up);
                if (player == leaderOfTeam) {
                    player.Transform.position = playerPositions[0];
                }
                else {
                    player.Transform.position =
                        playerPositions[unselectedPlayerOffset++];
                }
                player.EnableHPGauge(false, PvPHPBarType.Opponent);
            }
        }
        private void CreateUIBattleResultIfNotExist() {
            // Creates the battle-result panel under the scene root the first time and reuses it
            // afterwards.
            if (UIBattleResult == null) {
                GameObject prefab =
                    AppHelper.LoadResource(Bundles.Ingame, "BattleResult")
                             as GameObject;
                GameObject go = AppHelper.AddChild(_parentObj, prefab);
                _uiBattleResult = go.GetComponent<UIBattleResult>();
            }
        }

        /// <summary>
        /// 스테이지의 웨이브 클리어 후 승리시의 코루틴입니다.
        /// </summary>
        /// <returns></returns>
        private IEnumerator Victory() {
            // if there is last enemy, does not finish stage while last enemy attacking
            while (true) {
                // Victory waits here until any last-enemy slow motion ends, so the final blow
                // plays out before the result.
                if (_bLastEnemyAttacked == false) {
                    break;
                }

                yield return null;
            }

            // The stage play record is added before the per-mode branching, so it counts for every
            // mode that reaches Victory.
            MissionManager.Instance.
                IncreasePlayRecordCountAllPeriod(PlayRecordType.Stage, 1);

            int index = 0;
            while (index < CharActivities.Enemies.Count) {
                Enemy temp = CharActivities.Enemies[index] as Enemy;
                temp.OnEnemyStop();
                index++;
            }

            UIBattle.Instance.ShowTimerAndWaveCounter(false);

            UIFadeInOut.Instance.FadeOut(Color.white, 0.8f);
            while (!UIFadeInOut.Instance.IsFadeOut) {
                yield return null;
            }

            ChangePlayerPositionResult();
            _localSquad.HideLeaderPlayerMark();

            // With no boss, the camera frames the selected player. With a boss, it is placed at
            // the boss's stored camera pose, moved 0.8 down and 1 back.
            if (CharActivities.Boss == null) {
                _cameraPivot.position = _localSquad.SelectedPlayer.Transform.position + _localSquad.SelectedPlayer.Transform.forward;
                _cameraPivot.LookAt(_localSquad.SelectedPlayer.Transform, Vector3.up);
                OffsetFollowCamera.Instance.IsApplyRotation = true;
                OffsetFollowCamera.Instance.RotationChangeDumping = 1.0f;
                OffsetFollowCamera.Instance.ChangeCameraInfo(OFCameraType.Victory, 0);
            }
            else {
                _cameraPivot.position = _enemyMan.CameraDummyPivot + new Vector3(0.0f, -0.8f, -1.0f);
                _cameraPivot.rotation = _enemyMan.CameraDummyRotation;
                OffsetFollowCamera.Instance.PositionPivot = _cameraPivot;
                OffsetFollowCamera.Instance.RotationPivot = _cameraPivot;
                OffsetFollowCamera.Instance.ChangeCameraInfo(OFCameraType.Victory, 0, true);
            }

            UIFadeInOut.Instance.FadeIn(0.5f);
            while (!UIFadeInOut.Instance.IsFadeIn) {
                yield return null;
            }

            StartPlayerVictory();
            // Checks whether every player has reached the none state; after 200 unsuccessful
            // checks it starts yielding a frame between checks.
            int count = 0;
            while (true) {
                bool bAllClear = true;
                for (int i = 0; i < CharActivities.Players.Count; i++) {
                    Player player = CharActivities.Players[i] as Player;
                    if (!player.IsNoneState) {
                        bAllClear = false;
                        break;
                    }
                }
                if (bAllClear) {
                    break;
                }
                if (count++ > 200) {
                    yield return null;
                }
            }

            switch (Sharing.GetCurrentGamePlayMode()) {
                case GamePlayMode.TeamBattle:
                    UIIndicator.Instance.Show(IndicatorState.Receiving);
                    int sessId = Sharing.MyPlayerSelf.NetworkInfo.SessId;
                    // Team battle reports result 1 with the type from GetTeamBattleResultType;
                    // MissionFail reports 0 and 0.
                    int result = 1;
                    int resultType = GetTeamBattleResultType();
                    Debug.Log("Show TeamBattle Result");
                    HttpManager.Instance.CallFinishTeamBattle(
                        StageHelper.GetTeamBattleMode(),
                        Sharing.MultiRoomNo, result, resultType);
                    break;
                case GamePlayMode.Raid:
                    OnRaidBattleFinished();
                    break;
                case GamePlayMode.DailyDungeon: {
                        // Daily dungeon sends the surviving members and then waits until the panel
                        // receives the server's victory data before it shows the rewards.
                        CreateUIBattleResultIfNotExist();
                        UIIndicator.Instance.Show(IndicatorState.Receiving);
                        string playerIndexList = GetPlayerIndexListInParty();
                        HttpManager.Instance.CallDailyDungeonVictory(playerIndexList,
                            Sharing.CurrentStage, Sharing.InGameHash);
                        while (!UIBattleResult.IsVictoryReceived) {
                            yield return null;
                        }
                        UIIndicator.Instance.Hide();

                        SoundManager.Instance.PlayBGMOnce("BGM_Win", 0.0f);

                        TRStage trStage =
                        Tables.Instance.GetStage(Sharing.CurrentStage);
                        if (trStage == null) {
                            AppHelper.Quit("Could not find TRStage: " +
                                           Sharing.ChapterStage);
                        }

                        UIBattleResult.CreatRewardFromServer();
                        UIBattleResult.Show(trStage.Name,
                                            true,
                                            true,
                                            true,
                                            false,
                                            false,
                                            false,
                                            false);
                        UIBattleResult.CheckMissionAndQuest(trStage);
                    }
                    break;
                case GamePlayMode.InfinityDungeon:
                    // Infinity dungeon only sends the finish request with clearType 1; this branch
                    // does not show a panel itself.
                    CreateUIBattleResultIfNotExist();
                    UIIndicator.Instance.Show(IndicatorState.Receiving);

                    int infinityDungeonIndex =
                        InfinityDungeonManager.Instance.
                        CurrentInfinityDungeonIndex;
                    TRInfinityDungeon infinityDungeon =
                        Tables.Instance.GetInfinityDungeon(infinityDungeonIndex);
                    if (infinityDungeon == null) {
                        AppHelper.Quit("Could not find infinityDungeon: " +
                            infinityDungeonIndex);
                    }

                    string playerIndexOfMembersInParty =
                        GetPlayerIndexListInParty();
                    int clearType = 1; //무한 던전 클리어했으면 1
                    int playerIndex =
                        InfinityDungeonManager.Instance.CurrentPlayerIndex;
                    int floor =
                        StageHelper.GetInfinityDungeonFloor(infinityDungeonIndex);

                    {
                        string playTime =
                            GetPlayTime2();

                        HttpManager.Instance.
                        CallFinishInfinityDungeon(clearType,
                                                  playerIndex,
                                                  floor,
                                                  playTime,
                                                  infinityDungeonIndex,
                                                  Sharing.InGameHash);
                    }

                    break;
                case GamePlayMode.Tutorial:
                    TRStage stage = Sharing.CurrentStageDefinition;
                    if (stage.ScenarioIndex1 != -1) {
                        ScenarioManager.Instance.BattleActivatedIndex = stage.ScenarioIndex2;
                        ScenarioManager.Instance.Activate(false);
                        while (!ScenarioManager.Instance.IsCompleted) {
                            yield return null;
                        }
                    }

                    // Tutorial end clears the tutorial flag, saves progress, sets a fixed stage
                    // selection and loads the lobby.
                    Sharing.IsTutorial = false;
                    HttpManager.Instance.CallTutorialSave(0, 10000);

                    Sharing.SetCurrentDifficulty(1);
                    Sharing.SetCurrentWorld(111);
                    Sharing.SetCurrentChapter(1111);
                    Sharing.SetCurrentAct(111101);
                    Sharing.SetCurrentStage(11110101);
                    AssetBundleLoader.Instance.LoadLevel("lobby");
                    break;
                case GamePlayMode.Stage:
                case GamePlayMode.PvP:
                    CreateUIBattleResultIfNotExist();
                    UIIndicator.Instance.Show(IndicatorState.Receiving);
                    {
                        // Sends the surviving party, the elapsed whole seconds and the current
                        // player count, then waits for the server's victory data before playing
                        // the stage's lobby scenario and showing the rewards.
                        string playerIndexList = GetPlayerIndexListInParty();
                        {
                            int playTime = Instance.GetPlayTimeInt();
                            int playersCount = CharActivities.Players.Count;
                            HttpManager.Instance.CallStageVictory(playerIndexList,
                                Sharing.InGameHash, playTime, playersCount);
                        }
                    }
                    while (!UIBattleResult.IsVictoryReceived) {
                        yield return null;
                    }
                    UIIndicator.Instance.Hide();

                    TRStage stage2 = Tables.Instance.GetStage(Sharing.CurrentStage);
                    if (stage2.ScenarioIndex2 != -1) {
                        ScenarioManager.Instance.LobbyActivatedIndex = stage2.ScenarioIndex2;
                        ScenarioManager.Instance.Activate(true);
                        while (!ScenarioManager.Instance.IsCompleted) {
                            yield return null;
                        }
                    }

                    SoundManager.Instance.PlayBGMOnce("BGM_Win", 0.0f);

                    {
                        TRStage trStage = Sharing.CurrentStageDefinition;
                        if (trStage == null) {
                            AppHelper.Quit("Could not find TRStage: " +
                                           Sharing.ChapterStage);
                        }

                        UIBattleResult.CreatRewardFromServer();
                        UIBattleResult.Show(trStage.Name,
                                            false,
                                            true,
                                            true,
                                            true,
                                            false,
                                            false,
                                            false);
                        UIBattleResult.CheckMissionAndQuest(trStage);
                    }
                    break;
            }

        }

        private string GetPlayerIndexListInParty() {
            // Joins the definition indices of living party members with "/": members 101, 205
            // (dead) and 310 give "101/310". An all-dead party gives an empty string.
            StringBuilder playerIndexOfMembersInParty =
                        new StringBuilder(string.Empty);
            for (int i = 0; i < Sharing.Party.Length; i++) {
                if (Sharing.Party[i].IsDead == false) {
                    if (playerIndexOfMembersInParty.Length > 0) {
                        playerIndexOfMembersInParty.Append("/");
                    }
                    playerIndexOfMembersInParty.Append(
                                Sharing.Party[i].Definition.Index.ToString());
                }
            }
            return playerIndexOfMembersInParty.ToString();
        }

        private int GetTeamBattleResultType() {
            // Boss mode reports this client's contribution rank, recalculated first. Survival
            // clears the bonus-finish flag and reports which timer phase the battle ended in. Any
            // other mode reports 0.
            switch ((BattleMode)StageHelper.GetTeamBattleMode()) {
                case BattleMode.Boss:
                    BattleStatistics.Instance.CalculateContributionRank();
                    int selfSessId = Sharing.MyPlayerSelf.NetworkInfo.SessId;
                    int rank = BattleStatistics.Instance.
                        GetRankFromContributionRank(selfSessId);
                    return rank;
                case BattleMode.Survival:
                    Sharing.DoesTeamBattleFinishInBonusPlayTime = false;
                    return GetSurviviorTeamBattleResultType();
            }
            return 0;
        }

        private int GetSurviviorTeamBattleResultType() {
            // Both timers over means the full main and bonus time was played, and only the main
            // timer over means the battle ended in bonus time. Otherwise it ended within the main
            // time.
            if (_teamBattlePlayTimer.IsTimeOver() &&
                _teamBattleBonusPlayTimer.IsTimeOver()) {
                return (int)SURVIVOR_TEAM_BATTLE_RESULT.ResultOfPlayingBothPlayTime;
            }
            else if (_teamBattlePlayTimer.IsTimeOver()) {
                return (int)SURVIVOR_TEAM_BATTLE_RESULT.ResultOfPlayingBonusPlayTime;
            }

            return (int)SURVIVOR_TEAM_BATTLE_RESULT.ResultOfPlayingAllPlayTime;
        }

        private void CreateUIMissionFailIfNotExist() {
            if (UIMissionFail == null) {
                GameObject prefab =
                    AppHelper.LoadResource(Bundles.Ingame, "MissionFail")
                             as GameObject;
                GameObject go = AppHelper.AddChild(_parentObj, prefab);
                _uiMissionFail = go.GetComponent<UIMissionFail>();
            }
        }

        private IEnumerator MissionFail() {
            // One second after defeat the HUD is hidden and the mode's failure handling runs: raid
            // damage report, team-battle finish with result 0, the fail panel, or the
            // infinity-dungeon finish request.
            yield return new WaitForSeconds(1.0f);

            UIBattle.Instance.ShowInterface(false, _localSquad.GetMemeberCount(), 0);

            switch (Sharing.GetCurrentGamePlayMode()) {
                case GamePlayMode.Raid:
                    OnRaidBattleFinished();
                    break;
                case GamePlayMode.TeamBattle:
                    UIIndicator.Instance.Show(IndicatorState.Receiving);
                    Squad.SendPlayerBattleRecord();
                    HttpManager.Instance.CallFinishTeamBattle(
                        StageHelper.GetTeamBattleMode(),
                        Sharing.MultiRoomNo, 0, 0);
                    break;
                case GamePlayMode.Stage:
                case GamePlayMode.PvP:
                case GamePlayMode.DailyDungeon:
                    CreateUIMissionFailIfNotExist();
                    int stageIndex = Sharing.CurrentStage;
                    // The fail panel shows the current stage's name and the elapsed time from the
                    // play timer.
                    TRStage trStage = Tables.Instance.GetStage(stageIndex);
                    UIMissionFail.Show(trStage.Name, GetPlayTime(), false, true);
                    break;
                case GamePlayMode.InfinityDungeon:
                    UIIndicator.Instance.Show(IndicatorState.Receiving);
                    int infinityDungeonIndex =
                        InfinityDungeonManager.Instance.
                        CurrentInfinityDungeonIndex;
                    TRInfinityDungeon infinityDungeon =
                        Tables.Instance.GetInfinityDungeon(infinityDungeonIndex);
                    if (infinityDungeon == null) {
                        AppHelper.Quit("Could not find infinityDungeon: " +
                            infinityDungeonIndex);
                    }

                    string playerIndexOfMembersInParty =
                        GetPlayerIndexListInParty();
                    int clearType = 0; //무한 던전 클리어 실패는 0
                    int playerIndex =
                        InfinityDungeonManager.Instance.CurrentPlayerIndex;
                    int floor =
                        StageHelper.GetInfinityDungeonFloor(infinityDungeonIndex);

                    string playTime = GetPlayTime2();

                    HttpManager.Instance.
                        CallFinishInfinityDungeon(clearType,
                                                  playerIndex,
                                                  floor,
                                                  playTime,
                                                  infinityDungeonIndex,
                                                  Sharing.InGameHash);


                    break;
            }
        }

        private IEnumerator ShowPvPResult() {
            // Waits one second after the server result, then hides the HUD and opens the PvP
            // result panel.
            yield return new WaitForSeconds(1.0f);

            UIBattle.Instance.ShowInterface(false, _localSquad.GetMemeberCount(), 0);
            UIPvPResult.Instance.Show(true);
        }

        IEnumerator SendHeartBeat() {
            // Sends the first heartbeat at once and then one every 5 real seconds, so time scale
            // does not change the rate. It runs until the scene's behaviours stop.
            float destTime = Time.realtimeSinceStartup;
            while (true) {
                while (Time.realtimeSinceStartup < destTime) {
                    yield return null;
                }
                SocketP2PProtocol.SendHeartBeat();
                destTime = Time.realtimeSinceStartup + 5.0f;
            }
        }
        /// <summary>
        /// 출현 레이드 보스를 보여주는 코루틴
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadRaidAppear() {
            // Raid-boss appearance: each prefab, component and table lookup is checked, and the
            // app quits on the first failure. The boss is the first enemy of the first wave, and
            // its display prefab is "Found_" plus the boss path. It is placed at that enemy's
            // position, moved down to ground height, then appears, idles, and the raid UI opens.
            DestroyImmediate(_warmupCamera.gameObject);
            _warmupCamera = null;
            GameObject prefab = AppHelper.LoadResource(
                Bundles.UIs, "RaidAppear") as GameObject;

            if (prefab == null) {
                AppHelper.Quit();
                yield break;
            }

            GameObject go = Instantiate(prefab) as GameObject;
            if (go == null) {
                AppHelper.Quit("Failed: go = Instantiate(" +
                               prefab.name + ") as GameObject");
                yield break;
            }

            UIRaidAppear raidAppear = go.GetComponent<UIRaidAppear>();
            if (raidAppear == null) {
                AppHelper.Quit("Failed: raidAppear = go.GetComponent" +
                                "<UIRaidAppear>()");
                yield break;
            }

            int raidStageIndex =
                Sharing.FoundRaidStageIndex;
            TRStage stage =
                Tables.Instance.GetStage(raidStageIndex);
            if (stage == null) {
                AppHelper.Quit("Could not find TRStage: " +
                               Sharing.FoundRaidStageIndex);
                yield break;
            }

            if (!Waves.Instance.Load(raidStageIndex)) {
                AppHelper.Quit();
                yield break;
            }

            int bossIndex =
                Waves.Instance.All[0].Enemies[0].Index;
            TRBoss boss =
                Tables.Instance.GetBoss(bossIndex);
            if (boss == null) {
                AppHelper.Quit("Could not find TRBoss: " +
                    bossIndex);
                yield break;
            }

            prefab =
                AssetBundleLoader.Instance.LoadUnit("Found_" + boss.Path);
            if (prefab == null) {
                AppHelper.Quit();
                yield break;
            }

            go = Instantiate(prefab) as GameObject;
            if (go == null) {
                AppHelper.Quit("Failed: go = Instantiate(" +
                               prefab.name + ") as GameObject");
                yield break;
            }

            FoundRaidBoss foundRaidBoss = go.GetComponent<FoundRaidBoss>();
            if (foundRaidBoss == null) {
                AppHelper.Quit("Failed: foundRaidBoss = go.GetComponent" +
                               "<FoundRaidBoss>()");
                yield break;
            }

            Vector3 bossPos = Waves.Instance.All[0].Enemies[0].Position;
            bossPos.y = 0.0f;
            foundRaidBoss.Position = bossPos;

            UIFadeInOut.Instance.FadeIn(0.3f);
            while (!UIFadeInOut.Instance.IsFadeIn) {
                yield return null;
            }

            foundRaidBoss.Appear();
            while (!foundRaidBoss.IsOver) {
                yield return null;
            }
            foundRaidBoss.PlayIdle();

            raidAppear.Show();

            foundRaidBoss = null;
            raidAppear = null;
        }

        /// <summary>
        /// 중간보스컷씬
        /// </summary>
        /// <returns></returns>
        private IEnumerator DoMiddleBossCutScene() {
            // Plays the middle-boss entrance. The cut-scene flag makes CheckTimeScale leave the
            // scale alone for the whole sequence, and it is cleared only on the last step.
            SetTimeScaleType(TimeScaleType.MiddleBossCutSceneStart);

            Enemy middleBoss = CharActivities.GetMiddleBoss();

            UIBattle.Instance.ShowTimerAndWaveCounter(false);

            // 중간보스의 너머에서 나오는 애니매이션으로 인해 Navmesh를 벗어나므로,
            // 카메라가 내려다 볼 때 중간 보스가 바라본 위치에 가기 위해 LookAt 기능을 사용
            if (CharActivities.Leader != null) {
                // The boss is turned toward the leader so the camera, which looks along the boss's
                // facing, ends up where the boss is looking.
                middleBoss.Transform.LookAt(CharActivities.Leader.Transform.position);
            }

            _middleBossCutPrefabs.transform.position = middleBoss.Transform.position + middleBoss.Transform.forward;
            _middleBossCutPrefabs.transform.eulerAngles = new Vector3(0.0f,
                                                                      middleBoss.Transform.eulerAngles.y,
                                                                      0.0f);

            // The camera goes into look-at mode on this cut scene's pivot and target, and the
            // scene's end callback is set before the movie starts.
            _middleBossCutScenes[_currentMovieScene].ApplyCameraTransform();
            _middleBossCutScenes[_currentMovieScene].EndAction =
                    DoMiddleBossCutEndAction;

            PlayMovie();
            // DoesEndMovie is cleared after starting, so CheckMoviePlay follows the scene from the
            // next Update.
            DoesEndMovie = false;

            middleBoss.Animator.Play("appear");

            _localSquad.AllPlayerSetEnableHpBar(false);

            yield return new WaitForSeconds(0.3f);
            // Whichever transition is currently closed is opened: the wind one after NextWave, or
            // the plain fade otherwise.
            if (UIWindFadeInOut.Instance.IsFadeOut) {
                UIWindFadeInOut.Instance.FadeIn();
                while (!UIWindFadeInOut.Instance.IsFadeIn) {
                    yield return null;
                }
            }
            else {
                UIFadeInOut.Instance.FadeIn(0.3f);
                while (!UIFadeInOut.Instance.IsFadeIn) {
                    yield return null;
                }
            }

            yield return new WaitForSeconds(0.6f);

            // 애니매이션을 읽어들일 동안 기다립니다.

            float currTimeScale = Time.timeScale;
            while (middleBoss.Animator.IsPlaying("appear")) {
                // The loop also stops when the scale has reached 0, because the appear animation
                // would not advance while frozen.
                if (Time.timeScale == 0.0f) break;
                yield return null;
            }

            UIBattle.Instance.MiddleBossAppear.SetBossNameImage
                    (middleBoss.Definition.Path);
            UIBattle.Instance.MiddleBossAppear.SetStartAnim();

            yield return StartCoroutine
                (UIBattle.Instance.MiddleBossAppear.PlayMiddleBossAnim());

            // 애니메이션이 약간 더 중간보스를 멈추게 하기 위해서 1.8초동안 딜레이
            float maxAnimStopTime = 1.8f;
            // The 1.8-second hold adds up TimeHelper.DeltaRealTime rather than Time.deltaTime, so
            // it keeps counting at time scale 0.
            float currAnimStopTime = 0f;
            while (true) {
                if (currAnimStopTime > maxAnimStopTime)
                    break;
                currAnimStopTime += TimeHelper.DeltaRealTime;
                yield return null;
            }

            UIFadeInOut.Instance.FadeOut(Color.white, 0.8f);
            while (!UIFadeInOut.Instance.IsFadeOut) {
                yield return null;
            }

            // Reset player's index.
            // If you have no idea about "OriginalPartyIndex",
            // see Player.SetControlAI().
            CharActivities.OnWaveActivated();

            // 카메라 위치를 중간보스 컷신전의 위치로 바꿈
            OffsetFollowCamera.Instance.SmoothTime = 1.5f;

            // Restores the saved scale, which undoes the 0 set by the cut scene's end callback.
            TimeHelper.SetTimeScaleImmediately(currTimeScale);
            UIBattle.Instance.MiddleBossAppear.InitSetting();

            OffsetFollowCamera.Instance.SetLookAtMode(null, null);

            _localSquad.AllPlayerSetEnableHpBar(false);

            yield return new WaitForSeconds(0.6f);
            UIFadeInOut.Instance.FadeIn(0.5f);
            while (!UIFadeInOut.Instance.IsFadeIn) {
                yield return null;
            }

            // Multiuser resumes as a stage start, so ready synchronization runs; single play
            // resumes as a between-wave start. Both pass bIgnoreCutScene, so the cut scene does
            // not start again.
            if (Sharing.IsMultiuser)
                StartCoroutine(PrepareToStart(true, true));
            else
                StartCoroutine(PrepareToStart(false, true));

            SetTimeScaleType(TimeScaleType.MiddleBossCutSceneEnd);
        }

        /// <summary>
        /// 중간보스 컷신이 끝나면 실행되는 액션.
        /// </summary>
        private void DoMiddleBossCutEndAction() {
            // Runs when the last cut scene ends and freezes the game until DoMiddleBossCutScene
            // restores the saved scale.
            TimeHelper.SetTimeScale(0f);
        }

        private void PlayMovie() {
            _middleBossCutScenes[_currentMovieScene].Play();
            _doesStartMovie = true;
        }

        private void CheckMoviePlay() {
            // Called each Update. Nothing happens until a movie starts, and after its end nothing
            // happens either.
            if (!_doesStartMovie || _doesEndMovie) return;
            if (_middleBossCutScenes[_currentMovieScene].IsPlaying()) return;

            // When the current scene's first animation has stopped, the index moves on. With
            // _maxCountMovieScene 1, the first stop ends the movie and runs the last scene's
            // EndAction once.
            ++_currentMovieScene;
            if (_currentMovieScene < _maxCountMovieScene) {
                _middleBossCutScenes[_currentMovieScene].Play();
                PlayMovie();
            }
            else {
                DoesEndMovie = true;
                if (_middleBossCutScenes[_maxCountMovieScene - 1].EndAction != null) {
                    _middleBossCutScenes[_maxCountMovieScene - 1].EndAction();
                }
            }
        }

        public void GoToLobby() {
            AssetBundleLoader.Instance.LoadLevel("lobby");
        }

        /// <summary>
        /// 체크해야할 게임오브젝트를 고름.
        /// </summary>
        public void AllSearchAtlasName() {
            // For each listed root, every Image and SpriteRenderer below it, inactive ones
            // included, has its sprite recorded by texture name.
            foreach (GameObject go in checkGameObjects) {
                SearchAtlasNameFromImage(go);
                SearchAtlasNameFromSpriteRenderer(go);
            }
        }

        /// <summary>
        /// UI이미지속에 그려지는 스프라이트의 이름을 사용하고 있는 텍스쳐
        /// </summary>
        public void SearchAtlasNameFromImage(GameObject go) {
            Image[] images = go.GetComponentsInChildren<Image>(true);

            if (images == null) return;

            for (int i = 0; i < images.Length; i++) {
                AddAtlasNameFromImage(images[i]);
            }
        }

        /// <summary>
        /// SpriteRenderer에 그려지는 스프라이트의 이름을 사용하고 있는 텍스쳐
        /// </summary>
        public void SearchAtlasNameFromSpriteRenderer(GameObject go) {
            SpriteRenderer[] spriteRenderers = go.GetComponentsInChildren<SpriteRenderer>(true);

            if (spriteRenderers == null) return;

            for (int i = 0; i < spriteRenderers.Length; i++) {
                AddAtlasNameFromSpriteRenderer(spriteRenderers[i]);
            }
        }

        /// <summary>
        /// UI이미지속에 그려지는 스프라이트의 이름을 추가
        /// </summary>
        public void AddAtlasName(GameObject go) {
            UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();

            if (null == image) { return; }

            AddAtlasNameFromImage(image);
        }

        public void AddAtlasNameFromImage(UnityEngine.UI.Image image) {
            if (null == image) { return; }

            AddAtlasName(image.sprite);
        }

        public void AddAtlasNameFromSpriteRenderer(SpriteRenderer spriteRenderer) {
            if (null == spriteRenderer) { return; }
            AddAtlasName(spriteRenderer.sprite);
        }

        /// <summary>
        /// The first sprite seen for a texture creates its list. Duplicates are not filtered, so a
        /// sprite found twice is listed twice.
        /// </summary>
        public void AddAtlasName(UnityEngine.Sprite sprite) {
            if (null == sprite) { return; }

            if (spriteDic.ContainsKey(sprite.texture.name) == false) {
                spriteDic.Add(sprite.texture.name, new List<string>());
                spriteDic[sprite.texture.name].Add(sprite.name);
            }
            else {
                spriteDic[sprite.texture.name].Add(sprite.name);
            }
        }

        /// <summary>
        /// 스프라이트의 이름을 사용하고 있는 텍스쳐 
        /// </summary>
        /// <returns></returns>
        public string PrintAtlasName() {
            // Writes one "texture/sprite" line per recorded sprite, in dictionary order, each
            // ending with a newline.
            StringBuilder result = new StringBuilder();
            foreach (KeyValuePair<string, List<string>> kv in spriteDic) {
                foreach (string sprtieName in kv.Value) {
                    result.Append(kv.Key + "/" + sprtieName + "\n");
                }
            }
            return result.ToString();
        }

        public void ChangeTactics() {
            // Moves the shared tactics setting to its next value, applies it to the squad, and
            // updates the button image to match.
            Sharing.SwitchTacticsTypeBaseOnCurrent();
            SwitchTacticsType();
            UIBattle.Instance.ChangeTacticsButtonImage(Sharing.CurTacticsType);
        }

        public void ChangeTimeScale() {
            Sharing.SwitchGamePlayTimeScaleOnCurrent();
            UIBattle.Instance.ChangeGamePlayTimeScaleImage(Sharing.CurTimeScale);
        }

        /// <summary>
        /// 게임의 목표가 조건만족하여 상태 변경시 배틀매니저에서 제어하기 위해서 구현.
        /// 갱신처리는 UI쪽에서 하기 때문에 이쪽에선 UI값만 수정
        /// </summary>
        /// <param name="index"></param>
        /// <param name="result"></param>
        public void ChangeGoalState(int index, bool result) {
            UIBattle.Instance.ChangeGoalState(index, result);
        }

        /// <summary>
        /// 화면 회전 버튼 누를때 관련된 작업을 한번에 처리.
        /// </summary>
        public void ChangeCameraViewText() {
            // Steps the saved view index and wraps to 0 when it reaches the entry count minus one:
            // with 4 entries it goes 0, 1, 2, 0. The new index is saved to PlayerPrefs and applied
            // to the camera at once.
            int cameraType =
                PlayerPrefs.GetInt("CameraTypeIndex");
            float dumping = OffsetFollowCamera.Instance.PivotChangeDumping;

            if (OffsetFollowCamera.Instance != null) {
                cameraType++;
                if (cameraType >=
                    OffsetFollowCamera.Instance.GetCameraInfoLength(
                        OFCameraType.GameView) - 1) {
                    cameraType = 0;
                }

                UIBattle.Instance.SetCameraViewNumber(cameraType);
                PlayerPrefs.SetInt("CameraTypeIndex", cameraType);
            }

            OffsetFollowCamera.Instance.ChangeCameraInfoToMode(OFCameraType.GameView, cameraType, true);
        }

        /// <summary>
        /// 카메라 포커스 이동을 OffSetPosition에 대입하여 처리합니다.
        /// </summary>
        /// <param name="PositionOffSet"></param>
        /// <param name="LookOffSet"></param>
        /// <param name="Speed"></param>
        /// <param name="IsImmediately"></param>
        public void SetCameraOffSet(Vector3 PositionOffSet, Vector3 LookOffSet, float Speed, bool IsImmediately) {
            // Raid keeps its own camera framing, so offset requests are ignored there.
            if (Sharing.IsRaidBattle) {
                return;
            }
            if (OffsetFollowCamera.Instance != null) {
                OffsetFollowCamera.Instance.SetOffSetPosition(PositionOffSet, LookOffSet, Speed, IsImmediately);
            }
        }

        public static bool IsWaveManagerCreated() {
            return Waves.Instance != null;
        }

        public static int GetMaxMonsterCount() { return Waves.Instance.MaxMonsterCount; }

        /// <summary>
        /// Reconnecting
        /// </summary>
        /// <param name="sessId"></param>
        public static void OnUnnaturalDisconnectNew(int sessId) {
            // With no battle scene loaded, the dropped user is only marked dead in the shared
            // party. Otherwise the full handling in OnUnnaturalDisconnect runs.
            if (Instance == null) {
                for (int i = 0; i < Sharing.MultiuserParty.Count; i++) {
                    if (Sharing.MultiuserParty[i].NetworkInfo.SessId == sessId) {
                        Sharing.MultiuserParty[i].IsDead = true;
                        break;
                    }
                }
            }
            else
                Instance.OnUnnaturalDisconnect(sessId);
        }

        public static void OnReadyToStart(int sessId) {
            // Marks the sender ready in the shared party and refreshes the panel. The refresh
            // recounts through SetText, which is what lets PrepareToStart's wait for all users
            // end. It expects a live Instance.
            if (!Sharing.IsMultiuser) return;
            for (int i = 0; i < Sharing.MultiuserParty.Count; i++) {
                if (Sharing.MultiuserParty[i].NetworkInfo.SessId == sessId) {
                    Sharing.MultiuserParty[i].IsReady = true;
                    UISystem.Instance.Show(true, GetStringFromTable(120001) +
                                    Instance.SetCurWaitUserInfoText());
                    break;
                }
            }
        }

        public static void OnStart() {
            // PvP answers with a ready message; any other mode starts the battle when a scene
            // exists, and ignores the message otherwise.
            if (Sharing.IsPvPMode)
                Instance.SendReadyToPvPStart();
            else {
                // Ignored when no battle manager instance exists yet.
                if (Instance != null) {
                    Instance.StartBattle();
                }
            }
        }

        public static void OnReadyToPvPStart() {
            // The opponent has confirmed, so StartPvPBattle's resend loop ends on its next frame.
            Instance.SetStagePrepared();
        }

        public static void OnDisconnectToTimeOutOld() {
            Instance.DisconnectToTimeOut();
        }

        public static void OnDisconnectToTimeOut(int sessId) {
            // Without a scene only the shared party data is updated; otherwise it is handled as a
            // normal unexpected disconnect.
            if (Instance == null) {
                Sharing.MakeMultiUserBeDead(sessId);
            }
            else {
                Instance.OnUnnaturalDisconnect(sessId);
            }
        }


        public static void OnPlayerDestChanged(int sessId, Vector3 destPos, float sqrMagnitude, int playerIndex) {
            // PvP identifies characters by player index, because the message comes from the
            // opponent; other modes identify them by session id. Unknown players are ignored.
            Player p = null;
            if (Sharing.IsPvPMode) {
                p = CharActivities.FindPlayer(playerIndex);
            }
            else {
                p = CharActivities.FindPlayer(sessId);
            }

            if (p != null) {
                p.SetDestination(destPos, sqrMagnitude);
            }
            else {
            }
        }

        public static void OnPlayerCurrentTransform(int sessId, Vector3 transformInfo) {
            // Position updates without stopping are always looked up by session id, in PvP too.
            Player p = CharActivities.FindPlayer(sessId);

            if (p != null) {
                p.SetTransformInfo(transformInfo, false);
            }
        }

        public static void OnPlayerStop(int sessId, Vector3 transformInfo, int playerIndex) {

            Player p = null;
            if (Sharing.IsPvPMode) {
                p = CharActivities.FindPlayer(playerIndex);
            }
            else {
                p = CharActivities.FindPlayer(sessId);
            }

            if (p != null) {
                p.SetTransformInfo(transformInfo, true);
            }
        }

        public static void OnPlayerTargetChanged(int sessId, int targetSessId) {
            // In PvP the target is the local player whose definition index equals the id sent; in
            // other modes it is the enemy with that index.
            Player p = CharActivities.FindPlayer(sessId);

            if (p != null) {
                p.SetTarget(Sharing.IsPvPMode ? CharActivities.Players.Find(t => t.Definition.Index == targetSessId) : Enemy.FindEnemy(targetSessId));
            }
        }

        public static void OnPlayerUseSkill(int sessId, bool isSkill, int index
            , Vector3 transformInfo, Vector3 skillTargetPos,
            Quaternion skillTargetRot, int targetEnemyIndex, int playerIndex) {
            if (Sharing.IsPvPMode) {
                int characterIndex = playerIndex;
                Player p = CharActivities.FindPlayer(characterIndex);
                if (p != null) {
                    p.OnUseSkill(isSkill, index, transformInfo,
                                skillTargetPos, skillTargetRot, targetEnemyIndex);
                }
            }
            else {
                Player p = CharActivities.FindPlayer(sessId);
                if (p != null) {
                    p.OnUseSkill(isSkill, index, transformInfo,
                                skillTargetPos, skillTargetRot, targetEnemyIndex);
                }
            }
        }

        public static void OnPlayerUseAverageFocusingSkill(int sessId, int index,
            Vector3 transformInfo, Vector3 focusPoint, int playerIndex) {

            Player p = null;
            if (Sharing.IsPvPMode) {
                p = CharActivities.FindPlayer(playerIndex);
            }
            else {
                p = CharActivities.FindPlayer(sessId);
            }

            if (p != null) {
            }
        }

        public static void OnPlayerIncHP(int sessId, int healerId, int hp, int increase) {
            Player p = CharActivities.FindPlayer(sessId);

            if (p != null) {
                p.OnIncHP(hp, healerId, increase);
            }
        }

        public static void OnPlayerDamage(int sessId, bool isCritical,
            int hp, int decrease, int localCharacter,
            int remoteCharacter, int localIndexFromRemote) {

            int remoteCharacterIndex = remoteCharacter;
            int remoteIndex = localIndexFromRemote;
            Player p = null;
            if (Sharing.IsPvPMode) {
                if (remoteIndex != UserGoodsInfo.ServerIndex) {
                    for (int i = 0; i < CharActivities.Players.Count; i++) {
                        Player player = CharActivities.Players[i] as Player;
                        if (player.Definition.Index == localCharacter) {
                            p = player;
                            break;
                        }
                    }
                }
            }
            else {
                p = CharActivities.FindPlayer(sessId);
            }

            if (p != null) {
                p.OnEnergyDown(isCritical, hp, decrease);
            }
        }

        /// <summary>
        /// Pushed
        /// </summary>
        /// <param name="sessId"></param>
        /// <param name="dir"></param>
        /// <param name="pushedType"></param>
        /// <param name="speed"></param>
        /// <param name="friction"></param>
        public static void OnPlayerPushed(int sessId, Vector3 dir, int pushedType,
        float speed, float friction, int playerIndex) {
            // A push is applied with the dead flag false; OnPlayerDead below uses the same call
            // with true.
            Player p = null;
            if (Sharing.IsPvPMode) {
                p = CharActivities.FindPlayer(playerIndex);
            }
            else {
                p = CharActivities.FindPlayer(sessId);
            }

            if (p != null) {
                p.OnPushed(false, dir, pushedType, speed, friction);
            }
            else {
            }
        }

        /// <summary>
        /// Dead And Pushed
        /// </summary>
        /// <param name="sessId"></param>
        /// <param name="dir"></param>
        /// <param name="pushedType"></param>
        /// <param name="speed"></param>
        /// <param name="friction"></param>
        public static void OnPlayerDead(int sessId, Vector3 dir, int pushedType,
        float speed, float friction, int playerIndex) {
            Player p = null;
            if (Sharing.IsPvPMode) {
                p = CharActivities.FindPlayer(playerIndex);
            }
            else {
                p = CharActivities.FindPlayer(sessId);
            }

            if (p != null) {
                p.OnPushed(true, dir, pushedType, speed, friction);
            }
        }

        /// <summary>
        /// Resist
        /// </summary>
        /// <param name="sessId"></param>
        /// <param name="duration"></param>
        public static void OnPlayerResist(int sessId, float duration, int playerIndex) {
            // The received duration becomes an absolute-defence period on the matching player.
            Player p = null;
            if (Sharing.IsPvPMode) {
                p = CharActivities.FindPlayer(playerIndex);
            }
            else {
                p = CharActivities.FindPlayer(sessId);
            }

            if (p != null) {
                p.OnAbsoluteDefence(duration);
            }
            else {
            }
        }

        public static void OnPlayerRevival(int sessId, float resistDuration) {
            // Only members of the local squad can be revived this way; others are ignored.
            Player p = Instance.FindPlayerBySessId(sessId);
            if (null != p) {
                Debug.Log("OnPlayerRevival!");
                Instance.RevivalRemotePlayerInTeamBattle(sessId, resistDuration);
            }
        }

        public static void OnPlayerBattleRecord(int playerSessId,
                                              int totalDamage,
                                              int totalAttackedDamage,
                                              int totalHeal) {
            // Records are stored only for session ids that belong to the local squad.
            Player p = Instance.FindPlayerBySessId(playerSessId);
            if (null != p) {
                BattleStatistics.Instance.SetRecordValueToSessId(playerSessId,
                                                                totalDamage,
                                                                totalAttackedDamage,
                                                                totalHeal);
            }
        }

        public static void OnPlayerDeadEnemyCount(int deadEnemyCount) {
            // The shared kill count is replaced with the received value, which boss-mode clearing
            // compares to its goal.
            Sharing.SetDeadEnemyCount(deadEnemyCount);
        }

        public static void OnPlayerHPDrain(int playerSessId, Vector3 startPos, int damage) {
            // Expects the player to be in the local squad, because the result is used without a
            // null check.
            Player player = Instance.FindPlayerBySessId(playerSessId);
            player.OnSetBloodsuckingToNetwork(startPos, damage);
        }

        public static void OnChangeStatus(bool isEnemy, int index,
                                          StatusChangerType type,
                                          float change, float duration) {
            SkillUser skillUser = null;
            if (isEnemy) {
                if (index == -1) {
                    if (CharActivities.Boss != null) {
                        skillUser = CharActivities.Boss;
                    }
                }
                else {
                    skillUser = Enemy.FindEnemy(index);
                }
            }
            else {
                skillUser = CharActivities.FindPlayer(index);
            }


            if (skillUser != null) {
                if ((skillUser as Player) != null) {
                    if ((skillUser as Player).Self.NetworkInfo.SessId !=
                         Sharing.MyPlayerSelf.NetworkInfo.SessId) {
                        bool DoesActiveParticle = CheckDotChangeState(type);
                        skillUser.ChangeStatus(
                                    type,
                                    change,
                                    string.Empty,
                                    ChangeStatusParticleOffset.Top,
                                    duration,
                                    DoesActiveParticle, 0f, false);
                    }
                }
                else {
                    bool DoesActiveParticle = CheckDotChangeState(type);

                    skillUser.ChangeStatus(
                            type,
                            change,
                            string.Empty,
                            ChangeStatusParticleOffset.Top,
                            duration,
                            DoesActiveParticle, 0f, false);
                }
            }
        }

        private static bool CheckDotChangeState(StatusChangerType type) {
            // These six types count as damage over time, which is what turns on the status
            // particle in OnChangeStatus.
            switch (type) {
                case StatusChangerType.BurnAffliction:
                case StatusChangerType.BleedAffliction:
                case StatusChangerType.PoisonAffliction:
                case StatusChangerType.DeadlyPoisonAffliction:
                case StatusChangerType.Poison:
                case StatusChangerType.Bleeding:
                    return true;
            }
            return false;
        }

        public static void OnStatusChangerDamage(bool isEnemy, int index,
                                                 StatusChangerType type,
                                                 int damage) {
            SkillUser skillUser = null;
            if (isEnemy) {
                if (index == -1) {
                    if (CharActivities.Boss != null) {
                        skillUser = CharActivities.Boss;
                    }
                }
                else {
                    skillUser = Enemy.FindEnemy(index);
                }
            }
            else {
                skillUser = CharActivities.FindPlayer(index);
            }

            if (skillUser != null) {
                skillUser.OnDotDamage(type, damage, true);
            }
        }

        public static void OnPvPFinished(int sessId, int playerIndex) {
            // Looks the finished player up by player index and flags it.
            Player player = CharActivities.FindPlayer(playerIndex);
            if (player != null) {
                player.IsPvPFinished = true;
            }
        }

        public static void OnEmoji(int sessId, int playerSessId, int emojiType) {
            // Expects the sender to be in the local squad; the emoji type is cast straight to the
            // enum.
            Player player = Instance.FindPlayerBySessId(playerSessId);
            player.ShowEmoji((EmojiUIType)emojiType);
        }

        public static void OnTeamBattlePrepare(int sessId) {
            // The loop does not break, so every party entry with that session id is flagged;
            // StartTeamBattle polls these flags.
            for (int i = 0; i < Sharing.MultiuserParty.Count; i++) {
                if (Sharing.MultiuserParty[i].NetworkInfo.SessId == sessId) {
                    Sharing.MultiuserParty[i].NetworkInfo.IsTeamBattlePrepare = true;
                }
            }
        }

        public static void OnWaveCleared(int sessId) {
            // Sets the flag that WaveClearedCoroutine waits on for each other player.
            Player p = Instance.FindPlayerBySessId(sessId);
            if (p != null) {
                p.IsWaveCleared = true;
            }
        }

        public static void OnWaveActivated(int sessId) {
            // During wave synchronization the panel is refreshed, which also updates the count
            // PrepareToStart is waiting on.
            Player p = CharActivities.FindPlayer(sessId);
            if (p != null) {
                p.IsWaveActivated = true;

                if (Instance.State == BattleState.WaveSynchronization) {
                    UISystem.Instance.Show(true, GetStringFromTable(120001) +
                        Instance.SetCurWaitUserInfoText());
                }
            }
        }

        /// <summary>
        /// 트리거 박스가 작동했을 때 호출됩니다.
        /// 포탈이면 웨이브 클리어를 시작하고, 소환 박스면 모든 적을 소환합니다.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="user"></param>
        public void OnTrigger(TriggerBoxType type, SkillUser user)
        {
            // A portal starts the wave-clear sequence that StartWaveClearSetting held back for the
            // infinity dungeon; an emit box spawns all of the wave's enemies at once.
            if (type == TriggerBoxType.Portal) {
                StartWaveClearedCoroutine();
            }
            else if (type == TriggerBoxType.EmitBox) {
                Waves.Instance.SpawnAllEnemy();
            }
        }

#region Class
        /// <summary>
        /// One cut scene made of serialized objects, their animations and a camera pivot and
        /// target. Play shows and rewinds every object; IsPlaying reports the first animation,
        /// which SetComponent fills with the appear camera's.
        /// </summary>
        [Serializable]
        class MovieScene {
            /// <summary>
            /// Play iterates _objects.Length plus this value, so with the default 0 it covers
            /// exactly the serialized objects.
            /// </summary>
            public int AdditionalObjectLength { get; set; }
            public GameObject[] Objects {
                get { return _objects; }
            }

            public Animation[] Animations {
                get { return _animations; }
            }

            public Transform CameraPivot {
                get { return _cameraPivot; }
                set { _cameraPivot = value; }
            }

            public Transform CameraTarget {
                get { return _cameraTarget; }
                set { _cameraTarget = value; }
            }

            public Action EndAction {
                get { return _endAction; }
                set { _endAction = value; }
            }

            public MovieScene() {
                AdditionalObjectLength = 0;
            }

            /// <summary>
            /// Only the first animation decides whether the scene is still playing; CheckMoviePlay
            /// polls this every frame.
            /// </summary>
            public bool IsPlaying() {
                return _animations[0].isPlaying;
            }

            public void ApplyCameraTransform() {
                OffsetFollowCamera.Instance.SetLookAtMode(_cameraPivot, _cameraTarget);
            }
            public void Hide() {
                // Deactivates each object and stops every Animation below it, so Play always
                // starts from a stopped state.
                for (int i = 0; i < _objects.Length; ++i) {
                    _objects[i].SetActive(false);
                    Animation[] anims =
                        _objects[i].GetComponentsInChildren<Animation>();

                    for (int j = 0; j < anims.Length; ++j) {
                        if (null != anims[j]) {
                            anims[j].Stop();
                        }
                    }
                }
            }

            public void SettingCamera() {
                // The follow camera is reactivated when needed, and its far plane is set to 5300
                // so distant cut-scene objects are not clipped.
                if (!OffsetFollowCamera.Instance.gameObject.activeInHierarchy) {
                    OffsetFollowCamera.Instance.gameObject.SetActive(true);
                }
                Camera camera = OffsetFollowCamera.Instance.Camera;
                camera.farClipPlane = 5300f;
            }

            public void Play() {
                // Hides first, then activates each object in order and rewinds and plays its
                // animations from the start.
                Hide();
                SettingCamera();
                int maxObject = _objects.Length + AdditionalObjectLength;
                for (int i = 0; i < maxObject; ++i) {
                    _objects[i].SetActive(true);
                    StartAnim(_objects[i]);
                }
            }

            public void StartAnim(GameObject go) {
                Animation[] anims =
                    go.GetComponentsInChildren<Animation>();
                for (int i = 0; i < anims.Length; ++i) {
                    if (null != anims[i]) {
                        anims[i].Rewind();
                        anims[i].Play();
                    }
                }
            }

            [SerializeField]
            private GameObject[] _objects = null;
            [SerializeField]
            private Animation[] _animations = null;
            [SerializeField]
            private Transform _cameraPivot = null;
            [SerializeField]
            private Transform _cameraTarget = null;

            /// <summary>
            /// Set by DoMiddleBossCutScene and called by CheckMoviePlay once the last scene
            /// finishes.
            /// </summary>
            private Action _endAction = null;
        }
#endregion Class
      }
}
