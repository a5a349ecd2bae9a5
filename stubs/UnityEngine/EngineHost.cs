// Part of the stand-in for the Unity engine: the host's side (set up, scenes, registered assets, running frames).
using System;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static bool IsQuit { get { return Frame._quit; } }

		public static void Setup(string persistentDataPath, string resourcesRoot, int screenWidth, int screenHeight)
		{
			Frame.Reset();
			Time.Reset();
			Directory.CreateDirectory(persistentDataPath);
			Application._persistentDataPath = Path.GetFullPath(persistentDataPath);
			Resources.Reset(resourcesRoot);
			ResourceResolver = null;
			Screen._width = screenWidth;
			Screen._height = screenHeight;
			PlayerPrefs.Load();
		}

		// Asked for a Resources path that is neither a file nor registered; what it returns is registered
		// under that path (null: missing, as in Unity).
		public static Func<string, Object> ResourceResolver;

		public static void RegisterScene(string name, Action build)
		{
			Frame._scenes[name] = build;
		}

		// A GameObject registered here is a prefab: kept out of the scene, Instantiate yields an active copy.
		// Build it inactive (SetActive(false) before adding components) so that its components are never Awakened.
		public static void RegisterResource(string path, Object asset)
		{
			if (asset is GameObject prefab)
			{
				Frame.AddAsset(prefab);
			}
			Resources._registered[path] = asset;
		}

		// The inspector's part: a call with its argument that the event keeps, as a prefab's button does.
		public static void AddPersistentListener<T>(Events.UnityEvent unityEvent, Action<T> call, T argument)
		{
			unityEvent._persistentCalls.Add(new Events.PersistentCall { _call = call, _argument = argument });
		}

		public static void LoadScene(string name)
		{
			Frame.LoadScene(name);
		}

		public static void Post(Action action)
		{
			Frame._posts.Enqueue(action);
		}

		// Input for the next frame: a key press, or a click or tap (button 0 and finger 0 down next frame, up the frame after).
		public static void PressKey(KeyCode key)
		{
			Input._keyFrames[key] = Time.frameCount + 1;
		}

		public static void Click(Vector3 screenPosition)
		{
			Input.mousePosition = screenPosition;
			Input._mouseDownFrame = Time.frameCount + 1;
			Input._mouseUpFrame = Time.frameCount + 2;
		}

		public static void RunFrames(int count, float step = 1f / 30f)
		{
			for (int i = 0; i < count && !Frame._quit; i++)
			{
				RunFrame(step);
			}
		}

		public static void RunFor(float seconds, float step = 1f / 30f)
		{
			RunFrames((int)Math.Ceiling(seconds / step - 1e-4), step);
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds, float step = 1f / 30f)
		{
			for (float elapsed = 0f; !condition(); elapsed += step)
			{
				if (Frame._quit || elapsed >= maxSeconds)
				{
					return false;
				}
				RunFrame(step);
				Thread.Sleep(1);
			}
			return true;
		}

		private static void RunFrame(float step)
		{
			Frame.Step(step);
			if (WWW._pending > 0)
			{
				Thread.Sleep(1);
			}
		}
	}
}
