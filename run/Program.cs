// The start: does the engine's part (data folder, Resources root, screen, scene table), builds the first scene and
// runs frames until the game quits or the given game time has passed. The game's log goes to the console.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Run
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string server = null;
			string data = Path.Combine(Directory.GetCurrentDirectory(), "run", "data");
			float seconds = 120f;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
				case "--server": server = args[i + 1].TrimEnd('/'); break;
				case "--data": data = Path.GetFullPath(args[i + 1]); break;
				case "--seconds": seconds = float.Parse(args[i + 1]); break;
				}
			}
			if (server == null)
			{
				Console.Error.WriteLine("usage: Run --server http://127.0.0.1:PORT [--data FOLDER] [--seconds N]");
				return 2;
			}

			Boot(server, data, FindResources());
			Scenes.RegisterLessonSkipper();
			EngineHost.RunUntil(() => EngineHost.IsQuit, seconds);
			string popup = JALRODEX.CommonPopup.Instance == null ? "" : "; popup open: " + string.Join(" | ", JALRODEX.CommonPopup.Instance.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)));
			Debug.Log("Start: stopped in scene \"" + Application.loadedLevelName + "\" after " + Time.time.ToString("0.0") + " s of game time" + popup);
			return 0;
		}

		// Sets the engine up and loads the splash scene; the tests start the game the same way.
		public static void Boot(string server, string dataPath, string resourcesRoot)
		{
			EngineHost.Setup(dataPath, resourcesRoot, 1280, 720);
			EngineHost.RegisterResource("RequestHashKey", new TextAsset(MakeKeySource()));
			Scenes.Register(server);
			EngineHost.LoadScene("KakaoBI");
		}

		// A random key source of the form RequestHash reads: random characters ending in the hex index
		// of the key's start.
		public static string MakeKeySource()
		{
			const string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			const int length = 128;
			System.Random random = new System.Random();
			int index = random.Next(length);
			string hex = index.ToString("X2");
			char[] chars = new char[length - hex.Length];
			for (int i = 0; i < chars.Length; ++i)
				chars[i] = letters[random.Next(letters.Length)];
			return new string(chars) + hex;
		}

		private static string FindResources()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "src", "Resources");
				if (Directory.Exists(path))
					return path;
			}
			throw new DirectoryNotFoundException("src/Resources");
		}
	}
}
