/*
 * Plain data holders for PvP rankings, seasons, rank tables, PvP preparation and results, and the
 * start of an affinity talk. None has methods, and SeasonInfoData and PreparePvPData only group
 * the other types.
 */
using System;

namespace JALRODEX{
	public class CurrentRankingUser{
		public int srl;
		public string name;
		public int num;
		public int rank;
		public int rankPoint;
		public int battleCount;
		public int battleWin;
		public int mntPlayer1Index;
		public int mntPlayer2Index;
		public int mntPlayer3Index;
		public int attackPower;
	}

	public class Season{
		public string end;
		public string name;
		public int rewardId;
		public int sid;
		public string start;
		public int status;
	}

	public class RankInfo{
		public int Index;
		public string Name;
		public int Point;
	}

	public class UserInfo{
		public int battleCount;
		public int battleWin;
		public int currentWins;
		public int maxWins;
		/// <summary>
		/// RankInfo has the same Index, Name and Point fields as RankTableData, but the two are
		/// separate types, so one cannot be assigned to the other.
		/// </summary>
		public RankInfo rankInfo;
		public int ranking;
		public float rankingRatio;
		public int pvpStatus;
	}

	public class SeasonInfoData{
		public Season season;
		public UserInfo userInfo;
	}

	public class RankTableData{
		public int Index;
		public string Name;
		public int Point;
	}

	public class PvPPlayer{
		public int index;
		public int reinforce;
		public int level;
		public int affinity;
		/// <summary>
		/// Unlike ServerPlayer's int arrays of the same names, these fields hold PvPItemData and
		/// PvPCostumeData objects, each with its own index and level.
		/// </summary>
		public PvPItemData[] mntItemSrls;
		public PvPCostumeData[] mntCostumeSrls;
	}

	public class PreparePvPData{
		public PvPPlayer[] players;
		public int roomId;
	}

	public class PvPCostumeData{
		public int index;
		public int level;
	}

	public class PvPItemData{
		public long srl;
		public int index;
		public int level;
	}

	public class PvPResultData{
		public int battleWin;
		public int currentWins;
		public int rank;
		public int rankPoint;
		public int honorPoint;
		public int appendRankPoint;
		public int appendHonorPoint;
	}

	public class AffinityStart
	{
		public int srl;
		public int startIndex;
		public int affinityTime;
	}
}
