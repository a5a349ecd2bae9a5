// Part of the stand-in for the Unity engine: the host's side (set up, scenes, registered assets, running frames).
using System;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static void Setup(string persistentDataPath, string resourcesRoot, int screenWidth, int screenHeight)
		{
			Directory.CreateDirectory(persistentDataPath);
			Application._persistentDataPath = persistentDataPath;
			Resources.Reset(resourcesRoot);
		}

		public static void RegisterResource(string path, Object asset)
		{
			Resources._registered[path] = asset;
		}
	}
}
