// The start's scene table: for each scene the game loads by name, the game's own components the scene holds and the
// values its inspector would set, and the prefabs the game loads by path. Unity's scene and prefab files are not
// rebuilt; this is what they would hold.
using System;
using System.Collections.Generic;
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

		// The prefabs the game loads by another name than their component's, and the component each holds.
		private static readonly Dictionary<string, System.Type> Components = new Dictionary<string, System.Type>();

		// The prefabs made otherwise than from the component their name gives (by path).
		private static readonly Dictionary<string, Func<GameObject>> Paths = new Dictionary<string, Func<GameObject>>();

		// What is no part of another: the lobby's screens and popups, opened by name, and the bodies (a reference to one is
		// a target, set as they fight). A reference to one the part doesn't sit in stays empty.
		private static readonly HashSet<System.Type> Wholes = new HashSet<System.Type> { typeof(SkillUser) };

		// Per type: the components its prefab's root holds beside it (added first), and what its inspector sets before
		// its references are filled (values, named children).
		private static readonly Dictionary<System.Type, System.Type[]> Beside = new Dictionary<System.Type, System.Type[]>();
		private static readonly Dictionary<System.Type, Action<Component>> Types = new Dictionary<System.Type, Action<Component>>();

		// Per field (type.field; a nested type after the one it is declared in): what the inspector puts there (made on
		// the object the field sits on), and the length of an array where it isn't eight.
		private static readonly Dictionary<string, Func<GameObject, object>> Fields = new Dictionary<string, Func<GameObject, object>>();
		private static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>();

		// Per field (the same keys): the parts the prefab holds hidden, which the game's code shows when due (a notice, a
		// mark, a cover).
		private static readonly HashSet<string> Hiding = new HashSet<string>();

		public static void Register(string server)
		{
			EngineHost.ResourceResolver = Resolve;
			EngineHost.RegisterScene("KakaoBI", Splash);
			EngineHost.RegisterScene("BI", Splash);
			Scene("Title", () => Title(server));
			Scene(ControlTowerScene, Login);
			Beside[typeof(SocketNetwork)] = new[] { typeof(SocketIO.SocketIOComponent) };
			// The socket's inspector: the real-time server on the start's server host, connected as the socket starts.
			Types[typeof(SocketNetwork)] = c =>
			{
				SocketIO.SocketIOComponent io = c.GetComponent<SocketIO.SocketIOComponent>();
				io.url = "ws://" + new Uri(server).Host + ":" + SocketNetwork.Port + "/socket.io/";
				io.autoConnect = true;
			};
			RegisterBattle();
			RegisterLobby();
			RegisterLobbyB();
			RegisterHeroes();
			RegisterLobbyEntry();
			RegisterRealTime();
		}

		// A scene of the game's interface, which holds an event system for its input (TouchHelper asks it whether a touch
		// began on the interface).
		private static void Scene(string name, Action build)
		{
			EngineHost.RegisterScene(name, () =>
			{
				build();
				new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			});
		}

		// Puts a file's presets into one of the tables.
		private static void Merge<T>(Dictionary<string, T> table, Dictionary<string, T> presets)
		{
			foreach (KeyValuePair<string, T> preset in presets)
				table[preset.Key] = preset.Value;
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

		// What Resources.Load finds at a path that is no file: a prefab made by its path; a lobby or affinity screen's
		// body; a battle's model or effect; else, under Prefabs/, a prefab holding the component its name gives.
		private static UnityEngine.Object Resolve(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (Paths.TryGetValue(path, out Func<GameObject> make))
				return make();
			if (path.StartsWith("Bundles/Units/Lobby_") || path.StartsWith("Bundles/Units/Affinity_"))
				return Prefab(name, path.StartsWith("Bundles/Units/Lobby_") ? typeof(LobbyPlayer) : typeof(AffinityPlayer), false);
			if (path.StartsWith("Bundles/Units/"))
				return Unit(path.Substring("Bundles/Units/".Length));
			if (path.StartsWith("Bundles/Effects/"))
				return Effect(name);
			System.Type type = path.StartsWith("Prefabs/") ? Component(name) : null;
			return type == null ? null : Prefab(name, type, true);
		}

		// The component a prefab's name gives: the one the name map says, else the one of that name or of "UI" and that
		// name, in any case.
		private static System.Type Component(string name)
		{
			if (Components.TryGetValue(name, out System.Type type))
				return type;
			return typeof(HttpManager).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract)
				.Where(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase) || t.Name.Equals("UI" + name, StringComparison.OrdinalIgnoreCase)).OrderBy(t => t.Name.Length).FirstOrDefault();
		}

		// A prefab: an inactive object named name holding type (none: an empty one) and what its type's presets put
		// beside it, its references filled; an interface prefab's root is a rect with an image and a button.
		private static GameObject Prefab(string name, System.Type type, bool isUI)
		{
			GameObject prefab = isUI ? new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button)) : new GameObject(name);
			prefab.SetActive(false);
			return Prefab(prefab, type);
		}

		private static GameObject Prefab(GameObject prefab, System.Type type)
		{
			if (type != null && Beside.TryGetValue(type, out System.Type[] beside))
				foreach (System.Type component in beside)
					prefab.AddComponent(component);
			if (type != null)
				Fill(prefab.AddComponent(type));
			Finish(prefab);
			return prefab;
		}

		// A prefab a screen's inspector points at (a list's row, a card): made once, kept as an asset, so that its copies
		// come out active.
		private static GameObject Asset(System.Type type)
		{
			string path = "Run/" + type.Name;
			GameObject prefab = Resources.Load(path) as GameObject;
			if (prefab == null)
				EngineHost.RegisterResource(path, prefab = Prefab(type.Name, type, true));
			return prefab;
		}

		// Gives each empty serialized field what the prefab would hold there: its field's preset where one is given;
		// an empty list; the component beside it or in an object it sits in, where one holds the field's type; else an object
		// of its own: an engine component on a child, a widget (a GameObject, a Button), a part (one of the game's
		// components on a widget, filled the same way down to three levels; not a whole, a manager nor a
		// controller), a blank sprite, or one of the game's [Serializable] classes filled the same way. An array
		// gets eight, or the length its field's preset says; an object of its own is hidden where its field's preset
		// says so. The type's preset comes first.
		public static void Fill(Component component)
		{
			Fill(component, 0);
			Finish(component.gameObject);
		}

		private static void Fill(Component component, int depth)
		{
			if (Types.TryGetValue(component.GetType(), out Action<Component> preset))
				preset(component);
			Fill(component, component.gameObject, depth);
		}

		private static void Fill(object target, GameObject host, int depth)
		{
			for (System.Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					string key = (type.DeclaringType == null ? "" : type.DeclaringType.Name + ".") + type.Name + "." + field.Name;
					if (Fields.TryGetValue(key, out Func<GameObject, object> make) && IsEmpty(field.GetValue(target)))
						field.SetValue(target, make(host));
					if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsInitOnly || field.GetValue(target) != null)
						continue;
					System.Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
					Component holder = typeof(Component).IsAssignableFrom(field.FieldType) && IsGame(element) ? Holder(host, field.FieldType) : null;
					holder = holder == target ? null : holder;
					if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
						field.SetValue(target, Activator.CreateInstance(field.FieldType));
					else if (holder != null)
						field.SetValue(target, holder);
					else if (IsPart(element, depth) || IsClass(element) || IsEngine(element) || element == typeof(Sprite))
					{
						Array array = Array.CreateInstance(element, !field.FieldType.IsArray ? 1 : Lengths.TryGetValue(key, out int length) ? length : 8);
						for (int i = 0; i < array.Length; ++i)
						{
							array.SetValue(Make(host, field.FieldType.IsArray ? field.Name + i : field.Name, element, depth), i);
							if (Hiding.Contains(key))
								((array.GetValue(i) as GameObject) ?? ((Component)array.GetValue(i)).gameObject).SetActive(false);
						}
						field.SetValue(target, field.FieldType.IsArray ? array : array.GetValue(0));
					}
				}
			}
		}

		private static object Make(GameObject host, string name, System.Type type, int depth)
		{
			if (IsClass(type))
			{
				object value = Activator.CreateInstance(type);
				Fill(value, host, depth);
				return value;
			}
			if (type == typeof(Sprite))
				return AppHelper.LoadSprite(string.Empty, name);
			if (type == typeof(GameObject))
				return Label(Widget(host, name));
			if (type == typeof(Button))
				return Widget(host, name).GetComponent<Button>();
			return IsPart(type, depth) ? Part(host, name, type, depth) : MakeChild(host, name, type);
		}

		private static bool IsGame(System.Type type)
		{
			return type.Assembly == typeof(HttpManager).Assembly;
		}

		private static bool IsPart(System.Type type, int depth)
		{
			return IsGame(type) && typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract && depth < 3 && !Wholes.Any(whole => whole.IsAssignableFrom(type))
				&& !type.Name.EndsWith("Manager") && !type.Name.EndsWith("Controller");
		}

		private static bool IsClass(System.Type type)
		{
			return IsGame(type) && type.IsClass && type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type);
		}

		private static bool IsEngine(System.Type type)
		{
			return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && type.Namespace != null && type.Namespace.StartsWith("UnityEngine") && !type.IsAbstract);
		}

		private static bool IsEmpty(object value)
		{
			return value == null || (value is System.Collections.ICollection collection && collection.Count == 0);
		}

		private static Component Holder(GameObject host, System.Type type)
		{
			for (Transform at = host.transform; at != null; at = at.parent)
				if (at.gameObject.GetComponent(type) != null)
					return at.gameObject.GetComponent(type);
			return null;
		}

		// A widget of a screen: a child rect with a button and its image.
		private static GameObject Widget(GameObject host, string name)
		{
			GameObject widget = Child(host, name);
			widget.AddComponent<RectTransform>();
			widget.AddComponent<Button>();
			widget.AddComponent<Image>();
			return widget;
		}

		// A widget with its label, the child "Text".
		private static GameObject Label(GameObject widget)
		{
			Child(widget, "Text").AddComponent<Text>();
			return widget;
		}

		// A part of a prefab: a widget holding one of the game's components, filled the same way.
		private static Component Part(GameObject host, string name, System.Type type, int depth)
		{
			Component part = Widget(host, name).AddComponent(type);
			Fill(part, depth + 1);
			return part;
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

		// What a filled object's tree carries besides its references: every button shows its image (its target
		// graphic), every renderer a material.
		private static void Finish(GameObject go)
		{
			foreach (Selectable selectable in go.GetComponentsInChildren<Selectable>(true))
				if (selectable.targetGraphic == null)
					selectable.targetGraphic = selectable.GetComponent<Image>() ?? selectable.gameObject.AddComponent<Image>();
			foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
				if (renderer.sharedMaterial == null)
					renderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
		}

		private static void Managers(params System.Type[] types)
		{
			foreach (System.Type type in types)
				Fill(new GameObject(type.Name).AddComponent(type));
		}

		// A child object; in an interface (a rect), a rect.
		private static GameObject Child(GameObject parent, string name)
		{
			GameObject child = parent.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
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
