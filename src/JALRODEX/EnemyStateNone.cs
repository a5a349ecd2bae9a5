using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// None State.
    /// </summary>
    public class EnemyStateNone : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStateNone( Enemy enemy ) : base( enemy )
        {
        }

        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
            // Idle animation with no further logic; the enemy stays here until a message or an
            // outside call moves it.
            _enemy.Animator.Play( "idle", 0.15f, PlayMode.StopSameLayer );
            _enemy.SetCurrentState( this );
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
        }

        /// <summary>
        /// Leave this State.
        /// </summary>
        public override void ExitState()
        {
        }
    }
}
