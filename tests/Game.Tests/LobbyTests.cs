using System.Linq;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class LobbyTests
	{
		// A user who has finished the tutorials: the first start saves the first battle and the given lobby tutorial
		// groups (none given: each group) as done (as the battle's end and each group's saving step do), the second start
		// on the same data folder goes to the lobby, built and open (bodies made, LobbyMain shown).
		internal static void BootReturning(TestGame game, params int[] played)
		{
			game.Boot();
			Assert.True(game.RunUntil(() => HttpManager.Instance != null && HttpManager.Instance.IsLogin, 60f));
			int[] groups = played.Length == 0 ? Enumerable.Range(0, Sharing.Tutorial.Length).ToArray() : played.Append(0).ToArray();
			foreach (int group in groups)
				if (Sharing.Tutorial[group] != 10000)
					HttpManager.Instance.CallTutorialSave(group, 10000);
			Assert.True(game.RunUntil(() => groups.All(group => Sharing.Tutorial[group] == 10000), 10f));
			game.Boot();
			Assert.True(game.RunUntil(() => LobbyManager.Instance != null && Sharing.Party[0].LobbyBody != null && LobbyManager.Instance.LobbyMain.gameObject.activeInHierarchy, 60f));
		}

		[Fact]
		public void EquipAnItemThenSellTwo()
		{
			using (TestGame game = new TestGame())
			{
				BootReturning(game);
				GoFromYusQuest(game, LocateType.Inventory);
				Assert.True(game.RunUntil(() => UIHero.Instance != null && UIHero.Instance.GetUIHeroInventory.gameObject.activeInHierarchy, 10f));
				ShowsTitle(304);
				UIHeroInventory inventory = UIHero.Instance.GetUIHeroInventory;
				PlayerInfo hero = inventory.GetCurrentPlayerInfo;

				inventory.OnClickedTab((int)UIHeroInventory.InvenTapState.Armor);
				Item armor = inventory.ItemObj[0].GetComponent<UIItem>()._item;
				inventory.ItemObj[0].GetComponent<Button>().onClick.Invoke();
				inventory.GetUIItemData[0].EquipButtonClicked();
				Assert.True(game.RunUntil(() => hero.GetItem(ItemType.Armor) == armor, 10f));

				long gold = UserGoodsInfo.Gold;
				inventory.OnClickedSellItem();
				inventory.OnClickedTab((int)UIHeroInventory.InvenTapState.Accessory);
				Item[] rings = Items.Instance.GetItemList(ItemType.Accessory, 0, false).ToArray();
				inventory.ItemObj[0].GetComponent<Button>().onClick.Invoke();
				inventory.ItemObj[1].GetComponent<Button>().onClick.Invoke();
				Assert.Equal(2, UIItemSell.Instance.SellList.Count);
				UIItemSell.Instance.OnClickSell();
				Assert.True(game.RunUntil(() => UserGoodsInfo.Gold > gold, 10f));
				Assert.All(rings, ring => Assert.Null(Items.Instance.FindByServerIndex(ring.ServerIndex)));
			}
		}

		[Fact]
		public void LevelUpASkillThenResetSkills()
		{
			using (TestGame game = new TestGame())
			{
				BootReturning(game);
				GoFromYusQuest(game, LocateType.SkillUpgrade);
				Assert.True(game.RunUntil(() => UIHero.Instance != null && UIHero.Instance.GetUIHeroSkill.gameObject.activeInHierarchy, 10f));
				ShowsTitle(27007);
				UIHeroSkill skill = UIHero.Instance.GetUIHeroSkill;
				PlayerInfo hero = skill.GetCurrentPlayerInfo;
				long gold = UserGoodsInfo.Gold;

				skill.OnClickedSkillLevelUp();
				Assert.True(game.RunUntil(() => hero.SkillOptionLevel.Sum() == 1, 10f));
				Assert.True(UserGoodsInfo.Gold < gold);

				skill.OnClickedInitSkillPoint();
				CommonPopup.Instance.SecondBtnClicked();
				Assert.True(game.RunUntil(() => hero.SkillOptionLevel.Sum() == 0, 10f));
				// The skill's level cleared Yu's skill quest, in the game and on the server.
				Assert.Equal((int)QuestRecordState.Clear, Sharing.AffinityQuestData.Single(q => q.moveLocation == (int)LocateType.SkillUpgrade).status);
				Assert.Contains(Lobby.ServerLogin(game)["affinityQuestData"], q => (int)q["clearType"] == (int)PlayRecordType.SkillUpgrade && (int)q["status"] == 2);
			}
		}

		// Yu's affinity quest whose Go leads to the screen: the affinity screen's hero button, the quest's row in the talk
		// window, then its Go.
		private static void GoFromYusQuest(TestGame game, LocateType screen)
		{
			LobbyManager.Instance.AffinityMove();
			UIAffinityTalk talk = null;
			Assert.True(game.RunUntil(() => (talk = LobbyManager.Instance.AffinityTalk) != null && talk.GetComponentInChildren<UIAffinityCharBtn>() != null, 10f));
			talk.GetComponentsInChildren<UIAffinityCharBtn>().Single(b => b._playerSelf.Definition.Index == 2).CharBtnClicked();
			UIAffinityTalkElement row = null;
			Assert.True(game.RunUntil(() => !talk.WindowSwitching && (row = talk.AffinityTalkWindow.DialogueList.FirstOrDefault(r => r.AffinityQuest.moveLocation == (int)screen)) != null, 10f));
			talk.AffinityTalkWindow.OnClickedTalkButton(row);
			talk.AffinityTalkWindow.GetComponentInChildren<UIAffinityQuest>().GetComponentsInChildren<Button>().Single(b => b.name == "_button").onClick.Invoke();
		}

		// The top bar shows the hero screen's own title: LobbyManager's move, the one a quest's Go takes, sets none itself.
		private static void ShowsTitle(int title)
		{
			Assert.True(LobbyManager.Instance.TopInfo.Title.gameObject.activeSelf);
			Assert.Equal(Tables.Instance.GetString(title), LobbyManager.Instance.TopInfo.Title.text);
		}

		// A reset with no point spent is refused before any call; the popup says why, in the String table's own words.
		[Fact]
		public void ResetWithNoSkillPointSpentIsRefusedWithItsReason()
		{
			using (TestGame game = new TestGame())
			{
				BootReturning(game);
				LobbyManager.Instance.HeroSkillMove();
				Assert.True(game.RunUntil(() => UIHero.Instance != null && UIHero.Instance.GetUIHeroSkill.gameObject.activeInHierarchy, 10f));

				UIHero.Instance.GetUIHeroSkill.OnClickedInitSkillPoint();

				string reason = Tables.Instance.GetString(26802);
				Assert.NotEqual(TRString.NoStringData, reason);
				Text[] texts = CommonPopup.Instance.GetComponentsInChildren<Text>(true);
				Assert.Contains(texts, text => text.text == reason);
				Assert.DoesNotContain(texts, text => text.text == TRString.NoStringData);
			}
		}


		// With the fourth hero hired, the screen's four hero icons each list that hero's outfits: one is bought (for
		// gold or crystals, as its row says) and worn, on the client and on the server.
		[Fact]
		public void BuyAndWearACostumeOfEachHero()
		{
			using (TestGame game = new TestGame())
			{
				BootReturning(game);
				LobbyManager.Instance.LobbyMain.MoveHeroScene();
				Assert.True(game.RunUntil(() => UIHero.Instance != null && UIHero.Instance.GetUIHeros.gameObject.activeInHierarchy && !UIFadeInOut.Instance.IsFading, 10f));
				UIHero.Instance.GetUIHeros.OnClickedCharCard(Players.Selfs.First(p => p._serverStatus == 0).Definition.Index);
				HeroContractPopup.Instance.OnClickContract();
				Assert.True(game.RunUntil(() => Players.Selfs.All(p => p._serverStatus == 1), 10f));
				LobbyManager.Instance.CostumeMove();
				Assert.True(game.RunUntil(() => LobbyManager.Instance.Costume != null && LobbyManager.Instance.Costume.GetComponentsInChildren<UICostumeItem>().Any(c => c.Definition != null), 10f));
				UICostume screen = LobbyManager.Instance.Costume;
				long gold = UserGoodsInfo.Gold;
				long crystal = UserGoodsInfo.Crystal;
				Assert.Equal(4, screen._characterLists._iconList.Count);

				foreach (UICostumeCharaterIcon icon in screen._characterLists._iconList.ToArray())
				{
					icon.OnButton();
					UICostumeItem card = screen.GetComponentsInChildren<UICostumeItem>().First(c => c.Definition != null && c.currentType == UICostumeItem.CostumeItemStatus.Purchase);
					int costume = card._costumeIndex;
					card.OnClickButton();
					screen.GetComponentInChildren<UIAlertBox>(true).OnConfirmButton();
					Assert.True(game.RunUntil(() => Sharing.IsExistCostume(costume), 10f));

					card = screen.GetComponentsInChildren<UICostumeItem>().First(c => c._costumeIndex == costume);
					Assert.Equal(UICostumeItem.CostumeItemStatus.Wearable, card.currentType);
					card.OnClickButton();
					Assert.Equal(costume, icon._playerSelf.MountCostumeIndex);
					Assert.True(game.RunUntil(() => Lobby.Api(game, "ingame/inventory/getItemList/t/" + HttpManager.Instance.Ticket)["players"].Any(p => (int)p["mntCostumeSrls"][0] == costume), 10f));
				}
				Assert.True(UserGoodsInfo.Gold < gold && UserGoodsInfo.Crystal < crystal);
			}
		}

		[Fact]
		public void StartAnAdventureThenClaimIt()
		{
			using (TestGame game = new TestGame())
			{
				BootReturning(game);
				LobbyManager.Instance.AdventureMove();
				Assert.True(game.RunUntil(() => LobbyManager.Instance.Adventure != null && LobbyManager.Instance.Adventure.GetComponentInChildren<UIAdventureItem>() != null, 10f));
				UIAdventure screen = LobbyManager.Instance.Adventure;

				screen.GetComponentInChildren<UIAdventureItem>().OnButtonClicked();
				AdventurePopup.Instance.OnOkButtonClicked();
				Assert.True(game.RunUntil(() => AdventureManager.Instance.AdventureItems[0].Status == AdventureItemStatus.Progress, 10f));
				UIAdventureItem item = screen.GetComponentInChildren<UIAdventureItem>();
				long crystal = UserGoodsInfo.Crystal;
				int shown = int.Parse(item.transform.Find("_consumeItemCountText").GetComponent<Text>().text);
				item.OnButtonClicked();
				AdventurePopup.Instance.OnOkButtonClicked();
				Assert.True(game.RunUntil(() => AdventureManager.Instance.AdventureItems[0].Status == AdventureItemStatus.Completion, 10f));
				// The quick finish took the crystals its button showed: the game's count is the server's answer (and the
				// mail claim's end finds the server's own view equal to the game's).
				Assert.Equal(crystal - shown, UserGoodsInfo.Crystal);
				screen.GetComponentInChildren<UIAdventureItem>().OnButtonClicked();
				AdventurePopup.Instance.OnOkButtonClicked();
				Assert.True(game.RunUntil(() => TogoMailPopup.Instance != null && TogoMailPopup.Instance.gameObject.activeSelf, 10f));
				TogoMailPopup.Instance.OnOkButton();
				Lobby.ClaimTheMail(game);
			}
		}

		[Fact]
		public void CraftingWithoutTheMaterialsSaysSo()
		{
			using (TestGame game = new TestGame())
			{
				BootReturning(game);
				LobbyManager.Instance.BlacksmithMove(0);
				Assert.True(game.RunUntil(() => UIBlacksmith.Instance != null && UIBlacksmith.Instance.gameObject.activeInHierarchy, 10f));

				UIBlacksmith.Instance.InvokeBlacksmithPrefabButton(1);
				Assert.True(game.RunUntil(() => UIBlacksmith.Instance.IsBlacksmithPopupActiveSelf(), 5f));
				UIBlacksmith.Instance.InvokeBlacksmithPopupCreateButton();
				Assert.Contains(CommonPopup.Instance.GetComponentsInChildren<Text>(true), text => text.text == Tables.Instance.GetString(31020));
			}
		}
	}
}
