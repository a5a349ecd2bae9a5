/*
 * Queued command that sets the lobby manager's return-to-lobby flag and then requests the world
 * map scene. Because of this order, the flag is already set when the move is requested. It
 * finishes in one call.
 */
namespace JALRODEX
{
	internal class CmdMoveToWorldMapChapter : InputCommand
	{
		private int _worldIndex;
		private bool _isReturnToLobby;
		
		public CmdMoveToWorldMapChapter(int worldIndex, bool isReturnToLobby)
		{
			_worldIndex = worldIndex;
			_isReturnToLobby = isReturnToLobby;
		}

		public override bool Execute()
		{
			LobbyManager.Instance.SetReturnToLobby(_isReturnToLobby);
			MovingSceneInfo scene = new MovingSceneInfo();
			scene.mainType = MainScene.WorldMap;
			LobbyManager.Instance.MoveSceneWithInfo(scene, false);
			return true;
		}
	}
}
