namespace JALRODEX
{
	/// <summary>
	/// Where a banner or command moves the lobby: the main scene, the frame in it and the path's values.
	/// </summary>
	public class MovingSceneInfo
	{
		public MainScene mainType;
		public string sceneName;
		public string frameName;
		public FrameType frameType;
		public string[] values;
	}
}
