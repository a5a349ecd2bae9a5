// Part of the stand-in for the Unity engine: Handheld, Social and the Android bridge (never reached off Android).
using System;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFit = 1
	}

	public enum AndroidActivityIndicatorStyle
	{
		Small = 2
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			// Only logs the path and reports success; no movie is shown, unlike Unity on
			// handhelds.
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
		{
		}

		public static void StartActivityIndicator()
		{
		}

		public static void StopActivityIndicator()
		{
		}
	}

	public sealed class LocalUser
	{
		public string id { get { return "0"; } }
	}

	// Not signed in to any platform's social service.
	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();
	}

	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new NotSupportedException("Android Java is not available on " + Application.platform);
		}

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}

		public T GetStatic<T>(string fieldName) { return default(T); }
	}
}
