/*
 * Queued command that holds the head of the queue until the lobby world map exists and its game
 * object is active.
 */
namespace JALRODEX
{
	internal class CmdWaitForWorldMapOpen : InputCommand
	{
		public CmdWaitForWorldMapOpen()
		{
		}

		public override bool Execute()
		{
			if (LobbyManager.Instance.WorldMap != null
				&& LobbyManager.Instance.WorldMap.gameObject.activeSelf)
				return true;
			return false;
		}
	}
}
