// Part of the stand-in for the Unity engine: Application, scenes, Screen, SystemInfo and settings.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		internal static string _persistentDataPath;

		public static string persistentDataPath { get { return _persistentDataPath; } }
		/// <summary>
		/// Always LinuxPlayer, whatever the host actually runs on, unlike Unity, which reports the
		/// real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get { return Frame._loadedScene; } }

		public static NetworkReachability internetReachability
		{
			get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static void LoadLevel(string name)
		{
			Frame._pendingScene = name;
		}

		public static void OpenURL(string url)
		{
			// Only logs the URL, whereas Unity opens it in the system browser.
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			if (!Frame._quit)
			{
				Frame._quit = true;
				Frame.Broadcast("OnApplicationQuit", null, false);
				PlayerPrefs.Save();
			}
		}
	}

	public static class Screen
	{
		internal static int _width;
		internal static int _height;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static int sleepTimeout { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			_width = width;
			_height = height;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

		// Stable per data folder: made once and kept beside the player's preferences.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(file))
				{
					File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(file).Trim();
			}
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }

		public static void SetQualityLevel(int index)
		{
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
	}
}
