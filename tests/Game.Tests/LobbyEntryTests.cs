using System;
using System.Linq;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// What a user meets on the way in: the first battle's lesson, the lobby tutorial's steps, banners, the daily reward
	// and attendance.
	public class LobbyEntryTests
	{
		[Fact]
		public void NewUserNamesTheTeamInTheNicknameTutorialOnce()
		{
			using (TestGame game = new TestGame())
			{
				LobbyTests.BootReturning(game, 0);
				Assert.True(game.RunUntil(() => UINickNameInputPopup.Instance != null, 10f));
				Assert.False(UINickNameInputPopup.Instance.transform.Find("_failedNotice").gameObject.activeSelf);

				UINickNameInputPopup.Instance.GetComponentInChildren<InputField>(true).text = "Tester";
				UINickNameInputPopup.Instance.OnClickOk();
				Assert.True(game.RunUntil(() => Sharing.Tutorial[(int)TutorialType.NickNameTutorial] == 10000 && UINickNameInputPopup.Instance == null, 10f));
				Assert.Equal("Tester", UserGoodsInfo.Nickname);
				// The group's next steps lead to the team battle's boss rooms.
				TapStep(game);
				TapStep(game);
				Assert.True(game.RunUntil(() => !TutorialInputController.Instance.CheckTutorialing() && Sharing.FrameTop() == FrameType.TeamBattleRoom, 5f));

				game.Boot();
				Assert.True(game.RunUntil(() => LobbyManager.Instance != null && Sharing.Party[0].LobbyBody != null && LobbyManager.Instance.LobbyMain.gameObject.activeInHierarchy, 60f));
				game.RunUntil(() => false, 2f);
				Assert.Null(UINickNameInputPopup.Instance);
				Assert.Equal(10000, Sharing.Tutorial[(int)TutorialType.NickNameTutorial]);
			}
		}

		// A tap on what the lobby tutorial's step shows, once it shows: its select effect, else the cover.
		internal static void TapStep(TestGame game)
		{
			Assert.True(game.RunUntil(() => GameObject.Find("TutorialRender") != null, 5f));
			Button effect = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(button => button.name == "SelectEffect");
			(effect ?? TutorialRender.Instance.button).onClick.Invoke();
			game.RunUntil(() => false, 0.5f);
		}

		[Fact]
		public void TheInventoryTutorialGivesItsItemsAndWalksThroughTheUpgrade()
		{
			using (TestGame game = new TestGame())
			{
				LobbyTests.BootReturning(game, (int)TutorialType.NickNameTutorial);
				int items = Items.Instance.GetItemList(ItemType.Weapon, 0, false).Count;
				LobbyManager.Instance.HeroInventoryMove();
				Assert.True(game.RunUntil(() => UIHero.Instance != null && UIHero.Instance.GetUIHeroInventory.gameObject.activeInHierarchy, 10f));
				Assert.True(game.RunUntil(() => Sharing.Tutorial[(int)TutorialType.InventoryTutorial] == 10000 && TutorialManager.Instance.sortItemSrls != null, 10f));
				Assert.Equal(items + 2, Items.Instance.GetItemList(ItemType.Weapon, 0, false).Count);
				long given = TutorialManager.Instance.sortItemSrls[0];
				TapStep(game);
				TapStep(game);
				Assert.Equal(given, UIItemUpgrade.Instance.UpgradeItem.ServerIndex);
				TapStep(game);
				Assert.False(TutorialInputController.Instance.CheckTutorialing());
				// The material the last step picked goes into the upgrade.
				UIItemUpgrade.Instance.OnClickUpgrade();
				Assert.True(game.RunUntil(() => UIItemUpgrade.Instance.UpgradeItem.Exp > 0 || UIItemUpgrade.Instance.UpgradeItem.Level > 1, 10f));
			}
		}

		[Fact]
		public void TheLobbyShowsTheServersBannersAndEachTapDoesWhatItsTypeSays()
		{
			using (TestGame game = new TestGame())
			{
				LobbyTests.BootReturning(game);
				UIBanner panel = LobbyManager.Instance.LobbyMain.Banner;
				Assert.True(game.RunUntil(() => panel.GetComponentsInChildren<UIBannerButton>().Length == Sharing.eventBanners.Length, 20f));
				Assert.Equal(7, Sharing.eventBanners.Length);
				// Each button shows its banner's image (named by its order).
				Func<int, UIBannerButton> banner = order => panel.GetComponentsInChildren<UIBannerButton>().First(b => b.GetComponent<Image>().sprite.name == "BannerImage" + order);
				PopupControl popups = PopupControl.Instance;

				banner(2).OnClicked();
				Assert.Contains(popups.GetComponentsInChildren<PopupEvent>(), p => p.name == "PopupEvent");
				banner(3).OnClicked();
				Assert.True(game.RunUntil(() => popups.GetComponentsInChildren<PopupEvent>().Any(p => p.name == "PopupEventForSupply"), 10f));
				int mails = Sharing.mailItems.Count;
				popups.GetComponentsInChildren<PopupEvent>().First(p => p.name == "PopupEventForSupply").OnSupplyClicked();
				Assert.True(game.RunUntil(() => CommonPopup.Instance != null && CommonPopup.Instance.GetComponentsInChildren<Text>(true).Any(t => t.text == Tables.Instance.GetString(31010)), 10f));
				banner(5).OnClicked();
				Assert.NotNull(popups.GetComponentInChildren<AdvertisePopup>());
				banner(1).OnClicked();
				Assert.NotNull(popups.GetComponentInChildren<UIAttendance>());
				banner(4).OnClicked();
				Assert.True(game.RunUntil(() => UIMail.Instance != null && UIMail.Instance.gameObject.activeInHierarchy && Sharing.mailItems.Count == mails + 1, 10f));
				banner(6).OnClicked();
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<WebViewObject>());
				banner(0).OnClicked();
				Assert.True(game.RunUntil(() => Sharing.FrameTop() == FrameType.Shop, 10f));
			}
		}

		[Fact]
		public void TheAttendancePopupListsItsDaysAndTodaysRewardIsClaimedOnce()
		{
			using (TestGame game = new TestGame())
			{
				LobbyTests.BootReturning(game);
				Assert.True(game.RunUntil(() => BannerManager.Instance.IsReady(), 20f));
				LobbyManager.Instance.LobbyMain.Banner.OnUIBannerButtonClickedForAttendance(BannerManager.Instance.GetBannerURLWithOrder(1));
				Assert.True(game.RunUntil(() => PopupControl.Instance.GetComponentsInChildren<UIAttendanceRecord>().Length == 7, 5f));
				int today = Array.FindIndex(Sharing.AttendanceEventData.days, day => day.isToday == 1);

				PopupControl.Instance.GetComponentsInChildren<UIAttendanceRecord>()[today].OnReceivingButtonClicked();
				Assert.True(game.RunUntil(() => Sharing.AttendanceEventData.days[today].isRewarded == 1 && CommonPopup.Instance != null && CommonPopup.Instance.GetComponentsInChildren<Text>(true).Any(t => t.text == Tables.Instance.GetString(31010)), 10f));
				// Redrawn from the reply: today's record says received, its cover over the button.
				UIAttendanceRecord record = PopupControl.Instance.GetComponentsInChildren<UIAttendanceRecord>()[today];
				Assert.Contains(record.GetComponentsInChildren<Text>(), t => t.text == Tables.Instance.GetString(1013));
				Assert.Contains(record.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("_disableCover"));
			}
		}

		[Fact]
		public void TheFirstStartOfADayGivesItsRewardOnceAndTheCalendarShowsTheDays()
		{
			using (TestGame game = new TestGame())
			{
				game.Boot();
				Assert.True(game.RunUntil(() => HttpManager.Instance != null && HttpManager.Instance.IsLogin, 60f));
				DailyReward first = ServerTRDailyReward.Instance.DailyRewards[0];
				Assert.True(Sharing.isDailyCheck);
				Assert.Equal(1, Sharing.DailyCheckCount);
				// A new user's 5000 gold and the first day's reward, given by the login (the top bar shows UserGoodsInfo).
				Assert.Equal(5000 + first.ResValue * first.ResCount, UserGoodsInfo.Gold);
				long gold = UserGoodsInfo.Gold;

				// Later starts the same day: the day is not counted again, nor its reward given.
				LobbyTests.BootReturning(game);
				Assert.False(Sharing.isDailyCheck);
				Assert.Equal(1, Sharing.DailyCheckCount);
				Assert.Equal(gold, UserGoodsInfo.Gold);

				LobbyManager.Instance.LobbyMain.MoveDailyCheckPopup();
				Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UIDailyRewardListPrefab>().Length == 7, 10f));
				UIDailyRewardListPrefab[] days = UnityEngine.Object.FindObjectsOfType<UIDailyRewardListPrefab>();
				// Only the day claimed shows its cleared look and its mark.
				Assert.Equal(1, days.Count(d => d.ClearObj.activeSelf));
				Assert.Equal("DAY " + first.Index, days.Single(d => d.ClearMark.activeInHierarchy).DayCount.text);
				Assert.All(days, d => Assert.False(string.IsNullOrEmpty(d.RewardName.text)));
			}
		}

		// Taps what the in-battle lesson's step shows: the circle over the button it teaches, and for the change of
		// hero the game's key for it (a swipe on the hero cards).
		internal static void PlayTheLesson(TestGame game)
		{
			TutorialController lesson = BattleManager.Instance.TutorialController;
			while (lesson.CurrentState != TutorialStateInGamePlayer.FreePlay)
			{
				TutorialStateInGamePlayer step = lesson.CurrentState;
				Assert.True(game.RunUntil(() => lesson.CurrentState != TutorialStateInGamePlayer.None && GameObject.Find("SkipButton") != null, 30f));
				step = lesson.CurrentState;
				if (step == TutorialStateInGamePlayer.WaitChangeSelectPlayer)
					EngineHost.PressKey(KeyCode.F3);
				else
					GameObject.Find("Circle").GetComponent<Button>().onClick.Invoke();
				Assert.True(game.RunUntil(() => lesson.CurrentState != step, 10f));
			}
		}

		// Runs until the condition holds, skipping a scenario that plays on the way by its Skip button once it shows a line.
		internal static bool RunSkippingScenarios(TestGame game, Func<bool> condition, float seconds)
		{
			return game.RunUntil(() =>
			{
				if (ScenarioManager.Instance != null && !ScenarioManager.Instance.IsCompleted && ScenarioManager.Instance.GetComponentsInChildren<Text>().Any(t => !string.IsNullOrEmpty(t.text)))
					ScenarioManager.Instance.OnSkipButton();
				return condition();
			}, seconds);
		}

		// Taps through the scenario of the given table and index as it plays: each line shows, a tap moves on.
		private static void TapThroughTheScenario(TestGame game, TableType table, int index)
		{
			TRBattleScenario scenario = (TRBattleScenario)Tables.Instance[(int)table].Get(index);
			for (int line = scenario.StartIndex; line <= scenario.EndIndex; ++line)
			{
				string dialog = Tables.Instance.GetScenario(line).Dialog;
				Assert.True(game.RunUntil(() => ScenarioManager.Instance.GetComponentsInChildren<Text>().Any(t => t.text == dialog), 60f));
				EngineHost.Click(Vector3.zero);
				game.RunUntil(() => false, 0.1f);
			}
			Assert.True(game.RunUntil(() => ScenarioManager.Instance.IsCompleted, 5f));
		}

		// The first battle: its opening scenario, its lesson and its closing scenario played by their taps.
		[Fact]
		public void TheFirstBattlesScenariosAndLessonArePlayedByTapsToVictoryAndTheLobby()
		{
			using (TestGame game = new TestGame())
			{
				game.Boot();
				EngineHost.RegisterScene("lobby", () => { });
				Assert.True(game.RunUntil(() => Application.loadedLevelName == "Stage_Tutorial", 120f));
				TRStage stage = Sharing.CurrentStageDefinition;
				// A tap while the scenario fades in, before its first line shows, skips no line.
				Assert.True(game.RunUntil(() => ScenarioManager.Instance != null && !ScenarioManager.Instance.IsCompleted, 10f));
				Assert.DoesNotContain(ScenarioManager.Instance.GetComponentsInChildren<Text>(), t => !string.IsNullOrEmpty(t.text));
				EngineHost.Click(Vector3.zero);
				TapThroughTheScenario(game, TableType.BattleScenario, stage.ScenarioIndex1);
				Assert.True(game.RunUntil(() => BattleManager.Instance.State == BattleState.Battle, 10f));

				PlayTheLesson(game);

				TapThroughTheScenario(game, TableType.BattleScenario, stage.ScenarioIndex2);
				Assert.True(game.RunUntil(() => Application.loadedLevelName == "lobby", 30f));
				Assert.True(game.RunUntil(() => Sharing.Tutorial[0] == 10000, 10f));
			}
		}

		// Stage 1-1 entered from the world map plays its lobby scenario first, then the stage; seen once.
		[Fact]
		public void AStagesLobbyScenarioPlaysByTapsBeforeTheStageOnce()
		{
			using (TestGame game = new TestGame())
			{
				LobbyTests.BootReturning(game);
				Action enterTheFirstStage = () =>
				{
					LobbyManager.Instance.WorldMapMove();
					Assert.True(game.RunUntil(() => LobbyManager.Instance.WorldMap != null && LobbyManager.Instance.WorldMap.gameObject.activeInHierarchy, 10f));
					LobbyManager.Instance.WorldMap.ShowStageDetailFromQuest(11110101);
					LobbyManager.Instance.WorldMap.StageDetails.OnEnterButton();
				};
				enterTheFirstStage();
				TapThroughTheScenario(game, TableType.LobbyScenario, Tables.Instance.GetStage(11110101).ScenarioIndex1);
				Assert.True(game.RunUntil(() => BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 60f));

				// The next start: the server kept it as seen, so the stage starts straight away.
				game.Boot();
				Assert.True(game.RunUntil(() => LobbyManager.Instance != null && Sharing.Party[0].LobbyBody != null && LobbyManager.Instance.LobbyMain.gameObject.activeInHierarchy, 60f));
				enterTheFirstStage();
				Assert.True(game.RunUntil(() => !ScenarioManager.Instance.IsCompleted || (BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle), 60f));
				Assert.True(ScenarioManager.Instance.IsCompleted);
			}
		}

		// A new user's first day: the first battle (its scenarios and lesson skipped), the nickname step, and back on
		// the lobby from another screen the day's popups come: the offers, then the daily reward with today's given.
		[Fact]
		public void ANewUsersFirstLobbyShowsTheDailyRewardAfterTheOffers()
		{
			using (TestGame game = new TestGame())
			{
				game.Boot();
				Assert.True(RunSkippingScenarios(game, () => BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 120f));
				CharacterTests.SkipTheLesson(game);
				Assert.True(RunSkippingScenarios(game, () => UINickNameInputPopup.Instance != null, 120f));
				UINickNameInputPopup.Instance.GetComponentInChildren<InputField>(true).text = "Tester";
				UINickNameInputPopup.Instance.OnClickOk();
				Assert.True(game.RunUntil(() => UINickNameInputPopup.Instance == null, 10f));
				TapStep(game);
				TapStep(game);
				Assert.True(game.RunUntil(() => !TutorialInputController.Instance.CheckTutorialing(), 5f));

				LobbyManager.Instance.MissionMove();
				Assert.True(game.RunUntil(() => Sharing.FrameTop() == FrameType.Mission && !UIFadeInOut.Instance.IsFading, 10f));
				LobbyManager.Instance.LobbyMainMove();
				foreach (string offer in new[] { "PopupEvent", "PopupEventForSupply" })
				{
					PopupEvent popup = null;
					Assert.True(game.RunUntil(() => (popup = PopupControl.Instance.GetComponentsInChildren<PopupEvent>().FirstOrDefault(p => p.name == offer)) != null, 10f));
					popup.DestroyPopup();
				}
				Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UIDailyRewardListPrefab>().Length == 7, 10f));
				UIDailyRewardListPrefab today = UnityEngine.Object.FindObjectsOfType<UIDailyRewardListPrefab>().Single(d => d.ClearObj.activeSelf);
				Assert.Equal("DAY 1", today.DayCount.text);
				Assert.False(today.ClearMark.activeSelf);
			}
		}
	}
}
