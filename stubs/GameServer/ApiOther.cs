// Stand-in for the game's REST server: missions, quests, attendance, banners, adventures, names and the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Api
	{
		private void RegisterOther()
		{
			On("mission/getReward/", c =>
			{
				JArray row = _tables.Row("Mission", c.I(0)) ?? throw new Refused(NotFound, "unknown mission");
				if (!c.User.Missions.TryGetValue(c.I(0), out Progress played) || played.UserValue < (int)row[7])
					throw new Refused(NotAllowed, "mission not finished");
				Done(c.User.Missions, c.I(0));
				Mail mail = AddMail(c.User, "mission", "Mission", "Reward", (int)row[12], (int)row[13]);
				int level = c.User.Level;
				AddExp(c.User, (int)row[15]);
				int levels = c.User.Level - level;
				// The screen says the level-up's gold and potions went to the mailbox, as the mission's reward.
				if (levels > 0)
				{
					AddMail(c.User, "mission", "Level up", "Reward", 0, 1000 * levels);
					AddMail(c.User, "mission", "Level up", "Reward", 3, 5 * levels);
				}
				return new
				{
					result = "success",
					mail = new { sender = mail.Sender, receiver = c.User.Name, title = mail.Title, message = mail.Message, resType = mail.ResType, resValue = mail.ResValue, mailType = 0, status = 0, endDate = Date(mail.RegDate.AddDays(30)) },
					user = new { level = c.User.Level, exp = (int)c.User.Exp, maxExp = (int)MaxExp(c.User.Level), gold = c.User.Gold, stagePotion = c.User.StagePotion, stagePotionTime = PotionRegenSeconds.ToString() },
					reward = new { rewardGold = 1000 * levels, rewardPotion = 5 * levels }
				};
			});
			On("mission/midNight/", c =>
			{
				foreach (KeyValuePair<int, Progress> m in c.User.Missions.Where(m => m.Value.LastTime < DateTime.Today).ToArray())
					c.User.Missions.Remove(m.Key);
				return MissionData(c.User);
			});
			On("quest/getReward/", c => QuestReward(c));
			On("quest/getAlarmReward/", c => QuestReward(c));
			On("affinityQuest/getReward/", c =>
			{
				JArray row = _tables.Row("AffinityQuest", c.I(0)) ?? throw new Refused(NotFound, "unknown affinity quest");
				Progress quest = AffinityQuest(c.User, c.I(0));
				if (quest.Status != 2)
					throw new Refused(NotAllowed, "affinity quest not cleared");
				quest.Status = 0;
				quest.LastTime = DateTime.Now;
				MailQuestReward(c.User, row, "Affinity quest");
				Hero hero = Hero(c.User, (int)row[1]);
				return new { affinity = hero.Affinity, affinityExp = (int)hero.AffinityExp, questData = AffinityQuestData(c.User) };
			});
			On("events/dailyLogin/t/", c => new { userCount = c.User.AttendanceDays, isFirstLogin = c.User.LastLoginDay == DateTime.Today ? 0 : 1 });
			On("events/getDayEvent/t/", c =>
			{
				int day = c.I(1);
				if (day < 0 || day > (c.User.AttendanceDays - 1) % DailyRewards.Length || !c.User.BannerRewards.Add(AttendanceKey(c.User, day)))
					throw new Refused(NotAllowed, "day not open");
				int[] reward = DailyRewards[day];
				AddMail(c.User, "attendance", "Attendance", "Day " + (day + 1), reward[0], reward[0] == 6 ? reward[1] : reward[1] * reward[2]);
				return Attendance(c.User, false);
			});
			On("adventure/list/t/", c => new { adventure = _tables.Rows("Adventure").Cast<JArray>().Select(r => new { adventureIndex = (int)r[0], leftTime = AdventureLeft(c.User, (int)r[0]), status = !c.User.Adventures.ContainsKey((int)r[0]) ? 1 : AdventureLeft(c.User, (int)r[0]) > 0 ? 2 : 3 }) });
			On("adventure/start/t/", c =>
			{
				JArray row = _tables.Row("Adventure", c.I(0)) ?? throw new Refused(NotFound, "unknown adventure");
				if (c.User.Adventures.ContainsKey(c.I(0)))
					throw new Refused(NotAllowed, "adventure running");
				if (c.User.Level < (int)row[6])
					throw new Refused(NotAllowed, "level too low");
				c.User.Adventures[c.I(0)] = DateTime.Now.AddSeconds((int)row[7]);
				CountQuests(c.User, AdventureAchievement, 1);
				return new { leftTime = AdventureLeft(c.User, c.I(0)) };
			});
			On("adventure/cost/t/", c =>
			{
				int left = AdventureLeft(c.User, c.I(0));
				if (left <= 0)
					throw new Refused(NotAllowed, "adventure not running");
				JArray row = _tables.Row("Adventure", c.I(0));
				// The game's price (AdventureManager.GetConsumeItemLeftCount, rounded up as UIAdventure checks it): the
				// row's whole intervals times its amount, less the intervals gone times its amount.
				int total = (int)row[7] / (int)row[8] * (int)row[9];
				Pay(c.User, 1, (long)MathF.Ceiling(Math.Clamp(total - ((int)row[7] - left) / (float)(int)row[8] * (int)row[9], 0f, total)));
				c.User.Adventures[c.I(0)] = DateTime.Now;
				return new { userCrystal = (long)c.User.Crystal };
			});
			On("adventure/reward/t/", c =>
			{
				JArray row = _tables.Row("Adventure", c.I(0)) ?? throw new Refused(NotFound, "unknown adventure");
				if (!c.User.Adventures.ContainsKey(c.I(0)) || AdventureLeft(c.User, c.I(0)) > 0)
					throw new Refused(NotAllowed, "adventure not finished");
				c.User.Adventures.Remove(c.I(0));
				float roll = (float)_random.NextDouble() * ((JArray)row[12]).Sum(w => (float)w);
				int k = 0;
				while (k < ((JArray)row[12]).Count - 1 && (roll -= (float)row[12][k]) > 0)
					k++;
				int type = (int)row[10][k];
				int value = type == 6 ? (int)row[11][k] : (int)row[11][k] * (int)row[9];
				// The screen says the reward went to the mailbox.
				AddMail(c.User, "adventure", "Adventure", "Reward", type, value);
				return new { rewardList = new[] { new { resType = type, resValue = value } } };
			});
			On("pub/setNickName/t/", c => new { name = Rename(c.User, c.S(0)) });
			On("pub/changeNickName/t/", c =>
			{
				Pay(c.User, 1, 100);
				return new { name = Rename(c.User, c.S(0)), crystal = (long)c.User.Crystal };
			});
			On("pub/mntProfileIcon/t/", c => new { mntProfileIconIndex = c.User.MntProfileIcon = c.User.ProfileIcons.Contains(c.I(0)) ? c.I(0) : throw new Refused(NotFound, "icon not owned") });
			On("pub/connectSocial/", c =>
			{
				bool exists = _users.All.Any(o => o != c.User && o.SocialId == c.S(0));
				if (!exists)
					c.User.SocialId = c.S(0);
				return new { isExist = exists, accessType = c.I(1) };
			});
			On("pub/unlink/", c =>
			{
				c.User.SocialId = null;
				return new { };
			});
			// A coupon of the issued ones mails its reward once to a user, while it has uses left; the refusals are the game's
			// HttpRes.RESULT_COUPON: 0 no such number, 1 all used, 2 already received by this user.
			On("coupon/consume/t/", c =>
			{
				string number = c.S(0);
				Coupon coupon = Coupons.FirstOrDefault(k => k.Number == number) ?? throw new Refused(0, "unknown coupon " + number);
				if (c.User.Coupons.Contains(number))
					throw new Refused(2, "coupon already received");
				if (_users.All.Count(u => u.Coupons.Contains(number)) >= coupon.Uses)
					throw new Refused(1, "coupon used up");
				c.User.Coupons.Add(number);
				AddMail(c.User, "coupon", "Coupon", number, coupon.ResType, coupon.ResValue);
				return new { };
			});
			OnPublic("log/insert/", c =>
			{
				Console.Error.WriteLine("client log: " + string.Join(" / ", c.Args));
				return new { };
			});
		}

		private class Coupon
		{
			public string Number;
			// A reward as a mail holds it (CommonRewardType; an item's index, else the amount).
			public int ResType;
			public int ResValue;
			// How many users may use it.
			public int Uses;
		}

		// The coupons issued.
		private static readonly Coupon[] Coupons =
		{
			new Coupon { Number = "WELCOME", ResType = 1, ResValue = 100, Uses = 1000 },
			new Coupon { Number = "GOLDRUSH", ResType = 0, ResValue = 5000, Uses = 100 },
			new Coupon { Number = "FIRSTCOME", ResType = 3, ResValue = 10, Uses = 1 }
		};

		// PlayRecordType.AdventureAchievement: an adventure started, which the client counts for the quests.
		private const int AdventureAchievement = 1;

		// Counts plays of a PlayRecordType (src/JALRODEX/DefineEnums.cs: 0 a stage cleared, 19 a draw) towards each mission
		// and quest that clears by it, as the client's MissionManager and QuestManager count them.
		private void CountPlay(User user, int playRecordType, int count)
		{
			foreach (JArray row in _tables.Rows("Mission").Cast<JArray>().Where(r => (int)r[6] == playRecordType))
			{
				Progress p = user.Missions.TryGetValue((int)row[0], out p) ? p : user.Missions[(int)row[0]] = new Progress();
				p.UserValue += count;
				p.LastTime = DateTime.Now;
			}
			CountQuests(user, playRecordType, count);
		}

		private void CountQuests(User user, int playRecordType, int count)
		{
			foreach (JArray row in _tables.Rows("Quest").Cast<JArray>().Where(r => (int)r[7] == playRecordType))
			{
				Progress p = user.Quests.TryGetValue((int)row[0], out p) ? p : user.Quests[(int)row[0]] = new Progress();
				p.UserValue += count;
			}
		}

		// Marks a mission or quest rewarded (status 2), once.
		private static Progress Done(Dictionary<int, Progress> progress, int index)
		{
			Progress p = progress.TryGetValue(index, out p) ? p : progress[index] = new Progress();
			if (p.Status == 2)
				throw new Refused(NotAllowed, "reward already received");
			p.Status = 2;
			p.LastTime = DateTime.Now;
			return p;
		}

		private object QuestReward(Call c)
		{
			JArray row = _tables.Row("Quest", c.I(0)) ?? throw new Refused(NotFound, "unknown quest");
			if (!c.User.Quests.TryGetValue(c.I(0), out Progress played) || played.UserValue < (int)row[8])
				throw new Refused(NotAllowed, "quest not finished");
			Done(c.User.Quests, c.I(0));
			MailQuestReward(c.User, row, "Quest");
			return new { result = "success", questData = QuestData(c.User) };
		}

		// A quest's or affinity quest's reward (ResType 9, ResValue 10, ResCount 11) goes to the mailbox, as the game says: the
		// goods (ResValue of them) in one mail, ResCount mails of the item or draw ResValue names.
		private void MailQuestReward(User user, JArray row, string title)
		{
			int type = (int)row[9];
			for (int i = 0; i < (IsIndexed(type) ? (int)row[11] : 1); ++i)
				AddMail(user, "quest", title, "Reward", type, (int)row[10]);
		}

		private static int AdventureLeft(User u, int index)
		{
			DateTime end;
			return u.Adventures.TryGetValue(index, out end) ? Math.Max(0, (int)(end - DateTime.Now).TotalSeconds) : 0;
		}

		private string Rename(User u, string name)
		{
			if (string.IsNullOrWhiteSpace(name) || name.Length > 12)
				throw new Refused(NotAllowed, "bad name");
			if (_users.All.Any(o => o != u && o.Name == name))
				throw new Refused(NotAllowed, "name taken");
			return u.Name = name;
		}
	}
}
