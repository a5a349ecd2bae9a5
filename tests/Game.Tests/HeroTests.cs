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
				Assert.True(game.RunUntil(() => Sharing.FrameTop() == FrameType.Hero && UIHero.Instance != null && UIHero.Instance.GetUIHeros.gameObject.activeInHierarchy && !UIFadeInOut.Instance.IsFading, 10f));
				int leader = Sharing.Party[0].Definition.Index;

				UIHero.Instance.GetUIHeros.OnClickedTeam(1);
				Assert.True(game.RunUntil(() => UserGoodsInfo.mntTeamIndex == 1, 10f));
				Assert.NotEqual(leader, Sharing.Party[0].Definition.Index);
				UIHeros heros = UIHero.Instance.GetUIHeros;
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
				PlayerInfo hero = Players.Selfs.First(p => p._serverStatus == 0);
				Assert.Equal(hero.OpenItemValue, Items.Instance.GetHasReinforceCount(hero.OpenItemIndex));

				UIHero.Instance.GetUIHeros.OnClickedCharCard(hero.Definition.Index);
				HeroContractPopup.Instance.OnClickContract();
				Assert.True(game.RunUntil(() => hero._serverStatus == 1 && HeroContractPopup.Instance == null, 10f));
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
				Assert.Equal(stones - 1, Items.Instance.GetHasReinforceCount(hero.OpenItemIndex));

				gold = UserGoodsInfo.Gold;
				HeroReinforcePopup.Instance.OnClickSell();
				Assert.True(game.RunUntil(() => UserGoodsInfo.Gold > gold, 10f));
				Assert.Equal(0, Items.Instance.GetHasReinforceCount(hero.OpenItemIndex));
			}
		}
	}
}
