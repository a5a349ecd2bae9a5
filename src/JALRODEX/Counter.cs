/*
 * Accumulates scaled frame time into a float while unpaused. The owner must call Update once per
 * frame, and must call Resume before any time is counted, because a new Counter starts paused.
 */
using UnityEngine;

namespace JALRODEX
{
    public class Counter
    {
        private float _count;
        private bool _isPause = true;   // 이거 false 들어가면 넘 힘들엉


        public float Count
        {
            get { return _count; }
        }

        public bool IsPause
        {
            get { return _isPause; }
        }

        public void Init(float initailCount = 0)
        {
            _count = initailCount;
        }

        public void Resume()
        {
            _isPause = false;
        }

        public void Pause()
        {
            _isPause = true;
        }

        public void Reset()
        {
            _count = 0;
        }

        public void Update()
        {
            if (_isPause)
                return;

            // Uses Time.deltaTime, so the count follows Time.timeScale.
            _count += Time.deltaTime;
        }
    }
}
