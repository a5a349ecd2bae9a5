namespace JALRODEX
{
	/// <summary>
	/// The result type of a team battle goal (GameGoalRecord.ResultType, TRTeamBattleReward.ResultType).
	/// </summary>
	public static class ResultIcons
	{
		public const int TopRanker = 0;
		public const int UpperHalf = 1;
		public const int Alive = 2;
	}
}
