/*
 * Defines an aggro-lure skill event that carries only a duration, read after the base entries and
 * handed to an SEPLureAggro.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// 어그로 유인
    /// </summary>
    public class SEDLureAggro : SEDFoundation
    {
        /// <summary>
        /// 어그로유인 파라미터
        /// </summary>
        private float               _duration       = 20.0f;   // 어그로유인 시간

        #region
        public float Duration
        {
            get { return _duration; }
        }
        #endregion

        /// <summary>
        /// A missing duration entry fails the whole read, even though the field has a default.
        /// </summary>
        public override bool Read(TextReader reader)
        {
            if (!base.Read(reader))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_duration", ref _duration))
            {
                return false;
            }

            return true;
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPLureAggro(this);
        }
    }
}
