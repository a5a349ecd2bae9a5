/*
 * Holds the typed shapes of the server's JSON replies and the static handlers that act on them, as
 * one part of the partial HttpManager. Every reply class derives from Common, so a handler can
 * deserialize the reply string into its own subclass with Json.NET and check `on` before it reads
 * `data`. When a handler needs the error details, it parses the same string a second time as
 * Failed and reads the error type. On success, the handlers copy server values into shared static
 * state such as UserGoodsInfo, Sharing and Players.Selfs, or into singleton managers. They then
 * refresh the UI that shows those values, and most of them finish by hiding or resetting
 * UIIndicator.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using GooglePlayGames;

namespace JALRODEX
{
    public partial class HttpManager : MonoBehaviour
    {
        /// <summary>
        /// The base envelope that every reply type below inherits. OnKakaoUnlink deserializes
        /// straight into this class when only success or failure matters.
        /// </summary>
        private class Common
        {
            /// <summary>
            /// The success flag. When it is false, the handlers here do not use the typed `data`.
            /// Those that need the reason parse the same JSON again as Failed.
            /// </summary>
            public bool on;
        }

        /// <summary>
        /// The error shape of a reply. It shares the `on` flag, but its `data` carries an error
        /// code and a message in place of the payload.
        /// </summary>
        private class Failed : Common
        {
            public FailedData data;

            public class FailedData
            {
                /// <summary>
                /// An error code that handlers compare against literals or enum casts. OnFreeGacha
                /// tests it for 97, and OnRequestCoupon tests it against four HttpRes.RESULT_COUPON
                /// values.
                /// </summary>
                public int type;
                public string msg;
            }
        }

        private class SocialConnect : Common
        {
            public SocialData data;

            public class SocialData
            {
                public bool isExist;
                /// <summary>
                /// The -1 initializer survives when the JSON has no accessType key, because
                /// Json.NET only overwrites members that are present. So -1 means the value was not
                /// sent.
                /// </summary>
                public int accessType = -1;//로그인 방식
            }
        }

        private class Login : Common
        {
            public LoginData data;

            /// <summary>
            /// The full snapshot the server returns at login. Any array whose key is missing stays
            /// null rather than becoming empty, so readers should test for null before taking
            /// Length.
            /// </summary>
            public class LoginData
            {
                public int time;
                public string ticket;
                public ServerUser user;
                public ServerStage[] stages;
                public ServerPlayer[] players;
                public ServerItem[] items;
                public ServerCostume[] costumes;
                public ServerConsumableItem[] consumableItems;
                public ServerMailItem[] mailList;
                public bool isRegist;
                public MissionData[] missionData;
                public QuestData[] questData;
                public ServerAffinityQuest[] affinityQuestData;
                public ServerFriend[] friendList;
                public ServerBanner[] banners;
                public ServerPopupEvent[] popupEvents;

                public int stagePotionRegenTime;
                public int battlePotionRegenTime;
                public int affinityPotionRegenTime;
                public int[] titles;
                public string[] subscriptionIds;
                public int[] tutorial;

                public DailyEvent[] dailyEvent;

                public AttendanceEventData dayEvent; // 출석 이벤트
            }
        }

        private class StageStart : Common
        {
            /// <summary>
            /// The payload of a stage start. It has the reward item indexes, the per-wave rewards
            /// and a key string, all taken as sent.
            /// </summary>
            public StageStartData data;

            public class StageStartData
            {
                public int[] rewardItemIndexes;
                public ServerWaveReward[] waveRewards;
                public string key;
            }
        }

        private class StageVictory : Common
        {
            public StageVictoryData data;

            /// <summary>
            /// The outcome of a won stage: the user summary, the stage record, the stage grade,
            /// updated players and items, and an optional friend raid block.
            /// </summary>
            public class StageVictoryData
            {
                public ServerVictoryUser user;
                public ServerStage stageInfo;
                public int currentStageGrade;
                public ServerVictoryPlayer[] players;
                public ServerVictoryItem[] items;
                public ServerVictoryRaid onFriendRaid;

                public int progressTime;
            }
        }

        private class ContinuingStage : Common
        {
            public ContinueStageData data;

            /// <summary>
            /// Continuing a stage and continuing a team battle return the same thing, the user's
            /// crystal balance after the spend, as a long.
            /// </summary>
            public class ContinueStageData
            {
                public long userCrystal;
            }
        }

        private class ContinuingTeamBattle : Common
        {
            public ContinueTeamBattleData data;

            public class ContinueTeamBattleData
            {
                public long userCrystal;
            }
        }

        private class RestartingStage : Common
        {
            public RestartStageData data;

            /// <summary>
            /// Restarting a stage returns the stage potion balance left afterwards.
            /// </summary>
            public class RestartStageData
            {
                public long userStagePotion;
            }
        }

        private class MntPlayers : Common
        {
            public MntPlayersData data;

            /// <summary>
            /// The three mounted player slots. Each slot stays -1 unless the reply sets it, so a
            /// slot the server leaves out can be told apart from index 0.
            /// </summary>
            public class MntPlayersData
            {
                public int mntPlayer1Index = -1;
                public int mntPlayer2Index = -1;
                public int mntPlayer3Index = -1;
            }
        }

        private class Gotcha : Common
        {
            public GotchaData data;

            /// <summary>
            /// Consumed by OnFreeGacha. The three balances replace UserGoodsInfo values, and
            /// `items` goes to the gacha screen.
            /// </summary>
            public class GotchaData
            {
                public ServerGotchaItem[] items;
                public int userHonorPoint;
                public long userCrystal;
                public long userGold;
            }
        }


        private class SweepResult : Common
        {
            public SweepResultData data;

            /// <summary>
            /// Consumed by OnSweep. `items` is added to the inventory, each `tickets` entry is a
            /// server serial of an item to remove, and `stageResults` is shown in SweepPopup.
            /// </summary>
            public class SweepResultData
            {
                public SweepItem[] items;
                public SweepStageResult[] stageResults;
                public long[] tickets;
            }
        }

        private class Purchase : Common
        {
            public PurchaseData data;

            /// <summary>
            /// The balances after a shop purchase. Gold and crystal are long, while the potion and
            /// honor counts are int.
            /// </summary>
            public class PurchaseData
            {
                public long userGold;
                public long userCrystal;
                public int userStagePotion;
                public int userBattlePotion;
                public int userHonorPoint;
                public bool isPackage;
            }
        }

        private class IAPResult : Common
        {
            public IAPData data;

            /// <summary>
            /// The product id and device type that the server reports for an in-app purchase.
            /// </summary>
            public class IAPData
            {
                public int deviceType;
                public string productId;
            }
        }

        private class SellItems : Common
        {
            public SellItemsData data;

            /// <summary>
            /// The gold and honor point balances after items are sold.
            /// </summary>
            public class SellItemsData
            {
                public long userGold;
                public int userHonorPoint;
            }
        }

        private class ItemList : Common
        {
            public ItemListData data;

            public class ItemListData
            {
                public ServerItem[] items;
                public ServerPlayer[] players;
            }
        }

        private class MntItem : Common
        {
            public MntItemData data;

            /// <summary>
            /// The server's confirmation of an equip: which item serial went onto which player, in
            /// which slot.
            /// </summary>
            public class MntItemData
            {
                public long itemSrl;
                public int playerIndex;
                public int slot;
            }
        }

        private class MntCostumeItem : Common
        {
            public MntCostumeItemData data;

            public class MntCostumeItemData
            {
                public long costumeSrl;
                public int slot;
                public int playerIndex;
            }
        }
        private class PurchaseCostume : Common
        {
            public PurchaseCostumeData data;

            /// <summary>
            /// Bundles the bought costume with the slot and player it went to, plus the gold and
            /// crystal balances after the purchase.
            /// </summary>
            public class PurchaseCostumeData
            {
                public ServerCostume costume;
                public int slot;
                public int playerIndex;
                public long costumeSrl;
                public int userCrystal;
                public long userGold;
            }

        }

        private class LevelupItem : Common
        {
            public LevelupItemData data;

            /// <summary>
            /// The upgraded item's new level, exp and option string, with the gold left after the
            /// upgrade.
            /// </summary>
            public class LevelupItemData
            {
                public Upgraded item;
                public long userGold;

                public class Upgraded
                {
                    public int level;
                    public int exp;
                    public string option;
                }
            }
        }

        private class EvolveItem : Common
        {
            public EvolveItemData data;

            public class EvolveItemData
            {
                /// <summary>
                /// Stays -1 when the reply carries no resulting item index, so the default can be
                /// told apart from a real index 0.
                /// </summary>
                public int resultItemIndex = -1;
                public long userGold;
                public string resultItemOption;
                public int evolutionStone;      //진화석 사용 개수
                public int evolutionPotion;      //진화의 정수 사용 개수
            }
        }

        private class FriendRaidGetOnOffs : Common
        {
            public FriendRaidGetOnOffsData data;

            /// <summary>
            /// The list of friend raids, each entry a ServerRaidInfo.
            /// </summary>
            public class FriendRaidGetOnOffsData
            {
                public ServerRaidInfo[] friendRaids;
            }
        }

        private class FriendRaidGet : Common
        {
            public FriendRaidGetData data;

            /// <summary>
            /// One friend raid's detail, its rank log and its reward, plus the user's bp value.
            /// </summary>
            public class FriendRaidGetData
            {
                public ServerOneRaidInfo friendRaid;
                public ServerFriendRaidRank[] friendRaidLogs;
                public ServerRaidReward friendRaidReward;

                public int userBp;
            }
        }

        private class FriendRaidEnd : Common
        {
            public FriendRaidEndData data;

            /// <summary>
            /// The damage dealt in this raid run and the raid's total damage.
            /// </summary>
            public class FriendRaidEndData
            {
                public int damage;
                public int totalDamage;
            }

        }
        private class FriendRaidReward : Common
        {
            public FriendRaidRewardData data;

            public class FriendRaidRewardData
            {
                /// <summary>
                /// Whether the reward was granted, with the list of rewards.
                /// </summary>
                public bool isRewarded;
                public CommonRewardInfo[] rewardList;
            }
        }

        private class CurrentRanking : Common
        {
            /// <summary>
            /// The reply's `data` is a bare JSON array of ranking users rather than an object.
            /// RankTable, TeamBattleRoom, TeamBattleRoomInfo, MissionList, MailList and MailDeletes
            /// follow the same pattern.
            /// </summary>
            public CurrentRankingUser[] data;
        }

        private class PreparePvP : Common
        {
            public PreparePvPData data;
        }

        private class ReadyPvP : Common
        {
            public ReadyPvPData data;

            /// <summary>
            /// The match payload for a PvP room. It holds the opponent-side user, players and
            /// items, whether the opponent is AI, a time limit and a key string.
            /// </summary>
            public class ReadyPvPData
            {
                public int roomId;
                public ServerUser user;
                public ServerPlayer[] players;
                public ServerPvPItem[] items;

                public bool isAI;
                public int timeLimit;
                public string key;
            }
        }

        private class FinishPvP : Common
        {
            public PvPResultData data;
        }

        private class SeasonInfo : Common
        {
            public SeasonInfoData data;
        }

        private class RankTable : Common
        {
            public RankTableData[] data;
        }

        private class AffinityTalkStart : Common
        {
            public AffinityStart data;
        }

        private class AffinityTalkEnd : Common
        {
            public AffinityEnd data;
        }

        private class AffinityTalkGift : Common
        {
            public AffinityGift data;
        }

        private class CheckPotion : Common
        {
            public Potions data;
        }

        private class IncAffinityPotion : Common
        {
            public IncAffinity data;
        }

        private class IncStagePotion : Common
        {
            public IncStage data;
        }

        private class IncBattlePotion : Common
        {
            public IncBattle data;
        }

        private class IncreaseAffinityExp : Common
        {
            public IncreaseAffinity data;
        }

        private class TeamBattleRoom : Common
        {
            public BattleRoom[] data;
        }

        private class TeamBattleRoomInfo : Common
        {
            public JoinPlayer[] data;
        }

        private class TeamBattleFindFriend : Common
        {
            public RoomInfo data;

            /// <summary>
            /// The room id and stage index of a team battle found through a friend.
            /// </summary>
            public class RoomInfo
            {
                public long roomId;
                public int stageIndex;
            }
        }

        private class MissionReward : Common
        {
            public MissionRewardData data;

            /// <summary>
            /// The mail record that comes with a mission reward. Its end date is kept as a string.
            /// </summary>
            public class MissionMailData
            {
                public string sender;
                public string receiver;
                public string title;
                public string message;
                public int resType;
                public int resValue;
                public int mailType;
                public int status;
                public string endDate;
            }

            /// <summary>
            /// A summary of the user after a mission reward is claimed. The stage potion time is a
            /// string here.
            /// </summary>
            public class MissionUserData
            {
                public int level;
                public int exp;
                public int maxExp;
                public long gold;
                public int stagePotion;
                public string stagePotionTime;
            }

            public class LevelUpReward
            {
                public int rewardGold;
                public int rewardPotion;
            }

            /// <summary>
            /// Groups the result string with the mail, the user summary and the level-up reward of
            /// a claimed mission.
            /// </summary>
            public class MissionRewardData
            {
                public string result;
                public MissionMailData mail;
                public MissionUserData user;
                public LevelUpReward reward;
            }
        }

        private class MissionList : Common
        {
            public MissionData[] data;
        }

        private class QuestReward : Common
        {
            public QuestRewardData data;

            /// <summary>
            /// Carries the refreshed quest list that OnGetAlarmReward passes to QuestManager.
            /// </summary>
            public class QuestRewardData
            {
                public string result;
                public QuestData[] questData;
            }
        }

        private class MailList : Common
        {
            public ServerMailItem[] data;
        }

        private class MailContent : Common
        {
            public MailContentData data;

            /// <summary>
            /// The reply for opening one mail. It carries the mail serial, any attached item and
            /// the balances after the mail's contents are applied.
            /// </summary>
            public class MailContentData
            {
                public long srl;

                public ServerItem item;

                public long userGold;
                public long userCrystal;
                public int userStagePotion;
                public int userHonorPoint;
                public int userAffinityPotion;

                public int userBattlePotion;
                public int gachaIndex;
            }
        }

        private class MailContents : Common
        {
            public MailContentsData data;

            /// <summary>
            /// The batch form of MailContent. `srl` and `item` are arrays for several mails opened
            /// at once, and the balances are the totals after all of them are applied.
            /// </summary>
            public class MailContentsData
            {
                public long[] srl;

                public ServerItem[] item;

                public long userGold;
                public long userCrystal;
                public int userStagePotion;
                public int userHonorPoint;
                public int gachaIndex;

                public int userAffinityPotion;
                public int userBattlePotion;
            }
        }

        private class MailDelete : Common
        {
            public MailDeleteData data;

            public class MailDeleteData
            {
                public long srl;
            }
        }

        private class MailDeletes : Common
        {
            /// <summary>
            /// The serials of the deleted mails, sent as a bare array.
            /// </summary>
            public long[] data;
        }

        private class TeamBattleFinish : Common
        {
            public ResultMails data;
        }

        private class PlayerSkillLevelUp : Common
        {
            public PlayerSkillLevelUpData data;

            /// <summary>
            /// The player's skill data after a skill level-up, with the gold left as an int.
            /// </summary>
            public class PlayerSkillLevelUpData
            {
                public PlayerSkillData player;
                public int gold;
            }
        }

        private class PlayerInit : Common
        {
            public PlayerInitData data;

            /// <summary>
            /// The balances keep -1 when the reply omits them, which separates "not sent" from a
            /// real zero balance.
            /// </summary>
            public class PlayerInitData
            {
                public PlayerSkillData player;
                public long userGold = -1;
                public long userCrystal = -1;
            }
        }

        private class BlacksmithItem : Common
        {
            public Blacksmith data;
        }

        private class ReinforcePlayer : Common
        {
            public ReinforcePlayerData data;

            /// <summary>
            /// Each field starts at -1 and keeps it for any key the server leaves out.
            /// </summary>
            public class ReinforcePlayerData
            {
                public int playerIndex = -1;
                public int reinforceValue = -1;
                public long userGold = -1;
                public long userCrystal = -1;
            }
        }

        private class SellReinforceItems : Common
        {
            public SellReinforceItemsData data;

            /// <summary>
            /// The player index and the remaining gold after reinforcement items are sold. Both
            /// default to -1 when absent.
            /// </summary>
            public class SellReinforceItemsData
            {
                public int playerIndex = -1;
                public long userGold = -1;
            }
        }

        private class FriendList : Common
        {
            public ServerFriendList data;
        }

        private class MyFriendList : Common
        {
            public ServerMyFriendList data;
        }

        /// <summary>
        /// Has no payload. Only the inherited `on` flag is read from this reply.
        /// </summary>
        private class FriendMsg : Common
        {
        }

        private class FindFriend : Common
        {
            public ServerFindFriend data;
        }

        private class ReinforceTeamMark : Common
        {
            public ReinforceTeamMarkData data;

            /// <summary>
            /// The team mark's type, index and level, with the balances after reinforcing it. All
            /// but `type` default to -1 when absent.
            /// </summary>
            public class ReinforceTeamMarkData
            {
                public int type;
                public int teamMarkIndex = -1;
                public int level = -1;
                public long userGold = -1;
                public long userCrystal = -1;
            }
        }

        private class MntTeamMark : Common
        {
            public MntTeamMarkData data;

            /// <summary>
            /// The mount replies for team mark, title and team each return one index, defaulting to
            /// -1 when it is absent.
            /// </summary>
            public class MntTeamMarkData
            {
                public int teamMarkIndex = -1;
            }
        }

        private class MntTitle : Common
        {
            public MntTitleData data;

            public class MntTitleData
            {
                public int titleIndex = -1;
            }
        }

        private class MntTeam : Common
        {
            public MntTeamData data;

            public class MntTeamData
            {
                public int mntTeamIndex = -1;
            }
        }

        private class TitleList : Common
        {
            public TitleListData data;

            public class TitleListData
            {
                /// <summary>
                /// The full list of title indexes the user owns.
                /// </summary>
                public int[] titles;
            }
        }

        private partial class ReleasePlayer : Common
        {
            /// <summary>
            /// The payload of releasing a player, which carries a profile icon index.
            /// </summary>
            public ReleasePlayerData data;

            public partial class ReleasePlayerData
            {
                public int profileIconIndex;
            }
        }

        /// <summary>
        /// Handles the free gacha reply. On success, it overwrites the gold, crystal and honor
        /// balances with the server's values, redraws the top bar and hands the received items to
        /// the gacha screen.
        /// </summary>
        private static void OnFreeGacha(string result)
        {

            Gotcha getSupplyList = JsonConvert.DeserializeObject<Gotcha>(result);

            if (getSupplyList.on == false)
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);

                // Only error type 97 opens a popup and marks the gacha as failed. Any other error
                // type only hides the indicator and returns, with no message.
                if (failed.data.type == 97)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                    CommonPopup.Instance.SetText(Tables.Instance.GetString(26155) /*= 크리스털이 부족합니다.*/);
                    LobbyManager.Instance.Gotcha.IsGotchaFail = true;
                }

                UIIndicator.Instance.Hide();

                return;
            }

            // Balances are replaced rather than adjusted, so the server's totals are
            // authoritative. SetCounters runs after all three assignments so the top bar reads the
            // new values.
            UserGoodsInfo.Crystal = getSupplyList.data.userCrystal;
            UserGoodsInfo.Gold = getSupplyList.data.userGold;
            UserGoodsInfo.HonorPoint = getSupplyList.data.userHonorPoint;
            LobbyManager.Instance.TopInfo.SetCounters();

            LobbyManager.Instance.Gotcha.SetReceivedItems(getSupplyList.data.items);
        }

        /// <summary>
        /// Handles the sweep reply. It grants each swept item, removes one local ticket item for
        /// each serial in `tickets`, and records one stage play per ticket in three managers. It
        /// then sets the special-stage record, requests a potion check and shows the results. The
        /// indicator is hidden on both branches.
        /// </summary>
        private static void OnSweep(string result)
        {
            SweepResult sweepResult = JsonConvert.DeserializeObject<SweepResult>(result);

            if (sweepResult.on == false)
            {
            }
            else
            {
                // Each swept entry is added with an amount of 1, using its server serial, item
                // index and option string.
                for (int i = 0; i < sweepResult.data.items.Length; ++i)
                {
                    Items.Instance.AddItem(sweepResult.data.items[i].srl, sweepResult.data.items[i].index, 1, 0, sweepResult.data.items[i].option);
                }

                // A ticket serial is resolved to a local item with FindByServerIndex before
                // removal. Because the play counters sit inside this loop, three tickets remove
                // three items and add 3 to the Quest, AffinityQuest and Mission stage counters.
                for (int i = 0; i < sweepResult.data.tickets.Length; ++i)
                {
                    Items.Instance.RemoveItem(Items.Instance.FindByServerIndex(sweepResult.data.tickets[i]));

                    QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.Stage, 1);
                    AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.Stage, 1);
                    MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.Stage, 1);
                }

                // The stage index comes from the current difficulty plus the world, chapter, act
                // and stage numbers that StageHelper reads from its pack. Both quest managers then
                // set, rather than increase, their SpecialStage record to that index.
                int difficulty = Sharing.CurrentDifficulty;
                int worldNumber = StageHelper.GetWorldNumberFromPack();
                int chapterNumber = StageHelper.GetChapterNumberFromPack();
                int actNumber = StageHelper.GetActNumberFromPack();
                int stageNumber = StageHelper.GetStageNumberFromPack();

                QuestManager.Instance.SetPlayRecordCount(PlayRecordType.SpecialStage, StageHelper.GetStageIndexFromSingle(difficulty, worldNumber, chapterNumber, actNumber, stageNumber));
                AffinityQuestManager.Instance.SetPlayRecordCount(PlayRecordType.SpecialStage, StageHelper.GetStageIndexFromSingle(difficulty, worldNumber, chapterNumber, actNumber, stageNumber));

              
                // This handler is static, so it reaches the instance method CallCheckPotion
                // through `_instance`.
                _instance.CallCheckPotion();

                SweepPopup.Instance.SetSweepResult(sweepResult.data.stageResults);
                
            }

            UIIndicator.Instance.Hide();
        }

        /// <summary>
        /// Handles the reply for claiming quest alarm rewards. A failure opens a popup whose
        /// callback is ResetGame. On success, it opens the mail popup, loads the server's quest
        /// list and refreshes the lobby alarm and quest list. If every quest is then clear, it also
        /// shows a notice and hides the quest button.
        /// </summary>
        private static void OnGetAlarmReward(string result)
        {
            Debug.Log("OnGetAlarmReward==============");
            Debug.Log(result);
            QuestReward questReward = JsonConvert.DeserializeObject<QuestReward>(result);

            if (questReward.on == false)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, ResetGame, null, null);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(99996), Tables.Instance.GetString(1008));

                UIIndicator.Instance.Hide();

                return;
            }

            // The rewards shown come from QuestAlarmPopup's own GetQuestRewards, not from the
            // reply. This call happens before QuestManager receives the new quest data.
            PopupControl.Instance.PopupCreation("TogoMailPopup");
            TogoMailPopup.Instance.Activate(QuestAlarmPopup.Instance.GetQuestRewards(), null);

            QuestManager.Instance.UpdatQuestDataFromServer(questReward.data.questData);
            QuestManager.Instance.CheckMainLobbyQuestAlarm();
            ListController.Instance.OnCheckDelegate(ListType.Quest);
          
            // IsAllClearQuest is checked only after UpdatQuestDataFromServer, so the check sees
            // the server's latest quest state.
            if (QuestManager.Instance.IsAllClearQuest())
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(7060002), Tables.Instance.GetString(1000));

                LobbyManager.Instance.LobbyMain.QuestBtn.gameObject.SetActive(false);
            }
            UIIndicator.Instance.Hide();
        }

        /// <summary>
        /// Forwards one claimed achievement box to the world map. The box is given by difficulty,
        /// world, chapter and box index, along with its reward type, item, amount and status. It
        /// acts only when both `on` is true and `data` is non-null, and it hides the indicator
        /// either way.
        /// </summary>
        private static void OnGetAchievementReward(string result)
        {
            var returnValue = JsonConvert.DeserializeObject<AchievementReward>(result);

            if (returnValue.on == true && returnValue.data != null)
            {
                LobbyManager.Instance.WorldMap.ReceiveReward(returnValue.data.difficulty, returnValue.data.worldIndex, returnValue.data.chapterIndex, returnValue.data.boxIndex, returnValue.data.resType, returnValue.data.rewardItemIndex, returnValue.data.rewardItemAmount, returnValue.data.status);
            }

            UIIndicator.Instance.Hide();

        }


        /// <summary>
        /// Stores the achievement reward history in Sharing, then sets
        /// WorldMap.UpdateAchievementProgress. The store comes first so that anything acting on the
        /// flag reads the new records.
        /// </summary>
        private static void OnGetAchievementRewardHistory(string result)
        {
            var returnValue = JsonConvert.DeserializeObject<AchievementRewardHistory>(result);

            if (returnValue.on == true && returnValue != null)
            {
                Sharing.AchievementRewardHistoryRecords = returnValue.data;
                LobbyManager.Instance.WorldMap.UpdateAchievementProgress = true;
            }

            UIIndicator.Instance.Hide();

        }
        /// <summary>
        /// Handles a tutorial step that grants items. It records the step's save index in
        /// Sharing.Tutorial at the slot given by `order`, clears the tutorial's server-wait flag
        /// and routes the items by step. It then overwrites gold and redraws the counters when the
        /// top bar exists.
        /// </summary>
        private static void OnTutorialGiveItem(string result)
        {
            var tutorialGive = JsonConvert.DeserializeObject<TutorialGiveItem>(result);
            if (tutorialGive.on == false)
            {                
                return;
            }

            Sharing.Tutorial[tutorialGive.data.order] = tutorialGive.data.saveIndex;
            TutorialInputController.Instance.isServerConnecting = false;

            // Only the UPGRADE, BATTLE and REINFORCE steps deliver items, each to its own
            // TutorialManager receiver. Any other order skips item delivery but still sets gold.
            if (tutorialGive.data.order == (int)TUTORIAL_ENUM.UPGRADE)
            {
                TutorialManager.Instance.ReceiveInventoryItem(tutorialGive.data.items);
            }
			else if (tutorialGive.data.order == (int)TUTORIAL_ENUM.BATTLE)
            {
                TutorialManager.Instance.ReceiveAffinityItem(tutorialGive.data.items);

            }
            else if (tutorialGive.data.order == (int)TUTORIAL_ENUM.REINFORCE)
            {

                TutorialManager.Instance.ReceiveBlacksmithItem(tutorialGive.data.items);
            }
            UserGoodsInfo.Gold = tutorialGive.data.gold;

            // TopInfo is checked for null before SetCounters is called, so no top bar refresh
            // happens when it is absent.
            if (LobbyManager.Instance.TopInfo != null)
            {
                LobbyManager.Instance.TopInfo.SetCounters();
            }
        }

        /// <summary>
        /// Records the raid tutorial step's save index the same way as OnTutorialGiveItem, clears
        /// the server-wait flag, then asks the lobby raid screen to request its list.
        /// </summary>
        private static void OnTutorialRaid(string result)
        {
            HttpManager.TutorialRaid tutorialRaid = JsonConvert.DeserializeObject<HttpManager.TutorialRaid>(result);
            if (tutorialRaid.on == false)
            {
                return;
            }

            Sharing.Tutorial[tutorialRaid.data.order] = tutorialRaid.data.saveIndex;
            TutorialInputController.Instance.isServerConnecting = false;
            LobbyManager.Instance.LobbyRaid.CallRaidList();
        }
        /// <summary>
        /// Passes the affinity value, affinity exp and updated affinity quest data straight to
        /// UIAffinityTalk, then hides the indicator. On failure it only returns.
        /// </summary>
        private static void OnAffinityQuestReward(string result)
        {
            var affinityQuestReward = JsonConvert.DeserializeObject<AffinityQuestReward>(result);
            if (affinityQuestReward.on == false)
            {
                return;
            }
            UIAffinityTalk.Instance.ReceiveAffinityQuest(affinityQuestReward.data.affinity, affinityQuestReward.data.affinityExp, affinityQuestReward.data.questData);
            UIIndicator.Instance.Hide();
        }

        private static void OnAttackPower(string result)
        {
        }

        #region 카카오 계정 귀속해제
        /// <summary>
        /// Parses the reply as a bare Common because only `on` matters here. Success resumes the
        /// game through KakaoManager, and failure does nothing.
        /// </summary>
        private static void OnKakaoUnlink(string result)
        {
            var opChange = JsonConvert.DeserializeObject<HttpManager.Common>(result);

            if (opChange.on)
            {
                KakaoManager.Instance.ResumeGame();
            }
        }
        #endregion

        #region 쿠폰 관련
        /// <summary>
        /// Handles a coupon redemption. Success closes the coupon popup and shows a notice. Failure
        /// maps the error type to one of four table strings and shows it in a popup. A type that
        /// matches none of the four leaves `msg` at its initial value. The indicator is hidden on
        /// both paths.
        /// </summary>
        private static void OnRequestCoupon(string result)
        {
            var coupon = JsonConvert.DeserializeObject<HttpManager.RequestCoupon>(result);

            if (coupon.on == true)
            {
                LobbyManager.Instance.CouponPopup.OnCloseButton();

                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(31010)/*= 쿠폰 보상을 "우편함"에서 확인해주세요.*/);

                UIIndicator.Instance.Hide();
            }
            else
            {
                var failed = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
                string msg = string.Empty;
                if (failed.data.type == (int)HttpRes.RESULT_COUPON.VALUE_NOT_VALID)//DB에서 쿠폰 번호가 없을 때
                {
                    msg = Tables.Instance.GetString(32213);
                }
                else if (failed.data.type == (int)HttpRes.RESULT_COUPON.COUPON_EXPIRATION)//모든 수령이 완료되었을때
                {
                    msg = Tables.Instance.GetString(32214);
                }
                else if (failed.data.type == (int)HttpRes.RESULT_COUPON.COUPON_DOUBLE_RECEIVE)//이미 수령했을때
                {
                    msg = Tables.Instance.GetString(32215);
                }
                else if (failed.data.type == (int)HttpRes.RESULT_COUPON.COUPON_NOT_RETRY)//수령가능 횟수를 초과했을때
                {
                    msg = Tables.Instance.GetString(33220);
                }
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText(msg);

                UIIndicator.Instance.Hide();
            }
        }
        #endregion 

        /// <summary>
        /// A failed team battle check hides the indicator first, then opens a popup whose callback
        /// is GotoLobby. Success only hides the indicator.
        /// </summary>
        private static void OnCheckTeamBattle(string result)
        {
            var checkTeamBattle = JsonConvert.DeserializeObject<HttpManager.CheckTeamBattle>(result);
            if (checkTeamBattle.on == false)
            {
                UIIndicator.Instance.Hide();
                var failed = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, GotoLobby, null, null);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(99996), Tables.Instance.GetString(1000));
                return;
            }

            UIIndicator.Instance.Hide();
        }

        /// <summary>
        /// Loads the infinity dungeon summary into InfinityDungeonManager. It then copies each
        /// returned player's consumed fatigability onto the matching Players.Selfs entry by
        /// Definition.Index, and players absent from the reply keep their current value. Afterwards
        /// it notifies the dungeon screen and sets the indicator to IndicatorState.Length.
        /// </summary>
        private static void OnInfinityDungeonInfo(string result)
         {
             var success = JsonConvert.DeserializeObject<HttpManager.InfinityDungeon>(result);
             if (success.on == true)
             {
                 InfinityDungeonManager.Instance.SetInfinityDungeonData(success.data.ranking, success.data.playerIndex, success.data.floor, success.data.clearTime, success.data.rate, success.data.fatigability);
                 // The match is a nested scan: each reply entry is compared against all local
                 // players. With 3 reply entries and 10 local players, that is 30 index
                 // comparisons.
                 for (int i = 0; i < success.data.players.Length; ++i)
                 {
                     for (int j = 0; j < Players.Selfs.Count; ++j)
                     {
                         if (Players.Selfs[j].Definition.Index == success.data.players[i].playerIndex)
                         {
                             Players.Selfs[j].ConsumeFatigability = success.data.players[i].consumeFatigability;
                         }
                     }
                 }
                 LobbyManager.Instance.InfinityDungeon.ReceivedData();
                 UIIndicator.Instance.Show(IndicatorState.Length);
             }
         }

        /// <summary>
        /// The all-rank and friend-rank replies share the InfinityDungeonRanking shape and go to
        /// the same receiver with the current page, total page and ranking. Neither handler reacts
        /// to a failure.
        /// </summary>
        private static void OnInfinityDungeonAllRank(string result)
        {
            var success = JsonConvert.DeserializeObject<InfinityDungeonRanking>(result);
            if (success.on == true)
            {
                LobbyManager.Instance.InfinityDungeon.GetInfinityDungeonRankInfo.ReceiveRankingData(success.data.currentPage, success.data.totalPage, success.data.ranking);
            }
        }

        private static void OnInfinityDungeonFriendRank(string result)
        {
            var success = JsonConvert.DeserializeObject<InfinityDungeonRanking>(result);
            if (success.on == true)
            {
                LobbyManager.Instance.InfinityDungeon.GetInfinityDungeonRankInfo.ReceiveRankingData(success.data.currentPage, success.data.totalPage, success.data.ranking);
            }
        }

        /// <summary>
        /// A fatigability purchase overwrites the crystal balance and redraws the counters, sets
        /// the user's fatigability and syncs each player's consumed fatigability with the same
        /// nested match as OnInfinityDungeonInfo. On failure it shows a fixed table message. Both
        /// paths set the indicator to IndicatorState.Length.
        /// </summary>
        private static void OnBuyFatigability(string result)
        { 
            var success = JsonConvert.DeserializeObject<HttpManager.FatigabilityBuy>(result);
            if (success.on == true)
            {
                UserGoodsInfo.Crystal = success.data.userCrystal;
                LobbyManager.Instance.TopInfo.SetCounters();
                InfinityDungeonManager.Instance.Fatigability = success.data.userFatigability;
                for (int i = 0; i < success.data.players.Length; ++i)
                {
                    for (int j = 0; j < Players.Selfs.Count; ++j)
                    {
                        if (Players.Selfs[j].Definition.Index == success.data.players[i].playerIndex)
                        {
                            Players.Selfs[j].ConsumeFatigability = success.data.players[i].consumeFatigability;
                        }
                    }
                }
                LobbyManager.Instance.InfinityDungeon.ReceivedBuyFatigability();
                UIIndicator.Instance.Show(IndicatorState.Length);
            } 
            else
            {
                var resultValue = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(92003));
                UIIndicator.Instance.Show(IndicatorState.Length);
            }
        }

        /// <summary>
        /// The stage potion balance is stored before the dungeon is started, so the start already
        /// sees the post-cost value.
        /// </summary>
        private static void OnStartInfinityDungeon(string result)
        {
            var success = JsonConvert.DeserializeObject<HttpManager.StartInfinityDungeon>(result);
            if (success.on == true)
            {
                UserGoodsInfo.StagePotion = success.data.userStagePotion;
                InfinityDungeonManager.Instance.StartInfinityDungeon();
            }
        }

        /// <summary>
        /// Stores the stage potion balance, then passes the clear type, first-clear value, stage
        /// index and mail lists to BattleManager. A failure shows a fixed text popup. The indicator
        /// is hidden on both paths.
        /// </summary>
        private static void OnFinishInfinityDungeon(string result)
        {
            var success = JsonConvert.DeserializeObject<HttpManager.FinishInfinityDungeon>(result);
            if (success.on == true)
            {
                UserGoodsInfo.StagePotion = success.data.userStagePotion;
                int clearType = success.data.clearType;
                int isFirstClear = success.data.isFirstClear;
                int stageIndex = success.data.stageIndex;
                BattleManager.Instance.FinishInfinityDungeon(clearType, isFirstClear, stageIndex, success.data.mailLists);
            }
            else
            {
                var resultValue = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText("Can't start infinity Dungeon");
            }
            UIIndicator.Instance.Hide();
        }

        #region 어드브릭스 로그
        /// <summary>
        /// A thin forwarder to AdbrixManager.Log. `value` is optional and defaults to an empty
        /// string when omitted.
        /// </summary>
        static void AdbrixLog(AdbrixCategory category, string value = "")
        {
            AdbrixManager.Log(category, value);
        }
        #endregion
    }

}
