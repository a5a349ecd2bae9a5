/*
 * Data types for status effects. StatusChangerResistInfo holds a resistance record, and only its
 * resistance value can be read back; the two EventArgs classes carry a completed flag and a
 * weight. StatusChanger is one effect on a unit. Set fills it and falls back to a per-type
 * particle name from a static table that RegisterStatusParticleNames must fill beforehand. Update
 * is called with each frame's time to count down and deal dot damage, GetStatusChange feeds its
 * amount into a status, and Finish returns its particle.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
    public class StatusChangerResistInfo
    {
        StatusChangerType _type;
        Infliction _infliction;
        ResistType _resistType;
        
        float _resistance;
        
        #region init / close / clear
        public StatusChangerResistInfo()
        {
            // StatusChangerType.Length stands for no type until SetInfo is called.
            _type = StatusChangerType.Length;
            _infliction = Infliction.None;
            _resistType = ResistType.None;
            _resistance = 0f;
        }

        /// <summary>
        /// Overwrites all four values; only the resistance can be read afterwards, through
        /// GetResistance.
        /// </summary>
        public void SetInfo(StatusChangerType type, Infliction infliction, ResistType resistType, float resistance)
        {
            _type = type;
            _infliction = infliction;
            _resistType = resistType;
            _resistance = resistance;
        }

        #endregion

        #region functions

        public float GetResistance() { return _resistance; }
        #endregion
    }


    public class StatusChangerSlowAddedEventArgs : EventArgs
    {
        public bool isCompleted;
        public float weight;
        /// <summary>
        /// weight defaults to 0 when only the completed flag is given.
        /// </summary>
        public StatusChangerSlowAddedEventArgs(bool isCompleted, float weight = 0f) : base()
        {
            this.isCompleted = isCompleted;
            this.weight = weight;
            }
        }

    public class DamageSlowAddedEventArgs : EventArgs
    {
        public bool isCompleted;
        public float weight;
        public DamageSlowAddedEventArgs(bool isCompleted, float weight = 0f) : base()
        {
            this.isCompleted = isCompleted;
            this.weight = weight;
        }
    }

    /// <summary>
    /// One status effect on a SkillUser: its type and change (an amount added to or taken from a
    /// status, or dealt as damage every interval for a dot), how long it has left and its particle.
    /// </summary>
    public class StatusChanger
    {
        // The particle shown for a type when the skill names none (RegisterStatusParticleNames).
        private static string[] _particleNames = new string[(int)StatusChangerType.Length];

        /// <summary>
        /// Length marks a changer that has not been Set yet.
        /// </summary>
        StatusChangerType _type = StatusChangerType.Length;
        float _change;
        float _leftTime;
        bool _bDotDamage;
        float _dotInterval;
        float _dotLeftTime;
        bool _isPersistent;
        bool _isReusable;
        ParticleHelper _particle;

        public StatusChangerType Type { get { return _type; } }
        public float LeftTime { get { return _leftTime; } }
        public bool IsPersistent { get { return _isPersistent; } }
        public bool IsReusable { get { return _isReusable; } }

        public static void RegisterStatusParticleNames()
        {
            // Types not listed here keep a null entry, so Set finds no default particle for them
            // and emits none unless the skill names one.
            _particleNames[(int)StatusChangerType.Poison] = "Eff_stat_poison";
            _particleNames[(int)StatusChangerType.PoisonAffliction] = "Eff_stat_poison";
            _particleNames[(int)StatusChangerType.DeadlyPoisonAffliction] = "Eff_stat_poison";
            _particleNames[(int)StatusChangerType.Bleeding] = "Eff_stat_bleeding";
            _particleNames[(int)StatusChangerType.BleedAffliction] = "Eff_stat_bleeding";
            _particleNames[(int)StatusChangerType.BurnAffliction] = "Eff_stat_burn";
            _particleNames[(int)StatusChangerType.Stun] = "Eff_stat_stun";
            _particleNames[(int)StatusChangerType.StunAffliction] = "Eff_stat_stun";
            _particleNames[(int)StatusChangerType.Slow] = "ef_slow";
            _particleNames[(int)StatusChangerType.SlowAffliction] = "ef_slow";
            _particleNames[(int)StatusChangerType.SilenceAffliction] = "Eff_stat_silence";
            _particleNames[(int)StatusChangerType.RestrainAffliction] = "Eff_stat_restrict";
            _particleNames[(int)StatusChangerType.AbsoluteDefence] = "Eff_stat_unbeat";
        }

        /// <summary>
        /// Buffs and immunities help whom they are put on; everything else harms.
        /// </summary>
        public static bool IsPositiveStatusEffect(StatusChangerType type)
        {
            return SEPChangeStatus.CheckBuffChangeState(type);
        }

        public void Set(StatusChangerType type, float change, float duration, bool bDotDamage, float dotInterval, string particleName,
                        ChangeStatusParticleOffset offset, SkillUser owner, bool isReusable, Infliction infliction, Infliction immunity,
                        SkillUser attacker, int userIndex)
        {
            _type = type;
            _change = change;
            _leftTime = duration;
            _bDotDamage = bDotDamage;
            _dotInterval = dotInterval;
            _dotLeftTime = dotInterval;
            _isReusable = isReusable;
            _isPersistent = false;
            if (string.IsNullOrEmpty(particleName))
            {
                // If RegisterStatusParticleNames has not run yet, the table yields null, which
                // likewise means no particle.
                particleName = _particleNames[(int)type];
            }
            // A changer that already holds a particle keeps it when Set again, so reuse does not
            // spawn a second one.
            if (_particle == null && !string.IsNullOrEmpty(particleName) && ParticlePool.Instance != null)
            {
                _particle = ParticlePool.Instance.Get(particleName);
                if (_particle != null)
                {
                    // Top places the particle at twice HitPositionHeight above the owner's
                    // position, Middle at HitPositionHeight, and anything else at the feet; with a
                    // HitPositionHeight of 1.2, Top gives 2.4 and Middle gives 1.2.
                    float height = (offset == ChangeStatusParticleOffset.Top) ? owner.HitPositionHeight * 2f : (offset == ChangeStatusParticleOffset.Middle ? owner.HitPositionHeight : 0f);
                    _particle.Emit(owner.Transform.position + Vector3.up * height, owner.Transform.rotation);
                    // Parenting to the owner keeps the particle following the unit while the
                    // effect lasts.
                    _particle.Transform.SetParent(owner.Transform);
                }
            }
        }

        // A persistent changer stays until removed.
        public void SetPersistent(bool isPersistent)
        {
            _isPersistent = isPersistent;
        }

        /// <summary>
        /// Counts the time down and deals a dot's damage at each interval; true once it has run out.
        /// </summary>
        public bool Update(SkillUser owner, float deltaTime)
        {
            // The dot timer only counts down for dot changers with a positive interval. Adding the
            // interval back, rather than resetting it, keeps the overshoot: with an interval of 1
            // and a timer at -0.1, the next tick comes after 0.9. At most one tick is dealt per
            // call, however large deltaTime is.
            if (_bDotDamage && _dotInterval > 0f && (_dotLeftTime -= deltaTime) <= 0f)
            {
                _dotLeftTime += _dotInterval;
                // The change is truncated to whole damage, so 12.7 deals 12.
                owner.OnDotDamage(_type, (int)_change, false);
            }
            // A persistent changer still deals its dot ticks but never counts down or reports that
            // it has run out.
            if (_isPersistent)
            {
                return false;
            }
            _leftTime -= deltaTime;
            return _leftTime <= 0f;
        }

        public void Finish()
        {
            // Clearing the reference after destroying the particle means a later Set starts
            // without the old particle and fetches a new one.
            if (_particle != null)
            {
                _particle.DestroyParticle(false);
                _particle = null;
            }
        }

        /// <summary>
        /// What this changer adds to a status (a buff) or takes from it (a debuff, a slow).
        /// </summary>
        public float GetStatusChange(StatusType status)
        {
            // Debuffs keep a positive _change and are negated here: a Slow with a change of 0.3
            // gives -0.3 for MovementSpeed and 0 for any other status. Types not listed, such as
            // dots or stun, add nothing.
            switch (_type)
            {
                case StatusChangerType.IncreaseAttack: return status == StatusType.Attack ? _change : 0f;
                case StatusChangerType.DecreaseAttack:
                case StatusChangerType.WeakAttackAffliction: return status == StatusType.Attack ? -_change : 0f;
                case StatusChangerType.IncreaseDefense: return status == StatusType.Defense ? _change : 0f;
                case StatusChangerType.DecreaseDefense:
                case StatusChangerType.WeakDefenceAffliction: return status == StatusType.Defense ? -_change : 0f;
                case StatusChangerType.IncreaseCriticalProb: return status == StatusType.CriticalProb ? _change : 0f;
                case StatusChangerType.Slow:
                case StatusChangerType.SlowAffliction: return status == StatusType.MovementSpeed ? -_change : 0f;
            }
            return 0f;
        }
    }
}
