/*
 * Declares the web-server API list and the typed reply shapes used by HttpManager: each REST_API
 * member names one call, and the nested classes extend Common to describe what a reply carries.
 * Most reply classes add a field named data whose nested type holds the call-specific values,
 * while a few point data at shared types or at arrays. The enum's member order fixes its integer
 * values, so anything indexed by those values must follow the same order.
 */
using UnityEngine;
using System;

namespace JALRODEX {
	/// <summary>
	/// HttpManager. Only WebServer
	/// </summary>
	public partial class HttpManager : MonoBehaviour {
		/// <summary>
		/// A callback of this shape receives a call's reply as one string.
		/// </summary>
		delegate void OnAPIResultDelegate(string result);

		/// <summary>
		/// Values start at Login = 0 and rise by one per member, so a member's number is its
		/// position in this list; adding or removing a member anywhere except just before Length
		/// renumbers every member after it.
		/// </summary>
		private enum REST_API {
			Login = 0,
			Online,
			Offline,
			Push,
			DailyDungeonStart,
			DailyDungeonVictory,
			StageStart,
			StageVictory,
			ContinueStage,
			ContinueTeamBattle,
			RestartStage,
			MntPlayers,
			FocusScenario,
			Gotcha,
			Purchase,
			MntItem,
			MntCostume,
			PurchaseCostume,
			SellItems,
			LevelupItem,
			EvolveItem,
			FriendRaidGetOns,
			FriendRaidGetOffs,
			FriendRaidGet,
			FriendRaidStart,
			FriendRaidEnd,
			FriendRaidReward,
			SeasonInfo,
			RankTable,
			CurrentRanking,
			FriendRanking,
			TopRanking,
			PreparePvP,
			ReadyPvP,
			FinishPvP,
			AffinityTalkStart,
			AffinityTalkEnd,
			CheckPotion,
			IncAffinityPotion,
			IncStagePotion,
			IncBattlePotion,
			IncreaseAffinityExp,
			GetRoomList,
			GetRoomInfo,
			FindFriendRoom,
			FindRoomNumber,
			GetReward,
			RefreshMissionList,
			GetQuestReward,
			MailList,
			MailContent,
			MailDelete,
			MailGets,
			MailDeletes,
			FinishTeamBattle,
			PlayerSkillUp,
			ResetPlayerSkill,
			AffinityGift,
			BlacksmithItem,
			BlacksmithFreeCostume,
			MyFriendList,
			FriendRequestList,
			FriendWaitList,
			FriendRequest,
			FriendAccept,
			FriendDenied,
			FriendRemove,
			FriendCancel,
			LoginForSocial,
			ConnectForSocial,
			ReinforcePlayer,
			SellReinforceItems,
			FriendRandomList,
			FriendSendHonor,
			FriendFind,
			ReinforceTeamMark,
			MntTeamMark,
			MntTitle,
			MntTeam,
			TitleList,
			ReleasePlayer,
			SwitchPushEnable,
			TutorialSave,
			SetNickName,
			CheckServerStatus,
			AdventrueList,
			StartAdventure,
			QuickAdventure,
			RequestAdventureReward,
			ValidateIAP,
			ValidateIAB,
			ValidateIAPOneStore,
			DailyRewardCheck,
			ExpandInventory,
			GetDate,
			CheckBanner,
			GetBannerReward,
			GetAttendanceEvent,
			GetPvPSeasonReward,
			MountProfileIcon,
			ChangeNickName,
			ErrorLog,

			GetShopData,
			GetItemList,
			DownloadTables,
			FreeGacha,
			Sweep,
			GetQuestAlarmReward,
			AchievementReward,
			AchievementRewardHistory,
			TutorialGiveItem,
			TutorialRaid,
			AffinityQuestReward,
			AttackPower,
			UnlinkKakao,
			RequestCoupon,
			CheckTeamBattle,

			InfinityDungeonInfo,
			InfinityDungeonAllRank,
			InfinityDungeonFriendRank,
			BuyFatigability,
			StartInfinityDungeon,
			FinishInfinityDungeon,

