/*
 * Keeps an unscaled per-frame delta, eases Unity's Time.timeScale toward a target, and offsets the
 * local clock to a server time. OnAwake should run before the first OnUpdate so that the first
 * delta is measured from a real starting point. OnUpdate must then run once per frame, because
 * DeltaRealTime is read by the timers, transforms, fades and FPS display in this program, and
 * timeScale only moves inside OnUpdate.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
    public static class TimeHelper
    {
        #region MEMBER VARIABLE
        private static float _lastRealTime = 0.0f;
        private static float _deltaRealTime = 0.0f;
        public static readonly DateTime InitDate = new DateTime(1999, 1, 1, 0, 0, 0);
        private static long _syncTime = 0;
        #endregion

        #region PROPERTY

        // 이전까지 걸린 시간 ( 타임스케일 적용되지 않음 )
        public static float DeltaRealTime { get { return _deltaRealTime; } }

        #endregion

        #region MEMBER FUNCTION

        // Awake()
        public static void OnAwake()
        {
            _lastRealTime = UnityEngine.Time.realtimeSinceStartup;
            _deltaRealTime = 0.0f;
        }

        // Update()
        private static float _timeScale = 1.0f;
        private static float _timeScaleVelocity = 2.0f;

        // Setting
        public static float TimeScaleVelocity
        {
            set { _timeScaleVelocity = value; }
        }

        // #1
        public static void SetTimeScale(float timeScale)
        {
            // Only sets the target; Time.timeScale moves toward it in OnUpdate at
            // TimeScaleVelocity units per real second. Example: going from 1 to 0 at the default
            // velocity of 2 takes 0.5 real seconds.
            _timeScale = timeScale;
        }

        // #2
        public static void SetTimeScaleImmediately(float timeScale)
        {
            _timeScale = timeScale;
            // Both values are set together, so OnUpdate sees no difference and leaves timeScale
            // alone.
            UnityEngine.Time.timeScale = timeScale;
        }

        // #3
        public static void OnUpdate()
        {
            float currentRealTime = UnityEngine.Time.realtimeSinceStartup;
            _deltaRealTime = currentRealTime - _lastRealTime;
            _lastRealTime = currentRealTime;

            // 타임스케일 갱신
            if (_timeScale != UnityEngine.Time.timeScale)
            {
                // # 감소
                if (_timeScale < UnityEngine.Time.timeScale)
                {
                    UnityEngine.Time.timeScale -= _timeScaleVelocity * _deltaRealTime;

                    // 원하는 타임스케일은 넘어갔다
                    UnityEngine.Time.timeScale = UnityEngine.Time.timeScale < _timeScale ? _timeScale : UnityEngine.Time.timeScale;
                }
                // # 증가
                else if (_timeScale > UnityEngine.Time.timeScale)
                {
                    UnityEngine.Time.timeScale += _timeScaleVelocity * _deltaRealTime;

                    // 원하는 타임스케일이 넘어갔다
                    UnityEngine.Time.timeScale = UnityEngine.Time.timeScale > _timeScale ? _timeScale : UnityEngine.Time.timeScale;
                }
            }
        }

        // 현재 시간 설정
        public static void SetSyncTime(DateTime serverTime)
        {
            // Stores the offset in ticks between the given server time and the local clock. Now
            // adds this offset back, so later reads follow the server time while the local clock
            // advances.
            _syncTime = serverTime.Ticks - DateTime.Now.Ticks;
        }

        // 현재 시간 얻기
        public static DateTime Now
        {
            get { return DateTime.Now.AddTicks(_syncTime); }
        }
        #endregion
    }
}
