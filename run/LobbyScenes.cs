// The lobby scene: LobbyManager with its loading screen, routes and camera, and the scene's own singletons; the
// screens it opens by name from Prefabs/UIs/Lobby/ are prefabs holding the screen's component.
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
		// The folders of the UI prefabs the lobby's screens load (Bundles).
		private static readonly string[] LobbyFolders = { "Prefabs/UIs/", "Prefabs/Inventory/", "Prefabs/Hero/", "Prefabs/AffinityHero/", "Prefabs/Affinity/", "Prefabs/InfinityDungeon/", "Prefabs/Blacksmith/", "Prefabs/Sweep/" };

		// The prefabs the lobby opens by another name than their component's (LobbyManager.SceneCreation, TopInfoCreation,
		// the screens' own lists) and the component each holds.
		private static readonly Dictionary<string, System.Type> LobbyScreens = new Dictionary<string, System.Type>
		{
			{ "TopInfo", typeof(UITopInfo) }, { "LobbyMain", typeof(UILobbyMain) }, { "Hero", typeof(UIHero) },
			{ "Mission", typeof(UIMission) }, { "Costume", typeof(UICostume) }, { "Shop", typeof(UIShop) },
			{ "GotchaNew2", typeof(Gotcha) }, { "AffinityTalk", typeof(UIAffinityTalk) }, { "Friends", typeof(UIFriends) },
			{ "WorldMap", typeof(UIWorldMap) }, { "DailyDungeon", typeof(UIDailyDungeon) }, { "TeamBattle", typeof(UILobbyTeamBattle) },
			{ "Pvp", typeof(UIPvP) }, { "LobbyRaid", typeof(UILobbyRaid) }, { "Blacksmith", typeof(UIBlacksmith) },
			{ "Quest", typeof(UIQuest) }, { "Adventure", typeof(UIAdventure) }, { "UIHelp", typeof(UIHelp) },
			{ "InfinityDungeon", typeof(UIInfinityDungeon) }, { "HeroInvenChar", typeof(UIHeroInvenCharPrefab) },
			{ "TogoMailPopup", typeof(TogoMailPopup) }, { "AffinityGiftElement", typeof(UIGiftPrefab) },
			{ "InfinityLeftDungeon", typeof(UIInfinityMapPrefab) }, { "InfinityRightDungeon", typeof(UIInfinityMapPrefab) }
		};

		private static void RegisterLobby()
		{
			Func<string, UnityEngine.Object> prefab = EngineHost.ResourceResolver;
			// The lobby's own prefabs first, then the others', then the lobby's screens' parts by their component's name.
			EngineHost.ResourceResolver = path => LobbyPrefab(path, false) ?? prefab(path) ?? LobbyPrefab(path, true);
			EngineHost.RegisterScene("lobby", Lobby);
		}

		private static void Lobby()
		{
			foreach (System.Type type in new[] { typeof(UIFadeInOut), typeof(BannerManager), typeof(ListController), typeof(UIHeroBack), typeof(QuestAlarmPopup) })
				FillParts(new GameObject(type.Name).AddComponent(type), 0);
			GameObject popups = new GameObject("PopupControl");
			Add<PopupControl>(popups, "POPUP_ROUTE", Child(popups, "Popups"), "SERVER_POPUP_ROUTE", Child(popups, "ServerPopups"), "POPUP_CAM_ROUTE", Child(popups, "CamPopups"));
			// The skill screen's hero loads its skills' particles.
			Managers(typeof(ParticlePool));
			new GameObject("BannerWebViewRoot", typeof(RectTransform));
			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			Camera camera = new GameObject("LobbyCamera").AddComponent<Camera>();
			Add<OffsetFollowCamera>(camera.gameObject);
			FillParts(new GameObject("LobbyManager").AddComponent<LobbyManager>(), 0);
		}

		private static UnityEngine.Object LobbyPrefab(string path, bool byName)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			// The world map's chapter regions: one child per chapter slot.
			if (path == "Bundles/Effects/ChapterRegions")
				return Enumerable.Range(0, 6).Aggregate(new GameObject(name), (root, i) => Child(root, "Region" + i).transform.parent.gameObject);
			System.Type type = path.StartsWith("Bundles/Units/Lobby_") ? typeof(LobbyPlayer) : path.StartsWith("Bundles/Units/Affinity_") ? typeof(AffinityPlayer) : null;
			bool isUI = LobbyFolders.Any(path.StartsWith);
			if (type == null && isUI && !LobbyScreens.TryGetValue(name, out type) && byName)
				type = typeof(HttpManager).Assembly.GetTypes().FirstOrDefault(t => (t.Name == name || t.Name == "UI" + name) && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
			if (byName && !isUI)
				type = null;
			return type == null ? null : MakePrefab(name, type, isUI);
		}

		private static GameObject MakePrefab(string name, System.Type type, bool isUI)
		{
			GameObject prefab = isUI ? new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button)) : new GameObject(name);
			prefab.SetActive(false);
			System.Type[] more;
			if (LobbyRoots.TryGetValue(type, out more))
				foreach (System.Type component in more)
					prefab.AddComponent(component);
			string[] children;
			if (LobbyChildren.TryGetValue(type, out children))
				foreach (string child in children)
					Child(prefab, child);
			FillParts(prefab.AddComponent(type), 0);
			return prefab;
		}

		// The calls the inspector sets on a part's buttons.
		private static void Wire(Component part)
		{
			if (part is UIBlacksmithPopup recipe)
			{
				recipe.CreateBtn.onClick.AddListener(recipe.CreateBtnClicked);
				recipe.CloseBtn.onClick.AddListener(recipe.ExitBtnClicked);
			}
		}

		// A prefab a screen's inspector points at (a list's row): made once, kept as an asset.
		private static GameObject Asset(System.Type type)
		{
			string path = "Run/" + type.Name;
			GameObject prefab = Resources.Load(path) as GameObject;
			if (prefab == null)
				EngineHost.RegisterResource(path, prefab = MakePrefab(type.Name, type, true));
			return prefab;
		}

		// A material layout of the blacksmith's recipe popup: count slots, each an "Image", a "Count" and its info.
		private static GameObject Materials(GameObject host, string name, int count)
		{
			GameObject layout = Child(host, name);
			UIBlacksmithMaterialType materials = layout.AddComponent<UIBlacksmithMaterialType>();
			for (int i = 0; i < count; ++i)
			{
				GameObject slot = Child(layout, "Material" + i);
				Child(slot, "Image").AddComponent<Image>();
				Child(slot, "Count").AddComponent<Text>();
				FillParts(slot.AddComponent<UIBlacksmithMaterialInfo>(), 1);
				materials.Materials.Add(slot);
			}
			return layout;
		}

		// What else a prefab's root holds beside the component it is named after (a UI prefab: an image and a
		// button), and the children its code finds by name.
		private static readonly Dictionary<System.Type, System.Type[]> LobbyRoots = new Dictionary<System.Type, System.Type[]>
		{
			{ typeof(UIItem), new[] { typeof(LayoutElement) } }
		};

		private static readonly Dictionary<System.Type, string[]> LobbyChildren = new Dictionary<System.Type, string[]>
		{
			{ typeof(UIFactorPrefab), new[] { "NameBG", "NewMark" } }
		};

		// Arrays the inspector sets to another length than Fill's eight (type.field -> length).
		private static readonly Dictionary<string, int> LobbyArrays = new Dictionary<string, int>
		{
			{ "UILobbyMain._textFiled", 13 }, { "UIHeroInventory._tapObjs", 4 }, { "UIHeroInventory._infoStateObj", 5 },
			{ "UIHeroInventory._uiItemData", 3 }, { "UIHeroInventory._localText", 9 }, { "UICostume._tabButtons", 3 }, { "UITabController._uiTabs", 7 }
		};

		// Fields the inspector fills with objects made for them (type.field -> maker, given the host).
		private static readonly Dictionary<string, Func<GameObject, object>> LobbyFields = new Dictionary<string, Func<GameObject, object>>
		{
			{ "UIHeroInventory._equipObj", host => Enumerable.Range(0, 6).Select(i => EquipSlot(host, "_equipObj" + i)).ToList() },
			{ "UIBlacksmith._factorPrefab", host => Asset(typeof(UIFactorPrefab)) }, { "UIBlacksmith._gradePrefab", host => Asset(typeof(UIBlacksmithGradePrefab)) },
			{ "UIBlacksmith._listPrefab", host => Asset(typeof(UIBlacksmithListPrefab)) }, { "UIBlacksmithPopup.MaterialType1", host => Materials(host, "MaterialType1", 1) },
			{ "UIBlacksmithPopup.MaterialType3", host => Materials(host, "MaterialType3", 3) }, { "UIBlacksmithPopup.MaterialType4", host => Materials(host, "MaterialType4", 4) },
			{ "UIAdventure._itemPrefab", host => Asset(typeof(UIAdventureItem)) }, { "TogoMailPopup._captionPrefab", host => Asset(typeof(Text)) },
			{ "UIAffinityTalk._charBtnPrefab", host => Asset(typeof(UIAffinityCharBtn)) },
			{ "UIAffinityGiftWindow.SlotAni", host => ((Component)MakePart(host, "SlotAni", typeof(SpriteSwitcher), 1, true, false)).gameObject },
			{ "UIAffinityGiftWindow.RouletteList", host => Enumerable.Range(0, 3).Select(i => (UIRoulette)MakePart(host, "Roulette" + i, typeof(UIRoulette), 1, true, false)).ToList() },
			{ "UIDailyDungeon.tabController", host => Tabs(host, "tabController", 7) }, { "UIDungeon.dungeonStageInfo", host => ((UIDailyDungeon)Holder(host, typeof(UIDailyDungeon))).DungeonDetailInfo },
			{ "UIChapterDifficulty._difficultyItemPrefab", host => Asset(typeof(UIChapterDifficultyItem)) },
			{ "UIWorldCatalog._uiWorldPrefab", host => Asset(typeof(UIWorld)) }, { "UIWorld._chapterTitlesPrefab", host => Asset(typeof(UIChapterName)) },
			{ "UIChapterCatalog._uiChapterPrefab", host => Asset(typeof(UIChapter)) }, { "UIChapterList._chapterButtonPrefab", host => Asset(typeof(UIChapterButton)) },
			{ "UIAchievementProgress._achievementNoticePrefab", host => Asset(typeof(UIAchievementNotice)) },
			{ "UIAchievementProgress._stageAchievementRewardPopupPrefab", host => Asset(typeof(StageAchievementRewardPopup)) },
			{ "UIChapterCatalog._scrollRect", host => Scroll(host) }, { "UIInfinityDungeonInfo._heroPrefab", host => Asset(typeof(UIInfinityDungeonHeroPrefab)) },
			{ "UIChapter._uiActIconController", host => MakePart(host, "_uiActIconController", typeof(UIActIconController), 1, true, false) }, { "UIActIconController._uiActPrefab", host => Asset(typeof(UIActIcon)) }, { "UIChapterStageList._normalStageButtonPrefab", host => Asset(typeof(UIChapterStageButton)) },
			{ "UIAffinityCharBtn._face", host => ((Button)MakePart(host, "_face", typeof(Button), 1, false, false)).GetComponent<Image>() },
			{ "UIRoomSelect._roomPrefab", host => Asset(typeof(UITeamBattleRoom)) }, { "UIBattleRoomInfo.Users", host => Enumerable.Range(0, 3).Select(i => RoomUser(host, "Users" + i)).ToArray() }
		};

		// A player's slot of the room info: its named texts and leader icon.
		private static GameObject RoomUser(GameObject host, string name)
		{
			GameObject slot = Child(host, name);
			foreach (string text in new[] { "AttackPowerTitle", "AttackPowerValue", "Lv", "PlayerName" })
				Child(slot, text).AddComponent<Text>();
			Child(slot, "LeaderIcon").AddComponent<Image>();
			return slot;
		}

		// A scroll view with its content.
		private static ScrollRect Scroll(GameObject host)
		{
			ScrollRect scroll = (ScrollRect)MakeChild(host, "Scroll", typeof(ScrollRect));
			scroll.content = Child(scroll.gameObject, "Content").AddComponent<RectTransform>();
			return scroll;
		}

		// A tab bar: count tab buttons, each with its index (the one ChangeTab selects by), its controller and its
		// "Text", "Icon" and "Cover".
		private static UITabController Tabs(GameObject host, string name, int count)
		{
			UITabController tabs = Child(host, name).AddComponent<UITabController>();
			UITabButton[] buttons = new UITabButton[count];
			for (int i = 0; i < count; ++i)
			{
				buttons[i] = (UITabButton)MakePart(tabs.gameObject, "_uiTabs" + i, typeof(UITabButton), 1, true, false);
				FindField(typeof(UITabButton), "_index").SetValue(buttons[i], i);
				Child(buttons[i].gameObject, "Text").AddComponent<Text>();
				Child(buttons[i].gameObject, "Icon").AddComponent<Image>();
				Child(buttons[i].gameObject, "Cover");
			}
			FindField(typeof(UITabController), "_uiTabs").SetValue(tabs, buttons);
			return tabs;
		}

		// An equipment slot of the inventory: an item tile with its "AbleObj" and "DisableObj" looks.
		private static GameObject EquipSlot(GameObject host, string name)
		{
			GameObject slot = (GameObject)MakePart(host, name, typeof(GameObject), 0, false, false);
			slot.AddComponent<LayoutElement>();
			FillParts(slot.AddComponent<UIItem>(), 1);
			Child(slot, "AbleObj");
			Child(slot, "DisableObj");
			return slot;
		}

		// Fill, and each empty serialized reference to one of the game's components (a screen's panels, gauges,
		// cards; not another screen or a manager) a child holding that component, filled the same way a few levels deep; sprites a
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
					bool isPart = isGame && typeof(MonoBehaviour).IsAssignableFrom(element) && !element.IsAbstract && depth < 3 && !LobbyScreens.ContainsValue(element) && !element.Name.EndsWith("Manager") && !element.Name.EndsWith("Controller");
					bool isClass = isGame && element.IsClass && element.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(element) && !typeof(Delegate).IsAssignableFrom(element);
					int length;
					Func<GameObject, object> maker;
					bool isListed = LobbyArrays.TryGetValue(type.Name + "." + field.Name, out length);
					if (LobbyFields.TryGetValue(type.Name + "." + field.Name, out maker) && IsEmpty(field.GetValue(target)))
						field.SetValue(target, maker(host));
					if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsInitOnly || field.GetValue(target) != null)
						continue;
					// A list the inspector shows starts empty; a reference to the screen or panel it sits in points there.
					if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
						field.SetValue(target, Activator.CreateInstance(field.FieldType));
					Component holder = isGame && typeof(Component).IsAssignableFrom(field.FieldType) ? Holder(host, field.FieldType) : null;
					if (holder != null)
						field.SetValue(target, holder);
					if (field.GetValue(target) != null || !(isPart || isClass || isListed || element == typeof(Sprite) || element == typeof(GameObject) || element == typeof(Button)))
						continue;
					Array array = Array.CreateInstance(element, field.FieldType.IsArray ? (isListed ? length : 8) : 1);
					for (int i = 0; i < array.Length; ++i)
						array.SetValue(MakePart(host, field.Name + i, element, depth, isPart, isClass), i);
					field.SetValue(target, field.FieldType.IsArray ? array : array.GetValue(0));
					if (isClass)
						foreach (object value in array)
							FillParts(value, host, depth);
				}
			}
			Fill(target, host);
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

		// A panel, button or widget object of a screen: a UI object with an image and a button on it (a plain object also
		// a label, its child "Text").
		private static object MakePart(GameObject host, string name, System.Type type, int depth, bool isPart, bool isClass)
		{
			if (isClass)
				return Activator.CreateInstance(type);
			if (type == typeof(Sprite))
				return AppHelper.LoadSprite(string.Empty, name);
			if (!isPart && type != typeof(GameObject) && type != typeof(Button))
				return MakeChild(host, name, type);
			GameObject child = Child(host, name);
			child.AddComponent<RectTransform>();
			Button button = child.AddComponent<Button>();
			button.targetGraphic = child.AddComponent<Image>();
			if (type == typeof(Button))
				return button;
			if (type == typeof(GameObject))
			{
				Child(child, "Text").AddComponent<Text>();
				return child;
			}
			Component part = child.AddComponent(type);
			FillParts(part, depth + 1);
			Wire(part);
			return part;
		}
	}
}
