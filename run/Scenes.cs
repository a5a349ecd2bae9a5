// The start's scene table: for each scene the game loads by name, the game's own components the scene holds and the
// values its inspector would set. Unity's scene files are not rebuilt; this is what they would hold.
using System;
using System.Linq;
using System.Reflection;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;

namespace Run
{
	public static partial class Scenes
	{
		public const string ControlTowerScene = "Login";

		public static void Register(string server)
		{
			EngineHost.ResourceResolver = Prefab;
			GameObject socket = new GameObject("SocketNetwork");
			socket.SetActive(false);
			socket.AddComponent<SocketIO.SocketIOComponent>();
			socket.AddComponent<SocketNetwork>();
			EngineHost.RegisterResource("Prefabs/Data/SocketNetwork", socket);
			EngineHost.RegisterScene("KakaoBI", Splash);
			EngineHost.RegisterScene("BI", Splash);
			EngineHost.RegisterScene("Title", () => Title(server));
			EngineHost.RegisterScene(ControlTowerScene, Login);
			RealTime();
			// The resolvers chain: the one registered last is asked first.
			RegisterBattle();
			RegisterLobby();
			RegisterLobbyB();
			RegisterHeroes();
			RegisterLobbyEntry();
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
			Managers(typeof(SceneInputController), typeof(TutorialInputController), typeof(TouchHelper), typeof(UISystem), typeof(UIMessageBox));
			GameObject popups = new GameObject("PopupControl");
			Add<PopupControl>(popups, "POPUP_ROUTE", Child(popups, "Popups"), "SERVER_POPUP_ROUTE", Child(popups, "ServerPopups"), "POPUP_CAM_ROUTE", Child(popups, "CamPopups"));
			Add<ServerChecker>(new GameObject("ServerChecker"), "_serverListURL", server, "_nextLevelName", ControlTowerScene);
			Add<JALRODEXInitializer>(new GameObject("JALRODEXInitializer"), "_currentLanguage", LangSettings.Lang.English, "ClientVersion", GameSettings.ClientVersion.ToString());
		}

		private static void Login()
		{
			// The managers kept across scenes that read the tables, so they come after the download
			// (UIIndicator takes its font from ControlTower as it starts).
			Managers(typeof(UIIndicator), typeof(MissionManager), typeof(QuestManager), typeof(AffinityQuestManager), typeof(AdventureManager), typeof(TeamBattleManager));
			GameObject scenario = new GameObject("ScenarioManager");
			Image back = Child(scenario, "Back").AddComponent<Image>();
			Add<ScenarioManager>(scenario, "_back", back.GetComponent<RectTransform>() ?? back.gameObject.AddComponent<RectTransform>());
			GameObject tower = new GameObject("ControlTower");
			Add<ControlTower>(tower, "_nextLevelName", "lobby", "_fonts", new Font[8]);
			// The infinity dungeon's record, kept across scenes with ControlTower (the lobby's screen and the floor's battle read it).
			Child(tower, "InfinityDungeonManager").AddComponent<InfinityDungeonManager>();
		}

		// A prefab the game loads by a path ending in the name of one of its components (Prefabs/UIs/Popup/CommonPopup,
		// Prefabs/Data/DataController ...): an inactive object holding that component, its references filled.
		private static UnityEngine.Object Prefab(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			System.Type type = typeof(HttpManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
			if (!path.StartsWith("Prefabs/") || type == null)
				return null;
			GameObject prefab = new GameObject(name);
			prefab.SetActive(false);
			Fill(prefab.AddComponent(type));
			return prefab;
		}

		// Gives each empty serialized reference of the engine's kinds (GameObject, Text, Image, Button, Transform ...)
		// a child object of its own, as the prefab's children would be, and fills [Serializable] classes the same
		// way; arrays get eight.
		public static void Fill(Component component)
		{
			Fill(component, component.gameObject);
		}

		private static void Fill(object target, GameObject host)
		{
			for (System.Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					System.Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
					bool isEngine = element == typeof(GameObject) || (typeof(Component).IsAssignableFrom(element) && element.Namespace != null && element.Namespace.StartsWith("UnityEngine") && !element.IsAbstract);
					bool isSerializable = element.IsClass && element.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(element) && !typeof(Delegate).IsAssignableFrom(element) && element.Assembly == typeof(HttpManager).Assembly;
					if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsInitOnly || field.GetValue(target) != null || !(isEngine || isSerializable))
						continue;
					if (!field.FieldType.IsArray)
					{
						field.SetValue(target, Make(host, field.Name, element, isEngine));
						continue;
					}
					Array array = Array.CreateInstance(element, 8);
					for (int i = 0; i < array.Length; ++i)
						array.SetValue(Make(host, field.Name + i, element, isEngine), i);
					field.SetValue(target, array);
				}
			}
		}

		private static object Make(GameObject host, string name, System.Type type, bool isEngine)
		{
			if (isEngine)
				return MakeChild(host, name, type);
			object value = Activator.CreateInstance(type);
			Fill(value, host);
			return value;
		}

		private static object MakeChild(GameObject parent, string name, System.Type type)
		{
			GameObject child = Child(parent, name);
			if (type == typeof(GameObject))
				return child;
			if (type == typeof(Transform) || type == typeof(RectTransform))
				return type == typeof(RectTransform) ? child.AddComponent<RectTransform>() : (object)child.transform;
			return child.GetComponent(type) ?? child.AddComponent(type);
		}

		private static void Managers(params System.Type[] types)
		{
			foreach (System.Type type in types)
				Fill(new GameObject(type.Name).AddComponent(type));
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
			T component = Serialized(go.AddComponent<T>(), fields);
			Fill(component);
			return component;
		}

		// Sets the fields an inspector would (name, value pairs) on a component or a [Serializable] class.
		private static T Serialized<T>(T target, params object[] fields)
		{
			for (int i = 0; i + 1 < fields.Length; i += 2)
				FindField(target.GetType(), (string)fields[i]).SetValue(target, fields[i + 1]);
			return target;
		}

		private static FieldInfo FindField(System.Type type, string name)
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
