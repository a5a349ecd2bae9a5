/*
 * Queued command that asks the lobby team battle view to join the invited room for the given
 * stage. It then shows the UI indicator and finishes in one call.
 */
namespace JALRODEX
{
	internal class CmdMoveToTeamBattleJoinByInvitationCommand : InputCommand
	{
		private long _roomId;
		private int _stageIndex;

		public CmdMoveToTeamBattleJoinByInvitationCommand(long roomId, int stageIndex)
		{
			_roomId = roomId;
			_stageIndex = stageIndex;
		}

		public override bool Execute()
		{
			LobbyManager.Instance.LobbyTeamBattle.JoinRoomByInvitation(_roomId, _stageIndex);
			UIIndicator.Instance.Show(IndicatorState.Length);
			return true;
		}
	}
}
