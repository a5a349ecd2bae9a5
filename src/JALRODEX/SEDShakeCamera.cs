/*
 * Defines a camera-shake skill event with a duration, a ShakeCameraType level, a shake count and a
 * per-axis range. These are read after the base entries and given to an SEPShakeCamera.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    public class SEDShakeCamera : SEDFoundation
    {
        private float               _duration;              // 지속 시간
        private ShakeCameraType     _level;							    // 카메라 진동 강도
        private int                 _count = -1;		        // 진동 횟수
        private Vector3             _range = new Vector3(0.05f, 0.1f, 0.05f);  // 흔들림 범위

        #region property

        public float Duration
        {
            get { return _duration; }
        }

        public ShakeCameraType Level
        {
            get { return _level; }
        }

        public int Count
        {
            get { return _count; }
        }

        public Vector3 Range
        {
            get { return _range; }
        }
        #endregion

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

            // The level is stored as an integer and cast to ShakeCameraType.
            int level = 0;
            if (!IOHelper.Read(reader, ClassName + "::_level", ref level))
            {
                return false;
            }
            _level = (ShakeCameraType)level;

            if (!IOHelper.Read(reader, ClassName + "::_count", ref _count))
            {
                return false;
            }
            
            // The range is read last through Vector3Helper. The count of -1 and the range in the
            // field initializers hold only until a Read gets past their entries.
            if (!Vector3Helper.Read(reader, ClassName + "::_range", ref _range))
            {
                return false;
            }
            return true;
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPShakeCamera(this);
        }
    }
}
