/*
 * Defines a target-selection skill event: select all or not, monsters or party members, whether to
 * apply bounds, and a SkillBounds block. These are read after the base entries and given to an
 * SEPSelectTarget.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    public class SEDSelectTarget : SEDFoundation
    {
        private bool            _bAll           = false;   // 모두 선택
        private bool            _bUsingBounds   = false;    // Bound 적용여부
        private bool            _bTargeting     = true;    // true : 몬스터, false : 파티원
        private SkillBounds     _bounds;                   // SkillPosition의 정보를 사용

        #region property

        public bool IsAll
        {
            get { return _bAll; }
        }

        public bool IsTargeting
        {
            get { return _bTargeting; }
        }

        public bool IsUsingBounds
        {
            get { return _bUsingBounds; }
        }

        public SkillBounds Bounds
        {
            get { return _bounds; }
        }
        #endregion


        /// <summary>
        /// The flags are read as all, targeting, then bounds flag, which differs from the
        /// declaration order. The bounds block is always read by SkillBounds.Create, even when the
        /// bounds flag is false, and a null result fails the read.
        /// </summary>
        public override bool Read(TextReader reader)
        {
            if (!base.Read(reader))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bAll", ref _bAll))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bTargeting", ref _bTargeting))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bUsingBounds", ref _bUsingBounds))
            {
                return false;
            }

            if ((_bounds = SkillBounds.Create(reader)) == null)
            {
                return false;
            }

            return true;
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPSelectTarget(this);
        }
    }
}
