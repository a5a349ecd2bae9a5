/*
 * Plays the tutorial stage from boot through the game's own frames: three heroes meet two enemies,
 * the lesson is skipped, and the fight ends by loading an empty lobby scene with no enemies left.
 * The saved tutorial progress arrives only after that load.
 */
using JALRODEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleTests
	{
		[Fact]
		public void TheTutorialStagePlaysToItsEndSavesTheTutorialAndLoadsTheLobby()
		{
			using (TestGame game = new TestGame())
			{
				game.Boot();
				EngineHost.RegisterScene("lobby", () => { });
				Assert.True(LobbyEntryTests.RunSkippingScenarios(game, () => BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 120f));
				Assert.Equal(3, CharActivities.Players.Count);
				Assert.Equal(2, CharActivities.Enemies.Count);
				CharacterTests.SkipTheLesson(game);

				Assert.True(LobbyEntryTests.RunSkippingScenarios(game, () => Application.loadedLevelName == "lobby", 120f));
				Assert.Empty(CharActivities.Enemies);
				Assert.False(Sharing.IsTutorial);
				// The save's reply comes in the lobby.
				Assert.True(game.RunUntil(() => Sharing.Tutorial[0] == 10000, 10f));
			}
		}
	}
}
