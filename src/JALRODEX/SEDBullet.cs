/*
 * Holds the settings of a bullet skill event: flight, hit, particle and status-change values, read
 * from a text stream and exposed through read-only properties. Read runs the SEDFoundation read
 * first and then OnRead, which pulls each value in a fixed order under a "ClassName::field" label
 * and stops with false at the first failed read. LoadResource then preloads the named particle
 * effects, sizing a hit or change cache marked -1 from the battle's monster count and writing that
 * size back into the field. CreatePlayer wraps this data in an SEPBullet, and Clone copies the
 * values OnRead fills onto the copy the base class makes.
 */
namespace JALRODEX
{
    using System.Collections.Generic;
    using UnityEngine;

    public class SEDBullet : SEDFoundation
    {
        private bool _bMultipleHit;
        private bool _bPenetration;
        private bool _bTargeting;
        private bool _bFollowing;
        /// <summary>
        /// The initializers here are only the values held before OnRead runs; OnRead reads most of
        /// these fields from the stream.
        /// </summary>
        private bool _bUseDistance = true;
        private bool _bAttack = true;
        private bool _bOurForce;
        private bool _bChangeStatus;
        private float _hitSize = 0.8f;
        private float _distance;
        private float _duration;
        private string _changeStatusHitParticleName = string.Empty;
        private string _particleName = string.Empty;
        /// <summary>
        /// Unlike the hit and change caches, a -1 here is not resolved by LoadResource and is
        /// passed to ParticleLoad as it stands.
        /// </summary>
        private int _particleCacheCount = 9;
        private float _speed = 15f;
        private float _attackWeight = 1f;
        private string _hitParticleName = string.Empty;
        private string _criticalHitParticleName = string.Empty;
        /// <summary>
        /// -1 means no size was given; LoadResource replaces it with the monster count, or 10, the
        /// first time a hit or critical-hit particle needs loading.
        /// </summary>
        private int _hitParticleCacheCount = -1;
        private UnityEngine.Color _hitColor = UnityEngine.Color.white;
        private float _changeRatio = 0.1f;
        private StatusChangerType _changeType;
        private float _changeWeight = 0.3f;
        private float _changeDuration = 10f;
        private string _changeParticleName = string.Empty;
        /// <summary>
        /// Starts at 10 rather than -1, but a value of -1 read from the stream is resolved by
        /// LoadResource the same way as the hit cache.
        /// </summary>
        private int _changeCacheCount = 10;
        private int _changePartIndex;
        private float _changeDotDamageInteval = 1f;
        private bool _changeIsPersistent;
        private Infliction _changeInfliction;
        private Infliction _changeImmunity;
        private bool _bInfliction;
        private bool _bImmunity;
        private bool _bSelfBuff;
        /// <summary>
        /// Both lookups map a StatusChangerType to an Infliction; they start empty and are filled
        /// only by CreateInflictionMap and CreateImmunityMap.
        /// </summary>
        private Dictionary<StatusChangerType, Infliction> _inflictionMap = new Dictionary<StatusChangerType, Infliction>();
        private Dictionary<StatusChangerType, Infliction> _immunityMap = new Dictionary<StatusChangerType, Infliction>();

        /// <summary>
        /// Leaves every field at its initializer; the real values come from Read.
        /// </summary>
        public SEDBullet()
        {
        }

        public bool IsUseDistance { get { return _bUseDistance;} } 
        public bool IsMultipleHit { get { return _bMultipleHit;} } 
        public bool IsPenetration { get { return _bPenetration;} } 
        public bool IsTargeting { get { return _bTargeting;} } 
        public bool IsFollowing { get { return _bFollowing;} } 
        public float Distance { get { return _distance;} } 
        public float Duration { get { return _duration;} } 
        public float HitSize { get { return _hitSize;} } 
        public string ChangeStatusHitParticleName { get { return _changeStatusHitParticleName;} } 
        public string ParticleName { get { return _particleName;} } 
        public int ParticleCacheCount { get { return _particleCacheCount;} } 
        public float Speed { get { return _speed;} } 
        public float AttackWeight { get { return _attackWeight;} } 
        public string HitParticleName { get { return _hitParticleName;} } 
        public string CriticalHitParticleName { get { return _criticalHitParticleName;} } 
        public int HitParticleCacheCount { get { return _hitParticleCacheCount;} } 
        public UnityEngine.Color HitColor { get { return _hitColor;} } 
        public float ChangeRatio { get { return _changeRatio;} } 
        public StatusChangerType ChangeType { get { return _changeType;} }
        public float ChangeWeight { get { return _changeWeight;} } 
        public float ChangeDuration { get { return _changeDuration;} } 
        public string ChangeParticleName { get { return _changeParticleName;} } 
        public int ChangeCacheCount { get { return _changeCacheCount;} }
        public int ChangePartIndex { get { return _changePartIndex;} }
        public float ChangeDotDamageInteval { get { return _changeDotDamageInteval;} } 
        public bool ChangeIsPersistent { get { return _changeIsPersistent;} } 
        public Infliction ChangeInfliction { get { return _changeInfliction;} }
        public Infliction ChangeImmunity { get { return _changeImmunity;} }
        public bool IsInfliction { get { return _bInfliction;} } 
        public bool IsImmunity { get { return _bImmunity;} }
        public bool IsSelfBuff { get { return _bSelfBuff;} } 
        public bool IsAttack { get { return _bAttack;} } 
        public bool IsOurForce { get { return _bOurForce;} } 
        public bool IsChangeStatus { get { return _bChangeStatus;} } 