			/// <summary>
			/// Length is not a call: because numbering starts at 0, its value equals the number of
			/// members before it, which makes it usable as a count or array size for per-call data.
			/// </summary>
			Length
		}

		// release player.
		private partial class ReleasePlayer : Common {
			public partial class ReleasePlayerData {
				/// <summary>
				/// Starts at -1 rather than 0, so an instance whose playerIndex was never set does
				/// not carry index 0.
				/// </summary>
				public int playerIndex = -1;
			}
		}

		// save tutorial.
		private class TutorialSave : Common {
			public class TutorialSaveData {
				public int saveIndex;
				public int order;
			}

			public TutorialSaveData data;
		}

		// check nickname.
		private class NickNameData : Common {
			public class NickName {
				/// <summary>
				/// Starts as string.Empty, so reading name before it is set gives an empty string
				/// rather than null.
				/// </summary>
				public string name = string.Empty;
			}

			public NickName data;
		}

		// adventure data.
		private class AdventureData : Common {
			public class AdventureDetialData {
				public int leftTime;
			}

			public AdventureDetialData data;
		}

		// adventure list.
		private class AdventureList : Common {
			public class AdventureListData {
				public class AdventureItemData {
					public int adventureIndex;
					public int leftTime;
					public int status;
				}

				public AdventureItemData[] adventure;
			}
			public AdventureListData data;
		}

		// quick adventure.
		private class QuickAdventure : Common {
			public class QuickAdventureData {
				public long userCrystal;
			}
			public QuickAdventureData data;
		}

		// adventure reward.
		private class AdventureReward : Common {
			/// <summary>
			/// Reuses CommonRewardData, the same data type SeasonReward uses, so both replies carry
			/// rewards in one shape.
			/// </summary>
			public CommonRewardData data;
		}

		// daily check.
		private class DailyCheck : Common {
			public class DailyCheckData {
				public int userCount;
				public int isFirstLogin;
			}

			public DailyCheckData data;
		}

		// server check.
		private class ServerStatus : Common {
			public class Status {
				public string version;
				public int status;

				/// <summary>
				/// start and end default to string.Empty, while version has no initializer and
				/// stays null until set.
				/// </summary>
				public string start = string.Empty;
				public string end = string.Empty;
			}
			public Status data;
		}

		// expand inventory
		private class ExpandInventory : Common {
			public class ExpandInventoryData {
				public int maxItemCnt;
				public int userCrystal;
			}

			public ExpandInventoryData data;
		}

		// get date
		private class GetDate : Common {
			public class GetDateData {
				/// <summary>
				/// DateTime.MinValue is the value left when no date is set, so a comparison against
				/// it tells an unset date from a real one.
				/// </summary>
				public DateTime date = DateTime.MinValue;
			}

			public GetDateData data;
		}

		// load banner
		private class BannerStatus : Common {
			public class BannerStatusData {
				/// <summary>
				/// Carries a ServerBanner alongside a bool status and an int result;
				/// ServerBanner.CopyTo can copy the banner into an existing instance.
				/// </summary>
				public ServerBanner banner;
				public bool status;
				public int result;
			}
			public BannerStatusData data;
		}
		// get event item by banner
		private class GettingEventItem : Common {
			public class GettingEventItemData {
				public bool status;
				public int type;
				/// <summary>
				/// value defaults to string.Empty and is kept as text whatever number type holds.
				/// </summary>
				public string value = string.Empty;
			}

			public GettingEventItemData data;
		}

		// attendance event
		private class AttendanceEvent : Common {
			public AttendanceEventData data;
		}

		// profile icon
		private class ProfileIcon : Common {
			public ProfileIconData data;
		}

		// change nickname.
		private class NickNameChange : Common {
			public NickNameChangeData data;
		}

		// season reward
		private class SeasonReward : Common {
			public CommonRewardData data;
		}

		private class ServerShopInfo : Common {
			public class ServerVersionNInfo {
				/// <summary>
				/// These are the same four members as ServerTables.ShopData, but here they sit
				/// directly under data, whereas ServerTables nests them one level deeper under
				/// data.shop.
				/// </summary>
				public ShopInfo[] data;
				public string version;
				public ShopHistoryData[] history;
				public ShopFreeGachaData[] free;
			}
			public ServerVersionNInfo data;
		}

