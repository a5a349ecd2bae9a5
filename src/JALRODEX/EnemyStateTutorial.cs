using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// Tutorial State.
    /// </summary>
    public class EnemyStateTutorial : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStateTutorial( Enemy enemy ) : base( enemy )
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
            // Stays idle until the play mode leaves Tutorial; base.OnUpdate is not called.
            if( Sharing.GetCurrentGamePlayMode() != GamePlayMode.Tutorial )
            {
                _enemy.setChangeState( EnemyState.Wait );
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
