using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// Dead State.
    /// </summary>
    public class EnemyStateDead : StateBase
    {
        /// <summary>
        /// Flag whether the push had been completed.
        /// </summary>
        private bool		wasPushedEnd;
    
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStateDead( Enemy enemy ) : base( enemy )
        {
        }

        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
            // The dead delay is seeded from the length of the "dead" clip, so the object is not
            // hidden before the death animation has played out.
            _enemy.ResetDeadDelayTime( _enemy.Animator.GetClipTime( "dead" ) );
            _enemy.callClearAllStatusChangers();
            _enemy.RemoveDamageChangerSlowAdded();

            // Handing the enemy back to its pool owner happens before it is removed from the
            // manager, while it is still registered.
            if ( _enemy.callOnPoolObjectReturn != null )
                _enemy.callOnPoolObjectReturn( _enemy );

            // Removing from the management list before broadcasting the death keeps other systems
            // from treating this enemy as live after the message goes out.
            EnemyManager.Instance.RemoveEnemy( _enemy );								// Remove from the management list
            EnemyManager.Instance.SendEnemyDead( _enemy.EnemyId );						// Dead sends
            EnemyManager.Instance.SetLastEnemyAttacked( false );						// Last Attacked Enemy Setting
            EnemyManager.Instance.SetLastEnemy( _enemy );              					// Last Enemy Setting
            wasPushedEnd = false;														// Reset push flag
            // The agent is resumed so a knockback still in progress can carry the corpse until the
            // push velocity reaches zero.
            _enemy.Resume();															// NavMesh Move starts.

            _enemy.Shadow.SetActive( false );											// Shadow display OFF
            _enemy.StopSkill();															// Skill termination

            _enemy.Animator.Play( "dead", 0.1f, PlayMode.StopAll );                     // Dead animation playback

            _enemy.HideHPGauge();                                                       // HP Close gauge
            _enemy.SetSelectedRandomAction( EnemyActionType.Invalid );					// Delete selected action
            _enemy.OffAllBehavior();													// Initialize Behavior

            // Middle boss death process
            EnemyManager.Instance.DeadMidddleBoss( _enemy.IsMiddleBoss );

            // I add a dead count.
            Sharing.IncreaseDeadEnemyCount();

            // Dead Transmission
            Squad.SendPlayerDeadEnemyCount();

            // Fade target per enemy kind: 5.0 for a middle boss, 2.0 otherwise; the value is
            // passed straight to FadeOut.
            float		targetAlpha = 0.0f;

            if ( _enemy.IsMiddleBoss == true )
            {
                targetAlpha = 5.0f;
            }
            else
            {
                targetAlpha = 2.0f;
            }

            _enemy.ColorChanger.FadeOut(_enemy.gameObject, targetAlpha);

            // Marked as current only after every death side effect has run.
            _enemy.SetCurrentState( this );
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            // Read every frame; a zero vector means the push has finished.
            Vector3		pushVelocity = _enemy._pushInfo.GetVelocity();

            // While the NavMesh is OFF
            if ( _enemy.NavAgent.enabled == false )
            {
                // Mark the end of push.
                wasPushedEnd = true;
            }
            // When there is no push speed
            else if ( pushVelocity == Vector3.zero )
            {
                // Mark the end of push.
                wasPushedEnd = true;

                // NavMesh OFF
                _enemy.NavAgent.enabled = false;

                // Runs only on the frame the agent is switched off, so this flag is set once per
                // death.
                EnemyManager.Instance.SetLastEnemyAttacked(true);					// Last Attacked Enemy Setting
            }
            else
            {
                // Always true in this branch, because the first branch catches a disabled agent.
                if ( _enemy.NavAgent.enabled == true )
                {
                    _enemy.NavAgent.Move( pushVelocity * Time.deltaTime );
                }
                // Faces against the push so the body looks knocked backwards.
                _enemy.RotationLerp( -pushVelocity, 10.0f );
            }

            // When the push animation is completed...
            if ( wasPushedEnd )
            {
                // Nothing counts down until the push has ended, so the delay starts when the body
                // stops sliding.
                if ( _enemy.IsDeadDelayTimeover() )
                {
                    // Deactivate game object once the fade has completed.
                    if ( _enemy.ColorChanger.IsCompleted == true )
                    {
                        // The object is deactivated only once both the dead delay and the fade are
                        // done; until then the state keeps updating.
                        _enemy.gameObject.SetActive( false );
                    }
                }
                else
                {
                    _enemy.UpdateDeadDelayTime();
                    // Called every frame while the delay is still running.
                    EnemyManager.Instance.SetClearWaveToEnemy();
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
