// What the lobby shows as a user comes in: the lobby tutorial's manager and the panels its steps point at, and the
// parts of the banner panel, the daily reward popup and the attendance popup beyond the references Fill gives them.
using System;
using System.Linq;
using JALRODEX;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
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
		}
	}
}
