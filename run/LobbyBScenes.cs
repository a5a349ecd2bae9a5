// The prefabs of the lobby's second set of screens (shop, gacha, mail, friends, missions, quests, PvP, raids, team
// mark, nickname, coupon): the parts a prefab holds beyond what Fill gives it.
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
		private static void RegisterLobbyB()
		{
			Merge(Components, new Dictionary<string, System.Type>
			{
				{ "Option", typeof(UIOptionManager) }, { "CouponInputPopup", typeof(UICouponPopup) }, { "RaidOngoingBoss", typeof(UIRaidOngoingPrefab) },
				{ "RaidRankInfo", typeof(UIRaidRankInfo) }, { "CardAnchor", typeof(GachaSimpleCardInfo) }, { "UITeamMarkOptionRecord", typeof(UITeamMarkRecord) },
				{ "UserLevelUpPopup", typeof(UIUserLevelUp) }
			});
			Paths[Bundles.Gotcha + "GachaBoxShadow"] = () => Prefab("GachaBoxShadow", null, false);
			// The list rows and cards the screens make copies of.
			Fields["UIShop._contentPrefab"] = host => Asset(typeof(UIShopContent));
			Fields["UIFriends._friendItemPrefab"] = host => Asset(typeof(FriendItem));
			Fields["ProfilePopup._iconPrefab"] = host => Asset(typeof(UIProfileIconPrefab));
			Fields["UIMail._mailItemPrefab"] = host => Asset(typeof(MailItem));
			Fields["SweepPopup._resultPrefab"] = host => Asset(typeof(SweepResult));
			// A shop card's price icon holds the prefab's sprite until a price kind sets one (a free draw sets none).
			Fields["UIShopContent.ResTypeIcon"] = host =>
			{
				Image icon = (Image)MakeChild(host, "ResTypeIcon", typeof(Image));
				icon.sprite = AppHelper.LoadSprite(string.Empty, "ResTypeIcon");
				return icon;
			};
			// The options: its tabs, a mute button and a volume slider for each sound type (BGM, SE, voice), named by ImageType.
			Fields["UIOptionManager.ImageType"] = host => new[] { "bgm", "se", "voice" };
			Fields["UIOptionManager._tabController"] = host => Tabs(host, "_tabController", 5);
			Lengths["UIOptionManager.BtnMute"] = 3;
			Lengths["UIOptionManager.SliderVolume"] = 3;
			Fields["UIMission._uiTabController"] = host => Tabs(host, "_uiTabController", 3);
			Fields["UIMission._uiMissionListPrefab"] = host => Asset(typeof(UIMissionRecord));
			Fields["UIQuest._questRecordPrefab"] = host => Asset(typeof(UIQuestRecord));
			Fields["TogoMailPopup._captionPrefab"] = host => ((Text)MakeChild(host, "_captionPrefab", typeof(Text))).gameObject;
			Fields["UILobbyRaid._uiTabController"] = host => Tabs(host, "_uiTabController", 2);
			// The PvP screen's panels are objects holding the ranking list and the matching view.
			Fields["UIPvP._rankingMatch"] = host => Part(host, "_rankingMatch", typeof(UIRankingMatch), 0).gameObject;
			Fields["UIPvP._completedMatching"] = host => Part(host, "_completedMatching", typeof(UIMatchingResult), 0).gameObject;
			Fields["UIRankingMatch._uiRankingUserPrefab"] = host => Asset(typeof(UIRankingUser));
			// The draw's movie events come in time order (its effect at 0.1 s, the boxes' drop, their shadows).
			Types[typeof(Gotcha)] = c => Serialized((Gotcha)c, "_boxShowTime", 1f, "_shadowShowTime", 1.3f, "_startEffectNames", Effects("Start"), "_cardFrontEffectNames", Effects("CardFront"),
				"_cardBackEffectNames", Effects("CardBack"), "_cardSurfaceEffectNames", Effects("CardSurface"), "_gachaBoxOpenEffectNames", Effects("BoxOpen"));
			// The draw scene: a card slot, a box and its positions for each of its eleven cards; the 2D group's canvas.
			foreach (string field in new[] { "_cardList", "_cardPositions", "_boxPositions", "_cardEffectFrontPositions", "_cardEffectBackPositions", "_cardEffectSurfacePositions", "_gachaBoxShadowPositions", "_gachaBoxInfo", "_gachaBoxInfo2", "_gachaBoxTransGroup" })
				Lengths["Gotcha." + field] = 11;
			for (int grade = 1; grade <= 6; ++grade)
			{
				string name = "GachaBoxNew" + grade;
				Paths[Bundles.Gotcha + name] = () => GachaBox(name);
			}
			// The boxes stand in two rows before the movie's camera, which looks at them from behind and above.
			Fields["Gotcha._boxPositions"] = host => Enumerable.Range(0, 11).Select(i => Placed(host, "_boxPositions" + i, new Vector3((i % 6 - 2.5f) * 1.5f, 0f, i / 6 * 1.5f))).ToArray();
			Fields["Gotcha.MovieScene._cameraPivot"] = host => Placed(host, "_cameraPivot", new Vector3(0f, 3f, -12f));
			Fields["Gotcha.MovieScene._cameraTarget"] = host => Placed(host, "_cameraTarget", Vector3.zero);
			Fields["Gotcha.MovieScene._objects"] = host => new[] { Movie(host).gameObject };
			Fields["Gotcha.MovieScene._animations"] = host => new[] { Movie(host) };
			Fields["Gotcha._validateCard"] = host => Part(host, "_validateCard", typeof(GachaCardInfo), 1).gameObject;
			Fields["Gotcha._poleRoot"] = host => Poles(Child(host, "_poleRoot"));
			Fields["Gotcha._group2d"] = host => ((Canvas)MakeChild(host, "_group2d", typeof(Canvas))).gameObject;
			Fields["UIRaidRankInfo._gradientColor"] = host => MakeChild(host, "_gradientColor", typeof(UiEffect.GradientColor));
			Fields["UILobbyRaid._readyOrRewardBtn"] = host => Label(Widget(host, "_readyOrRewardBtn")).GetComponent<Button>();
			// The nickname popups' failure notice shows when the server refuses the name.
			Hiding.UnionWith(new[] { "UINickNameInputPopup._failedNotice", "UINickNameChangePopup._failedNotice" });
		}

		// The draw's poles: one for a single card, one for eleven.
		private static Transform Poles(GameObject root)
		{
			Child(root, "OnePole");
			Child(root, "ElevenPole");
			return root.transform;
		}

		// A draw's box: its model "_box" holds the collider a tap finds on the "Gotcha" layer, and the hook back to the box.
		private static GameObject GachaBox(string name)
		{
			GameObject prefab = Prefab(name, typeof(GachaBoxInfo), true);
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
	}
}
