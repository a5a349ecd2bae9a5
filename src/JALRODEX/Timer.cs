/*
 * Counts a time value down from SetTimer to zero, scaled by a speed factor and using either scaled
 * frame time or TimeHelper.DeltaRealTime. The owner must call Update once per frame. When the time
 * reaches zero, the timer deactivates, marks itself finished and invokes the callback set by
 * SetTimeOverAction with its stored sender. Pause and Resume only gate Update and do not touch the
 * active flag.
 */
using UnityEngine;
using System;

namespace JALRODEX
{
    public class Timer
    {
        // 시간 값
        private float leftTime;
        private float maxTime;

        private bool isActive;
        private bool didTimeFinish;
        private bool doesRealTimeDeltaUse;
        private float speed = 1f;

        public float LeftTime
        {
            get { return leftTime; }
        }

        public float ElapsedTime
        {
            get { return maxTime - leftTime; }
        }

        public float MaxTime
        {
            get { return maxTime; }
        }

        public float Ratio
        {
            // Float division: if maxTime is 0, as before any SetTimer call, this gives NaN or
            // infinity rather than throwing.
            get { return leftTime / maxTime; }
        }

        public float InverseRatio
        {
            get { return 1f - leftTime / maxTime; }
        }

        public bool IsActive
        {
            get { return isActive; }
        }

        public bool DoesRealTimeDeltaUse
        {
            get { return doesRealTimeDeltaUse; }
            set { doesRealTimeDeltaUse = value; }
        }

        public void SetTimer(float time)
        {
            // Restarts from full and clears the finished flag, but leaves the paused flag as it
            // is, so a paused timer stays paused.
            leftTime = maxTime = time;
            isActive = true;
            didTimeFinish = false;
        }

        public void StopTimer()
        {
            isActive = false;
            didTimeFinish = false;
        }

        public void SetSpeed(float speed) { this.speed = speed; }

        public void Update()
        {
            if (!isActive)
                return;

            if (isPause) return;

            if (doesRealTimeDeltaUse)
            {
                leftTime -= TimeHelper.DeltaRealTime * speed;
            }
            else
            {
                leftTime -= Time.deltaTime * speed;
            }
            
            // 넘어가면 안된다.
            if (leftTime <= 0)
            {
                // Any overshoot, for example 0.1 left minus a step of 0.3, is clamped to 0 so
                // LeftTime never goes negative. This branch runs only once, because isActive is
                // cleared here.
                leftTime = 0f;
                isActive = false;
                didTimeFinish = true;

                // 적용시킨다!
                if (onTimeOver != null)
                    onTimeOver(this.sender);
            }
        }

        public bool IsTimeOver()
        {
            return didTimeFinish;
        }

        public float GetTimeRatio()
        {
            return leftTime / maxTime;
        }

        private Action<object> onTimeOver;
        private object sender;

        public void SetTimeOverAction(object sender, Action<object> action)
        {
            this.sender = sender;
            this.onTimeOver = action;
        }

        private bool isPause = false;

        public void Resume()
        {
            isPause = false;
        }

        public void Pause()
        {
            isPause = true;
        }
        
    }
}
