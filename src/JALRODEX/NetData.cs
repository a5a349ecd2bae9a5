/*
 * Plain data holders for the user, players, items, costumes, mail, stages, victory results,
 * banners, popup events, daily events and infinity-dungeon rankings. Only ServerStage and
 * ServerBanner add behavior: ServerStage formats six of its fields as text, and ServerBanner
 * copies its fields into another instance.
 */
using UnityEngine;
using System;

namespace JALRODEX {
	public class ServerUser {
		public long srl;
		public string uniqueId;
		public string name;
		public int level;
		public long exp;
		public int mntTeamIndex;
		public int[] teamMark;
		public int[] mntTitle;
		public int[] mntTeamMark;
		/// <summary>
		/// team is a jagged array, so each inner array can have its own length and any of them may
		/// be null.
		/// </summary>
		public int[][] team;
		public long maxExp;
		public long gold;
		public int crystal;
		public int evolutionStone;
		public int rank;
		public int rankPoint;
		public int honorPoint;
		public int dailyDungeonCount;
		public int stagePotion;
		public int stagePotionTime;
		public int affinityPotion;
		public int affinityPotionTime;
		public int battlePotion;
		public int battlePotionTime;
		public int maxItemCnt;
		public int mountCostumeIndex;
		public int mntPlayer1Index;
		public int mntPlayer2Index;
		public int mntPlayer3Index;
		public int focusDifficulty;
		public int focusWorldIndex;
		public int focusChapterIndex;
		public int focusActIndex;
		public int focusStageIndex;
		public int focusScenarioIndex;
		public int focusBattleScenarioIndex;
		public int[] profileIcon;
		public int mntProfileIconIndex;
		public int attackPower;
		public string monthlyCardExpireDate;
		public int freeCostumeCount;
	}

	public class ServerPlayer {
		public int index;
		public int reinforce;
		public int level;
		public long levelExp;
		public int affinity;
		public long affinityExp;
		/// <summary>
		/// skillOptionLevel, mntItemSrls and mntCostumeSrls are plain int arrays here, while
		/// PvPPlayer in RankData keeps objects in its same-named item and costume fields.
		/// </summary>
		public int[] skillOptionLevel;
		public int[] mntItemSrls;
		public int[] mntCostumeSrls;
		public int status;
		public int attackPower;
	}

	public class ServerItem {
		public long srl;
		public int index;
		public int level;
		public int exp;
		public string option;
	}

	/// <summary>
	/// Has the fields of ServerItem plus userSrl and regdate, but does not derive from it.
	/// </summary>
	public class ServerPvPItem {
		public long srl;
		public long userSrl;
		public int index;
		public int level;
		public int exp;
		public string option;
		public string regdate;
	}

	public class ServerCostume {
		public long srl;
		public int index;
		public int level;
		public int exp;
	}

	public class ServerConsumableItem {
		public int index;
		public int cnt;
	}

	public class ServerMailItem {
		public long srl;
		public string sender;
		public long receiver;
		public string title;
		public string message;
		public int resType;
		public int resValue;
		public string regDate;
		public string readDate;
		public string endDate;
		public int mailType;
		public int status;
	}

	public class ServerStage {
		public int difficulty;
		public int worldIndex;
		public int chapterIndex;
		public int actIndex;
		public int stageIndex;
		public int grade;
		public long stageGold;
		public long stageBonusGold;
		public long stageExp;
		public long stageBonusExp;

		/// <summary>
		/// Joins difficulty, worldIndex, chapterIndex, actIndex, stageIndex and grade in that order
		/// and leaves out the gold and exp fields; difficulty 1, world 2, chapter 3, act 4, stage 5
		/// and grade 3 give "(1, 2, 3, 4, 5, 3)".
		/// </summary>
		public override string ToString() {
			return string.Format("({0}, {1}, {2}, {3}, {4}, {5})", difficulty, worldIndex, chapterIndex, actIndex, stageIndex, grade);
		}
	}

	public class ServerWaveReward {
		public int type;
		public int value;
	}

	public class ServerVictoryUser {
		public int focusDifficulty;
		public int focusWorldIndex;
		public int focusChapterIndex;
		public int focusActIndex;
		public int focusStageIndex;
		public long gold;
		public int level;
		public long exp;
		public long maxExp;
		public int evolutionStone;
	}

	public class ServerVictoryPlayer {
		public int index;
		public int level;
		public long levelExp;
	}

	public class ServerVictoryItem {
		public long srl;
		public int index;
		public string option;
	}

	public class ServerVictoryRaid {
		public long srl;
		public int stageIndex;
		public int bossLevel;
		public int bossRemainHp;
		public int limitDate;
	}

	/// <summary>
	/// Adds nothing to ServerVictoryItem, so it has exactly srl, index and option.
	/// </summary>
	public class ServerGotchaItem : ServerVictoryItem {
	}

	public class ServerBanner {
		public string endDate;
		public string path;
		public int pkid;
		public string startDate;
		public int status;
		public string thumbnail;
		public string title;
		public int order;
		public int type;

		/// <summary>
		/// Overwrites all nine fields of the given banner with this one's values. Strings are
		/// shared by reference and cannot change, so later edits to either banner leave the other
		/// alone. A null argument throws NullReferenceException at the first assignment. A field
		/// added to ServerBanner is not copied unless a line is added here.
		/// </summary>
		public void CopyTo(ServerBanner banner) {
			banner.endDate = this.endDate;
			banner.path = this.path;
			banner.pkid = this.pkid;
			banner.startDate = this.startDate;
			banner.status = this.status;
			banner.thumbnail = this.thumbnail;
			banner.title = this.title;
			banner.order = this.order;
			banner.type = this.type;
		}
	}

	public class ServerPopupEvent {
		public int Index;
		public string[] PurchaseId;
		public float[] PurchasePrice;
		public string Path;
		public int Desc;
		public int DisplayType;
		public int EventType;
	}

	public class DailyEvent {
		/// <summary>
		/// rewardsTable is jagged, so each row can have a different number of entries.
		/// </summary>
		public int[][] rewardsTable;
		public int isFirstLogin;
		public int userCount;
	}

	public class FatigabilityPlayer {
		public int playerIndex;
		public int consumeFatigability;
	}

	public class InfinityDungeonRankPlayerInfo {
		public int rank;
		public string name;
		public int playerIndex;
		public int attackPower;
		public int floor;
		public string clearTime;
	}
}
