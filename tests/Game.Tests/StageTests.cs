using System.Linq;
using JALRODEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StageTests
	{
		// From a returning user's lobby: the world map's chapter list opens the chapter (its one opened chapter scrolled
		// to a number) and the chapter's act icon lists the act's stages.
		private static UIWorldMap OpenAct(TestGame game)
		{
			LobbyTests.BootReturning(game);
			LobbyManager.Instance.WorldMapMove();
			UIWorldMap map = null;
			Assert.True(game.RunUntil(() => (map = LobbyManager.Instance.WorldMap) != null && map.UiChapterList.GetComponentInChildren<UIChapterButton>() != null, 10f));
			map.UiChapterList.GetComponentInChildren<UIChapterButton>().OnButton();
			UIActIcon act = null;
			Assert.True(game.RunUntil(() => (act = map.GetComponentInChildren<UIActIcon>()) != null, 10f));
			Assert.DoesNotContain(map.GetComponentsInChildren<UnityEngine.UI.ScrollRect>(true), scroll => float.IsNaN(scroll.horizontalNormalizedPosition));
			act.OnClicked();
			return map;
		}

		// A stage's button in the act's list opens its details, whose enter button starts it (its scenario skipped).
		private static void EnterStage(TestGame game, UIWorldMap map, int stageIndex)
		{
			map.UiStageList.GetComponentsInChildren<UIChapterStageButton>().First(b => b.StageNum == stageIndex).OnButton();
			map.StageDetails.OnEnterButton();
			Assert.True(LobbyEntryTests.RunSkippingScenarios(game, () => BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 60f));
		}

		private static UIBattleResult WaitForResult(TestGame game)
		{
			UIBattleResult result = null;
			Assert.True(game.RunUntil(() => (result = Object.FindObjectOfType<UIBattleResult>()) != null && result.gameObject.activeInHierarchy, 120f));
			return result;
		}

		// What each hero's result card shows as its damage taken: the enemies struck when one is above 0.
		private static int[] DamageTaken(Component result)
		{
			return result.GetComponentsInChildren<UIResultPlayer>().Select(card => int.Parse(Lobby.Label(card, "_recordValue1"))).ToArray();
		}

		// The result's world map button back to the act's stages, which list the given stage.
		private static UIWorldMap BackToTheAct(TestGame game, UIBattleResult result, int listed)
		{
			UIWorldMap map = null;
			result.OnButton((int)BattleResultButtonType.WorldMap);
			Assert.True(game.RunUntil(() => LobbyManager.Instance != null && (map = LobbyManager.Instance.WorldMap) != null && map.UiStageList.GetComponentsInChildren<UIChapterStageButton>().Any(b => b.StageNum == listed), 30f));
			return map;
		}

		// Stage 1-1 won from the chapter's act, its enemies having struck the party, then back to the act's stages, which
		// list 1-2.
		private static UIWorldMap WinTheFirstStage(TestGame game)
		{
			UIWorldMap map = OpenAct(game);
			Assert.Equal(111101, Sharing.CurrentAct);
			long gold = UserGoodsInfo.Gold;
			EnterStage(game, map, 11110101);
			UIBattleResult result = WaitForResult(game);
			Assert.True(game.RunUntil(() => UserGoodsInfo.Gold > gold, 10f));
			// The heroes' cards fill their exp gauges, which show no number (the game writes none).
			Assert.True(game.RunUntil(() => result.GetComponentsInChildren<UIResultPlayer>().All(card => card.GetComponentInChildren<UIFillGauge>(true)._bar.fillAmount > 0f), 10f));
			Assert.DoesNotContain(result.GetComponentsInChildren<UnityEngine.UI.Text>(true), text => text.text == "0 / 0");
			Assert.Contains(DamageTaken(result), taken => taken > 0);
			return BackToTheAct(game, result, 11110102);
		}

		// 1-1 won opens 1-2, whose win opens 1-3. 1-2 is won during the stage exp event (Event row 1, +50%): the result
		// shows the stage's exp and its bonus, and the team gets both.
		private static UIWorldMap WinStages1And2(TestGame game)
		{
			UIWorldMap map = WinTheFirstStage(game);
			(int level, long exp) = (UserGoodsInfo.TeamLevel, UserGoodsInfo.TeamExp);
			EnterStage(game, map, 11110102);
			UIBattleResult result = WaitForResult(game);
			Assert.True(game.RunUntil(() => Sharing.GetStageGradeFromStageIndex(11110102) > 0 && UserGoodsInfo.TeamExp != exp, 10f));
			int stageExp = Tables.Instance.GetStage(11110102).Exp;
			Assert.Equal("+" + stageExp + "<color=#FFCC00>(+" + stageExp / 2 + ")</color>", result.GetFieldText(FieldType.Exp).text);
			Assert.Equal((level, exp + stageExp * 3 / 2), (UserGoodsInfo.TeamLevel, UserGoodsInfo.TeamExp));
			return BackToTheAct(game, result, 11110103);
		}

		// The world map's world button on its world view shows that view again: the world and its chapters, faded in.
		[Fact]
		public void TheWorldButtonOnTheWorldViewShowsItAgain()
		{
			using (TestGame game = new TestGame())
			{
				LobbyTests.BootReturning(game);
				LobbyManager.Instance.WorldMapMove();
				UIWorldMap map = null;
				Assert.True(game.RunUntil(() => (map = LobbyManager.Instance.WorldMap) != null && map.GetComponentInChildren<UIWorld>() != null && !UIFadeInOut.Instance.IsFading, 10f));
				map.OnWorldBtnClicked();
				Assert.True(game.RunUntil(() => UIFadeInOut.Instance.IsFadeOut, 10f));
				Assert.True(game.RunUntil(() => map.GetComponentInChildren<UIWorld>() != null && UIFadeInOut.Instance.IsFadeIn, 10f));
			}
		}

		// 1-1 and 1-2 won with three stars each: the chapter's six stars open its second chest, whose crystals go to
		// the mailbox, not yet to the goods.
		[Fact]
		public void AChapterFromTheListAndItsActPlayStages1And2ToVictoryThenItsSecondChestIsClaimed()
		{
			using (TestGame game = new TestGame())
			{
				UIWorldMap map = WinStages1And2(game);
				Assert.Equal(6, StageHelper.CalculateChapterAchievementFromChapterIndex(1111));
				Assert.True(game.RunUntil(() => map.GetComponentInChildren<UIAchievementNotice>() != null, 10f));
				long crystal = UserGoodsInfo.Crystal;
				int mails = UserMailList.m_aMails.Count;
				map.GetComponentInChildren<UIAchievementProgress>().ShowPopup(1);
				map.GetComponentInChildren<StageAchievementRewardPopup>().OnRewardButtonClicked();
				Assert.True(game.RunUntil(() => TogoMailPopup.Instance != null && TogoMailPopup.Instance.gameObject.activeSelf, 10f));
				Assert.True(Sharing.DidAchievementRewardReceive(1, 111, 1111, 2));

				LobbyManager.Instance.TopInfo.OpenMailPopup();
				Assert.True(game.RunUntil(() => UserMailList.m_aMails.Count == mails + 1, 10f));
				Assert.Equal(crystal, UserGoodsInfo.Crystal);
			}
		}

		// 1-1 won with three stars: its details' sweep run twice takes the two tickets and two potions and pays the
		// stage's gold twice; with no ticket left the game refuses the next sweep with its text.
		[Fact]
		public void AThreeStarStageIsSweptTwiceForTwoTicketsThenRefused()
		{
			using (TestGame game = new TestGame())
			{
				UIWorldMap map = WinTheFirstStage(game);
				Assert.Equal(3, Sharing.GetStageGradeFromStageIndex(11110101));
				map.UiStageList.GetComponentsInChildren<UIChapterStageButton>().First(b => b.StageNum == 11110101).OnButton();
				map.StageDetails.OnSweepButton();
				Assert.Equal(2, Items.Instance.GetSweepTicketCount());
				long gold = UserGoodsInfo.Gold;
				int potions = UserGoodsInfo.StagePotion;
				SweepPopup.Instance.OnClickPlus();
				SweepPopup.Instance.OnClickSweep();
				Assert.True(game.RunUntil(() => Items.Instance.GetSweepTicketCount() == 0 && UserGoodsInfo.StagePotion == potions - 2, 10f));
				Assert.Equal(gold + 2 * Tables.Instance.GetStage(11110101).Gold, UserGoodsInfo.Gold);

				SweepPopup.Instance.OnClickSweep();
				Assert.Equal(Tables.Instance.GetString(29037), CommonPopup.Instance.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => !string.IsNullOrEmpty(t.text)).text);
			}
		}

		// Stage 1-3, opened by 1-2's win, is lost by the new party: the fail screen's Continue takes the game's five crystals
		// and the party fights on until it is beaten again, then Retry takes one potion and starts the stage again.
		[Fact]
		public void Stage1To3BeatsANewPartyThenContinueTakesCrystalsAndRetryOnePotion()
		{
			using (TestGame game = new TestGame())
			{
				EnterStage(game, WinStages1And2(game), 11110103);
				System.Func<bool> failed = () => BattleManager.Instance.UIMissionFail != null && BattleManager.Instance.UIMissionFail.gameObject.activeInHierarchy;
				Assert.True(game.RunUntil(failed, 120f));
				long crystal = UserGoodsInfo.Crystal;
				BattleManager.Instance.UIMissionFail.OnButton((int)MissionFailButtonType.Continue);
				Assert.True(game.RunUntil(() => UserGoodsInfo.Crystal < crystal && CharActivities.Players.Count == 3 && !failed() && BattleManager.Instance.State == BattleState.Battle, 30f));
				Assert.Equal(crystal - 5, UserGoodsInfo.Crystal);

				Assert.True(game.RunUntil(failed, 120f));
				long potions = UserGoodsInfo.StagePotion;
				BattleManager.Instance.UIMissionFail.OnButton((int)MissionFailButtonType.Retry);
				Assert.True(game.RunUntil(() => UserGoodsInfo.StagePotion < potions && BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 60f));
				Assert.Equal(11110103, Sharing.CurrentStage);
				// One potion a retry, on the server as in the game; the server too took five crystals for the continue.
				Assert.Equal(potions - 1, UserGoodsInfo.StagePotion);
				Assert.Equal(potions - 1, (long)Lobby.Api(game, "user/checkPotion/t/" + HttpManager.Instance.Ticket)["stagePotion"]);
				Assert.Equal(crystal - 5, (long)Lobby.ServerLogin(game)["user"]["crystal"]);
			}
		}

		// Today's daily dungeon, refused after three plays a day, else entered from its panel and won, its enemies having
		// struck the party; it takes no potion, on the server as in the game.
		[Fact]
		public void ADailyDungeonStageOfTodayIsRefusedAfterThreeElseWon()
		{
			using (TestGame game = new TestGame())
			{
				LobbyTests.BootReturning(game);
				LobbyManager.Instance.DailyDungeonMove();
				UIDungeon dungeon = Lobby.Wait<UIDungeon>(game);
				UserGoodsInfo.DailyDungeonCount = 3;
				dungeon.OnDungeonClick(0);
				Assert.Contains(CommonPopup.Instance.GetComponentsInChildren<UnityEngine.UI.Text>(true), text => text.text == Tables.Instance.GetString(20401));
				Assert.False(LobbyManager.Instance.DailyDungeon.IsOpenDetailInfo);

				UserGoodsInfo.DailyDungeonCount = 0;
				dungeon.OnDungeonClick(0);
				LobbyManager.Instance.DailyDungeon.DungeonDetailInfo.OnEnterButton();
				Assert.True(game.RunUntil(() => BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 60f));
				Assert.Equal(20100001 + 10 * (int)Sharing.currentDate.DayOfWeek, Sharing.CurrentStage);
				Assert.Equal(GamePlayMode.DailyDungeon, Sharing.GetCurrentGamePlayMode());
				long gold = UserGoodsInfo.Gold;
				Assert.True(game.RunUntil(() => UserGoodsInfo.Gold > gold, 120f));
				Assert.Contains(DamageTaken(WaitForResult(game)), taken => taken > 0);
				Assert.Equal(UserGoodsInfo.StagePotion, (long)Lobby.Api(game, "user/checkPotion/t/" + HttpManager.Instance.Ticket)["stagePotion"]);
			}
		}

		// The infinity dungeon from the world map: floors 1, 2 and 3, each started from the floor panel (which selects the
		// next floor) with the leader, are won in turn as that mode (the finish goes to infinityDungeon), and floor 3
		// and its time come back as the user's record and in the ranking.
		[Fact]
		public void InfinityDungeonFloors1To3AreWonInTurnAndRanked()
		{
			using (TestGame game = new TestGame())
			{
				LobbyTests.BootReturning(game);
				LobbyManager.Instance.WorldMapMove();
				UIWorldMap map = null;
				Assert.True(game.RunUntil(() => (map = LobbyManager.Instance.WorldMap) != null && map.gameObject.activeInHierarchy, 10f));
				map.OnInfinityDungeonClicked();
				for (int floor = 1; floor <= 3; ++floor)
				{
					UIInfinityDungeon dungeon = null;
					Assert.True(game.RunUntil(() => (dungeon = LobbyManager.Instance.InfinityDungeon) != null && dungeon.GetComponentInChildren<UIInfinityMapPrefab>() != null, 10f));
					Assert.Equal(floor - 1, InfinityDungeonManager.Instance.Floor);

					dungeon.GetInfinityDungeonInfo.OnClickedStart();
					Assert.Equal(60000000 + floor, InfinityDungeonManager.Instance.CurrentInfinityDungeonIndex);
					Assert.True(game.RunUntil(() => BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 60f));
					Assert.Equal(GamePlayMode.InfinityDungeon, Sharing.GetCurrentGamePlayMode());
					WaitForResult(game).OnButton((int)BattleResultButtonType.WorldMap);
					Assert.True(game.RunUntil(() => LobbyManager.Instance != null && LobbyManager.Instance.InfinityDungeon != null && InfinityDungeonManager.Instance.Floor == floor, 30f));
				}
				string clearTime = InfinityDungeonManager.Instance.ClearTime;
				Assert.NotEqual("00:00", clearTime);
				// Another player, no friend of the user's, has won floor 1.
				(string other, _) = Lobby.OtherUser(game, "rankrival");
				Lobby.Api(game, "infinityDungeon/start/" + other + "/1/1");
				Lobby.Api(game, "infinityDungeon/finish/" + other + "/1/0/1/01:00");

				LobbyManager.Instance.InfinityDungeon.OnClickedInfoTap(1);
				UIInfinityDungeonRankInfo rank = LobbyManager.Instance.InfinityDungeon.GetInfinityDungeonRankInfo;
				UnityEngine.UI.Text[] texts = null;
				Assert.True(game.RunUntil(() => (texts = rank.GetComponentsInChildren<UnityEngine.UI.Text>()).Any(t => t.text == clearTime) && texts.Any(t => t.text == "01:00"), 10f));
				Assert.Contains(texts, t => t.text == string.Format(Tables.Instance.GetString(745001), 3));
				// The friends' tab ranks the user alone.
				rank.OnClickedFriendRank();
				Assert.True(game.RunUntil(() => !(texts = rank.GetComponentsInChildren<UnityEngine.UI.Text>()).Any(t => t.text == "01:00"), 10f));
				Assert.Contains(texts, t => t.text == clearTime);
			}
		}

		// A user back after the first battle who has not been to the raids: the raid screen's tutorial finds a raid
		// (raidTutorial), its steps' taps ready and start it (the boss popup checks for a stage potion, none is taken), the
		// boss strikes the party and is beaten, the damage and end go to the server, the game's potions are the server's,
		// and the cleared raid's reward is claimed to the mailbox.
		[Fact]
		public void TheRaidTutorialFindsARaidThatIsBeatenAndClaimed()
		{
			using (TestGame game = new TestGame())
			{
				game.Boot();
				Assert.True(game.RunUntil(() => HttpManager.Instance != null && HttpManager.Instance.IsLogin, 60f));
				for (int group = 0; group < Sharing.Tutorial.Length; ++group)
					if (group != (int)TutorialPart.Raid && Sharing.Tutorial[group] != 10000)
						HttpManager.Instance.CallTutorialSave(group, 10000);
				Assert.True(game.RunUntil(() => Sharing.Tutorial.Where((step, group) => group != (int)TutorialPart.Raid).All(step => step == 10000), 10f));
				game.Boot();
				Assert.True(game.RunUntil(() => LobbyManager.Instance != null && Sharing.Party[0].LobbyBody != null && LobbyManager.Instance.LobbyMain.gameObject.activeInHierarchy, 60f));
				LobbyManager.Instance.RaidMove();
				UILobbyRaid raids = Lobby.Wait<UILobbyRaid>(game);
				Assert.True(game.RunUntil(() => Sharing.Tutorial[(int)TutorialPart.Raid] == 10000 && raids.GetComponentInChildren<UIRaidOngoingPrefab>() != null, 10f));
				LobbyEntryTests.TapStep(game);
				LobbyEntryTests.TapStep(game);
				Assert.True(game.RunUntil(() => BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 60f));
				Assert.Equal(GamePlayMode.Raid, Sharing.GetCurrentGamePlayMode());
				Assert.True(game.RunUntil(() => UIRaidResult.Instance != null && UIRaidResult.Instance.gameObject.activeInHierarchy, 120f));
				Assert.Contains(DamageTaken(UIRaidResult.Instance), taken => taken > 0);
				Assert.Equal(UserGoodsInfo.StagePotion, (int)Lobby.Api(game, "user/checkPotion/t/" + HttpManager.Instance.Ticket)["stagePotion"]);

				UIRaidResult.Instance.OnButton((int)RaidResultButtonType.Retry);
				Assert.True(game.RunUntil(() => (raids = Object.FindObjectOfType<UILobbyRaid>()) != null && !UIFadeInOut.Instance.IsFading, 30f));
				// The list's replies open the first tab when they come (the indicator is up until the last), so the
				// finished tab is opened once they are in and shows the cleared raid.
				UITabButton finished = raids.GetComponentsInChildren<UITabButton>().First(t => t.Index == 1);
				UIRaidOngoingPrefab cleared = null;
				Assert.True(game.RunUntil(() =>
				{
					if (!UIIndicator.Instance.IsActivated && (cleared = raids.GetComponentInChildren<UIRaidOngoingPrefab>()) == null)
						finished.OnButton();
					return cleared != null;
				}, 10f));
				int mails = UserMailList.m_aMails.Count;
				raids.CompletePrefabClicked(cleared.gameObject);
				raids.RewardButtonClicked();
				Assert.True(game.RunUntil(() => TogoMailPopup.Instance != null && UserMailList.m_aMails.Count > mails, 10f));
			}
		}
	}
}
