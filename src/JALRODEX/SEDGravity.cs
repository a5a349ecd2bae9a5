/*
 * Defines a gravity skill event: a hold duration, an initial speed and acceleration, a pooling
 * flag, and whether to head to the center. All are read from text after the base entries and
 * handed to an SEPGravity by CreatePlayer.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    public class SEDGravity : SEDFoundation
    {
        private bool          _directionCenter; // 중점으로
        /// <summary>
        /// 중력 파라미터
        /// </summary>
        private float           _duration       = 20.0f;   // 대상 고정 시간
        private float           _speed          = 10.0f;   // 초기 이동 속도
        private float           _accel          = 10.0f;   // 초기 가속도

        private bool            _bPool          = true;   // 풀링

        public float Duration
        { get { return _duration; } }
        public float Speed
        { get { return _speed; } }
        public float Accel
        { get { return _accel; } }
        public bool IsPool
        { get { return _bPool; } }
        public bool DirectionCenter
        { get { return _directionCenter; } }

        /// <summary>
        /// Entries are read as duration, speed, accel, pool flag, then center flag. The center flag
        /// comes last even though it is declared first, so the data must follow this read order
        /// rather than the field order.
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

            if (!IOHelper.Read(reader, ClassName + "::_speed", ref _speed))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_accel", ref _accel))
            {
                return false;
            }

            if(!IOHelper.Read(reader, ClassName + "::_bPool", ref _bPool))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_directionCenter", ref _directionCenter))
            {
                return false;
            }

            return true;
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPGravity(this);
        }
    }
}
