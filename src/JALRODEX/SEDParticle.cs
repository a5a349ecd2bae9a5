/*
 * Defines a particle skill event: the effect prefab name, targeting option, offset, rotation
 * options, whether to wait for completion, pool size, local-space firing and a slot index. Read
 * fills these after the base entries. LoadResource preloads the named effect into the particle
 * pool, and CreatePlayer builds an SEPParticle from these settings.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    public class SEDParticle : SEDFoundation
    {
        private Vector3                 _offset;               // 발생지점에 대한 오프셋
        private bool                    _bWaitCompletion;      // 종료까지 기다림

        private string                  _name           = string.Empty;     // resource.unity3d의 SkillParticles 번들의 파티클 특수효과 프리팹 이름
        private ParticleTargetingOption _targetingOption = ParticleTargetingOption.OneTarget;
        private bool                    _bRotated           = true;               // 회전시킬 지 여부
        private bool                    _bUseUserRotation   = true;               // Rotated==true일 때 사용자의 Y축 각도에 영향을 받을 지(AoE만 적용되는 듯...)
        private int                     _cacheCount     = 1;                // 파티클 풀링 개수(0 : PartyMember.Max, 1 이상 : 지정값, -1 : 강제로 40)

        /// <summary>
        /// 파티클 로컬좌표계에서 발사
        /// </summary>
        private bool                    _bLocal         = false;
        /// <summary>
        /// Defaults to -1 and is read as the final entry.
        /// </summary>
        private int                     _slotIndex      = -1;

        #region property

        public string Name
        {
            get { return _name; }
        }

        public ParticleTargetingOption TargetingOption
        {
            get { return _targetingOption; }
        }

        public Vector3 Offset
        {
            get { return _offset; }
        }

        public bool IsRotated
        {
            get { return _bRotated; }
        }

        public bool IsUseUserRotation
        {
            get { return _bUseUserRotation; }
        }

        public bool IsWaitCompletion
        {
            get { return _bWaitCompletion; }
        }

        public int CacheCount
        {
            get { return _cacheCount; }
        }

        public bool IsLocal
        {
            get { return _bLocal; }
        }
        public int SlotIndex
        {
            get { return _slotIndex; }
        }
        #endregion

        /// <summary>
        /// Reads, in order: the name, the targeting option (an integer cast to the enum), the
        /// offset through Vector3Helper, the two rotation flags, the wait flag, the cache count,
        /// the local flag and the slot index. Offset and the wait flag sit in the middle of this
        /// sequence, unlike their place in the field list.
        /// </summary>
        public override bool Read(TextReader reader)
        {
            if (!base.Read(reader))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_name", ref _name))
            {
                return false;
            }

            int targetingOption = 0;
            if (!IOHelper.Read(reader, ClassName + "::_targetingOption", ref targetingOption))
            {
                return false;
            }
            _targetingOption = (ParticleTargetingOption)targetingOption;

            if (!Vector3Helper.Read(reader, ClassName + "::_offset", ref _offset))
            {
                return false;
            }
            
            if (!IOHelper.Read(reader, ClassName + "::_bRotated", ref _bRotated))
            {
                return false;
            }
            
            if (!IOHelper.Read(reader, ClassName + "::_bUseUserRotation", ref _bUseUserRotation))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bWaitCompletion", ref _bWaitCompletion))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_cacheCount", ref _cacheCount))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bLocal", ref _bLocal))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_slotIndex", ref _slotIndex))
            {
                return false;
            }

            return true;
        }

        public override bool LoadResource()
        {
            // With a null or empty name, nothing is loaded and the call succeeds.
            if (!string.IsNullOrEmpty(_name))
            {
                // A value of -1 is replaced with BattleManager.GetMaxMonsterCount() before
                // loading. The field keeps the resolved number, so later calls and the CacheCount
                // getter no longer see -1. Any other value, including 0, goes to the pool
                // unchanged.
                if (_cacheCount == -1)
                {
                    _cacheCount = BattleManager.GetMaxMonsterCount();
                }

                // A failed load is logged with the name and fails the whole resource step.
                if (!ParticleLoad(Bundles.SkillParticles, _name, _cacheCount))
                {
                    Debug.Log("Not Found File Name : " + _name);
                    return false;
                }
            }

            return true;
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPParticle(this);
        }
    }
}