        /// <summary>
        /// The stream holds the base fields first and this class's after them, so the base read
        /// must run before OnRead; if it fails, nothing of this class is read.
        /// </summary>
        public override bool Read(System.IO.TextReader reader)
        {
            if (!base.Read(reader))
            {
                return false;
            }

            return OnRead(reader);
        }

        /// <summary>
        /// Reads this class's values in the exact order they sit in the stream, so adding, removing
        /// or reordering a read shifts every later value unless the data changes with it; the first
        /// failed read returns false and leaves the fields read before it already assigned.
        /// </summary>
        public bool OnRead(System.IO.TextReader reader)
        {
            if (!IOHelper.Read(reader, ClassName+"::_bUseDistance", ref _bUseDistance))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_bMultipleHit", ref _bMultipleHit))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_bPenetration", ref _bPenetration))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_bTargeting", ref _bTargeting))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_bFollowing", ref _bFollowing))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_bAttack", ref _bAttack))
            {
                return false;
            }            

            if (!IOHelper.Read(reader, ClassName+"::_bChangeStatus", ref _bChangeStatus))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bOurForce", ref _bOurForce))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_distance", ref _distance))
            {
                return false;
            }
            
            if (!IOHelper.Read(reader, ClassName+"::_duration", ref _duration))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_hitSize", ref _hitSize))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_changeStatusHitParticleName", ref _changeStatusHitParticleName))
            {
                return false;
            }
            
            if (!IOHelper.Read(reader, ClassName+"::_particleName", ref _particleName))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_particleCacheCount", ref _particleCacheCount))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_speed", ref _speed))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_attackWeight", ref _attackWeight))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_hitParticleName", ref _hitParticleName))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_criticalHitParticleName", ref _criticalHitParticleName))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_hitParticleCacheCount", ref _hitParticleCacheCount))
            {
                return false;
            }

            // The color goes through its own reader, ReadColor, but still sits at this fixed place
            // in the sequence.
            if (!IOHelper.ReadColor(reader, ClassName + "::_hitColor", ref _hitColor))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_changeRatio", ref _changeRatio))
            {
                return false;
            }

            // The change type is read into a temporary int and then cast; its label is "_type",
            // not the field name, so keep that string as it is when renaming the field. A number
            // outside StatusChangerType is not rejected and becomes an unnamed enum value.
            int type = 0;
            if (!IOHelper.Read(reader, ClassName+"::_type", ref type))
            {
                return false;
            }
            _changeType = (StatusChangerType)type;

            if (!IOHelper.Read(reader, ClassName+"::_changeWeight", ref _changeWeight))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_changeDuration", ref _changeDuration))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_changeParticleName", ref _changeParticleName))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_changeCacheCount", ref _changeCacheCount))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_changePartIndex", ref _changePartIndex))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_changeDotDamageInteval", ref _changeDotDamageInteval))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_changeIsPersistent", ref _changeIsPersistent))
            {
                return false;
            }

            // Infliction and immunity follow the same pattern: an int read under a short label,
            // then cast to Infliction without a range check.
            int infliction = 0;
            if (!IOHelper.Read(reader, ClassName+"::_infliction", ref infliction))
            {
                return false;
            }
            _changeInfliction = (Infliction)infliction;

            int immunity = 0;
            if (!IOHelper.Read(reader, ClassName+"::_immunity", ref immunity))
            {
                return false;
            }
            _changeImmunity = (Infliction)immunity;

            // Read last, so this value closes the class's record in the stream; anything added
            // must go after it in both the code and the data.
            if (!IOHelper.Read(reader, ClassName + "::_bSelfBuff", ref _bSelfBuff))
            {
                return false;
            }

            // Reached only when every read in the sequence succeeded.
            return true;
        }

        /// <summary>
        /// Preloads each named particle into its bundle's cache, skipping empty names; the first
        /// ParticleLoad that fails returns false without trying the ones after it.
        /// </summary>
        public override bool LoadResource()
        {
            if (!string.IsNullOrEmpty(_particleName))
            {
                if (!ParticleLoad(Bundles.SkillParticles, _particleName, _particleCacheCount))
                {
                    return false;
                }        
            }

            if (!string.IsNullOrEmpty(_hitParticleName))
            {
                // A -1 size is resolved here: with a wave manager it becomes the max monster count
                // (a battle of 6 monsters gives 6 cached hit effects), otherwise 10. The result is
                // stored in the field, so later calls and clones taken afterwards reuse it.
                if(_hitParticleCacheCount == -1)
                {
                    _hitParticleCacheCount = BattleManager.IsWaveManagerCreated() ? BattleManager.GetMaxMonsterCount() : 10;
                }

                if (!ParticleLoad(Bundles.HitParticles, _hitParticleName, _hitParticleCacheCount))
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(_criticalHitParticleName))
            {
                // Checked again because an empty hit particle name skips the block above; when
                // both names are set, the critical hit reuses the size already resolved there.
                if (_hitParticleCacheCount == -1)
                {
                    _hitParticleCacheCount = BattleManager.IsWaveManagerCreated() ? BattleManager.GetMaxMonsterCount() : 10;
                }

                if (!ParticleLoad(Bundles.HitParticles, _criticalHitParticleName, _hitParticleCacheCount))
                {
                    return false;
                }
            }

            // Uses _changeCacheCount, resolved from -1 with the same monster-count-or-10 rule.
            if (!string.IsNullOrEmpty(_changeParticleName))
            {
                if(_changeCacheCount == -1)
                {
                    _changeCacheCount = BattleManager.IsWaveManagerCreated() ? BattleManager.GetMaxMonsterCount() : 10;
                }

                // Status-change particles are loaded from the hit-particle bundle, not the
                // skill-particle bundle.
                if (!ParticleLoad(Bundles.HitParticles, _changeParticleName, _changeCacheCount))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the runtime player for this event and hands it this data object.
        /// </summary>
        public override SEPFoundation CreatePlayer()
        {
            return new SEPBullet(this);
        }
        
        /// <summary>
        /// Sets the inherited _activeTime directly, outside the Read path.
        /// </summary>
        public void SetActiveTime(float time)
        {
            _activeTime  = time;
        }

        public override SEDFoundation Clone()
        {
            // Marks this source object as a Bullet event before the base class makes the copy.
            _type = SkillEventType.Bullet;

            // If the base copy is not an SEDBullet the cast yields null, no fields are copied and
            // null is returned.
            SEDBullet ret = base.Clone() as SEDBullet;
            if (null != ret)
            {
                // Copies the values OnRead fills; strings are shared references and the color is a
                // struct copied by value, so reassigning a field on either object leaves the other
                // unchanged.
                ret._bUseDistance = _bUseDistance;
                ret._bMultipleHit = _bMultipleHit;
                ret._bPenetration = _bPenetration;
                ret._bTargeting = _bTargeting;
                ret._bFollowing = _bFollowing;
                ret._bAttack = _bAttack;
                ret._bChangeStatus = _bChangeStatus;
                ret._bOurForce = _bOurForce;

                ret._distance = _distance;
                ret._duration = _duration;

                ret._hitSize = _hitSize;
                ret._changeStatusHitParticleName = _changeStatusHitParticleName;
                ret._particleName = _particleName;
                ret._particleCacheCount = _particleCacheCount;                
                ret._speed = _speed;
                ret._attackWeight = _attackWeight;
                ret._hitParticleName = _hitParticleName;
                ret._criticalHitParticleName = _criticalHitParticleName;
                ret._hitParticleCacheCount = _hitParticleCacheCount;
                ret._hitColor = _hitColor;
                ret._changeRatio = _changeRatio;
                ret._changeType = _changeType;
                ret._changeWeight = _changeWeight;
                ret._changeDuration = _changeDuration;
                ret._changeParticleName = _changeParticleName;
                ret._changeCacheCount = _changeCacheCount;
                ret._changePartIndex = _changePartIndex;
                ret._changeDotDamageInteval = _changeDotDamageInteval;
                ret._changeIsPersistent = _changeIsPersistent;
                ret._changeInfliction = _changeInfliction;
                ret._changeImmunity = _changeImmunity;
                ret._bSelfBuff = _bSelfBuff;
            }

            return ret;
        }

        /// <summary>
        /// Picks a label from the quantity kind of the current change type, via
        /// SEDChangeStatus.GetQuantityType; any kind other than Amount or Percent gives an empty
        /// string.
        /// </summary>
        private string GetQuantityString()
        {
            switch (SEDChangeStatus.GetQuantityType(_changeType))
            {
                case SEDChangeStatusQuantityType.Amount:
                    return "Quantity (Amount)";
                case SEDChangeStatusQuantityType.Percent:
                    return "Quantity (Percent)";
                default:
                    return string.Empty;
            }
        }

        private void CreateInflictionMap()
        {
            // Cleared first because Dictionary.Add throws on a key already present, so a second
            // call would fail without it.
            _inflictionMap.Clear();
            // Values may repeat across keys: Poison and PoisonAffliction both give
            // Infliction.Poison, and the same holds for Bleed, Stun and Slow.
            _inflictionMap.Add(StatusChangerType.Poison, Infliction.Poison);
            _inflictionMap.Add(StatusChangerType.Bleeding, Infliction.Bleed);
            _inflictionMap.Add(StatusChangerType.Stun, Infliction.Stun);
            _inflictionMap.Add(StatusChangerType.Slow, Infliction.Slow);

            _inflictionMap.Add(StatusChangerType.CurseAffliction, Infliction.Curse);
            _inflictionMap.Add(StatusChangerType.WeakAttackAffliction, Infliction.WeakAttack);
            _inflictionMap.Add(StatusChangerType.WeakDefenceAffliction, Infliction.WeakDefence);
            _inflictionMap.Add(StatusChangerType.SlowAffliction, Infliction.Slow);
            _inflictionMap.Add(StatusChangerType.BurnAffliction, Infliction.Burn);
            _inflictionMap.Add(StatusChangerType.BleedAffliction, Infliction.Bleed);
            _inflictionMap.Add(StatusChangerType.PoisonAffliction, Infliction.Poison);
            _inflictionMap.Add(StatusChangerType.DeadlyPoisonAffliction, Infliction.DeadlyPoison);

            _inflictionMap.Add(StatusChangerType.StunAffliction, Infliction.Stun);
            _inflictionMap.Add(StatusChangerType.ParalysisAffliction, Infliction.Paralysis);
            _inflictionMap.Add(StatusChangerType.FreezeAffliction, Infliction.Freeze);
            _inflictionMap.Add(StatusChangerType.LapidificationAffliction, Infliction.Lapidification);
            _inflictionMap.Add(StatusChangerType.SleepAffliction, Infliction.Sleep);
            _inflictionMap.Add(StatusChangerType.BlindAffliction, Infliction.Blind);
            _inflictionMap.Add(StatusChangerType.SilenceAffliction, Infliction.Silence);
            _inflictionMap.Add(StatusChangerType.RestrainAffliction, Infliction.Restrain);
        }

        private void CreateImmunityMap()
        {
            // Same clearing rule as the infliction map; each immunity type maps to the Infliction
            // of the same name, and no value repeats here.
            _immunityMap.Clear();
            _immunityMap.Add(StatusChangerType.CurseImmunity, Infliction.Curse);
            _immunityMap.Add(StatusChangerType.WeakAttackImmunity, Infliction.WeakAttack);
            _immunityMap.Add(StatusChangerType.WeakDefenceImmunity, Infliction.WeakDefence);
            _immunityMap.Add(StatusChangerType.SlowImmunity, Infliction.Slow);
            _immunityMap.Add(StatusChangerType.BurnImmunity, Infliction.Burn);
            _immunityMap.Add(StatusChangerType.BleedImmunity, Infliction.Bleed);
            _immunityMap.Add(StatusChangerType.PoisonImmunity, Infliction.Poison);
            _immunityMap.Add(StatusChangerType.DeadlyPoisonImmunity, Infliction.DeadlyPoison);

            _immunityMap.Add(StatusChangerType.StunImmunity, Infliction.Stun);
            _immunityMap.Add(StatusChangerType.ParalysisImmunity, Infliction.Paralysis);
            _immunityMap.Add(StatusChangerType.FreezeImmunity, Infliction.Freeze);
            _immunityMap.Add(StatusChangerType.LapidificationImmunity, Infliction.Lapidification);
            _immunityMap.Add(StatusChangerType.SleepImmunity, Infliction.Sleep);
            _immunityMap.Add(StatusChangerType.BlindImmunity, Infliction.Blind);
            _immunityMap.Add(StatusChangerType.SilenceImmunity, Infliction.Silence);
            _immunityMap.Add(StatusChangerType.RestrainImmunity, Infliction.Restrain);
        }

    }
}
