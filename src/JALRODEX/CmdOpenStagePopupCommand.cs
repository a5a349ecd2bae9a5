/*
 * Queued command that opens the world map's stage detail for a stage index through the quest entry
 * point, and finishes at once.
 */
namespace JALRODEX
{
	internal class CmdOpenStagePopupCommand : InputCommand
	{
		private int _stageIndex;

		public CmdOpenStagePopupCommand(int stageIndex)
		{
			_stageIndex = stageIndex;
		}

		public override bool Execute()
		{
			LobbyManager.Instance.WorldMap.ShowStageDetailFromQuest(_stageIndex);
			return true;
		}
	}
}
