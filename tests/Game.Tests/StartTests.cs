using JALRODEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void NewDeviceBootsThroughLoginToTheTutorialStage()
		{
			using (TestGame game = new TestGame())
			{
				game.Boot();

				Assert.True(game.RunUntil(() => Sharing.isSuccessSetTables, 120f));
				Assert.Equal(Run.Scenes.ControlTowerScene, Application.loadedLevelName);
				Assert.True(HttpManager.Instance.IsLogin);
				Assert.NotEqual(10000, Sharing.Tutorial[0]);
				Assert.NotNull(Tables.Instance.GetShopTable());
			}
		}
	}
}
