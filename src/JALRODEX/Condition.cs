/*
 * Holds the enemy given to SetProperties and, unless a subclass overrides Test, always evaluates
 * to false.
 */
using System.Collections;
using UnityEngine;

namespace JALRODEX
{
    public class Condition
	{
		protected Enemy _enemy;

        public Condition() {}

        public static Condition Creator()
        {
            return new Condition();
        }

        public virtual void SetProperties(Enemy enemy, ArrayList prop, string predicate)
		{
			_enemy = enemy;
		}

		public virtual bool Test()
		{
			return false;
		}
	}
}
