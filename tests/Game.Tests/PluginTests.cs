using System;
using System.Linq;
using JALRODEX;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class PluginTests
	{
		[Fact]
		public void PurchaseIsUnpaidUnlessTheStorePaysThenTheServerValidatesIt()
		{
			using (TestGame game = new TestGame())
			{
				game.Boot();
				Assert.True(game.RunUntil(() => Sharing.isSuccessSetTables, 60f));
				string product = Tables.Instance.GetIap(r => true).PurchaseId;
				Func<int> purchaseMails = () => ServerTests.Api(game, "mailBox/GetMailList/t/" + HttpManager.Instance.Ticket)["data"].Count(m => (string)m["message"] == product);
				string consumed = null;
				Action<GooglePurchase> onConsumed = p => consumed = p.productId;
				GoogleIABManager.consumePurchaseSucceededEvent += onConsumed;
				try
				{
					IAPManager.Instance.Purchase(product);
					EngineHost.RunFor(1f);
					Assert.Equal(0, purchaseMails());

					GoogleIAB.SetNextPurchaseResult(true);
					IAPManager.Instance.Purchase(product);
					Assert.True(game.RunUntil(() => consumed != null, 10f));
					Assert.Equal(1, purchaseMails());
				}
				finally
				{
					GoogleIABManager.consumePurchaseSucceededEvent -= onConsumed;
				}
			}
		}

		[Fact]
		public void SocialConnectFromTheOptionScreenEndsNotSignedIn()
		{
			TestEngine.Setup();
			LobbyManager lobby = new GameObject("LobbyManager").AddComponent<LobbyManager>();
			lobby.enabled = false;
			GameObject option = new GameObject("Option");
			option.SetActive(false);
			lobby.Option = option.AddComponent<UIOptionManager>();

			for (int type = 1; type <= 3; ++type)
			{
				lobby.Option.OnConnectForSocial(type);
				Assert.True(lobby.IsFrameAnimating);
				EngineHost.RunFrames(2);

				Assert.False(lobby.IsFrameAnimating);
				Assert.False(lobby.Option.IsClickConnectBtn);
			}
			Assert.Equal(string.Empty, KakaoManager.Instance.userID);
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
