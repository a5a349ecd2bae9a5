/*
 * Plain data holders for friend lists, friend search results, friend raid state and raid rewards.
 * They hold no logic, and the list and reward wrappers only group arrays of the single-item types
 * declared alongside them.
 */
using UnityEngine;


namespace JALRODEX {
	public class ServerFriendList {
		public ServerFriend[] friendList;
	}

	public class ServerFriend {
		public long srl;
		public int level;
		public int playerIndex;
		public string name;
		public string lastdate;
		public int online;
		public int profileIconIndex;
	}

	public class ServerMyFriendList {
		public ServerMyFriend[] friendList;
	}

	/// <summary>
	/// Has the same fields as ServerFriend plus gift, and it is the element type of
	/// ServerMyFriendList rather than of ServerFriendList.
	/// </summary>
	public class ServerMyFriend {
		public long srl;
		public int level;
		public int playerIndex;
		public string name;
		public string lastdate;
		public int online;
		public int gift;
		public int profileIconIndex;
	}

	public class ServerFindFriend {
		public long srl;
		public int level;
		public int playerIndex;
		public string name;
		public string lastdate;
		public int online;
		/// <summary>
		/// isFriend is an int, like online, rather than a bool.
		/// </summary>
		public int isFriend;
		public int profileIconIndex;
	}

	public class ServerFriendRaidRank {
		public int rank;
		public long userSrl;
		public int totalDamage;
		public string name;
		public int mntPlayer1Index;
	}

	public class ServerRaidInfo {
		public long srl; 
		public string finder; 
		/// <summary>
		/// The raid's own user and each entry of joinUsers share the ServerRaidUserInfo shape, so
		/// damage and battleCnt can be compared across them directly.
		/// </summary>
		public ServerRaidUserInfo user; 
		public int stageIndex; 
		public int bossLevel;
		public int bossMaxHp;
		public int bossRemainHp;
		public float timeLeft; 
		public ServerRaidUserInfo[] joinUsers;
		public int state;// 0: find, 1: reserved. 2: in battle 3. success/fail
	}

	public class ServerRaidUserInfo {
		public long friendRaidSrl;
		public long srl; 
		public string name;
		public int damage; 
		public int battleCnt;
		public int mntPlayer1Index;
		public int mntProfileIcon;
	}

	public class ServerOneRaidInfo {
		public long userSrl; 
		public int stageIndex; 
		public int bossLevel;
		public int bossRemainHp; 
		/// <summary>
		/// regdate and limitDate are ints here, whereas ServerRaidInfo keeps its remaining time as
		/// a float in timeLeft.
		/// </summary>
		public int regdate; 
		public int limitDate;
		public int state;	//0 : 생성되었으나 플레이어 전투 종료, 1 : 완료 2 : 실패 3 : 플레이어 도움 요청 리레이드
	}

	public class ServerReward {
		public int type;
		public int value;
	}

	public class ServerRaidReward {
		public ServerReward[] onRewards;
		public ServerReward[] joinRewards;
		public ServerReward[] rankRewards;
	}
	public class ServerRaidRewardResult {
		public ServerReward reward;
		public long rewardItemSrl;
	}
}
