using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// Stunned State.
    /// </summary>
    public class EnemyStateStunned : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStateStunned( Enemy enemy ) : base( enemy )
        {
        }
    
        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
            // The path is cleared so the agent does not keep walking while stunned.
            _enemy.NavAgent.ResetPath();							// Clear path
            // Unlike other states, the current state is not set here.
            _enemy.Animator.Play( "idle", 0.3f, PlayMode.StopAll );
        }
    
        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
        }
    
        /// <summary>
        /// Leave this State.
        /// </summary>
        public override void ExitState()
        {
        }
    }
}
