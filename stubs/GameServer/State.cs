// Stand-in for the game servers' user store: every user's goods, heroes, items, mail, friends and progress, in memory (saved as users.json in the data folder when one is given).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
	public class Hero
	{
		public int Index;
		public int Reinforce;
		public int Level = 1;
		public long LevelExp;
		public int Affinity = 1;
		public long AffinityExp;
		public int[] SkillOptionLevel = new int[15];
		public long[] MntItemSrls = { -1, -1, -1, -1, -1 };
		public int[] MntCostumes = { -1, -1 };
		public int Status = 1;
		public int AttackPower;
	}

	public class OwnedItem
	{
		public long Srl;
		public int Index;
		public int Level = 1;
		public int Exp;
		public string Option = string.Empty;
	}

	public class Mail
	{
		public long Srl;
		public string Sender;
		public string Title;
		public string Message;
		public int ResType;
		public int ResValue;
		public DateTime RegDate;
		public DateTime? ReadDate;
		public int MailType;
		public int Status;
	}

	public class Progress
	{
		public long UserValue;
		public int Status;
		public DateTime LastTime;
	}

	public class Raid
	{
		public long Srl;
		public long FinderSrl;
		public int StageIndex;
		public int BossLevel = 1;
		public int BossMaxHp;
		public int BossRemainHp;
		public DateTime Limit;
		public Dictionary<long, int> Damage = new Dictionary<long, int>();
		public HashSet<long> Rewarded = new HashSet<long>();
	}

	public class User
	{
		public long Srl;
		public string DeviceId;
		public string SocialId;
		public string Ticket;
		public string Name = string.Empty;
		public int Level = 1;
		public long Exp;
		public long Gold = 5000;
		public int Crystal = 100;
		public int EvolutionStone = 3;
		public int HonorPoint;
		public int RankPoint;
		public int BattleCount;
		public int BattleWin;
		public int CurrentWins;
		public int MaxWins;
		public int DailyDungeonCount;
		public int StagePotion = 30;
		public int BattlePotion = 5;
		public int AffinityPotion = 5;
		public int MaxItemCnt = 50;
		public int MntTeamIndex;
		public int[][] Team = { new[] { 1, 2, 3 }, new[] { 2, 3, 1 }, new[] { 3, 1, 2 } };
		// The owned mark of each type (TeamMark rows, one per type), and the mark each team wears.
		public int[] TeamMark = { 0, 10, 20, 30 };
		public int[] MntTeamMark = new int[4];
		public int[] MntTitle = { 1, 1, 1 };
		public int[] ProfileIcons = { 1, 2, 3 };
		public int MntProfileIcon = 1;
		public int[] Focus = { 1, 1, 1, 1, 1 };
		public int FocusScenario;
		public int FocusBattleScenario;
		public int FreeCostumeCount = 1;
		public int[] Tutorial = { 0, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000, 10000 };
		public List<Hero> Heroes = new List<Hero>();
		public List<OwnedItem> Items = new List<OwnedItem>();
		public List<OwnedItem> Costumes = new List<OwnedItem>();
		public List<Mail> Mails = new List<Mail>();
		public Dictionary<string, int> StageGrades = new Dictionary<string, int>();
		public Dictionary<int, Progress> Missions = new Dictionary<int, Progress>();
		public Dictionary<int, Progress> Quests = new Dictionary<int, Progress>();
		public Dictionary<int, Progress> AffinityQuests = new Dictionary<int, Progress>();
		public Dictionary<int, int> ShopHistory = new Dictionary<int, int>();
		public Dictionary<int, DateTime> FreeGachaEnd = new Dictionary<int, DateTime>();
		public Dictionary<int, DateTime> Adventures = new Dictionary<int, DateTime>();
		public HashSet<string> AchievementRewards = new HashSet<string>();
		public HashSet<long> Friends = new HashSet<long>();
		public HashSet<long> SentRequests = new HashSet<long>();
		public Dictionary<long, DateTime> HonorSent = new Dictionary<long, DateTime>();
		public HashSet<int> BannerRewards = new HashSet<int>();
		public HashSet<string> Coupons = new HashSet<string>();
		public int AttendanceDays;
		public DateTime LastLoginDay;
		public bool Online;
		public int PlayingStage;
		public string PlayKey;
		public long PlayingRaid;
		public int StageVictories;
		public int InfinityFloor;
		public string InfinityClearTime = "00:00";
		public int Fatigability = 100;
		public long NextSrl = 1;

		public long NewSrl()
		{
			return Srl * 1000000 + NextSrl++;
		}

		public Hero Hero(int index)
		{
			return Heroes.FirstOrDefault(h => h.Index == index);
		}
	}

	// The users and what they share (friend raids, team battle rooms, PvP rooms).
	public class Users
	{
		public List<User> All = new List<User>();
		public List<Raid> Raids = new List<Raid>();
		public long NextUserSrl = 1;
		public long NextRaidSrl = 1;

		private string _path;

		public static Users Load(string dataFolder)
		{
			string path = dataFolder == null ? null : Path.Combine(dataFolder, "users.json");
			Users users = path != null && File.Exists(path) ? JsonConvert.DeserializeObject<Users>(File.ReadAllText(path)) : new Users();
			users._path = path;
			return users;
		}

		public void Save()
		{
			if (_path == null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			File.WriteAllText(_path, JsonConvert.SerializeObject(this));
		}

		public User ByTicket(string ticket)
		{
			return All.FirstOrDefault(u => u.Ticket == ticket);
		}

		public User BySrl(long srl)
		{
			return All.FirstOrDefault(u => u.Srl == srl);
		}
	}
}
