using UnityEngine;

namespace JALRODEX
{
	/// <summary>
    /// Stuck State.
	/// </summary>
	public class EnemyStateStuck : StateBase
	{
		/// <summary>
		/// Neither stuck-time field is read by this state.
		/// </summary>
		private		float		_curStuckTime;
        private float _maxStuckTime = 0.1f;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="enemy">Enemy.</param>
        public EnemyStateStuck(Enemy enemy) : base(enemy)
		{
		}
		
		/// <summary>
		/// Enter this State.
		/// </summary>
		public override void EnterState()
		{
            _enemy.Animator.Stop("damage");
            _enemy.Animator.Play("damage", 0.1f, PlayMode.StopSameLayer);
			_enemy.SetCurrentState( this );
		}

		/// <summary>
		/// Update this State.
		/// </summary>
		public override void OnUpdate()
		{
            // Returns at once to the previous state; only the damage animation from EnterState
            // marks the stuck frame.
            _enemy.setChangeState(_enemy.GetPreState());
		}

		/// <summary>
		/// Leave this State.
		/// </summary>
		public override void ExitState()
		{
		}
	}
}
