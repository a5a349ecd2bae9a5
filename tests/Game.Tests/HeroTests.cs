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
	}
}