		private class ShopHistory : Common {
			/// <summary>
			/// data is an array here rather than a nested class, with the same element type as
			/// ServerShopInfo's history member.
			/// </summary>
			public ShopHistoryData[] data;
		}

		private class ServerTables : Common {
			public class ServerTablesInfo {
				public ShopData shop;
			}
			public class ShopData {
				public ShopInfo[] data;
				public ShopHistoryData[] history;
				public string version;
				public ShopFreeGachaData[] free;
			}
			public ServerTablesInfo data;
		}

		private class AchievementRewardHistory : Common {
			/// <summary>
			/// data is an array of records, whereas AchievementReward keeps a single
			/// AchievementRewardData.
			/// </summary>
			public AchievementRewardHistoryRecord[] data;
		}

		private class AchievementReward : Common {
			public class AchievementRewardData {
				public int userSrl;
				public int difficulty;
				public int worldIndex;
				public int chapterIndex;
				public int resType;
				public int rewardItemIndex;
				public int rewardItemAmount;
				public int boxIndex;
				public int status;
			}
			public AchievementRewardData data;
		}

		private class TutorialGiveItem : Common {
			public class TutorialGiveItemData {
				public int order;
				public int saveIndex;
				public ServerItem[] items;
				public int gold;
			}
			public TutorialGiveItemData data;
		}

		private class TutorialRaid : Common {
			public class TutorialRaidData {
				public int order;
				public int saveIndex;
				/// <summary>
				/// Carries a ServerVictoryRaid alongside order and saveIndex, the two values
				/// TutorialSaveData and TutorialGiveItemData also hold.
				/// </summary>
				public ServerVictoryRaid onFriendRaid;
			}
			public TutorialRaidData data;
		}

		private class AffinityQuestReward : Common {
			public class AffinityQuestData {
				public int affinity;
				public int affinityExp;
				public ServerAffinityQuest[] questData;
			}
			public AffinityQuestData data;
		}

		private class RequestCoupon : Common {
			/// <summary>
			/// Declares no members, so an instance of this type carries no values of its own.
			/// </summary>
			public class RequestCouponData {
			}

			public RequestCouponData data;
		}

		private class CheckTeamBattle : Common {
			public class CheckTeamBattleData
			{
			}

			public CheckTeamBattleData data;
		}

		private class InfinityDungeon : Common {
			public class InfinityDungeonData {
				public int ranking;
				public int playerIndex;
				public int floor;
				public string clearTime;
				public float rate;
				public int fatigability;
				/// <summary>
				/// Holds per-player entries in the same FatigabilityPlayer form that
				/// FatigabilityBuyData uses, next to the single user-level fatigability value.
				/// </summary>
				public FatigabilityPlayer[] players;
			}
			public InfinityDungeonData data;
		}

		private class InfinityDungeonRanking : Common {
			public class InfinityDungeonRankInfo {
				/// <summary>
				/// Holds the ranking entries alongside the totalPage and currentPage counters.
				/// </summary>
				public InfinityDungeonRankPlayerInfo[] ranking;
				public int totalPage;
				public int currentPage;
			}
			public InfinityDungeonRankInfo data;
		}

		private class FatigabilityBuy : Common {
			public class FatigabilityBuyData {
				public long userCrystal;
				public int userFatigability;
				public FatigabilityPlayer[] players;
			}
			public FatigabilityBuyData data;
		}

		private class StartInfinityDungeon : Common {
			public class StartInfinityDungeonData {
				public int userStagePotion;
			}
			public StartInfinityDungeonData data;
		}

		private class FinishInfinityDungeon : Common {
			public class FinishInfinityDungeonData {
				public int userStagePotion;
				public int clearType;
				public int stageIndex;
				public int isFirstClear;
				/// <summary>
				/// mailLists reuses ServerMailItem, the mail element type declared in NetData.
				/// </summary>
				public ServerMailItem[] mailLists;
			}

			public FinishInfinityDungeonData data;
		}
	}
}
