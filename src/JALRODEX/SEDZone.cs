/*
 * Defines a zone skill event that can both strike and apply a status change over an area. It holds
 * a zone duration, attack and status flags, status parameters, hit parameters, the zone's own
 * particle and a SkillBounds block. Read fills them all after the base entries, LoadResource
 * preloads only the zone particle, and CreatePlayer builds an SEPZone that uses these values.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    public class SEDZone : SEDFoundation
    {
        /// <summary>
        /// Has no initializer, so it is 0 until Read sets it.
        /// </summary>
        private float               _duration;              // 지속 시간
        /// <summary>
        /// Attack starts enabled and status change disabled, but Read always replaces both flags.
        /// </summary>
        private bool                _bAttack                = true;
        private bool                _bStatusChanged;        
        
        /// <summary>
        /// 상태이상
        /// </summary>
        private StatusChangerType   _changeType;            // 상태 종류
        private float               _activationRatio        = 0.1f; // 확률 (0.0~1.0)
        private float               _statusDuration;        // 지속시간(DOT류의 상태값only)
        private float               _statusWeight           = 0.3f;         // 영향력(전투력공식 참조)
        private float               _dotDamageInteval       = 1.0f;     // dot인 상태이상 발동 간격
        /// <summary>
        /// Null until read, like the zone particle name.
        /// </summary>
        private string              _statusParticleName;
        private int                 _statusParticleCacheCount = 1;  // 파티클 개수(몬스터의 수와 동일해야 함, 몬스터 수가 많을 경우 울거나 에러 남)
        private int                 _statusParticlePartIndex = -1;  // 파티클을 붙이기 위한 파트

        /// <summary>
        /// 타격
        /// </summary>
        private float               _attackWeight           = 1.0f;         // 공격력
        private float               _delayTime              = 1.0f;         // 도착 시간이 다르다면?
        
        private string              _hitParticleName         = string.Empty; // 적중하였을 때의 파티클
        private string              _criticalHitParticleName = string.Empty; // 적중하였을 때의 파티클
        /// <summary>
        /// The -1 default is stored as read. Nothing in this class resolves it, unlike the cache
        /// count handling in SEDParticle.LoadResource.
        /// </summary>
        private int                 _hitParticleCacheCount  = -1;   // 피격용 파티클 개수(-1 : 몬스터 수만큼 생성)
        private Color               _hitColor               = Color.white;


        /// <summary>
        /// zone 이펙트 파티클
        /// </summary>
        private int                 _particleCacheCount     = 1;                // zone 이펙트의 파티클 개수
        /// <summary>
        /// Null until read. LoadResource treats null or empty as nothing to load.
        /// </summary>
        private string              _particleName;                                  // zone 이펙트 세팅
        private SkillBounds         _bounds;                                        // 범위 타겟 설정


        #region property
        public float Duration
        {
            get { return _duration; }
        }

        public bool IsAttack
        {
            get { return _bAttack; }
        }

        public bool IsStatusChanged
        {
            get { return _bStatusChanged; }
        }

        public StatusChangerType ChangeType
        {
            get { return _changeType; }
        }

        public float StatusDuration
        {
            get { return _statusDuration; }
        }

        public float ActivationRatio
        {
            get { return _activationRatio; }
        }

        public float StatusWeight
        {
            get { return _statusWeight; }
        }

        public float DotDamageInteval
        {
            get { return _dotDamageInteval; }
        }

        public string StatusParticleName
        {
            get { return _statusParticleName; }
        }

        public int StatusParticleCacheCount
        {
            get { return _statusParticleCacheCount; }
        }

        public int StatusParticlePartIndex
        {
            get { return _statusParticlePartIndex; }
        }

        public float AttackWeight
        {
            get { return _attackWeight; }
        }

        public float DelayTime
        {
            get { return _delayTime; }
        }

        public string HitParticleName
        {
            get { return _hitParticleName; }
        }

        public string CriticalHitParticleName
        {
            get { return _criticalHitParticleName; }
        }

        public int HitParticleCacheCount
        {
            get { return _hitParticleCacheCount; }
        }

        public Color HitColor
        {
            get { return _hitColor; }
        }

        public string ParticleName
        {
            get { return _particleName; }
        }

        public int ParticleCacheCount
        {
            get { return _particleCacheCount; }
        }

        public SkillBounds Bounds
        { get { return _bounds; } }
        #endregion

        /// <summary>
        /// The data layout is strict: base, duration, attack flag, status flag, change type, status
        /// duration, status weight, activation chance, DOT interval, status particle name, count, part
        /// index, attack weight, delay, hit particle, critical hit particle, hit count, hit color,
        /// zone particle, zone count, then the bounds block.
        /// </summary>
        public override bool Read(TextReader reader)
        {
            // Any failure returns false at once, leaving earlier fields overwritten and later ones
            // at their previous values. SEDFoundation.Create then discards the definition.
            if (!base.Read(reader))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_duration", ref _duration))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bAttack", ref _bAttack))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bStatusChanged", ref _bStatusChanged))
            {
                return false;
            }

            // Status and attack values are read whatever the two flags say. Every entry must
            // therefore exist, even for a zone that neither attacks nor changes status.
            int changeType = 0;
            if (!IOHelper.Read(reader, ClassName + "::_changeType", ref changeType))
            {
                return false;
            }
            _changeType = (StatusChangerType)changeType;

            if (!IOHelper.Read(reader, ClassName + "::_statusDuration", ref _statusDuration))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_statusWeight", ref _statusWeight))
            {
                return false;
            }

            // A second value is read under the same key into _activationRatio. The data must still
            // contain both entries, or every field after them shifts by
            // one.
            if (!IOHelper.Read(reader, ClassName + "::_statusWeight", ref _activationRatio))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_dotDamageInteval", ref _dotDamageInteval))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_statusParticleName", ref _statusParticleName))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_statusParticleCacheCount", ref _statusParticleCacheCount))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_statusParticlePartIndex", ref _statusParticlePartIndex))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_attackWeight", ref _attackWeight))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_delayTime", ref _delayTime))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_hitParticleName", ref _hitParticleName))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_criticalHitParticleName", ref _criticalHitParticleName))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_hitParticleCacheCount", ref _hitParticleCacheCount))
            {
                return false;
            }

            // The hit color goes through IOHelper.ReadColor rather than the scalar Read overloads
            // used for the other entries.
            if (!IOHelper.ReadColor(reader, ClassName + "::_hitColor", ref _hitColor))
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

            // The bounds block is read last by SkillBounds.Create, and a null result fails the
            // read.
            if ((_bounds = SkillBounds.Create(reader)) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the zone particle is preloaded here, sized by _particleCacheCount. The status, hit
        /// and critical-hit particle names are not loaded by this method. A null or empty zone name
        /// succeeds without loading.
        /// </summary>
        public override bool LoadResource()
        {
            if (!string.IsNullOrEmpty(_particleName) && !ParticleLoad(Bundles.SkillParticles, _particleName, _particleCacheCount))
            {
                return false;
            }

            return true;
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPZone(this);
        }
    }
}
