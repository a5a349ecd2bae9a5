/*
 * Defines a script-defined skill event carrying one integer case. The case is read after the base
 * entries and passed unchanged to an SEPScriptDefined through CreatePlayer.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    public class SEDScriptDefined : SEDFoundation
    {
        private int _case;

        #region property

        public int Case
        {
            get { return _case; }
        }
        #endregion

        public override bool Read(TextReader reader)
        {
            if (!base.Read(reader))
            {
                return false;
            }

            // A missing case entry fails the whole read.
            if (!IOHelper.Read(reader, ClassName + "::_case", ref _case))
            {
                return false;
            }

            return true;
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPScriptDefined(this);
        }
    }
}
