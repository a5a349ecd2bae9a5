/*
 * Defines a move skill event: the time before repositioning starts, a distance, a speed and an
 * immediate-move flag. They are read after the base entries and handed to an SEPMove.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    public class SEDMove : SEDFoundation
    {
        /// <summary>
        /// Declared first but read last, after speed.
        /// </summary>
        private bool            _bImmediately   = false;   // 즉시 타겟의 위치로 이동

        /// <summary>
        /// 밀어내기 파라미터
        /// </summary>
        private float           _duration       = 0.4f;    // 스킬이 발동되어 위치를 바꾸기 시작하는 시간
        private float           _distance       = 0.5f;    // (미사용) 이동할 거리
        private float           _speed          = 1.0f;    // (미사용) 유닛이 움직일 속도

        #region property

        public float Duration
        {
            get { return _duration; }
        }

        public float Distance
        {
            get { return _distance; }
        }

        public float Speed
        {
            get { return _speed; }
        }

        public bool IsImmediately
        {
            get { return _bImmediately; }
        }
        #endregion

        /// <summary>
        /// Distance and speed are read in their slots like the other values. Data must therefore
        /// carry all four entries in the order duration, distance, speed, immediate flag, or the
        /// later ones misalign.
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

            if (!IOHelper.Read(reader, ClassName + "::_distance", ref _distance))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_speed", ref _speed))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bImmediately", ref _bImmediately))
            {
                return false;
            }
            return true;
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPMove(this);
        }
    }
}
