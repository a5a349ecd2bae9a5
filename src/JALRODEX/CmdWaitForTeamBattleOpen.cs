/*
 * Queued command that finishes only once the lobby team battle object exists and its game object
 * is active. Until then it holds the head of the queue.
 */
namespace JALRODEX
{
	internal class CmdWaitForTeamBattleOpen : InputCommand
	{
		public CmdWaitForTeamBattleOpen()
		{
		}

		public override bool Execute()
		{
			if (LobbyManager.Instance.LobbyTeamBattle != null
				&& LobbyManager.Instance.LobbyTeamBattle.gameObject.activeSelf)
				return true;
			return false;
		}
	}
}
