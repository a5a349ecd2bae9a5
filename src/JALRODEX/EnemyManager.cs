/*
 * Builds enemies for a battle and relays enemy and boss events between local play and the network.
 * CreateEnemy takes a wave entry and looks up its table row. It reuses a matching pooled Enemy or
 * loads one into the pool, then activates it with a fresh id from a static counter. It also gives
 * the enemy the damage callback, look-at position and sub-update lock stored here. In resurrection
 * and daily dungeon modes, Update asks Waves for the next enemy while the battle runs with no live
 * enemies and delayed ones still waiting. The Send methods forward enemy changes to peers in team
 * battle, mostly only from the master, while the static On methods apply incoming updates by id to
 * the matching Enemy, Player or the Boss.
 */
namespace JALRODEX
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	public class EnemyManager : MonoBehaviour
	{
		public BattleManager _battleManager;
		/// <summary>
		/// Static counter behind GenerateId, so it is shared by every manager and keeps counting
		/// until ClearId sets it back to zero.
		/// </summary>
		private static int IdSeed;

		/// <summary>
		/// Assigned only in Awake, so the most recently awakened manager wins; it reads null until
		/// some manager has awoken.
		/// </summary>
		private static EnemyManager _instance = null;
		public static EnemyManager Instance
		{
			get
			{
				return _instance;
			}
		}
		/// <summary>
		/// Read by CreateEnemy and copied into each new enemy, so a change reaches only enemies
		/// created afterwards.
		/// </summary>
		private Vector3 _firstLookAtPosition;
		private bool _wasMiddleBossDead = false;
		/// <summary>
		/// Also copied into each enemy at creation; enemies already active keep the value they were
		/// given.
		/// </summary>
		bool _doesSubUpdateLock = false;
		
		public Vector3 FirstLookAtPosition
		{
			get
			{
				return _firstLookAtPosition;
			}
			set
			{
				_firstLookAtPosition = value;
			}
		}

		public bool DoesSubUpdateLock
		{
			get
			{
				return _doesSubUpdateLock;
			}
			set
			{
				_doesSubUpdateLock = value;
			}
		}

		// for log file write
		bool _doesLogFileOpen;
		/// <summary>
		/// Set through SetLastEnemy and reset to null in Start.
		/// </summary>
		private Enemy _lastEnemy;

		public Enemy LastEnemy
		{
			get
			{
				return _lastEnemy;
			}
		}

		private void Start()
		{
			OpenLog();
			
			_lastEnemy = null;
		}

		private void OnDestroy()
		{
			CloseLog();
		}

		private void Update()
		{
			if(Sharing.GetCurrentGamePlayMode()==GamePlayMode.SingleResurrection || Sharing.GetCurrentGamePlayMode()==GamePlayMode.DailyDungeon)
			{
                // CheckEmptyEnemy is true only when no enemy is alive and Waves still holds
                // delayed enemies, so a spawn is requested as soon as the field is empty.
                if (BattleManager.Instance.State==BattleState.Battle && CheckEmptyEnemy())
				{
				     Waves.Instance.SpawnNextEnemy();
				}
			}
		}

		public bool WasMiddleBossDead
		{
			get
			{
				return _wasMiddleBossDead;
			}
			set
			{
				_wasMiddleBossDead = value;
			}
		}

		
		/// <summary>
		/// Returns null when the table row cannot be loaded into the pool, or when loading succeeds
		/// but the pool still has nothing matching.
		/// </summary>
		public Enemy CreateEnemy(WaveEnemy waveEnemy)
		{
			TREnemy enemyi = Tables.Instance.GetEnemy(waveEnemy.Index);
			// Takes a pooled enemy whose definition Index equals the table row's Index.
			Enemy enemy = EnemyPool.Instance.GetWithPredicate(e => e.Definition.Index == enemyi.Index);

			// When LoadEnemy returns false, enemy stays null and null is returned.
			if (enemy == null)
			{
				// Loads a single instance (count 1) from the row's Path into the pool, then
				// repeats the same lookup.
				if (EnemyPool.Instance.LoadEnemy(ObjectPoolHelper<Enemy>.CreatePoolTarget.Unit, enemyi.Index, enemyi.Path, 1, enemyi))
				{
					enemy = EnemyPool.Instance.GetWithPredicate(e => e.Definition.Index == enemyi.Index);

					if(enemy == null)
					{
						UnityEngine.Debug.Log("no enemy in pool" + enemyi.Name);
						return null;
					}
				}
				else
				{
					return null;
				}
			}

			// Every enemy gets a new id, pooled or not; the static On handlers find enemies by
			// this id.
			int enemyId = GenerateId();
			float spawnDelayTime = waveEnemy.SpawnDelayTime;
			bool doesDelayAvailable = true;

			enemy.Activate(waveEnemy.Position, waveEnemy.Level, enemyId, waveEnemy.AwokenRadius, waveEnemy.SleepingTime, 
				spawnDelayTime, doesDelayAvailable, waveEnemy.doesUseDestWaitTime,
                waveEnemy.IsIgnoreTargetting, waveEnemy.WanderRadius, waveEnemy.WanderTimeMin, waveEnemy.WanderTimeMax,
				waveEnemy.WanderWaitTimeMin, waveEnemy.WanderWaitTimeMax,
				waveEnemy.InitialState, waveEnemy.WayPoints, waveEnemy.IsEmitter, waveEnemy.SpawnEnemies.ToArray(),
				waveEnemy.EmitCoolTime, waveEnemy.EmitInterval, waveEnemy.EmitCount);
			// Passes the callback stored at this moment, which is null if SetOnDamegeCompleteEvent
			// has not been called yet.
			enemy.SetOnDamegeCompleteEvent(_onDamageCompleteEvent);
			// A new controller and state controller are built on every activation, with the attack
			// and move AI indices taken from the table row.
			enemy.SetController(new EnemyController(enemy), enemyi.AttackAIIndex, enemyi.MoveAIIndex);
			enemy.SetStateController(new StateControllerEnemy(enemy));
			enemy.FirstLookAtPosition = FirstLookAtPosition;
			enemy.DoesSubUpdateLock = _doesSubUpdateLock;
            
			return enemy;
		}        

		/// <summary>
		/// Pre-increment: after ClearId the calls return 1, 2, 3 and so on, so 0 is never handed
		/// out until the int wraps past its maximum.
		/// </summary>
		public static int GenerateId()
		{
            return ++EnemyManager.IdSeed;
		}
		
		/// <summary>
		/// Instance method, but it resets the static counter shared by all managers.
		/// </summary>
		public void ClearId()
		{
			EnemyManager.IdSeed = 0;
		}

		public void StartBattle()
		{
			CharActivities.EnemiesStartBattle();
		}

		public void Revival()
		{
		}

		private System.Action _onDamageCompleteEvent;
		public void SetOnDamegeCompleteEvent(System.Action action)
		{
			_onDamageCompleteEvent = action;
		}

		/// <summary>
		/// Registering in Awake makes Instance available before this object's Start runs.
		/// </summary>
		private void Awake()
		{
			_instance = this;            
		}

		public void SetParent(BattleManager battleManager)
		{
			_battleManager = battleManager;
		}

        /// <summary>
        /// default(Vector3) is zero and default(Quaternion) is all zeros rather than identity, so
        /// both values should be read only after SetCameraDummyPivot.
        /// </summary>
        Vector3 _cameraDummyPivot;
        public Vector3 CameraDummyPivot
        {
            get
            {
                return _cameraDummyPivot;
            }
        }
        
        Quaternion _cameraDummyRotation;
        public Quaternion CameraDummyRotation
        {
            get
            {
                return _cameraDummyRotation;
            }
        }

        public void SetCameraDummyPivot(Vector3 cameraPivot, Quaternion cameraRotation)
        {
            _cameraDummyPivot = cameraPivot;
            _cameraDummyRotation = cameraRotation;
        }

		/// <summary>
		/// Forwards to the BattleManager given by SetParent or the inspector.
		/// </summary>
		public SkillUser GetPlayerTarget()
		{
			return _battleManager.GetPlayerTarget();
		}

        /// <summary>
        /// Both conditions must hold: for example, zero enemies with nothing delayed returns false,
        /// and zero enemies with one delayed enemy returns true.
        /// </summary>
        public bool CheckEmptyEnemy()
        {
            if (CharActivities.Enemies.Count == 0 && Waves.Instance.IsDelayedEnemiesRemain())
            {
                return true;
            }

            return false;
        }

		public int GetAliveEnemyCount()
		{
			return CharActivities.Enemies.Count;
		}

		/// <summary>
		/// Linear scan that returns the first entry whose EnemyId matches, or null; every entry of
		/// Enemies is expected to be an Enemy, since the as-cast yields null otherwise.
		/// </summary>
		public static Enemy FindEnemy(int enemyId)
		{
			for (int i = 0; i < CharActivities.Enemies.Count; i++)
			{
				Enemy enemy = CharActivities.Enemies[i] as Enemy;

				if (enemy.EnemyId == enemyId)
				{
					return enemy;
				}
			}

            return null;
		}

		/// <summary>
		/// The enemy is removed from the shared list first, so each player notified afterwards
		/// already sees it gone.
		/// </summary>
		public void RemoveEnemy(Enemy enemy)
		{
			CharActivities.Enemies.Remove(enemy);
			for (int i = 0; i < CharActivities.Players.Count; i++)
			{
				CharActivities.Players[i].OnOtherSideDead(enemy);
			}
		}

		/// <summary>
		/// Only the master client in team battle sends movement; other clients apply it through
		/// OnEnemyDestChanged.
		/// </summary>
		public void SendEnemyDestChanged(int enemyId, Vector3 destination)
		{
			if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
			{
				if(Sharing.IsMultiuserMasterToMe == true)
					SocketP2PProtocol.SendEnemyDestChanged(enemyId, destination);
			}
		}

		public void SendEnemyStop(int enemyId, Transform trans)
		{
			if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
			{
				if (Sharing.IsMultiuserMasterToMe == true)
					SocketP2PProtocol.SendEnemyStop(enemyId, trans);
			}
		}

		public void SendEnemyUseSkill(int enemyId, int isAttack, int skillIndex, Transform trans, Vector3 skillTargetPos, Quaternion skillTargetRot, int sessId)
		{
			if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
			{
				if (Sharing.IsMultiuserMasterToMe == true)
					SocketP2PProtocol.SendEnemyUseSkill(enemyId, isAttack, skillIndex, trans, skillTargetPos, skillTargetRot, sessId);
			}
		}

		/// <summary>
		/// Unlike the other Send methods, death is sent by any client in team battle, not only the
		/// master.
		/// </summary>
		public void SendEnemyDead(int enemyId)
		{
			if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
			{
				SocketP2PProtocol.SendEnemyDead(enemyId);
			}
		}

		public void SendEnemyKnockdown(int enemyId, Vector3 dir, int pushedType, float pushSpeed, float friction)
		{
			if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
			{
				if (Sharing.IsMultiuserMasterToMe == true)
					SocketP2PProtocol.SendEnemyKnockdown(enemyId, dir, pushedType, pushSpeed, friction);
			}
		}

		/// <summary>
		/// Static network handler; an id that Enemy.FindEnemy does not resolve is ignored.
		/// </summary>
		public static void OnEnemyDestChanged(int enemyId, Vector3 destPos)
        {
            Enemy enemy = Enemy.FindEnemy(enemyId);
            
            if (enemy != null)
            {
                enemy.OnEnemyDestChanged(destPos);
            }
        }

        public static void OnEnemyStop(int enemyId, Vector3 transformInfo)
        {
            Enemy enemy = Enemy.FindEnemy(enemyId);
            
            if (enemy != null)
            {
                enemy.OnEnemyStop(transformInfo);
            }
        }

        public static void OnEnemyTargetChanged(int enemyId, int targetServerIndex)
        {
            Enemy enemy = Enemy.FindEnemy(enemyId);
            
            if (enemy != null)
            {
                enemy.OnEnemyTargetChanged(targetServerIndex);
            }
        }    
        
        public static void OnEnemyUseSkill(int enemyId, int index, Vector3 transformInfo, int isAttack, Vector3 skillTargetPos, Quaternion skillTargetRot, int playerSessId)
        {
            Enemy enemy = Enemy.FindEnemy(enemyId);
            
            if (enemy != null)
            {
                enemy.OnEnemyUseSkill(index, transformInfo, isAttack, skillTargetPos, skillTargetRot, playerSessId);
            }
        }  

        public static void OnEnemyDamage(int enemyId, bool isCritical, int hp, int decrease, int userIndex)
        {
            Enemy enemy = Enemy.FindEnemy(enemyId);
            
            if (enemy != null)
            {
                enemy.OnEnemyDamage(isCritical, hp, decrease, userIndex);
            }
        }

        public static void OnEnemyKnockdown(int enemyId, Vector3 dir, int pushedType, float speed, float friction)
        {
            Enemy enemy = Enemy.FindEnemy(enemyId);
            
            if (enemy != null)
            {
                enemy.OnEnemyKnockdown(dir, pushedType, speed, friction);
            }
        }

        public static void OnEnemyDead(int enemyId)
        {
            Enemy enemy = Enemy.FindEnemy(enemyId);
            
            if (enemy != null) 
            {
                enemy.OnEnemyDead();
            }        
        }
                
        /// <summary>
        /// Marks the player with this session id; unknown ids are ignored.
        /// </summary>
        public static void OnBossPositionArrived(int sessId)
        {
            Player player = CharActivities.FindPlayer(sessId);
            
            if (player != null)
            {
                player.IsArrivedBossPosition = true;
            }
        }

        public static void OnBossAppeared(int sessId)
        {
            Player player = CharActivities.FindPlayer(sessId);
            
            if (player != null)
            {
                player.IsBossAppeared = true;
            }
        }

        public static void OnBossPlayerAvoid(int sessId, bool isAvoid)
        {
            Player player = CharActivities.FindPlayer(sessId); 
            
            if (player != null)
            {
            }
        }

        /// <summary>
        /// The boss handlers call CharActivities.Boss directly, so a boss must exist when these
        /// messages arrive.
        /// </summary>
        public static void OnBossTargetChanged(int currentAttackDir, int cameraInfoIndex)
        {
            CharActivities.Boss.OnBossTargetChanged(currentAttackDir, cameraInfoIndex);
        }

        public static void OnBossIdle()
        {
            CharActivities.Boss.OnBossIdle();
        }

        public static void OnBossPrepareAttack(int attackIndex)
		{
            CharActivities.Boss.OnBossPrepareAttack(attackIndex);
		}
		
        public static void OnBossAttackReady()
		{
            CharActivities.Boss.OnBossAttackReady();
		}
		
		public static void OnBossUseSkill()
		{
            CharActivities.Boss.OnBossUseSkill();
		}

        public static void OnBossGroggy(bool isGroggy)
        {
            CharActivities.Boss.OnBossGroggy(isGroggy);
        }
		
        public static void OnBossDamage(bool isCritical, int hp, int shield, int hpDec, int shieldDec, Vector3 damagePos)
		{
            CharActivities.Boss.OnBossDamage(isCritical, hp, shield, hpDec, shieldDec, damagePos);
		}
		
		public static void OnBossDead()
		{
            CharActivities.Boss.OnBossDead();
		}

        public static void OnBossShield(float shield, float maxShield)
        {
            CharActivities.Boss.SetShield(shield, maxShield);
        }

        public static void OnTrapActivate(int maxShield)
        {
            Waves.Instance.ActivateTrap(maxShield);
        }

		public static void OnTrapped(int sessId)
		{
            Player player = CharActivities.FindPlayer(sessId);

            if (player != null)
            {
                // Plays only the trapped animation on the matching player, with the first two
                // arguments passed as 0 and false.
                player.OnTrapped(0, false, isOnlyAnimation: true);
            }
		}

        public void OpenLog()
        {
        }

        public void CloseLog()
        {
        }

        public void WriteLog(string message)
        {
        }

        /// <summary>
        /// Acts only on the final kill: no enemy alive, no delayed enemy in BattleManager and no
        /// wave left. When all three hold, bComplete true selects the end time scale and false the
        /// start.
        /// </summary>
        public void SetLastEnemyAttacked(bool bComplete)
        {
            if (CharActivities.Enemies.Count != 0)
                return;

            if (BattleManager.Instance.IsDelayedEnemiesRemain())
                return;

            if (Waves.Instance.IsWaveLeft == true)
                return;

            if (bComplete == true)
                _battleManager.SetTimeScaleType(TimeScaleType.LastEnemyAttakEnd);                
            else
                _battleManager.SetTimeScaleType(TimeScaleType.LastEnemyAttakStart);

        }

        public void SetLastEnemy(Enemy lastEnemy)
        {
            _lastEnemy = lastEnemy;
        }

        /// <summary>
        /// Same checks as SetLastEnemyAttacked except remaining waves, so it can fire at the end of
        /// any wave, not just the last.
        /// </summary>
        public void SetClearWaveToEnemy()
        {
            if (CharActivities.Enemies.Count != 0)
                return;

            if (BattleManager.Instance.IsDelayedEnemiesRemain())
                return;

            _battleManager.SetClearWaveToEnemy(true);
        }

        public void DeleteAllDelayedEnemy()
        {
            Waves.Instance.DeleteAllDelayedEnemy();
        }

        /// <summary>
        /// Only in team battle with isMiddleBoss set: it drops the delayed enemies first and sets
        /// WasMiddleBossDead, then sends an instantaneous-death telegram to every enemy with a null
        /// sender.
        /// </summary>
        public void DeadMidddleBoss(bool isMiddleBoss)
        {
            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
            {
                if (isMiddleBoss)
                {
                    Waves.Instance.DeleteAllDelayedEnemy();
                    UnityEngine.Debug.Log("DeadMidddleBoss");
                    WasMiddleBossDead = true;
                    InstantaneousDeathTelegram telegramInstantaneous = new InstantaneousDeathTelegram();
                    MessageDispatcher.Instance.DispatchAllEnemy(null, telegramInstantaneous);
                }   
            }
        }
	}
}
