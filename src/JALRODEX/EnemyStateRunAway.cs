/*
 * Flees toward the stored _run.Destination at the definition speed, with both speed and the run
 * animation halved under Slow, and marks the enemy as running away while raising its fleeing
 * count. Each frame it updates FleeingTimer and returns to Wait on arrival, or when the timer
 * expires if a fleeing timer exists. Otherwise it resends the destination. ExitState clears the
 * running-away flag and sends a stop.
 */
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// RunAway State.
    /// </summary>
    public class EnemyStateRunAway : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStateRunAway( Enemy enemy ) : base( enemy )
        {
        }

        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
            _enemy.Animator.Play( "run", 0.15f, PlayMode.StopAll );
            bool	isStatusChanged = _enemy.getIsStatusChanged( StatusChangerType.Slow );
            _enemy.Animator.SetSpeed( "run", isStatusChanged ? 0.5f : 1.0f );
            _enemy.NavAgent.speed = _enemy.Definition.Speed * ( isStatusChanged ? 0.5f : 1.0f );
            _enemy.SetDestination( _enemy._run.Destination );
            _enemy._run.SetRetargetingTime( -1.0f );

            _enemy.IsOntheRunAway = true;
            _enemy.IncreaseFleeingCount();

            EnemyManager.Instance.SendEnemyDestChanged( _enemy.EnemyId, _enemy._run.Destination );

            _enemy.SetCurrentState( this );
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            _enemy.FleeingTimer.Update();

            if ( _enemy._run.IsArrived( _enemy.Transform.position ) == true )
            {
                _enemy.setChangeState( EnemyState.Wait );
            }
            else
            {
                if ( _enemy.HasFleeingTimer() == true )
                {
                    if ( _enemy.FleeingTimer.IsTimeOver() == true )
                    {
                        _enemy.setChangeState( EnemyState.Wait );
                    }
                }

                // This rebroadcast also runs on the frame the fleeing timer expires, after Wait
                // has been requested.
                EnemyManager.Instance.SendEnemyDestChanged( _enemy.EnemyId, _enemy._run.Destination );
            }

            // Turn toward the moving direction
            if ( _enemy.NavAgent.velocity != Vector3.zero )
            {
                // A zero velocity is skipped because LookRotation cannot build a rotation from it.
                // The turn eases at 4 times deltaTime per frame, which at 60 frames per second is
                // about 0.067 of the remaining angle.
                Quaternion      tempQuaternion;
                tempQuaternion = Quaternion.LookRotation( _enemy.NavAgent.velocity, Vector3.up );						
                _enemy.Transform.rotation = Quaternion.Lerp(
                    _enemy.Transform.rotation,
                    tempQuaternion ,
                    Time.deltaTime * 4.0f );
            }
        }

        /// <summary>
        /// Leave this State.
        /// </summary>
        public override void ExitState()
        {
            // The flag is cleared and a stop is sent on every exit, whether the exit came from
            // arrival, timeout or a telegram.
            _enemy.IsOntheRunAway = false;
            EnemyManager.Instance.SendEnemyStop( _enemy.EnemyId, _enemy.Transform );
        }
    }
}
