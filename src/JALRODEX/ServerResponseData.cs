/*
 * Plain data holders for the results of game actions: affinity and potion changes, team battle
 * rooms and their finish rewards, blacksmith results, missions, quests, attendance events, shop
 * and table rows, sweeps and achievement records. None of these types has behavior except the
 * three ServerTable subclasses, whose constructors only store the array they are given. Every
 * field is public and has no attributes. So a name-matching JSON mapper, such as the Json.NET
 * calls elsewhere in this program, fills each field by its name, and renaming a field changes
 * which key it reads. A field left out of a payload keeps its type's default: 0, null or
 * DateTime.MinValue.
 */
namespace JALRODEX
{
	public class AffinityEnd
	{
		public int affinity;
		public int affinityExp;
	}

	public class AffinityGift
	{
		public int affinity;
		public int affinityExp;
		public int advantageNumber;
	}

	public class AffinityGiftItem
	{
	}

	/// <summary>
	/// The status field takes the values of the constants below: StatusWait (0),
	/// StatusFullJoinPlayers (1) and StatusStarted (2). Because an int defaults to 0, a room whose
	/// status is absent reads as StatusWait.
	/// </summary>
	public class BattleRoom
	{
		public const int StatusWait = 0;
		public const int StatusFullJoinPlayers = 1;
		public const int StatusStarted = 2;

		public long roomId;
		public int mode;
		public int difficulty;
		/// <summary>
		/// The players array is null when the payload has no players key; this class fixes no
		/// length for it.
		/// </summary>
		public JoinPlayer[] players;
		/// <summary>
		/// create is kept as raw text; nothing here parses it.
		/// </summary>
		public string create;
		public int status;
	}

	public class JoinPlayer
	{
		public long srl;
		public string nickName;
		public int level;
		public int playerIndex;
		public int attackPower;
	}

	public class UserTeamBattleInfo
	{
		public long gold;
	}

	public class TeamBattleRewardItem
	{
		public int index;
		public long srl;
	}

	public class TeamBattleFinishInfo
	{
		public UserTeamBattleInfo user;
		/// <summary>
		/// A name-matching mapper looks for the key iteams, spelled as it stands, so changing the
		/// spelling changes the key that fills this array.
		/// </summary>
		public TeamBattleRewardItem[] iteams;
		public int result;
	}

	/// <summary>
	/// Each potion count sits beside its own time value; IncAffinity, IncStage and IncBattle each
	/// carry one such pair under longer field names.
	/// </summary>
	public class Potions
	{
		public int affinityPotion;
		public int affinityTime;
		public int battlePotion;
		public int battleTime;
		public int stagePotion;
		public int stageTime;
	}

	public class IncAffinity
	{
		public int affinityPotion;
		public int affinityPotionTime;
	}

	public class IncStage
	{
		public int stagePotion;
		public int stagePotionTime;
	}

	public class IncBattle
	{
		public int battlePotion;
		public int battlePotionTime;
	}

	public class IncreaseAffinity
	{
		public int affinity;
		public int affinityExp;
		public int affinityTime;
		public int affinityPotion;
	}

	/// <summary>
	/// result is read against WinState (1) and LoseState (0), so a payload without result looks the
	/// same as a loss.
	/// </summary>
	public class ResultMails
	{
		public const int WinState = 1;
		public const int LoseState = 0;

		public ServerMailItem[] mailLists;
		public int result;
		public int resultType;
		public int userStagePotion;
	}

	public class PlayerSkillData
	{
		public int index;
		public int[] skillOptionLevel;
		public int gold;
	}

	public class BlacksmithResultItem
	{
		public long srl;
		public long userSrl;
		public int index;
		public int level;
		public int exp;
		public string option;
		public string regdate;
	}

	/// <summary>
	/// gold is a long while crystal is an int, so the two have different ranges.
	/// </summary>
	public class Blacksmith
	{
		public BlacksmithResultItem result;
		public int resultType;
		public long[] materials;
		public long gold;
		public int crystal;
	}

	public class MissionData
	{
		public long userSrl;
		public int missionIndex;
		public int missionType;
		public int level;
		public int levelType;
		public int playType;
		public int clearType;
		public int clearValue;
		public int characterIndex;
		public int characterLevel;
		/// <summary>
		/// lastTime and limitTime stay as strings; nothing here turns them into times.
		/// </summary>
		public string lastTime;
		public string limitTime;
		public int status;
		public long userValue;
	}

	public class QuestData
	{
		public long userSrl;
		public int questIndex;
		public int questType;
		public int num;
		public int playType;
		public int clearType;
		public int clearValue;
		public int resType;
		public int resValue;
		public int characterLevel;
		public string resDate;
		public string lastTime;
		public int status;
		public long userValue;
	}

	public class ServerAffinityQuest
	{
		public long userSrl;
		public int affinityQuestIndex;
		public int clearType;
		public int clearValue;
		public int resType;
		public int resValue;
		public int resCount;
		public int status;
		public long userValue;
	}

