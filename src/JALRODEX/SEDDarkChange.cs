/*
 * Defines a dark-transformation skill event with a duration and a particle name, both read from
 * text after the shared base entries.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// 암흑변신의 SED
    /// </summary>
    public class SEDDarkChange : SEDFoundation
    {
        /// <summary>
        /// 암흑변신 파라미터
        /// </summary>
        private float           _duration       = 0.6f;        // 암흑변신 지속시간
        private string          _particleName   = "DarkChange";// 이펙트 이름 

        #region property
        public float Duration
        {
            get { return _duration; }
        }

        public string ParticleName
        {
            get { return _particleName; }
        }
        #endregion

        /// <summary>
        /// This class overrides neither LoadResource nor CreatePlayer, so the base versions apply:
        /// nothing is preloaded here, and the player built is a plain SEPFoundation.
        /// </summary>
        public override bool Read(TextReader reader)
        {
            if (!base.Read(reader))
            {
                return false;
            }
             
            if (!IOHelper.Read(reader, ClassName +  "::_duration", ref _duration))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_particleName", ref _particleName))
            {
                return false;
            }
            return true;
        }
    }
}
