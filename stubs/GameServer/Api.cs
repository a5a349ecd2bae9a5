// Stand-in for the game's REST server: routes HttpManager's GET paths to handlers over the user store and answers {"on":..., "data":...}.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	// A refused request: answered as {"on":false,"data":{"type":...,"msg":...}}.
	public class Refused : Exception
	{
		public readonly int Type;

		public Refused(int type, string msg) : base(msg)
		{
			Type = type;
		}
	}

	public class Call
	{
		public User User;
		public string[] Args;
		// The server's address as the request reached it (http://host:port).
		public string Self;

		public int I(int k) { return k < Args.Length ? int.Parse(Args[k]) : 0; }
		public long L(int k) { return k < Args.Length ? long.Parse(Args[k]) : 0; }
		public string S(int k) { return k < Args.Length ? Args[k] : string.Empty; }
	}

	public partial class Api
	{
		// Refusal types. -7 makes the game show its "session expired" popup and quit.
		public const int NoSession = -7;
		public const int NotEnoughPotion = 95;
		public const int NotEnoughGold = 96;
		public const int NotEnoughCrystal = 97;
		public const int NotEnoughHonor = 98;
		public const int NotAllowed = 99;
		public const int NotFound = 404;

		private readonly TableFiles _tables;
		private readonly Users _users;
		private readonly Random _random = new Random();
		private readonly Dictionary<string, Func<Call, object>> _routes = new Dictionary<string, Func<Call, object>>();
		private readonly HashSet<string> _public = new HashSet<string>();

		public Api(TableFiles tables, Users users)
		{
			_tables = tables;
			_users = users;
			RegisterStart();
			RegisterLobby();
			RegisterSocial();
			RegisterOther();
			RegisterBanners();
		}

		private void On(string path, Func<Call, object> handler)
		{
			_routes[path] = handler;
		}

		// Paths answered without a ticket.
		private void OnPublic(string path, Func<Call, object> handler)
		{
			_routes[path] = handler;
			_public.Add(path);
		}

		public string Handle(string path, string self = null)
		{
			string name = _routes.Keys.Where(n => path.StartsWith(n, StringComparison.Ordinal) && (n.EndsWith("/") || path.Length == n.Length || path[n.Length] == '/'))
				.OrderByDescending(n => n.Length).FirstOrDefault();
			if (name == null)
				return Reply(false, new { type = NotFound, msg = "no such api: " + path });

			lock (_users)
			{
				List<string> args = path.Substring(name.Length).Split('/', StringSplitOptions.RemoveEmptyEntries).Select(a => a.Replace("%2F", "/").Replace("%2f", "/")).ToList();
				Call call = new Call();
				int at = args.FindIndex(a => _users.ByTicket(a) != null);
				if (at >= 0)
				{
					call.User = _users.ByTicket(args[at]);
					args.RemoveAt(at);
					if (at > 0 && args[at - 1] == "t")
						args.RemoveAt(at - 1);
				}
				call.Args = args.ToArray();
				call.Self = self;
				// The user as the call found it: a refused call puts it back, so it changes nothing.
				string before = call.User == null ? null : JsonConvert.SerializeObject(call.User);
				try
				{
					if (call.User == null && !_public.Contains(name))
						throw new Refused(NoSession, "unknown ticket");
					object data = _routes[name](call);
					_users.Save();
					return Reply(true, data);
				}
				catch (Refused refused)
				{
					Restore(call.User, before);
					return Reply(false, new { type = refused.Type, msg = refused.Message });
				}
				catch (FormatException)
				{
					Restore(call.User, before);
					return Reply(false, new { type = NotFound, msg = "bad arguments: " + path });
				}
				catch (Exception e)
				{
					Restore(call.User, before);
					Console.Error.WriteLine(path + ": " + e);
					return Reply(false, new { type = 500, msg = e.Message });
				}
			}
		}

		private static void Restore(User user, string before)
		{
			if (user != null)
				JsonConvert.PopulateObject(before, user, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
		}

		private static string Reply(bool on, object data)
		{
			return JsonConvert.SerializeObject(new { on = on, data = data });
		}

		private static string Date(DateTime time)
		{
			return time.ToString("yyyy-MM-dd HH:mm:ss");
		}

		// Takes a price in ShopGoodsType (0 gold, 1 crystal, 2 honor), refusing when short.
		private static void Pay(User user, int goodsType, long amount)
		{
			if (goodsType == 0)
			{
				if (user.Gold < amount)
					throw new Refused(NotEnoughGold, "not enough gold");
				user.Gold -= amount;
			}
			else if (goodsType == 1)
			{
				if (user.Crystal < amount)
					throw new Refused(NotEnoughCrystal, "not enough crystal");
				user.Crystal -= (int)amount;
			}
			else if (goodsType == 2)
			{
				if (user.HonorPoint < amount)
					throw new Refused(NotEnoughHonor, "not enough honor");
				user.HonorPoint -= (int)amount;
			}
			else
				throw new Refused(NotAllowed, "price not payable in goods");
		}

		// Gives a reward of CommonRewardType (src/DefineEnums.cs); items made are returned.
		private List<OwnedItem> Give(User user, int resType, int resValue, int count = 1)
		{
			List<OwnedItem> made = new List<OwnedItem>();
			count = Math.Max(count, 1);
			switch (resType)
			{
				case 0: user.Gold += (long)resValue * count; break;
				case 1: user.Crystal += resValue * count; break;
				case 2: user.HonorPoint += resValue * count; break;
				case 3: user.StagePotion += resValue * count; break;
				case 4: user.BattlePotion += resValue * count; break;
				case 5: user.AffinityPotion += resValue * count; break;
				case 6:
				case 11:
					for (int i = 0; i < count; ++i)
						made.Add(NewItem(user, resValue));
					break;
				case 7: AddMail(user, "shop", "Gacha", resValue.ToString(), 7, resValue); break;
				case 10: user.ProfileIcons = user.ProfileIcons.Union(new[] { resValue }).ToArray(); break;
				case 12: AddExp(user, (long)resValue * count); break;
				default: throw new Refused(NotFound, "unknown reward type " + resType);
			}
			return made;
		}

		// A reward type given by an index (an item, a draw) rather than by an amount.
		private static bool IsIndexed(int resType)
		{
			return resType == 6 || resType == 7 || resType == 11;
		}

		private OwnedItem NewItem(User user, int index)
		{
			if (_tables.Row("Item", index) == null)
				throw new Refused(NotFound, "unknown item " + index);
			OwnedItem item = new OwnedItem { Srl = user.NewSrl(), Index = index, Option = ItemOption((JArray)_tables.Row("Item", index)[9]) };
			user.Items.Add(item);
			return item;
		}

		// The option string Items.ParseItemOptions reads: "index|value;index|value", a value drawn from the ItemOption row.
		private string ItemOption(JArray optionIndexes)
		{
			return string.Join(";", optionIndexes.Select(o =>
			{
				JArray row = _tables.Row("ItemOption", (int)o);
				if (row == null)
					return null;
				if ((int)row[7] == 0)
					return o + "|" + _random.Next((int)row[8], (int)row[9] + 1);
				return o + "|" + ((float)row[8] + (float)_random.NextDouble() * ((float)row[9] - (float)row[8])).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
			}).Where(s => s != null));
		}

		private void AddExp(User user, long exp)
		{
			user.Exp += exp;
			while (user.Exp >= MaxExp(user.Level) && _tables.Row("Exp", user.Level + 1) != null)
			{
				user.Exp -= MaxExp(user.Level);
				user.Level++;
			}
		}

		private long MaxExp(int level)
		{
			JArray row = _tables.Row("Exp", level);
			return row == null ? long.MaxValue : (long)row[1];
		}

		private Mail AddMail(User user, string sender, string title, string message, int resType, int resValue)
		{
			Mail mail = new Mail { Srl = user.NewSrl(), Sender = sender, Title = title, Message = message, ResType = resType, ResValue = resValue, RegDate = DateTime.Now };
			user.Mails.Add(mail);
			return mail;
		}

		private object ServerMail(User user, Mail m)
		{
			return new { srl = m.Srl, sender = m.Sender, receiver = user.Srl, title = m.Title, message = m.Message, resType = m.ResType, resValue = m.ResValue, regDate = Date(m.RegDate), readDate = m.ReadDate.HasValue ? Date(m.ReadDate.Value) : string.Empty, endDate = Date(m.RegDate.AddDays(30)), mailType = m.MailType, status = m.Status };
		}

		private static object ServerItem(OwnedItem i)
		{
			return new { srl = i.Srl, index = i.Index, level = i.Level, exp = i.Exp, option = i.Option };
		}

		private object ServerPlayer(User user, Hero h)
		{
			return new { index = h.Index, reinforce = h.Reinforce, level = h.Level, levelExp = h.LevelExp, affinity = h.Affinity, affinityExp = h.AffinityExp, skillOptionLevel = h.SkillOptionLevel, mntItemSrls = h.MntItemSrls, mntCostumeSrls = h.MntCostumes, status = h.Status, attackPower = h.AttackPower };
		}

		private OwnedItem Item(User user, long srl)
		{
			OwnedItem item = user.Items.FirstOrDefault(i => i.Srl == srl);
			if (item == null)
				throw new Refused(NotFound, "unknown item " + srl);
			return item;
		}

		private Hero Hero(User user, int index)
		{
			Hero hero = user.Hero(index);
			if (hero == null)
				throw new Refused(NotFound, "unknown hero " + index);
			return hero;
		}

		private int Price(int itemIndex)
		{
			JArray row = _tables.Row("Item", itemIndex);
			return row == null ? 0 : (int)row[12];
		}
	}
}
