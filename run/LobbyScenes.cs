// The lobby scene: LobbyManager with its loading screen, routes and camera, and the scene's own singletons; the
// screens it opens by name from Prefabs/UIs/Lobby/ are prefabs holding the screen's component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JALRODEX;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		// The scene prefabs LobbyManager opens (SceneCreation, TopInfoCreation) and the component each holds.
		private static readonly Dictionary<string, System.Type> LobbyScreens = new Dictionary<string, System.Type>
		{
			{ "TopInfo", typeof(UITopInfo) }, { "LobbyMain", typeof(UILobbyMain) }, { "Hero", typeof(UIHero) },
			{ "Mission", typeof(UIMission) }, { "Costume", typeof(UICostume) }, { "Shop", typeof(UIShop) },
			{ "GotchaNew2", typeof(Gotcha) }, { "AffinityTalk", typeof(UIAffinityTalk) }, { "Friends", typeof(UIFriends) },
			{ "WorldMap", typeof(UIWorldMap) }, { "DailyDungeon", typeof(UIDailyDungeon) }, { "TeamBattle", typeof(UILobbyTeamBattle) },
			{ "Pvp", typeof(UIPvP) }, { "LobbyRaid", typeof(UILobbyRaid) }, { "Blacksmith", typeof(UIBlacksmith) },
			{ "Quest", typeof(UIQuest) }, { "Adventure", typeof(UIAdventure) }, { "UIHelp", typeof(UIHelp) },
			{ "InfinityDungeon", typeof(UIInfinityDungeon) }
		};

		private static void RegisterLobby()
		{
			Func<string, UnityEngine.Object> prefab = EngineHost.ResourceResolver;
			EngineHost.ResourceResolver = path => LobbyPrefab(path) ?? prefab(path);
			EngineHost.RegisterScene("lobby", Lobby);
		}

		private static void Lobby()
		{
			foreach (System.Type type in new[] { typeof(UIFadeInOut), typeof(BannerManager), typeof(ListController), typeof(UIHeroBack), typeof(QuestAlarmPopup) })
				FillParts(new GameObject(type.Name).AddComponent(type), 0);
			GameObject popups = new GameObject("PopupControl");
			Add<PopupControl>(popups, "POPUP_ROUTE", Child(popups, "Popups"), "SERVER_POPUP_ROUTE", Child(popups, "ServerPopups"), "POPUP_CAM_ROUTE", Child(popups, "CamPopups"));
			new GameObject("BannerWebViewRoot", typeof(RectTransform));
			Camera camera = new GameObject("LobbyCamera").AddComponent<Camera>();
			Add<OffsetFollowCamera>(camera.gameObject);
			FillParts(new GameObject("LobbyManager").AddComponent<LobbyManager>(), 0);
		}

		private static UnityEngine.Object LobbyPrefab(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			System.Type type = path.StartsWith("Bundles/Units/Lobby_") ? typeof(LobbyPlayer) : null;
			if (type == null && path.StartsWith("Prefabs/") && !LobbyScreens.TryGetValue(name, out type))
				type = typeof(HttpManager).Assembly.GetTypes().FirstOrDefault(t => (t.Name == name || t.Name == "UI" + name) && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
			if (type == null)
				return null;
			GameObject prefab = path.StartsWith(Bundles.UIs) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			prefab.SetActive(false);
			FillParts(prefab.AddComponent(type), 0);
			return prefab;
		}

		// Arrays the inspector sets to another length than Fill's eight (type.field -> length).
		private static readonly Dictionary<string, int> LobbyArrays = new Dictionary<string, int>
		{
			{ "UILobbyMain._textFiled", 13 }
		};

		// Fill, and each empty serialized reference to one of the game's components (a screen's panels, gauges,
		// cards; not a singleton) a child holding that component, filled the same way a few levels deep; sprites a
		// blank one.
		private static void FillParts(Component component, int depth)
		{
			FillParts(component, component.gameObject, depth);
		}

		private static void FillParts(object target, GameObject host, int depth)
		{
			for (System.Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					System.Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
					bool isGame = element.Assembly == typeof(HttpManager).Assembly;
					bool isPart = isGame && typeof(MonoBehaviour).IsAssignableFrom(element) && !element.IsAbstract && depth < 3 && element.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static) == null;
					bool isClass = isGame && element.IsClass && element.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(element);
					int length;
					bool isListed = LobbyArrays.TryGetValue(type.Name + "." + field.Name, out length);
					if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsInitOnly || field.GetValue(target) != null || !(isPart || isClass || isListed || element == typeof(Sprite)))
						continue;
					Array array = Array.CreateInstance(element, field.FieldType.IsArray ? (isListed ? length : 8) : 1);
					for (int i = 0; i < array.Length; ++i)
						array.SetValue(isPart ? Part(host, field.Name + i, element, depth) : isClass ? Activator.CreateInstance(element) : element == typeof(Sprite) ? AppHelper.LoadSprite(string.Empty, field.Name) : MakeChild(host, field.Name + i, element), i);
					field.SetValue(target, field.FieldType.IsArray ? array : array.GetValue(0));
					if (isClass)
						foreach (object value in array)
							FillParts(value, host, depth);
				}
			}
			Fill(target, host);
		}

		private static Component Part(GameObject parent, string name, System.Type type, int depth)
		{
			Component part = Child(parent, name).AddComponent(type);
			FillParts(part, depth + 1);
			return part;
		}
	}
}
