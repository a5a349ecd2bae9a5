namespace JALRODEX
{
	/// <summary>
	/// Which modifications PlayerInfo.GetStatus adds up; the game asks only for all of them.
	/// </summary>
	public enum StatusModification
	{
		All,
	}
}
