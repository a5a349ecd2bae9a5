/*
 * Builds and drives a hero's battle body. Create and SkillObjectCreate both go through
 * Instantiate, which loads the costume or hero unit, copies the PlayerInfo's status into the base
 * SkillUser fields and, for Create, links body and info both ways. ChangeState and CurrentState
 * stay inert, reading None, until SetStateController has run. Each frame the owning Squad, or
 * Update when there is none, calls the input controller and then OnUpdate, which ticks the skill
 * wait timer, the skills and the state machine. Movement requests go through Run and actions
 * through the skill container; local actions go out over SocketP2PProtocol, while remote ones
 * arrive through OnUseSkill, OnPushed and OnEnergyDown. Damage and status callbacks from the base
 * class refresh the HP gauges and UI and switch to states such as Stunned, Pushed and Dead.
 */
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// A hero in battle: the body of a PlayerInfo (Self), made by Create. It joins its side in
	/// CharActivities, is driven by its InputController (AI or touch) through its state machine
	/// (StateControllerPlayer) and reports what it does to its squad, its UI and the network.
	/// </summary>
	public class Player : SkillUser
	{
		/// <summary>
		/// One audio channel. CreateSoundObj fills SoundData with maxSoundAmount of these, each
		/// holding its own AudioSource on this GameObject.
		/// </summary>
		public class PlayerSound
		{
			public AudioSource audio;
		}

		/// <summary>
		/// Squared stopping distance for formation, run-away and portal runs: 0.25 squared units
		/// means stopping within 0.5 units.
		/// </summary>
		private const float ManualStoppingDistance = 0.25f;
		/// <summary>
		/// Distance kept from the selected player. It is the length of the formation offset, and
		/// squared (4) it is the stopping distance when following.
		/// </summary>
		private const float FollowDistance = 2f;
		/// <summary>
		/// Seconds after SetUseSkillWaitTimer during which DidForbidUseSkill reports skills as
		/// forbidden.
		/// </summary>
		private const float UseSkillWaitTime = 0.5f;

		public Timer _victoryWaitTimer = new Timer();
		public Timer _bossWaitTimer = new Timer();
		public PlayerSound[] SoundData;
		/// <summary>
		/// Number of AudioSources that CreateSoundObj adds; it is read at call time, so it must be
		/// set before that call.
		/// </summary>
		public int maxSoundAmount = 3;

		/// <summary>
		/// The persistent hero data this body represents; Create also sets its Body back to this
		/// player.
		/// </summary>
		private PlayerInfo _self;
		/// <summary>
		/// True for a body of the opposing PvP side. It selects the PvPEnemy char type and the
		/// remote status lookup, and it keeps IsLocalPlayer false.
		/// </summary>
		private bool _isRemote;
		/// <summary>
		/// Null until SetStateController runs; ChangeState and SetCurrentState(StateBasePlayer) do
		/// nothing while it is null.
		/// </summary>
		private StateControllerPlayer _stateController;
		private Squad _squad;
		private HPGaugePlayerOnHead _hpGauge;
		private SelectedPlayerEmoji _emoji;
		private bool _isInputLocked;
		private bool _nextAttackFlag;
		/// <summary>
		/// Started by SetUseSkillWaitTimer and advanced once per frame in OnUpdate.
		/// </summary>
		private Timer _useSkillWaitTimer = new Timer();
		private int _slowCount;

		public InputController InputController;
		/// <summary>
		/// Party slot passed to Create; its parity picks which side of the selected player this
		/// hero takes in formation.
		/// </summary>
		public int OriginalPartyIndex;
		/// <summary>
		/// Target picked by hand while a skill was still playing; SetTarget parks it here instead
		/// of switching targets mid-skill.
		/// </summary>
		public SkillUser ManualTarget;
		/// <summary>
		/// Why the current run started; UpdateRunTarget re-aims only ToEnemy runs.
		/// </summary>
		public RunState RunState;
		public bool NextAttackInputEnable;
		public bool IsArrivedBossPosition;
		public bool IsBossAppeared;
		public bool IsWaveActivated;
		public bool IsWaveCleared;
		public bool IsPvPFinished;
		public bool DidFinishCelebrate;
		public Vector3 FormationForward;

		/// <summary>
		/// True only when a multiuser master is set and it is this client's own player.
		/// </summary>
		public static bool IsMultiuserLeader
		{
			get { return Sharing.MultiuserMaster != null && Sharing.MultiuserMaster == Sharing.MyPlayerSelf; }
		}

		public PlayerInfo Self { get { return _self; } }
		public new TRPlayer Definition { get { return _self.Definition; } }
		public Squad Squad { get { return _squad; } }
		public HPGaugePlayerOnHead HpGauge { get { return _hpGauge; } }
		/// <summary>
		/// Reads None before SetStateController has run, as well as in the None state itself.
		/// </summary>
		public PlayerState CurrentState { get { return _stateController == null ? PlayerState.None : _stateController.GetCurrentState(); } }
		public bool IsNoneState { get { return CurrentState == PlayerState.None; } }
		/// <summary>
		/// Dead if the info is flagged or the raw hit points are at or below zero, so it can read
		/// true before OnDead has run.
		/// </summary>
		public bool IsDead { get { return _self.IsDead || GetPureStatus(StatusType.Hitpoint) <= 0f; } }
		/// <summary>
		/// Remote PvP bodies are never local. In multiuser only the hero of this client's own
		/// PlayerInfo is local; in single play every non-remote hero is.
		/// </summary>
		public bool IsLocalPlayer { get { return !_isRemote && (!Sharing.IsMultiuser || _self == Sharing.MyPlayerSelf); } }
		public bool IsSelectedPlayer { get { return _squad != null && _squad.SelectedPlayer == this; } }
		public Player SelectedPlayer { get { return _squad == null ? null : _squad.SelectedPlayer; } }
		public bool IsManualRun { get { return RunState == RunState.Manual; } }
		/// <summary>
		/// Also true when a target is still set but has no hit points left.
		/// </summary>
		public bool IsTargetAbsent { get { return _target == null || _target.GetStatus(StatusType.Hitpoint) <= 0f; } }
		public bool IsAttack { get { return _skills.IsAttack; } }
		public bool SkillsReserved { get { return _skills.IsReserved; } }
		public int CurrentAttackIndex { get { return _skills.CurrentAttackIndex; } }
		public int CurrentSkillIndex { get { return _skills.CurrentSkillIndex; } }

		public bool IsInputLocked
		{
			get { return _isInputLocked; }
			set { _isInputLocked = value; }
		}

		// The leader of this player's side (PvP opponents have their own).
		public Player Leader
		{
			// Chosen by IsPvPEnemy, so the setter writes only this player's own side.
			get { return IsPvPEnemy() ? CharActivities.PvPLeader : CharActivities.Leader; }
			set
			{
				if (IsPvPEnemy()) { CharActivities.PvPLeader = value; } else { CharActivities.Leader = value; }
			}
		}

		#region Create
		/// <summary>
		/// Makes the battle body of a hero: its unit (the costume's, else the hero's), its status from
		/// the PlayerInfo, its skills; it joins Players (or PvPPlayers when remote).
		/// </summary>
		public static Player Create(PlayerInfo self, bool isRemote, int index)
		{
			// Instantiate returns null when the info, its definition, the unit prefab or the base
			// initialisation is missing; Create then registers nothing.
			Player player = Instantiate(self, isRemote);
			if (player == null)
			{
				return null;
			}
			player._skills.Initialize(player);
			player.OriginalPartyIndex = index;
			// Clears any death flag left on the info, so IsDead depends on hit points alone.
			self.IsDead = false;
			(isRemote ? CharActivities.PvPPlayers : CharActivities.Players).Add(player);
			// Links the info back to this body, so code holding the PlayerInfo can reach it.
			self.Body = player;
			return player;
		}

		/// <summary>
		/// A body for the skill screen's preview: made and set up, but in no battle, so its skills load
		/// no effects.
		/// </summary>
		public static Player SkillObjectCreate(PlayerInfo self)
		{
			// Uses no remote flag and loads no skill resources; unlike Create, it neither
			// registers the body nor links it from the info.
			Player player = Instantiate(self, false, false);
			if (player != null)
			{
				player._skills.Initialize(player);
			}
			return player;
		}

		private static Player Instantiate(PlayerInfo self, bool isRemote, bool doesSkillResourceLoad = true)
		{
			if (self == null || self.Definition == null)
			{
				return null;
			}
			// A mounted costume replaces the hero's own unit path; when no costume is found, the
			// definition's path is loaded.
			TRCostume costume = Tables.Instance.GetCostume(self.MountCostumeIndex);
			GameObject prefab = AssetBundleLoader.Instance.LoadUnit((costume != null) ? costume.Path : self.Definition.Path);
			if (prefab == null)
			{
				return null;
			}
			GameObject go = Object.Instantiate(prefab) as GameObject;
			// The object is named by the definition's path even when a costume unit was loaded.
			go.name = self.Definition.Path;
			// Makes sure the body always has an agent, whose speed and acceleration are set below.
			if (go.GetComponent<NavMeshAgent>() == null)
			{
				go.AddComponent<NavMeshAgent>();
			}
			// Reuses a Player component already on the prefab, else adds one.
			Player player = go.GetComponent<Player>() ?? go.AddComponent<Player>();
			player._self = self;
			player._isRemote = isRemote;
			// When base initialisation fails, the new object is destroyed so no half-built body
			// stays in the scene.
			if (!player.Initialize(self.Definition, doesSkillResourceLoad))
			{
				Destroy(go);
				return null;
			}
			player.SetCharType(isRemote ? CharType.PvPEnemy : CharType.Player);
			// Status with every modification applied; the remote flag is passed on so PvP
			// opponents use their own lookup.
			CharacterBaseStatus status = self.GetStatus(StatusModification.All, isRemote);
			player._level = self.Level;
			player._status[(int)StatusType.Hitpoint] = status.HitPoint;
			player._status[(int)StatusType.Attack] = status.Attack;
			player._status[(int)StatusType.Defense] = status.Defense;
			player._status[(int)StatusType.CriticalProb] = status.CriticalProb;
			player._status[(int)StatusType.MovementSpeed] = status.MovementSpeed;
			// Clamped to at least 1: a status of 0.4 hit points truncates to 0, and the maximum
			// becomes 1.
			player._maxHitpoint = Mathf.Max(1, (int)status.HitPoint);
			player._roundFace = self.RoundFace;
			player._navAgent.speed = self.Definition.Speed;
			// Acceleration is ten times the speed. A speed of 3 gives 30, so the agent reaches
			// full speed in about 0.1 seconds.
			player._navAgent.acceleration = self.Definition.Speed * 10f;
			// Both lookups include inactive children, so a hidden gauge or emoji is still found;
			// either result may be null.
			player._hpGauge = go.GetComponentInChildren<HPGaugePlayerOnHead>(true);
			player._emoji = go.GetComponentInChildren<SelectedPlayerEmoji>(true);
			return player;
		}

		public void SetStateController()
		{
			// Each call builds a fresh controller and starts it in None.
			_stateController = new StateControllerPlayer(this);
			_stateController.ChangeState(PlayerState.None);
		}

		public void SetSquad(Squad squad)
		{
			_squad = squad;
		}

		public void CreateSoundObj(Player player)
		{
			// Sized by maxSoundAmount at call time; with 0, the array is empty and no sources are
			// added.
			SoundData = new PlayerSound[maxSoundAmount];
			for (int i = 0; i < maxSoundAmount; i++)
			{
				SoundData[i] = new PlayerSound();
				SoundData[i].audio = gameObject.AddComponent<AudioSource>();
			}
		}
		#endregion

		#region Frame
		/// <summary>
		/// The squad runs the input controller and then OnUpdate each frame; a player in no squad
		/// (a single body) runs them itself.
		/// </summary>
		protected override void Update()
		{
			// The base update runs every frame. The input and state steps below run only when no
			// squad drives them, so they never run twice in a frame.
			base.Update();
			if (_squad == null)
			{
				if (InputController != null)
				{
					InputController.OnUpdate();
				}
				OnUpdate();
			}
		}

		public void OnUpdate()
		{
			// The wait timer ticks first, so DidForbidUseSkill sees this frame's time during the
			// state update below.
			_useSkillWaitTimer.Update();
			// Its cool times run from its first use of a skill, which makes the current one.
			if (_skills.Current != null)
			{
				_skills.Update();
			}
			if (_stateController != null)
			{
				// The state machine runs last, after the timer and skills have advanced.
				_stateController.Update();
			}
		}

		public void ChangeState(PlayerState state)
		{
			if (_stateController != null)
			{
				_stateController.ChangeState(state);
			}
		}

		public void SetCurrentState(StateBasePlayer state)
		{
			if (_stateController != null)
			{
				_stateController.SetCurrentState(state);
			}
		}

		public void SetCurrentState(PlayerState state)
		{
			// Looks up the state object by its enum; unlike the other state calls, this one needs
			// SetStateController to have run.
			SetCurrentState(_stateController.GetPlayerState(state));
		}

		public override void StartBattle()
		{
			ChangeState(PlayerState.None);
		}

		public void StartVictory()
		{
			// Stops any playing skill before Victory, so no action carries into the celebration.
			StopSkill();
			ChangeState(PlayerState.Victory);
		}

		public void StopAllPlayerToTutorial()
		{
			// Halts both the skill and movement before the tutorial state takes over.
			StopSkill();
			Stop();
			ChangeState(PlayerState.Tutorial);
		}

		public void OnVictoryTimeOver(object sender)
		{
			// Timer callback: it only raises the flag.
			DidFinishCelebrate = true;
		}
		#endregion

		#region Movement
		/// <summary>
		/// Runs (the Run state) to a target that it follows or to a position, stopping within the
		/// squared distance.
		/// </summary>
		public void Run(RunState runState, Transform target, Vector3 position, float sqrStoppingDistance)
		{
			// RunState is recorded even when the body cannot move, so UpdateRunTarget and
			// IsManualRun still see the request.
			RunState = runState;
			if (target != null)
			{
				// A target is followed as it moves, and position is ignored; callers then pass
				// Vector3.zero.
				_run.SetTarget(target, sqrStoppingDistance);
			}
			else
			{
				_run.SetDestination(position, sqrStoppingDistance);
			}
			// Enters Run only when the base movement check allows it; otherwise the path is stored
			// but the state is unchanged.
			if (CheckMoveEnableBase())
			{
				ChangeState(PlayerState.Run);
			}
		}

		public void SetDestination(Vector3 destination)
		{
			// Skipped when the agent is missing or disabled, since Unity rejects SetDestination on
			// an inactive agent.
			if (_navAgent != null && _navAgent.enabled)
			{
				_navAgent.SetDestination(destination);
			}
		}

		public void UpdateRunTarget()
		{
			// Re-aims only runs toward an enemy, to the target's current position; other runs keep
			// their destination.
			if (RunState == RunState.ToEnemy && _target != null)
			{
				SetDestination(_target.Transform.position);
			}
		}

		public void MakePlayerRunToEnemy(float sqrStoppingDistance)
		{
			if (_target != null)
			{
				Run(RunState.ToEnemy, _target.Transform, Vector3.zero, sqrStoppingDistance);
			}
		}

		public void MakePlayerRunToPosition()
		{
			Player selected = SelectedPlayer;
			if (selected != null && selected != this)
			{
				// Rotates the selected player's facing by 135 degrees for even slots
				// (behind-right) or -135 for odd slots (behind-left). With FollowDistance 2, the
				// spot is 2 units away along that direction.
				Vector3 side = Quaternion.Euler(0f, OriginalPartyIndex % 2 == 0 ? 135f : -135f, 0f) * selected.Transform.forward;
				// Stops within ManualStoppingDistance squared, that is, half a unit from the spot.
				Run(RunState.ToFormation, null, selected.Transform.position + side * FollowDistance, ManualStoppingDistance);
			}
		}

		public void MakePlayerRunToSelectedPlayer(Player selected)
		{
			if (selected != null && selected != this)
			{
				// Follows the moving selected player and stops within 2 units (squared, 4).
				Run(RunState.ToSelectedPlayer, selected.Transform, Vector3.zero, FollowDistance * FollowDistance);
			}
		}

		public void MakePlayerRunAway(Vector3 position)
		{
			Run(RunState.RunAway, null, position, ManualStoppingDistance);
		}

		public void MakePlayerRunToPortal(Vector3 position)
		{
			Run(RunState.ToPortal, null, position, ManualStoppingDistance);
		}

		public void SendPlayerDestChanged()
		{
			// Re-applies the stored run destination to the agent. For this client's own hero in
			// multiuser, it also sends the destination with the stopping distance and the hero
			// index.
			SetDestination(_run.Destination);
			if (Sharing.IsMultiuser && IsLocalPlayer)
			{
				SocketP2PProtocol.SendPlayerDestChanged(_self.NetworkInfo.SessId, _run.Destination, _run.SqrStoppingDistance, _self.Definition.Index);
			}
		}

		// Where the player is (the squad follows its leader's position).
		public Vector3 CheckMoving()
		{
			return _transform.position;
		}

		public bool CheckPlayingSkill()
		{
			return IsSkillPlaying;
		}

		public bool CheckMovePosition(Transform from, Vector3 position)
		{
			NavMeshHit hit;
			// NavMeshAgent.Raycast returns true when the straight path is blocked. The result is
			// therefore true when the point is reachable in a straight line, or when there is no
			// agent.
			return _navAgent == null || !_navAgent.Raycast(position, out hit);
		}

		public void RotationLerp()
		{
			if (_navAgent != null && _navAgent.velocity != Vector3.zero && !IsRotationLocked)
			{
				Quaternion rotation = Quaternion.LookRotation(_navAgent.velocity, Vector3.up);
				_transform.rotation = Quaternion.Lerp(_transform.rotation, rotation, Time.deltaTime * 10f);
			}
		}

		public void OnLookTarget()
		{
			LookTarget(0f);
		}

		public bool SetPlayerLookAtCenter()
		{
			// Always returns true; with no boss there is nothing to face.
			if (CharActivities.Boss == null)
			{
				return true;
			}
			Vector3 direction = CharActivities.Boss.Transform.position - _transform.position;
			// Flattens the direction so the hero turns only about the vertical axis; a boss
			// directly above or on the same spot leaves the rotation unchanged.
			direction.y = 0f;
			if (direction != Vector3.zero)
			{
				_transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
			return true;
		}

		public void SetTarget(SkillUser target, bool isManual = false)
		{
			// A manual pick during a playing skill is parked in ManualTarget, so the running skill
			// keeps its target.
			if (isManual && IsSkillPlaying)
			{
				ManualTarget = target;
				return;
			}
			_target = target;
			// CharActivities is notified of every target change, not only manual ones.
			CharActivities.OnTargetChanged();
		}

		public void SetChangeTargetUI()
		{
			if (IsSelectedPlayer && InputController != null)
			{
				// Only the selected player's target drives the target HP gauge.
				InputController.ChangeTargetForTargetHPGauge(_target);
			}
		}

		public void SetTransformInfo(Vector3 transformInfo, bool isStop)
		{
			// With isStop, the hero halts and returns to None before being placed.
			if (isStop)
			{
				Stop();
				ChangeState(PlayerState.None);
			}
			Vector3 position = transformInfo;
			// Keeps the current height: only x and z are taken from transformInfo.
			position.y = _transform.position.y;
			if (_navAgent != null && _navAgent.enabled)
			{
				// Warp moves the agent without pathing; with no active agent, only the rotation
				// below changes.
				_navAgent.Warp(position);
			}
			// The y component of transformInfo is the yaw angle in degrees. For example, (5, 90,
			// 3) places the hero at x 5, z 3, facing 90 degrees.
			_transform.eulerAngles = new Vector3(0f, transformInfo.y, 0f);
		}

		public void SetRigidbody() { }
		public void ClearRigidbody() { }
		#endregion

		#region Attack and skills
		public void UseSkill(UserBattleType type, int index)
		{
			_skills.Use(type, index);
		}

		public bool IsSkillUsable(int index)
		{
			SkillInfo[] skills = _skills.GetSkillArray();
			// True only when the index is inside the skill array, that skill reports usable and no
			// status blocks skills; a null array or an index of -1 gives false.
			return skills != null && index >= 0 && index < skills.Length && skills[index].IsUsable && CheckSkillEnableBase();
		}

		/// <summary>
		/// Whether the target is within the reach of the attack or skill (its range and the target's radius).
		/// </summary>
		public bool IsTargetInAttackRange<T>(out T sqrRange, UserBattleType type, int index)
		{
			float range = 0f;
			bool isIn = false;
			if (_target != null && _skills.IsSkillInitialized())
			{
				// The reach is the skill's range plus the target's agent radius, squared to
				// compare with the squared distance. Range 3 and radius 0.5 give 12.25, so a
				// target 3.4 units away (11.56) is in range.
				range = _skills.GetSkillOrAttackToTypeToIndex(type, index).Range + _target.NavAgent.radius;
				range *= range;
				isIn = (_transform.position - _target.Transform.position).sqrMagnitude <= range;
			}
			// Without a target, or with skills not initialised, sqrRange is 0 and the result is
			// false.
			sqrRange = (T)(object)range;
			return isIn;
		}

		// The state that plays the chosen action: Attack or UseSkill.
		public PlayerState IsAttackOrSkill()
		{
			return _skills.IsSkill ? PlayerState.UseSkill : PlayerState.Attack;
		}

		public bool IsStatusEffect()
		{
			return !CheckSkillEnableBase();
		}

		public bool DidForbidAttack()
		{
			return !CheckAttackEnableBase();
		}

		public bool DidForbidUseSkill()
		{
			// Forbidden while a status blocks skills, or while the wait timer is running and not
			// yet over, which lasts 0.5 seconds after SetUseSkillWaitTimer.
			return !CheckSkillEnableBase() || _useSkillWaitTimer.IsActive && !_useSkillWaitTimer.IsTimeOver();
		}

		public void SetUseSkillWaitTimer()
		{
			_useSkillWaitTimer.SetTimer(UseSkillWaitTime);
		}

		public void ClearNextAttackFlag()
		{
			_nextAttackFlag = false;
		}

		public void LockInput(bool isLocked)
		{
			_isInputLocked = isLocked;
		}

		public SkillInfo[] GetSkillArray()
		{
			return _skills.GetSkillArray();
		}

		// The skill screen's cool time option lowers the cool time; negative: the skill's own.
		public float GetCoolTimeToSkillOptioin()
		{
			// -1 marks either no current skill or an attack in place of a skill.
			int index = _skills.CurrentSkillIndex;
			if (index < 0 || _skills.IsAttack)
			{
				return -1f;
			}
			float option = _self.GetCurrSkillOptionValue(index, SkillOptionToValueType.CoolTime, StatusChangerType.Length);
			// The option is subtracted from the skill's cool time and the result is floored at
			// zero. Cool time 8 with option 3 gives 5; with option 10 it gives 0.
			return Mathf.Max(0f, _skills.CurrentSkill.CoolTime - option);
		}

		public void UpdateGlobalCoolTime()
		{
			if (_skills.DoesSkillExist())
			{
				// Runs only when the hero has skills; the global cool time comes from Sharing.
				_skills.UpdateGlobalCoolTime(Sharing.GlobalCoolTime);
			}
		}

		public void AddExtraSkillValue(int value)
		{
			// Adds to a running total; ResetExtraSkillValue sets it back to 0.
			_skills.ExtraSkillValue += value;
		}

		public void ResetExtraSkillValue()
		{
			_skills.ExtraSkillValue = 0;
		}

		// The squad's extra skill gauge is refreshed by Squad.Update each frame.
		public void SetExtraSkill()
		{
		}

		public void OnSendStateUseSkill()
		{
			// Sent for this client's own hero in multiuser, and in PvP for every hero on this
			// side, so the other side can replay the action through OnUseSkill.
			if ((Sharing.IsMultiuser && IsLocalPlayer) || (Sharing.IsPvPMode && !IsPvPEnemy()))
			{
				// An enemy by its id; in PvP the opposing hero by its definition index, one of the receiver's own heroes.
				int targetIndex = (_target is Enemy) ? ((Enemy)_target).EnemyId : (_target is Player) ? ((Player)_target).Definition.Index : -1;
				// The index sent is the skill index for a skill and the attack index for an
				// attack; the flag tells the receiver which one it is.
				SocketP2PProtocol.SendPlayerUseSkill(_self.NetworkInfo.SessId, _skills.IsSkill, _skills.IsSkill ? CurrentSkillIndex : CurrentAttackIndex,
					_transform, SkillTargetPos, SkillTargetRot, targetIndex, _self.Definition.Index);
			}
		}

		/// <summary>
		/// A remote player's attack or skill as its owner sent it.
		/// </summary>
		public void OnUseSkill(bool isSkill, int index, Vector3 transformInfo, Vector3 skillTargetPos, Quaternion skillTargetRot, int targetEnemyIndex)
		{
			// Applies the sender's position and facing without stopping, so the action starts from
			// the sender's spot.
			SetTransformInfo(transformInfo, false);
			if (targetEnemyIndex >= 0)
			{
				// In PvP the index names one of this client's own heroes by definition index;
				// otherwise it is an enemy id. A negative index keeps the current target, and an
				// unmatched one leaves the target null.
				_target = Sharing.IsPvPMode ? CharActivities.Players.Find(p => p.Definition.Index == targetEnemyIndex) : Enemy.FindEnemy(targetEnemyIndex);
			}
			// The action is chosen first; the target pose and the state change that plays it
			// follow.
			UseSkill(isSkill ? UserBattleType.Skill : UserBattleType.Attack, index);
			SkillTargetPos = skillTargetPos;
			SkillTargetRot = skillTargetRot;
			ChangeState(isSkill ? PlayerState.UseSkill : PlayerState.Attack);
		}

		public void PlayPassiveSkills()
		{
			// Only the skill named passive1 is played.
			PlayPassiveSkill(GetSkillIndex("passive1"));
		}

		public void DeactivePassiveSkills()
		{
			StopPassiveSkill();
		}

		public bool IsLeader()
		{
			return Leader == this;
		}

		public bool IsLeaderSkillAvailable()
		{
			// Available when the lookup finds the leader skill; a negative index means it is
			// absent.
			return GetSkillIndex(SkillContainer.LeaderSkillName) >= 0;
		}

		public void ActivateLeaderSkill()
		{
			PlayPassiveSkill(GetSkillIndex(SkillContainer.LeaderSkillName));
		}
		#endregion

		#region Damage and status
		protected override void OnHit(int damage, bool bCritical, bool bDotDamage, int userIndex)
		{
			// Every hit refreshes the gauges, but the damage UI is called only for positive
			// damage.
			OnSetHPGauge();
			if (damage > 0 && InputController != null)
			{
				InputController.CallUIOnDamage();
			}
		}

		protected override void OnDamage(bool bPlayDamageAnim, bool bShakeCamera)
		{
			// The damage animation never interrupts a playing skill, and it is skipped when the
			// animator has no clip of that name.
			if (bPlayDamageAnim && !IsSkillPlaying && _animator != null && _animator.CheckAnimToName("damage"))
			{
				_animator.PlayNoCrossFade("damage");
			}
		}

		protected override void OnPushed(int damage, bool bCritical, bool bDotDamage, bool bShakeCamera)
		{
			// Any push reported by the base class puts the hero in Pushed.
			ChangeState(PlayerState.Pushed);
		}

		public void OnPushed(bool isDead, Vector3 dir, int pushedType, float speed, float friction)
		{
			// A remote push that killed the hero zeroes its hit points first, so IsDead is true
			// when the Dead state starts.
			if (isDead)
			{
				SetHitpoint(0f);
			}
			// Push data is stored for both the Pushed and the Dead state.
			_pushInfo.Set(dir, pushedType, speed, friction);
			ChangeState(isDead ? PlayerState.Dead : PlayerState.Pushed);
		}

		protected override void OnDead()
		{
			// Flags the info first, so IsDead holds even if hit points are raised later.
			_self.IsDead = true;
			if (IsLocalPlayer)
			{
				// Our own hero's fall reaches the room with the push that felled it.
				Squad.SendPlayerDead(_self.NetworkInfo.SessId, _pushInfo.Dir, _pushInfo.PushType, _pushInfo.Speed, _pushInfo.Friction, _self.Definition.Index);
			}
			ChangeState(PlayerState.Dead);
		}

		public void OnDisconnectDead()
		{
			// A dropped connection kills the hero by zeroing its hit points and taking the normal
			// death path, which includes the network notice for a local hero.
			SetHitpoint(0f);
			OnDead();
		}

		public void OnEnergyDown(bool isCritical, int hp, int decrease)
		{
			// The network sends the final hit points, which are set directly rather than
			// subtracted.
			SetHitpoint(hp);
			ShowDamageUI(decrease, isCritical);
			OnHit(decrease, isCritical, false, -1);
			// Zero or less runs OnDead, as with hp 0 after a decrease of 120.
			if (hp <= 0)
			{
				OnDead();
			}
		}

		public void OnIncHP(int hp, int healerId, int increase)
		{
			// Like OnEnergyDown, it takes the absolute hit points sent.
			SetHitpoint(hp);
			OnSetHPGauge();
		}

		public void OnSetHPGauge()
		{
			if (InputController != null)
			{
				// The HUD and the head gauge get the same ratio; either may be missing.
				InputController.CallUISetHPGaugeRatio(HitpointRatio);
			}
			if (_hpGauge != null)
			{
				_hpGauge.SetRatio(HitpointRatio);
			}
		}

		public void Revival()
		{
			// Clears the flag, refills to the maximum, re-enables the agent and returns the hero
			// to its side's list.
			_self.IsDead = false;
			SetHitpoint(_maxHitpoint);
			if (_navAgent != null)
			{
				_navAgent.enabled = true;
			}
			// The Contains check keeps a hero from appearing twice in its side's list.
			if (!CharActivities.GetOurForces(this).Contains(this))
			{
				CharActivities.GetOurForces(this).Add(this);
			}
			ChangeState(PlayerState.Revival);
			OnSetHPGauge();
		}

		public void OnResetStatus()
		{
			ClearAllStatusChangers();
		}

		public bool OnIsStatusChanged(StatusChangerType type)
		{
			return IsStatusChanged(type);
		}

		public void OnClearAllStatusChangers()
		{
			ClearAllStatusChangers();
		}

		public void ClearInfliction()
		{
			// Iterates from the end, so entries removed during the loop do not shift entries not
			// yet visited.
			for (int i = ActiveStatusChangers.Count - 1; i >= 0; i--)
			{
				StatusChangerType type = ActiveStatusChangers[i].Type;
				// Only negative effects are removed; positive ones stay.
				if (!StatusChanger.IsPositiveStatusEffect(type))
				{
					RemoveStatusChanger(type);
				}
			}
		}

		public void OnAbsoluteDefence(float duration)
		{
			// No change amount and no particle name; only the duration times the effect.
			ChangeStatus(StatusChangerType.AbsoluteDefence, 0f, string.Empty, ChangeStatusParticleOffset.Middle, duration, false, 0f, false);
		}

		public void OnHealToTeamMark(Player healer, float change)
		{
			// Adds change to the raw hit points and refreshes the gauges.
			SetHitpoint(GetPureStatus(StatusType.Hitpoint) + change);
			OnSetHPGauge();
		}

		public void OnIncreaseAttackToTeamMark(float duration, float change)
		{
			ChangeStatus(StatusChangerType.IncreaseAttack, change, string.Empty, ChangeStatusParticleOffset.Top, duration, false, 0f, false);
		}

		public void OnIncStatusChangerSlowAdded()
		{
			_slowCount++;
		}

		public void OnDecStatusChangerSlowAdded()
		{
			// Floored at zero, so extra decrements never make it negative.
			_slowCount = Mathf.Max(0, _slowCount - 1);
		}

		public override void OnStatusChanged(StatusChangerType type, float change, float leftTime, bool isPersistent, bool isResist)
		{
			if (InputController != null && !isResist)
			{
				InputController.CallUIAddStatusChanger(type, leftTime, isPersistent);
			}
			// A resisted effect neither reaches the UI nor interrupts anything. Only a stun,
			// freeze, paralysis or lapidification that is actually taken stops the skill and
			// enters Stunned.
			if (!isResist && (type == StatusChangerType.Stun || type == StatusChangerType.StunAffliction || type == StatusChangerType.FreezeAffliction
				|| type == StatusChangerType.ParalysisAffliction || type == StatusChangerType.LapidificationAffliction))
			{
				StopSkill();
				ChangeState(PlayerState.Stunned);
			}
		}

		public override void OnStatusChangeCompleted(StatusChangerType type, bool bReuse)
		{
			if (InputController != null)
			{
				InputController.CallUIRemoveStatusChanger(type);
			}
		}

		public override void OnSetBloodsucking(Vector3 position, int damage)
		{
			// The same item value is both the chance and the ratio. At 0.2 there is a 20% chance
			// per hit to heal 20% of the damage, for example 30 hp from 150.
			float ratio = _self.GetItemOptionValueForBloodsuckProb();
			if (ratio > 0f && UnityEngine.Random.value < ratio)
			{
				SetHitpoint(GetPureStatus(StatusType.Hitpoint) + damage * ratio);
				OnSetHPGauge();
			}
		}

		public void OnSetBloodsuckingToNetwork(Vector3 startPos, int damage)
		{
			// Heals by the full damage value, with no chance roll and no ratio.
			SetHitpoint(GetPureStatus(StatusType.Hitpoint) + damage);
			OnSetHPGauge();
		}

		public override void OnTrapped(int damage, bool bPlayDamageAnim, bool isOnlyAnimation = false)
		{
			// The base handles the trap first; the gauges then show the resulting hit points.
			base.OnTrapped(damage, bPlayDamageAnim, isOnlyAnimation);
			OnSetHPGauge();
		}

		public override void RecordAttack(int charIndex, int damage, bool isFinishAttack)
		{
		}

		public override void RecordHeal(int charIndex, int healValue)
		{
			// Keyed by GetThisIndex, so team battles record by session id.
			BattleStatistics.Instance.AddHealRecord(GetThisIndex(), healValue);
		}

		public override void RecordAttacked(int damage)
		{
			BattleStatistics.Instance.AddAttackedRecord(GetThisIndex(), damage);
		}

		/// <summary>
		/// Against another player each hit is counted by the side that deals it: a hit on the other player's hero goes
		/// to its owner (PlayerDamage, its hero by definition index), and that player's attacks, played here as it sent
		/// them, leave our heroes to its count.
		/// </summary>
		public override int OnAttacked(SkillUser user, SEPAttack attack, bool bCritical)
		{
			// Applies only against a live opponent; PvP against AI takes hits like a normal
			// battle.
			bool isVersusPlayer = Sharing.IsPvPMode && !Sharing.IsPvPAIMode;
			if (isVersusPlayer && !IsPvPEnemy() && user.IsPvPEnemy())
			{
				// Returns before any base damage is applied, so nothing is recorded or shown for
				// such a hit.
				return 0;
			}
			int damage = base.OnAttacked(user, attack, bCritical);
			if (isVersusPlayer && IsPvPEnemy() && damage > 0)
			{
				// Sends the opponent hero's remaining raw hit points and the damage, keyed by that
				// hero's definition index and the attacker's statistics index.
				SocketP2PProtocol.SendPlayerDamage(Sharing.roomSessId, bCritical, (int)GetPureStatus(StatusType.Hitpoint), damage, Definition.Index, user.GetThisIndex(), (int)UserGoodsInfo.ServerIndex);
			}
			return damage;
		}

		/// <summary>
		/// A dead target is dropped, so the input controller finds another.
		/// </summary>
		public override void OnOtherSideDead(SkillUser dead)
		{
			// Both the current target and the parked manual target are cleared.
			if (_target == dead)
			{
				_target = null;
			}
			if (ManualTarget == dead)
			{
				ManualTarget = null;
			}
		}

		/// <summary>
		/// The key of this hero's battle statistics: in a team battle its player's session id, as the team's records are
		/// kept; else the hero's index.
		/// </summary>
		public override int GetThisIndex()
		{
			return Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle ? ServerIndex : _self.Definition.Index;
		}

		public override int ServerIndex
		{
			// -1 when the info has no network data.
			get { return _self.NetworkInfo == null ? -1 : _self.NetworkInfo.SessId; }
		}
		#endregion

		#region UI
		/// <summary>
		/// Each of these UI calls is dropped when no input controller is attached.
		/// </summary>
		public void CallUIOnAlive() { if (InputController != null) { InputController.CallUIOnAlive(); } }
		public void CallUIOnDead() { if (InputController != null) { InputController.CallUIOnDead(); } }
		public void CallUISkillButtonInteractionAll(bool value) { if (InputController != null) { InputController.CallUISkillButtonInteractionAll(value); } }
		public void CallUISkillButtonOnUseSkill(int index, float coolTime) { if (InputController != null) { InputController.CallUISkillButtonOnUseSkill(index, coolTime); } }

		public void EnableHPGauge(bool enable)
		{
			if (_hpGauge != null)
			{
				_hpGauge.gameObject.SetActive(enable);
			}
		}

		public void EnableHPGauge(bool enable, PvPHPBarType type)
		{
			EnableHPGauge(enable);
			if (_hpGauge != null)
			{
				// The self bar sprite is used only for the Self type; any other type gets the
				// other sprite.
				_hpGauge.SetBarSprite(type == PvPHPBarType.Self);
			}
		}

		public void SetHPGaugeSprite(bool isLeader)
		{
			if (_hpGauge != null)
			{
				_hpGauge.SetBarSprite(isLeader);
			}
		}

		public void ShowLeaderMark(bool show)
		{
			if (InputController != null)
			{
				InputController.CallUIShowLeaderMark(show);
			}
		}

		public void HideLeaderMark()
		{
			ShowLeaderMark(false);
		}

		public void SetPlayerSelectorPivot(bool isSelected)
		{
			// Only selecting moves the camera pivot to this hero; deselecting leaves it where it
			// is.
			if (isSelected && BattleManager.Instance != null && BattleManager.Instance.CameraPivot != null)
			{
				BattleManager.Instance.CameraPivot.position = _transform.position;
			}
		}

		public void ShowEmoji(EmojiUIType type)
		{
			_emoji.ShowEmoji(type);
		}

		public void OnSoundPlay(PlayerSoundType type)
		{
			// Sound name and delay come from tables keyed by sound type and hero index; an empty
			// name plays nothing.
			string name = Tables.Instance.GetSoundName(type, _self.Definition.Index, 0);
			if (!string.IsNullOrEmpty(name))
			{
				SoundManager.Instance.PlayVoiceSound(name, Tables.Instance.GetSoundDelay(type, _self.Definition.Index, 0));
			}
		}

		public void OnBossAppeared()
		{
			IsBossAppeared = true;
		}

		public void OnMultiuserLeaderChanged()
		{
			// Shows the mark only on the hero whose info is the multiuser master and hides it on
			// the others.
			ShowLeaderMark(Sharing.MultiuserMaster == _self);
		}
		#endregion
	}
}
