// Part of the stand-in for the Unity engine: Application, Screen and SystemInfo.
using System;

namespace UnityEngine
{
	public static class Application
	{
		internal static string _persistentDataPath;

		public static string persistentDataPath { get { return _persistentDataPath; } }
	}
}
