/*
 * Defines a heal skill event: whether it covers every target or only the selected ones, a heal
 * weight, and a particle that LoadResource preloads before an SEPHeal uses the definition.
 */
using UnityEngine;
using System.IO;

namespace JALRODEX
{
    public class SEDHeal : SEDFoundation
    {
        private bool _bAll            = true;       // true : 모두 선택, false : 선택된 대상만 선택
        private float _weight         = 1.0f;       // Heal량 (여기서는 전투력비를 구해야되는데 공식이 없다...)
        private string _particleName  = "Witch_heal";// 힐에 사용할 이펙트 이름

        #region property

        public bool IsAll
        {
            get { return _bAll; }
        }
        public float Weight
        { get { return _weight; } }
        public string ParticleName
        { get { return _particleName; } }
        #endregion

        #region override method

        /// <summary>
        /// 정의부의 데이터 읽기
        /// </summary>
        public override bool Read(TextReader reader)
        {
            // After the base entries, reads the all-targets flag, the weight and the particle
            // name, in that order.
            if (!base.Read(reader))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bAll", ref _bAll))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_weight", ref _weight))
            {
                return false;
            }
            
            if (!IOHelper.Read(reader, ClassName + "::_particleName", ref _particleName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 리소스 로드
        /// </summary>
        /// <returns></returns>
        public override bool LoadResource()
        {
            // A null or empty name skips loading and still succeeds. Otherwise the pool is asked
            // for 9 instances, and a failed load fails the whole resource step.
            if (!string.IsNullOrEmpty(_particleName) && !ParticleLoad(Bundles.SkillParticles, _particleName, 9))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 발동 처리 생성
        /// </summary>
        public override SEPFoundation CreatePlayer()
        {
            return new SEPHeal(this);
        }
        #endregion
    }
}
