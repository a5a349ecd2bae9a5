/*
 * Compares the enemy's hitpoint ratio, clamped to 0–1, with a table percentage, using the operator
 * named by the predicate.
 */
using System.Collections;
using UnityEngine;

// HP 검사
namespace JALRODEX
{
    public class HPCondition : Condition
    {
        private float conditionValue; // 조건문 에 있는 오른쪽 값 필요하는 HP
        private ParameterOperator<float> _parameterOperator ;

        public HPCondition() : base() { }

        public new static Condition Creator() 
        {
            return new HPCondition();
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
        
            // The table value is a percentage, so 30 becomes 0.3; with LessThanOrEqual and
            // HitpointRatio 0.25 the test passes, and a ratio above 1 is clamped to 1.
            _parameterOperator.SetParameters(Mathf.Clamp(_enemy.HitpointRatio, 0f, 1f), conditionRatio);

            if (_parameterOperator.Test())
            {
                return true;
            }

            return false;
        }
    }
}
