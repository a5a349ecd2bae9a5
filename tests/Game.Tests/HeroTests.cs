/*
 * Each test boots a lobby, calls the handlers a tap would reach and then asserts that
 * game.RunUntil sees the outcome within its limit. The outcome is read from static state such as
 * Sharing, UserGoodsInfo, Items.Instance and the screens' Instance fields. Values are taken before
 * an action and compared after it, so most checks test a change rather than a fixed amount. Before
 * a press, the test usually waits for the target screen to be active and for UIFadeInOut to stop
 * fading.
 */
using System.Linq;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The hero screens of a returning user's lobby, through their own handlers against the stand-in server.
	public class HeroTests
	{
		[Fact]
		public void OpenTheHeroesSwitchTeamsThenGoBack()
		{
			using (TestGame game = Lobby.Boot())
			{
				LobbyManager.Instance.LobbyMain.MoveHeroScene();
				// The frame stack top must be Hero, with the heroes list active and the fade over,
				// before any card is pressed.
				Assert.True(game.RunUntil(() => Sharing.FrameTop() == FrameType.Hero && UIHero.Instance != null && UIHero.Instance.GetUIHeros.gameObject.activeInHierarchy && !UIFadeInOut.Instance.IsFading, 10f));
				// The leader's index is kept so the switch to team 1 can be proven by another hero
				// at the front of the party.
				int leader = Sharing.Party[0].Definition.Index;

				UIHero.Instance.GetUIHeros.OnClickedTeam(1);
				// The wait is on mntTeamIndex, so the checks below follow the applied team change,
				// not just the click.
				Assert.True(game.RunUntil(() => UserGoodsInfo.mntTeamIndex == 1, 10f));
				Assert.NotEqual(leader, Sharing.Party[0].Definition.Index);
				UIHeros heros = UIHero.Instance.GetUIHeros;
				// Only cards directly under the heroes screen are compared with the new party, in
				// order. Cards nested deeper are left out.
				Assert.Equal(Sharing.Party, heros.GetComponentsInChildren<UIHeroCard>().Where(c => c.transform.parent == heros.transform).Select(c => c.CardPlayerInfo));

				LobbyManager.Instance.TopInfo.BackButtonClicked();
				Assert.True(game.RunUntil(() => Sharing.FrameTop() == FrameType.Lobby && LobbyManager.Instance.LobbyMain.gameObject.activeInHierarchy && !UIFadeInOut.Instance.IsFading, 10f));
			}
		}

		[Fact]
		public void HireAHeroWithItsContractStones()
		{
			using (TestGame game = Lobby.Boot())
			{
				LobbyManager.Instance.LobbyMain.MoveHeroScene();
				Assert.True(game.RunUntil(() => UIHero.Instance != null && UIHero.Instance.GetUIHeros.gameObject.activeInHierarchy && !UIFadeInOut.Instance.IsFading, 10f));
				// The first own hero with _serverStatus 0 is hired. Before hiring, the stones held
				// must equal its OpenItemValue.
				PlayerInfo hero = Players.Selfs.First(p => p._serverStatus == 0);
				Assert.Equal(hero.OpenItemValue, Items.Instance.GetHasReinforceCount(hero.OpenItemIndex));

				UIHero.Instance.GetUIHeros.OnClickedCharCard(hero.Definition.Index);
				HeroContractPopup.Instance.OnClickContract();
				Assert.True(game.RunUntil(() => hero._serverStatus == 1 && HeroContractPopup.Instance == null, 10f));
				// The count equalled OpenItemValue before hiring and is 0 after it, so hiring
				// spent exactly that many stones: with 5 held, all 5 go.
				Assert.Equal(0, Items.Instance.GetHasReinforceCount(hero.OpenItemIndex));
			}
		}

		[Fact]
		public void ReinforceAHeroThenSellItsSpareStones()
		{
			using (TestGame game = Lobby.Boot())
			{
				LobbyManager.Instance.LobbyMain.MoveHeroScene();
				Assert.True(game.RunUntil(() => UIHero.Instance != null && UIHero.Instance.GetUIHeros.gameObject.activeInHierarchy && !UIFadeInOut.Instance.IsFading, 10f));
				PlayerInfo hero = Players.FindSelf(Sharing.LeaderIndex);
				int stones = Items.Instance.GetHasReinforceCount(hero.OpenItemIndex);
				long gold = UserGoodsInfo.Gold;

				UIHero.Instance.GetUIHeros.OnClickedCharReinforce();
				HeroReinforcePopup.Instance.OnClickReinforce();
				Assert.True(game.RunUntil(() => hero.Reinforce == 1, 10f));
				Assert.True(UserGoodsInfo.Gold < gold);
				// One reinforcement uses exactly one stone: with 4 stones before, 3 must remain.
				Assert.Equal(stones - 1, Items.Instance.GetHasReinforceCount(hero.OpenItemIndex));

				gold = UserGoodsInfo.Gold;
				// Selling takes every stone still held, so the count drops to 0. Gold must rise
				// above the amount read just before.
				HeroReinforcePopup.Instance.OnClickSell();
				Assert.True(game.RunUntil(() => UserGoodsInfo.Gold > gold, 10f));
				Assert.Equal(0, Items.Instance.GetHasReinforceCount(hero.OpenItemIndex));
			}
		}

		[Fact]
		public void UpgradeAnArmorToItsMaximumThenEvolveIt()
		{
			using (TestGame game = Lobby.Boot())
			{
				LobbyManager.Instance.HeroInventoryMove();
				Assert.True(game.RunUntil(() => UIHero.Instance != null && UIHero.Instance.GetUIHeroInventory.gameObject.activeInHierarchy, 10f));
				UIHeroInventory inventory = UIHero.Instance.GetUIHeroInventory;
				inventory.OnClickedTab((int)UIHeroInventory.InvenTapState.Armor);
				// The first armor in the tab is tracked by reference, and after the upgrade it is
				// found again by that reference, not by position.
				Item armor = inventory.ItemObj[0].GetComponent<UIItem>()._item;
				int grade = armor.Definition.Grade;

				inventory.ItemObj[0].GetComponent<Button>().onClick.Invoke();
				inventory.GetUIItemData[0].UpgradeButtonClicked();
				inventory.ItemObj[0].GetComponent<Button>().onClick.Invoke();
				UIItemUpgrade.Instance.OnClickUpgrade();
				// The only wait is for IsMaxUpgraded, so a single OnClickUpgrade must take the
				// armor to its highest level.
				Assert.True(game.RunUntil(() => armor.IsMaxUpgraded, 10f));

				UIItemUpgrade.Instance.OnClickExit();
				inventory.ItemObj.Select(o => o.GetComponent<UIItem>()).First(t => t._item == armor).GetComponent<Button>().onClick.Invoke();
				inventory.GetUIItemData[0].EvolutionButtonClicked();
				int stones = UserGoodsInfo.EvolutionStone;
				EvolutionPopup.Instance.OnClickEvolveWithStone();
				Assert.True(game.RunUntil(() => armor.Definition.Grade == grade + 1 && EvolutionPopup.Instance == null, 10f));
				Assert.True(UserGoodsInfo.EvolutionStone < stones);
				// Level 1 after evolving from the maximum shows that the level starts again at the
				// new grade, which is one above the old one.
				Assert.Equal(1, armor.Level);
			}
		}

		[Fact]
		public void EachHeroOfThePartyLearnsAnotherOfItsSkills()
		{
			using (TestGame game = Lobby.Boot())
			{
				LobbyManager.Instance.LobbyMain.MoveHeroScene();
				for (int k = 0; k < Sharing.Party.Length; k++)
				{
					PlayerInfo hero = Sharing.Party[k];
					// This wait at the top of each pass also covers the return from the previous
					// hero's skill screen, because the back press ending each pass is not awaited.
					Assert.True(game.RunUntil(() => UIHero.Instance != null && UIHero.Instance.GetUIHeros.gameObject.activeInHierarchy && !UIFadeInOut.Instance.IsFading, 10f));
					UIHero.Instance.GetUIHeros.OnClickedCharCard(hero.Definition.Index);
					UIHero.Instance.GetUIHeros.GetComponentInChildren<UIHeroInfo>().OnClickedSkill();
					Assert.True(game.RunUntil(() => UIHero.Instance.GetUIHeroSkill.gameObject.activeInHierarchy && !UIFadeInOut.Instance.IsFading, 10f));
					UIHeroSkill screen = UIHero.Instance.GetUIHeroSkill;
					long gold = UserGoodsInfo.Gold;

					// Hero k takes skill element k, so the first hero levels its first skill and
					// the second its second. SkillOptionLevel[k] must reach 1.
					screen.GetComponentsInChildren<UIHeroSkillElement>()[k].OnClickedThis();
					screen.OnClickedSkillLevelUp();
					Assert.True(game.RunUntil(() => hero.SkillOptionLevel[k] == 1, 10f));
					Assert.True(UserGoodsInfo.Gold < gold);
					LobbyManager.Instance.TopInfo.BackButtonClicked();
				}
			}
		}

		[Fact]
		public void CraftTwoCostumesTheFirstFreeTheNextFromItsMaterials()
		{
			using (TestGame game = Lobby.Boot())
			{
				LobbyManager.Instance.BlacksmithMove((int)UIBlacksmith.FactorState.Costume);
				Assert.True(game.RunUntil(() => UIBlacksmith.Instance != null && UIBlacksmith.Instance.gameObject.activeInHierarchy, 10f));
				int ores = Items.Instance.GetItemList(ItemType.Material).Count;
				// Counts the Costume table rows whose Index the user owns. It is recomputed on
				// each call, so each craft can be seen as one more.
				System.Func<int> costumes = () => Enumerable.Range(0, Tables.Instance.GetTableLength(TableType.Costume)).Count(i => Sharing.IsExistCostume(Tables.Instance.GetCostumeRow(i).Index));
				int owned = costumes();

				UIBlacksmith.Instance.InvokeBlacksmithPrefabButton(0);
				Assert.True(game.RunUntil(() => UIBlacksmith.Instance.IsBlacksmithPopupActiveSelf(), 5f));
				UIBlacksmith.Instance.InvokeBlacksmithPopupCreateButton();
				// The first craft is confirmed with the popup's second button. It must use up the
				// free craft, bringing FreeCostumeCount to 0, and spend no material.
				CommonPopup.Instance.SecondBtnClicked();
				Assert.True(game.RunUntil(() => UIBlacksmith.Instance.IsCreateCompletePopupActiveSelf() && UserGoodsInfo.FreeCostumeCount == 0, 10f));
				Assert.Equal(ores, Items.Instance.GetItemList(ItemType.Material).Count);
				Assert.Equal(owned + 1, costumes());

				UIBlacksmith.Instance.InvokeCreateCompletePopupOkButton();
				long crystal = UserGoodsInfo.Crystal;
				UIBlacksmith.Instance.InvokeBlacksmithPrefabButton(1);
				Assert.True(game.RunUntil(() => UIBlacksmith.Instance.IsBlacksmithPopupActiveSelf(), 5f));
				UIBlacksmith.Instance.InvokeBlacksmithPopupCreateButton();
				// The next craft costs crystal and removes one entry from the material list: with
				// 6 entries before, 5 remain.
				Assert.True(game.RunUntil(() => UIBlacksmith.Instance.IsCreateCompletePopupActiveSelf() && UserGoodsInfo.Crystal < crystal, 10f));
				Assert.Equal(ores - 1, Items.Instance.GetItemList(ItemType.Material).Count);
				Assert.Equal(owned + 2, costumes());
			}
		}

		[Fact]
		public void AGiftClearsTheAffinityQuestsThenOneIsClaimed()
		{
			using (TestGame game = Lobby.Boot())
			{
				LobbyManager.Instance.AffinityMove();
				Assert.True(game.RunUntil(() => LobbyManager.Instance.AffinityTalk != null && LobbyManager.Instance.AffinityTalk.gameObject.activeInHierarchy, 10f));
				UIAffinityTalk talk = LobbyManager.Instance.AffinityTalk;
				Assert.All(Players.Selfs, hero => Assert.Contains(Sharing.AffinityQuestData, q => q.characterIndex == hero.Definition.Index && q.status == (int)QuestRecordState.Progress));

				// Argument 1 opens the gift window and 0 the talk window, as the waits after each
				// call show.
				talk.ClickedTalkOrGift(1);
				Assert.True(game.RunUntil(() => talk.AffinityGiftWindow.GiftWindowObj.activeSelf && talk.AffinityGiftWindow.SelectedGift != null, 10f));
				talk.AffinityGiftWindow.GiftButtonClicked();
				// The limit here is 20. The wait lasts until isBlockCharacter is false and
				// POPUP_ROUTE holds no AffinityBlockLevelPopup.
				Assert.True(game.RunUntil(() => !talk.isBlockCharacter && PopupControl.Instance.POPUP_ROUTE.transform.Find("AffinityBlockLevelPopup") == null, 20f));
				talk.ClickedTalkOrGift(0);
				Assert.True(game.RunUntil(() => talk.AffinityTalkWindow.TalkWindowObj.activeSelf && !talk.WindowSwitching, 10f));

				// Exactly one dialogue row must be listed, and the gift must have moved its quest
				// to Clear.
				UIAffinityTalkElement row = talk.AffinityTalkWindow.DialogueList.Single();
				Assert.Equal((int)QuestRecordState.Clear, row.AffinityQuest.status);
				talk.AffinityTalkWindow.OnClickedTalkButton(row);
				talk.AffinityTalkWindow.GetComponentInChildren<UIAffinityQuest>().GetComponentsInChildren<Button>().Single(b => b.name == "_button").onClick.Invoke();
				// The old row reads as null once destroyed, as a Unity object does. So the list
				// has been rebuilt, and its single new row must show the quest Received.
				Assert.True(game.RunUntil(() => row == null && talk.AffinityTalkWindow.DialogueList.Single().AffinityQuest.status == (int)QuestRecordState.Received, 10f));
				LobbyManager.Instance.GoToBackFrame();
				Assert.True(game.RunUntil(() => Sharing.FrameTop() == FrameType.Lobby && !UIFadeInOut.Instance.IsFading, 10f));
				Lobby.ClaimTheMail(game);
			}
		}

		[Fact]
		public void ChooseATeamTitleButNotOneAboveTheTeamLevel()
		{
			using (TestGame game = Lobby.Boot())
			{
				LobbyManager.Instance.TopInfo.transform.Find("TeamTitleButton").GetComponent<Button>().onClick.Invoke();
				UITeamTitle panel = LobbyManager.Instance.TopInfo.GetComponentInChildren<UITeamTitle>();
				// The test picks an opened title other than the one the current team wears, so
				// that the change can be seen.
				UITeamTitleItem title = panel._itemList.First(t => t.getIsOpend() && t.getTitleIndex() != UserGoodsInfo.mntTeamTitle[UserGoodsInfo.mntTeamIndex]);

				title.OnClickItem();
				panel.OnClickChangeBnt();
				CommonPopup.Instance.SecondBtnClicked();
				Assert.True(game.RunUntil(() => UserGoodsInfo.mntTeamTitle[UserGoodsInfo.mntTeamIndex] == title.getTitleIndex(), 10f));

				// Exactly one title must still be locked, and pressing it must leave its _outLine
				// inactive.
				UITeamTitleItem locked = panel._itemList.Single(t => !t.getIsOpend());
				locked.OnClickItem();
				Assert.False(locked._outLine.gameObject.activeSelf);
				panel.OnClickClose();
			}
		}
	}
}
