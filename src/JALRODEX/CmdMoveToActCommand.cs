/*
 * Queued command that selects an act in the world map's current chapter. It returns false, and so
 * stays queued to be tried again, until the chapter index check passes.
 */
namespace JALRODEX
{
	internal class CmdMoveToActCommand : InputCommand
	{
		private int _actIndex;

		public CmdMoveToActCommand(int actIndex)
		{
			_actIndex = actIndex;
		}

		public override bool Execute()
		{
			if (LobbyManager.Instance.WorldMap.UiChapterCatalog.CurrentUIChapter.
				UIActIconController.CheckChapterIndexSetting() == false)
				return false;
			LobbyManager.Instance.WorldMap.UiChapterCatalog.
				CurrentUIChapter.UIActIconController.SelectCurrentAct(_actIndex);
			return true;
		}
	}
}
