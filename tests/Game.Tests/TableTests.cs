using System;
using System.IO;
using JALRODEX;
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

		private static void WriteStageRow(BinaryWriter w, int index, string scene, int exp, int gold)
		{
			w.Write(index); w.Write(scene); w.Write(100); w.Write(101); w.Write(102);
			w.Write(1); w.Write(index * 10);
			w.Write(exp); w.Write(gold);
			w.Write(0); w.Write(0); w.Write(0);
			w.Write(7); w.Write(8);
			w.Write(2); w.Write(1); w.Write(3);
			w.Write(4); w.Write(500);
		}

		[Fact]
		public void LocalStringTableLoadsFromResources()
		{
			TestEngine.WriteTable(Path.Combine(TestEngine.ResourcesRoot, "Definitions/Tables/StringTable_en.bytes"), 2, w =>
			{
				TestEngine.WriteStringRow(w, 2001, "Second");
				TestEngine.WriteStringRow(w, 1001, "Hello~ world\\n");
			});

			Table table = Table.CreateLocal(TableType.String, true);

			Assert.Equal(2, table.Length);
			Assert.Equal(1001, table[0].Index);
			Assert.Equal("Hello, world\n", ((TRString)table.Get(1001)).String);
			Assert.Null(table.Get(1500));
		}

		[Fact]
		public void InitializeLoadsEveryDownloadedTable()
		{
			string folder = Path.Combine(TestEngine.DataPath, "tables");
			for (int i = 0; i < (int)TableType.Max; ++i)
			{
				TableType type = (TableType)i;
				if (Tables.IsLocalTable(type) && type != TableType.String && type != TableType.Stage && type != TableType.Scenario)
					TestEngine.WriteTable(Path.Combine(folder, type + "Table.bytes"), 0, null);
			}
			TestEngine.WriteTable(Path.Combine(folder, "ScenarioTable_en.bytes"), 0, null);
			TestEngine.WriteTable(Path.Combine(folder, "StringTable_en.bytes"), 1, w => TestEngine.WriteStringRow(w, 1001, "Stage one"));
			TestEngine.WriteTable(Path.Combine(folder, "StageTable.bytes"), 2, w =>
			{
				WriteStageRow(w, 51020001, "Tutorial", 10, 20);
				WriteStageRow(w, 51010101, "Stage_1_1", 30, 40);
			});

			Assert.True(Tables.Instance.Initialize());

			TRStage stage = Tables.Instance.GetStage(51020001);
			Assert.Equal("Tutorial", stage.Scene);
			Assert.Equal(new[] { 510200010 }, stage.Waves);
			Assert.Equal(10, stage.Exp);
			Assert.Equal(20, stage.Gold);
			Assert.Equal(30, Tables.Instance.GetStage(51010101).Exp);
			Assert.Equal("Stage one", Tables.Instance.GetString(1001));
			Assert.Equal("No String data", Tables.Instance.GetString(9));
		}

		[Fact]
		public void MissingDownloadedTableGivesNull()
		{
			Assert.Null(Table.CreateFromAssetBundlePath(TableType.Quest, true));
		}

		[Fact]
		public void ShopTableComesFromTheServerPayload()
		{
			TestEngine.WriteTable(Path.Combine(TestEngine.DataPath, "tables/StringTable_en.bytes"), 0, null);
			Tables.Instance.Initialize();
			ShopInfo goods = new ShopInfo
			{
				Index = 3, CategoryIndex = 2, ItemName = 1001, ItemPath = "gold", ResType = 1, ResValue = 50,
				ItemCount = 1000, EventType = "1+5", EventValue = "a+b",
				EventStartDate = new DateTime(2026, 1, 1), EventEndDate = new DateTime(2027, 1, 1),
			};

			Tables.Instance.SetServerTable(TableType.Shop, new ServerTableShop(new[] { goods }));
			ShopTable shop = Tables.Instance.GetShopTable();
			shop.SetShopHistory(new[] { new ShopHistoryData { shopIndex = 3, purchaseCount = 2 } });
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
