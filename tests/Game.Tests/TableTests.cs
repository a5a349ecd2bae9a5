/*
 * Checks that the game's tables load from three sources: the String table built locally from the
 * project's Resources, every table read by Tables.Initialize from files in the data folder, and
 * the Shop table replaced by a server payload. xUnit builds a new instance for each test, so the
 * constructor resets the engine and selects English every time. DownloadTables writes the English
 * table files into the data folder.
 */
using System;
using System.IO;
using GameServer;
using JALRODEX;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TableTests
	{
		public TableTests()
		{
			TestEngine.Setup();
			LangSettings.Current = LangSettings.Lang.English;
		}

		// The project's table files in the data folder, as the start downloads them.
		private static void DownloadTables()
		{
			TableFiles files = TestEngine.ProjectTables();
			string folder = Path.Combine(TestEngine.DataPath, "tables");
			Directory.CreateDirectory(folder);
			// Only the files listed for "en" are written, the same language the constructor
			// selects.
			foreach (string name in files.FileNames("en"))
				File.WriteAllBytes(Path.Combine(folder, name), files.ReadFile(name));
		}

		[Fact]
		public void LocalStringTableLoadsFromResources()
		{
			// The project's Resources: the String table the game carries, written from String.json.
			EngineHost.Setup(TestEngine.DataPath, TestGame.ResourcesFolder(), 1280, 720);
			// The expected row count is read from String.json beside the test assembly, so the
			// assert follows that file instead of a fixed number.
			JArray rows = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "tables", "String.json")))["rows"];

			Table table = Table.CreateLocal(TableType.String, true);

			Assert.Equal(rows.Count, table.Length);
			Assert.Equal(200, table[0].Index);
			Assert.Equal("Heroes", ((TRString)table.Get(200)).String);
			// The first row has index 200. Get returns null for an index with no row, such as 9.
			Assert.Null(table.Get(9));
		}

		[Fact]
		public void InitializeLoadsEveryDownloadedTable()
		{
			DownloadTables();

			Assert.True(Tables.Instance.Initialize());

			TRStage stage = Tables.Instance.GetStage(11110101);
			Assert.Equal("Stage_01", stage.Scene);
			Assert.Equal(new[] { 11110101 }, stage.Waves);
			Assert.Equal(100, stage.Exp);
			Assert.Equal(500, stage.Gold);
			Assert.Equal("Heroes", Tables.Instance.GetString(200));
			// GetString falls back to "No String data" for a missing index, where Table.Get gives
			// null.
			Assert.Equal("No String data", Tables.Instance.GetString(9));
		}


		[Fact]
		public void ShopTableComesFromTheServerPayload()
		{
			DownloadTables();
			// As the loader of the downloaded tables does.
			Tables.Instance.InitializeAdapter();
			Tables.Instance.Initialize();
			ShopInfo goods = new ShopInfo
			{
				Index = 3, CategoryIndex = 2, ItemName = 1001, ItemPath = "gold", ResType = 1, ResValue = 50,
				ItemCount = 1000, EventType = "1+5", EventValue = "a+b",
				EventStartDate = new DateTime(2026, 1, 1), EventEndDate = new DateTime(2027, 1, 1),
			};

			// The payload's one row becomes shop index 3. Its EventType "1+5" is split on '+' into
			// [1, 5] and its EventValue "a+b" into ["a", "b"].
			Tables.Instance.SetServerTable(TableType.Shop, new ServerTableShop(new[] { goods }));
			ShopTable shop = Tables.Instance.GetShopTable();
			// The history maps shop index 3 to a purchase count of 2, as read back through
			// Dic_ShopHistory.
			shop.SetShopHistory(new[] { new ShopHistoryData { shopIndex = 3, purchaseCount = 2 } });
			// Free gacha 9 ended an hour ago, and with that entry FreeGachaFlag is expected to be
			// true.
			shop.SetFreeGacha(new[] { new ShopFreeGachaData { freeGachaIndex = 9, freeGachaEndTime = DateTime.Now.AddHours(-1) } });

			TRShop row = (TRShop)shop.Get(3);
			Assert.Equal(50, row.ResValue);
			Assert.Equal(new[] { 1, 5 }, row.EventType);
			Assert.Equal(new[] { "a", "b" }, row.EventValue);
			Assert.Equal(2, shop.Dic_ShopHistory[3]);
			Assert.True(shop.FreeGachaFlag());
		}
	}
}
