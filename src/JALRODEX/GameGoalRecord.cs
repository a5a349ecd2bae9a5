/*
 * Holds one goal's title, result type and success test, where the test is a delegate supplied at
 * Initialize.
 */
using System;

namespace JALRODEX
{
    // 결과창에 들어가는 임무 정보의 record이다.
	public class GameGoalRecord
	{
        // 임무 이름.
		private string _name;
		public string GoalTitle { get { return _name; } }

		private int _resultType;
		public int ResultType { get { return _resultType; } }

        private Func<bool> _condition;

		public GameGoalRecord() { }

        public void Initialize(string name, int resultType, Func<bool> condition)
        {
            _name = name;
            _resultType = resultType;

            _condition = condition;
        }

        public bool TestCondition()
        {
            // Initialize must run first; otherwise _condition is null and invoking it throws.
            return _condition();
        }

	}
}
