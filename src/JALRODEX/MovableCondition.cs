/*
 * Passes only when the enemy's definition speed is above zero and its NavAgent is enabled; the
 * table values and predicate are not used.
 */
using System.Collections;
using UnityEngine;

namespace JALRODEX
{
    public class MovableCondition : Condition
    {

        public MovableCondition() : base() { }

        public new static Condition Creator()
        {
            return new MovableCondition();
        }

        public override void SetProperties(Enemy enemy, ArrayList prop, string predicate)
        {
            base.SetProperties(enemy, prop, predicate);
        }

        public override bool Test()
        {
            if(_enemy.Definition.Speed <= 0f) {
                return false;
            }

            if(!_enemy.NavAgent.enabled) {
                return false;
            }

            return true;
        }
    }
}
