// Stand-in for the game's REST server: heroes, items, costumes, shop, gacha, purchases and mail.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Api
	{
		private void RegisterLobby()
		{
			On("outgame/hero/mntPlayers/t/", c =>
			{
				int[] team = Enumerable.Range(1, 3).Select(k => c.I(k) == -1 || c.User.Hero(c.I(k)) != null ? c.I(k) : throw new Refused(NotFound, "unknown hero")).ToArray();
				c.User.Team[c.I(0)] = team;
				return new { mntPlayer1Index = team[0], mntPlayer2Index = team[1], mntPlayer3Index = team[2] };
			});
			On("outgame/hero/mntTeam/t/", c => new { mntTeamIndex = c.User.MntTeamIndex = c.I(0) < c.User.Team.Length ? c.I(0) : throw new Refused(NotFound, "unknown team") });
			On("ingame/lobby/focusScenario/", c =>
			{
				c.User.FocusScenario = c.I(0);
				c.User.FocusBattleScenario = c.I(1);
				return new { };
			});
			On("ingame/lobby/setPlayerPower/t/", c =>
			{
				foreach (string[] pair in c.Args.Select(a => a.Split('|')).Where(p => p.Length == 2))
					Hero(c.User, int.Parse(pair[0])).AttackPower = int.Parse(pair[1]);
				return new { };
			});
			On("ingame/lobby/gacha/", c => Gotcha(c, ShopRow(c.I(0)), c.L(1)));
			On("ingame/lobby/freeGacha/", c =>
			{
				JArray row = ShopRow(c.I(0));
				DateTime end;
				if (!IsFreeGacha(row))
					throw new Refused(NotAllowed, "not a free gacha");
				if (c.User.FreeGachaEnd.TryGetValue(c.I(0), out end) && end > DateTime.Now)
					throw new Refused(NotAllowed, "free gacha not ready");
				c.User.FreeGachaEnd[c.I(0)] = DateTime.Now.AddSeconds(int.TryParse((string)row[12], out int wait) ? wait : 86400);
				return Gotcha(c, row, -1);
			});
			On("ingame/lobby/shop/", Purchase);
			On("ingame/inventory/mntItem/", c =>
			{
				Hero hero = Hero(c.User, c.I(0));
				long srl = c.L(2);
				if (srl > 0)
				{
					Item(c.User, srl);
					foreach (Hero h in c.User.Heroes)
						h.MntItemSrls = h.MntItemSrls.Select(s => s == srl ? -1 : s).ToArray();
				}
				hero.MntItemSrls[c.I(1)] = srl > 0 ? srl : -1;
				return new { itemSrl = srl, playerIndex = c.I(0), slot = c.I(1) };
			});
			// The costume's slot: 1 the clothes, 2 the weapon (MntCostumes[0] and [1]).
			On("ingame/inventory/mntCostume/", c =>
			{
				OwnedItem costume = c.User.Costumes.FirstOrDefault(i => i.Srl == c.L(2) || i.Index == c.L(2)) ?? throw new Refused(NotFound, "costume not owned");
				Hero(c.User, c.I(0)).MntCostumes[c.I(1) - 1] = costume.Index;
				return new { costumeSrl = c.L(2), slot = c.I(1), playerIndex = c.I(0) };
			});
			On("ingame/lobby/purchaseCostume/", c =>
			{
				JArray row = _tables.Row("Costume", c.I(2)) ?? throw new Refused(NotFound, "unknown costume");
				if (c.User.Costumes.Any(i => i.Index == c.I(2)))
					throw new Refused(NotAllowed, "costume owned");
				Pay(c.User, (int)row[12], (int)row[13]);
				OwnedItem costume = new OwnedItem { Srl = c.User.NewSrl(), Index = c.I(2) };
				c.User.Costumes.Add(costume);
				return new { costume = new { srl = costume.Srl, index = costume.Index, level = 1, exp = 0 }, slot = c.I(1), playerIndex = c.I(0), costumeSrl = costume.Index, userCrystal = c.User.Crystal, userGold = c.User.Gold };
			});
			On("ingame/inventory/sellItems/", c =>
			{
				OwnedItem[] items = c.Args.Select(a => Item(c.User, long.Parse(a))).ToArray();
				if (items.Any(i => c.User.Heroes.Any(h => h.MntItemSrls.Contains(i.Srl))))
					throw new Refused(NotAllowed, "item mounted");
				foreach (OwnedItem item in items)
				{
					c.User.Gold += Price(item.Index);
					c.User.Items.Remove(item);
				}
				return new { userGold = c.User.Gold, userHonorPoint = c.User.HonorPoint };
			});
			On("ingame/inventory/levelupItem/", LevelupItem);
			On("ingame/inventory/evolveItem/", EvolveItem);
			On("ingame/inventory/getItemList", c => new { items = c.User.Items.Select(ServerItem), players = c.User.Heroes.Select(h => ServerPlayer(c.User, h)) });
			On("inventory/expand/t/", c =>
			{
				Pay(c.User, 1, 10);
				c.User.MaxItemCnt += 10;
				return new { maxItemCnt = c.User.MaxItemCnt, userCrystal = c.User.Crystal };
			});
			On("ingame/lobby/playerSkillUp/t/", c =>
			{
				Hero hero = Hero(c.User, c.I(0));
				JArray skill = _tables.Row("Skill", hero.Index) ?? throw new Refused(NotFound, "no skill");
				int slot = c.I(1);
				JArray option = _tables.Row("SkillOption", (int)skill[1][slot]) ?? throw new Refused(NotFound, "no skill option");
				int cost = (int)option[15] + (int)((float)option[16] * hero.SkillOptionLevel[slot]);
				Pay(c.User, 0, cost);
				hero.SkillOptionLevel[slot]++;
				CountAffinityQuests(c.User, SkillUpgrade);
				return new { player = new { index = hero.Index, skillOptionLevel = hero.SkillOptionLevel, gold = (int)c.User.Gold }, gold = (int)c.User.Gold };
			});
			On("ingame/lobby/resetPlayerSkill/t/", c =>
			{
				Hero hero = Hero(c.User, c.I(0));
				JArray player = _tables.Row("Player", hero.Index);
				Pay(c.User, (int)player[29], (int)player[30]);
				hero.SkillOptionLevel = new int[hero.SkillOptionLevel.Length];
				return new { player = new { index = hero.Index, skillOptionLevel = hero.SkillOptionLevel, gold = (int)c.User.Gold }, userGold = c.User.Gold, userCrystal = (long)c.User.Crystal };
			});
			On("outgame/lobby/reinforcePlayer/t/", c =>
			{
				Hero hero = Hero(c.User, c.I(0));
				JArray cost = _tables.Rows("CharacterReinforceCost").Cast<JArray>().FirstOrDefault(r => (int)r[4] == hero.Index && (int)r[5] == hero.Reinforce + 1) ?? throw new Refused(NotAllowed, "reinforce at maximum");
				if (hero.Affinity < (int)cost[1])
					throw new Refused(NotAllowed, "affinity too low");
				OwnedItem[] stones = Stones(c.User, hero, (int)cost[7]);
				Pay(c.User, 0, (int)cost[2]);
				Pay(c.User, 1, (int)cost[3]);
				c.User.Items.RemoveAll(stones.Contains);
				hero.Reinforce++;
				return new { playerIndex = hero.Index, reinforceValue = hero.Reinforce, userGold = c.User.Gold, userCrystal = (long)c.User.Crystal };
			});
			// Sells the hero's stones among the last ten stones of the bag, as the game takes them off its list.
			On("outgame/inventory/sellReinforceItems/t/", c =>
			{
				Hero hero = Hero(c.User, c.I(0));
				int stone = (int)_tables.Row("Player", hero.Index)[24];
				OwnedItem[] sold = c.User.Items.Where(i => (int)_tables.Row("Item", i.Index)[4] == 10).TakeLast(10).Where(i => i.Index == stone).ToArray();
				foreach (OwnedItem item in sold)
				{
					c.User.Gold += Price(item.Index);
					c.User.Items.Remove(item);
				}
				return new { playerIndex = hero.Index, userGold = c.User.Gold };
			});
			On("outgame/hero/releasePlayer/t/", c =>
			{
				Hero hero = Hero(c.User, c.I(0));
				JArray player = _tables.Row("Player", hero.Index);
				if (hero.Status == 1)
					throw new Refused(NotAllowed, "hero already released");
				c.User.Items.RemoveAll(Stones(c.User, hero, (int)player[25]).Contains);
				hero.Status = 1;
				c.User.ProfileIcons = c.User.ProfileIcons.Union(new[] { hero.Index }).ToArray();
				return new { profileIconIndex = hero.Index, playerIndex = hero.Index };
			});
			On("outgame/hero/mntTeamMark/t/", c =>
			{
				if (!c.User.TeamMark.Contains(c.I(1)))
					throw new Refused(NotFound, "team mark not owned");
				c.User.MntTeamMark[c.User.MntTeamIndex] = c.I(1);
				return new { teamMarkIndex = c.I(1) };
			});
			// The owned mark's row is replaced by its type's row one level up, for the row's upgrade cost.
			On("outgame/hero/reinforceTeamMark/t/", c =>
			{
				int slot = Array.IndexOf(c.User.TeamMark, c.I(0));
				JArray row = _tables.Row("TeamMark", c.I(0));
				JArray next = row == null ? null : _tables.Rows("TeamMark").Cast<JArray>().FirstOrDefault(r => (int)r[5] == (int)row[5] && (int)r[6] == (int)row[6] + 1);
				if (slot < 0 || next == null)
					throw new Refused(NotFound, "unknown team mark");
				if ((int)row[6] >= c.User.Level)
					throw new Refused(NotAllowed, "team level too low");
				Pay(c.User, (int)row[8], (int)row[7]);
				c.User.TeamMark[slot] = (int)next[0];
				for (int i = 0; i < c.User.MntTeamMark.Length; i++)
					if (c.User.MntTeamMark[i] == (int)row[0])
						c.User.MntTeamMark[i] = (int)next[0];
				return new { type = (int)next[5], teamMarkIndex = (int)next[0], level = (int)next[6], userGold = c.User.Gold, userCrystal = (long)c.User.Crystal };
			});
			On("outgame/title/mount/t/", c =>
			{
				if (!Titles(c.User).Contains(c.I(1)))
					throw new Refused(NotFound, "title not owned");
				c.User.MntTitle[c.I(0)] = c.I(1);
				return new { titleIndex = c.I(1) };
			});
			On("outgame/title/list/t/", c => new { titles = Titles(c.User) });
			On("outgame/lobby/produceItem/t/", c => Blacksmith(c, false));
			On("outgame/lobby/freeProduceItem/t/", c => Blacksmith(c, true));
			On("affinity/startTalk/t/", c =>
			{
				Hero(c.User, c.I(0));
				if (c.User.AffinityPotion < 1)
					throw new Refused(NotEnoughPotion, "no affinity potion");
				c.User.AffinityPotion--;
				return new { srl = c.I(0), startIndex = c.I(1), affinityTime = PotionRegenSeconds };
			});
			On("affinity/endTalk/t/", c => AffinityUp(Hero(c.User, c.I(0)), 10));
			On("affinity/increaseExp/t/", c =>
			{
				if (c.User.AffinityPotion < 1)
					throw new Refused(NotEnoughPotion, "no affinity potion");
				c.User.AffinityPotion--;
				Hero hero = Hero(c.User, c.I(0));
				AffinityUp(hero, 10);
				return new { affinity = hero.Affinity, affinityExp = (int)hero.AffinityExp, affinityTime = PotionRegenSeconds, affinityPotion = c.User.AffinityPotion };
			});
			On("affinity/giftAffinityItem/t/", c =>
			{
				Hero hero = Hero(c.User, c.I(0));
				OwnedItem item = Item(c.User, c.L(1));
				JArray gift = _tables.Row("AffinityItem", item.Index) ?? throw new Refused(NotAllowed, "not an affinity item");
				c.User.Items.Remove(item);
				bool lucky = _random.Next(100) < (int)gift[3];
				AffinityUp(hero, (int)gift[1] + (lucky ? (int)gift[4] : 0));
				CountAffinityQuests(c.User, AffinityPresent);
				return new { affinity = hero.Affinity, affinityExp = (int)hero.AffinityExp, advantageNumber = lucky ? _random.Next(2, 5) : 1 };
			});
			On("mailBox/GetMailList/t/", c => c.User.Mails.Select(m => ServerMail(c.User, m)));
			On("mailBox/GetMailContent/t/", c => MailContent(c.User, c.L(0)));
			On("mailBox/GetAllMailContent/t/", c =>
			{
				long[] srls = MailSrls(c);
				if (srls.Any(srl => !c.User.Mails.Any(m => m.Srl == srl && m.Status == 0)))
					throw new Refused(NotFound, "unknown or received mail");
				List<object> items = new List<object>();
				foreach (long srl in srls)
				{
					OwnedItem item = ClaimMail(c.User, srl);
					if (item != null)
						items.Add(ServerItem(item));
				}
				return new { srl = srls, item = items, userGold = c.User.Gold, userCrystal = (long)c.User.Crystal, userStagePotion = c.User.StagePotion, userHonorPoint = c.User.HonorPoint, gachaIndex = 0, userAffinityPotion = c.User.AffinityPotion, userBattlePotion = c.User.BattlePotion };
			});
			On("mailBox/DeleteMail/t/", c => new { srl = DeleteMail(c.User, c.L(0)) });
			On("mailBox/DeleteAllMail/t/", c =>
			{
				long[] srls = MailSrls(c);
				if (srls.Any(srl => !c.User.Mails.Any(m => m.Srl == srl)))
					throw new Refused(NotFound, "unknown mail");
				return srls.Select(s => DeleteMail(c.User, s)).ToArray();
			});
			On("iap/validation/ios/t/", c => Validate(c, 1, null, c.S(0)));
			On("iap/validation/aos/t/", c => Validate(c, 2, c.S(1), c.S(2)));
			On("iap/validation/oneStore/t/", c => Validate(c, 3, null, c.S(2)));
		}

		// The team titles the user has: a TeamTitle row of clear type 0 from the start, of clear type 1 from the team
		// level of its clear value.
		private int[] Titles(User user)
		{
			return _tables.Rows("TeamTitle").Cast<JArray>().Where(r => (int)r[3] == 0 || ((int)r[3] == 1 && user.Level >= (int)r[4])).Select(r => (int)r[0]).ToArray();
		}

		// The last count of the hero's contract stones (Player.OpenItemIndex), the ones the game takes; refused when short.
		private OwnedItem[] Stones(User user, Hero hero, int count)
		{
			int stone = (int)_tables.Row("Player", hero.Index)[24];
			OwnedItem[] stones = user.Items.Where(i => i.Index == stone).Reverse().Take(count).ToArray();
			if (stones.Length < count)
				throw new Refused(NotAllowed, "not enough stones");
			return stones;
		}

		private JArray ShopRow(int index)
		{
			return _tables.Row("Shop", index) ?? throw new Refused(NotFound, "unknown shop goods " + index);
		}

		// A free gacha row's first event type is ShopEventType.FreeGacha (6); its event value is the wait in seconds
		// between free draws.
		private static bool IsFreeGacha(JArray row)
		{
			return ((string)row[11]).Split('+')[0] == "6";
		}

		// A gacha draws ItemCount items from the pool of the row's ResultValue (tables/Shop.json "pools"), the
		// eleven-draw (ItemCount 10) one more, as the client opens eleven boxes; paid unless it comes from a gacha
		// mail (mailSrl > 0, used up) or a free gacha (mailSrl -1).
		private object Gotcha(Call c, JArray row, long mailSrl)
		{
			if ((int)row[9] != 7)
				throw new Refused(NotAllowed, "not a gacha");
			if (mailSrl > 0)
			{
				Mail mail = c.User.Mails.FirstOrDefault(m => m.Srl == mailSrl && m.ResType == 7 && m.ResValue == (int)row[0]) ?? throw new Refused(NotFound, "no gacha mail");
				c.User.Mails.Remove(mail);
			}
			else if (mailSrl == 0)
				Pay(c.User, (int)row[6], (int)row[7]);
			JArray pool = (JArray)_tables.Pools[((int)row[10]).ToString()] ?? throw new Refused(NotFound, "no gacha pool");
			CountPlay(c.User, 19, 1);
			List<OwnedItem> items = new List<OwnedItem>();
			for (int i = 0; i < ((int)row[8] == 10 ? 11 : Math.Max(1, (int)row[8])); ++i)
				items.Add(NewItem(c.User, (int)pool[_random.Next(pool.Count)]));
			return new { items = items.Select(i => new { srl = i.Srl, index = i.Index, option = i.Option }), userHonorPoint = c.User.HonorPoint, userCrystal = (long)c.User.Crystal, userGold = c.User.Gold };
		}

		// ingame/lobby/shop/<index>: pays ResValue in ResType goods and gives ResultValue of ResultType, ItemCount times.
		private object Purchase(Call c)
		{
			JArray row = ShopRow(c.I(0));
			if ((int)row[6] == 3)
				throw new Refused(NotAllowed, "in-app goods need a store receipt");
			Pay(c.User, (int)row[6], (int)row[7]);
			Give(c.User, (int)row[9], (int)row[10], (int)row[8]);
			c.User.ShopHistory[(int)row[0]] = (c.User.ShopHistory.TryGetValue((int)row[0], out int n) ? n : 0) + 1;
			return new { userGold = c.User.Gold, userCrystal = (long)c.User.Crystal, userStagePotion = c.User.StagePotion, userBattlePotion = c.User.BattlePotion, userHonorPoint = c.User.HonorPoint, isPackage = (int)row[9] == 7 || (int)row[9] == 13 };
		}

		// iap/validation/...: paid only for a purchased receipt, {"productId":...,"purchaseState":0} (plain or
		// URL-safe base64, as the billing stand-in makes it); the goods of the IAP row with that product id go to the mailbox.
		private object Validate(Call c, int deviceType, string productId, string receipt)
		{
			JObject parsed = null;
			foreach (string text in new[] { receipt, Base64(receipt) })
			{
				try
				{
					parsed = text == null ? null : JObject.Parse(text);
				}
				catch (Newtonsoft.Json.JsonException)
				{
				}
				if (parsed != null)
					break;
			}
			string paidProduct = parsed != null && (int?)parsed["purchaseState"] == 0 ? (string)parsed["productId"] : null;
			if (paidProduct == null || (productId != null && productId != paidProduct))
				throw new Refused(NotAllowed, "receipt not paid");
			JArray iap = _tables.Rows("IAP").Cast<JArray>().FirstOrDefault(r => (string)r[1] == paidProduct || (string)r[2] == paidProduct) ?? throw new Refused(NotFound, "unknown product " + paidProduct);
			JArray row = ShopRow((int)iap[0]);
			AddMail(c.User, "shop", "Purchase", paidProduct, (int)row[9], (int)row[10] * Math.Max(1, (int)row[8]));
			return new { deviceType = deviceType, productId = paidProduct };
		}

		private static string Base64(string text)
		{
			try
			{
				string padded = text.Replace('-', '+').Replace('_', '/');
				return Encoding.UTF8.GetString(Convert.FromBase64String(padded.PadRight(padded.Length + (4 - padded.Length % 4) % 4, '=')));
			}
			catch (FormatException)
			{
				return null;
			}
		}

		// ingame/inventory/levelupItem/<srl>/<material srls...>: each material feeds its ItemDef exp for its grade and
		// level (Item.GetTotalExp); at the maximum level the exp stays at one level's worth (Item.AddExp).
		private object LevelupItem(Call c)
		{
			OwnedItem item = Item(c.User, c.L(0));
			OwnedItem[] materials = c.Args.Skip(1).Select(a => Item(c.User, long.Parse(a))).Where(m => m != item).ToArray();
			JArray def = ItemDef(item.Index);
			int grade = Grade(item.Index);
			Pay(c.User, 0, (long)(int)def[9][grade] * materials.Length);
			foreach (OwnedItem m in materials)
			{
				c.User.Items.Remove(m);
				item.Exp += (int)ItemDef(m.Index)[2][Grade(m.Index)] + (m.Level - 1) * (int)ItemDef(m.Index)[3][Grade(m.Index)];
				CountAffinityQuests(c.User, ItemLevelUp);
			}
			while (item.Exp >= (int)def[7][grade])
			{
				if (item.Level >= (int)def[1][grade])
				{
					item.Exp = (int)def[7][grade];
					break;
				}
				item.Exp -= (int)def[7][grade];
				item.Level++;
			}
			return new { item = new { level = item.Level, exp = item.Exp, option = item.Option }, userGold = c.User.Gold };
		}

		// ingame/inventory/evolveItem/<type>/<srl>: a maxed item becomes the same kind of item one grade up, for gold and
		// evolution stones (type 0) or evolution potions (type 1, the material the game counts them by).
		private object EvolveItem(Call c)
		{
			OwnedItem item = Item(c.User, c.L(1));
			JArray def = ItemDef(item.Index);
			int grade = Grade(item.Index);
			JArray row = _tables.Row("Item", item.Index);
			JArray next = _tables.Rows("Item").Cast<JArray>().FirstOrDefault(r => (int)r[4] == (int)row[4] && (int)r[6] == (int)row[6] && (int)r[5] == (int)row[5] + 1) ?? throw new Refused(NotAllowed, "no higher grade");
			if (item.Level < (int)def[1][grade])
				throw new Refused(NotAllowed, "item not at maximum level");
			int potions = c.I(0) == 1 ? (int)def[6][grade] : 0;
			OwnedItem[] used = c.User.Items.Where(i => i.Index == EvolutionPotion).Take(potions).ToArray();
			if (c.I(0) == 0 ? c.User.EvolutionStone < (int)def[5][grade] : used.Length < potions)
				throw new Refused(NotAllowed, "not enough evolution stones or potions");
			Pay(c.User, 0, (int)def[4][grade]);
			c.User.EvolutionStone -= c.I(0) == 0 ? (int)def[5][grade] : 0;
			c.User.Items.RemoveAll(used.Contains);
			item.Index = (int)next[0];
			item.Level = 1;
			item.Exp = 0;
			item.Option = ItemOption((JArray)next[9]);
			return new { resultItemIndex = item.Index, userGold = c.User.Gold, resultItemOption = item.Option, evolutionStone = c.User.EvolutionStone, evolutionPotion = potions };
		}

		// The evolution potion's item index (Items.GetEvolutionPotionCount).
		private const int EvolutionPotion = 240012001;

		// The item's grade (1 = D) as an ItemDef array position.
		private int Grade(int itemIndex)
		{
			return Math.Max(0, (int)_tables.Row("Item", itemIndex)[5] - 1);
		}

		// ItemDef rows are per level-up type (Item.GetLevelUpType: 1 weapon, 2 armor, 3 accessory, 4 stones);
		// item types follow the slot order Weapon 0, Armor 1, Gloves 2, Accessory 3, Shoes 4.
		private JArray ItemDef(int itemIndex)
		{
			int type = (int)_tables.Row("Item", itemIndex)[4];
			int levelUpType = type == 0 ? 1 : type == 3 ? 3 : type <= 4 ? 2 : 4;
			return _tables.Row("ItemDef", levelUpType) ?? throw new Refused(NotFound, "no item definition");
		}

		// outgame/lobby/(free)produceItem/t/<ticket>/<blacksmithIndex>: up to four materials (index, type, amount)
		// are used up and the result (index; type 1 item, 5 costume) is made; a free produce spends a free costume count
		// instead of the materials and the price.
		private object Blacksmith(Call c, bool free)
		{
			JArray row = _tables.Row("Blacksmith", (int)c.L(0)) ?? throw new Refused(NotFound, "unknown recipe");
			List<long> used = new List<long>();
			for (int k = 0; k < 4; ++k)
			{
				int index = (int)row[2 + 3 * k];
				if (index == 0 || free)
					continue;
				OwnedItem[] owned = c.User.Items.Where(i => i.Index == index && !c.User.Heroes.Any(h => h.MntItemSrls.Contains(i.Srl))).Take((int)row[4 + 3 * k]).ToArray();
				if (owned.Length < (int)row[4 + 3 * k])
					throw new Refused(NotAllowed, "missing materials");
				used.AddRange(owned.Select(i => i.Srl));
			}
			if (free)
			{
				if (c.User.FreeCostumeCount < 1)
					throw new Refused(NotAllowed, "no free produce");
				c.User.FreeCostumeCount--;
			}
			else
				Pay(c.User, (int)row[17], (int)row[18]);
			c.User.Items.RemoveAll(i => used.Contains(i.Srl));
			OwnedItem result;
			if ((int)row[15] == 5)
				c.User.Costumes.Add(result = new OwnedItem { Srl = c.User.NewSrl(), Index = (int)row[14] });
			else
				result = NewItem(c.User, (int)row[14]);
			return new { result = new { srl = result.Srl, userSrl = c.User.Srl, index = result.Index, level = result.Level, exp = result.Exp, option = result.Option, regdate = Date(DateTime.Now) }, resultType = (int)row[15], materials = used, gold = c.User.Gold, crystal = c.User.Crystal };
		}

		// PlayRecordType.AffinityPresent: a gift counts for every open affinity quest of that clear type; so do a skill's
		// level (SkillUpgrade) and an upgrade's material (ItemLevelUp).
		private const int AffinityPresent = 20;
		private const int SkillUpgrade = 21;
		private const int ItemLevelUp = 22;

		// One more of a play record for the affinity quests of its clear type that are open (status 1) and whose hero has
		// their affinity grade, as AffinityQuestManager counts them; one that reaches its clear value is cleared (status 2).
		private void CountAffinityQuests(User user, int clearType)
		{
			foreach (JArray row in _tables.Rows("AffinityQuest").Cast<JArray>().Where(r => (int)r[7] == clearType))
			{
				Progress p = AffinityQuest(user, (int)row[0]);
				Hero hero = user.Hero((int)row[1]);
				if (p.Status != 1 || hero == null || hero.Affinity < (int)row[2])
					continue;
				if (++p.UserValue >= (int)row[8])
					p.Status = 2;
			}
		}

		// An affinity quest's progress: open (status 1) until it is cleared (2), then received (0).
		private static Progress AffinityQuest(User user, int index)
		{
			return user.AffinityQuests.TryGetValue(index, out Progress p) ? p : user.AffinityQuests[index] = new Progress { Status = 1 };
		}

		// Affinity exp up to the AffinityGrade row's max exp raises the affinity grade.
		private object AffinityUp(Hero hero, int exp)
		{
			hero.AffinityExp += exp;
			JArray grade;
			while ((grade = _tables.Row("AffinityGrade", hero.Affinity)) != null && _tables.Row("AffinityGrade", hero.Affinity + 1) != null && hero.AffinityExp >= (int)grade[1])
			{
				hero.AffinityExp -= (int)grade[1];
				hero.Affinity++;
			}
			return new { affinity = hero.Affinity, affinityExp = (int)hero.AffinityExp };
		}

		private static long[] MailSrls(Call c)
		{
			return c.Args.SelectMany(a => a.Split(',', '|')).Where(a => a.Length > 0).Select(long.Parse).ToArray();
		}

		// Gives a mail's reward once; the mail is then read (status 1, MailStatus.Read: the client offers to delete it).
		// A gacha mail only names its gacha; the gacha call uses it up.
		private OwnedItem ClaimMail(User user, long srl)
		{
			Mail mail = user.Mails.FirstOrDefault(m => m.Srl == srl) ?? throw new Refused(NotFound, "unknown mail " + srl);
			if (mail.Status != 0)
				throw new Refused(NotAllowed, "mail already received");
			mail.ReadDate = DateTime.Now;
			if (mail.ResType == 7)
				return null;
			mail.Status = 1;
			return mail.ResType == 99 ? null : Give(user, mail.ResType, mail.ResValue).FirstOrDefault();
		}

		private object MailContent(User user, long srl)
		{
			OwnedItem item = ClaimMail(user, srl);
			Mail mail = user.Mails.First(m => m.Srl == srl);
			return new { srl = srl, item = item == null ? null : ServerItem(item), userGold = user.Gold, userCrystal = (long)user.Crystal, userStagePotion = user.StagePotion, userHonorPoint = user.HonorPoint, userAffinityPotion = user.AffinityPotion, userBattlePotion = user.BattlePotion, gachaIndex = mail.ResType == 7 ? mail.ResValue : 0 };
		}

		private static long DeleteMail(User user, long srl)
		{
			if (user.Mails.RemoveAll(m => m.Srl == srl) == 0)
				throw new Refused(NotFound, "unknown mail " + srl);
			return srl;
		}
	}
}
