/*
 * Interpolates a value from a start to a target over a duration, using an internal Timer for the
 * elapsed fraction. Update must be called each frame: it advances the internal timer and blends
 * the two values by the remaining ratio. When the value reaches or passes the target in the chosen
 * direction, it snaps to the target, deactivates and invokes the callback given to
 * SetTimeOverAction. OnTimerEnd repeats the same end check and can be called from outside.
 */
using UnityEngine;
using System;

namespace JALRODEX
{
    public class Timer2
    {
        // 개인
        private float _startValue;
        private float _targetValue;
        private float _currentValue;
        private float _delta;
        private bool _isActive;
        private bool _isInverseDirection;



        public bool IsActive
        {
            get { return _isActive; }
        }

        public float CurrentValue
        {
            get { return _currentValue; }
        }

        public void SetTimer(float startValue, float targetValue, float time = 1)
        {
            _startValue = startValue;
            _targetValue = targetValue;
            _currentValue = _startValue;
            _isActive = true;

            // Chooses which comparison ends the run: a falling value ends at or below the target,
            // a rising one at or above it. Equal start and target count as rising and end on the
            // first Update.
            _isInverseDirection = _startValue > _targetValue ? true : false;

            _internalTimer.SetTimer(time);
        }

        // 공용
        private Timer _internalTimer = new Timer();

        public void OnTimerEnd(object other)
        {
            if (_isInverseDirection)
            {
                if (_currentValue <= _targetValue)
                {
                    _currentValue = _targetValue;
                    _isActive = false;
                    if (onTimeOver != null)
                        onTimeOver(this.sender);
                }
            }
            else
            {
                if (_currentValue >= _targetValue)
                {
                    _currentValue = _targetValue;
                    _isActive = false;
                    if (onTimeOver != null)
                        onTimeOver(this.sender);
                }
            }
        }

        private Action<object> onTimeOver;
        private object sender;

        public void SetTimeOverAction(object sender, Action<object> action)
        {
            this.sender = sender;
            this.onTimeOver = action;
        }

        public void Update()
        {
            if (!_isActive)
                return;

            _internalTimer.Update();
            float leftTime = _internalTimer.LeftTime;
            float maxTime = _internalTimer.MaxTime;
            // Linear blend by the remaining ratio r = leftTime / maxTime. With start 10, target 20
            // and r = 0.25, the value is 20*0.75 + 10*0.25 = 17.5. When the internal timer reaches
            // zero, r is 0 and the value equals the target.
            _currentValue = _targetValue * (1f - (leftTime / maxTime)) + _startValue * (leftTime / maxTime);

            if (_isInverseDirection)
            {
                if (_currentValue <= _targetValue)
                {
                    _currentValue = _targetValue;
                    _isActive = false;
                    if (onTimeOver != null)
                        onTimeOver(this.sender);
                }
            }
            else
            {
                if (_currentValue >= _targetValue)
                {
                    _currentValue = _targetValue;
                    _isActive = false;
                    if (onTimeOver != null)
                        onTimeOver(this.sender);
                }
            }
        }
    }
}
