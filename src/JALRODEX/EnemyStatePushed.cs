/*
 * Slides the enemy each frame along the push velocity taken from _pushInfo while the damage
 * animation plays, and returns the enemy to Wait once that velocity reaches zero.
 */
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// Pushed State.
    /// </summary>
    public class EnemyStatePushed : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStatePushed( Enemy enemy ) : base( enemy )
        {
        }

        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
            _enemy.Resume();
            // Stopping the clip and then playing it without a cross-fade restarts "damage" from
            // its beginning, even if it was already playing.
            _enemy.Animator.Stop( "damage" );
            _enemy.Animator.PlayNoCrossFade( "damage" );
            _enemy.SetCurrentState( this );
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            Vector3		pushVelocity = _enemy._pushInfo.GetVelocity();

            // 押し出し速度がなくなったら次の状態にします.
            if ( pushVelocity == Vector3.zero )
            {
                _enemy.setChangeState( EnemyState.Wait );
            }
            else
            {
                _enemy.NavAgent.Move( pushVelocity * Time.deltaTime );
                // Facing along the negated velocity turns the enemy back toward the direction the
                // push came from, at a lerp rate of 10.
                _enemy.RotationLerp( -pushVelocity, 10.0f );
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
