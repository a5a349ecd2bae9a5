// The start's real-time prefabs: the team battle room popup with a slot for each member of a room.
using JALRODEX;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		private static void RealTime()
		{
			GameObject popup = new GameObject("TeamBattleRoomPopup");
			popup.SetActive(false);
			UIBattleRoomPlayer[] slots = new UIBattleRoomPlayer[TeamBattleManager.MaxPartyMember];
			for (int i = 0; i < slots.Length; i++)
				slots[i] = Add<UIBattleRoomPlayer>(Child(popup, "Player" + (i + 1)), "ThisUserNum", i + 1);
			Add<UITeamBattleRoomPopup>(popup, "_slots", slots);
			EngineHost.RegisterResource(Bundles.Popup + popup.name, popup);
		}
	}
}