	public class AffinityQuestData
	{
		public long userSrl;
		public int index;
		public int characterIndex;
		public int affinityGrade;
		public int nameIndex;
		public int talkDescIndex;
		public int talkIndex;
		public int notEnoughTalkIndex;
		public int clearType;
		public int clearValue;
		public int resType;
		public int resValue;
		public int resCount;
		public int status;
		public long userValue;
		public int moveLocation;
	}

	public class AttendanceEventItemInfo
	{
		public int resType;
		public int resValue;
		public int resCount;
	}

	/// <summary>
	/// Both constants equal 1, and isRewarded and isToday are ints rather than bools. Measured
	/// against these constants, a day is rewarded, or is today, only when its flag equals 1; any
	/// other value, 0 included, is not.
	/// </summary>
	public class AttendanceEventDay
	{
		public const int RewardReceivedState = 1;
		public const int TodayState = 1;

		public int dayNum;
		public AttendanceEventItemInfo[] itemInfo;
		public int isRewarded;
		public int isToday;
	}

	public class AttendanceEventData
	{
		public string startDate;
		public AttendanceEventDay[] days;
		public int type;
		public int pkid;
		public string prefix;
		public int isFirstLogin;
	}

	public class ProfileIconData
	{
		public int mntProfileIconIndex;
	}

	public class NickNameChangeData
	{
		public string name;
		public long crystal;
	}

	/// <summary>
	/// Empty base type: each subclass below holds one array of rows, so code can pass any of the
	/// three around as a ServerTable.
	/// </summary>
	public class ServerTable
	{
	}

	public class ServerTableShop : ServerTable
	{
		public ShopInfo[] ShopInfo;

		/// <summary>
		/// Stores the array reference as given, without copying, so later changes to the caller's
		/// array show through and a null argument stays null; the mission and quest tables do the
		/// same.
		/// </summary>
		public ServerTableShop(ShopInfo[] info)
		{
			this.ShopInfo = info;
		}
	}

	public class ServerTableMission : ServerTable
	{
		public MissionInfo[] MissionInfo;

		public ServerTableMission(MissionInfo[] info)
		{
			this.MissionInfo = info;
		}
	}

	public class ServerTableQuest : ServerTable
	{
		public QuestInfo[] QuestInfo;

		public ServerTableQuest(QuestInfo[] info)
		{
			this.QuestInfo = info;
		}
	}

	public class ShopInfo
	{
		public int Index;
		public int CategoryIndex;
		public int OrderNumber;
		public int ItemName;
		public string ItemPath;
		public int ItemDesc;
		public int ResType;
		public int ResValue;
		public int ItemCount;
		public int ResultType;
		public int ResultValue;
		public string EventType;
		public string EventValue;
		/// <summary>
		/// DateTime is a value type, so an absent start or end date becomes DateTime.MinValue
		/// rather than null.
		/// </summary>
		public System.DateTime EventStartDate;
		public System.DateTime EventEndDate;
		public int eventFlag;
		public int status;
	}

	public class ShopHistoryData
	{
		public int shopIndex;
		public int purchaseCount;
	}

	public class ShopFreeGachaData
	{
		public int freeGachaIndex;
		/// <summary>
		/// As a non-nullable DateTime, a missing end time reads as DateTime.MinValue.
		/// </summary>
		public System.DateTime freeGachaEndTime;
	}

	public class MissionInfo
	{
		public int Index;
		public int LevelType;
		public int Level;
		public int MissionType;
		public int Num;
		public int PlayType;
		public int ClearType;
		public int ClearValue;
		public int LimitValue;
		public int AddValue;
		public int CharacterIndex;
		public int CharacterLevel;
		public int ResType;
		public int ResValue;
		public int Desc;
		public int Exp;
	}

	public class QuestInfo
	{
		public int Index;
		public int Name;
		public int Desc;
		public int Desc2;
		public int QuestType;
		public int Num;
		public int PlayType;
		public int ClearType;
		public int ClearValue;
		public int ResType;
		public int ResValue;
		public int ResCount;
		public int MoveLoc;
	}

	public class AffinityQuestInfo
	{
		public int Index;
		public int CharacterIndex;
		public int AffinityGrade;
		public int NameIndex;
		public int TalkDescIndex;
		public int TalkIndex;
		public int NotEnoughTalkIndex;
		public int ClearType;
		public int ClearValue;
		public int ResType;
		public int ResValue;
		public int ResCount;
		public int MoveLoc;
	}

	public class CommonRewardInfo
	{
		public int resType;
		public int resValue;
	}

	public class CommonRewardData
	{
		public CommonRewardInfo[] rewardList;
	}

	public class SweepItem
	{
		public int index;
		public long srl;
		public string option;
	}

	public class SweepStageResult
	{
		public int gold;
		public int exp;
		public SweepItem[] items;
	}

	/// <summary>
	/// Measured against RewardReceivedState, a status of 1 marks the box as received, and the int
	/// default 0 does not.
	/// </summary>
	public class AchievementRewardHistoryRecord
	{
		public const int RewardReceivedState = 1;

		public int chapterIndex;
		public int boxIndex;
		public int status;
	}
}
