// Part of the stand-in for the Unity engine: Time, driven by the host's frames.
namespace UnityEngine
{
	public static class Time
	{
		// Real time follows the host's frames, unscaled, and like Unity's is never reset.
		internal static float _realtime;
		internal static float _time;
		internal static float _deltaTime;
		internal static float _unscaledDeltaTime;
		internal static float _levelLoadTime;
		internal static int _frameCount;
		private static float _timeScale = 1f;

		public static float time { get { return _time; } }
		public static float deltaTime { get { return _deltaTime; } }
		public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
		public static float timeSinceLevelLoad { get { return _time - _levelLoadTime; } }
		public static int frameCount { get { return _frameCount; } }
		public static float realtimeSinceStartup { get { return _realtime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			_time = _deltaTime = _unscaledDeltaTime = _levelLoadTime = 0f;
			_frameCount = 0;
			_timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
