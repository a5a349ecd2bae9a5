// The lobby scene: LobbyManager with its loading screen, routes and camera, and the scene's own singletons; the
// screens it opens by name from Prefabs/UIs/Lobby/ are prefabs holding the screen's component.
using System;
using System.Collections.Generic;
using System.Linq;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;

namespace Run
{
	public static partial class Scenes
	{
		private static void RegisterLobby()
		{
			// The prefabs the lobby opens by another name than their component's (LobbyManager.SceneCreation,
			// TopInfoCreation, the screens' own lists).
			Dictionary<string, System.Type> screens = new Dictionary<string, System.Type>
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
			Merge(Components, screens);
			Wholes.UnionWith(screens.Values);
			// The world map's chapter regions: one child per chapter slot.
			Paths["Bundles/Effects/ChapterRegions"] = () => Enumerable.Range(0, 6).Aggregate(Prefab("ChapterRegions", null, false), (root, i) => Child(root, "Region" + i).transform.parent.gameObject);
			// An item tile is a layout element; a factor row has its name's back and its new mark.
			Beside[typeof(UIItem)] = new[] { typeof(LayoutElement) };
			Types[typeof(UIFactorPrefab)] = c => { Child(c.gameObject, "NameBG"); Child(c.gameObject, "NewMark"); };
			Merge(Lengths, new Dictionary<string, int>
			{
				{ "UILobbyMain._textFiled", 13 }, { "UIHeroInventory._tapObjs", 4 }, { "UIHeroInventory._infoStateObj", 5 },
				{ "UIHeroInventory._uiItemData", 3 }, { "UIHeroInventory._localText", 9 }, { "UICostume._tabButtons", 3 }, { "UITabController._uiTabs", 7 }
			});
			Merge(Fields, new Dictionary<string, Func<GameObject, object>>
			{
				{ "UIHeroInventory._equipObj", host => Enumerable.Range(0, 6).Select(i => EquipSlot(host, "_equipObj" + i)).ToList() },
				{ "UIBlacksmith._factorPrefab", host => Asset(typeof(UIFactorPrefab)) }, { "UIBlacksmith._gradePrefab", host => Asset(typeof(UIBlacksmithGradePrefab)) },
				{ "UIBlacksmith._listPrefab", host => Asset(typeof(UIBlacksmithListPrefab)) }, { "UIBlacksmithPopup.MaterialType1", host => Materials(host, "MaterialType1", 1) },
				{ "UIBlacksmithPopup.MaterialType3", host => Materials(host, "MaterialType3", 3) }, { "UIBlacksmithPopup.MaterialType4", host => Materials(host, "MaterialType4", 4) },
				// The recipe popup's buttons call what its inspector sets.
				{ "UIBlacksmithPopup.CreateBtn", host => Listen(host, "CreateBtn", host.GetComponent<UIBlacksmithPopup>().CreateBtnClicked) },
				{ "UIBlacksmithPopup.CloseBtn", host => Listen(host, "CloseBtn", host.GetComponent<UIBlacksmithPopup>().ExitBtnClicked) },
				{ "UIAdventure._itemPrefab", host => Asset(typeof(UIAdventureItem)) },
				{ "UIAffinityTalk._charBtnPrefab", host => Asset(typeof(UIAffinityCharBtn)) },
				{ "UIAffinityGiftWindow.SlotAni", host => Part(host, "SlotAni", typeof(SpriteSwitcher), 1).gameObject },
				{ "UIAffinityGiftWindow.RouletteList", host => Enumerable.Range(0, 3).Select(i => (UIRoulette)Part(host, "Roulette" + i, typeof(UIRoulette), 1)).ToList() },
				{ "UIDailyDungeon.tabController", host => Tabs(host, "tabController", 7) }, { "UIDungeon.dungeonStageInfo", host => ((UIDailyDungeon)Holder(host, typeof(UIDailyDungeon))).DungeonDetailInfo },
				{ "UIChapterDifficulty._difficultyItemPrefab", host => Asset(typeof(UIChapterDifficultyItem)) },
				{ "UIWorldCatalog._uiWorldPrefab", host => Asset(typeof(UIWorld)) }, { "UIWorld._chapterTitlesPrefab", host => Asset(typeof(UIChapterName)) },
				{ "UIChapterCatalog._uiChapterPrefab", host => Asset(typeof(UIChapter)) }, { "UIChapterList._chapterButtonPrefab", host => Asset(typeof(UIChapterButton)) },
				{ "UIAchievementProgress._achievementNoticePrefab", host => Asset(typeof(UIAchievementNotice)) },
				{ "UIAchievementProgress._stageAchievementRewardPopupPrefab", host => Asset(typeof(StageAchievementRewardPopup)) },
				{ "UIChapterCatalog._scrollRect", host => Scroll(host) }, { "UIInfinityDungeonInfo._heroPrefab", host => Asset(typeof(UIInfinityDungeonHeroPrefab)) },
				{ "UIChapter._uiActIconController", host => Part(host, "_uiActIconController", typeof(UIActIconController), 1) }, { "UIActIconController._uiActPrefab", host => Asset(typeof(UIActIcon)) }, { "UIChapterStageList._normalStageButtonPrefab", host => Asset(typeof(UIChapterStageButton)) },
				{ "UIAffinityCharBtn._face", host => Widget(host, "_face").GetComponent<Image>() },
				{ "UIRoomSelect._roomPrefab", host => Asset(typeof(UITeamBattleRoom)) }, { "UIBattleRoomInfo.Users", host => Enumerable.Range(0, 3).Select(i => RoomUser(host, "Users" + i)).ToArray() }
			});
			// What shows only when due: the blacksmith's popup effect (a recipe picked) and a cost event's strikethrough, the
			// costume's mask under its status info, the chapter reward's background button (a reward popup open), a locked
			// world's locker, a talk row's quest mark (a quest open or cleared) and its selection.
			Hiding.UnionWith(new[] { "UIBlacksmith._popupAni", "UIBlacksmithPopup._strikethrough", "UICostume.MaskObject", "UIAchievementProgress._backgroundButton",
				"UIWorld._locker", "UIAffinityTalkElement._questActiveObj", "UIAffinityTalkElement._selectObj" });
			// The infinity dungeon's ranking rows, each holding its rank, name, floor and time (a row hidden hides them).
			foreach (string field in new[] { "_ranks", "_names", "_floors", "_clearTimes" })
				Fields["UIInfinityDungeonRankInfo." + field] = host => Enumerable.Range(0, 8).Select(i => (Text)MakeChild(host.transform.Find("_rows" + i).gameObject, field, typeof(Text))).ToArray();
			// The lobby's and the affinity screen's bodies: their animator's clips, its default "idle" and the body's own.
			Fields["LobbyPlayer._animator"] = host => Animator(host, "idle_extra1", "idle_extra2");
			Fields["AffinityPlayer._animator"] = host => Animator(host, "affinity_idle", "affinity_head", "affinity_breast");
			Scene("lobby", Lobby);
		}

