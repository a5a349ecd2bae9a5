namespace JALRODEX
{
	/// <summary>
	/// Names shared with the real-time server. RoomStateName's names are the Socket.IO event names a room's state uses.
	/// </summary>
	public static class NET
	{
		public enum RoomStateName
		{
			InGame,
		}
	}
}
