/*
 * Moves a particle effect toward a target unit each frame and, when it reaches the target on the
 * horizontal plane or the target is gone, destroys the particle and passes itself to the
 * completion callback so the caller can read BloodsuckPoint. SetInfo must run before the caller
 * drives OnUpdate once per frame. SetInfo starts the effect in Trace. ChangeStateToTrace moves it
 * from Up to Trace.
 */
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// 흡혈 이펙트를 대상에게 이동시키고 도착하면 회복 처리를 알림
    /// </summary>
    public class BloodSuckingHelper
    {
        /// <summary>
        /// This is a squared distance, so arrival means the two points are within about 0.316 units
        /// of each other (the square root of 0.1).
        /// </summary>
        private const float MarginSqrMagnitude = 0.1f;
        private const float UpTime = 0.5f; //타겟에게 되돌아가기전 이동시킬 위치이동 시간

        SkillUser _target;
        ParticleHelper _particle;
        BloodSuckingState _state;    //이펙트의 이동 상태
        float _bloodsuckPoint; //회복량
        System.Action<BloodSuckingHelper> _action;
        float _speed;

        Timer _upTimer = new Timer();

        public float BloodsuckPoint { get { return _bloodsuckPoint; } }

        public void SetInfo(Vector3 currPos, SkillUser target, ParticleHelper particle, System.Action<BloodSuckingHelper> action, float bloodsuckPoint)
        {
            this._target = target;
            this._particle = particle;
            this._state = BloodSuckingState.Trace;
            this._action = action;
            this._bloodsuckPoint = bloodsuckPoint;
            // Speed restarts at 1 on every SetInfo, so a reused helper begins slowly again.
            this._speed = 1;
        }

        public void OnUpdate()
        {
            // This runs before the null checks and may call Finish, which clears _particle; the
            // particle check below then stops any movement that frame.
            CheckDistanceToTarget();

            if (_target == null)
            {
                Finish();
                return;
            }

            if (_particle == null)
            {
                return;
            }

            switch (_state)
            {
                case BloodSuckingState.Up: UpdateStateUp(); break;
                case BloodSuckingState.Trace: UpdateStateTrace(); break;
            }
        }

        public void ChangeStateToTrace(object sender)
        {
            if (_state == BloodSuckingState.Up)
            {
                _state = BloodSuckingState.Trace;
            }
        }

        private void CheckDistanceToTarget()
        {
            if (_target == null || _particle == null)
                return;

            // Height is dropped so that only the horizontal distance counts. The gap in height
            // toward the point Trace aims at never blocks arrival.
            Vector3 targetPos = new Vector3(_target.Transform.position.x, 0, _target.Transform.position.z);
            Vector3 particlePos = new Vector3(_particle.Transform.position.x, 0, _particle.Transform.position.z);

            if ((targetPos - particlePos).sqrMagnitude < MarginSqrMagnitude)
            {
                Finish();
            }
        }

        private void UpdateStateUp()
        {
            _particle.Transform.LookAt(_target.Transform.position);
            Vector3 newPos = _particle.Transform.position + new Vector3(_particle.Transform.forward.x * Time.deltaTime, 0, _particle.Transform.forward.z * Time.deltaTime);
            // Height is multiplied by (1 + deltaTime) each frame, so a particle at height 0 stays
            // there while a raised one keeps climbing.
            newPos.y += (newPos.y * Time.deltaTime);
            _particle.Transform.position = newPos;

            Debug.Log(_particle.Transform.position);
        }

        private void UpdateStateTrace()
        {
            // Speed grows by 10 per second: after 0.5 s it is 1 + 5 = 6 units per second.
            _speed += Time.deltaTime * 10;
            // The aim point is the target's x and z, with a world height of half the NavAgent
            // height.
            _particle.Transform.LookAt(new Vector3(_target.Transform.position.x, _target.NavAgent.height / 2, _target.Transform.position.z));

            _particle.Transform.position = _particle.Transform.position + _particle.Transform.forward * Time.deltaTime * _speed;
        }

        /// <summary>
        /// Clearing _particle after destroying it keeps a later call from destroying it twice. The
        /// callback then receives this helper.
        /// </summary>
        private void Finish()
        {
            if (_particle != null)
            {
                _particle.DestroyParticle(true);
                _particle = null;
            }

            if (_action != null)
            {
                _action(this);
            }

            _upTimer.StopTimer();
        }
    }
}
