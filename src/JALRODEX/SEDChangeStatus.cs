/*
 * Holds the definition of a status-change skill event: which StatusChangerType it applies, its
 * chance, weight, duration, DOT interval, particle settings, and the Infliction and Immunity
 * values tied to it. Read fills the fields from text after the shared base entries, and SetData
 * overwrites the same fields directly from code. CreatePlayer hands the definition to an
 * SEPChangeStatus, which reads it back through the getters. The static IsImmunity and
 * GetQuantityType classify change types without an instance, and they always count immunity types
 * as percentages.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
    public class SEDChangeStatus : SEDFoundation
    {
        /// <summary>
        /// 이펙트 종류
        /// </summary>
        private StatusChangerType   _changeType         = default(StatusChangerType);
        
        /// <summary>
        /// 상태 파라미터
        /// </summary>
        private float               _activationRatio    = 0.1f;
        private float               _weight             = 0.3f;
        private float               _duration           = 10.0f;
        private string              _particleName       = string.Empty;
        private int                 _particleCacheCount = 10;
        private int                 _particlePartIndex  = -1;
        private float               _dotDamageInteval   = 1.0f;
        private bool                _isPersistent       = false;    // 지속성 버프인지?

        /// <summary>
        /// 상태 이상 종류
        /// </summary>
        private Infliction                              _infliction     = default(Infliction); // 상태 이상 종류
        private Infliction                              _immunity       = default(Infliction); // 상태 이상 면역 종류
        private bool                                    _bInfliction    = false;
        private bool                                    _bImmunity      = false;
        /// <summary>
        /// Decides whether a change type's weight is a percentage or a fixed amount. Immunity is
        /// checked first, so every type that IsImmunity accepts returns Percent before the switch
        /// is reached. Among the remaining types, only BurnAffliction, PoisonAffliction and
        /// DeadlyPoisonAffliction give Amount. Anything else falls to Percent, including values the
        /// enum does not name. Example: PoisonImmunity returns Percent, while PoisonAffliction
        /// returns Amount.
        /// </summary>
        public static SEDChangeStatusQuantityType GetQuantityType(StatusChangerType changeType)
        {
            // 면역이면 무조건 퍼센트 적용
            if (IsImmunity(changeType))
                return SEDChangeStatusQuantityType.Percent;

            switch (changeType)
            {
                // DOT류의 이펙트는 고정치
                case StatusChangerType.BurnAffliction:
                case StatusChangerType.PoisonAffliction:
                case StatusChangerType.DeadlyPoisonAffliction:
                    return SEDChangeStatusQuantityType.Amount;
                // 나머지는 퍼센트
                default:
                    return SEDChangeStatusQuantityType.Percent;
            }
        }
        private Dictionary<StatusChangerType, Infliction>   _inflictionMap   = new Dictionary<StatusChangerType, Infliction>();   // 상태이상 character status와 매칭
        private Dictionary<StatusChangerType, Infliction>   _immunityMap     = new Dictionary<StatusChangerType, Infliction>();   // 상태이상 면연 character status와 매칭
        private bool                                        _bSelfBuff       = false;    // SELF 버프옵션 체크용

        #region property

        public float ActivationRatio
        {
            get { return _activationRatio; }
        }

        public StatusChangerType ChangeType
        {
            get { return _changeType; }
        }

        public float Weight
        {
            get { return _weight; }
        }

        public float Duration
        {
            get { return _duration; }
        }

        public string ParticleName
        {
            get { return _particleName; }
        }

        public int ParticleCacheCount
        {
            get { return _particleCacheCount; }
        }

        public int ParticlePartIndex
        {
            get { return _particlePartIndex; }
        }

        public float DotDamageInterval
        {
            get { return _dotDamageInteval; }
        }

        /// <summary>
        /// This is the only property here with a setter, so persistence can be changed after
        /// loading. Every other value changes only through Read or SetData.
        /// </summary>
        public bool IsPersistent
        {
            get { return _isPersistent; }
            set { _isPersistent = value; }
        }

        public Infliction Infliction
        {
            get { return _infliction; }
        }

        public Infliction Immunity
        {
            get { return _immunity; }
        }

        public bool IsSelfBuff
        {
            get { return _bSelfBuff; }
        }

        #endregion

        /// <summary>
        /// Reads the base entries first, then this class's entries in a fixed order, giving each
        /// IOHelper.Read a key. The first failure returns false at once. Fields read before the
        /// failing entry keep their new values and later fields keep their old ones, so a false
        /// result leaves the object partly loaded.
        /// </summary>
        public override bool Read(TextReader reader)
        {
            if (!base.Read(reader))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_activationRatio", ref _activationRatio))
            {
                return false;
            }

            // The change type is stored as an integer, read under the _type key, and cast to
            // StatusChangerType.
            int changeType = 0;
            if (!IOHelper.Read(reader, ClassName + "::_type", ref changeType))
            {
                return false;
            }
            _changeType = (StatusChangerType)changeType;

            if (!IOHelper.Read(reader, ClassName + "::_weight", ref _weight))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_duration", ref _duration))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_particleName", ref _particleName))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_particleCacheCount", ref _particleCacheCount))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_particlePartIndex", ref _particlePartIndex))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_dotDamageInterval", ref _dotDamageInteval))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_isPersistent", ref _isPersistent))
            {
                return false;
            }

            // Infliction and immunity are also stored as integers and cast back to Infliction.
            int infliction = 0;
            if (!IOHelper.Read(reader, ClassName + "::_infliction", ref infliction))
            {
                return false;
            }
            _infliction = (Infliction)infliction;

            int immunity = 0;
            if (!IOHelper.Read(reader, ClassName + "::_immunity", ref immunity))
            {
                return false;
            }
            _immunity = (Infliction)immunity;

            // The self-buff flag is the last entry read, so data must place it after the immunity
            // value.
            if (!IOHelper.Read(reader, ClassName + "::_isPersistent", ref _bSelfBuff))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each call builds a new SEPChangeStatus around this definition.
        /// </summary>
        public override SEPFoundation CreatePlayer()
        {
            return new SEPChangeStatus(this);
        }

        /// <summary>
        /// Returns true only for the sixteen Immunity cases listed. Every other value gives false,
        /// including every affliction type.
        /// </summary>
        public static bool IsImmunity(StatusChangerType type)
        {
            switch (type)
            {
                case StatusChangerType.CurseImmunity:
                case StatusChangerType.WeakAttackImmunity:
                case StatusChangerType.WeakDefenceImmunity:
                case StatusChangerType.SlowImmunity:
                case StatusChangerType.BurnImmunity:
                case StatusChangerType.BleedImmunity:
                case StatusChangerType.PoisonImmunity:
                case StatusChangerType.DeadlyPoisonImmunity:
                case StatusChangerType.StunImmunity:
                case StatusChangerType.ParalysisImmunity:
                case StatusChangerType.FreezeImmunity:
                case StatusChangerType.LapidificationImmunity:
                case StatusChangerType.SleepImmunity:
                case StatusChangerType.BlindImmunity:
                case StatusChangerType.SilenceImmunity:
                case StatusChangerType.RestrainImmunity:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Overwrites every field at once, for definitions built in code instead of read from text.
        /// It also sets the two flag fields that Read never touches, and it validates none of its
        /// arguments.
        /// </summary>
        public void SetData(float activationRatio, StatusChangerType changeType, float weight, float duration, string particleName,
                            int particleCacheCount, int particlePartIndex, float dotDamageInteval, bool isPersistent, 
                            Infliction infliction, Infliction immunity, bool bInfliction, bool bImmunity, bool bSelfBuff)
        {
            _activationRatio = activationRatio;
            _changeType = changeType;
            _weight = weight;
            _duration = duration;
            _particleName = particleName;
            _particleCacheCount = particleCacheCount;
            _particlePartIndex = particlePartIndex;
            _dotDamageInteval = dotDamageInteval;
            _isPersistent = isPersistent;
            _infliction = infliction;
            _immunity = immunity;
            _bInfliction = bInfliction;
            _bImmunity = bImmunity;
            _bSelfBuff = bSelfBuff;
        }

    }
}
