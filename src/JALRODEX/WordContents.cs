namespace JALRODEX
{
	/// <summary>
	/// String table ids of fixed words.
	/// </summary>
	public enum WordContents
	{
		widgets_system_player = 27113,
	}
}
