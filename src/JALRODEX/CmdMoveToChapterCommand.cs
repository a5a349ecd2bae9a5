/*
 * Queued command that stores the target chapter in Sharing before it asks the lobby to move to the
 * world map chapter scene. It finishes in one call.
 */
namespace JALRODEX
{
	internal class CmdMoveToChapterCommand : InputCommand
	{
		private int _chapterIndex;

		public CmdMoveToChapterCommand(int chapterIndex)
		{
			_chapterIndex = chapterIndex;
		}

		public override bool Execute()
		{
			MovingSceneInfo scene = new MovingSceneInfo();
			scene.mainType = MainScene.WorldMapChapter;
			Sharing.SetCurrentChapter(_chapterIndex);
			LobbyManager.Instance.MoveSceneWithInfo(scene, false);
			return true;
		}
	}
}
