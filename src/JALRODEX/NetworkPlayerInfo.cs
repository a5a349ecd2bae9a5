namespace JALRODEX
{
	/// <summary>
	/// What the real-time servers pass on about one player of a room (the "brief"): who it is and what it brings.
	/// Serialized as it stands (JSON for Socket.IO, BSON for TCP).
	/// </summary>
	public class NetworkPlayerInfo
	{
		public int SessId;
		public string Nickname;
		public int Index;
		public int Level;
		public int WeaponIndex;
		// The weapon item the player wears (its table index and level), for a WeaponIndex that names the player's own weapon.
		public int WeaponItemIndex;
		public int WeaponItemLevel;
		public int AttackPower;
		public bool IsTeamBattlePrepare;

		public void Set(int sessId, string nickname)
		{
			SessId = sessId;
			Nickname = nickname;
		}
	}
}
