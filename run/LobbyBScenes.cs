// The prefabs of the lobby's second set of screens (shop, gacha, mail, friends, missions, quests, PvP, raids, team
// mark, nickname, coupon): the parts a prefab holds beyond the references Fill gives it.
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
		private static readonly Dictionary<string, Func<GameObject>> _lobbyBPrefabs = new Dictionary<string, Func<GameObject>>
		{
			{ Bundles.Scene + "Shop", () => Screen<UIShop>("Shop", "_contentPrefab", ShopCard()) },
			// The draw's movie events come in time order (its effect at 0.1 s, the boxes' drop, their shadows).
			{ Bundles.Scene + "GotchaNew2", () => Screen<Gotcha>("GotchaNew2", "_boxShowTime", 1f, "_shadowShowTime", 1.3f, "_startEffectNames", Effects("Start"), "_cardFrontEffectNames", Effects("CardFront"),
				"_cardBackEffectNames", Effects("CardBack"), "_cardSurfaceEffectNames", Effects("CardSurface"), "_gachaBoxOpenEffectNames", Effects("BoxOpen")) },
			{ Bundles.Scene + "Friends", () => Screen<UIFriends>("Friends", "_friendItemPrefab", Part<FriendItem>()) },
			{ Bundles.Popup + "Option", Option },
			{ "Prefabs/Coupon/CouponInputPopup", () => Screen<UICouponPopup>("CouponInputPopup") },
			{ Bundles.Popup + "ProfilePopup", () => Screen<ProfilePopup>("ProfilePopup", "_iconPrefab", Part<UIProfileIconPrefab>()) },
			{ Bundles.LobbyRaid + "RaidOngoingBoss", () => Asset(typeof(UIRaidOngoingPrefab)) },
			{ Bundles.LobbyRaid + "RaidRankInfo", () => Part<UIRaidRankInfo>() },
			{ Bundles.Gotcha + "CardAnchor", () => Part<GachaSimpleCardInfo>() },
			{ Bundles.Gotcha + "GachaBoxShadow", () => new GameObject("GachaBoxShadow") },
			{ Bundles.Popup + "UITeamMarkOptionRecord", () => Part<UITeamMarkRecord>() },
			{ Bundles.Popup + "TogoMailPopup", () => Screen<TogoMailPopup>("TogoMailPopup") },
			{ Bundles.Popup + "UserLevelUpPopup", () => Screen<UIUserLevelUp>("UserLevelUpPopup") },
			{ Bundles.Popup + "Mail", () => Screen<UIMail>("Mail", "_mailItemPrefab", Part<MailItem>()) },
			{ Bundles.Popup + "SweepPopup", () => Screen<SweepPopup>("SweepPopup", "_resultPrefab", Part<SweepResult>()) },
		};

		private static void RegisterLobbyB()
		{
			// The option screen's sound rows: BGM, SE, voice.
			LobbyArrays["UIOptionManager.BtnMute"] = 3;
			LobbyArrays["UIOptionManager.SliderVolume"] = 3;
			LobbyFields["UIMission._uiTabController"] = host => Tabs(host, "_uiTabController", 3);
			LobbyFields["UIMission._uiMissionListPrefab"] = host => Asset(typeof(UIMissionRecord));
			LobbyFields["UIQuest._questRecordPrefab"] = host => Asset(typeof(UIQuestRecord));
			LobbyFields["TogoMailPopup._captionPrefab"] = host => ((Text)MakeChild(host, "_captionPrefab", typeof(Text))).gameObject;
			LobbyFields["UILobbyRaid._uiTabController"] = host => Tabs(host, "_uiTabController", 2);
			// The PvP screen's panels are objects holding the ranking list and the matching view.
			LobbyFields["UIPvP._rankingMatch"] = host => ((Component)MakePart(host, "_rankingMatch", typeof(UIRankingMatch), 0, true, false)).gameObject;
			LobbyFields["UIPvP._completedMatching"] = host => ((Component)MakePart(host, "_completedMatching", typeof(UIMatchingResult), 0, true, false)).gameObject;
			LobbyFields["UIRankingMatch._uiRankingUserPrefab"] = host => Asset(typeof(UIRankingUser));
			// The draw scene: a card slot, a box and its positions for each of its eleven cards; the 2D group's canvas.
			foreach (string field in new[] { "_cardList", "_cardPositions", "_boxPositions", "_cardEffectFrontPositions", "_cardEffectBackPositions", "_cardEffectSurfacePositions", "_gachaBoxShadowPositions", "_gachaBoxInfo", "_gachaBoxInfo2", "_gachaBoxTransGroup" })
				LobbyArrays["Gotcha." + field] = 11;
			for (int grade = 1; grade <= 6; ++grade)
				_lobbyBPrefabs[Bundles.Gotcha + "GachaBoxNew" + grade] = GachaBox;
			// The boxes stand in two rows before the movie's camera, which looks at them from behind and above.
			LobbyFields["Gotcha._boxPositions"] = host => Enumerable.Range(0, 11).Select(i => Placed(host, "_boxPositions" + i, new Vector3((i % 6 - 2.5f) * 1.5f, 0f, i / 6 * 1.5f))).ToArray();
			LobbyFields["MovieScene._cameraPivot"] = host => Placed(host, "_cameraPivot", new Vector3(0f, 3f, -12f));
			LobbyFields["MovieScene._cameraTarget"] = host => Placed(host, "_cameraTarget", Vector3.zero);
			LobbyFields["MovieScene._objects"] = host => new[] { Movie(host).gameObject };
			LobbyFields["MovieScene._animations"] = host => new[] { Movie(host) };
			LobbyFields["Gotcha._validateCard"] = host => ((Component)MakePart(host, "_validateCard", typeof(GachaCardInfo), 1, true, false)).gameObject;
			LobbyFields["Gotcha._poleRoot"] = host => Poles(Child(host, "_poleRoot"));
			LobbyFields["Gotcha._group2d"] = host => ((Canvas)MakeChild(host, "_group2d", typeof(Canvas))).gameObject;
			LobbyFields["UIRaidRankInfo._gradientColor"] = host => MakeChild(host, "_gradientColor", typeof(UiEffect.GradientColor));
			LobbyFields["UILobbyRaid._readyOrRewardBtn"] = host => Labelled((Button)MakePart(host, "_readyOrRewardBtn", typeof(Button), 0, false, false));
			Func<string, UnityEngine.Object> next = EngineHost.ResourceResolver;
			EngineHost.ResourceResolver = path => _lobbyBPrefabs.TryGetValue(path, out Func<GameObject> make) ? make() : next(path);
		}

		// An inactive prefab named name holding T with the given inspector values, its references filled.
		private static GameObject Screen<T>(string name, params object[] fields) where T : Component
		{
			GameObject prefab = new GameObject(name, typeof(RectTransform));
			prefab.SetActive(false);
			T component = prefab.AddComponent<T>();
			for (int i = 0; i + 1 < fields.Length; i += 2)
				FindField(typeof(T), (string)fields[i]).SetValue(component, fields[i + 1]);
			FillParts(component, 0);
			ButtonGraphics(component);
			return prefab;
		}

		// A prefab another prefab instantiates (a list row, a card), registered so that copies of it come out active.
		private static GameObject Part<T>(params object[] fields) where T : Component
		{
			GameObject prefab = Screen<T>(typeof(T).Name, fields);
			EngineHost.RegisterResource("Prefabs/Parts/" + typeof(T).Name, prefab);
			return prefab;
		}

		// The options: its tabs, a mute button (with its image) and a volume slider for each sound type, named by ImageType.
		private static GameObject Option()
		{
			GameObject prefab = Screen<UIOptionManager>("Option", "ImageType", new[] { "bgm", "se", "voice" });
			FindField(typeof(UIOptionManager), "_tabController").SetValue(prefab.GetComponent<UIOptionManager>(), Tabs(prefab, "_tabController", 5));
			foreach (GameObject mute in prefab.GetComponent<UIOptionManager>().BtnMute)
				mute.AddComponent<Image>();
			return prefab;
		}

		// The draw's poles: one for a single card, one for eleven.
		private static Transform Poles(GameObject root)
		{
			Child(root, "OnePole");
			Child(root, "ElevenPole");
			return root.transform;
		}

		// A shop card; its price icon holds the prefab's sprite until a price kind sets one (a free draw sets none).
		private static GameObject ShopCard()
		{
			GameObject card = Part<UIShopContent>();
			card.GetComponent<UIShopContent>().ResTypeIcon.sprite = AppHelper.LoadSprite(string.Empty, "ResTypeIcon");
			return card;
		}

		// A draw's box: its model "_box" holds the collider a tap finds on the "Gotcha" layer, and the hook back to the box.
		private static GameObject GachaBox()
		{
			GameObject prefab = Part<GachaBoxInfo>();
			GachaBoxInfo box = prefab.GetComponent<GachaBoxInfo>();
			GameObject model = (GameObject)FindField(typeof(GachaBoxInfo), "_box").GetValue(box);
			model.layer = LayerMask.NameToLayer("Gotcha");
			model.AddComponent<BoxCollider>();
			model.AddComponent<GachaBoxInfoHook>()._boxInfo = box;
			return prefab;
		}

		// The draw's movie: one animation, "Take 001", that lasts past its boxes' drop and their shadows.
		private static Animation Movie(GameObject host)
		{
			Transform movie = host.transform.Find("Movie");
			if (movie != null)
				return movie.GetComponent<Animation>();
			Animation animation = Child(host, "Movie").AddComponent<Animation>();
			animation.AddClip(new AnimationClip { name = "Take 001", length = 3f }, "Take 001");
			return animation;
		}

		// A point of the scene the inspector places: a child of the host at that local position.
		private static Transform Placed(GameObject host, string name, Vector3 position)
		{
			Transform point = Child(host, name).transform;
			point.localPosition = position;
			return point;
		}

		// The draw's effect names, one for each item grade.
		private static string[] Effects(string name)
		{
			string[] names = new string[6];
			for (int i = 0; i < names.Length; ++i)
				names[i] = "Gacha" + name + (i + 1);
			return names;
		}

		// A button with its label, the child "Text".
		private static Button Labelled(Button button)
		{
			Child(button.gameObject, "Text").AddComponent<Text>();
			return button;
		}

		// A button's object holds the Image it shows, its target graphic, as in the prefabs.
		private static void ButtonGraphics(Component component)
		{
			foreach (Button button in component.GetComponentsInChildren<Button>(true))
				button.targetGraphic = button.GetComponent<Image>() ?? button.gameObject.AddComponent<Image>();
		}
	}
}
