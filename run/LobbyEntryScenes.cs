// What the lobby shows as a user comes in: the lobby tutorial's manager and the panels its steps point at, and the
// parts of the banner panel, the daily reward popup and the attendance popup beyond the references Fill gives them.
using System;
using System.Collections.Generic;
using System.Linq;
using JALRODEX;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		private static readonly Dictionary<string, System.Type> _lobbyEntryPrefabs = new Dictionary<string, System.Type>
		{
			{ Bundles.Popup + "PopupEventDoubleProduct", typeof(PopupEvent) }, { Bundles.Popup + "PopupEventForSupply", typeof(PopupEvent) },
			{ Bundles.Popup + "Advertise", typeof(AdvertisePopup) }, { Bundles.Popup + "DailyRewardPopup", typeof(DailyRewardPopup) }
		};

		private static void RegisterLobbyEntry()
		{
			// The lobby tutorial's manager and the screen-sized frame its cover (TutorialRender) sits in.
			GameObject tutorial = new GameObject("TutorialManager");
			tutorial.SetActive(false);
			tutorial.AddComponent<TutorialManager>();
			Child(tutorial, "RatioFixer").AddComponent<RectTransform>().sizeDelta = new Vector2(1280f, 720f);
			EngineHost.RegisterResource("Prefabs/Tutorial/TutorialManager", tutorial);
			// The inventory's item panel is its equipment info popup; the compare popup holds the other two panels.
			LobbyFields["UIHeroInventory._itemEquipmentInfoPopup"] = host => ((Component)MakePart(host, "_itemEquipmentInfoPopup", typeof(UIItemData), 1, true, false)).gameObject;
			LobbyFields["UIHeroInventory._uiItemData"] = host =>
			{
				GameObject compare = (GameObject)FindField(typeof(UIHeroInventory), "_itemInfoComparePopup").GetValue(host.GetComponent<UIHeroInventory>());
				UIItemData equipment = ((GameObject)FindField(typeof(UIHeroInventory), "_itemEquipmentInfoPopup").GetValue(host.GetComponent<UIHeroInventory>())).GetComponent<UIItemData>();
				return new[] { equipment }.Concat(Enumerable.Range(1, 2).Select(i => (UIItemData)MakePart(compare, "_uiItemData" + i, typeof(UIItemData), 1, true, false))).ToArray();
			};
			// The banner panel's button and web view prefabs; the moving row's buttons and its scroll share one root.
			LobbyFields["UIBanner._uiBannerButtonPrefab"] = host => Asset(typeof(UIBannerButton));
			LobbyFields["UIBanner._webviewPrefab"] = host => Asset(typeof(UIBannerWeb));
			LobbyFields["UIBanner._contentsRoot"] = host => FindField(typeof(UIBanner), "_contentRoot").GetValue(host.GetComponent<UIBanner>());
			// The attendance popup holds its controller beside it, and one record a day.
			LobbyRoots[typeof(UIAttendance)] = new[] { typeof(AttendanceController) };
			LobbyFields["UIAttendance._recordPrefab"] = host => Asset(typeof(UIAttendanceRecord));
			LobbyFields["DailyRewardPopup._rewardListPrefab"] = host => Asset(typeof(UIDailyRewardListPrefab));
			// The popups the banners open by names other than their component's, and the daily reward popup with its cells.
			Func<string, UnityEngine.Object> next = EngineHost.ResourceResolver;
			EngineHost.ResourceResolver = path => _lobbyEntryPrefabs.TryGetValue(path, out System.Type type) ? MakePrefab(path.Substring(path.LastIndexOf('/') + 1), type, true) : next(path);
		}
	}
}
