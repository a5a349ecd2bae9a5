/*
 * Stores the list of mission goals and, on each Update, tests the first three goals in order and
 * reports every index and result to BattleManager.
 */
using System.Collections.Generic;

namespace JALRODEX
{
    // 결과창에 들어가는 임무 정보 리스트를 저장한다.
	public class GameGoal
	{
		private List<GameGoalRecord> _goalRecords = new List<GameGoalRecord>();

		public GameGoal() { }
		
		public void Initialize()
		{
		}

        public void AddGoal(GameGoalRecord goalRecord)
        {
            _goalRecords.Add(goalRecord);
        }

		public GameGoalRecord GetGameGoalRecord(int index)
		{
			// No bounds check: an index outside the list throws.
			return _goalRecords[index];
		}

		public GameGoalRecord GetGameGoalRecordWithResultType(int resultType)
		{
			// Returns the first goal with this result type, or null after logging the type.
			GameGoalRecord record = _goalRecords.Find((GameGoalRecord g) => g.ResultType == resultType);
			if (record == null)
			{
				JALRODEXLog.LogDevelop("ResultType : {0}", resultType);
			}

			return record;
		}

		public void Update()
		{
            // 0: 일반 임무 1: 특수 임무 2: 숨은 임무 성공/실패 조건을 체크한다.
            for (int i = 0; i < 3; i++)
            {
                // Assumes at least three goals have been added through AddGoal; with fewer,
                // indexing throws.
                bool ret = _goalRecords[i].TestCondition();

                BattleManager.Instance.ChangeGoalState(i, ret);
            }
		}
	}
}
