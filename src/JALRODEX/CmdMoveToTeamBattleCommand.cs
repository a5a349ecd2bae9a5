/*
 * Queued command that calls the lobby's team battle move with true, and finishes at once.
 */
namespace JALRODEX
{
	internal class CmdMoveToTeamBattleCommand : InputCommand
	{
		public CmdMoveToTeamBattleCommand()
		{

		}

		public override bool Execute()
		{
			LobbyManager.Instance.TeamBattleMove(true);
			return true;
		}
	}
}
