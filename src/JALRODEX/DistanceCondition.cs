/*
 * Checks the squared distance between the enemy and its target against a threshold, searching for
 * a target first when none is set. The threshold is the target's NavAgent radius plus the table
 * value, squared so it can be compared with sqrMagnitude without a square root.
 */
using System.Collections;
using UnityEngine;

// 거리측정
namespace JALRODEX
{
    public class DistanceCondition : Condition
    {

        // 조건문 에 있는 오른쪽 값 필요한 거리
        private float conditionValue;
        private ParameterOperator<float> _parameterOperator;

        public DistanceCondition() : base() { }

        public new static Condition Creator()
        {
            return new DistanceCondition();
        }

        public override void SetProperties(Enemy enemy, ArrayList prop, string predicate)
        {
            base.SetProperties(enemy, prop, predicate);

            conditionValue = (float)prop[0];
            _parameterOperator = ParameterOperator<float>.CreateParameterOperator(predicate);
        }

        public override bool Test()
        {

            float targetDistance = 0.0f;


	
            if (_enemy.Target == null) {
                _enemy.callFindTarget();
            }
            // 타겟이 없을 경우 타겟 검색후 조건문의 수치를 비교 검색해도 없을시 false
            if (_enemy.Target == null)
            {
                return false;
            }


			// Example: radius 0.5 and value 2 give 2.5, squared to 6.25; with LessThanOrEqual the
			// test passes while the enemy is within 2.5 units.
			targetDistance = _enemy.Target.NavAgent.radius + conditionValue;
            targetDistance *= targetDistance;
            float distance = (_enemy.Transform.position - _enemy.Target.Transform.position).sqrMagnitude;

            _parameterOperator.SetParameters(distance, targetDistance);

            if(_parameterOperator.Test())
            {
                return true;
            }

            return false;
        }
    }
}
