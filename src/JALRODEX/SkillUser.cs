/*
 * Models one fighter in battle on top of its table record: status values (hit points among them)
 * in one array, one active and one passive PlayingSkill, and a list of StatusChanger objects.
 * Initialize must run first; it loads the skill definitions the record's path names and builds one
 * template per definition. Each Update ticks the colour changer, then the status changers, then
 * advances both skills, dropping any that completed. Every hit path ends in TakeDamage, whose
 * virtual hooks (OnHit, OnDamage, OnPushed, OnDead, the Record methods) subclasses override.
 * Active changers both add to GetStatus and gate actions through the Check...EnableBase methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Whatever fights in a battle (Player, Enemy, Boss): its status and hit points, its target, its
	/// movement on the NavMesh, its skills and their playback, and its status changers. Damage is taken
	/// by the same rule on both sides (OnAttacked).
	/// </summary>
	public class SkillUser : MonoBehaviour
	{
		// The defence curve: damage = DefenseCurve / (DefenseCurve + defense / 10) * attack.
		private const float DefenseCurve = 800f;
		/// <summary>
		/// Multiplies the damage of a critical hit just before the defence curve.
		/// </summary>
		private const float CriticalRatio = 1.3f;
		/// <summary>
		/// Multipliers that GetAttributeValue picks for the favourable and the unfavourable side of
		/// the attribute ring.
		/// </summary>
		private const float AttributeAdvantage = 1.2f;
		private const float AttributeDisadvantage = 0.8f;
		/// <summary>
		/// ApplyError scales a value by a random factor between 0.9 and 1.1.
		/// </summary>
		private const float ErrorRange = 0.1f;
		/// <summary>
		/// Push speed given to the body when a hit kills it.
		/// </summary>
		private const float DeadPushSpeed = 10f;

		[SerializeField] protected SimpleAnimator _animator;
		[SerializeField] protected Transform _cameraRotationPivot;
		[SerializeField] protected Transform _cameraPositionPivot;
		// Radius and height of the spot where hits land.
		[SerializeField] protected float[] _hitPosition = new float[] { 0.5f, 1f };
		[SerializeField] protected float _hitColorRatio = 0.5f;
		/// <summary>
		/// Passed to PushInfo.Set for every push, both from hits and on death.
		/// </summary>
		[SerializeField] protected float _pushFrictionRatio = 20f;
		[SerializeField] protected float _damageSlowValue = 0.5f;
		[SerializeField] protected Transform[] _particleSlots;

		/// <summary>
		/// Cached in Awake. Initialize calls Awake while this is still null, so the caches exist
		/// even if Initialize runs first.
		/// </summary>
		public Transform _transform;
		public RunInfo _run = new RunInfo();
		public PushInfo _pushInfo = new PushInfo();
		public SkillsInfo _skills;

		/// <summary>
		/// May be missing or disabled. Every use checks both, and OnMove then falls back to moving
		/// the transform.
		/// </summary>
		protected NavMeshAgent _navAgent;
		protected SkillUser _target;
		/// <summary>
		/// Pure values indexed by StatusType, hit points included; GetStatus adds the changers on
		/// top.
		/// </summary>
		protected float[] _status = new float[(int)StatusType.Max];
		protected int _level = 1;
		/// <summary>
		/// Upper bound for SetHitpoint.
		/// </summary>
		protected int _maxHitpoint = 1;
		protected ColorChanger _colorChanger = new ColorChanger();
		protected Timer _damageSlowTimer = new Timer();
		protected Transform _damageSpawnPoint;
		protected bool _isIgnoreTargetting;
		protected Action _onDamageEvent;
		protected Sprite _roundFace;

		private TRCharFoundation _record;
		private CharType _charType = CharType.Player;
		/// <summary>
		/// Parallel arrays of the same length, empty until Initialize: the definitions, and one
		/// PlayingSkill built from each that GetSkill hands out.
		/// </summary>
		private Skill[] _skillDefinitions = new Skill[0];
		private PlayingSkill[] _skillTemplates = new PlayingSkill[0];
		/// <summary>
		/// The running active skill, or null. AdvanceSkill sets it back to null once the skill
		/// completes.
		/// </summary>
		private PlayingSkill _skillPlaying;
		private PlayingSkill _passiveSkillPlaying;
		/// <summary>
		/// ChangeStatus reuses the changer already present for a type, so repeating a change renews
		/// it instead of stacking a second one.
		/// </summary>
		private List<StatusChanger> _activeStatusChangers = new List<StatusChanger>();
		/// <summary>
		/// Chance, indexed by StatusChangerType value, that a negative changer is resisted; null
		/// means none.
		/// </summary>
		private float[] _resistance;
		/// <summary>
		/// Flags combined with |= by AddImmunity and tested by HasImmunity.
		/// </summary>
		private Infliction _immunity = Infliction.None;
		private bool _isStatusChangerShown = true;

		public event EventHandler<StatusChangerSlowAddedEventArgs> statusChangerSlowAdded;
		public event EventHandler<DamageSlowAddedEventArgs> damageSlowAdded;

		#region Access
		public Transform Transform { get { return _transform; } }
		public SimpleAnimator Animator { get { return _animator; } }
		public NavMeshAgent NavAgent { get { return _navAgent; } }
		public TRCharFoundation Definition { get { return _record; } }
		public string Name { get { return _record == null ? string.Empty : _record.Name; } }
		public int Level { get { return _level; } }
		public int MaxHitpoint { get { return _maxHitpoint; } }
		public Sprite RoundFace { get { return _roundFace; } }
		public ColorChanger ColorChanger { get { return _colorChanger; } }
		public Transform[] ParticleSlots { get { return _particleSlots; } }
		public float HitPositionRadius { get { return _hitPosition[0]; } }
		public float HitPositionHeight { get { return _hitPosition[1]; } }
		public float DamageSlowValue { get { return _damageSlowValue; } }
		public bool IsIgnoreTargetting { get { return _isIgnoreTargetting; } }
		public bool IsRotationLocked { get; set; }
		public bool IsDarkChanger { get; set; }
		public Vector3 SkillTargetPos { get; set; }
		public Quaternion SkillTargetRot { get; set; }
		public List<StatusChanger> ActiveStatusChangers { get { return _activeStatusChangers; } }

		public SkillUser Target
		{
			get { return _target; }
			set { _target = value; }
		}

		// A field, returned by reference: SkillsInfo is a struct that its callers change in place.
		public ref SkillsInfo Skills { get { return ref _skills; } }
		public PlayingSkill SkillPlaying { get { return _skillPlaying; } }
		public PlayingSkill PassiveSkillPlaying { get { return _passiveSkillPlaying; } }
		public bool IsSkillPlaying { get { return _skillPlaying != null; } }

		/// <summary>
		/// Divides by at least 1, so a max of 0 never divides by zero: 250 of 1000 gives 0.25.
		/// </summary>
		public float HitpointRatio { get { return GetPureStatus(StatusType.Hitpoint) / Mathf.Max(1, _maxHitpoint); } }

		/// <summary>
		/// Subclasses override this; GetAttributeValue compares these values between attacker and
		/// target.
		/// </summary>
		public virtual AttributeType Attribute { get { return AttributeType.Life; } }
		/// <summary>
		/// -1 here. OnAttacked passes the attacker's value on to OnHit as userIndex.
		/// </summary>
		public virtual int ServerIndex { get { return -1; } }
		#endregion

		#region Unity
		/// <summary>
		/// The animator is searched for among the children only when none was assigned in the
		/// inspector.
		/// </summary>
		protected virtual void Awake()
		{
			_transform = GetComponent<Transform>();
			_navAgent = GetComponent<NavMeshAgent>();
			if (_animator == null)
			{
				_animator = GetComponentInChildren<SimpleAnimator>();
			}
			_colorChanger.Initialize(gameObject);
		}

		/// <summary>
		/// Order per frame: colour first, then the changers (which may end and be removed), then
		/// the active and passive skills. AdvanceSkill returns null for a completed skill, which
		/// clears its field.
		/// </summary>
		protected virtual void Update()
		{
			_colorChanger.Update();
			UpdateStatusChangers();
			_skillPlaying = AdvanceSkill(_skillPlaying);
			_passiveSkillPlaying = AdvanceSkill(_passiveSkillPlaying);
		}

		protected virtual void OnDestroy()
		{
			StopSkill();
			_activeStatusChangers.Clear();
		}
		#endregion

		#region Initialize
		/// <summary>
		/// Takes the record and loads the skills its path names (SkillDefinitions).
		/// </summary>
		public virtual bool Initialize(TRCharFoundation record, bool doesSkillResourcLoad = true)
		{
			if (record == null)
			{
				return false;
			}
			_record = record;
			if (_transform == null)
			{
				Awake();
			}
			SkillContainer container = SkillDefinitions.Instance.Get(record.Path, doesSkillResourcLoad);
			_skillDefinitions = (container == null) ? new Skill[0] : container.Skills;
			_skillTemplates = new PlayingSkill[_skillDefinitions.Length];
			for (int i = 0; i < _skillDefinitions.Length; i++)
			{
				_skillTemplates[i] = PlayingSkill.Create(_skillDefinitions[i]);
			}
			return true;
		}

		/// <summary>
		/// The skills named prefix1, prefix2, ... of the user, in that order; null when it has none.
		/// </summary>
		public static SkillInfo[] CreateSkillInfo(SkillUser user, string prefix)
		{
			if (string.IsNullOrEmpty(prefix))
			{
				return null;
			}
			List<SkillInfo> infos = new List<SkillInfo>();
			for (int index; (index = user.GetSkillIndex(prefix + (infos.Count + 1))) >= 0; )
			{
				infos.Add(new SkillInfo(user._skillDefinitions[index], index));
			}
			return infos.Count == 0 ? null : infos.ToArray();
		}

		public int GetSkillIndex(string name)
		{
			// The first definition with that exact name, or -1.
			return Array.FindIndex(_skillDefinitions, s => s.Name == name);
		}

		/// <summary>
		/// Returns the shared template, not a fresh copy; null for an index out of range.
		/// </summary>
		public PlayingSkill GetSkill(int index)
		{
			return (index < 0 || index >= _skillTemplates.Length) ? null : _skillTemplates[index];
		}

		public void SetCharType(CharType type)
		{
			_charType = type;
		}

		/// <summary>
		/// A PvP enemy counts as a player here, so GetAttributeValue treats its hits as neutral.
		/// </summary>
		public bool IsPlayer() { return _charType == CharType.Player || _charType == CharType.PvPEnemy; }
		public bool IsEnemy() { return _charType == CharType.Enemy; }
		public bool IsBoss() { return _charType == CharType.Boss; }
		public bool IsPvPEnemy() { return _charType == CharType.PvPEnemy; }
		#endregion

		#region Skills
		/// <summary>
		/// Plays the skill of the given index (GetSkillIndex, SkillInfo.Index); the running one stops.
		/// </summary>
		public bool PlaySkill(int index)
		{
			if (index < 0 || index >= _skillDefinitions.Length)
			{
				return false;
			}
			// The old skill stops before the field is replaced, so its own StopSkill still runs.
			StopSkill();
			PlayingSkill playing = _skillPlaying = PlayingSkill.Create(_skillDefinitions[index]);
			playing.StartPlayerAndMakeDelegator(this);
			// The steps due at once start with the skill (its clip among them): the states read the clip right after.
			playing.WaitNextSkillEvent(this);
			playing.MakeDelgateGroup(this);
			return true;
		}

		/// <summary>
		/// Replaces the running passive skill. Unlike PlaySkill, its due steps wait until
		/// AdvanceSkill next runs in Update.
		/// </summary>
		public void PlayPassiveSkill(int index)
		{
			if (index < 0 || index >= _skillDefinitions.Length)
			{
				return;
			}
			StopPassiveSkill();
			PlayingSkill playing = PlayingSkill.Create(_skillDefinitions[index]);
			playing.IsPassive = true;
			_passiveSkillPlaying = playing;
			playing.StartPlayerAndMakeDelegator(this);
		}

		public void StopSkill()
		{
			if (_skillPlaying != null)
			{
				// The field is cleared before PlayingSkill.StopSkill runs, so a call back into
				// StopSkill during the stop finds nothing to stop a second time.
				PlayingSkill playing = _skillPlaying;
				_skillPlaying = null;
				playing.StopSkill(this);
			}
		}

		public void StopPassiveSkill()
		{
			if (_passiveSkillPlaying != null)
			{
				PlayingSkill playing = _passiveSkillPlaying;
				_passiveSkillPlaying = null;
				playing.StopSkill(this);
			}
		}

		/// <summary>
		/// Runs the due steps, groups their delegates, then runs the activated players, in that
		/// order each frame. It returns null once the skill reports completion, so the caller drops
		/// it.
		/// </summary>
		private PlayingSkill AdvanceSkill(PlayingSkill playing)
		{
			if (playing == null)
			{
				return null;
			}
			playing.WaitNextSkillEvent(this);
			playing.MakeDelgateGroup(this);
			playing.DoActivatedSEP(this);
			return playing.IsSkillCompleted() ? null : playing;
		}

		public void ClearSkillTarget()
		{
			SkillTargetPos = Vector3.zero;
			SkillTargetRot = Quaternion.identity;
		}

		public void AddParticleToCurrentPlayingSkill(ParticleHelper particle)
		{
			if (_skillPlaying != null)
			{
				_skillPlaying.AddParticle(particle);
			}
		}

		public void RemoveParticleToCurrentPlayingSkill(ParticleHelper particle)
		{
			if (_skillPlaying != null)
			{
				_skillPlaying.RemoveParticle(particle);
			}
		}

		public void MakeCurrentSkillPlayingChangeParticleLayers(bool bDark)
		{
			if (_skillPlaying != null)
			{
				_skillPlaying.ChangeParticleLayers(bDark);
			}
		}

		public void ChangeLayer(int layer)
		{
			// Includes inactive children and this object itself.
			foreach (Transform child in GetComponentsInChildren<Transform>(true))
			{
				child.gameObject.layer = layer;
			}
		}
		#endregion

		#region Status
		public float GetPureStatus(StatusType type)
		{
			return _status[(int)type];
		}

		/// <summary>
		/// The pure status with what the active changers add or take (their change is an amount).
		/// </summary>
		public float GetStatus(StatusType type)
		{
			float value = _status[(int)type];
			for (int i = 0; i < _activeStatusChangers.Count; i++)
			{
				value += _activeStatusChangers[i].GetStatusChange(type);
			}
			return (type == StatusType.Hitpoint || value > 0f) ? value : 0f;
		}

		public void SetHitpoint(float hitpoint)
		{
			// Keeps hit points between 0 and max: 900 plus a 300 heal with a max of 1000 stays at
			// 1000.
			_status[(int)StatusType.Hitpoint] = Mathf.Clamp(hitpoint, 0f, _maxHitpoint);
		}

		public void ApplyDamageToHitPoint(int damage)
		{
			// A negative damage would raise hit points, still capped by SetHitpoint.
			SetHitpoint(GetPureStatus(StatusType.Hitpoint) - damage);
		}

		/// <summary>
		/// A value with the random error of a roll: within ErrorRange of it either way.
		/// </summary>
		public float ApplyError(float value)
		{
			// Random.Range with floats includes both ends, so 200 becomes any value from 180 to
			// 220.
			return value * UnityEngine.Random.Range(1f - ErrorRange, 1f + ErrorRange);
		}

		/// <summary>
		/// Attributes beat each other in a ring (Life over Spirit over Nature over Life). Heroes carry
		/// no attribute in their table, so a hit from or on a hero counts as neutral.
		/// </summary>
		public float GetAttributeValue(SkillUser user, SkillUser target)
		{
			if (user.IsPlayer() || target.IsPlayer())
			{
				return 1f;
			}
			// diff is how far the target's attribute value lies after the user's, modulo 3; the +3
			// keeps it non-negative for values 0 to 2. User 0 and target 1: (1-0+3)%3 = 1, so 1.2.
			// User 1 and target 0: (0-1+3)%3 = 2, so 0.8. Equal values give 0, so 1.0.
			int diff = ((int)target.Attribute - (int)user.Attribute + 3) % 3;
			return diff == 1 ? AttributeAdvantage : (diff == 2 ? AttributeDisadvantage : 1f);
		}
		#endregion

		#region Damage
		/// <summary>
		/// The damage rule of both sides: the attacker's attack times the event's weight with a random
		/// error, the size and type bonuses, against-size and attribute values, x1.3 on a critical,
		/// then the defence curve; at least 1. Returns the damage dealt (0 when already dead or
		/// absolutely defended).
		/// </summary>
		public virtual int OnAttacked(SkillUser user, SEPAttack attack, bool bCritical)
		{
			// A dead or absolutely defended target takes nothing: no number, no records, no hooks.
			if (GetPureStatus(StatusType.Hitpoint) <= 0f || IsStatusChanged(StatusChangerType.AbsoluteDefence))
			{
				return 0;
			}
			// The weighting runs on the attacker's hook, while the size and type bonuses below run
			// on this target's hooks.
			float baseDamage = ApplyError(user.CalculateDamageToSkillPoint(user.GetStatus(StatusType.Attack), attack));
			baseDamage = CalculateAttackPointToSizeType(baseDamage, user, attack, bCritical);
			baseDamage = CalculateAttackPointToCharType(baseDamage, user, attack, bCritical);
			Player player = user as Player;
			TREnemy enemy = Definition as TREnemy;
			// The against-size factor applies only to a Player attacking an enemy record, and only
			// when both indices fall inside Sharing.AgainstValues; otherwise it is skipped.
			if (player != null && enemy != null && player.Definition.AgainstIndex >= 0 && player.Definition.AgainstIndex < Sharing.AgainstValues.Length
				&& enemy.Size >= 0 && enemy.Size < Sharing.AgainstValues[player.Definition.AgainstIndex].Length)
			{
				baseDamage *= Sharing.AgainstValues[player.Definition.AgainstIndex][enemy.Size];
			}
			baseDamage *= GetAttributeValue(user, this);
			baseDamage = bCritical ? baseDamage * CriticalRatio : baseDamage;
			// Worked through: attack 1000, weight 1.5 and a roll of exactly 1 give 1500. An
			// attribute advantage makes 1800, and a critical makes 2340. Defence 400 gives 800/840
			// ≈ 0.952, and the cast truncates 2228.57 to 2228.
			int damage = (int)((DefenseCurve / (DefenseCurve + GetStatus(StatusType.Defense) / 10f)) * baseDamage);
			// A hit that truncates to 0 still deals 1.
			damage = damage <= 0 ? 1 : damage;

			TakeDamage(damage, bCritical, false, user.GetThisIndex(), user.ServerIndex);
			// TakeDamage has already run the death path, so a killed target gets no push and no
			// damage reaction.
			if (GetPureStatus(StatusType.Hitpoint) <= 0f)
			{
				return damage;
			}
			// A push needs both a positive type and a positive speed. It is set from this target's
			// and the attacker's positions, and the critical flag also decides the camera shake.
			if (attack.Definition.PushType > 0 && attack.Definition.PushSpeed > 0f)
			{
				_pushInfo.Set(_transform.position, user.Transform.position, attack.Definition.PushType, attack.Definition.PushSpeed, _pushFrictionRatio);
				OnPushed(damage, bCritical, false, bCritical);
			}
			else
			{
				OnDamage(true, bCritical);
			}
			return damage;
		}

		/// <summary>
		/// Hit points, records, the damage number and the death: what every hit does, dot damage too.
		/// </summary>
		protected void TakeDamage(int damage, bool bCritical, bool bDotDamage, int attackerIndex, int userIndex)
		{
			ApplyDamageToHitPoint(damage);
			bool isDead = GetPureStatus(StatusType.Hitpoint) <= 0f;
			RecordAttacked(damage);
			// Dot and trap damage pass -1, so no attacker is credited. An attacker whose
			// GetThisIndex is -1 is not credited either.
			if (attackerIndex >= 0)
			{
				RecordAttack(attackerIndex, damage, isDead);
			}
			ShowDamageUI(damage, bCritical);
			OnHit(damage, bCritical, bDotDamage, userIndex);
			if (_onDamageEvent != null)
			{
				_onDamageEvent();
			}
			if (isDead)
			{
				// The death push keeps the argument order of a hit's push: a point one unit ahead
				// takes the body's place, the current position is the source, and it uses type 2
				// at DeadPushSpeed.
				_pushInfo.Set(_transform.position + _transform.forward, _transform.position, 2, DeadPushSpeed, _pushFrictionRatio);
				StopSkill();
				OnDead();
			}
		}

		public void OnDotDamage(StatusChangerType type, int damage, bool bShowOnly)
		{
			// Show-only dot ticks print the number without touching hit points or raising hooks.
			if (bShowOnly)
			{
				ShowDamageUI(damage, false);
				return;
			}
			if (GetPureStatus(StatusType.Hitpoint) > 0f)
			{
				TakeDamage(damage, false, true, -1, -1);
			}
		}

		public virtual void OnHeal(SkillUser user, SEPHeal heal)
		{
			if (GetPureStatus(StatusType.Hitpoint) <= 0f)
			{
				return;
			}
			// Heals by the healer's attack times the heal weight, truncated: 500 attack at weight
			// 0.3 heals 150, capped at max hit points. Dead targets are never healed.
			int value = (int)(user.GetStatus(StatusType.Attack) * heal.Definition.Weight);
			SetHitpoint(GetPureStatus(StatusType.Hitpoint) + value);
			RecordHeal(user.GetThisIndex(), value);
			OnHit(0, false, false, -1);
		}

		public virtual void OnTrapped(int damage, bool bPlayDamageAnim, bool isOnlyAnimation = false)
		{
			// isOnlyAnimation skips the damage. The reaction plays only if the target is still
			// alive afterwards.
			if (!isOnlyAnimation && damage > 0 && GetPureStatus(StatusType.Hitpoint) > 0f)
			{
				TakeDamage(damage, false, false, -1, -1);
			}
			if (GetPureStatus(StatusType.Hitpoint) > 0f)
			{
				OnDamage(bPlayDamageAnim, false);
			}
		}

		public virtual void OnLureAggro(SkillUser user, SEPLureAggro lureAggro)
		{
			_target = user;
		}

		/// <summary>
		/// Moves through the agent when it is enabled, so the move stays on the NavMesh; otherwise
		/// it shifts the transform directly.
		/// </summary>
		public void OnMove(Vector3 move, bool bImmediately)
		{
			if (_navAgent != null && _navAgent.enabled)
			{
				_navAgent.Move(move);
			}
			else
			{
				_transform.position += move;
			}
		}

		public virtual void OnSetBloodsucking(Vector3 position, int damage) { }
		public virtual void OnAttackEvent() { }
		public virtual void OnScriptDefinedEvent(SEPScriptDefined scriptDefined) { }
		public virtual void OnOtherSideDead(SkillUser dead) { }
		public virtual void StartBattle() { }
		public virtual void SetExternalHPGauge() { }
		public virtual bool HandleMessage(Telegram telegram) { return false; }
		/// <summary>
		/// The record's Index, or -1 before Initialize.
		/// </summary>
		public virtual int GetThisIndex() { return _record == null ? -1 : _record.Index; }

		protected virtual void OnHit(int damage, bool bCritical, bool bDotDamage, int userIndex) { }
		protected virtual void OnDamage(bool bPlayDamageAnim, bool bShakeCamera) { }
		protected virtual void OnPushed(int damage, bool bCritical, bool bDotDamage, bool bShakeCamera) { }
		protected virtual void OnDead() { }

		public virtual void RecordAttack(int charIndex, int damage, bool isFinishAttack) { }
		public virtual void RecordHeal(int charIndex, int healValue) { }
		public virtual void RecordAttacked(int damage) { }

		public virtual float CalculateDamageToSkillPoint(float currentAttack, SEPAttack attack)
		{
			// Base damage before error and bonuses: 1000 attack at weight 1.5 gives 1500.
			return currentAttack * attack.Definition.AttackWeight;
		}

		public virtual float CalculateAttackPointToSizeType(float currentAttack, SkillUser user, SEPAttack attack, bool isCritical)
		{
			return currentAttack;
		}

		public virtual float CalculateAttackPointToCharType(float currentAttack, SkillUser user, SEPAttack attack, bool isCritical)
		{
			return currentAttack;
		}

		public virtual void ShowDamageUI(int damage, bool isCritical)
		{
			// The base form shows numbers with the Player type; subclasses may override it.
			ShowDamageUI(damage, isCritical, CharType.Player);
		}

		public void ShowDamageUI(int damage, bool isCritical, CharType type)
		{
			if (DamagePool.Instance == null)
			{
				return;
			}
			Damage damageUI = DamagePool.Instance.Get("Damage");
			if (damageUI != null)
			{
				// Numbers appear at the damage spawn point when one is set; otherwise they appear
				// HitPositionHeight above the user's position.
				Vector3 position = (_damageSpawnPoint != null) ? _damageSpawnPoint.position : _transform.position + Vector3.up * HitPositionHeight;
				damageUI.Show(damage, isCritical, position, type);
			}
		}

		/// <summary>
		/// Only one callback is kept: a new one replaces the old, and it runs after every
		/// TakeDamage.
		/// </summary>
		public void SetOnDamegeCompleteEvent(Action onDamage)
		{
			_onDamageEvent = onDamage;
		}
		#endregion

		#region Movement
		public void SetDestination(Vector3 destination, float sqrStoppingDistance)
		{
			// RunInfo records the destination even when the agent is missing or disabled.
			_run.SetDestination(destination, sqrStoppingDistance);
			if (_navAgent != null && _navAgent.enabled)
			{
				_navAgent.SetDestination(destination);
			}
		}

		public void Stop()
		{
			if (_navAgent != null && _navAgent.enabled)
			{
				_navAgent.ResetPath();
			}
		}

		public void LookTarget(float rotationSpeed)
		{
			if (_target == null || IsRotationLocked)
			{
				return;
			}
			Vector3 direction = _target.Transform.position - _transform.position;
			// The direction is flattened, so the user only turns about the vertical axis. A target
			// straight above or below gives a zero vector and no turn.
			direction.y = 0f;
			if (direction == Vector3.zero)
			{
				return;
			}
			Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
			// A speed of 0 or less snaps at once. Otherwise each frame covers deltaTime × speed of
			// the remaining turn, about a sixth at speed 10 and 60 frames per second.
			_transform.rotation = (rotationSpeed <= 0f) ? rotation : Quaternion.Lerp(_transform.rotation, rotation, Time.deltaTime * rotationSpeed);
		}

		public void LookAtTargetImmediately()
		{
			LookTarget(0f);
		}
		#endregion

		#region Status changers
		public bool IsStatusChanged(StatusChangerType type)
		{
			// A linear scan of the active changers by type.
			return _activeStatusChangers.Exists(s => s.Type == type);
		}

		public bool getIsStatusChanged(StatusChangerType type)
		{
			return IsStatusChanged(type);
		}

		/// <summary>
		/// Stun-like changers and a Restrain stop moving and attacking; silence and the stun-likes stop
		/// skills as well.
		/// </summary>
		public bool CheckMoveEnableBase()
		{
			return !IsStunned() && !IsStatusChanged(StatusChangerType.RestrainAffliction) && !IsStatusChanged(StatusChangerType.SleepAffliction);
		}

		public bool CheckAttackEnableBase()
		{
			return !IsStunned() && !IsStatusChanged(StatusChangerType.SleepAffliction);
		}

		public bool CheckAttackMoveEnableBase()
		{
			// Requires both checks, so Restrain alone blocks an attack-move but not a standing
			// attack.
			return CheckAttackEnableBase() && CheckMoveEnableBase();
		}

		public bool CheckSkillEnableBase()
		{
			// Silence blocks skills only; basic attacks stay allowed.
			return CheckAttackEnableBase() && !IsStatusChanged(StatusChangerType.SilenceAffliction);
		}

		/// <summary>
		/// The target may change unless a taunt (Aggro) holds it.
		/// </summary>
		public bool CheckChangeTargetEnableBase()
		{
			return !IsStatusChanged(StatusChangerType.Aggro);
		}

		private bool IsStunned()
		{
			// Any of these five types counts as stunned.
			return IsStatusChanged(StatusChangerType.Stun) || IsStatusChanged(StatusChangerType.StunAffliction)
				|| IsStatusChanged(StatusChangerType.ParalysisAffliction) || IsStatusChanged(StatusChangerType.FreezeAffliction)
				|| IsStatusChanged(StatusChangerType.LapidificationAffliction);
		}

		public bool HasImmunity(Infliction infliction)
		{
			// None is never an immunity; otherwise any shared flag counts, so an immunity of A|B
			// answers true for B.
			return infliction != Infliction.None && (_immunity & infliction) != 0;
		}

		public void SetImmunity(float[] resistance)
		{
			// Stores the resistance chances that GetStatusChangerResistance reads; the immunity
			// flags stay as they are.
			_resistance = resistance;
		}

		public void AddImmunity(Infliction infliction)
		{
			_immunity |= infliction;
		}

		public void ClearImmunity()
		{
			_immunity = Infliction.None;
		}

		public virtual float GetStatusChangerResistance(StatusChangerType type)
		{
			// Returns 0 when no table is set or the type lies beyond it.
			return (_resistance != null && (int)type < _resistance.Length) ? _resistance[(int)type] : 0f;
		}

		public virtual float CalculateStatusDuration(float baseDuration, bool isPassive, StatusChangerType changerType)
		{
			return baseDuration;
		}

		public virtual float CalculateStatusChangerActivationRatio(float baseActivationRatio, bool isPassive, StatusChangerType changerType)
		{
			return baseActivationRatio;
		}

		public virtual void OnStatusChanged(StatusChangerType type, float change, float leftTime, bool isPersistent, bool isResist) { }
		public virtual void OnStatusChangeCompleted(StatusChangerType type, bool bReuse) { }
		public virtual void OnChangeStatusSilenceToTeamMark(float duration) { }

		public StatusChanger GetOrCreateActiveStatusChanger(StatusChangerType type, float change, bool isPersistent)
		{
			// A new changer is added to the list before it is set up, so the caller must Set it.
			StatusChanger changer = _activeStatusChangers.Find(s => s.Type == type);
			if (changer == null)
			{
				changer = new StatusChanger();
				_activeStatusChangers.Add(changer);
			}
			return changer;
		}

		/// <summary>
		/// Applies a status changer: resisted by the target's resistance, else it takes hold (or is
		/// renewed) for its duration; a dot changer deals its change every dotInterval.
		/// </summary>
		public void ChangeStatus(StatusChangerType type, float change, string particleName, ChangeStatusParticleOffset offset, float duration,
								 bool bDotDamage, float dotInterval, bool isPersistent, Infliction infliction = Infliction.None,
								 Infliction immunity = Infliction.None, int userIndex = -1)
		{
			// Dead users take no changers.
			if (GetPureStatus(StatusType.Hitpoint) <= 0f)
			{
				return;
			}
			// Only negative changers can be resisted. A resistance of 0.3 resists when
			// Random.value falls below 0.3, about 3 times in 10, and then only reports
			// OnStatusChanged with isResist true.
			if (!StatusChanger.IsPositiveStatusEffect(type) && UnityEngine.Random.value < GetStatusChangerResistance(type))
			{
				OnStatusChanged(type, change, 0f, isPersistent, true);
				return;
			}
			StatusChanger changer = GetOrCreateActiveStatusChanger(type, change, isPersistent);
			// True when the changer found already carried this type, meaning a renewal.
			bool isReusable = changer.Type == type;
			changer.Set(type, change, duration, bDotDamage, dotInterval, particleName, offset, this, isReusable, infliction, immunity, null, userIndex);
			changer.SetPersistent(isPersistent);
			if (immunity != Infliction.None)
			{
				// The immunity is added to the flags already held and never replaces them.
				AddImmunity(immunity);
			}
			// Reports the left time the changer has after Set.
			OnStatusChanged(type, change, changer.LeftTime, isPersistent, false);
		}

		public void RemoveStatusChanger(StatusChangerType type)
		{
			StatusChanger changer = _activeStatusChangers.Find(s => s.Type == type);
			if (changer != null)
			{
				// The changer leaves the list before Finish and OnStatusChangeCompleted run, so
				// both see the list without it.
				_activeStatusChangers.Remove(changer);
				changer.Finish();
				OnStatusChangeCompleted(type, false);
			}
		}

		public void ClearAllStatusChangers()
		{
			// Removes the first changer, by its type, until none are left.
			while (_activeStatusChangers.Count > 0)
			{
				RemoveStatusChanger(_activeStatusChangers[0].Type);
			}
		}

		public void ShowStatusChanger() { _isStatusChangerShown = true; }
		public void HideStatusChanger() { _isStatusChangerShown = false; }

		private void UpdateStatusChangers()
		{
			// Walks backwards so removals don't skip entries. The extra bound keeps i valid if one
			// update removes more than one changer. A changer whose Update returns true is
			// removed.
			for (int i = _activeStatusChangers.Count - 1; i >= 0 && i < _activeStatusChangers.Count; i--)
			{
				StatusChanger changer = _activeStatusChangers[i];
				if (changer.Update(this, Time.deltaTime))
				{
					RemoveStatusChanger(changer.Type);
				}
			}
		}

		public void OnDamageSlowAdded(DamageSlowAddedEventArgs e)
		{
			// Raised only when something has subscribed.
			if (damageSlowAdded != null)
			{
				damageSlowAdded(this, e);
			}
		}

		public void OnStatusChagerSlowAdded(StatusChangerSlowAddedEventArgs e)
		{
			if (statusChangerSlowAdded != null)
			{
				statusChangerSlowAdded(this, e);
			}
		}

		/// <summary>
		/// A slow plays the animation and moves the agent slower until it completes.
		/// </summary>
		public void BecomeSlow(object sender, StatusChangerSlowAddedEventArgs e)
		{
			// Here weight is how much speed is taken: 0.3 gives a ratio of 0.7, and completion
			// restores 1.
			ApplySpeedRatio(e.isCompleted ? 1f : Mathf.Clamp01(1f - e.weight));
		}

		public void DamageSlow(object sender, DamageSlowAddedEventArgs e)
		{
			// Here weight is the remaining speed itself: 0.5 halves it.
			ApplySpeedRatio(e.isCompleted ? 1f : Mathf.Clamp01(e.weight));
		}

		private void ApplySpeedRatio(float ratio)
		{
			if (_animator != null && _animator.CurrentAnimation != null)
			{
				// Only the current animation's speed changes.
				_animator.SetSpeed(_animator.AnimationName, ratio);
			}
			if (_navAgent != null && _record != null)
			{
				// Agent speed is the record's Speed times the ratio, so a ratio of 1 restores it.
				_navAgent.speed = _record.Speed * ratio;
			}
		}
		#endregion
	}
}
