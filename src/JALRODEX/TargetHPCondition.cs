/*
 * Same percentage comparison as the enemy's own HP check, but applied to the current target's
 * hitpoint ratio; unlike the distance condition, it does not search for a target.
 */
using System.Collections;
using UnityEngine;

// HP 검사
namespace JALRODEX
{
    public class TargetHPCondition : Condition
    {
        private float conditionValue; // 조건문 에 있는 오른쪽 값 필요하는 HP
        private ParameterOperator<float> _parameterOperator;

        public TargetHPCondition() : base() { }

        public new static Condition Creator()
        {
            return new TargetHPCondition();
        }

        public override void SetProperties(Enemy enemy, ArrayList prop, string predicate)
        {
            base.SetProperties(enemy, prop, predicate);
            conditionValue = (float)prop[0];

            _parameterOperator = ParameterOperator<float>.CreateParameterOperator(predicate);
        }

        public override bool Test()
        {
            // 수치 100% * 0.01
            float conditionRatio = conditionValue * 0.01f;

            // Example: a value of 50 with GreaterThanOrEqual passes while the target has at least
            // half its hitpoints. Target is dereferenced directly, so it must be set before Test
            // runs.
            _parameterOperator.SetParameters(Mathf.Clamp(_enemy.Target.HitpointRatio, 0f, 1f), conditionRatio);

            if (_parameterOperator.Test())
            {
                return true;
            }

            return false;
        }
    }

}
