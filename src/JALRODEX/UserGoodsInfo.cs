using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// The signed-in account as the screens read it: goods, team level, teams, marks, titles and the stage it stands on.
	/// Filled from the login reply's user (SetServerInfo); each later reply writes the fields it carries.
	/// </summary>
	public static class UserGoodsInfo
	{
		// The lobby's top bar shows battle potions against its own cap; the other caps follow it.
		public const int BattlePotionMaxCount = UITopInfo.MAXBATTLEPOTION;
		public const int StagePotionMaxCount = UITopInfo.MAXBATTLEPOTION;
		public const int AffinityPotionMaxCount = UITopInfo.MAXBATTLEPOTION;

		public static long ServerIndex;
		public static string Nickname = string.Empty;
		public static int TeamLevel;
		public static long TeamExp;
		public static long MaxExp;

		public static long Gold;
		public static long Crystal;
		public static int HonorPoint;
		public static int EvolutionStone;
		public static int StagePotion;
		public static int BattlePotion;
		public static int AffinityPotion;
		public static int DailyDungeonCount;
		public static int FreeCostumeCount;

		public static int Rank;
		public static int RankPoint;
		public static bool IsPvPPositionAtLeft;
		public static bool IsPvPPositionAtRight;

		public static int MntProfileIcon;
		public static List<int> ProfileIcons = new List<int>();

		// team[i] holds the hero indexes of team i (-1 for an empty slot); mntTeamIndex is the team in use.
		public static int mntTeamIndex;
		public static int[][] team = new int[0][];
		// Per team: the mounted title and team mark.
		public static int[] mntTeamTitle = new int[0];
		public static int[] mntTeamMark = new int[0];
		// One team mark a collection (its index names the mark and its level).
		public static int[] teamMark = new int[0];
		public static int[] titles = new int[0];
		public static int[] preTitles = new int[0];

		// The stage the account stands on, as numbers (difficulty, world, chapter, act, stage).
		public static int CurrentDifficulty;
		public static int CurrentWorld;
		public static int CurrentChapter;
		public static int CurrentAct;
		public static int CurrentStage;

		public static void SetServerInfo(ServerUser user)
		{
			ServerIndex = user.srl;
			Nickname = user.name;
			TeamLevel = user.level;
			TeamExp = user.exp;
			MaxExp = user.maxExp;

			Gold = user.gold;
			Crystal = user.crystal;
			HonorPoint = user.honorPoint;
			EvolutionStone = user.evolutionStone;
			StagePotion = user.stagePotion;
			BattlePotion = user.battlePotion;
			AffinityPotion = user.affinityPotion;
			DailyDungeonCount = user.dailyDungeonCount;
			FreeCostumeCount = user.freeCostumeCount;

			Rank = user.rank;
			RankPoint = user.rankPoint;

			MntProfileIcon = user.mntProfileIconIndex;
			ProfileIcons = new List<int>(user.profileIcon ?? new int[0]);

			mntTeamIndex = user.mntTeamIndex;
			team = user.team ?? new int[0][];
			mntTeamTitle = user.mntTitle ?? new int[0];
			mntTeamMark = user.mntTeamMark ?? new int[0];
			teamMark = user.teamMark ?? new int[0];

			CurrentDifficulty = user.focusDifficulty;
			CurrentWorld = user.focusWorldIndex;
			CurrentChapter = user.focusChapterIndex;
			CurrentAct = user.focusActIndex;
			CurrentStage = user.focusStageIndex;

			// Potions below their cap regenerate: the reply gives the time left to the next one.
			if (RealTimeManager.Instance != null)
			{
				if (StagePotion < StagePotionMaxCount && user.stagePotionTime > 0)
				{
					RealTimeManager.Instance.StartStagePotionTime(user.stagePotionTime);
				}
				if (BattlePotion < BattlePotionMaxCount && user.battlePotionTime > 0)
				{
					RealTimeManager.Instance.StartBattlePotionTime(user.battlePotionTime);
				}
				if (AffinityPotion < AffinityPotionMaxCount && user.affinityPotionTime > 0)
				{
					RealTimeManager.Instance.StartAffinityPotionTime(user.affinityPotionTime);
				}
			}
		}

		public static void SetTitles(int[] values)
		{
			titles = (values == null) ? new int[0] : (int[])values.Clone();
		}

		/// <summary>
		/// The titles the title screen saw last, so it can mark the ones gained since.
		/// </summary>
		public static void SetPreTitles(int[] values)
		{
			preTitles = (values == null) ? new int[0] : (int[])values.Clone();
		}

		public static void SetMntTeam(int index)
		{
			mntTeamIndex = index;
		}

		public static void SetMntTeamTitle(int titleIndex)
		{
			mntTeamTitle[mntTeamIndex] = titleIndex;
		}

		/// <summary>
		/// A reinforced mark replaces the collection entry of its type, and the mounted mark if it was that one.
		/// </summary>
		public static void SetTeamMark(int teamMarkIndex, int type, int level)
		{
			for (int i = 0; i < teamMark.Length; i++)
			{
				TRTeamMark row = Tables.Instance.GetTeamMark(teamMark[i]);
				if (row == null || row.Type != type)
				{
					continue;
				}
				if (mntTeamIndex < mntTeamMark.Length && mntTeamMark[mntTeamIndex] == teamMark[i])
				{
					mntTeamMark[mntTeamIndex] = teamMarkIndex;
				}
				teamMark[i] = teamMarkIndex;
				return;
			}
		}

		public static void MountTeamMark(int teamMarkIndex)
		{
			mntTeamMark[mntTeamIndex] = teamMarkIndex;
		}

		public static int GetMountedTeamMarkIndex()
		{
			return (mntTeamIndex < mntTeamMark.Length) ? mntTeamMark[mntTeamIndex] : -1;
		}

		public static int GetTeamMarkIndex()
		{
			return GetMountedTeamMarkIndex();
		}

		public static int GetTeamMarkIndex(int collectionIndex)
		{
			return (collectionIndex >= 0 && collectionIndex < teamMark.Length) ? teamMark[collectionIndex] : -1;
		}

		public static void CheckAddProfileIcon(int iconIndex)
		{
			if (iconIndex > 0 && !ProfileIcons.Contains(iconIndex))
			{
				ProfileIcons.Add(iconIndex);
			}
		}

		/// <summary>
		/// Called with a purchase's new gold total before it is stored: gold gained counts for the missions.
		/// </summary>
		public static void CheckPurchasingGold(long newGold)
		{
			if (newGold > Gold)
			{
				MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.BuyingGold, newGold - Gold);
			}
		}

		/// <summary>
		/// Called with a purchase's new stage potion count before it is stored: at the cap the regeneration timer stops.
		/// </summary>
		public static void CheckPurchasingPotion(int newStagePotion)
		{
			if (StagePotion < StagePotionMaxCount && newStagePotion >= StagePotionMaxCount
				&& LobbyManager.Instance != null && LobbyManager.Instance.TopInfo != null)
			{
				LobbyManager.Instance.TopInfo.SetZeroTimer((int)UITopInfo.TopGoodsType.Stage);
			}
		}

		public static bool CanFreeCostumeCreate()
		{
			return FreeCostumeCount > 0;
		}

		public static int GetWorldPackedIndexFromCurrent()
		{
			return StageHelper.GetWorldIndexFromSingle(CurrentDifficulty, CurrentWorld);
		}

		public static int GetChapterPackedIndexFromCurrent()
		{
			return StageHelper.GetChapterIndexFromSingle(CurrentDifficulty, CurrentWorld, CurrentChapter);
		}

		public static int GetActPackedIndexFromCurrent()
		{
			return StageHelper.GetActIndexFromSingle(CurrentDifficulty, CurrentWorld, CurrentChapter, CurrentAct);
		}

		public static int GetStagePackedIndexFromCurrent()
		{
			return StageHelper.GetStageIndexFromSingle(CurrentDifficulty, CurrentWorld, CurrentChapter, CurrentAct, CurrentStage);
		}
	}
}