		private static SimpleAnimator Animator(GameObject host, params string[] clips)
		{
			SimpleAnimator animator = (SimpleAnimator)Part(host, "_animator", typeof(SimpleAnimator), 0);
			Clips(animator.Animation, "idle");
			Clips(animator.Animation, clips);
			return animator;
		}

		private static void Lobby()
		{
			foreach (System.Type type in new[] { typeof(UIFadeInOut), typeof(BannerManager), typeof(ListController), typeof(UIHeroBack), typeof(QuestAlarmPopup) })
				Fill(new GameObject(type.Name).AddComponent(type));
			GameObject popups = new GameObject("PopupControl");
			Add<PopupControl>(popups, "POPUP_ROUTE", Child(popups, "Popups"), "POPUP_EVENT_ROUTE", Child(popups, "EventPopups"), "SERVER_POPUP_ROUTE", Child(popups, "ServerPopups"), "POPUP_CAM_ROUTE", Child(popups, "CamPopups"));
			// The skill screen's hero loads its skills' particles.
			Managers(typeof(ParticlePool));
			new GameObject("BannerWebViewRoot", typeof(RectTransform));
			Camera camera = new GameObject("LobbyCamera").AddComponent<Camera>();
			Add<OffsetFollowCamera>(camera.gameObject);
			Fill(new GameObject("LobbyManager").AddComponent<LobbyManager>());
		}

		// A button of a part whose click calls what the inspector sets.
		private static Button Listen(GameObject host, string name, UnityEngine.Events.UnityAction call)
		{
			Button button = Widget(host, name).GetComponent<Button>();
			button.onClick.AddListener(call);
			return button;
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
				Fill(slot.AddComponent<UIBlacksmithMaterialInfo>(), 1);
				materials.Materials.Add(slot);
			}
			return layout;
		}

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
				buttons[i] = (UITabButton)Part(tabs.gameObject, "_uiTabs" + i, typeof(UITabButton), 1);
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
			GameObject slot = Label(Widget(host, name));
			slot.AddComponent<LayoutElement>();
			Fill(slot.AddComponent<UIItem>(), 1);
			Child(slot, "AbleObj");
			Child(slot, "DisableObj");
			return slot;
		}
	}
}
