// The start's scene table: for each scene the game loads by name, the game's own components the scene holds and the
// values its inspector would set. Unity's scene files are not rebuilt; this is what they would hold.
using System;
using System.Reflection;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;

namespace Run
{
	public static class Scenes
	{
		public const string ControlTowerScene = "Login";

		public static void Register(string server)
		{
			EngineHost.RegisterScene("KakaoBI", Splash);
			EngineHost.RegisterScene("BI", Splash);
			EngineHost.RegisterScene("Title", () => Title(server));
			EngineHost.RegisterScene(ControlTowerScene, Login);
		}

		private static void Splash()
		{
			GameObject root = new GameObject("BI");
			Image image = new GameObject("BIImage").AddComponent<Image>();
			image.transform.SetParent(root.transform, false);
			Add<BIAnimate>(root, "BIImage", image);
		}

		private static void Title(string server)
		{
			new GameObject("HttpManager").AddComponent<HttpManager>();
			GameObject popups = new GameObject("PopupControl");
			Add<PopupControl>(popups, "POPUP_ROUTE", Child(popups, "Popups"), "SERVER_POPUP_ROUTE", Child(popups, "ServerPopups"), "POPUP_CAM_ROUTE", Child(popups, "CamPopups"));
			Add<ServerChecker>(new GameObject("ServerChecker"), "_serverListURL", server, "_nextLevelName", ControlTowerScene);
			Add<JALRODEXInitializer>(new GameObject("JALRODEXInitializer"), "_currentLanguage", LangSettings.Lang.English, "ClientVersion", GameSettings.ClientVersion.ToString());
		}

		private static void Login()
		{
			Add<ControlTower>(new GameObject("ControlTower"), "_nextLevelName", "lobby", "_fonts", new Font[8]);
		}

		private static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		// Adds a component and sets the fields its inspector would (name, value pairs).
		public static T Add<T>(GameObject go, params object[] fields) where T : Component
		{
			T component = go.AddComponent<T>();
			for (int i = 0; i + 1 < fields.Length; i += 2)
				FindField(typeof(T), (string)fields[i]).SetValue(component, fields[i + 1]);
			return component;
		}

		private static FieldInfo FindField(Type type, string name)
		{
			for (; type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (field != null)
					return field;
			}
			throw new MissingFieldException(name);
		}
	}
}
