namespace JALRODEX
{
	/// <summary>
	/// Frames compared by name with Sharing.FrameTop().
	/// </summary>
	public static class FrameName
	{
		public const FrameType LOBBY = FrameType.Lobby;
	}
}
