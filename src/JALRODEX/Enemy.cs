/*
 * Drives one pooled enemy character from creation to death: it loads its table record and builds
 * its head HP gauge, then on activation warps it onto the nav mesh, sets its stats and registers
 * it as a live enemy. Activation can be held back by a spawn delay, in which case the body is
 * hidden below the map and a coroutine re-runs activation once the delay has counted down. Each
 * frame it updates skills and timers, picks a target from the nearest player, the aggro table or
 * an attacker, then ticks the enemy controller and the state controller. Most behaviour changes
 * are not applied here but sent as telegrams through the message dispatcher to the enemy itself,
 * where HandleMessage forwards them to the state controller. In multiuser play the copy that is
 * master sends target, damage and knockdown changes over the socket protocol, and the other copies
 * apply them through the OnEnemy* methods. Emitter enemies spawn extra wave enemies around
 * themselves, capped by a static count shared by all enemies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace JALRODEX
{
    public class Enemy : SkillUser, IPoolObject<Enemy>
    {
        public const string AnimationNameIdle = "idle";
        public const string AnimationNameRun  = "run";
        public const string AnimationNameDead = "dead";
        public const string AnimationNameDamage = "damage";

        /// <summary>
        /// Extra seconds added to the death clip length by ResetDeadDelayTime before a dead middle
        /// boss is treated as finished; a normal enemy gets the shorter value below.
        /// </summary>
        private const float DeadDelayTimeForMiddleBoss = 2f;
        private const float DeadDelayTimeForNormalEnemy = 0.5f;
        /// <summary>
        /// Squared stopping distances: 0.25 is a 0.5 unit radius for wander targets and 1 is a 1
        /// unit radius for pursuit.
        /// </summary>
        public const float WanderSqrStoppingDistance = 0.25f;
        public const float PursuitSqrStoppingDistance = 1f;
        /// <summary>
        /// Cap on the static _accumulatedEmitCount in the modes that
        /// DoesNumberOfSpawnedEnemyRemainWithMax checks it in, and on the live enemy count in team
        /// battle boss mode.
        /// </summary>
        public const int MaxAvailableEmitCount = 25;
        /// <summary>
        /// Seconds added to Time.time to form _patientTime, the moment before which OnAttacked will
        /// not switch to a new target.
        /// </summary>
        private const float PatientTimeDelta = 3f;
        /// <summary>
        /// Speed multipliers used by ApplySlowStatusToSpeed: the slow values halve both animation
        /// playback and nav agent speed while a Slow status is active.
        /// </summary>
        private const float AnimationSlowSpeed = 0.5f;
        private const float AnimationDefaultSpeed = 1f;
        private const float NavMeshAgentSlowSpeed = 0.5f;
        private const float NavMeshAgentDefaultSpeed = 1f;

        /// <summary>
        /// Id given by Activate; it is the ServerIndex, the key FindEnemy searches for, and the id
        /// sent in every socket message about this enemy.
        /// </summary>
        private int _enemyId;
        public int EnemyId
        {
            get { return _enemyId; }
        }

        [SerializeField] private GameObject _shadow;
        public GameObject Shadow
        {
            get { return _shadow; }
        }

        [SerializeField] private bool _middleBoss = false;
        public bool IsMiddleBoss
        {
            get { return _middleBoss; }
        }

        [SerializeField] private bool _bmiddleBossCutScene = false;
        public bool IsMiddleBossCutScene
        {
            get { return _bmiddleBossCutScene; }
        }

        /// <summary>
        /// Callback handed in by the pool through InitPoolObject and exposed through
        /// callOnPoolObjectReturn.
        /// </summary>
        private OnPoolObjectReturnDelegate<Enemy> OnPoolObjectReturn;
        public OnPoolObjectReturnDelegate<Enemy> callOnPoolObjectReturn
        {
            get { return OnPoolObjectReturn; }
            set { OnPoolObjectReturn = value; }
        }

        /// <summary>
        /// Head gauge created by CreateHPGauge; it is hidden until the first hit, and SetHPGauge
        /// only updates it while it is shown.
        /// </summary>
        private HPGaugeOnHead                _hpGauge = null;       //!< 체력 게이지 오브젝트.
        private EnemyStatusChangers          _statusChanger = null;
        //----------------------------------------

        private TREnemy                      _definition = null;    //!< 테이블 데이터.

        //!< 능력치.
        private float _sqrAwokenRadius      = 0f;        //!< 타겟을 찾을 수 있는 반지름 거리의 제곱.
        /// <summary>
        /// Holds the awoken radius exactly as passed to Activate until the non-delayed branch
        /// squares it, so during a spawn delay it is the plain radius.
        /// </summary>
        private float _leftSleepingTime     = 0f;        //!< 잠자기 시간.
        //!< 움직임.
        private RunState _runState;                      //!< 실제로 달리고 있는지 상태.
        /// <summary>
        /// Time.time after which OnAttacked may retarget; FindTarget and OnAttacked both push it
        /// PatientTimeDelta ahead.
        /// </summary>
        private float    _patientTime           = 0f;

        /// <summary>
        /// Set by OnHit on every hit and cleared on each non-delayed activation.
        /// </summary>
        private bool     _bCombat               = false; //!< 전투중인가?
        //!< 화면 대기.
        private float    _destWaitTime;                  //!< 목적지 대기시간.

        //!< 생성 지연.
        private float    _spawnDelayTime        = 0f;    //!< 설정된 생성 지연 시간.
        /// <summary>
        /// Seconds LazyStartBattle waits before activating; a value above 0 is what makes
        /// StartBattle take the delayed path.
        /// </summary>
        public float SpawnDelayTime { get { return _spawnDelayTime; } }
        /// <summary>
        /// Countdown of that delay, decreased each frame by LazyStartBattle and shortened by
        /// OnSetSpawn.
        /// </summary>
        private float    _remainSpawnDelayTime  = 0f;    //!< 남아있는 생성 지연 시간.
        public float RemainSpawnDelayTime { get { return _remainSpawnDelayTime; } }
        /// <summary>
        /// Position requested by Activate; the body is warped here, wandering picks points around
        /// it, and the spawn effect plays here.
        /// </summary>
        private Vector3  _spawnPosition         = Vector3.zero;
        /// <summary>
        /// True while a spawn delay is pending; Update returns straight after the base update, so
        /// no skill, targeting or AI runs until LazyActivate clears it.
        /// </summary>
        private bool     _isUpdateDelayed       = false;
        public bool IsUpdateDelayed { get { return _isUpdateDelayed; } }
        private bool     _doesUsePatientTime    = true;
        private bool     _doesUseDestWaitTime   = true;
        
        /// <summary>
        /// Chooses which telegram NormalStartBattle sends: JustActivated or WayPoints.
        /// </summary>
        public enum InitialState
        {
            JustActivated,
            WayPoints
        };
        private InitialState _initialState = InitialState.JustActivated;

        /// <summary>
        /// Invoked by LazyStartBattle after a delayed enemy has been activated; it is called with
        /// no null check, so an enemy with a spawn delay needs it assigned before StartBattle.
        /// </summary>
        private System.Action<Enemy> _onAfterLazyActivate = null;
        public System.Action<Enemy> OnAfterLazyActivate
        {
            get { return _onAfterLazyActivate; }
            set { _onAfterLazyActivate = value; }
        }

        private WayPoints _wayPoints = null;
        public WayPoints WayPoint { get { return _wayPoints; } }

        //!< 에미트 설정.
        private bool       _isEmitter     = false;
        private int        _currentEmitCount = 0;
        private WaveEnemy[] _emitEnemies  = null;
        private Timer      _emitCoolTimer = new Timer();
        private Timer      _emitIntervalTimer = new Timer();
        private float      _emitCoolTime  = 2f;
        private float      _emitInterval  = 0.3f;
        private int        _emitCount     = 2;
        /// <summary>
        /// Radius around this enemy inside which SetRandomPosition places emitted enemies.
        /// </summary>
        private float      _emitRadius    = 5f;
        public TREnemy Definition { get { return _definition; } }
        public bool IsEmitter { get { return _isEmitter; } }
        public int CurrentEmitCount { get { return _currentEmitCount; } }
        public void SetCurrentEmitCount(int value) { _currentEmitCount = value; }
        public float EmitCoolTime { get { return _emitCoolTime; } }
        public Timer EmitCoolTimer { get { return _emitCoolTimer; } }
        public Timer EmitIntervalTimer { get { return _emitIntervalTimer; } }
        public float EmitInterval { get { return _emitInterval; } }
        public int EmitCount { get { return _emitCount; } }
        public bool IsCombat
        {
            get { return _bCombat; }
            set { _bCombat = value;  }
        }
        public bool DoesUseDestWaitTime { get { return _doesUseDestWaitTime; } }
        public float DestWaitTime
        {
            get { return _destWaitTime;  }
            set { _destWaitTime = value; }
        }
        //-----------------------------------------
        //!< 플레이어 타겟팅 관련 값.
        public float LeftSleepingTime
        {
            get { return _leftSleepingTime; }
            set { _leftSleepingTime = value;  }
        }
        public float SqrAwokenRadius
        {
            get { return _sqrAwokenRadius;  }
        }
        //-----------------------------------------

        private static readonly Vector3 BigCritical   = new Vector3(0, 0.5f, 0);
        private static readonly Vector3 SmallCritical = new Vector3(0, 0.3f, 0);

        //!< 컨트롤러.
        private EnemyInputController _inputController = null;
        private EnemyController      _controller = null;
        /// <summary>
        /// Indexes passed to ChooseSkill and ChooseAttack; Activate selects currentSkillIndex when
        /// it brings the enemy to life.
        /// </summary>
        public int currentSkillIndex = 0;
        public int currentAttackIndex = 0;
        private StateControllerEnemy                      _stateController = null;
        public Timer FleeingTimer
        {
            get { return _fleeingTimer; }
        }
        private Timer _fleeingTimer = new Timer();

        /// <summary>
        /// While true, OnAttacked still records damage and aggro but never changes the target.
        /// </summary>
        private bool   _bOntheRunAway = false;
        /// <summary>
        /// Aggro table built in Initialize; attackers add damage to it in OnAttacked, and
        /// FindTarget and OnAttacked prefer its top target.
        /// </summary>
        private AggroSystem _aggroSystem = null;

        //!< HP 게이지.
        private Transform _hpGaugeTransform = null;

        private float capsuleColiderRadius;
        private float navMeshRadius;

        /// <summary>
        /// Larger of the capsule collider radius and nav agent radius, both read once by
        /// SetCollitionSize; for radii 0.5 and 0.6 it returns 0.6.
        /// </summary>
        public float MaxCollisionSize
        {
            get
            {
                if (capsuleColiderRadius > navMeshRadius)
                {
                    return capsuleColiderRadius;
                }

                return navMeshRadius;
            }
        }

        public override AttributeType Attribute { get { return (AttributeType)_definition.Attribute; } }
        public override int ServerIndex { get { return _enemyId; } }
        //----------------------------------------

        public EnemyState CurrentState
        {
            get { return _stateController._enemyState; }
        }

        /// <summary>
        /// An enemy whose state controller has not been set yet is reported as dead, so callers
        /// treat it as not in play before SetStateController.
        /// </summary>
        public bool IsDead
        {
            get
            {
                if (_stateController == null)
                {
                    return true;
                }

                return CurrentState == EnemyState.Dead;
            }
        }
        //----------------------------------------

        private Vector3 _firstLookAtPosition;
        public Vector3 FirstLookAtPosition
        {
            get { return _firstLookAtPosition; }
            set { _firstLookAtPosition = value; }
        }

        private bool _isFirstHit = false;
        public bool IsFirstHit
        {
            get { return _isFirstHit; }
            set { _isFirstHit = value; }
        }
        private bool _doesSubUpdateLock = false;
        public bool DoesSubUpdateLock
        {
            get { return _doesSubUpdateLock; }
            set { _doesSubUpdateLock = value; }
        }

        public RunState RunState
        {
            get { return _runState; }
            set { _runState = value; }
        }
        //----------------------------------------

        private int _fleeingCount = 0;
        /// <summary>
        /// Fleeing is allowed while _fleeingCount is below this limit; see CanFlee.
        /// </summary>
        private int _fleeingCountLimit = 0;
        //-----------------------------------------

        private Timer _wanderTimer = new Timer();
        public Timer WanderTimer { get { return _wanderTimer; } }
        /// <summary>
        /// Wander radius and wander and wait time ranges are overwritten by every Activate call;
        /// these are only the starting values.
        /// </summary>
        private float _wanderRadius = 8f;
        private Timer _wanderWaitTimer = new Timer();
        public Timer WanderWaitTimer { get { return _wanderWaitTimer; } }

        private float _wanderTimeMin = 3f;
        private float _wanderTimeMax = 5f;
        private float _wanderWaitTimeMin = 3f;
        private float _wanderWaitTimeMax = 5f;

        public float WanderTimeMin { get { return _wanderTimeMin; } }
        public float WanderTimeMax { get { return _wanderTimeMax; } }
        public float WanderWaitTimeMin { get { return _wanderWaitTimeMin; } }
        public float WanderWaitTimeMax { get { return _wanderWaitTimeMax; } }

        /// <summary>
        /// Action kept by SetSelectedRandomAction for the state code to read back.
        /// </summary>
        private EnemyActionType _selectedRandomActionType;

        public HPGaugeOnHead HpGauge { get { return _hpGauge; } }
        //-------------------------------------

        private bool[] _enemyBehaviour = new bool[(int)EnemyBehaviour.EnemyBehaviorCount];

        public static readonly string DelayEnemySpawnEffectName = "monster_respawn";
        /// <summary>
        /// Shared by all enemies: each successful EmitEnemy adds one, ResetAccumulatedEnemyCount
        /// sets it back to zero, and SetRandomPosition mixes it into the seed.
        /// </summary>
        public static int _accumulatedEmitCount = 0;
        //-----------------------------------

        //-------------------------------------
        /**
			Update is called once per frame.
		*/
        protected void Update()
        {
	        // The base update runs even while the spawn delay is pending; everything below it is
	        // skipped in that case.
	        base.Update();
        	
	        if (_isUpdateDelayed)
	        {
	             return;
	        }
        	
	        // 스킬 업데이트.
	        if( _stateController._enemyState != EnemyState.JustActivated && 
		        _stateController._enemyState != EnemyState.UseSkill      && 
        		_stateController._enemyState != EnemyState.None )
	        {
                _skills.Update();
	        }

	        _wanderTimer.Update();
	        _wanderWaitTimer.Update();
	        _damageSlowTimer.Update();
	        //-------------------------------------

	        //대상이 있으면 스킬 사용 중에도 계속 타겟팅.
	        if( !IsBehaviorOn(EnemyBehaviour.Attack) && !IsBehaviorOn(EnemyBehaviour.Skill) )
	        {
		        FindTarget();
	        }else if( null == _target )
	        {
		        FindTarget();
	        }

        	
	        //-------------------------------------
	        _controller.Update();
	        _stateController.Update();
        }

        /*===========================================================
        *	@brief	현재 스킬을 설정합니다.
        *==========================================================*/
        public bool ChooseSkill(int skillIndex)
        {
	        // UseEnemy with the Skill battle type selects the skill at skillIndex; the bool it
	        // returns is passed straight back to the caller.
	        return _skills.UseEnemy(UserBattleType.Skill, skillIndex);
        }

        /*===========================================================
        *	@brief	현재 공격을 설정합니다.
        *==========================================================*/
        public bool ChooseAttack(int attackIndex)
        {
	        return _skills.UseEnemy(UserBattleType.Attack, attackIndex);
        }
        public int GetValidSkillIndex(int skillIndex)
        {
	        return _skills.GetValidSkillIndex(skillIndex);
        }
        //////////////////////////////

        /*===========================================================
        *	@brief	주위의 대상을 찾습니다.
        *==========================================================*/
        private void FindTarget()
        {
			// While an Aggro status is active no search happens at all and the current target is
			// kept.
			if (!IsStatusChanged(StatusChangerType.Aggro))
			{ 
				// The nearest skill user inside the squared awoken radius, or null when none is
				// found.
				SkillUser user = TargetingSystem.SearchNearSkillUser(this, _sqrAwokenRadius);

				if (_doesUsePatientTime && _target == null && user != null)
				{
					// Acquiring a first target starts a three-second patience window, and OnAttacked
					// will not retarget before that time.
					_patientTime = Time.time + PatientTimeDelta;
				}

            //에그로 시스템 추가 후 타겟 설정.
            if( null != _aggroSystem.GetTargetEnemy())
            {
                // A held aggro target that has no hit points left is dropped from the table and
                // replaced by the nearest user found above; a living one is kept only while it is
                // inside the awoken radius, and otherwise the current target stays unchanged.
                SkillUser obj = _aggroSystem.GetTargetEnemy();
                if( null == obj || obj.GetStatus( StatusType.Hitpoint ) <= 0 )
                {
                    _aggroSystem.RemoveTarget( obj );
                    _target = user;
                    // Only the multiuser master reports target changes; the session id sent is -1
                    // when the new target is not a Player, including when it is null.
                    if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
                    {
                        Player player = user as Player;
                        SocketP2PProtocol.SendEnemyTargetChanged(_enemyId, player == null ? -1 : player.Self.NetworkInfo.SessId);
                    }
                }
                else
                {
                    if (IsTargetInAwokenRadius(_aggroSystem.GetTargetEnemy()) == true)
				    {
						// 일단 타겟이 있기 때문에 어그로 타겟으로 타겟팅.
						_target = _aggroSystem.GetTargetEnemy();
                    }
                }
            }else
            {
                // Without an aggro target the nearest user always wins, and a message is sent only
                // when the target actually changes.
                if( _target != user)
                {
                    _target = user;
                    if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
                    {
                        Player player = user as Player;
                        SocketP2PProtocol.SendEnemyTargetChanged(_enemyId, player == null ? -1 : player.Self.NetworkInfo.SessId);
                    }
                }
            }
			}
        }
        private void FindTargetWithAwokenRadius()
        {
	        FindTarget();
        }

        // 타겟이 어그로 반경 안에 있는가?
        public bool IsTargetInAwokenRadius()
        {
			// A squared radius of 0 means the enemy never wakes by distance.
			if (SqrAwokenRadius == 0f)
			{
				return false;
			}

			// Checks every player and stops at the first one whose squared distance is within the
			// squared radius; with radius 4, stored as 16, a player 3 units away gives 9 and
			// counts.
			for (int i = 0; i < CharActivities.Players.Count; ++i)
			{
				Vector3 targetPos = CharActivities.Players[i].Transform.position;

				if ((Transform.position - targetPos).sqrMagnitude <= SqrAwokenRadius)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the current target when targets may not be changed right now, without a distance
		/// check; otherwise it falls back to the first player inside the squared awoken radius,
		/// with user left null when none is found.
		/// </summary>
		public bool IsTargetInAwokenRadius(out SkillUser user)
		{
			if (CheckChangeTargetEnableBase())
			{
				user = null;
			}
            else
            {
                user = _target;
            }

			if (user != null)
			{
				return true;
			}

			if (SqrAwokenRadius == 0f)
			{
				return false;
			}

			for (int i = 0; i < CharActivities.Players.Count; ++i )
			{
				Vector3 targetPos = CharActivities.Players[i].Transform.position;

				if ((Transform.position - targetPos).sqrMagnitude <= SqrAwokenRadius)
				{
					user = CharActivities.Players[i];
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Same distance test for one given user; the user must not be null, since its transform is
        /// read.
        /// </summary>
        public bool IsTargetInAwokenRadius(SkillUser user)
        {
			if (SqrAwokenRadius == 0f)
			{
				return false;
			}

            Vector3 targetPos = user.Transform.position;

			if ((Transform.position - targetPos).sqrMagnitude <= SqrAwokenRadius)
			{
				return true;
			}

            return false;
        }

        /*===========================================================
        *	@brief	HP 게이지 업데이트.
        *==========================================================*/
        void UpdateHpGauge(bool isImmediate = false)
        {
	        // Ratio of current to maximum hit points, for example 300 of 1200 gives 0.25.
	        float ratio = GetStatus( StatusType.Hitpoint ) / _maxHitpoint;

			CheckHpGauge(ratio);

            // A middle boss also drives the shared target HP gauge in the battle UI; isImmediate
            // is only passed to that gauge.
            if (IsMiddleBoss)
            {
                UIBattle.Instance.SetTargetHPGaugeRatio(ratio, isImmediate);
            }

			SetHPGauge();
        }

        public void SetHPGauge()
        {
	        float ratio = GetStatus( StatusType.Hitpoint ) / _maxHitpoint;

            if ( _hpGauge.gameObject.activeSelf )
            { 
                _hpGauge.SetRatio(ratio);
            }
        }

		public void CheckHpGauge(float ratio)
		{
			// In the tutorial, a middle boss whose ratio falls to 0.25 or lower (the value of
			// WanderSqrStoppingDistance) sets the flag for the tutorial state that waits on enemy
			// hit points.
			if ((Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial) && 
				IsMiddleBoss && 
				ratio <= Enemy.WanderSqrStoppingDistance && 
				BattleManager.Instance != null)
			{
				BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitEnemyHitPoint, true);
			}
		}

        /*===========================================================
        *	@brief	HP 게이지 색 변경.
        *==========================================================*/
        public void SetHPGaugeColor(Color color)
        {
        }

        /// <summary>
        /// Marks the enemy as in combat and refreshes the gauge; in team battle only the client
        /// whose own player dealt the hit sends the new hit points and damage to the others.
        /// </summary>
        protected override void OnHit(int damage, bool bCritical, bool bDotDamage, int userIndex)
        {
	        _bCombat = true;
	        UpdateHpGauge();

            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
            {
                Player owner = BattleManager.Instance.FindPlayerBySessId(userIndex);
                if(owner != null && owner.Self == Sharing.MyPlayerSelf)
                {
                    SocketP2PProtocol.SendEnemyDamage(this._enemyId, bCritical, (int)GetStatus(StatusType.Hitpoint), damage, userIndex);
                }
            }
        }
        //--------------------------------------

        /*===========================================================
        *	@brief	초기화.
        *==========================================================*/
        public override bool Initialize(TRCharFoundation record, bool doesSkillResourcLoad = true)
        {
	        // Base initialization must succeed before the record is treated as an enemy record;
	        // any failing step returns false and leaves the enemy half built.
	        if( false == base.Initialize(record, doesSkillResourcLoad) )
	        {
		        return false;
	        }

	        SetCharType( CharType.Enemy );

	        //!< 타입 변환 완료.
	        _definition = record as TREnemy;

	        if( !_skills.Initialize(this) )
	        {
		        return false;
	        }
        	
	        //-------------------------------------
	        // 적 표면 텍스쳐 로드.
	        _roundFace = AssetBundleLoader.Instance.LoadSprite(_definition.Path);
	        if( null == _roundFace )
	        {
		        return false;
	        }
        	
	        SetCollitionSize();

	        // The damage spawn point is built before the HP gauge because both read the position
	        // of the HPGage dummy child, and CreateHPGauge destroys that dummy.
	        CreateDamageSpawnPoint();

            // The gauge is created hidden; OnAttacked shows it on the first hit.
            CreateHPGauge();
            HideHPGauge();

	        _aggroSystem = new AggroSystem();

	        // Returns false when the record passed in was not an enemy record, since the cast
	        // above then gives null.
	        return (null != _definition);
        }


        /// <summary>
        /// Reads the first child capsule collider radius and the nav agent radius, using 0 for
        /// whichever is absent, for MaxCollisionSize.
        /// </summary>
        private void SetCollitionSize()
        {
	        if (_transform.GetComponentInChildren<CapsuleCollider>() != null)
	        {
                capsuleColiderRadius = _transform.GetComponentInChildren<CapsuleCollider>().radius;
	        }
	        else
	        {
		        capsuleColiderRadius = 0.0f;
	        }

	        if (null != NavAgent)
	        {
		        navMeshRadius = NavAgent.radius;
	        }
	        else
	        {
		        navMeshRadius = 0.0f;
	        }
        }

        public bool InitPoolObject(OnPoolObjectReturnDelegate<Enemy> onPoolObjectReturnCallback, object data)
        {
			OnPoolObjectReturn = onPoolObjectReturnCallback;

			// Stores the pool callback and runs the full initialization with skill resources
			// loaded; data must be a TRCharFoundation or the cast gives null.
			return Initialize(data as TRCharFoundation, true);
        }
        //--------------------------------------

        public void CreateHPGauge()
        {
            // Replaces the HPGage dummy child with an instance of the enemy gauge prefab: same
            // parent and position, then the dummy is destroyed.
            GameObject hpGaugeDummy = AppHelper.FindChild(gameObject, "HPGage");
            Transform hpGaugeDummyTransform = hpGaugeDummy.GetComponent<Transform>();

            GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Battle/HPGaugeEnemy2"));
            Transform hpGaugeTransform = obj.GetComponent<Transform>();
            hpGaugeTransform.SetParent(hpGaugeDummyTransform.parent);
            hpGaugeTransform.position = hpGaugeDummyTransform.position;
            GameObject.Destroy(hpGaugeDummy.gameObject);

            _hpGauge = obj.GetComponent<HPGaugeOnHead>();
            _hpGaugeTransform = obj.GetComponent<Transform>();
  
        }

		public void ShowHPGauge()
		{
			// Enemies that ignore targeting never show their head gauge.
			if (IsIgnoreTargetting)
			{
				return;
			}

			_hpGauge.gameObject.SetActive(true);
		}

		public void HideHPGauge()
        {
	        _hpGauge.gameObject.SetActive(false);
        }
        //--------------------------------------

        //--------------------------------------

        //--------------------------------------
        /*===========================================================
        *	@brief	데미지 표시 위치 만들기.
        *===========================================================*/
        void CreateDamageSpawnPoint()
        {
            GameObject hpGaugeDummy = AppHelper.FindChild(gameObject, "HPGage");
            Transform hpGaugeDummyTransform = hpGaugeDummy.GetComponent<Transform>();


            // Adds an empty child under the gauge dummy's parent at the dummy's position, used as
            // the place where damage numbers appear.
            GameObject damageSpawnPoint = AppHelper.AddChild(hpGaugeDummyTransform.parent.gameObject, "DamageSpawnPoint");
            
            damageSpawnPoint.GetComponent<Transform>().position = hpGaugeDummyTransform.position;
            _damageSpawnPoint = damageSpawnPoint.GetComponent<Transform>();
        }
        //--------------------------------------

        //--------------------------------------
        /**
         * Description	:	상태 변환 연출 변수들을 초기화 한다.
         * @param		:	void
         * @return		:	void
		*/
		public void InitializeStatusChanger()
		{
            // 상태변환 이펙트 오브젝트 달아주기.
            GameObject statusChangerHolder = AppHelper.LoadResourceToGameObject(Bundles.Battle, "EnemyStatusChanger");
            // The status changer holder is parented under the HP gauge, so CreateHPGauge must
            // already have run; Initialize does this, and Activate calls this method afterwards.
            GameObject obj = AppHelper.AddChild(this._hpGaugeTransform.gameObject, statusChangerHolder);
            

			_statusChanger = obj.GetComponent<EnemyStatusChangers>();
			_statusChanger.Initialize();
            _statusChanger.ApplyPositionOffset();
		}

        /**
         * Description	:	현재 몬스터의 Emit Count를 초기화 한다.
         * @param		:	void
         * @return		:	void
		*/
        public static void ResetAccumulatedEnemyCount()
        {
            // Only resets the shared counter; it does not touch any enemy's own _currentEmitCount.
            _accumulatedEmitCount = 0;
        }

        //--------------------------------------

        /*===========================================================
        *	@brief	활성화.
        *==========================================================*/
        public void Activate( Vector3 position,
	                        int level,
	                        int enemyId,
	                        float awokenRadius,
	                        float sleepingTime,
	                        float spawnDelayTime,
	                        bool doesCheckSpawnDelayTime,
	                        bool doesUseDestWaitTime,
	                        bool isIgnoreTargetting,
	                        float wanderRadius, 
	                        float wanderTimeMin, 
	                        float wanderTimeMax, 
	                        float wanderWaitTimeMin, 
	                        float wanderWaitTimeMax,
	                        InitialState initialState,
	                        WayPoints wayPoints,
	                        bool isEmitter,
	                        WaveEnemy[] spawnEneymies,
	                        float emitCoolTime,
	                        float emitInterval,
                            int emitCount)
        {
	        // Every call stores all spawn settings in fields first, so that LazyActivate can
	        // replay the same call after a spawn delay.
	        gameObject.SetActive(true);
            NavAgent.enabled     = true;
	        _spawnPosition       = position;
        	
	        _level               = level;
	        _enemyId             = enemyId;
	        // Stored unsquared here; it is squared only in the immediate branch below, so a
	        // delayed enemy keeps the plain radius until LazyActivate passes it back in: radius 4
	        // stays 4, then becomes 16.
	        _sqrAwokenRadius     = awokenRadius;
            if (awokenRadius == 0f)
            {
                Debug.Log("index : " + Definition.Index + "    range : " + awokenRadius);
            }
	        _leftSleepingTime    = sleepingTime;
	        _spawnDelayTime      = spawnDelayTime;
            _doesUseDestWaitTime = doesUseDestWaitTime;
	        _isIgnoreTargetting  = isIgnoreTargetting;
	        _wanderRadius        = wanderRadius;
	        _wanderTimeMin       = wanderTimeMin;
	        _wanderTimeMax       = wanderTimeMax;
	        _wanderWaitTimeMin   = wanderWaitTimeMin;
	        _wanderWaitTimeMax   = wanderWaitTimeMax;
        	
	        _initialState        = initialState;
	        _wayPoints           = wayPoints;
	        //-------------------------------------
	        // 몬스터 생성 설정.
	        _isEmitter           = isEmitter;
	        _emitEnemies         = spawnEneymies;
	        _currentEmitCount    = 0;
	        _emitCoolTime        = emitCoolTime;
	        _emitInterval        = emitInterval;
	        _emitCount           = emitCount;
	        _isFirstHit          = false;
        	
	        // The body is parked far below the map; the immediate branch warps it to position,
	        // while a delayed enemy stays there hidden until LazyActivate.
	        Transform.position = new Vector3(0f, -200f, 0f);
	        //-------------------------------------
        	
	        if (doesCheckSpawnDelayTime && spawnDelayTime > 0f)
	        {
		        NavAgent.enabled = false;
		        _isUpdateDelayed = true;
        		
		        ShowMesh(false);
		        ShowParticle(false);
	        }
	        else
	        {
		        // 어그로 반경 설정.
		        _sqrAwokenRadius   = awokenRadius * awokenRadius;
        		
		        ShowMesh(true);
		        ShowParticle(true);
        		
		        _colorChanger.ChangeColorRatioImmediately(0f);
		        _colorChanger.IsLocked = false;

                _navAgent.enabled  = true;
		        _navAgent.speed    = _definition.Speed;
		        // Acceleration is always ten times the table speed, so a speed of 3 gives 30.
		        _navAgent.acceleration = _definition.Speed * 10f;
		        _navAgent.Warp(position);

	            // Status changers from a previous life are cleared before the visual holder is
	            // created again.
	            ClearAllStatusChangers();
    			
    			//------------------------------------------------------
    			InitializeStatusChanger();
    			//-------------------------------------
        		
    			ColorChanger.InitAlpha();

		        // Fills the first five status types from the record for this level, with 0 as the
		        // type argument each time.
		        for (int i = 0; i < 5; ++i)
		        {
			        int types = 0;

			        _status[i] = _definition.GetLevelStatus((StatusType)i, types, level);
		        }

		        _bCombat = false;

		        // Maximum hit points come from the pure status just filled, and become the divisor
		        // for every gauge ratio.
		        _maxHitpoint = (int)GetPureStatus(StatusType.Hitpoint);	// 최종 체력.

		        // A skill is selected and a first target searched before facing it, and only then
		        // is the enemy added to the live enemy list.
		        bool bSkillEnable = ChooseSkill( currentSkillIndex );
		        
                FindTarget();

                LookAtTargetImmediately();

		        CharActivities.Enemies.Add( this );

				AddDamageChangerSlowAdded();
	        }
        }   

        private void ShowMesh(bool enabled)
        {
	        // Requires a SkinnedMeshRenderer child; its root bone object is switched along with
	        // it, and a plain MeshRenderer and the shadow follow the same flag.
	        SkinnedMeshRenderer renderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
	        renderer.enabled = enabled;
	        renderer.rootBone.gameObject.SetActive(enabled);

	        MeshRenderer meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();

	        if (null != meshRenderer)
	        {
		        meshRenderer.enabled = enabled;
	        }

	        _shadow.SetActive(enabled);
        }

        private void ShowParticle(bool enabled)
        {
	        // Includes inactive children so hidden particles can be turned back on.
	        ParticleHelper[] particles = gameObject.GetComponentsInChildren<ParticleHelper>(true);

	        foreach (ParticleHelper particle in particles)
	        {
		        particle.gameObject.SetActive(enabled);
	        }
        }

        private void LazyActivate()
        {
            // Replays Activate with the stored settings and no delay check, so the immediate
            // branch runs; the stored awoken radius is still unsquared at this point, which the
            // immediate branch then squares.
            bool doesCheckSpawnDelayTime = false;
	        Activate( _spawnPosition, 
				        _level, _enemyId, _sqrAwokenRadius, _leftSleepingTime, _spawnDelayTime, doesCheckSpawnDelayTime, _doesUseDestWaitTime,
				        _isIgnoreTargetting,
				        _wanderRadius,
				        _wanderTimeMin, 
				        _wanderTimeMax, 
				        _wanderWaitTimeMin, 
				        _wanderWaitTimeMax,
				        _initialState,
				        _wayPoints,
				        _isEmitter, 
				        _emitEnemies,
				        _emitCoolTime,
				        _emitInterval,
                        _emitCount);
		
	        // Cleared after Activate so that Update resumes from the next frame.
	        _isUpdateDelayed = false;
        }
        //--------------------------------------

        /*===========================================================
        *	@brief	상태 변경
        *==========================================================*/
		protected override void OnDamage(bool bPlayDamageAnim, bool bShakeCamera)
        {
			// The damage clip only restarts when no skill is playing and the animator has a clip
			// of that name.
			if (!IsSkillPlaying & bPlayDamageAnim && Animator.CheckAnimToName(AnimationNameDamage))
			{
				_animator.Stop(AnimationNameDamage);
				_animator.PlayNoCrossFade(AnimationNameDamage);
			}

			// The damage slow lasts as long as the damage clip, or 0.4 seconds when there is none;
			// when the timer runs out, CallOnDamageSlowRemoved raises the removal event.
			float damageSlowDuration = (Animator.CheckAnimToName(AnimationNameDamage)) ? (Animator.GetClipTime(AnimationNameDamage)) : (0.4f);

            OnDamageSlowAdded(new DamageSlowAddedEventArgs(false, DamageSlowValue));
            _damageSlowTimer.SetTimer(damageSlowDuration);
            _damageSlowTimer.SetTimeOverAction(this, CallOnDamageSlowRemoved);

            if (bShakeCamera && OffsetFollowCamera.Instance != null)
            {
				Vector3 criticalDirection = new Vector3(0, 0.2f, 0);	// 꼭지점 20% 올린 값으로 흔들리게.

				// Camera shake on a hit uses an offset 0.2 up.
				OffsetFollowCamera.Instance.Shake(0f, criticalDirection, 7, 1, 0.05f);
            }
        }

        public void CallOnDamageSlowRemoved(System.Object sender)
        {
            OnDamageSlowAdded(new DamageSlowAddedEventArgs(true, 0f));
        }

        protected override void OnPushed(int damage, bool bCritical, bool bDotDamage, bool bShakeCamera)
        {
			// The knockdown is always sent through the enemy manager, whatever the push type.
			EnemyManager.Instance.SendEnemyKnockdown(EnemyId, _pushInfo.Dir, _pushInfo.PushType, _pushInfo.Speed, _pushInfo.Friction);

			// 이동속도가 0보다 높을 때만 넉 백 상태로 진입을 시킨다.
			if (_pushInfo.PushType == 2 && _definition.Speed > 0)
			{
			    PushedTelegram telegram = new PushedTelegram();
			    MessageDispatcher.Instance.Dispatch(this, this, telegram);
			}

			if (bShakeCamera && OffsetFollowCamera.Instance != null)
			{
				Vector3 criticalDirection = new Vector3(0, 0.2f, 0);	// 꼭지점 20% 올린 값으로 흔들리게.

				OffsetFollowCamera.Instance.Shake(0f, criticalDirection, 7, 1, 0.05f);
			}
        }

        protected override void OnDead()
        {
            // Death is not handled here; the dead telegram is sent to this enemy so its state
            // controller runs the dead state.
            DeadTelegram telegram = new DeadTelegram();
            MessageDispatcher.Instance.Dispatch(this, this, telegram);
        }

        /*===========================================================
        *	@brief	저항력을 검사함.
        *==========================================================*/
        public override float GetStatusChangerResistance(StatusChangerType type)
        {
	        float resistance = base.GetStatusChangerResistance(type);

	        return resistance;
        }

        public override float CalculateStatusDuration(float baseDuration, bool isPassive, StatusChangerType changerType)
        {
	        float duration = baseDuration;

	        return duration;
        }

        public override float CalculateStatusChangerActivationRatio(float baseActivationRatio, bool isPassive, StatusChangerType changerType)
        {
	        float ratio = baseActivationRatio;

			return ratio;
        }

        /*===========================================================
        *	@brief	상태 변환 시작.
        *==========================================================*/
        public override void OnStatusChanged(StatusChangerType type, float change, float leftTime, bool isPersistent, bool isResist)
        {
            // A Slow status first ends any damage slow, then applies its own slow with the change
            // value.
            if (type == StatusChangerType.Slow)
            {
                OnDamageSlowAdded(new DamageSlowAddedEventArgs(true, 0f));
                OnStatusChagerSlowAdded(new StatusChangerSlowAddedEventArgs(false, change));
            }
            else if (type == StatusChangerType.Stun || 
                type == StatusChangerType.StunAffliction || 
                type == StatusChangerType.ParalysisAffliction || 
                type == StatusChangerType.FreezeAffliction || 
                type == StatusChangerType.LapidificationAffliction)
            {
                StunnedTelegram telegram = new StunnedTelegram();
                MessageDispatcher.Instance.Dispatch(this, this, telegram);
            }

	        _statusChanger.Add(type, leftTime, isPersistent);
        }

        /*===========================================================
        *	@brief	상태 변환 종료.
        *==========================================================*/
        public override void OnStatusChangeCompleted(StatusChangerType type, bool bReuse)
        {
	        // 플레이어가 타겟이라면.
			if (EnemyManager.Instance.GetPlayerTarget() == this)
			{
				UIBattle.Instance.RemoveStatusChangerToTarget(type);
			}

            // Mirrors OnStatusChanged: a Slow end raises the slow removal event, the stun-like
            // types send the completed telegram, and the visual is removed for any type.
            if (type == StatusChangerType.Slow)
            {
                OnStatusChagerSlowAdded(new StatusChangerSlowAddedEventArgs(true, 0f));
            }
            else if (type == StatusChangerType.Stun ||
                type == StatusChangerType.StunAffliction ||
                type == StatusChangerType.ParalysisAffliction ||
                type == StatusChangerType.FreezeAffliction ||
                type == StatusChangerType.LapidificationAffliction)
            {
                StatusChangeCompletedTelegram telegram = new StatusChangeCompletedTelegram();
                MessageDispatcher.Instance.Dispatch(this, this, telegram);
            }

	        _statusChanger.Remove(type);
        }
        
        public override void OnChangeStatusSilenceToTeamMark(float duration)
		{
			// A silence affliction is set with duration as its length, no change value, top
			// particle offset and this enemy as its source.
			StatusChanger statusChanger = GetOrCreateActiveStatusChanger(StatusChangerType.SilenceAffliction, 0f, false);

			statusChanger.Set(StatusChangerType.SilenceAffliction, 0f, duration, false, 0f, string.Empty, ChangeStatusParticleOffset.Top, this, statusChanger.IsReusable,
							  Infliction.None, Infliction.None, null, -1);
        }
        //--------------------

        /*===========================================================
        *	@brief	전투 관련
        *==========================================================*/
	    /**
			 * 통계. 
			 * @param		charIndex	:	차일드 인덱스
			 * @param		damage		:	데미지
			 */
        public override void RecordAttack(int charIndex, int damage, bool isFinishAttack)
        {
            // Attack statistics are recorded with the character index, damage and finish flag;
            // heal and attacked records are ignored for enemies.
            BattleStatistics.Instance.AddAttackRecord(charIndex, damage, isFinishAttack);
        }

        public override void RecordHeal(int charIndex, int healValue)
        {
        }

        public override void RecordAttacked(int damage)
        {
        } 
        //--------------------

        /*===========================================================
        *	@brief	이벤트
        *==========================================================*/
        public void AddStatusChangerSlowAdded()
        {
            // These pairs register and unregister this enemy's handlers on the slow events that
            // OnStatusChanged and OnDamage raise.
            this.statusChangerSlowAdded += new System.EventHandler<StatusChangerSlowAddedEventArgs>(this.BecomeSlow);
        }

        public void RemoveStatusChangerSlowAdded()
        {
            this.statusChangerSlowAdded -= BecomeSlow;
        }

        public override int GetThisIndex() 
		{ 
			return _definition.Index; 
		}

        public void AddDamageChangerSlowAdded()
        {
            this.damageSlowAdded += new System.EventHandler<DamageSlowAddedEventArgs>(this.DamageSlow);
        }

        public void RemoveDamageChangerSlowAdded()
        {
            this.damageSlowAdded -= DamageSlow;
        }

        /// <summary>
        /// Applies a Slow status to one animation and to movement: with table speed 4, the agent
        /// moves at 2 while slowed and 4 otherwise.
        /// </summary>
        public void ApplySlowStatusToSpeed(string animationName)
        {
            bool isActive = this.getIsStatusChanged(StatusChangerType.Slow);
            this.Animator.SetSpeed(animationName, (isActive) ? AnimationSlowSpeed : AnimationDefaultSpeed);
            this.NavAgent.speed = this.Definition.Speed * ((isActive) ? NavMeshAgentSlowSpeed : NavMeshAgentDefaultSpeed);
        }
        //--------------------

	    override public int OnAttacked(SkillUser user, SEPAttack attack, bool bCritical)
        {
	        // The first hit shows the head gauge and fills it once; later hits refresh it through
	        // OnHit.
	        if (!IsFirstHit)
	        {
		        IsFirstHit = true;

		        ShowHPGauge();
		        UpdateHpGauge();
	        }

	        // Damage is computed by the base class, and every hit adds that damage to the
	        // attacker's aggro.
	        int damage = base.OnAttacked( user, attack, bCritical );

	        // 어그로 시스템 반영.
	        _aggroSystem.AddAggroValue( user, damage);

			// Only single-player or the multiuser master decides target changes; other copies
			// learn them from OnEnemyTargetChanged.
			if (!Sharing.IsMultiuser || Sharing.IsMultiuserMasterToMe)
			{
				if (_bOntheRunAway)
				{
					return damage;
				}

				if (GetStatus(StatusType.Hitpoint) > 0)
				{
					// 타겟 설정 추가시 타겟팅 상태 설정.
					if (CheckAttackEnableBase())
					{
						bool bAttackEnable = true;

						// With patience on, a new target is only taken once _patientTime has
						// passed; for example a target picked at 10.0 holds until 13.0. An Aggro
						// status always blocks retargeting.
						if (_doesUsePatientTime)
						{
							bAttackEnable = (Time.time >= _patientTime && !IsStatusChanged(StatusChangerType.Aggro));
						}
						else
						{
							bAttackEnable = (!IsStatusChanged(StatusChangerType.Aggro));
						}

						if (bAttackEnable)
						{
							if (_doesUsePatientTime)
							{
								// Each accepted retarget starts a new three-second patience
								// window.
								_patientTime = Time.time + PatientTimeDelta;
							}

							// The aggro table's top entry wins over the attacker when one exists.
							if (_aggroSystem.GetTargetEnemy() != null)
							{
								_target = _aggroSystem.GetTargetEnemy();
							}
							else
							{
								_target = user;
							}
							// The attack reaction telegram is only sent when no skill is playing,
							// so a running skill is not interrupted.
							if( !IsSkillPlaying ) 
							{
								AttackInNotSkillPlayingTelegram telegram = new AttackInNotSkillPlayingTelegram();
								MessageDispatcher.Instance.Dispatch( this, this, telegram );
							}

							if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
							{
								Player targetPlayer = _target as Player;
								SocketP2PProtocol.SendEnemyTargetChanged(_enemyId, targetPlayer == null ? -1 : targetPlayer.Self.NetworkInfo.SessId);
							}
				}
			}
		}
			}

			return damage;
		}

        // 스킬 추가피해에 공격력 적용.
        public override float CalculateDamageToSkillPoint(float currentAttack, SEPAttack attack)
        {
	        // Scales attack by the skill's weight: 50 with a weight of 1.5 gives 75.
	        float value = attack.Definition.AttackWeight;

	        currentAttack *= value;

	        return currentAttack;
        }


		// 공격력을 적의 체력으로 사이즈에 의해 추가 피해.
		public override float CalculateAttackPointToSizeType(float currentAttack, SkillUser user, SEPAttack attack, bool isCritical)
		{
			// Adds the player's item bonus for this enemy's size type on top of the incoming
			// attack: 100 with a 0.2 bonus gives 120; non-players and bonuses of 0 or less leave
			// it unchanged.
			float total = currentAttack;

			Player player = user as Player;

			if( null != player )
			{
				float value = player.Self.GetItemOptionValueForSize( (SizeType)Definition.SizeType );
				if( value > 0 )
				{
					currentAttack += total * value;
				}
			}

			return currentAttack;
		}

		// 공격력을 적의 체력으로 타입에 의해 추가 피해.
		public override float CalculateAttackPointToCharType(float currentAttack, SkillUser user, SEPAttack attack, bool isCritical)
		{
			// Same scheme for the bonus on this enemy's type: 100 with 0.5 gives 150.
			float total = currentAttack;

			Player player = user as Player;

			if( null != player )
			{
				float value = player.Self.GetItemOptionValueForType( (EnemyType)Definition.EnemyType );
				if( value > 0 )
				{
					currentAttack += total * value;
				}
			}

			return currentAttack;
		}
        //--------------------

        /*===========================================================
        *	@brief	데미지를 표시합니다.
        *===========================================================*/
        public override void ShowDamageUI(int damage, bool isCritical)
        {
            ShowDamageUI(damage, isCritical, CharType.Enemy);
        }
        
        //--------------------
        public override void OnLureAggro(SkillUser user, SEPLureAggro lureAggro)
        {
	        // After the base lure handling, only a telegram is sent so the state controller
	        // retargets.
	        base.OnLureAggro(user, lureAggro);

	        // 도발 스킬 사용시.
	        // 1. 도발, 체력 밑 표시 변경 ( 녹색 -> 적색 )
	        // 2. 타겟 재설정만 수행.
	        LureAggroTelegram telegram = new LureAggroTelegram();
	        MessageDispatcher.Instance.Dispatch(this, this, telegram);

	        SetHPGaugeColor(Color.red);
        }
        //--------------------

        /*===========================================================
        *	@brief	적의 메시지 받기.
        *	@param	텔레그램.
        *==========================================================*/
        public override bool HandleMessage(Telegram telegram)
        {
	        // Every telegram sent to this enemy goes to its state controller, so
	        // SetStateController must be called before any dispatch.
	        return _stateController.OnHandleMessage(telegram);
        }
        //--------------------

        /*===========================================================
        *	@brief	전투 개시.
        *==========================================================*/
        public override void StartBattle()
        {
	        // The gauge is hidden and alpha reset first; an enemy with a spawn delay then waits in
	        // a coroutine, others start at once.
	        HideHPGauge();
			ColorChanger.InitAlpha();

	        if( HasSpawnDelayTime() )
	        {
                StartCoroutine(LazyStartBattle());
	        }else
	        {
		        NormalStartBattle();
	        }
        }

        public bool HasSpawnDelayTime()
        {
			return _spawnDelayTime > 0f;
        }
        
        private IEnumerator LazyStartBattle()
        {
	        // Counts the delay down by frame time: 1 second at 60 frames per second takes about 60
	        // frames, or less after OnSetSpawn.
	        _remainSpawnDelayTime = _spawnDelayTime;
	        
	        while (_remainSpawnDelayTime > 0f)
	        {
		        _remainSpawnDelayTime -= Time.deltaTime;
		        yield return null;
	        }

            // After the wait: spawn effect, then the real activation, then the callback, then the
            // start telegram.
            InvokeDelaySpawnEffect();
	        LazyActivate();
            OnAfterLazyActivate(this);

	        NormalStartBattle();
        }

		/// <summary>
		/// Shortens any pending spawn delay to at most 0.05 seconds, so the enemy appears within a
		/// few frames; shorter delays are left alone.
		/// </summary>
		public void OnSetSpawn()
		{
			if (_remainSpawnDelayTime > 0.05f)
			{
				_remainSpawnDelayTime = 0.05f;
			}
		}

        private void InvokeDelaySpawnEffect()
        {
            float DelayTime = 0.0f;

            // Invoke with 0 delay runs the effect on a later update rather than inside this call.
            Invoke("ShowDelaySpawnEffect", DelayTime);
        }

        public void InvokeDelaySpawnEffectWithoutSpawnDelay()
        {
            // Emitted enemies show the effect 0.2 seconds after being created.
            float DelayTime = 0.2f;

            Invoke("ShowDelaySpawnEffect", DelayTime);
        }
        
        public void ShowDelaySpawnEffect()
        {
            // A dead enemy, or one without a state controller, shows no effect.
            if (IsDead)
            {
                return;
            }

            ParticleHelper particle = ParticlePool.Instance.Get(DelayEnemySpawnEffectName);
            if (particle != null)
            {
                particle.Emit(_spawnPosition, Quaternion.identity);
            }
        }

        private void NormalStartBattle()
        {
	        switch( _initialState )
	        {
	        case InitialState.JustActivated :
			        {
				        JustActivatedTelegram telegram = new JustActivatedTelegram();
				        MessageDispatcher.Instance.Dispatch( this, this, telegram );
			        }
			        break;
	        case InitialState.WayPoints :
			        {
				        WayPointsTelegram telegram = new WayPointsTelegram();
				        MessageDispatcher.Instance.Dispatch( this, this, telegram );
			        }
			        break;
	        }
        }
        
        //-------------------------------------
		
		//-------------------------------------
		public override void OnOtherSideDead(SkillUser dead)
		{
            // Removes the dead user from the aggro table; if it was the current target, the Aggro
            // status is cleared, the target emptied and a telegram sent so a new target is
            // searched.
            if (_aggroSystem != null)
            {
                _aggroSystem.RemoveTarget(dead);
            }

            if (_target == dead)
            {
                RemoveStatusChanger(StatusChangerType.Aggro);

                // 공격 타겟 제거 후 다른 대상을 찾도록 한다.
                _target = null;
                OtherSideDeadTelegram telegram = new OtherSideDeadTelegram();
                MessageDispatcher.Instance.Dispatch(this, this, telegram);
            }
		}

		
		//--------------------
		public override void SetExternalHPGauge()
		{
			// Takes over the battle UI target gauge only when no target gauge is active, then
			// refreshes both gauges.
			if (UIBattle.Instance.IsTargetHPGaugeActive() == false)
			{
				UIBattle.Instance.ChangeTargetForTargetHPGauge(this);
			}

			UpdateHpGauge();
		}

        /// <summary>
        /// Attack and move AI info must be set before CreateTransitions builds transitions from
        /// them.
        /// </summary>
        public void SetController(EnemyController controller, int attackAIindex, int moveAIindex)
        {
            _controller = controller;
            
            _controller.SetAttackAIInfo(attackAIindex);
            _controller.SetMoveAIInfo(moveAIindex);
            _controller.CreateTransitions();
        }

        public void SetStateController(StateControllerEnemy stateController)
        {
	        _stateController = stateController;
	        // The state machine starts in state None and is switched on.
	        _stateController.ChangeState( EnemyState.None );
	        _stateController.SetUseStateController(true);
        }

        /// <summary>
        /// transformInfo packs x and z of a position plus a yaw in its y component: (5, 90, 2)
        /// warps the agent to (5, current height, 2) and faces 90 degrees around the up axis.
        /// Nothing happens while the agent is disabled.
        /// </summary>
        public void SetTransformInfo(Vector3 transformInfo)
		{	 
			if (_navAgent.enabled == true)
			{
                Stop();

				Vector3 setPos = transformInfo;
				setPos.y = _transform.position.y;

				_navAgent.Warp(setPos);
				_transform.eulerAngles = new Vector3(0, transformInfo.y, 0);
			}		
		}

        public void OnMultiuserLeaderChanged()
        {
			MultiuserLeaderChangedTelegram telegram = new MultiuserLeaderChangedTelegram();
			MessageDispatcher.Instance.Dispatch( this, this, telegram );
        }

        public void OnEnemyDestChanged(Vector3 destPos)
        {
			EnemyDestChangedTelegram telegram = new EnemyDestChangedTelegram();
            telegram.destPos = destPos;
			MessageDispatcher.Instance.Dispatch( this, this, telegram );
        }

        public void OnEnemyStop()
        {
			EnemyStopTelegram telegram = new EnemyStopTelegram();
			MessageDispatcher.Instance.Dispatch( this, this, telegram );
        }

        public void OnEnemyStop(Vector3 transformInfo)
        {
            EnemyStopTelegram telegram = new EnemyStopTelegram();
            telegram.transformInfo = transformInfo;
            MessageDispatcher.Instance.Dispatch(this, this, telegram);
        }

        public void OnEnemyTargetChanged(int sessId)
        {
            // A session id of -1 leaves the current target unchanged.
            if (sessId != -1)
            {
                _target = CharActivities.FindPlayer(sessId);
            }
        }

        public void OnEnemyUseSkill(int index, Vector3 transformInfo, int isAttack, Vector3 skillTargetPos, Quaternion skillTargetRot, int playerSessID)
        {
			EnemyUseSkillTelegram telegram = new EnemyUseSkillTelegram();
            telegram.index = index;
            telegram.transformInfo = transformInfo;
            telegram.isAttack = isAttack;
            telegram.skillTargetPos = skillTargetPos;
            telegram.skillTargetRot = skillTargetRot;
            telegram.playerSessID = playerSessID;
			MessageDispatcher.Instance.Dispatch( this, this, telegram );
        }

        /// <summary>
        /// Applies a skill use received from the network: aligns position and facing, picks an
        /// attack when isAttack is 0 and a skill otherwise, sets the target by session id whether
        /// or not the pick worked, and stores the skill's target pose only on success.
        /// </summary>
        public bool EnemyUseSkill(int index, Vector3 transformInfo, int isAttack, Vector3 skillTargetPos, Quaternion skillTargetRot, int playerSessID)
        {
            SetTransformInfo(transformInfo);

            bool trigger = false;
            if (isAttack == 0)
            {
                trigger = ChooseAttack(index);
            }
            else
            {
                trigger = ChooseSkill(index);
            }

            Target = CharActivities.FindPlayer(playerSessID);

            if (trigger)
	        {
		        SkillTargetPos = skillTargetPos;
		        SkillTargetRot = skillTargetRot;
		        return true;
	        }
	        return false;
        }

        /// <summary>
        /// Applies damage reported by another client: plays the damage clip, starts the damage
        /// slow, sets hit points and shows the number.
        /// </summary>
        public void OnEnemyDamage(bool bCritical, int hp, int damage, int userIndex)
        {
			if (!IsSkillPlaying && Animator.CheckAnimToName(AnimationNameDamage))
			{
				_animator.Stop(AnimationNameDamage);
				_animator.Play(AnimationNameDamage, 0.1f, PlayMode.StopSameLayer);
			}

			float damageSlowDuration = (Animator.CheckAnimToName(AnimationNameDamage)) ? (Animator.GetClipTime(AnimationNameDamage)) : (0.4f);

            OnDamageSlowAdded(new DamageSlowAddedEventArgs(false, DamageSlowValue));
            _damageSlowTimer.SetTimer(damageSlowDuration);
            _damageSlowTimer.SetTimeOverAction(this, CallOnDamageSlowRemoved);

	        SetHitpoint(hp);
	        UpdateHpGauge();
	        ShowDamageUI( damage, bCritical );

	        // 게임 오브젝트가 죽었는가?.
	        if( GetPureStatus( StatusType.Hitpoint ) == 0 )
	        {
				Enemy other = null;

				if (IsPlayer() == false)
				{
					other = this;
					if(Definition.Speed == 0f)
					{
						_pushInfo.Set(Transform.position, 0, 0f, 0f);
					}else
					{
						_pushInfo.Set(_transform.position + _transform.forward, _transform.position, 2, 10.0f, _pushFrictionRatio);
					}
				}
				else
				{
					_pushInfo.Set(_transform.position + _transform.forward, _transform.position, 2, 10.0f, _pushFrictionRatio);
				}

				OnDead();
	        }
        }

        public void OnEnemyKnockdown(Vector3 dir, int pushedType, float speed, float friction)
        {
	        EnemyKnockdownTelegram telegram = new EnemyKnockdownTelegram();
			telegram.dir = dir;
			telegram.pushedType = pushedType;
			telegram.speed = speed;
			telegram.friction = friction;
	        MessageDispatcher.Instance.Dispatch(this, this, telegram);
        }

        /// <summary>
        /// Returns true only for push type 2 on a moving enemy; for type 2 on a static enemy the
        /// push info is stored and false returned, and other types return false.
        /// </summary>
        public bool EnemyKnockdown(Vector3 dir, int pushedType, float speed, float friction)
        {
            bool trigger = false;

			if (pushedType == 2)	// 속도에 의한 푸시 타입 2
			{
				if(_definition.Speed > 0f)
				{
					return true;
				}else
				{
					_pushInfo.Set(dir, pushedType, speed, friction);
				}

			}
            return trigger;
        }

		public void OnEnemyDead()
		{
			// A middle boss is sent the instantaneous death telegram instead of the normal enemy
			// death telegram.
			if (IsMiddleBoss)
			{
				InstantaneousDeathTelegram telegram = new InstantaneousDeathTelegram();
				MessageDispatcher.Instance.Dispatch(this, this, telegram);
			}
			else
			{
				EnemyDeadTelegram telegram = new EnemyDeadTelegram();
				MessageDispatcher.Instance.Dispatch(this, this, telegram);
			}
		}

	    public void SetCurrentState(StateBase temp)
	    {
		    _stateController.SetCurrentState( temp );
	    }

		public void SetCurrentState(EnemyState state)
		{
			_stateController.SetCurrentState( _stateController.GetEnemyState(state) );
		}

		public EnemyState GetCurrentState()
		{
			return _stateController._enemyState;
		}

		public EnemyState GetPreState()
		{
			return _stateController._preState;
		}
        
        public void setChangeState(EnemyState newState)
        {
            _stateController.ChangeState(newState);
        }
        
        //-------------------------------------
        
        public bool IsOntheRunAway
        {
        	get{return _bOntheRunAway;}
        	set{ _bOntheRunAway = value;}
        }
        //-------------------------------------
        public void NextMoveWayPoint() 
        {
	        _controller.MoveAIWayPoint();
        }
        
        public void callFindTarget()
		{
			FindTarget();
		}
		
		public void callRun()
		{
			Run();
		}

        public void callLookTarget()
        {
            LookTarget(0f);
        }

		public void callClearAllStatusChangers()
		{
			ClearAllStatusChangers();
		}

		public bool GetIsStatusChanged(StatusChangerType type)
		{
			return IsStatusChanged( type );
		}

		public void callSetUseStateController(bool flag)
		{
			_stateController.SetUseStateController(flag);
		}
		
		public void callFindTargetWithAwokenRadius()
		{
			FindTargetWithAwokenRadius();
		}

        public bool callEmitEnemy( int index )
		{
			return EmitEnemy( index );
		}

        public void RotationLerp()
        {
            // Turns toward the current nav velocity at a rate of 4; a zero velocity leaves the
            // rotation as it is.
            RotationLerp(NavAgent.velocity, 4f);
        }

        public void RotationLerp(Vector3 direction, float rotationSpeed)
        {
            if (direction != Vector3.zero)
            {
                Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
                // Lerps by Time.deltaTime times the speed, so at 60 frames per second and speed 4
                // each frame covers about 6.7 percent of the remaining turn.
                Transform.rotation = Quaternion.Lerp(Transform.rotation, rotation, Time.deltaTime * rotationSpeed);
            }
        }

        //-------------------------------------

        private int _recursiveCount = 0;
        /// <summary>
        /// Limit read by IsRecursiveCountOver: once AddRecursiveCount has been called 7 times since
        /// the last reset it reports true.
        /// </summary>
        private const int RecursiveLimitCount = 7;

        private void Run()
        {
	        if( null == _target )
	        {
		        return;
	        }

			float rangeForStop;
			bool trigger = false;
			// The range is checked against the current attack when the skill set is in attack
			// mode, otherwise against the current skill; the squared range also becomes the stop
			// distance below.
			if (_skills.IsAttack == true)
			{
				trigger = IsTargetInAttackRange(out rangeForStop);
			}
			else //스킬이라도 아닌경우는 스킬콜에서 실행되니 이곳에선 생각하지 않음.
			{
				trigger = IsTargetInSkillRange(out rangeForStop);
			}

			// 정지 상태라도 범위 안에 들어오면 공격할 수 있도록.
			if (_definition.Speed > 0f)
			{
                if (trigger)
                {
                    LookTarget(0f);
                    SeeTargetTelegram telegram = new SeeTargetTelegram();
                    MessageDispatcher.Instance.Dispatch(this, this, telegram);
                }
                else
                {
                    if (_target == null)
                    {
                        return;
                    }

                    _run.SetTarget(_target.Transform, rangeForStop);
			
                    if (CheckMoveEnableBase())
                    {
                        RunTelegram telegram = new RunTelegram();
                        MessageDispatcher.Instance.Dispatch(this, this, telegram);
                    }
                    else
                    {
                        if (_definition.EnemyType != (int)EnemyType.StaticCrystal)
                        {
                            LookTarget(0f);
                        }
                    }
                }
			}
			else
            {
                if (_definition.EnemyType != (int)EnemyType.StaticCrystal)
                {
			        LookTarget(0f);
                }
			}
        }

		/// <summary>
		/// The reach is the target's nav radius plus the skill range, squared: radius 0.5 and range
		/// 2 give 6.25, so a target 2.4 away (5.76) is in range. With no target the out value is 0
		/// and the result false.
		/// </summary>
		public bool IsTargetInSkillRange(out float sqrSkillRange)
		{
			sqrSkillRange = 0.0f;

			if (_target == null)
			{
				return false;
			}

			SkillInfo info = _skills.Current;

			sqrSkillRange = _target.NavAgent.radius + info.Range;

			sqrSkillRange = sqrSkillRange * sqrSkillRange;

			return (_transform.position - _target.Transform.position).sqrMagnitude <= sqrSkillRange;
		}

		public bool IsTargetInAttackRange(out float sqrSkillRange)
		{
			sqrSkillRange = 0.0f;

			if (_target == null)
			{
				return false;
			}

			SkillInfo info = _skills.CurrentAttack;

			sqrSkillRange = _target.NavAgent.radius + info.Range;

			sqrSkillRange = sqrSkillRange * sqrSkillRange;

			return (_transform.position - _target.Transform.position).sqrMagnitude <= sqrSkillRange;
		}
		//--------------------

		public bool CanUseAttack(out float runDistance)
		{
			bool isTargetInRange = IsTargetInAttackRange(out runDistance);
			SkillInfo info = Skills.CurrentAttack;

			if (info.IsUsable && isTargetInRange && !IsSkillPlaying)
			{
				return true;
			}

			return false;
		}

		public bool CanUseSkill(out float runDistance)
		{
			bool isTargetInRange = IsTargetInSkillRange(out runDistance);
			SkillInfo info = Skills.Current;

			if (info.IsUsable && isTargetInRange && !IsSkillPlaying)
			{
				return true;
			}

			return false;
		}
		//--------------------
		private float _deadDelayTime = 1f;
		/// <summary>
		/// Sets how long to wait after death: a 1.2 second clip gives 3.2 for a middle boss and 1.7
		/// for other enemies; UpdateDeadDelayTime counts it down and IsDeadDelayTimeover is true
		/// once it reaches 0.
		/// </summary>
		public void ResetDeadDelayTime(float deadClipTime)
		{
			if (IsMiddleBoss)
			{
				_deadDelayTime = deadClipTime + DeadDelayTimeForMiddleBoss;
			}
			else
			{
				_deadDelayTime = deadClipTime + DeadDelayTimeForNormalEnemy;
			}
		}

		public void UpdateDeadDelayTime()
		{
			_deadDelayTime -= Time.deltaTime;
		}

		public bool IsDeadDelayTimeover()
		{
			return _deadDelayTime <= 0f;
		}
		//-------------------------------------
		
		public bool HasFleeingTimer()
		{
			return ! (null == _fleeingTimer);
		}
		/// <summary>
		/// Creates the fleeing timer if absent, then sets the limit that CanFlee compares against.
		/// </summary>
		public void SetFleeingCountLimit(int limit)
		{
			if (_fleeingTimer == null)
			{
				_fleeingTimer = new Timer();
			}

			_fleeingCountLimit = limit;
		}
		
		public void IncreaseFleeingCount()
		{
			_fleeingCount++;
		}

		public void ResetFleeingCount()
		{
			_fleeingCount = 0;
		}
		
		/// <summary>
		/// Fleeing needs movement to be allowed and the count below the limit: with a limit of 2,
		/// counts 0 and 1 allow it and 2 does not.
		/// </summary>
		public bool CanFlee()
		{
			if (!CheckMoveEnableBase())
			{
				return false;
			}

			if (_fleeingCount < _fleeingCountLimit)
			{
				return true;
			}

			return false;
		}
        //-------------------------------------

        //-------------------------------------
        public void SetRandomWanderRange()
        {
            // Picks a random point within the wander radius of the spawn position, at height 0, in
            // the horizontal plane.
            Vector2 spawnPos = new Vector2(_spawnPosition.x, _spawnPosition.z);

			Vector2 randomPos = RandomHelper.GetRandomPositionInsideCircle(spawnPos, _wanderRadius);
			Vector3 wanderPos = new Vector3(randomPos.x, 0f, randomPos.y);
			
			// sqrDistance holds the plain distance to that point, not its square, and is reused as
			// the length for the fallback directions.
			float sqrDistance = (Transform.position - wanderPos).magnitude;

			NavMeshHit hit;
			// When the nav mesh ray toward the point is blocked, the forward direction is turned
			// by 120, 240 and 360 degrees at the same distance, and the first unblocked candidate
			// is used; if all are blocked, the original point is kept.
			bool connot = NavAgent.Raycast(wanderPos, out hit);

			if (connot)
			{
				for (int i = 1; i <= 3; ++i)
				{
					Quaternion rot = Quaternion.AngleAxis(i * 120f, Vector3.up);

					Vector3 candidate = rot * Transform.forward;
					Vector3 candidatePos = candidate.normalized * sqrDistance + Transform.position;

					NavMeshHit candidateHit;
					bool candidateConnot = NavAgent.Raycast(candidatePos, out candidateHit);

					if (!candidateConnot)
					{
						wanderPos = candidateHit.position;
						break;
					}
				}
			}

			// The stop distance of 0.25 squared is a 0.5 unit radius around the wander point.
			_run.SetDestination(wanderPos, WanderSqrStoppingDistance);
            SetDestination(_run.Destination);
        }

        public void SetRandomWanderTimer( float startTime , float endTime )
        {
            // Both timers pick a uniform random length between the two bounds, for example 3 to 5
            // seconds.
            _wanderTimer.SetTimer(UnityEngine.Random.Range(startTime, endTime));
        }

        public void SetRandomWanderWaitTimer( float startTime, float endTime )
        {
            _wanderWaitTimer.SetTimer(UnityEngine.Random.Range(startTime, endTime));
        }

        public void SetDestination(Vector3 destination)
        {
            // Static enemies (agent speed 0) are never given a destination.
            if (NavAgent.speed > 0f)
            {
                NavAgent.SetDestination(destination);
            }
        }

        public void Resume()
        {
            if (NavAgent != null)
            {
                if (NavAgent.enabled == true && NavAgent.speed > 0.0f)
                {
                    NavAgent.Resume();
                }
            }
        }
        //----------------------------------------

        //-------------------------------------
        public bool IsSkillUsable()
        {
	        // A skill index of -1 means no skill is selected.
	        if( -1 == Skills.CurrentSkillIndex )
	        {
		        return false;
	        }

	        if (!CheckAttackEnableBase())
	        {
		        return false;
	        }

			// 스킬과 쿨타임을 검사해서 스킬 사용 가능 판단.
            SkillInfo info = Skills.CurrentSkill;
	        return info.IsUsable;
        }
        public bool IsAttackUsable()
        {
	        // No attack array means the enemy has no basic attacks.
	        if( null == Skills.GetAttackArray() )
	        {
		        return false;
	        }

	        if (!CheckAttackEnableBase())
	        {
		        return false;
	        }

			// 스킬과 쿨타임을 검사해서 스킬 사용 가능 판단.
            SkillInfo info = Skills.CurrentAttack;
	        return info.IsUsable;
        }
        //-------------------------------------
        public void SetSelectedRandomAction(EnemyActionType actionType)
        {
            _selectedRandomActionType = actionType;
        }
        public EnemyActionType GetSelectedRandomAction()
        {
            return _selectedRandomActionType;
        }
        //-------------------------------------

        public void LookAtFirstPosition()
        {
            Transform.LookAt(_firstLookAtPosition);
        }
        //-------------------------------------

        //-------------------------------------
        public void OffAllBehavior()
        {
	        // Clears every behaviour flag; BehaviourAttackOn and BehaviourSkillOn set the two that
	        // Update reads.
	        for( int i=0; i<(int)EnemyBehaviour.EnemyBehaviorCount; ++i )
	        {
		        _enemyBehaviour[i] = false;
	        }
        }

		public bool IsBehaviorOn(EnemyBehaviour behaviour)
		{
			return _enemyBehaviour[(int)behaviour];
		}

		public bool IsBehaviorOff(EnemyBehaviour behaviour)
		{
			return ! _enemyBehaviour[(int)behaviour];
		}

        public void BehaviourAttackOn()
        {
            _enemyBehaviour[(int)EnemyBehaviour.Attack] = true;
        }

        public void BehaviourAttackOff()
        {
            _enemyBehaviour[(int)EnemyBehaviour.Attack] = false;
        }

        public void BehaviourSkillOn()
        {
            _enemyBehaviour[(int)EnemyBehaviour.Skill] = true;
        }

        public void BehaviourSkillOff()
        {
            _enemyBehaviour[(int)EnemyBehaviour.Skill] = false;
        }
        //-------------------------------------

        //-------------------------------------
        /**
         * Description	:	다음 몬스터 생성을 실행한다.
         * @param		:	void
         * @return		:	void
		 */
        public void EmitNextEnemy()
        {
	        // Tries indexes 0 up to EmitCount - 1 and stops at the first failure, so the emitted
	        // list needs at least EmitCount entries.
	        for (int i = 0; i < EmitCount; ++i)
	        {
		        if (EmitEnemy(i) == false)
		        {
			        break;
		        }
	        }
        }

        public bool DoesNumberOfSpawnedEnemyRemainWithMax()
        {
            // Stage, PvP, raid, daily, infinity and tutorial modes cap the shared emit count at
            // 25; team battle boss mode caps the live enemy count instead; survival and every
            // other mode never allow emitting.
            switch (Sharing.GetCurrentGamePlayMode())
            {
                case GamePlayMode.Stage:
                case GamePlayMode.PvP:
                case GamePlayMode.Raid:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                case GamePlayMode.Tutorial:
			        if( _accumulatedEmitCount < MaxAvailableEmitCount)
			        {
				        return true;
			        }
                    break;
                case GamePlayMode.TeamBattle:
			        BattleMode mode = (BattleMode)StageHelper.GetTeamBattleMode();
			        switch(mode)
			        {
					case BattleMode.Boss:
						if( EnemyManager.Instance.GetAliveEnemyCount() < MaxAvailableEmitCount )
						{
						 	return true;
						}
						break;
					case BattleMode.Survival:
				        break;
			        }
                    break;
            }
	        
            return false;
        }

        public bool IsRecursiveCountOver()
        {
            return _recursiveCount >= RecursiveLimitCount;
        }
        
        public void ResetRecursiveCount()
        {
            _recursiveCount = 0;
        }
        
        public void AddRecursiveCount()
        {
            _recursiveCount++;
        }

        // 01. 어느 몬스터를 만들 것인가.
        // 02. 만든 몬스터의 위치는 이몬스터 주위의 랜덤의 위치인가.
        // 03. 매니져를 통한 생성.
        private bool EmitEnemy(int index)
        {
			// Checks the cap, places the wave entry near this enemy, creates it through the
			// manager, starts its battle and schedules its spawn effect; only a created enemy adds
			// to the shared count.
			if( !DoesNumberOfSpawnedEnemyRemainWithMax() )
			{
				return false;
			}

            SetRandomPosition(_emitEnemies[index]);

            Enemy enemy = EnemyManager.Instance.CreateEnemy(_emitEnemies[index]);
	        if (enemy == null)
	        {
		        return false;
	        }
	        enemy.StartBattle();
            enemy.InvokeDelaySpawnEffectWithoutSpawnDelay();

	        _accumulatedEmitCount++;
        	
	        return true;
        }

        private void SetRandomPosition(WaveEnemy enemy)
        {
	        Vector2 pos = new Vector2(Transform.position.x, Transform.position.z);
	        // The random seed is reset before each draw, offset by the emit count.
	        UnityEngine.Random.seed = 12345 + _accumulatedEmitCount;
	        Vector2 randomPos = RandomHelper.GetRandomPositionInsideCircle(pos, _emitRadius);
	        // Writes the chosen point into the wave entry itself, at height 0, inside the emit
	        // radius around this enemy.
	        enemy.Position = new Vector3(randomPos.x, 0f, randomPos.y);
        }
        //-------------------------------------

        //-------------------------------------
        /**
         * Description	:	몬스터 생성 상태가 종료될때 한번 호출된다.
         * @param		:	void
         * @return		:	void
		 */
        private void ExitStateEmit()
        {
        }
        //-------------------------------------

        //-------------------------------------
        private void ShowState()
        {
        }
        //-------------------------------------

        //-------------------------------------
        #region 리소스 생성.
        public static Enemy Create(int index)
        {
	        // Returns null as soon as any step fails: no record, no prefab, no instance, no Enemy
	        // component, or failed initialization.
	        TREnemy record = Tables.Instance[TableType.Enemy].Get(index) as TREnemy;
	        
	        if (null == record)
	        {
		        return null;
	        }

	        GameObject origin = AppHelper.LoadResource(Bundles.Enemies, record.Path) as GameObject;

	        if (null == origin)
	        {
		        return null;
	        }

	        GameObject obj = Instantiate(origin) as GameObject;

	        if (null == obj)
	        {
		        return null;
	        }

	        Enemy enemy = obj.GetComponent<Enemy>();

	        if (null == enemy)
	        {
		        return null;
	        }

	        if (false == enemy.Initialize(record))
	        {
		        return null;
	        }

	        return enemy;
        }
        #endregion
        //-------------------------------------

        //--------------------	
        #region Utility	
        public static Enemy FindEnemy(int enemyId)
        {
            // Linear search of the live enemy list; the first enemy with a matching id is
            // returned, or null.
            for (int i = 0; i < CharActivities.Enemies.Count; ++i)
            {
                Enemy enemy = CharActivities.Enemies[i] as Enemy;
                if (enemy._enemyId == enemyId)
                {
                    return enemy;
                }
            }

	        return null;
        }

        public static Sprite GetSmallFace(int index)
        {
            TREnemy record = Tables.Instance.GetEnemy(index);
            if (null == record)
            {
                return null;
            }

            return AppHelper.LoadSprite(Bundles.EnemySmallFaces, record.Path);
        }

        public static string GetNameDesc(int index)
        {
	        // 테이블에서 캐릭터에 설정한 대사 정보를 추출해옴
	        TREnemy record = Tables.Instance.GetEnemy(index);
	        
	        if (null == record)
	        {
		        return null;
	        }

	        // Builds the name in square brackets, a line break, then the description.
	        string result = "[" + record.Name + "]\n" + record.Desc;
	        return result;
        }
        #endregion
        //--------------------	
		UnityEngine.Transform IPoolObject<Enemy>.Transform { get { return Transform; } }
    }
}
