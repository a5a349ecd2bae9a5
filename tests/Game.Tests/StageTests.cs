using System.Linq;
using JALRODEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StageTests
	{
		// From a returning user's lobby, the world map's stage details (UIChapterStage) enter the first normal stage as a player would.
		private static void EnterFirstStage(TestGame game)
		{
			LobbyTests.BootReturning(game);
			LobbyManager.Instance.WorldMapMove();
			Assert.True(game.RunUntil(() => LobbyManager.Instance.WorldMap != null && LobbyManager.Instance.WorldMap.gameObject.activeInHierarchy, 10f));
			LobbyManager.Instance.WorldMap.ShowStageDetail(11110101);
			LobbyManager.Instance.WorldMap.StageDetails.OnEnterButton();
			Assert.True(game.RunUntil(() => BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 60f));
		}

		[Fact]
		public void ANormalStageEndsInVictoryWithItsRewards()
		{
			using (TestGame game = new TestGame())
			{
				EnterFirstStage(game);
				long gold = UserGoodsInfo.Gold;
				Assert.True(game.RunUntil(() => Object.FindObjectOfType<UIBattleResult>() != null && Object.FindObjectOfType<UIBattleResult>().gameObject.activeInHierarchy, 120f));
				Assert.True(game.RunUntil(() => UserGoodsInfo.Gold > gold, 10f));
			}
		}

		// The party killed by the game's own damage path; the fail screen shows, its buttons retry and continue.
		[Fact]
		public void ADeadPartyFailsTheMissionThenRetryTakesAPotionAndContinueCrystals()
		{
			using (TestGame game = new TestGame())
			{
				EnterFirstStage(game);
				foreach (Player player in CharActivities.Players.ToArray())
					player.OnEnergyDown(false, 0, 100000);
				Assert.True(game.RunUntil(() => BattleManager.Instance.UIMissionFail != null && BattleManager.Instance.UIMissionFail.gameObject.activeInHierarchy, 30f));
				long crystal = UserGoodsInfo.Crystal;
				BattleManager.Instance.UIMissionFail.OnButton((int)MissionFailButtonType.Continue);
				Assert.True(game.RunUntil(() => UserGoodsInfo.Crystal < crystal && CharActivities.Players.Count == 3, 30f));

				foreach (Player player in CharActivities.Players.ToArray())
					player.OnEnergyDown(false, 0, 100000);
				Assert.True(game.RunUntil(() => BattleManager.Instance.UIMissionFail.gameObject.activeInHierarchy, 30f));
				long potions = UserGoodsInfo.StagePotion;
				BattleManager.Instance.UIMissionFail.OnButton((int)MissionFailButtonType.Retry);
				Assert.True(game.RunUntil(() => UserGoodsInfo.StagePotion < potions && BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 60f));
			}
		}

		[Fact]
		public void ADailyDungeonStageEndsWithDailyDungeonVictory()
		{
			using (TestGame game = new TestGame())
			{
				LobbyTests.BootReturning(game);
				LobbyManager.Instance.DailyDungeonMove();
				Assert.True(game.RunUntil(() => LobbyManager.Instance.DailyDungeon != null, 10f));
				Sharing.SetCurrentStage(41010001);
				LobbyManager.Instance.DailyDungeon.DungeonDetailInfo.Show();
				LobbyManager.Instance.DailyDungeon.DungeonDetailInfo.OnEnterButton();
				Assert.True(game.RunUntil(() => BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 60f));
				Assert.Equal(GamePlayMode.DailyDungeon, Sharing.GetCurrentGamePlayMode());
				long gold = UserGoodsInfo.Gold;
				Assert.True(game.RunUntil(() => UserGoodsInfo.Gold > gold, 120f));
			}
		}
	}
}
