using System;
using System.Linq;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class PluginTests
	{
		// A crystal pack bought from the lobby's shop, its card tapped as a user would: the store answers unpaid and nothing
		// comes; once the test has the store pay, the server validates the receipt, the pack goes to the mailbox and the
		// game says so.
		[Fact]
		public void ACrystalPackFromTheShopIsUnpaidUnlessTheStorePaysThenGoesToTheMailbox()
		{
			using (TestGame game = Lobby.Boot())
			{
				UIShopContent pack = Lobby.ShopCards(game, ShopCategory.Crystal).Single();
				string product = Tables.Instance.GetIap(r => true).PurchaseId;
				Func<int> packMails = () => Lobby.Api(game, "mailBox/GetMailList/t/" + HttpManager.Instance.Ticket).Count(m => (string)m["message"] == product);

				pack.ClickedBuyBtn();
				Assert.True(game.RunUntil(() => !UIIndicator.Instance.IsActivated, 5f));
				Assert.Null(CommonPopup.Instance);
				Assert.Equal(0, packMails());

				GoogleIAB.SetNextPurchaseResult(true);
				pack.ClickedBuyBtn();
				Assert.True(game.RunUntil(() => CommonPopup.Instance != null, 10f));
				Assert.Equal(1, packMails());
				Assert.True(UserMailList.m_NewFlag);
			}
		}

		[Fact]
		public void SplashFadeEndsInTheTitleSceneAfterItsTime()
		{
			using (TestGame game = new TestGame())
			{
				game.Boot();
				Image logo = UnityEngine.Object.FindObjectOfType<BIAnimate>().BIImage;
				EngineHost.RunFor(4.1f);
				Assert.InRange(logo.color.a, 0.05f, 0.95f);
				Assert.NotEqual("Title", Application.loadedLevelName);

				Assert.True(game.RunUntil(() => Application.loadedLevelName == "Title", 1f));
				Assert.True(Time.time >= 5f);
			}
		}
	}
}
