using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// Emit State.
    /// </summary>
    public class EnemyStateEmit : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStateEmit( Enemy enemy ) : base( enemy )
        {
        }

        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
            // The remaining count starts at the full EmitCount and goes down by one per emission.
            _enemy.SetCurrentEmitCount( _enemy.EmitCount );
            _enemy.EmitCoolTimer.SetTimer( _enemy.EmitCoolTime );
            _enemy.EmitIntervalTimer.SetTimer( _enemy.EmitInterval );
            _enemy.SetCurrentState( this );
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            // Both timers advance every frame, but only the interval timer decides when an
            // emission happens.
            _enemy.EmitIntervalTimer.Update();
            _enemy.EmitCoolTimer.Update();

            // If you are sending immediately.
            if ( _enemy.EmitInterval <= 0.0f )
            {
                // With no interval set, one enemy is emitted and the state ends at once, whatever
                // EmitCount is.
                _enemy.EmitNextEnemy();
                _enemy.setChangeState( EnemyState.Wait );
            }
            // If the interval is over and the number of emissions remains.
            else if ( _enemy.CurrentEmitCount != 0 && _enemy.EmitIntervalTimer.IsTimeOver() )
            {
                // If the current number is over the existing number in the scene.
                if ( _enemy.DoesNumberOfSpawnedEnemyRemainWithMax() == false )
                {
                    // No further emission happens after this state change.
                    _enemy.setChangeState( EnemyState.Wait );
                    return;
                }

                // A zero-based emission index: with EmitCount 3 and CurrentEmitCount 3, 2, 1 this
                // gives 0, 1, 2.
                int emitNumber = _enemy.EmitCount - _enemy.CurrentEmitCount;
                _enemy.callEmitEnemy( emitNumber );

                _enemy.SetCurrentEmitCount( _enemy.CurrentEmitCount - 1 );

                // If the last emission is completed.
                if ( _enemy.CurrentEmitCount == 0 )
                {
                    _enemy.setChangeState( EnemyState.Wait );
                }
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
