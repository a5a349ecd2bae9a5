// What the lobby shows as a user comes in: the lobby tutorial's manager and the panels its steps point at, and the
// parts of the banner panel, the daily reward popup and the attendance popup beyond what Fill gives them.
using System.Linq;
using JALRODEX;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		private static void RegisterLobbyEntry()
		{
			// The popups the banners open by names other than their component's.
			Components["PopupEventDoubleProduct"] = typeof(PopupEvent);
			Components["PopupEventForSupply"] = typeof(PopupEvent);
			Components["Advertise"] = typeof(AdvertisePopup);
			// The lobby tutorial's manager and the screen-sized frame its cover (TutorialRender) sits in.
			Types[typeof(TutorialManager)] = c => Child(c.gameObject, "RatioFixer").AddComponent<RectTransform>().sizeDelta = new Vector2(1280f, 720f);
			// The inventory's item panel is its equipment info popup; the compare popup holds the other two panels.
			Fields["UIHeroInventory._itemEquipmentInfoPopup"] = host => Part(host, "_itemEquipmentInfoPopup", typeof(UIItemData), 1).gameObject;
			Fields["UIHeroInventory._uiItemData"] = host =>
			{
				GameObject compare = (GameObject)FindField(typeof(UIHeroInventory), "_itemInfoComparePopup").GetValue(host.GetComponent<UIHeroInventory>());
				UIItemData equipment = ((GameObject)FindField(typeof(UIHeroInventory), "_itemEquipmentInfoPopup").GetValue(host.GetComponent<UIHeroInventory>())).GetComponent<UIItemData>();
				return new[] { equipment }.Concat(Enumerable.Range(1, 2).Select(i => (UIItemData)Part(compare, "_uiItemData" + i, typeof(UIItemData), 1))).ToArray();
			};
			// The banner panel's button and web view prefabs; the moving row's buttons and its scroll share one root.
			Fields["UIBanner._uiBannerButtonPrefab"] = host => Asset(typeof(UIBannerButton));
			Fields["UIBanner._webviewPrefab"] = host => Asset(typeof(UIBannerWeb));
			Fields["UIBanner._contentsRoot"] = host => FindField(typeof(UIBanner), "_contentRoot").GetValue(host.GetComponent<UIBanner>());
			// The attendance popup holds its controller beside it, and one record a day; the daily reward popup its cells.
			Beside[typeof(UIAttendance)] = new[] { typeof(AttendanceController) };
			Fields["UIAttendance._recordPrefab"] = host => Asset(typeof(UIAttendanceRecord));
			Fields["DailyRewardPopup._rewardListPrefab"] = host => Asset(typeof(UIDailyRewardListPrefab));
			// A day's claimed mark sits on its cleared look, shown with it (today's, given at this start, hides it).
			Fields["UIDailyRewardListPrefab.ClearMark"] = host => Child(host.GetComponent<UIDailyRewardListPrefab>().ClearObj, "ClearMark");
		}
	}
}
