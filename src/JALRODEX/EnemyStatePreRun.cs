/*
 * Moves the enemy toward the stored _run.Destination and keeps broadcasting that destination
 * through EnemyManager while it travels. EnterState starts the run animation and sets the NavAgent
 * speed, halving both while a Slow status changer is active; for example, a Definition.Speed of 4
 * gives an agent speed of 2 under Slow.
 */
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// PreRun State.
    /// </summary>
    public class EnemyStatePreRun : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStatePreRun( Enemy enemy ) : base( enemy )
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
            _enemy.Transform.LookAt( _enemy._run.Destination );
            EnemyManager.Instance.SendEnemyDestChanged( _enemy.EnemyId, _enemy._run.Destination );
            _enemy.SetCurrentState( this );
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            // On arrival the enemy advances to the next way point; otherwise the destination is
            // resent every frame.
            if ( _enemy._run.IsArrived( _enemy.Transform.position ) == true )
            {
                _enemy.NextMoveWayPoint();
            }
            else
            {
                EnemyManager.Instance.SendEnemyDestChanged( _enemy.EnemyId, _enemy._run.Destination );
            }

            _enemy.RotationLerp();
        }

        /// <summary>
        /// Leave this State.
        /// </summary>
        public override void ExitState()
        {
            // Leaving always sends a stop with the current transform, whatever state comes next.
            EnemyManager.Instance.SendEnemyStop( _enemy.EnemyId, _enemy.Transform );
        }
    }
}
