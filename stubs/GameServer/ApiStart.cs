// Stand-in for the game's REST server: login, time, tables, tutorial, stages and potions.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Api
	{
		// Login-day rewards (resType, resValue, resCount), one a day in a row, of the types the daily reward popup shows.
		private static readonly int[][] DailyRewards = { new[] { 0, 1000, 1 }, new[] { 3, 5, 1 }, new[] { 1, 10, 1 }, new[] { 0, 3000, 1 }, new[] { 6, 1201115001, 1 }, new[] { 2, 20, 1 }, new[] { 1, 50, 1 } };
		private const int PotionMax = 30;
		// The sweep ticket's Item row, and its ItemType (SweepTicket).
		private const int SweepTicket = 1701001001;
		private const int SweepTicketType = 15;
		private const int PotionRegenSeconds = 300;
		// A continue's crystals, as the game's BattleManager names them for a stage and a team battle.
		private const int ContinueCrystals = 5;

		private void RegisterStart()
		{
			OnPublic("pub/login/", Login);
			OnPublic("share/getDate", c => new { date = DateTime.Now });
			OnPublic("server/status", c => new { version = c.S(1), status = 1, start = string.Empty, end = string.Empty });
			On("pub/online/", c => { c.User.Online = true; return new { }; });
			On("pub/offline/", c => { c.User.Online = false; return new { }; });
			On("pub/registPush/", c => new { });
			On("pub/switchPushEnable/t/", c => new { });
			On("table/download/", c => new { shop = ShopData(c.User) });
			On("outgame/lobby/shop/", c => ShopData(c.User));
			On("outgame/tutorial/save/t/", TutorialSave);
			On("outgame/tutorial/giveItem/t/", c =>
			{
				TutorialSave(c);
				// Two of a kind: the item the tutorial upgrades and its material.
				List<OwnedItem> items = Give(c.User, 6, (int)_tables.Rows("Item")[0][0], 2);
				return new { order = c.I(0), saveIndex = c.I(1), items = items.Select(ServerItem), gold = c.User.Gold };
			});
			On("outgame/tutorial/raidTutorial/t/", c =>
			{
				TutorialSave(c);
				Raid raid = NewRaid(c.User, (int)_tables.Rows("Stage").Cast<JArray>().First(r => (int)r[0] / 10000000 == 1)[0]);
				return new { order = c.I(0), saveIndex = c.I(1), onFriendRaid = VictoryRaid(raid) };
			});
			// A stage's start takes its potion (the game counts one off on the reply); the daily dungeon's takes none, as the
			// game neither checks nor counts one there.
			On("ingame/stage/startNew/", c =>
			{
				TakePotion(c.User);
				return StageStart(c, Stage(c.I(0), c.I(1), c.I(2), c.I(3), c.I(4)));
			});
			On("ingame/stage/victoryNew/", StageVictory);
			On("ingame/dailyDungeon/start/", c =>
			{
				if (c.User.DailyDungeonCount >= 3)
					throw new Refused(NotAllowed, "daily dungeon played out");
				return StageStart(c, StageRow(c.I(0)));
			});
			On("ingame/dailyDungeon/victory/", c =>
			{
				// <alive heroes>/k/<key>: a stage victory's arguments (alive heroes, key, play time, party size).
				c.Args = c.Args.Where(a => a != "k").Concat(new[] { "0", "0" }).ToArray();
				object victory = StageVictory(c);
				c.User.DailyDungeonCount++;
				return victory;
			});
			On("ingame/stage/continue/", c =>
			{
				Pay(c.User, 1, ContinueCrystals);
				return new { userCrystal = (long)c.User.Crystal };
			});
			On("teamBattle/continue/", c =>
			{
				Pay(c.User, 1, ContinueCrystals);
				return new { userCrystal = (long)c.User.Crystal };
			});
			// A retry's potion is the one its startNew takes (the game counts one and takes it off on startNew's reply):
			// the restart only answers the count, after checking there is one.
			On("stages/restart/", c => c.User.StagePotion < 1 ? throw new Refused(NotEnoughPotion, "no stage potion") : new { userStagePotion = (long)c.User.StagePotion });
			On("ingame/stage/sweep/", Sweep);
			On("ingame/stage/chapterStarReward/", AchievementReward);
			On("ingame/stage/Achievement/t/", c => _tables.Rows("AchievementReward").Cast<JArray>().SelectMany(r => Enumerable.Range(1, 3).Select(b => new { chapterIndex = (int)r[3], boxIndex = b, status = c.User.AchievementRewards.Contains((int)r[3] + "/" + b) ? 1 : 0 })));
			On("user/checkPotion/t/", c => new { affinityPotion = c.User.AffinityPotion, affinityTime = 0, battlePotion = c.User.BattlePotion, battleTime = 0, stagePotion = c.User.StagePotion, stageTime = 0 });
			On("potion/incStagePotion/t/", c => new { stagePotion = c.User.StagePotion = Math.Min(PotionMax, c.User.StagePotion + 1), stagePotionTime = PotionRegenSeconds });
			On("potion/incBattlePotion/t/", c => new { battlePotion = c.User.BattlePotion = Math.Min(PotionMax, c.User.BattlePotion + 1), battlePotionTime = PotionRegenSeconds });
			On("potion/incAffinityPotion/t/", c => new { affinityPotion = c.User.AffinityPotion = Math.Min(PotionMax, c.User.AffinityPotion + 1), affinityPotionTime = PotionRegenSeconds });
		}

		// pub/login/<deviceId><ver>/<ver>/<model>/<locale>[/<loginId>/<email>/<type>]: finds or makes the user, with a new ticket.
		private object Login(Call c)
		{
			if (c.Args.Length < 2 || !c.S(0).EndsWith(c.S(1)))
				throw new Refused(NotAllowed, "bad login");
			string deviceId = c.S(0).Substring(0, c.S(0).Length - c.S(1).Length);
			// A social login (locale, login id, email, type follow) finds the account by its login id first.
			string socialId = c.Args.Length >= 6 ? c.S(4) : null;
			User user = _users.All.FirstOrDefault(u => socialId != null && u.SocialId == socialId) ?? _users.All.FirstOrDefault(u => u.DeviceId == deviceId);
			bool isNew = user == null;
			if (isNew)
				user = NewUser(deviceId);
			user.SocialId = socialId ?? user.SocialId;
			user.Ticket = Guid.NewGuid().ToString("N");
			user.Online = true;
			bool firstToday = user.LastLoginDay != DateTime.Today;
			if (firstToday)
			{
				int[] reward = DailyRewards[user.AttendanceDays % DailyRewards.Length];
				user.AttendanceDays++;
				user.LastLoginDay = DateTime.Today;
				user.DailyDungeonCount = 0;
				Give(user, reward[0], reward[1], reward[2]);
			}
			return new
			{
				time = (int)DateTimeOffset.Now.ToUnixTimeSeconds(),
				ticket = user.Ticket,
				user = ServerUser(user),
				stages = user.StageGrades.Select(g => g.Key.Split('/').Select(int.Parse).ToArray()).Select(k => new { difficulty = k[0], worldIndex = k[1], chapterIndex = k[2], actIndex = k[3], stageIndex = k[4], grade = user.StageGrades[string.Join("/", k)] }),
				players = user.Heroes.Select(h => ServerPlayer(user, h)),
				items = user.Items.Select(ServerItem),
				costumes = user.Costumes.Select(i => new { srl = i.Srl, index = i.Index, level = i.Level, exp = i.Exp }),
				consumableItems = new object[0],
				mailList = user.Mails.Select(m => ServerMail(user, m)),
				isRegist = isNew,
				missionData = MissionData(user),
				questData = QuestData(user),
				affinityQuestData = AffinityQuestData(user),
				friendList = user.Friends.Select(_users.BySrl).Where(f => f != null).Select(f => Friend(f)),
				banners = BannerList(user, c.Self),
				popupEvents = PopupEvents(user),
				stagePotionRegenTime = PotionRegenSeconds,
				battlePotionRegenTime = PotionRegenSeconds,
				affinityPotionRegenTime = PotionRegenSeconds,
				titles = Titles(user),
				subscriptionIds = new string[0],
				tutorial = user.Tutorial,
				dailyEvent = new[] { new { rewardsTable = DailyRewards, isFirstLogin = firstToday ? 1 : 0, userCount = user.AttendanceDays } },
				dayEvent = Attendance(user, firstToday)
			};
		}

		private User NewUser(string deviceId)
		{
			User user = new User { Srl = _users.NextUserSrl++, DeviceId = deviceId, LastLoginDay = DateTime.MinValue };
			// The first battle (slot 0) not played, and each lobby tutorial group at its first step (Tutorial rows by group);
			// a slot without steps is done.
			JArray[] steps = _tables.Rows("Tutorial").Cast<JArray>().ToArray();
			user.Tutorial = user.Tutorial.Select((v, g) => g == 0 ? 0 : steps.Where(r => (int)r[2] == g).Select(r => (int)r[0]).DefaultIfEmpty(10000).Min()).ToArray();
			user.Name = "Guest" + user.Srl;
			foreach (JArray row in _tables.Rows("Player"))
			{
				// The heroes of the starting teams are the user's; the others are to hire (status 0).
				Hero hero = new Hero { Index = (int)row[0], MntCostumes = ((JArray)row[18]).Select(v => (int)v).ToArray(), Status = user.Team.Any(t => t.Contains((int)row[0])) ? 1 : 0 };
				user.Heroes.Add(hero);
				foreach (int costume in hero.MntCostumes)
					user.Costumes.Add(new OwnedItem { Srl = user.NewSrl(), Index = costume });
			}
			// Each hero starts with the first item of its weapon type mounted in slot 0 (rows other than the ones the
			// game lends its heroes for the tutorial, which it looks up by index).
			foreach (Hero hero in user.Heroes)
			{
				JArray player = _tables.Row("Player", hero.Index);
				JArray weapon = _tables.Rows("Item").Cast<JArray>().FirstOrDefault(i => ((JArray)player[15]).Any(w => (int)w == (int)i[6]));
				if (weapon != null)
					hero.MntItemSrls[0] = NewItem(user, (int)weapon[0]).Srl;
			}
			// And two spare armors, two rings, two ores, a gift and two sweep tickets in the bag.
			foreach (int index in new[] { 1201215001, 1201215001, 1401115001, 1401115001, 1501115001, 1501115001, 1501001001, SweepTicket, SweepTicket })
				NewItem(user, index);
			// And each hero's contract stones (Player.OpenItemIndex): those a hire takes, two for a hero of the user's to reinforce it with.
			foreach (JArray row in _tables.Rows("Player"))
				for (int i = 0; i < Math.Max(2, (int)row[25]); ++i)
					NewItem(user, (int)row[24]);
			_users.All.Add(user);
			return user;
		}

		private object ServerUser(User u)
		{
			Hero[] team = u.Team[u.MntTeamIndex].Select(u.Hero).ToArray();
			return new
			{
				srl = u.Srl, uniqueId = u.DeviceId, name = u.Name, level = u.Level, exp = u.Exp, mntTeamIndex = u.MntTeamIndex, teamMark = u.TeamMark, mntTitle = u.MntTitle,
				mntTeamMark = u.MntTeamMark, team = u.Team, maxExp = MaxExp(u.Level), gold = u.Gold, crystal = u.Crystal, evolutionStone = u.EvolutionStone,
				rank = RankIndex(u), rankPoint = u.RankPoint, honorPoint = u.HonorPoint, dailyDungeonCount = u.DailyDungeonCount,
				stagePotion = u.StagePotion, stagePotionTime = PotionRegenSeconds, affinityPotion = u.AffinityPotion, affinityPotionTime = PotionRegenSeconds,
				battlePotion = u.BattlePotion, battlePotionTime = PotionRegenSeconds, maxItemCnt = u.MaxItemCnt, mountCostumeIndex = 0,
				mntPlayer1Index = u.Team[u.MntTeamIndex][0], mntPlayer2Index = u.Team[u.MntTeamIndex][1], mntPlayer3Index = u.Team[u.MntTeamIndex][2],
				focusDifficulty = u.Focus[0], focusWorldIndex = u.Focus[1], focusChapterIndex = u.Focus[2], focusActIndex = u.Focus[3], focusStageIndex = u.Focus[4],
				focusScenarioIndex = u.FocusScenario, focusBattleScenarioIndex = u.FocusBattleScenario, profileIcon = u.ProfileIcons, mntProfileIconIndex = u.MntProfileIcon,
				attackPower = team.Where(h => h != null).Sum(h => h.AttackPower), monthlyCardExpireDate = string.Empty, freeCostumeCount = u.FreeCostumeCount
			};
		}

		private object[] MissionData(User u)
		{
			return _tables.Rows("Mission").Cast<JArray>().Select(r =>
			{
				Progress p = u.Missions.TryGetValue((int)r[0], out p) ? p : new Progress();
				// The client's MissionManager.ClearState (0) is a received reward, NoClearState (1) one not yet received.
				return (object)new { userSrl = u.Srl, missionIndex = (int)r[0], missionType = (int)r[3], level = (int)r[2], levelType = (int)r[1], playType = (int)r[5], clearType = (int)r[6], clearValue = (int)r[7], characterIndex = (int)r[10], characterLevel = (int)r[11], lastTime = Date(p.LastTime), limitTime = Date(DateTime.Today.AddDays(1)), status = p.Status == 2 ? 0 : 1, userValue = p.UserValue };
			}).ToArray();
		}

		private object[] QuestData(User u)
		{
			return _tables.Rows("Quest").Cast<JArray>().Select(r =>
			{
				Progress p = u.Quests.TryGetValue((int)r[0], out p) ? p : new Progress();
				// The client's QuestStatus.Received (0) is a rewarded quest, Uncomplete (1) one in progress.
				return (object)new { userSrl = u.Srl, questIndex = (int)r[0], questType = (int)r[4], num = (int)r[5], playType = (int)r[6], clearType = (int)r[7], clearValue = (int)r[8], resType = (int)r[9], resValue = (int)r[10], characterLevel = 0, resDate = Date(p.LastTime), lastTime = Date(p.LastTime), status = p.Status == 2 ? 0 : 1, userValue = p.UserValue };
			}).ToArray();
		}

		private object[] AffinityQuestData(User u)
		{
			return _tables.Rows("AffinityQuest").Cast<JArray>().Select(r =>
			{
				Progress p = AffinityQuest(u, (int)r[0]);
				return (object)new { userSrl = u.Srl, affinityQuestIndex = (int)r[0], clearType = (int)r[7], clearValue = (int)r[8], resType = (int)r[9], resValue = (int)r[10], resCount = (int)r[11], status = p.Status, userValue = p.UserValue };
			}).ToArray();
		}

		// The 7-day attendance event built from the login-day rewards; days are numbered from 0, as the game sends them.
		private object Attendance(User u, bool firstToday)
		{
			int today = (u.AttendanceDays - 1) % DailyRewards.Length;
			return new
			{
				startDate = Date(DateTime.Today.AddDays(-today)), type = 1, pkid = 1, prefix = "attendance", isFirstLogin = firstToday ? 1 : 0,
				days = DailyRewards.Select((r, i) => new { dayNum = i, itemInfo = new[] { new { resType = r[0], resValue = r[1], resCount = r[2] } }, isRewarded = u.BannerRewards.Contains(AttendanceKey(u, i)) ? 1 : 0, isToday = i == today ? 1 : 0 })
			};
		}

		// The mark of an attendance day claimed in the user's current 7-day round.
		private static int AttendanceKey(User u, int day)
		{
			return -1000 - (u.AttendanceDays - 1) / DailyRewards.Length * 100 - day;
		}

		private object ShopData(User u)
		{
			return new
			{
				data = _tables.Rows("Shop").Cast<JArray>().Select(r => new
				{
					Index = (int)r[0], CategoryIndex = (int)r[1], OrderNumber = (int)r[2], ItemName = (int)r[3], ItemPath = (string)r[4], ItemDesc = (int)r[5], ResType = (int)r[6], ResValue = (int)r[7], ItemCount = (int)r[8],
					ResultType = (int)r[9], ResultValue = (int)r[10], EventType = (string)r[11], EventValue = (string)r[12], EventStartDate = DateTime.Parse((string)r[13]), EventEndDate = DateTime.Parse((string)r[14]), eventFlag = (int)r[15], status = (int)r[16]
				}),
				history = u.ShopHistory.Select(h => new { shopIndex = h.Key, purchaseCount = h.Value }),
				version = _tables.Version("Shop"),
				free = _tables.Rows("Shop").Cast<JArray>().Where(IsFreeGacha).Select(r => new { freeGachaIndex = (int)r[0], freeGachaEndTime = u.FreeGachaEnd.TryGetValue((int)r[0], out DateTime end) ? end : DateTime.MinValue })
			};
		}

		// outgame/tutorial/save/t/<ticket>/<order>/<saveIndex>
		private object TutorialSave(Call c)
		{
			if (c.I(0) < 0 || c.I(0) >= c.User.Tutorial.Length)
				throw new Refused(NotFound, "unknown tutorial " + c.I(0));
			c.User.Tutorial[c.I(0)] = c.I(1);
			return new { saveIndex = c.I(1), order = c.I(0) };
		}

		// The Stage row of difficulty/world/chapter/act/stage numbers (TRStage.GetStageIndex with prefix 1, or
		// a row of another prefix whose lower digits and difficulty match, like the tutorial 51020001).
		private JArray Stage(int difficulty, int world, int chapter, int act, int stage)
		{
			int low = world * 100000 + chapter * 10000 + act * 100 + stage;
			JArray row = _tables.Row("Stage", 10000000 + difficulty * 1000000 + low)
				?? _tables.Rows("Stage").Cast<JArray>().FirstOrDefault(r => (int)r[0] % 1000000 == low && (int)r[0] / 10000000 == difficulty);
			if (row == null)
				throw new Refused(NotFound, "unknown stage");
			return row;
		}

		private JArray StageRow(int index)
		{
			JArray row = _tables.Row("Stage", index);
			if (row == null)
				throw new Refused(NotFound, "unknown stage " + index);
			return row;
		}

		private static void TakePotion(User user)
		{
			if (user.StagePotion < 1)
				throw new Refused(NotEnoughPotion, "no stage potion");
			user.StagePotion--;
		}

		// Draws the stage's item rewards by weight and hands out a key the victory must bring back.
		private object StageStart(Call c, JArray stage)
		{
			c.User.PlayingStage = (int)stage[0];
			c.User.PlayKey = Guid.NewGuid().ToString("N");
			int[] items = ((JArray)stage[9]).Select(v => (int)v).ToArray();
			int[] weights = ((JArray)stage[10]).Select(v => (int)v).ToArray();
			List<int> drawn = new List<int>();
			if (items.Length > 0)
			{
				int roll = _random.Next(Math.Max(1, weights.Sum()));
				for (int i = 0; i < items.Length; roll -= weights[i], ++i)
				{
					if (roll < weights[i])
					{
						drawn.Add(items[i]);
						break;
					}
				}
			}
			_drawn[c.User.Srl] = drawn;
			int waves = ((JArray)stage[5]).Count;
			return new { rewardItemIndexes = drawn, waveRewards = Enumerable.Range(0, waves).Select(w => new { type = 0, value = (int)stage[7] / Math.Max(1, waves) / 10 }), key = c.User.PlayKey };
		}

		private readonly Dictionary<long, List<int>> _drawn = new Dictionary<long, List<int>>();

		// ingame/stage/victoryNew/<alive hero indexes...>/t/<ticket>/<key>/<playTime>/<playersCount>
		private object StageVictory(Call c)
		{
			User u = c.User;
			string[] a = c.Args;
			if (u.PlayingStage == 0 || a.Length < 3 || a[a.Length - 3] != u.PlayKey)
				throw new Refused(NotAllowed, "no stage started");
			JArray stage = StageRow(u.PlayingStage);
			int index = u.PlayingStage;
			u.PlayingStage = 0;
			CountPlay(u, 0, 1);
			int[] alive = a.Take(a.Length - 3).Select(int.Parse).ToArray();
			int grade = Math.Max(1, Math.Min(3, alive.Length));
			int[] n = { index / 1000000 % 10, index / 100000 % 10, index / 10000 % 10, index / 100 % 100, index % 100 };
			string key = string.Join("/", n);
			u.StageGrades[key] = Math.Max(grade, u.StageGrades.TryGetValue(key, out int old) ? old : 0);
			int exp = (int)stage[6];
			int gold = (int)stage[7];
			// The running stage events add their share of the base, on a stage of the world map (the result screen shows
			// them in that mode only).
			bool events = index / 10000000 == 1;
			int bonusExp = events ? (int)(exp * EventBonus(StageExpEvent)) : 0;
			int bonusGold = events ? (int)(gold * EventBonus(StageGoldEvent)) : 0;
			u.Gold += gold + bonusGold;
			AddExp(u, exp + bonusExp);
			foreach (int hero in alive)
			{
				Hero h = u.Hero(hero);
				if (h != null)
					h.LevelExp += exp + bonusExp;
			}
			List<OwnedItem> items = new List<OwnedItem>();
			List<int> drawn;
			if (_drawn.TryGetValue(u.Srl, out drawn))
				foreach (int item in drawn)
					items.Add(NewItem(u, item));
			// The focus moves to the next stage of the same prefix once this one is cleared.
			JArray next = _tables.Rows("Stage").Cast<JArray>().Where(r => (int)r[0] > index && (int)r[0] / 10000000 == index / 10000000).OrderBy(r => (int)r[0]).FirstOrDefault();
			if (next != null && index / 10000000 == 1)
			{
				int ni = (int)next[0];
				u.Focus = new[] { ni / 1000000 % 10, ni / 100000 % 10, ni / 10000 % 10, ni / 100 % 100, ni % 100 };
			}
			// One victory in ten finds a friend raid (every tenth, so a user's plays tell when).
			Raid raid = ++u.StageVictories % 10 == 0 ? NewRaid(u, index) : null;
			return new
			{
				user = new { focusDifficulty = u.Focus[0], focusWorldIndex = u.Focus[1], focusChapterIndex = u.Focus[2], focusActIndex = u.Focus[3], focusStageIndex = u.Focus[4], gold = u.Gold, level = u.Level, exp = u.Exp, maxExp = MaxExp(u.Level), evolutionStone = u.EvolutionStone },
				stageInfo = new { difficulty = n[0], worldIndex = n[1], chapterIndex = n[2], actIndex = n[3], stageIndex = n[4], grade = u.StageGrades[key], stageGold = gold, stageBonusGold = bonusGold, stageExp = exp, stageBonusExp = bonusExp },
				currentStageGrade = grade,
				players = alive.Select(u.Hero).Where(h => h != null).Select(h => new { index = h.Index, level = h.Level, levelExp = h.LevelExp }),
				items = items.Select(i => new { srl = i.Srl, index = i.Index, option = i.Option }),
				onFriendRaid = VictoryRaid(raid),
				progressTime = a.Length >= 2 ? int.Parse(a[a.Length - 2]) : 0
			};
		}

		// SpecialEventType: the stage gold and stage exp events.
		private const int StageGoldEvent = 0;
		private const int StageExpEvent = 1;

		// The share of the base a running Event row of the type adds, as the client's LobbyManager.GetAvailableBonusEvent
		// finds the row (available, now between its dates) and shows its value (0.5 as "+50%"); 0 when none runs.
		private float EventBonus(int eventType)
		{
			DateTime now = DateTime.Now;
			Func<JToken, DateTime> date = d => DateTime.ParseExact((string)d, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			JArray row = _tables.Rows("Event").Cast<JArray>().FirstOrDefault(r => (int)r[1] == eventType && (int)r[5] != 0 && date(r[3]) <= now && date(r[4]) >= now);
			return row == null ? 0f : (float)row[2];
		}

		// ingame/stage/sweep/<d>/<w>/<c>/<a>/<s>/t/<ticket>/<count>: plays a 3-star stage count times without battle, each
		// run for a sweep ticket and a stage potion; the tickets taken are answered by their srls.
		private object Sweep(Call c)
		{
			JArray stage = Stage(c.I(0), c.I(1), c.I(2), c.I(3), c.I(4));
			int count = Math.Max(1, c.I(5));
			if (!c.User.StageGrades.TryGetValue(string.Join("/", c.Args.Take(5).Select(int.Parse)), out int grade) || grade < 3)
				throw new Refused(NotAllowed, "stage not cleared with three stars");
			OwnedItem[] tickets = c.User.Items.Where(i => (int)_tables.Row("Item", i.Index)[4] == SweepTicketType).Take(count).ToArray();
			if (tickets.Length < count)
				throw new Refused(NotAllowed, "not enough sweep tickets");
			List<object> results = new List<object>();
			List<object> all = new List<object>();
			foreach (OwnedItem ticket in tickets)
			{
				c.User.Items.Remove(ticket);
				TakePotion(c.User);
				CountPlay(c.User, 0, 1);
				c.User.Gold += (int)stage[7];
				AddExp(c.User, (int)stage[6]);
				JArray items = (JArray)stage[9];
				object[] got = items.Count == 0 ? new object[0] : new[] { NewItem(c.User, (int)items[_random.Next(items.Count)]) }.Select(o => (object)new { index = o.Index, srl = o.Srl, option = o.Option }).ToArray();
				all.AddRange(got);
				results.Add(new { gold = (int)stage[7], exp = (int)stage[6], items = got });
			}
			return new { items = all, stageResults = results, tickets = tickets.Select(t => t.Srl) };
		}

		// ingame/stage/chapterStarReward/<difficulty>/<world>/<chapter>/<box>: the chapter's star box from AchievementReward, sent as a mail
		// (its rows hold the packed chapter index, 1 difficulty world chapter).
		private object AchievementReward(Call c)
		{
			int chapter = 1000 + 100 * c.I(0) + 10 * c.I(1) + c.I(2);
			JArray row = _tables.Rows("AchievementReward").Cast<JArray>().FirstOrDefault(r => (int)r[3] == chapter);
			int box = c.I(3);
			if (row == null || box < 1 || box > 3)
				throw new Refused(NotFound, "no such reward");
			string key = chapter + "/" + box;
			int stars = c.User.StageGrades.Where(g => g.Key.StartsWith(c.I(0) + "/" + c.I(1) + "/" + c.I(2) + "/")).Sum(g => g.Value);
			if (c.User.AchievementRewards.Contains(key) || stars < (int)row[4 * box])
				throw new Refused(NotAllowed, "reward not open");
			c.User.AchievementRewards.Add(key);
			// The popup says the reward went to the mailbox: a mail holds it (an item or gacha by its index, goods by the amount).
			int resType = (int)row[4 * box + 1];
			AddMail(c.User, "stage", "Chapter reward", "Box " + box, resType, IsIndexed(resType) ? (int)row[4 * box + 2] : (int)row[4 * box + 3]);
			return new { userSrl = (int)c.User.Srl, difficulty = c.I(0), worldIndex = c.I(1), chapterIndex = c.I(2), resType = (int)row[4 * box + 1], rewardItemIndex = (int)row[4 * box + 2], rewardItemAmount = (int)row[4 * box + 3], boxIndex = box, status = 1 };
		}
	}
}
