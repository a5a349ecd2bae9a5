using System.IO;
using System.Net.Http;
using JALRODEX;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ServerTests
	{
		// A GET on the stand-in server's REST API, as HttpManager sends it.
		internal static JObject Api(TestGame game, string path)
		{
			using (HttpClient client = new HttpClient())
				return JObject.Parse(client.GetStringAsync(game.Url + "/api/" + path).Result);
		}

		private static bool LoggedIn()
		{
			return HttpManager.Instance != null && HttpManager.Instance.IsLogin && Sharing.Tutorial != null;
		}

		[Fact]
		public void NewDeviceIsCreatedAndFoundAgainOnItsNextLogin()
		{
			using (TestGame game = new TestGame())
			{
				game.Boot();
				Assert.True(game.RunUntil(LoggedIn, 60f));
				long user = UserGoodsInfo.ServerIndex;
				string ticket = HttpManager.Instance.Ticket;
				Assert.NotEqual(10000, Sharing.Tutorial[0]);

				game.Boot();
				Assert.True(game.RunUntil(() => LoggedIn() && HttpManager.Instance.Ticket != ticket, 60f));

				Assert.Equal(user, UserGoodsInfo.ServerIndex);
			}
		}

		[Fact]
		public void CallWithAnUnknownTicketIsRefused()
		{
			using (TestGame game = new TestGame())
			{
				JObject reply = Api(game, "mailBox/GetMailList/t/0123456789abcdef");

				Assert.False((bool)reply["on"]);
				Assert.Equal(-7, (int)reply["data"]["type"]);
			}
		}

		[Fact]
		public void ShopGoodsTakeTheirGoldPriceAndAreRefusedWhenGoldIsShort()
		{
			using (TestGame game = new TestGame())
			{
				JObject login = Api(game, "pub/login/device-a4/4/1/en");
				string ticket = (string)login["data"]["ticket"];
				long gold = (long)login["data"]["user"]["gold"];

				// As many as the gold pays for, then one more.
				JObject bought = null;
				for (long left = gold; left >= 3000; left -= 3000)
					bought = Api(game, "ingame/lobby/shop/9102/t/" + ticket);
				JObject refused = Api(game, "ingame/lobby/shop/9102/t/" + ticket);

				Assert.True((bool)bought["on"]);
				Assert.Equal(gold % 3000, (long)bought["data"]["userGold"]);
				Assert.False((bool)refused["on"]);
				Assert.Equal(96, (int)refused["data"]["type"]);
			}
		}

		[Fact]
		public void TableFileFromTheServerLoadsInTheGame()
		{
			using (TestGame game = new TestGame())
			using (HttpClient client = new HttpClient())
			{
				byte[] file = client.GetByteArrayAsync(game.Url + "/assets/tables/StageTable.bytes").Result;
				Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "tables"));
				File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "tables", "StageTable.bytes"), file);

				Table stages = Table.CreateFromAssetBundlePath(TableType.Stage, true);

				Assert.Equal("Stage_Tutorial", ((TRStage)stages.Get(51020001)).Scene);
			}
		}
	}
}
