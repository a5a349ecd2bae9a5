using JALRODEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LobbyTests
	{
		// A user who has finished the tutorial: the first start saves it as done (as the battle does at its end),
		// the second start on the same data folder goes to the lobby.
		internal static void BootReturning(TestGame game)
		{
			game.Boot();
			Assert.True(game.RunUntil(() => HttpManager.Instance != null && HttpManager.Instance.IsLogin, 60f));
			HttpManager.Instance.CallTutorialSave(0, 10000);
			Assert.True(game.RunUntil(() => Sharing.Tutorial[0] == 10000, 10f));
			game.Boot();
			Assert.True(game.RunUntil(() => LobbyManager.Instance != null && LobbyManager.Instance.LobbyMain != null && LobbyManager.Instance.LobbyMain.gameObject.activeInHierarchy, 60f));
		}

		[Fact]
		public void SecondStartAfterTheTutorialOpensTheLobby()
		{
			using (TestGame game = new TestGame())
			{
				BootReturning(game);

				Assert.Equal("lobby", Application.loadedLevelName);
			}
		}
	}
}
