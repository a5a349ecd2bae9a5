// The prefabs of the lobby's hero screens (roster, hire, reinforce, evolve, skills, team title): the parts a prefab
// holds beyond the references Fill gives it.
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
			LobbyScreens["HeroListPrefab"] = typeof(UIHeroCard);
			LobbyFields["UIHeros._myTeamCard"] = host => Enumerable.Range(0, 3).Select(i => (UIHeroCard)MakePart(host, "_myTeamCard" + i, typeof(UIHeroCard), 1, true, false)).ToList();
			LobbyArrays["UIHeros._teamButton"] = 3;
			LobbyFields["UIHeroInfo._equipObj"] = host => Enumerable.Range(0, 5).Select(i => HeroEquipSlot(host, "_equipObj" + i)).ToArray();
			// The item panel's evolution popup holds its item tile.
			LobbyScreens["EvolutionPopup"] = typeof(EvolutionPopup);
			LobbyFields["UIHeroInfo._skillObj"] = host => Enumerable.Range(0, 3).Select(i => SkillSlot(host, "_skillObj" + i)).ToArray();
			// The top bar's team title panel, hidden until its button opens it: four tabs, three column heads, and a row
			// prefab with its button.
			LobbyFields["UITopInfo._teamTitle"] = host => Hidden((Component)MakePart(host, "_teamTitle", typeof(UITeamTitle), 1, true, false));
			LobbyArrays["UITeamTitle._tabBtnText"] = 4;
			LobbyArrays["UITeamTitle._tabImage"] = 4;
			LobbyArrays["UITeamTitle._panelColumnText"] = 3;
			_lobbyBPrefabs[Bundles.TeamTitlePrefab + "TeamTitleItem"] = () => MakePrefab("TeamTitleItem", typeof(UITeamTitleItem), true);
			// The cover a gift puts over the affinity screen until the roulette stops: a blank image, no component of the game's.
			GameObject cover = new GameObject("AffinityBlockLevelPopup", typeof(RectTransform));
			cover.SetActive(false);
			cover.AddComponent<Image>();
			EngineHost.RegisterResource(Bundles.Popup + "AffinityBlockLevelPopup", cover);
		}

		private static Component Hidden(Component part)
		{
			part.gameObject.SetActive(false);
			return part;
		}

		// An equipment slot of the hero's page: an item tile "Item" and an "Empty" look.
		private static GameObject HeroEquipSlot(GameObject host, string name)
		{
			GameObject slot = (GameObject)MakePart(host, name, typeof(GameObject), 1, false, false);
			Child(slot, "Empty");
			GameObject item = (GameObject)MakePart(slot, "Item", typeof(GameObject), 1, false, false);
			item.AddComponent<LayoutElement>();
			FillParts(item.AddComponent<UIItem>(), 2);
			return slot;
		}

		// A skill slot of the hero's page: its icon, "SkillImage".
		private static GameObject SkillSlot(GameObject host, string name)
		{
			GameObject slot = (GameObject)MakePart(host, name, typeof(GameObject), 1, false, false);
			MakeChild(slot, "SkillImage", typeof(Image));
			return slot;
		}
	}
}
