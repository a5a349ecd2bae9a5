/*
 * Passes unless the enemy is currently Dead, Pushed, Sleep or Stunned; the table values and
 * predicate are not used.
 */
using System.Collections;
using UnityEngine;

namespace JALRODEX
{
	public class StatusCondition : Condition
	{

	    public StatusCondition() : base() { }

        public new static Condition Creator()
        {
            return new StatusCondition();
        }

        public override void SetProperties(Enemy enemy, ArrayList prop, string predicate)
		{
			base.SetProperties (enemy, prop, predicate);
		}

		public override bool Test()
		{
			// 죽거나 피격이나 자고 있는 상태라면 조건문 거짓때림
			EnemyState state = _enemy.GetCurrentState();
			// Any other state, such as Wait or RunAway, counts as able to act.
			if (state != EnemyState.Dead &&
				state != EnemyState.Pushed &&
				state != EnemyState.Sleep &&
				state != EnemyState.Stunned)
			{
				return true;
			}

			return false;
		}
	}
}
