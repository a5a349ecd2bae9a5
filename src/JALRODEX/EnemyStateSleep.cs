using System;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Sleep State.
	/// </summary>
	public class EnemyStateSleep : StateBase
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="enemy">Enemy.</param>
        public EnemyStateSleep( Enemy enemy ) : base( enemy )
		{
		}

		/// <summary>
		/// Enter this State.
		/// </summary>
		public override void EnterState()
		{
			// Idle wait of 2 to 4 seconds when DoesUseDestWaitTime is set.
			_enemy.Animator.Play( "idle", 0.15f, PlayMode.StopSameLayer );

			if ( _enemy.DoesUseDestWaitTime == true )
			{
				_enemy.DestWaitTime = Time.time + UnityEngine.Random.Range( 2.0f, 4.0f );
			}
			else
			{
				_enemy.DestWaitTime = 0.0f;
			}
			_enemy.SetCurrentState( this );
		}

		/// <summary>
		/// Update this State.
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();

			// If the update lock flag is ON.
            if ( _enemy.DoesSubUpdateLock == true )
			{
				// If the waiting time is in use.
				if ( _enemy.DoesUseDestWaitTime == true )
				{
					// Leaves only once the randomised wait has passed.
					if ( Time.time >= _enemy.DestWaitTime )
					{
						// Wait State transition
                        _enemy.setChangeState( EnemyState.Wait );
					}
				}
				else
				{
					// Wait State transition
                    _enemy.setChangeState( EnemyState.Wait );
				}
			}

            // Enemy type 6 does not face its target while in this state.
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
