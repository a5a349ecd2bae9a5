// The start's real-time prefabs: the team battle room popup with a slot for each member of a room.
using System.Linq;
using JALRODEX;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		private static void RegisterRealTime()
		{
			Components["TeamBattleRoomPopup"] = typeof(UITeamBattleRoomPopup);
			Fields["UITeamBattleRoomPopup._slots"] = host => Enumerable.Range(1, TeamBattleManager.MaxPartyMember).Select(i => Add<UIBattleRoomPlayer>(Child(host, "Player" + i), "ThisUserNum", i)).ToArray();
		}
	}
}
