using JALRODEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		// The stage itself is the battle's part: here an empty scene of that name records that the start loads it.
		private const string TutorialScene = "Stage_Tutorial";

		// Boots a new device through login to the tutorial stage's scene load.
		internal static void BootToTutorial(TestGame game)
		{
			game.Boot();
			EngineHost.RegisterScene(TutorialScene, () => { });
			Assert.True(game.RunUntil(() => Application.loadedLevelName == TutorialScene, 120f));
		}

		[Fact]
		public void NewDeviceBootsThroughLoginToTheTutorialStage()
		{
			using (TestGame game = new TestGame())
			{
				BootToTutorial(game);

				Assert.True(HttpManager.Instance.IsLogin);
				Assert.True(Sharing.IsTutorial);
				Assert.Equal(TutorialScene, Sharing.CurrentStageDefinition.Scene);
				Assert.NotNull(Tables.Instance.GetShopTable());
				// The login's session: a new user's 5000 gold and the first login day's reward, the heroes' weapons.
				Assert.Equal(5000 + ServerTRDailyReward.Instance.DailyRewards[0].ResValue, UserGoodsInfo.Gold);
				Assert.NotEmpty(Items.Instance.GetItemList(ItemType.Weapon, 0, true));
			}
		}

		[Fact]
		public void WithoutTheServerTheStartOffersARetry()
		{
			using (TestGame game = new TestGame())
			{
				game.Server.StopAsync().GetAwaiter().GetResult();
				game.Boot();

				Assert.True(game.RunUntil(() => CommonPopup.Instance != null, 30f));
				Assert.Equal("Title", Application.loadedLevelName);

				// OK asks again, and the next failure opens the popup anew.
				CommonPopup first = CommonPopup.Instance;
				first.OKBtnClicked();
				Assert.True(game.RunUntil(() => CommonPopup.Instance != null && CommonPopup.Instance != first, 30f));
				Assert.False(EngineHost.IsQuit);
			}
		}
	}
}
