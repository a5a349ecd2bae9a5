// The prefabs of the lobby's hero screens (roster, hire, reinforce, evolve, skills, team title): the parts a prefab
// holds beyond what Fill gives it.
using System.Linq;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;

namespace Run
{
	public static partial class Scenes
	{
		private static void RegisterHeroes()
		{
			// The roster: a card for each party slot, a bench card prefab; the hero's equipment slots each hold an
			// item tile "Item" and an "Empty" look, its skill slots a "SkillImage".
			Components["HeroListPrefab"] = typeof(UIHeroCard);
			Wholes.Add(typeof(UIHeroCard));
			Fields["UIHeros._myTeamCard"] = host => Enumerable.Range(0, 3).Select(i => (UIHeroCard)Part(host, "_myTeamCard" + i, typeof(UIHeroCard), 1)).ToList();
			Lengths["UIHeros._teamButton"] = 3;
			Fields["UIHeroInfo._equipObj"] = host => Enumerable.Range(0, 5).Select(i => HeroEquipSlot(host, "_equipObj" + i)).ToArray();
			// The item panel's evolution popup is a popup of its own.
			Wholes.Add(typeof(EvolutionPopup));
			Fields["UIHeroInfo._skillObj"] = host => Enumerable.Range(0, 3).Select(i => SkillSlot(host, "_skillObj" + i)).ToArray();
			// The top bar's team title: a button beside its team mark whose click opens the title panel (hidden until then)
			// on its first tab, as its inspector sets; the panel's four tabs, three column heads, and a row prefab with its
			// button.
			Types[typeof(UITopInfo)] = c =>
			{
				UITeamTitle panel = (UITeamTitle)Hidden(Part(c.gameObject, "TeamTitle", typeof(UITeamTitle), 1));
				Button button = Label(Widget(c.gameObject, "TeamTitleButton")).GetComponent<Button>();
				EngineHost.AddPersistentListener<bool>(button.onClick, panel.gameObject.SetActive, true);
				EngineHost.AddPersistentListener<int>(button.onClick, panel.OnClickTab, 0);
			};
			Lengths["UITeamTitle._tabBtnText"] = 4;
			Lengths["UITeamTitle._tabImage"] = 4;
			Lengths["UITeamTitle._panelColumnText"] = 3;
			Components["TeamTitleItem"] = typeof(UITeamTitleItem);
			// The cover a gift puts over the affinity screen until the roulette stops: a blank image, no component of the game's.
			Paths[Bundles.Popup + "AffinityBlockLevelPopup"] = () => Prefab("AffinityBlockLevelPopup", null, true);
		}

		// An equipment slot of the hero's page: an item tile "Item" and an "Empty" look.
		private static GameObject HeroEquipSlot(GameObject host, string name)
		{
			GameObject slot = Label(Widget(host, name));
			Child(slot, "Empty");
			GameObject item = Label(Widget(slot, "Item"));
			item.AddComponent<LayoutElement>();
			Fill(item.AddComponent<UIItem>(), 2);
			return slot;
		}

		// A skill slot of the hero's page: its icon, "SkillImage".
		private static GameObject SkillSlot(GameObject host, string name)
		{
			GameObject slot = Label(Widget(host, name));
			MakeChild(slot, "SkillImage", typeof(Image));
			return slot;
		}
	}
}
