/*
 * Queued command that acts as a click on the team battle mode button at the given index, and
 * finishes at once.
 */
namespace JALRODEX
{
	internal class CmdMoveToTeamBattleModeCommand : InputCommand
	{
		private int _modeIndex;

		public CmdMoveToTeamBattleModeCommand(int modeIndex)
		{
			_modeIndex = modeIndex;
		}

		public override bool Execute()
		{
			LobbyManager.Instance.LobbyTeamBattle.ModeBtnClicked(_modeIndex);
			return true;
		}
	}
}
