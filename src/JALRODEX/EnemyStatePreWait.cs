using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// PreWait State.
    /// </summary>
    public class EnemyStatePreWait : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStatePreWait( Enemy enemy ) : base( enemy )
        {
        }

        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
            _enemy.Animator.Play( "idle", 0.15f, PlayMode.StopSameLayer );
            _enemy.SetCurrentState( this );
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
            // Wait is requested every frame, so the sleep checks below never delay the transition.
            base.OnUpdate();

            // Wait State transition
            _enemy.setChangeState( EnemyState.Wait );

            // Hibernation update lock flag is ON?
            if ( _enemy.DoesSubUpdateLock == true )
            {
                // Sleeping time only runs down while the update lock is on.
                _enemy.LeftSleepingTime -= Time.deltaTime;
                if ( _enemy.LeftSleepingTime <= 0.0f )
                {
                    // Wait State transition
                    _enemy.setChangeState( EnemyState.Wait );
                }
                else if ( _enemy.IsTargetInAwokenRadius() == true )
                {
                    // Wait State transition
                    _enemy.setChangeState( EnemyState.Wait );
                }
            }

            // Enemy type 6 never turns toward its target.
            if( _enemy.Definition.EnemyType != 6 )
            {
                _enemy.callLookTarget();
            }
        }

        /// <summary>
        /// Leave this State.
        /// </summary>
        public override void ExitState()
        {
        }
    }
}
