using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// 起動直後状態.
    /// </summary>
    public class EnemyStateJustActivated : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStateJustActivated( Enemy enemy ) : base( enemy )
        {
        }

        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
            // Runs once; the next update moves straight on to PreWait.
            _enemy.LookAtFirstPosition();
            _enemy.SetCurrentState( this );
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            _enemy.setChangeState( EnemyState.PreWait );
        }

        /// <summary>
        /// Leave this State.
        /// </summary>
        public override void ExitState()
        {
        }
    }
}
