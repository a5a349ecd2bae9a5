/*
 * Runs a boss enemy as a state machine that moves through sleeping, appearing, idling, readying an
 * attack behind a shield, attacking, being knocked groggy, being stunned, dying and winning. Each
 * EnterState method runs once on a transition and installs a matching per-frame handler in
 * OnUpdate, which Update calls every frame. In single play, or on the multiuser leader, timers and
 * finished skills drive the transitions and damage is computed here. The outcome is sent through
 * SocketP2PProtocol. The public OnBoss methods instead set states, hitpoints and shield values
 * directly without the timer checks. Create must run before Activate, because Initialize builds
 * the attack tables, player slots and face sprite that Activate and the states read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
    public class Boss : SkillUser
    {
        /// <summary>
        /// Every value here has an EnterState method; ChangeState dispatches on it, and only the
        /// enter methods decide which OnUpdate handler runs next.
        /// </summary>
        private enum State
        {
            None,
            Sleep,
            Appear,
            Idle,
            ChangeToAttackReady,
            AttackReady,
            Attack,
            Groggy,
            FinishGroggy,
            Dead,
            Victory,
            Stunned
        }

        /// <summary>
        /// Radius of the circle in front of the boss on which the player slots are placed; see
        /// GetPlayerPosition.
        /// </summary>
        [SerializeField] private float _playerPosRadius = 6f;
        /// <summary>
        /// Yaw offsets in degrees, one per party index. They place the player slots and turn the
        /// boss toward its current target, so any Dir or party index used with them must be below
        /// this length.
        /// </summary>
        [SerializeField] private float[] _playerPosAngles = new float[] { 0f, -30f, 30f };
        /// <summary>
        /// Read only by script event case 0, which needs at least two entries: index 0 for the
        /// camera and index 1 for the look-at point.
        /// </summary>
        [SerializeField] private Transform[] _appearCameraTransforms;
        [SerializeField] private Transform _cameraDummyPivot;
        /// <summary>
        /// Pooled particle name emitted when a hit lands outside Groggy and Dead. An empty name
        /// turns the effect off and skips its preload in Awake.
        /// </summary>
        [SerializeField] private string _shieldEffect = "mon_raid_boss_shield";

        /// <summary>
        /// Every skinned and plain mesh renderer under the boss. Awake switches them all off, and
        /// ShowBoss switches them back on, so the boss stays invisible until then.
        /// </summary>
        private Renderer[] _renderers;
        private TRBoss _definition;
        private State _state;

        /// <summary>
        /// One entry per attack record from AttackRefStart to AttackRefEnd. _attackIndex walks
        /// through it in a cycle, and _currentAttack holds a copy of the chosen entry.
        /// </summary>
        private AttackInfo[] _attackDefinitions;
        /// <summary>
        /// Indexed by an attack record's AttackIndex. Each entry maps that attack to its "attackN"
        /// and "attackN_ready" skill indices.
        /// </summary>
        private AttackPair[] _attackPairs;
        private int _attackIndex;
        private AttackInfo _currentAttack;
        /// <summary>
        /// Positions into _attackDefinitions that matched the range-attack scan in Initialize.
        /// Apart from the emptiness check there, nothing here reads it.
        /// </summary>
        private int[] _allAttackIndices;

        private ShieldInfo _shield;
        private RotationInfo _rotation;
        /// <summary>
        /// Next time each party slot may spawn a shield-hit effect, which throttles the effect to
        /// once per 0.5 seconds per attacker. Only three slots exist, so a party index must be 0 to
        /// 2.
        /// </summary>
        private float[] _newShieldSpwanTimes;

        private Vector3[] _playerPositions;
        /// <summary>
        /// Deadline shared by Idle, AttackReady and Groggy. Each state sets it on entry, and
        /// ChangeToStun or a retarget may push it later.
        /// </summary>
        private float _waitDestTime;
        /// <summary>
        /// When set, EnterStateAttackReady keeps the already adjusted _waitDestTime instead of
        /// starting a fresh ReadyTime, and SetAttackDir carries over the shield already broken.
        /// EnterStateIdle and EnterStateAttackReady clear it.
        /// </summary>
        private bool _bReadyTimeLocked;

        private IEnumerator _raidRoutine;
        /// <summary>
        /// Per-frame handler for the current state. Sleep in single play, Stunned, Victory and None
        /// leave it null, so nothing advances on its own in those states.
        /// </summary>
        private OnWhateverDelegate OnUpdate;

        public bool IsSleeping { get { return _state == State.Sleep; } }
        public bool IsAppear { get { return _state == State.Appear; } }
        public Vector3[] PlayerPositions { get { return _playerPositions; } }
        public Quaternion InitialRotation { get { return _rotation.Origin; } }
        public Transform CameraDummyPivot { get { return _cameraDummyPivot; } }
        /// <summary>
        /// Attack value of the attack currently selected. CalculateDamageToSkillPoint reads it
        /// through CharActivities.Boss to scale the boss's hits.
        /// </summary>
        public float AttackPower { get { return _currentAttack.Definition.Attack; } }
        public TRBoss Definition { get { return _definition; } }
        public override AttributeType Attribute { get { return (AttributeType)_definition.Attribute; } }

        /// <summary>
        /// Hides the model, preloads 12 shield-effect particles and records the spawn rotation. A
        /// failed particle load quits the application.
        /// </summary>
        protected void Awake()
        {
            base.Awake();

            SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
            List<Renderer> renderers = new List<Renderer>();
            if (null == renderers)
            {
                AppHelper.Quit("Failed: renderers = new List<Renderer>()");
                return;
            }

            foreach (SkinnedMeshRenderer smr in skinnedMeshRenderers)
            {
                smr.enabled = false;
                renderers.Add(smr);
            }

            foreach (MeshRenderer mr in meshRenderers)
            {
                mr.enabled = false;
                renderers.Add(mr);
            }

            _renderers = renderers.ToArray();
            renderers.Clear();
            renderers = null;

            if (!string.IsNullOrEmpty(_shieldEffect) && null != ParticlePool.Instance && !ParticlePool.Instance.Load(ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect, _shieldEffect, 12))
            {
                AppHelper.Quit();
                return;
            }

            // Starting every slot at the current time lets the first hit from each party slot
            // spawn an effect at once.
            _newShieldSpwanTimes = new float[3];
            if (null == _newShieldSpwanTimes)
            {
                AppHelper.Quit("Failed: _newShieldSpwanTimes = new float[3]");
                return;
            }

            for (int i = 0; i < _newShieldSpwanTimes.Length; ++i)
            {
                _newShieldSpwanTimes[i] = Time.time;
            }

            // Takes the spawn rotation as the base yaw that RotationInfo adds target angles to.
            _rotation.Initialize(_transform);
        }
        /// <summary>
        /// Runs the state handler, hides an empty shield gauge, then eases the boss toward the yaw
        /// of its target slot at rate 5.
        /// </summary>
        protected void Update()
        {
            base.Update();

            if (null != OnUpdate)
            {
                OnUpdate();
            }

            if (null != UIBattle.Instance)
            {
                // Hides the gauge only when the shield is zero and the gauge's own ratio has also
                // reached zero, so the bar can finish draining before it disappears.
                if (0f == _shield.Current && UIBattle.Instance.BossShieldGauge.gameObject.activeSelf && 0f == UIBattle.Instance.BossShieldGauge.Ratio)
                {
                    UIBattle.Instance.BossShieldGauge.gameObject.SetActive(false);
                }
            }

            _rotation.OnUpdate(this, 5f);
        }
        protected void OnDestroy()
        {
            base.OnDestroy();

            _renderers = null;
            _attackDefinitions = null;
            _attackPairs = null;
            _allAttackIndices = null;
            _newShieldSpwanTimes = null;
        }

        public override float GetStatusChangerResistance(StatusChangerType type)
        {
            float resist = base.GetStatusChangerResistance(type);
            return resist;
        }
        public override float CalculateStatusDuration(float baseDuration, bool isPassive, StatusChangerType changerType) 
        { 
            return baseDuration; 
        }
        public override float CalculateStatusChangerActivationRatio(float baseActivationRatio, bool isPassive, StatusChangerType changerType) 
        { 
            return baseActivationRatio; 
        }
        /// <summary>
        /// Shows every status change on the target UI. A stun also feeds ChangeToStun, which either
        /// lengthens the current wait or switches to Stunned.
        /// </summary>
        public override void OnStatusChanged(StatusChangerType type, float change, float leftTime, bool isPersistent, bool isResist)
        {
            UIBattle.Instance.AddStatusChangerToTarget(type, leftTime, isPersistent);

            if (StatusChangerType.Stun == type)
            {
                ChangeToStun(leftTime);
            }
        }
        /// <summary>
        /// Leaves Stunned for Idle when a stun ends. When the stun only lengthened an Idle or
        /// Groggy wait, the state stays as it is.
        /// </summary>
        public override void OnStatusChangeCompleted(StatusChangerType type, bool bReuse)
        {
            UIBattle.Instance.RemoveStatusChangerToTarget(type);

            if (StatusChangerType.Stun == type && State.Stunned == _state)
            {
                ChangeState(State.Idle);
            }
        }
        /// <summary>
        /// Builds the attack tables, player slots and face sprite from the boss record. It returns
        /// false at the first missing piece, and Create then discards the boss.
        /// </summary>
        public override bool Initialize(TRCharFoundation record, bool doesSkillResourcLoad = true)
        {
            if (false == base.Initialize(record, doesSkillResourcLoad))
            {
                return false;
            }

            _definition = record as TRBoss;

            SkillInfo[] skillInfos = CreateSkillInfo(this, "attack");
            if (null == skillInfos)
            {
                return false;
            }

            // One AttackPair per skill returned for "attack". Pair i resolves the skills
            // "attack(i+1)" and "attack(i+1)_ready".
            _attackPairs = new AttackPair[skillInfos.Length];
            if (null == _attackPairs)
            {
                return false;
            }

            for (int i = 0; i < _attackPairs.Length; ++i)
            {
                _attackPairs[i].Set(this, i);
            }

            // The reference range is inclusive at both ends. For example, start 10 and end 14 give
            // 5 attack definitions, and a missing table row fails the whole initialization.
            int attackCount = _definition.AttackRefEnd - _definition.AttackRefStart + 1;
            _attackDefinitions = new AttackInfo[attackCount];
            if (null == _attackDefinitions)
            {
                return false;
            }

            for (int i = 0; i < _attackDefinitions.Length; ++i)
            {
                if (false == _attackDefinitions[i].Set(_definition.AttackRefStart + i))
                {
                    return false;
                }
            }

            // Flags each attack as hitting all players when its AttackIndex appears in
            // RangeAttackIndices, and as single-target otherwise. If RangeAttackIndices is empty,
            // the inner loop never runs, no index is collected, and Initialize fails just below.
            List<int> attackIndexList = new List<int>();
            for (int i = 0; i < _attackDefinitions.Length; ++i)
            {
                for (int j = 0; j < _definition.RangeAttackIndices.Length; ++j)
                {
                    if (_attackDefinitions[i].Definition.AttackIndex == _definition.RangeAttackIndices[j])
                    {
                        _attackDefinitions[i].IsAttackAll = true;
                        attackIndexList.Add(i);
                        break;
                    }
                    else if (j == _definition.RangeAttackIndices.Length - 1)
                    {
                        _attackDefinitions[i].IsAttackAll = false;
                        attackIndexList.Add(i);
                        break;
                    }
                }
            }

            _allAttackIndices = attackIndexList.ToArray();
            attackIndexList.Clear();
            attackIndexList = null;

            if (_allAttackIndices.Length == 0)
            {
                return false;
            }

            // Three slots, matching the three default angles. Activate fills them from
            // GetPlayerPosition.
            _playerPositions = new Vector3[3];
            if (null == _playerPositions)
            {
                return false;
            }

            _roundFace = AssetBundleLoader.Instance.LoadSprite(_definition.Path);
            if (null == _roundFace)
            {
                return false;
            }

            SetCharType(CharType.Boss);

            return true;
        }
        /// <summary>
        /// In single play, or on the multiuser leader, it computes damage, lowers hitpoints and the
        /// shield, and may move to Dead or Groggy. Every client shows the shield-hit effect. The
        /// returned damage stays 0 on non-leader clients, which also record it as 0.
        /// </summary>
        public override int OnAttacked(SkillUser user, SEPAttack attack, bool bCritical)
        {
            Boss self = this;

            _colorChanger.ChangeColorImmediately(attack.Definition.HitColor);
            _colorChanger.ChangeColorRatio(_hitColorRatio, 0.1f, true, 0f, 0.1f);

            int damage = 0;
            int shieldDec = 0;
            if (false == Sharing.IsMultiuser || Player.IsMultiuserLeader)
            {
                // Worked example with base damage 1000, defense 800, a matchup value of 1, an
                // attribute value of 1 and no critical. The defense factor is 800/(800+80), about
                // 0.909, so d is 909. Outside Groggy the hitpoint damage is halved to 454, and
                // during Groggy it is the full 909. Both d and damage are raised to at least 1.
                float baseDamage = ApplyError(user.GetStatus(StatusType.Attack) * attack.Definition.AttackWeight);
                TRPlayer trPlayer = (user as Player).Definition;
                TRBoss trBoss = self.Definition;
                baseDamage *= Sharing.AgainstValues[trPlayer.AgainstIndex][trBoss.Size];

                baseDamage *= GetAttributeValue(user, this);
                baseDamage = bCritical ? baseDamage * 1.3f : baseDamage;
                float defense = GetStatus(StatusType.Defense);
                int d = (int)((800f / (800f + defense / 10f)) * baseDamage);
                d = 0 >= d ? 1 : d;
                damage = (int)(State.Groggy == _state ? d * 1.0f : d * 0.5f);
                damage = 0 >= damage ? 1 : damage;
                ApplyDamageToHitPoint(damage);
                if (null != _onDamageEvent) { _onDamageEvent(); }

                float hpRatio = GetPureStatus(StatusType.Hitpoint) / _maxHitpoint;
                UIBattle.Instance.SetTargetHPGaugeRatio(hpRatio, false);

                if (0f == GetPureStatus(StatusType.Hitpoint))
                {
                    UIBattle.Instance.BossShieldGauge.gameObject.SetActive(false);
                    ChangeState(State.Dead);
                }

                // While the boss readies an attack, the shield takes the unhalved value d.
                // Breaking it to zero knocks the boss into Groggy.
                if (State.AttackReady == _state)
                {
                    shieldDec = d;
                    _shield.OnDamage(shieldDec);
                    if (0f == _shield.Current)
                    {
                        ChangeState(State.Groggy);
                    }
                }

                // The groggy_damage flinch animation plays only when no skill is running, so it
                // never cuts into an active skill animation.
                bool bSkipGroggyDamage = IsSkillPlaying;
                if (State.Groggy == _state && false == bSkipGroggyDamage)
                {
                    _animator.Stop("groggy_damage");
                    _animator.Play("groggy_damage", 0.05f);
                }
            }

            if (State.Groggy != _state && State.Dead != _state)
            {
                if (false == string.IsNullOrEmpty(_shieldEffect))
                {
                    // The cast to Player assumes every attacker is a Player, and the effect is
                    // rate-limited per original party slot.
                    int partyIndex = (user as Player).OriginalPartyIndex;
                    if (Time.time >= _newShieldSpwanTimes[partyIndex])
                    {
                        ParticleHelper effect = ParticlePool.Instance.Get(_shieldEffect);
                        if (null != effect)
                        {
                            Quaternion rot = Quaternion.LookRotation(user.Transform.position - _transform.position, Vector3.up);
                            // Places the effect on the line toward the attacker, 0.2 beyond the
                            // hit radius and 1.2 up. One random value from -0.2 to 0.2 is added
                            // equally to all three axes.
                            effect.Emit(_transform.position + rot * (Vector3.forward * (_hitPosition[0] + 0.2f)) + Vector3.up * 1.2f + Vector3.one * Random.Range(-0.2f, 0.2f), rot);
                            _newShieldSpwanTimes[partyIndex] = Time.time + 0.5f;
                        }
                    }
                }
            }

            if (false == Sharing.IsMultiuser || Player.IsMultiuserLeader)
            {
                // The damage number appears at the hit radius toward the attacker, at the height
                // given by _hitPosition[1], and is raised one unit when shown.
                Vector3 damagePos = (user.Transform.position - _transform.position).normalized * _hitPosition[0];
                damagePos += _transform.position;
                damagePos.y = _hitPosition[1];
                Damage damageUI = DamagePool.Instance.Get("Damage");
                if (null != damageUI)
                {
                    damageUI.Show(damage, bCritical, damagePos + Vector3.up, CharType.Boss);
                }

                // Multiuser sends the new hitpoints and shield to peers. A raid battle in single
                // play routes the same values through CharActivities.Boss.OnBossDamage.
                if (Sharing.IsMultiuser)
                {
                    SocketP2PProtocol.SendBossDamage(bCritical, (int)GetPureStatus(StatusType.Hitpoint), (int)_shield.Current, damage, shieldDec, damagePos);
                }
                else if (Sharing.IsRaidBattle)
                {
                    CharActivities.Boss.OnBossDamage(bCritical, (int)GetPureStatus(StatusType.Hitpoint), (int)_shield.Current, damage, shieldDec, damagePos);
                }
            }

            RecordAttack(user.GetThisIndex(), damage, 0f == GetPureStatus(StatusType.Hitpoint));

            return damage;
        }
        /// <summary>
        /// Scales the boss's outgoing attack by the selected attack's Attack value, and in raids by
        /// the current raid multiplier.
        /// </summary>
        public override float CalculateDamageToSkillPoint(float currentAttack, SEPAttack attack)
        {
            currentAttack *= CharActivities.Boss.AttackPower;
            if (Sharing.IsRaidBattle)
            {
                currentAttack *= Sharing.RaidCrazyInfo.MulValue;
            }
            return currentAttack;
        }
        protected override void OnHit(int damage, bool bCritical, bool bDotDamage, int userIndex)
        {

        }
        /// <summary>
        /// Adds the attacker's size-type option on top of the incoming value. For example, 100 with
        /// an option of 0.2 gives 120, and an option of zero or below leaves it unchanged.
        /// </summary>
        public override float CalculateAttackPointToSizeType(float currentAttack, SkillUser user, SEPAttack attack, bool isCritical)
        {
            float total = currentAttack;
            {
                Player player = user as Player;
                if (null != player)
                {
                    float optionValue = player.Self.GetItemOptionValueForSize((SizeType)Definition.SizeType);
                    if (0 < optionValue)
                    {
                        currentAttack += total * optionValue;
                    }
                }
            }

            return currentAttack;
        }
        /// <summary>
        /// Same rule as the size bonus, using the attacker's option for this boss's enemy type.
        /// </summary>
        public override float CalculateAttackPointToCharType(float currentAttack, SkillUser user, SEPAttack attack, bool isCritical)
        {
            float total = currentAttack;
            {
                Player player = user as Player;
                if (null != player)
                {
                    float optionValue = player.Self.GetItemOptionValueForType((EnemyType)Definition.EnemyType);
                    if (0 < optionValue)
                    {
                        currentAttack += total * optionValue;
                    }
                }
            }

            return currentAttack;
        }
        public override void ShowDamageUI(int damage, bool isCritical)
        {
            ShowDamageUI(damage, isCritical, CharType.Enemy);
        }
        /// <summary>
        /// Turns the boss and its camera toward the luring player. If the current attack hits
        /// everyone, it skips ahead to the next single-target attack so the lure has an effect.
        /// </summary>
        public override void OnLureAggro(SkillUser user, SEPLureAggro lureAggro)
        {
            base.OnLureAggro(user, lureAggro);

            Player player = user as Player;

            {
                SetTarget(player.OriginalPartyIndex);
                SetCamera(player.OriginalPartyIndex, 1);

                // The scan stops only on an attack without IsAttackAll, so the table needs at
                // least one single-target attack.
                if (_currentAttack.IsAttackAll)
                {
                    float oldIdleDelay = _currentAttack.Definition.IdleDelay;
                    while (true)
                    {
                        _attackIndex++;
                        _attackIndex = _attackIndex >= _attackDefinitions.Length ? 0 : _attackIndex;
                        _currentAttack = _attackDefinitions[_attackIndex];
                        if (!_currentAttack.IsAttackAll)
                        {
                            break;
                        }
                    }

                    // When the switch happens while an attack is being readied, the ready phase
                    // restarts with the locked timer. The deadline then moves by the difference
                    // between the new and old IdleDelay; for example, 3 replacing 2 adds one
                    // second.
                    if (State.ChangeToAttackReady == _state || State.AttackReady == _state)
                    {
                        if (State.ChangeToAttackReady == _state)
                        {
                            StopSkill();
                        }

                        _bReadyTimeLocked = true;
                        ChangeState(State.ChangeToAttackReady);
                        _waitDestTime += _currentAttack.Definition.IdleDelay - oldIdleDelay;
                    }
                    else
                    {
                        _bReadyTimeLocked = false;
                    }
                }
            }
        }
        /// <summary>
        /// Case 0 reveals the model and points the camera at the appear transforms. Case 1 starts
        /// the fade-out, which OnUpdateAppear waits for before switching to the battle camera.
        /// </summary>
        public override void OnScriptDefinedEvent(SEPScriptDefined scriptDefined)
        {
            switch (scriptDefined.Definition.Case)
            {
                case 0:
                    ShowBoss();
                    OffsetFollowCamera.Instance.SetLookAtMode(_appearCameraTransforms[0], _appearCameraTransforms[1]);
                    break;

                case 1:
                    if (null != UIFadeInOut.Instance)
                    {
                        UIFadeInOut.Instance.FadeOut(0.25f);
                    }
                    break;
            }
        }
        /// <summary>
        /// When a player dies, the boss wins once all players are dead. If the dead player was its
        /// target, it drops aggro and picks a new direction while any players remain.
        /// </summary>
        public override void OnOtherSideDead(SkillUser dead)
        {
            if (State.Victory != _state)
            {
                if (BattleManager.Instance.IsAllPlayerDead())
                {
                    ChangeState(State.Victory);
                }

                if (_target == dead)
                {
                    RemoveStatusChanger(StatusChangerType.Aggro);
                    if (0 < CharActivities.Players.Count)
                    {
                        SetAttackDir();
                    }
                }
            }
        }
        public override void RecordAttack(int charIndex, int damage, bool isFinishAttack)
        {
            BattleStatistics.Instance.AddAttackRecord(charIndex, damage, isFinishAttack);
        }
        public override void RecordHeal(int charIndex, int healValue)
        {

        }
        public override void RecordAttacked(int damage)
        {

        }

        /// <summary>
        /// The skill stops only on a real change of state. The enter method runs before _state is
        /// updated, so during it _state still holds the previous state, and SetAttackDir and others
        /// depend on that.
        /// </summary>
        private void ChangeState(State state)
        {
            if (_state != state)
            {
                StopSkill();
            }

            switch (state)
            {
                case State.None: EnterStateNone(); break;
                case State.Sleep: EnterStateSleep(); break;
                case State.Appear: EnterStateAppear(); break;
                case State.Idle: EnterStateIdle(); break;
                case State.ChangeToAttackReady: EnterStateChangeToAttackReady(); break;
                case State.AttackReady: EnterStateAttackReady(); break;
                case State.Attack: EnterStateAttack(); break;
                case State.Groggy: EnterStateGroggy(); break;
                case State.FinishGroggy: EnterStateFinishGroggy(); break;
                case State.Dead: EnterStateDead(); break;
                case State.Victory: EnterStateVictory(); break;
                case State.Stunned: EnterStateStunned(); break;
            }

            _state = state;
        }
        /// <summary>
        /// Idle and Groggy absorb a stun by pushing their deadline later by its duration. Every
        /// other state hides the shield gauge and enters Stunned, which cancels any attack being
        /// readied.
        /// </summary>
        private void ChangeToStun(float duration)
        {
            switch (_state)
            {
                case State.Idle:
                case State.Groggy:
                    _waitDestTime += duration;
                    break;

                default:
                    UIBattle.Instance.BossShieldGauge.gameObject.SetActive(false);
                    ChangeState(State.Stunned);
                    break;
            }
        }
        /// <summary>
        /// Rotates the boss's forward by the slot's yaw and scales it by the radius. With the
        /// defaults, this gives three points 6 units ahead at 0, -30 and 30 degrees.
        /// </summary>
        private Vector3 GetPlayerPosition(int index)
        {
            Quaternion rot = Quaternion.Euler(0f, _playerPosAngles[index], 0f);
            return _transform.position + rot * _transform.forward * _playerPosRadius;
        }
        private void CheckAllPlayersArrived()
        {
            if (true == BattleManager.Instance.DidAllPlayerArrive())
            {
                ChangeState(State.Appear);
            }
        }
        /// <summary>
        /// Dir stores the target party slot, and RotationInfo turns the boss toward it. Index -1
        /// means choose automatically: camera info 0 for an attack on everyone and 1 for a single
        /// target.
        /// </summary>
        private void SetCamera(int dir, int index)
        {
            _rotation.Dir = dir;
            index = -1 == index ? (_currentAttack.IsAttackAll ? 0 : 1) : index;
            OffsetFollowCamera.Instance.ChangeCameraInfo(OFCameraType.BossView, index, false);

            if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
            {
                SocketP2PProtocol.SendBossTargetChanged(dir, index);
            }
        }
        /// <summary>
        /// Falls back to player 0 when the requested player is dead.
        /// </summary>
        private void SetTarget(int playerIndex)
        {
            _target = null;
            if (PlayerState.Dead != BattleManager.Instance.GetPlayer(playerIndex).CurrentState)
            {
                _target = BattleManager.Instance.GetPlayer(playerIndex);
            }
            else
            {
                _target = BattleManager.Instance.GetPlayer(0);
            }
        }
        /// <summary>
        /// Chooses the target and camera for the current attack. It returns false only when the
        /// target change forced the ready phase to restart, which tells
        /// EnterStateChangeToAttackReady not to play its own ready skill. Non-leader clients, and a
        /// boss under aggro with a single-target attack, return true with nothing changed.
        /// </summary>
        private bool SetAttackDir()
        {
            if (Sharing.IsMultiuser && false == Player.IsMultiuserLeader)
            {
                return true;
            }

            if (_currentAttack.IsAttackAll)
            {
                SetTarget(0);
                SetCamera(0, 0);
            }
            else
            {
                if (IsStatusChanged(StatusChangerType.Aggro))
                {
                    return true;
                }

                // The target is a player drawn at random from the active player list.
                int index = Random.Range(0, CharActivities.Players.Count);
                int startIndex = index;
                while (true)
                {
                    ++index;
                    index = index >= CharActivities.Players.Count ? 0 : index;
                    if (index == startIndex)
                    {
                        break;
                    }
                }

                Player player = CharActivities.Players[index] as Player;

                SetTarget(player.OriginalPartyIndex);
                SetCamera(player.OriginalPartyIndex, -1);

                int deadAttackIndex = _currentAttack.Definition.AttackIndex;

                float oldIdleDelay = _currentAttack.Definition.IdleDelay;
                // The attack becomes the definition at the target's party index, so each slot has
                // its own attack, and _attackDefinitions must have an entry for every party index.
                _attackIndex = player.OriginalPartyIndex;
                _currentAttack = _attackDefinitions[player.OriginalPartyIndex];


                if (deadAttackIndex != _currentAttack.Definition.AttackIndex)
                {
                    if (State.ChangeToAttackReady == _state || State.AttackReady == _state)
                    {
                        if (State.ChangeToAttackReady == _state)
                        {
                            StopSkill();
                        }
                        else
                        {
                            _bReadyTimeLocked = true;
                            _waitDestTime += _currentAttack.Definition.IdleDelay - oldIdleDelay;
                        }

                        ChangeState(State.ChangeToAttackReady);
                        return false;
                    }
                    else
                    {
                        _bReadyTimeLocked = false;
                    }
                }

                // A retarget during a locked ready phase keeps the shield already broken. For
                // example, a new shield of 1000 with 500 already broken leaves 500. If more was
                // broken than the new shield holds, the shield restarts at half. SetMax scales
                // only the maximum by the raid multiplier, not this remaining value.
                if (_bReadyTimeLocked)
                {
                    float shield = _definition.Shield * _currentAttack.Definition.Shield;

                    float remain = shield - _shield.Difference;
                    remain = 0 > remain ? shield * 0.5f : remain;

                    SetShield(remain, shield);
                }

                if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
                {
                    SocketP2PProtocol.SendBossShield(_shield.Current, _shield.Max);
                }
            }

            return true;
        }

        /// <summary>
        /// Sets level stats, hitpoints and the player slots, then puts the boss to sleep and
        /// registers it as CharActivities.Boss. A raid battle replaces remainHitPoint with the
        /// stored raid hitpoints.
        /// </summary>
        public void Activate(Vector3 position, int level, int maxHitPoint, int remainHitPoint)
        {
            _level = level;
            {
                // Fills the first five status slots, in StatusType order, from the record's stats
                // for this level.
                for (int i = 0; i < 5; ++i)
                {
                    int zero = 0;
                    _status[i] = _definition.GetLevelStatus((StatusType)i, zero, level);
                }
            }

            _maxHitpoint = maxHitPoint;
            SetHitpoint(remainHitPoint);
            if (Sharing.IsRaidBattle)
            {
                SetHitpoint(Sharing.RaidInformation.bossRemainHp);
            }

            _transform.position = position;

            // Slots are flattened to the ground plane. The camera pivot sits half a unit above
            // slot 0 and copies the boss's rotation.
            for (int i = 0; i < _playerPositions.Length; ++i)
            {
                _playerPositions[i] = GetPlayerPosition(i);
                _playerPositions[i].y = 0f;
            }

            _cameraDummyPivot.position = _playerPositions[0] + Vector3.up * 0.5f;
            Vector3 angles = _transform.eulerAngles;
            _cameraDummyPivot.eulerAngles = angles;

            ChangeState(State.Sleep);

            OffsetFollowCamera.Instance.RotationChangeDumping = 3f;

            CharActivities.Boss = this;
        }

        private void EnterStateNone()
        {
            OnUpdate = null;
        }

        /// <summary>
        /// Single play has no Sleep handler, so each arrival triggers the check for all players.
        /// </summary>
        public void OnPlayerArrived()
        {
            if (State.Sleep == _state)
            {
                CheckAllPlayersArrived();
            }
        }
        /// <summary>
        /// Only an avoid by the player the boss is facing makes it choose a new direction.
        /// </summary>
        public void OnAvoid(Player player)
        {
            if (player.OriginalPartyIndex == _rotation.Dir)
            {
                SetAttackDir();
            }
        }

        public void ShowBoss()
        {
            for (int i = 0; i < _renderers.Length; ++i)
            {
                _renderers[i].enabled = true;
            }
        }
        public void SetShield(float shield, float maxShield)
        {
            _shield.Set(shield, maxShield);
        }
        /// <summary>
        /// These public methods apply a target, state or value chosen elsewhere. Unlike the
        /// OnUpdate handlers, they do not wait for timers or for skills to finish.
        /// </summary>
        public void OnBossTargetChanged(int currentAttackDir, int cameraInfoIndex)
        {
            SetTarget(currentAttackDir);
            SetCamera(currentAttackDir, cameraInfoIndex);
        }
        public void OnBossIdle()
        {
            ChangeState(State.Idle);
        }
        /// <summary>
        /// The index selects the attack to ready directly. Because ChangeToAttackReady advances
        /// _attackIndex afterwards, the local cycle follows the one that was received.
        /// </summary>
        public void OnBossPrepareAttack(int attackIndex)
        {
            _attackIndex = attackIndex;
            _currentAttack = _attackDefinitions[attackIndex];
            ChangeState(State.ChangeToAttackReady);
        }
        public void OnBossAttackReady()
        {
            ChangeState(State.AttackReady);
        }
        public void OnBossUseSkill()
        {
            ChangeState(State.Attack);
        }
        public void OnBossGroggy(bool bGroggy)
        {
            ChangeState(bGroggy ? State.Groggy : State.FinishGroggy);
        }
        /// <summary>
        /// Applies the hitpoint and shield values given here instead of computing them. It uses the
        /// same flinch and damage-number display as OnAttacked.
        /// </summary>
        public void OnBossDamage(bool bCritical, int hp, int shield, int hpDec, int shieldDec, Vector3 damagePos)
        {
            SetHitpoint(hp);
            UIBattle.Instance.SetTargetHPGaugeRatio(GetPureStatus(StatusType.Hitpoint) / _maxHitpoint, true);
            _shield.Current = shield;

            if (State.Groggy == _state && false == IsSkillPlaying)
            {
                _animator.Stop("groggy_damage");
                _animator.Play("groggy_damage", 0.05f);
            }

            Damage damageInfo = DamagePool.Instance.Get("Damage");
            if (null != damageInfo)
            {
                damageInfo.Show(hpDec, bCritical, damagePos + Vector3.up, CharType.Boss);
            }
        }
        public void OnBossDead()
        {
            SetHitpoint(0f);
            UIBattle.Instance.SetTargetHPGaugeRatio(0f, false);
            UIBattle.Instance.BossShieldGauge.gameObject.SetActive(false);
            ChangeState(State.Dead);
        }

        #region State
        /// <summary>
        /// Only multiuser polls arrival every frame. Single play waits for OnPlayerArrived.
        /// </summary>
        private void EnterStateSleep()
        {
            if (Sharing.IsMultiuser)
            {
                OnUpdate = OnUpdateSleep;
            }
        }
        private void OnUpdateSleep()
        {
            CheckAllPlayersArrived();
        }

        private void EnterStateAppear()
        {
            PlaySkill(GetSkillIndex("appear"));

            OnUpdate = OnUpdateAppear;
        }
        /// <summary>
        /// Once the appear skill ends, the fade-out leads to the battle camera and the HP gauge
        /// setup, and then a fade-in. After the fade-in, multiuser reports the appearance once
        /// through the leader flag and waits until every player is ready before the fight starts in
        /// Idle.
        /// </summary>
        private void OnUpdateAppear()
        {
            if (false == IsSkillPlaying)
            {
                if (UIFadeInOut.Instance.IsFadeOut)
                {
                    OffsetFollowCamera.Instance.SetLookAtMode(null, null);
                    OffsetFollowCamera.Instance.IsApplyRotation = true;
                    OffsetFollowCamera.Instance.SmoothTime = 1.5f;
                    OffsetFollowCamera.Instance.ChangePivot(_cameraRotationPivot, _cameraPositionPivot, OFCameraType.BossView, 0, true);

                    UIBattle.Instance.ChangeTargetForTargetHPGauge(this);
                    UIBattle.Instance.TargetHPGauge.Gauge.Maximum = _maxHitpoint;
                    UIBattle.Instance.TargetHPGauge.Gauge.ImmediateRatio = GetPureStatus(StatusType.Hitpoint) / _maxHitpoint;
                    UIFadeInOut.Instance.FadeIn(1f);
                }
                else if (UIFadeInOut.Instance.IsFadeIn)
                {
                    bool bAllPlayerReady = true;
                    if (Sharing.IsMultiuser)
                    {
                        if (!CharActivities.Leader.IsBossAppeared)
                        {
                            CharActivities.Leader.IsBossAppeared = true;
                            SocketP2PProtocol.SendBossAppeared(CharActivities.Leader.Self.NetworkInfo.SessId);
                        }

                        bAllPlayerReady = BattleManager.Instance.IsAllPlayerReadyForBoss();
                    }

                    if (bAllPlayerReady)
                    {
                        BattleManager.Instance.DidAllPlayerConfirmBoss();
                        UIBattle.Instance.ShowBossUI(true, false);
                        UIBattle.Instance.ShowInterface(true, 0, 0);
                        UIBattle.Instance.Pad.Show(false);
                        UIBattle.Instance.ShowTimerAndWaveCounter(true);

                        ChangeState(State.Idle);

                        // The raid escalation coroutine starts only here and is stopped on Dead or
                        // Victory.
                        if (Sharing.IsRaidBattle)
                        {
                            _raidRoutine = DoRaidCrazy();
                            StartCoroutine(_raidRoutine);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Under aggro, attacks that hit everyone are skipped so the next attack stays on the lured
        /// player. The shield maximum and the idle deadline come from the chosen attack.
        /// </summary>
        private void EnterStateIdle()
        {
            _bReadyTimeLocked = false;

            if (IsStatusChanged(StatusChangerType.Aggro))
            {
                while (true)
                {
                    _currentAttack = _attackDefinitions[_attackIndex];
                    if (_currentAttack.IsAttackAll)
                    {
                        _attackIndex++;
                        _attackIndex = _attackIndex >= _attackDefinitions.Length ? 0 : _attackIndex;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                _currentAttack = _attackDefinitions[_attackIndex];
            }
            // Shield maximum is the boss shield times the attack's shield factor; for example, 500
            // times 2 gives 1000, and a raid multiplier of 3 would make it 3000.
            _shield.SetMax(_definition.Shield * _currentAttack.Definition.Shield);

            _waitDestTime = Time.time + ApplyError(_currentAttack.Definition.IdleDelay);

            if (Sharing.IsMultiuser && Player.IsMultiuserLeader)
            {
                SocketP2PProtocol.SendBossIdle();
            }

            OnUpdate = OnUpdateIdle;
        }
        private void OnUpdateIdle()
        {
            if (false == Sharing.IsMultiuser || Player.IsMultiuserLeader)
            {
                if (Time.time >= _waitDestTime)
                {
                    ChangeState(State.ChangeToAttackReady);
                }
            }
        }

        /// <summary>
        /// Ends in None when no player is left. Otherwise it aims, tells peers which attack index
        /// is being readied before advancing it, plays the ready skill and moves _attackIndex to
        /// the next entry in the cycle.
        /// </summary>
        private void EnterStateChangeToAttackReady()
        {
            if (BattleManager.Instance.IsAllPlayerDead())
            {
                ChangeState(State.None);
                return;
            }

            if (SetAttackDir())
            {
                if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
                {
                    SocketP2PProtocol.SendBossPrepareAttack(_attackIndex);
                }
                PlaySkill(_attackPairs[_currentAttack.Definition.AttackIndex].ReadyIndex);

                _attackIndex++;
                _attackIndex = _attackIndex >= _attackDefinitions.Length ? 0 : _attackIndex;

                OnUpdate = OnUpdateChangeToAttackReady;
            }
        }
        private void OnUpdateChangeToAttackReady()
        {
            if (false == Sharing.IsMultiuser || Player.IsMultiuserLeader)
            {
                if (false == IsSkillPlaying)
                {
                    ChangeState(State.AttackReady);
                }
            }
        }

        /// <summary>
        /// Shows the shield gauge and starts the ReadyTime countdown unless a retarget locked an
        /// adjusted deadline. The boss attacks when the countdown ends, unless the shield is broken
        /// first.
        /// </summary>
        private void EnterStateAttackReady()
        {
            UIBattle.Instance.BossShieldGauge.gameObject.SetActive(true);

            if (false == _bReadyTimeLocked)
            {
                _waitDestTime = Time.time + ApplyError(_currentAttack.Definition.ReadyTime);
            }
            _bReadyTimeLocked = false;

            if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
            {
                SocketP2PProtocol.SendBossAttackReady();
            }
            OnUpdate = OnUpdateAttackReady;
        }
        private void OnUpdateAttackReady()
        {
            if (false == Sharing.IsMultiuser || Player.IsMultiuserLeader)
            {
                if (Time.time >= _waitDestTime)
                {
                    ChangeState(State.Attack);
                }
            }
        }

        /// <summary>
        /// Aims at the current Dir, hides the shield gauge and plays the attack skill. The boss
        /// returns to Idle when the skill finishes.
        /// </summary>
        private void EnterStateAttack()
        {
            if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
            {
                SocketP2PProtocol.SendBossUseSkill();
            }

            UIBattle.Instance.BossShieldGauge.gameObject.SetActive(false);
            SetTarget(_rotation.Dir);
            SetCamera(_rotation.Dir, 0);
            PlaySkill(_attackPairs[_currentAttack.Definition.AttackIndex].AttackIndex);
            OnUpdate = OnUpdateAttack;
        }
        private void OnUpdateAttack()
        {
            if (false == Sharing.IsMultiuser || Player.IsMultiuserLeader)
            {
                if (false == IsSkillPlaying)
                {
                    ChangeState(State.Idle);
                }
            }
        }

        /// <summary>
        /// Holds the boss stunned by its broken shield for GroggyTime. Damage taken during this
        /// time is not halved.
        /// </summary>
        private void EnterStateGroggy()
        {
            if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
            {
                SocketP2PProtocol.SendBossGroggy(true);
            }

            SetTarget(_rotation.Dir);
            SetCamera(_rotation.Dir, 0);
            _waitDestTime = Time.time + ApplyError(_definition.GroggyTime);

            PlaySkill(GetSkillIndex("groggy_ready"));

            OnUpdate = OnUpdateGroggy;
        }
        private void OnUpdateGroggy()
        {
            if (false == Sharing.IsMultiuser || Player.IsMultiuserLeader)
            {
                if (Time.time >= _waitDestTime)
                {
                    ChangeState(State.FinishGroggy);
                }
            }
        }

        private void EnterStateFinishGroggy()
        {
            if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
            {
                SocketP2PProtocol.SendBossGroggy(false);
            }

            PlaySkill(GetSkillIndex("groggy_end"));
            OnUpdate = OnUpdateFinishGroggy;
        }
        private void OnUpdateFinishGroggy()
        {
            if (false == Sharing.IsMultiuser || Player.IsMultiuserLeader)
            {
                if (false == IsSkillPlaying)
                {
                    ChangeState(State.Idle);
                }
            }
        }

        /// <summary>
        /// Stops raid escalation, faces and frames the current target, tells every player the boss
        /// died and plays the death skill.
        /// </summary>
        private void EnterStateDead()
        {
            OffsetFollowCamera.Instance.RotationChangeDumping = 1;
            if (null != _raidRoutine)
            {
                StopCoroutine(_raidRoutine);
            }

            if (Sharing.IsMultiuser && Sharing.IsMultiuserMasterToMe)
            {
                SocketP2PProtocol.SendBossDead();
            }

            SetTarget(_rotation.Dir);
            SetCamera(_rotation.Dir, 0);

            for (int i = 0; i < CharActivities.Players.Count; ++i)
            {
                CharActivities.Players[i].OnOtherSideDead(this);
            }

            PlaySkill(GetSkillIndex("dead"));

            OnUpdate = OnUpdateDead;
        }
        /// <summary>
        /// Every client, not just the leader, clears the wave once the death skill and any camera
        /// shake are over.
        /// </summary>
        private void OnUpdateDead()
        {
            if (false == (IsSkillPlaying || OffsetFollowCamera.Instance.IsShake))
            {
                BattleManager.Instance.StartWaveClearedCoroutine();
                BattleManager.Instance.SetClearWaveToEnemy(true);
                ChangeState(State.None);
            }
        }

        /// <summary>
        /// Waits 1.5 seconds, hides the battle UI, plays the roar skill and then reports the
        /// mission as failed.
        /// </summary>
        private void EnterStateVictory()
        {
            if (null != _raidRoutine)
            {
                StopCoroutine(_raidRoutine);
            }

            OnUpdate = null;
            StartCoroutine(Victory());
        }
        private IEnumerator Victory()
        {
            yield return new WaitForSeconds(1.5f);
            {
                UIBattle.Instance.ShowInterface(false, 0, 0);
                UIBattle.Instance.ShowTimerAndWaveCounter(false);
                OffsetFollowCamera.Instance.ChangeCameraInfo(OFCameraType.BossView, 2, false);
                PlaySkill(GetSkillIndex("roar"));
                while ((IsSkillPlaying))
                {
                    yield return null;
                }

                ChangeState(State.None);
                BattleManager.Instance.OnMissionFail();
            }
        }

        /// <summary>
        /// Clearing OnUpdate freezes every timer-driven transition until OnStatusChangeCompleted
        /// returns the boss to Idle.
        /// </summary>
        private void EnterStateStunned()
        {
            _animator.Play("idle", 0.3f, PlayMode.StopAll);

            OnUpdate = null;
        }
        #endregion

        #region static
        /// <summary>
        /// After StartTime, it raises the raid level once and shows the first message. From then
        /// on, it raises the level every LevelupGap for as long as it runs. Each later message id
        /// is offset by the multiplier minus one, capped at 4; a multiplier of 3 gives an offset of
        /// 2.
        /// </summary>
        private IEnumerator DoRaidCrazy()
        {
            {
                float destTime = Time.time + Sharing.RaidCrazyInfo.StartTime;
                while (Time.time < destTime)
                {
                    yield return null;
                }

                Sharing.RaidCrazyInfo.OnLevelup();
                UISystem.Instance.Show(true, Tables.Instance.GetString(31014), false, 3f);
            }

            while (true)
            {
                float destTime = Time.time + Sharing.RaidCrazyInfo.LevelupGap;
                while (Time.time < destTime)
                {
                    yield return null;
                }

                int index = Sharing.RaidCrazyInfo.MulValue - 1;
                index = index > 4 ? 4 : index;
                Sharing.RaidCrazyInfo.OnLevelup();
                UISystem.Instance.Show(true, Tables.Instance.GetString(31014 + index), false, 3f);
            }
        }

        /// <summary>
        /// Looks up the boss record, loads and instantiates its prefab and initializes the Boss
        /// component on it. It returns null if any step fails.
        /// </summary>
        public static Boss Create(int index)
        {
            TRBoss bossInfo = Tables.Instance[TableType.Boss].Get(index) as TRBoss;
            if (null == bossInfo)
            {
                return null;
            }

            GameObject source = AssetBundleLoader.Instance.LoadUnit(bossInfo.Path);
            if (null == source)
            {
                return null;
            }

            GameObject gameObject = Instantiate(source) as GameObject;
            if (null == gameObject)
            {
                return null;
            }

            Boss boss = gameObject.GetComponent<Boss>();
            if (null == boss)
            {
                return null;
            }

            return boss.Initialize(bossInfo) ? boss : null;
        }
        public static Sprite GetSmallFace(int index)
        {
            TRBoss bossInfo = Tables.Instance.GetBoss(index);
            if (null == bossInfo)
            {
                return null;
            }

            return AssetBundleLoader.Instance.LoadSprite(bossInfo.Path);
        }
        /// <summary>
        /// Formats the text as the name in square brackets, then a newline and the description.
        /// </summary>
        public static string GetNameDesc(int index)
        {
            TRBoss bossInfo = Tables.Instance.GetBoss(index);
            if (null == bossInfo)
            {
                return null;
            }

            return "[" + bossInfo.Name + "]" + "\n" + bossInfo.Desc;
        }
        #endregion

        #region test
        private void ShowState()
        {
        }

        /// <summary>
        /// Draws a red wire sphere around the boss with the radius of the playing skill's range.
        /// </summary>
        private void DrawSkillRange()
        {
            if (null != SkillPlaying)
            {
                float radius = SkillPlaying.Definition.Range;
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(Transform.position, radius);
            }
        }
        #endregion

        /// <summary>
        /// Pairs one boss-attack table row with the flag Initialize sets for attacks that hit all
        /// players. Being a struct, it is copied whenever _currentAttack is assigned.
        /// </summary>
        private struct AttackInfo
        {
            private TRBossAttack _definition;
            public bool IsAttackAll;

            public TRBossAttack Definition { get { return _definition; } }

            public bool Set(int index)
            {
                _definition = Tables.Instance.GetBossAttack(index);
                if (null == _definition)
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Skill indices are resolved by name, so pair i needs skills named "attack(i+1)" and
        /// "attack(i+1)_ready".
        /// </summary>
        private struct AttackPair
        {
            private int _attackIndex;
            private int _readyIndex;

            public int AttackIndex { get { return _attackIndex; } }
            public int ReadyIndex { get { return _readyIndex; } }

            public void Set(SkillUser user, int index)
            {
                _attackIndex = user.GetSkillIndex("attack" + (index + 1));
                _readyIndex = user.GetSkillIndex("attack" + (index + 1) + "_ready");
            }
        }
        /// <summary>
        /// Origin and _initialY are taken once from the spawn rotation. Dir selects the yaw offset
        /// in _playerPosAngles that the boss turns toward.
        /// </summary>
        private struct RotationInfo
        {
            public Quaternion Origin;
            public int Dir;

            private float _initialY;
            private Vector3 _currentAngles;

            public void Initialize(Transform transform)
            {
                Origin = transform.rotation;
                _currentAngles = transform.eulerAngles;
                _initialY = _currentAngles.y;
            }

            /// <summary>
            /// Eases the yaw a fraction of the way each frame instead of snapping. At 60 fps with a
            /// rate of 5, each frame covers about 8 percent of the remaining angle.
            /// </summary>
            public void OnUpdate(Boss self, float dumping)
            {
                float to = _initialY + self._playerPosAngles[Dir];
                _currentAngles.y = Mathf.Lerp(_currentAngles.y, to, Time.deltaTime * dumping);
                self._transform.eulerAngles = _currentAngles;
            }
        }
        /// <summary>
        /// Holds the shield value and keeps the boss shield gauge in step with it. Current and
        /// OnDamage animate the ratio, while Set jumps to it immediately.
        /// </summary>
        private struct ShieldInfo
        {
            private float _current;
            private float _max;

            public float Current
            {
                get
                {
                    return _current;
                }
                set
                {
                    _current = value;
                    UIBattle.Instance.BossShieldGauge.Ratio = _current / _max;
                }
            }
            public float Max { get { return _max; } }
            /// <summary>
            /// Amount of shield already broken, which SetAttackDir carries over when the attack
            /// changes.
            /// </summary>
            public float Difference { get { return _max - _current; } }

            /// <summary>
            /// In raids the maximum is multiplied by the raid multiplier, and the shield starts
            /// full.
            /// </summary>
            public void SetMax(float max)
            {
                int multiply = Sharing.IsRaidBattle ? Sharing.RaidCrazyInfo.MulValue : 1;
                _current = _max = max * multiply;
                UIBattle.Instance.BossShieldGauge.Maximum = (int)_max;
            }
            /// <summary>
            /// After SetMax fills the shield, the current value is overwritten with the unscaled
            /// value passed in.
            /// </summary>
            public void Set(float current, float max)
            {
                SetMax(max);
                _current = current;
                UIBattle.Instance.BossShieldGauge.ImmediateRatio = _current / _max;
            }
            /// <summary>
            /// Damage beyond the remaining shield is dropped. The value stops at zero, which is the
            /// check OnAttacked uses to trigger Groggy.
            /// </summary>
            public void OnDamage(float damage)
            {
                _current -= damage;
                _current = _current < 0f ? 0f : _current;
                UIBattle.Instance.BossShieldGauge.Ratio = _current / _max;
            }
        }
    }
}
