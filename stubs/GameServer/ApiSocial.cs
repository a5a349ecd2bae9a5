// Stand-in for the game's REST server: friends, friend raids, PvP and rankings, team battle and the infinity dungeon.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Api
	{
		// A second season-reward claim, as OnGetPvPSeasonReward reads it.
		private const int SeasonRewardTaken = 93;

		// The relay's team rooms, which the room list and search read.
		public SocketRelay TeamRooms;

		private readonly Dictionary<long, long[]> _pvpRooms = new Dictionary<long, long[]>();
		private long _nextRoom = 1;

		private void RegisterSocial()
		{
			On("outgame/friendList/t/", c => new { friendList = c.User.Friends.Select(_users.BySrl).Where(f => f != null).Select(f => MyFriend(c.User, f)) });
			On("outgame/friendRequestList/t/", c => new { friendList = _users.All.Where(o => o.SentRequests.Contains(c.User.Srl)).Select(Friend) });
			On("outgame/friendWaitList/t/", c => new { friendList = c.User.SentRequests.Select(_users.BySrl).Where(f => f != null).Select(Friend) });
			On("outgame/friendRandomList/t/", c => new { friendList = _users.All.Where(o => o != c.User && !c.User.Friends.Contains(o.Srl)).OrderBy(o => _random.Next()).Take(10).Select(Friend) });
			On("outgame/findFriend/t/", c =>
			{
				User f = _users.All.FirstOrDefault(o => o.Name == c.S(0)) ?? throw new Refused(NotFound, "no such user");
				return new { srl = f.Srl, level = f.Level, playerIndex = f.Team[f.MntTeamIndex][0], name = f.Name, lastdate = Date(f.LastLoginDay), online = f.Online ? 1 : 0, isFriend = c.User.Friends.Contains(f.Srl) ? 1 : 0, profileIconIndex = f.MntProfileIcon };
			});
			On("outgame/friendApply/t/", c =>
			{
				User f = Other(c);
				if (c.User.Friends.Contains(f.Srl) || !c.User.SentRequests.Add(f.Srl))
					throw new Refused(NotAllowed, "already asked");
				return new { };
			});
			On("outgame/friendAccept/t/", c =>
			{
				User f = Other(c);
				if (!f.SentRequests.Remove(c.User.Srl))
					throw new Refused(NotFound, "no request");
				f.Friends.Add(c.User.Srl);
				c.User.Friends.Add(f.Srl);
				return new { };
			});
			On("outgame/friendDenied/t/", c => Other(c).SentRequests.Remove(c.User.Srl) ? new { } : throw new Refused(NotFound, "no request"));
			On("outgame/friendCancel/t/", c => c.User.SentRequests.Remove(Other(c).Srl) ? new { } : throw new Refused(NotFound, "no request"));
			On("outgame/friendRemove/t/", c =>
			{
				User f = Other(c);
				if (!c.User.Friends.Remove(f.Srl))
					throw new Refused(NotFound, "not a friend");
				f.Friends.Remove(c.User.Srl);
				return new { };
			});
			On("outgame/friendSendHonor/t/", c =>
			{
				User f = Other(c);
				if (!c.User.Friends.Contains(f.Srl) || c.User.HonorSent.TryGetValue(f.Srl, out DateTime sent) && sent == DateTime.Today)
					throw new Refused(NotAllowed, "honor already sent today");
				c.User.HonorSent[f.Srl] = DateTime.Today;
				AddMail(f, c.User.Name, "Honor", "From " + c.User.Name, 2, 10);
				return new { };
			});
			On("ingame/friendRaid/getOns/", c => new { friendRaids = Raids(c.User).Where(r => r.BossRemainHp > 0 && r.Limit > DateTime.Now).Select(r => RaidInfo(r)) });
			On("ingame/friendRaid/getOffs/", c => new { friendRaids = Raids(c.User).Where(r => r.BossRemainHp <= 0 || r.Limit <= DateTime.Now).Select(r => RaidInfo(r)) });
			On("ingame/friendRaid/get/", c =>
			{
				Raid r = RaidOf(c);
				return new
				{
					friendRaid = new { userSrl = r.FinderSrl, stageIndex = r.StageIndex, bossLevel = r.BossLevel, bossRemainHp = r.BossRemainHp, regdate = 0, limitDate = (int)Math.Max(0, (r.Limit - DateTime.Now).TotalSeconds), state = RaidState(r) },
					friendRaidLogs = r.Damage.OrderByDescending(d => d.Value).Select((d, i) => new { rank = i + 1, userSrl = d.Key, totalDamage = d.Value, name = _users.BySrl(d.Key)?.Name, mntPlayer1Index = _users.BySrl(d.Key)?.Team[0][0] ?? 1 }),
					friendRaidReward = new { onRewards = new[] { new { type = 0, value = 1000 } }, joinRewards = new[] { new { type = 0, value = 300 } }, rankRewards = new[] { new { type = 1, value = 10 } } },
					userBp = c.User.BattlePotion
				};
			});
			// The raid's start takes no potion: the game checks one at the boss popup but counts none off.
			On("ingame/friendRaid/start/", c =>
			{
				Raid r = RaidOf(c);
				if (r.BossRemainHp <= 0 || r.Limit <= DateTime.Now)
					throw new Refused(NotAllowed, "raid over");
				c.User.PlayingRaid = r.Srl;
				return new { };
			});
			On("ingame/friendRaid/end/", c =>
			{
				Raid r = RaidOf(c);
				if (c.User.PlayingRaid != r.Srl)
					throw new Refused(NotAllowed, "raid not started");
				c.User.PlayingRaid = 0;
				int damage = Math.Min(Math.Max(0, c.I(1)), r.BossRemainHp);
				r.BossRemainHp -= damage;
				r.Damage[c.User.Srl] = (r.Damage.TryGetValue(c.User.Srl, out int total) ? total : 0) + damage;
				return new { damage = damage, totalDamage = r.Damage[c.User.Srl] };
			});
			On("ingame/friendRaid/reward/", c =>
			{
				Raid r = RaidOf(c);
				if (r.BossRemainHp > 0 || !r.Damage.ContainsKey(c.User.Srl) || !r.Rewarded.Add(c.User.Srl))
					throw new Refused(NotAllowed, "no raid reward");
				List<int[]> rewards = new List<int[]> { new[] { 0, r.FinderSrl == c.User.Srl ? 1000 : 300 } };
				if (r.Damage.OrderByDescending(d => d.Value).First().Key == c.User.Srl)
					rewards.Add(new[] { 1, 10 });
				// The rewards go to the mailbox; isRewarded tells of a reward taken before.
				foreach (int[] reward in rewards)
					AddMail(c.User, "raid", "Raid", "Reward", reward[0], reward[1]);
				return new { isRewarded = false, rewardList = rewards.Select(w => new { resType = w[0], resValue = w[1] }) };
			});
			On("rank/getInfo/", c => new
			{
				season = new { end = Date(DateTime.Today.AddDays(7)), name = "Season 1", rewardId = 1, sid = 1, start = Date(DateTime.Today.AddDays(-7)), status = 1 },
				userInfo = new { battleCount = c.User.BattleCount, battleWin = c.User.BattleWin, currentWins = c.User.CurrentWins, maxWins = c.User.MaxWins, rankInfo = new { Index = RankIndex(c.User), Name = RankName(RankIndex(c.User)), Point = c.User.RankPoint }, ranking = RankOf(c.User), rankingRatio = (float)RankOf(c.User) / _users.All.Count, pvpStatus = HasSeasonReward(c.User) ? 2 : 1 }
			});
			OnPublic("rank/getType", c => _tables.Rows("RankType").Cast<JArray>().Select(r => new { Index = (int)r[0], Name = RankName((int)r[0]), Point = (int)r[2] }));
			On("rank/similarList/", c => Ranking(_users.All.OrderBy(o => Math.Abs(o.RankPoint - c.User.RankPoint)).Take(10)));
			On("rank/friendList/", c => Ranking(_users.All.Where(o => o == c.User || c.User.Friends.Contains(o.Srl))));
			On("rank/topList/", c => Ranking(_users.All.OrderByDescending(o => o.RankPoint).Take(10)));
			On("rank/getReward/t/", c =>
			{
				JArray reward = _tables.Rows("PvPRankReward").Cast<JArray>().FirstOrDefault(r => (int)r[1] == RankIndex(c.User)) ?? throw new Refused(NotFound, "no season reward");
				if (c.User.BannerRewards.Contains(-1))
					throw new Refused(SeasonRewardTaken, "season reward received");
				c.User.BannerRewards.Add(-1);
				// The rewards go to the mailbox (an item's mail names the item).
				object[] list = ((JArray)reward[3]).Select((t, i) =>
				{
					AddMail(c.User, "pvp", "Season reward", "Rank " + RankIndex(c.User), (int)t, IsIndexed((int)t) ? (int)reward[4][i] : (int)reward[5][i]);
					return (object)new { resType = (int)t, resValue = (int)reward[5][i] };
				}).ToArray();
				return new { rewardList = list };
			});
			On("pvp/preparePvP/", c => new { players = PvPPlayers(Opponent(c.User)), roomId = (int)NewPvPRoom(c.User, Opponent(c.User)) });
			// The srl of the player the real-time server matched, or -1 when no one was: then the AI plays the team nearest in rank points.
			On("pvp/readyPvP/", c =>
			{
				bool isAI = c.L(0) < 0;
				User o = isAI ? Opponent(c.User) : _users.BySrl(c.L(0)) ?? throw new Refused(NotFound, "unknown user " + c.S(0));
				long room = NewPvPRoom(c.User, o);
				return new { roomId = (int)room, user = ServerUser(o), players = o.Team[o.MntTeamIndex].Select(o.Hero).Where(h => h != null).Select(h => ServerPlayer(o, h)), items = o.Items.Where(i => o.Heroes.Any(h => h.MntItemSrls.Contains(i.Srl))).Select(i => new { srl = i.Srl, userSrl = o.Srl, index = i.Index, level = i.Level, exp = i.Exp, option = i.Option, regdate = Date(DateTime.Now) }), isAI = isAI, timeLimit = 180, key = Guid.NewGuid().ToString("N") };
			});
			On("pvp/finishPvP/", c =>
			{
				if (!_pvpRooms.Remove(c.L(1)))
					throw new Refused(NotFound, "unknown room");
				bool win = c.I(0) == 1;
				JArray rank = _tables.Row("RankType", Math.Max(1, RankIndex(c.User))) ?? throw new Refused(NotFound, "no rank types");
				int rp = win ? (int)rank[3] : -(int)rank[4];
				int hp = win ? (int)rank[5] : (int)rank[6];
				c.User.BattleCount++;
				c.User.BattleWin += win ? 1 : 0;
				c.User.CurrentWins = win ? c.User.CurrentWins + 1 : 0;
				c.User.MaxWins = Math.Max(c.User.MaxWins, c.User.CurrentWins);
				rp = Math.Max(0, c.User.RankPoint + rp) - c.User.RankPoint;
				c.User.RankPoint += rp;
				c.User.HonorPoint += hp;
				return new { battleWin = c.User.BattleWin, currentWins = c.User.CurrentWins, rank = RankIndex(c.User), rankPoint = c.User.RankPoint, honorPoint = c.User.HonorPoint, appendRankPoint = rp, appendHonorPoint = hp };
			});
			// The relay's team rooms: a chapter's list (zero-based difficulty, as the room screen joins by), a room's players, and
			// the room of a player by nickname or by number.
			OnPublic("teamBattle/getRoomList/", c => TeamRooms.Read(rooms => rooms.Where(r => r.ChapterIndex == c.I(0)).Select(r => new
			{
				roomId = r.Id, mode = r.ChapterIndex % 10, difficulty = r.ChapterIndex / 100 % 10 - 1, players = JoinPlayers(r), create = Date(r.Created),
				status = r.Started ? 2 : r.Members.Count >= SocketRelay.MaxMembers ? 1 : 0
			}).ToArray()));
			OnPublic("teamBattle/getRoomInfo/", c => TeamRooms.Read(rooms => JoinPlayers(TeamRoom(rooms, c, r => r.Id == c.L(1)))));
			OnPublic("teamBattle/getRoomByNickName/", c => TeamRooms.Read(rooms => RoomOf(TeamRoom(rooms, c, r => r.Members.Any(m => m.Nickname == WebUtility.UrlDecode(c.S(1)))))));
			OnPublic("teamBattle/findRoomById/", c => TeamRooms.Read(rooms => RoomOf(TeamRoom(rooms, c, r => r.Id == c.L(1)))));
			On("teamBattle/checkTeamBattle/", c => new { });
			On("teamBattle/finishTeamBattle/", c =>
			{
				JArray reward = _tables.Rows("TeamBattleReward").Cast<JArray>().FirstOrDefault(r => (int)r[3] == c.I(2));
				List<object> mails = new List<object>();
				if (reward != null)
					for (int i = 0; i < ((JArray)reward[4]).Count; ++i)
						mails.Add(ServerMail(c.User, AddMail(c.User, "teamBattle", "Team battle", "Reward", (int)reward[4][i], (int)reward[4][i] == 6 ? (int)reward[5][i] : (int)reward[6][i])));
				return new { mailLists = mails, result = c.I(2), resultType = c.I(3), userStagePotion = c.User.StagePotion };
			});
			On("infinityDungeon/getMyRank/", c => new { ranking = InfinityRank(c.User), playerIndex = c.User.Team[c.User.MntTeamIndex][0], floor = c.User.InfinityFloor, clearTime = c.User.InfinityClearTime, rate = (float)InfinityRank(c.User) / _users.All.Count, fatigability = c.User.Fatigability, players = Fatigue(c.User) });
			OnPublic("infinityDungeon/getAllRank/", c => InfinityRanking(_users.All, c.I(0)));
			On("infinityDungeon/getFriendRank/", c => InfinityRanking(_users.All.Where(o => o == c.User || c.User.Friends.Contains(o.Srl)), c.I(0)));
			On("infinityDungeon/restore/", c =>
			{
				Pay(c.User, 1, 10);
				c.User.Fatigability = 100;
				return new { userCrystal = (long)c.User.Crystal, userFatigability = c.User.Fatigability, players = Fatigue(c.User) };
			});
			On("infinityDungeon/start/", c =>
			{
				Hero(c.User, c.I(0));
				if (_tables.Rows("InfinityDungeon").Cast<JArray>().All(r => (int)r[1] != c.I(1)) || c.I(1) > c.User.InfinityFloor + 1)
					throw new Refused(NotAllowed, "floor closed");
				TakePotion(c.User);
				c.User.PlayingStage = -c.I(1);
				return new { userStagePotion = c.User.StagePotion };
			});
			On("infinityDungeon/finish/", c =>
			{
				int floor = c.I(2);
				if (c.User.PlayingStage != -floor)
					throw new Refused(NotAllowed, "floor not started");
				c.User.PlayingStage = 0;
				JArray row = _tables.Rows("InfinityDungeon").Cast<JArray>().First(r => (int)r[1] == floor);
				bool clear = c.I(0) == 1;
				bool first = clear && floor > c.User.InfinityFloor;
				List<object> mails = new List<object>();
				if (clear)
				{
					if (first)
						c.User.InfinityClearTime = c.S(3);
					c.User.InfinityFloor = Math.Max(c.User.InfinityFloor, floor);
					// The floor's reward (first or repeat): its value is the amount of goods or the item's index, as the result shows it.
					int k = first ? 5 : 8;
					mails.Add(ServerMail(c.User, AddMail(c.User, "infinityDungeon", "Floor " + floor, "Reward", (int)row[k], (int)row[k + 1])));
				}
				return new { userStagePotion = c.User.StagePotion, clearType = c.I(0), stageIndex = (int)row[0], isFirstClear = first ? 1 : 0, mailLists = mails };
			});
		}

		private static SocketRelay.Room TeamRoom(IEnumerable<SocketRelay.Room> rooms, Call c, Func<SocketRelay.Room, bool> match)
		{
			return rooms.FirstOrDefault(r => r.ChapterIndex == c.I(0) && match(r)) ?? throw new Refused(NotFound, "no room");
		}

		private static object[] JoinPlayers(SocketRelay.Room room)
		{
			return room.Members.Select(m => (object)new { srl = m.SessId, nickName = m.Nickname, level = (int)m.Brief["Level"], playerIndex = (int)m.Brief["Index"], attackPower = (int)m.Brief["AttackPower"] }).ToArray();
		}

		private static object RoomOf(SocketRelay.Room room)
		{
			return new { roomId = room.Id, stageIndex = room.StageIndex };
		}

		private User Other(Call c)
		{
			User f = _users.BySrl(c.L(0));
			if (f == null || f == c.User)
				throw new Refused(NotFound, "unknown user " + c.S(0));
			return f;
		}

		private object Friend(User f)
		{
			return new { srl = f.Srl, level = f.Level, playerIndex = f.Team[f.MntTeamIndex][0], name = f.Name, lastdate = Date(f.LastLoginDay), online = f.Online ? 1 : 0, profileIconIndex = f.MntProfileIcon };
		}

		private object MyFriend(User u, User f)
		{
			return new { srl = f.Srl, level = f.Level, playerIndex = f.Team[f.MntTeamIndex][0], name = f.Name, lastdate = Date(f.LastLoginDay), online = f.Online ? 1 : 0, gift = u.HonorSent.TryGetValue(f.Srl, out DateTime sent) && sent == DateTime.Today ? 1 : 0, profileIconIndex = f.MntProfileIcon };
		}

		private int RankOf(User u)
		{
			return 1 + _users.All.Count(o => o.RankPoint > u.RankPoint);
		}

		// The user's PvP tier as the game reads the rows (Sharing.MakeRankTable, a row's Point the first point past its band):
		// the first row whose Point is above the user's rank points; past the last band, the last row (0 with no rows).
		private int RankIndex(User u)
		{
			JArray[] rows = _tables.Rows("RankType").Cast<JArray>().ToArray();
			JArray row = rows.FirstOrDefault(r => (int)r[2] > u.RankPoint) ?? rows.LastOrDefault();
			return row == null ? 0 : (int)row[0];
		}

		// A RankType row's name: the String row its Name column holds.
		private string RankName(int rankIndex)
		{
			JArray row = _tables.Row("RankType", rankIndex);
			JArray name = row == null ? null : _tables.Row("String", (int)row[1]);
			return name == null ? string.Empty : (string)name[1];
		}

		// 2 in the season info: the season reward of the user's rank waits to be claimed.
		private bool HasSeasonReward(User u)
		{
			return !u.BannerRewards.Contains(-1) && _tables.Rows("PvPRankReward").Cast<JArray>().Any(r => (int)r[1] == RankIndex(u));
		}

		private object[] Ranking(IEnumerable<User> users)
		{
			return users.OrderByDescending(o => o.RankPoint).Select(o => (object)new
			{
				srl = (int)o.Srl, name = o.Name, num = RankOf(o), rank = RankIndex(o), rankPoint = o.RankPoint, battleCount = o.BattleCount, battleWin = o.BattleWin,
				mntPlayer1Index = o.Team[o.MntTeamIndex][0], mntPlayer2Index = o.Team[o.MntTeamIndex][1], mntPlayer3Index = o.Team[o.MntTeamIndex][2], attackPower = o.Heroes.Sum(h => h.AttackPower)
			}).ToArray();
		}

		// The PvP opponent nearest in rank points; the user's own team when alone (played by the AI).
		private User Opponent(User u)
		{
			return _users.All.Where(o => o != u).OrderBy(o => Math.Abs(o.RankPoint - u.RankPoint)).FirstOrDefault() ?? u;
		}

		private long NewPvPRoom(User u, User o)
		{
			long room = _nextRoom++;
			_pvpRooms[room] = new[] { u.Srl, o.Srl };
			return room;
		}

		private object[] PvPPlayers(User o)
		{
			return o.Team[o.MntTeamIndex].Select(o.Hero).Where(h => h != null).Select(h => (object)new
			{
				index = h.Index, reinforce = h.Reinforce, level = h.Level, affinity = h.Affinity,
				mntItemSrls = h.MntItemSrls.Select(s => o.Items.FirstOrDefault(i => i.Srl == s)).Where(i => i != null).Select(i => new { srl = i.Srl, index = i.Index, level = i.Level }),
				mntCostumeSrls = h.MntCostumes.Select(i => new { index = i, level = 1 })
			}).ToArray();
		}

		// Raids the user found or that a friend found.
		private IEnumerable<Raid> Raids(User u)
		{
			return _users.Raids.Where(r => r.FinderSrl == u.Srl || u.Friends.Contains(r.FinderSrl));
		}

		private Raid RaidOf(Call c)
		{
			return Raids(c.User).FirstOrDefault(r => r.Srl == c.L(0)) ?? throw new Refused(NotFound, "unknown raid " + c.S(0));
		}

		// 0 found, 1 won, 2 lost (ServerOneRaidInfo.state).
		private static int RaidState(Raid r)
		{
			return r.BossRemainHp <= 0 ? 1 : r.Limit <= DateTime.Now ? 2 : 0;
		}

		private object RaidInfo(Raid r)
		{
			User finder = _users.BySrl(r.FinderSrl);
			Func<long, object> user = srl => new { friendRaidSrl = r.Srl, srl = srl, name = _users.BySrl(srl)?.Name, damage = r.Damage.TryGetValue(srl, out int d) ? d : 0, battleCnt = r.Damage.ContainsKey(srl) ? 1 : 0, mntPlayer1Index = _users.BySrl(srl)?.Team[0][0] ?? 1, mntProfileIcon = _users.BySrl(srl)?.MntProfileIcon ?? 1 };
			return new { srl = r.Srl, finder = finder?.Name, user = user(r.FinderSrl), stageIndex = r.StageIndex, bossLevel = r.BossLevel, bossMaxHp = r.BossMaxHp, bossRemainHp = r.BossRemainHp, timeLeft = (float)Math.Max(0, (r.Limit - DateTime.Now).TotalSeconds), joinUsers = r.Damage.Keys.Select(user), state = RaidState(r) };
		}

		// A raid is fought on a raid stage: one whose first monster is a boss (the client shows that boss).
		private Raid NewRaid(User finder, int stageIndex)
		{
			JArray stage = _tables.Rows("Stage").Cast<JArray>().FirstOrDefault(r => r[8].Any() && _tables.Row("Boss", (int)r[8][0]) != null);
			JArray boss = stage == null ? _tables.Rows("Boss").Cast<JArray>().FirstOrDefault() : _tables.Row("Boss", (int)stage[8][0]);
			int hp = boss == null ? 1000 : (int)(float)boss[5];
			Raid raid = new Raid { Srl = _users.NextRaidSrl++, FinderSrl = finder.Srl, StageIndex = stage == null ? stageIndex : (int)stage[0], BossMaxHp = hp, BossRemainHp = hp, Limit = DateTime.Now.AddHours(1) };
			_users.Raids.Add(raid);
			return raid;
		}

		private object VictoryRaid(Raid raid)
		{
			if (raid == null)
				return null;
			return new { srl = raid.Srl, stageIndex = raid.StageIndex, bossLevel = raid.BossLevel, bossRemainHp = raid.BossRemainHp, limitDate = (int)(raid.Limit - DateTime.Now).TotalSeconds };
		}

		private int InfinityRank(User u)
		{
			return 1 + _users.All.Count(o => o.InfinityFloor > u.InfinityFloor);
		}

		private object[] Fatigue(User u)
		{
			return u.Heroes.Select(h => (object)new { playerIndex = h.Index, consumeFatigability = 0 }).ToArray();
		}

		private object InfinityRanking(IEnumerable<User> users, int page)
		{
			User[] sorted = users.OrderByDescending(o => o.InfinityFloor).ToArray();
			int pages = Math.Max(1, (sorted.Length + 9) / 10);
			return new
			{
				ranking = sorted.Skip(Math.Max(0, page - 1) * 10).Take(10).Select(o => new { rank = InfinityRank(o), name = o.Name, playerIndex = o.Team[o.MntTeamIndex][0], attackPower = o.Heroes.Sum(h => h.AttackPower), floor = o.InfinityFloor, clearTime = o.InfinityClearTime }),
				totalPage = pages, currentPage = Math.Max(1, page)
			};
		}
	}
}
