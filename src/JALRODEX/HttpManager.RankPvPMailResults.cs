using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;

#if NEW_ANALYTICS
using Adbrix;
#endif

namespace JALRODEX
{
    public partial class HttpManager : MonoBehaviour
    {
        private static void OnFriendRaidEnd(string result)
        {
            HttpManager.FriendRaidEnd feedback = JsonConvert.DeserializeObject<HttpManager.FriendRaidEnd>(result);

            if (feedback.on)
            {
                UIIndicator.Instance.Hide();

                // 레이드 결과 표시 창
                if (UIRaidResult.Instance == null)
                {
                    AppHelper.AddChild(BattleManager.Instance.ParentObj, AppHelper.LoadResource(Bundles.Ingame, "RaidResult") as GameObject);
                }

                UIRaidResult.Instance.Show(feedback.data.damage, feedback.data.totalDamage);

                AdbrixLog(JALRODEX.AdbrixCategory.RaidWin, feedback.data.damage.ToString());
                MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.Raid, 1L);
                QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.Raid, 1L);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.Raid, 1L);

                // 레이드 결과값 초기화
                Sharing.RaidInformation = null;
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);

                UIIndicator.Instance.Hide();

                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, ResetApplication);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(31019), Tables.Instance.GetString(1008), string.Empty, string.Empty);
            }
        }

        private static void OnFriendRaidReward(string result)
        {
            HttpManager.FriendRaidReward feedback = JsonConvert.DeserializeObject<HttpManager.FriendRaidReward>(result);

            if (feedback.on)
            {
                // 레이드 결과를 받으면 호출
                LobbyManager.Instance.LobbyRaid.RewardComplete(!feedback.data.isRewarded, feedback.data.rewardList);

                UIIndicator.Instance.Hide();

                UserMailList.m_NewFlag = true;
                ListController.Instance.OnRefrashDelegate(ListType.Mail);
                ListController.Instance.OnCheckDelegate(ListType.Mail);
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);

                UIIndicator.Instance.Hide();
            }
        }

        private static void InitializeRankingUsers()
        {
            if (Sharing.rankingPlayerInfo == null)
            {
                Sharing.rankingPlayerInfo = new PlayerInfo[100];
            }

            if (Sharing.currentRankingUser != null)
            {
                for (int i = 0; i < Sharing.currentRankingUser.Length; ++i)
                {
                    CurrentRankingUser user = Sharing.currentRankingUser[i];

                    PlayerInfo info = Sharing.rankingPlayerInfo[i] = new PlayerInfo();

                    if (user.srl == 0)
                    {
                        continue;
                    }

                    info.InitializeForRank(user.mntPlayer1Index);
                    info.LoadLobbyRankResources();
                }
            }
        }

        private static void OnSeasonInfo(string result)
        {
            HttpManager.SeasonInfo feedback = JsonConvert.DeserializeObject<HttpManager.SeasonInfo>(result);

            if (feedback.on)
            {
                Sharing.SeasonInfoData = feedback.data;

                LobbyManager.Instance.PvP.ReceivedSeasonInfo();
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);

                AppHelper.Quit(feedback2.data.msg);
            }
        }

        private static void OnRankTable(string result)
        {
            HttpManager.RankTable feedback = JsonConvert.DeserializeObject<HttpManager.RankTable>(result);

            if (feedback.on)
            {
                Sharing.MakeRankTable(feedback.data);

                LobbyManager.Instance.PvP.ReceivedRankTable();
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);

                AppHelper.Quit(feedback2.data.msg);
            }
        }

        private static void OnCurrentRanking(string result)
        {
            HttpManager.CurrentRanking feedback = JsonConvert.DeserializeObject<HttpManager.CurrentRanking>(result);
            if (feedback.on)
            {
                Sharing.currentRankingUser = feedback.data;

                InitializeRankingUsers();

                LobbyManager.Instance.PvP.ShowCurrentRanking();

                UIIndicator.Instance.Hide();
            }
        }

        private static void OnFriendRanking(string result)
        {
            HttpManager.CurrentRanking feedback = JsonConvert.DeserializeObject<HttpManager.CurrentRanking>(result);
            if (feedback.on)
            {
                Sharing.currentRankingUser = feedback.data;

                InitializeRankingUsers();

                LobbyManager.Instance.PvP.ShowFriendRanking();
            }
        }

        private static void OnTopRanking(string result)
        {
            HttpManager.CurrentRanking feedback = JsonConvert.DeserializeObject<HttpManager.CurrentRanking>(result);
            if (feedback.on)
            {
                Sharing.currentRankingUser = feedback.data;

                InitializeRankingUsers();

                LobbyManager.Instance.PvP.ShowTopRanking();
            }
        }

        private static void OnPreparePvP(string result)
        {
            HttpManager.PreparePvP feedback = JsonConvert.DeserializeObject<HttpManager.PreparePvP>(result);
            if (feedback.on)
            {
                LobbyManager.Instance.PvP.StartPvPBattle();
            }
        }

        private static void OnReadyPvP(string result)
        {
            HttpManager.ReadyPvP feedback = JsonConvert.DeserializeObject<HttpManager.ReadyPvP>(result);
            if (feedback.on)
            {
                ServerUser serverUser = feedback.data.user;

                Sharing.IsPvPAIMode = feedback.data.isAI;

                ServerPlayer[] serverPlayers = feedback.data.players;

                int[] mntPlayerIndexes = new int[3] { serverUser.mntPlayer1Index, serverUser.mntPlayer2Index, serverUser.mntPlayer3Index };
                ServerPvPItem[] serverPvpItems = feedback.data.items;

                Items.Instance.SetServerPvPInfo(serverPvpItems);
                int nTeamMark = serverUser.mntTeamMark[0];
                Players.SetServerPvPInfo(serverPlayers, nTeamMark, serverUser.mntTitle[serverUser.mntTeamIndex], mntPlayerIndexes, serverPvpItems);

                Sharing.roomSessId = feedback.data.roomId;
                Sharing.timeLimitCount = feedback.data.timeLimit;

                Sharing.SetPvPEnemyUserInfo(feedback.data.user);

                Sharing.InGameHash = feedback.data.key;// 중계 서버에 접속하기 위한 비밀키(세션이 끝나거나 변경되면 갱신됨)

                LobbyManager.Instance.PvP.SetMatchingPlayersImage(serverUser, serverPlayers[0]);

                LobbyManager.Instance.PvP.StartPvPBattle();

                AdbrixLog(JALRODEX.AdbrixCategory.PvPStart, UserGoodsInfo.ServerIndex + ":" + feedback.data.user.srl);
            }
        }

        private static void OnFinishPvP(string result)
        {
            HttpManager.FinishPvP feedback = JsonConvert.DeserializeObject<HttpManager.FinishPvP>(result);
            if (feedback.on)
            {
                // 응답이 있으면 배틀 매니저한테 결과 보냄
                BattleManager.Instance.OnShowPvPResult(feedback.data);
                Items.Instance.RemoveItemOptionForPvP();
            }
            else  // 에러
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, ResetApplication);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(31019), Tables.Instance.GetString(1008), string.Empty, string.Empty);
            }
        }

        private static void OnAffinityTalkStart(string result)
        {
            HttpManager.AffinityTalkStart feedback = JsonConvert.DeserializeObject<HttpManager.AffinityTalkStart>(result);
            if (feedback.on)
            {
                if (UserGoodsInfo.AffinityPotion == UserGoodsInfo.AffinityPotionMaxCount)
                {
                    RealTimeManager.Instance.StartAffinityPotionTime(feedback.data.affinityTime);
                }

                UserGoodsInfo.AffinityPotion = UserGoodsInfo.AffinityPotion - 1;

                UIAffinity.Instance.ReceiveAffinityStart(feedback.data.srl, feedback.data.startIndex);
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
                if (feedback2.data.msg == "NO_AFFINITY_POTION")
                {
                    //화면 밝기 원상태 복구
                    UIAffinity.Instance.ReceiveAffinityStartError();
                }
            }
        }

        private static void OnAffinityTalkEnd(string result)
        {
            HttpManager.AffinityTalkEnd feedback = JsonConvert.DeserializeObject<HttpManager.AffinityTalkEnd>(result);
        }

        private static void OnCheckPotion(string result)
        {
            HttpManager.CheckPotion feedback = JsonConvert.DeserializeObject<HttpManager.CheckPotion>(result);
            if (feedback.on)
            {
                if (RealTimeManager.Instance == null)
                    return;

                RealTimeManager.Instance.SetAllPotionsTime(
                    feedback.data.affinityPotion, feedback.data.affinityTime,
                    feedback.data.battlePotion, feedback.data.battleTime,
                    feedback.data.stagePotion, feedback.data.stageTime);

                if (UserGoodsInfo.AffinityPotion >= UserGoodsInfo.AffinityPotionMaxCount)
                {
                    if (LobbyManager.Instance.LobbyMain != null && LobbyManager.Instance.LobbyMain.gameObject.activeSelf)
                    {
                        ListController.Instance.OnCheckDelegate(ListType.Affinity);
                        LobbyManager.Instance.LobbyMain.ConfirmAffinityFlag();
                    }
                }

                UIIndicator.Instance.Hide();
            }
        }

        private static void OnIncAffinityPotion(string result)
        {
            HttpManager.IncAffinityPotion feedback = JsonConvert.DeserializeObject<HttpManager.IncAffinityPotion>(result);
            if (feedback.on)
            {
                UserGoodsInfo.AffinityPotion = feedback.data.affinityPotion;

                if (LobbyManager.Instance == null || LobbyManager.Instance.TopInfo == null)
                    return;

                LobbyManager.Instance.TopInfo.SetCounters();

                if (feedback.data.affinityPotionTime > 0)
                {
                    RealTimeManager.Instance.StartAffinityPotionTime(feedback.data.affinityPotionTime);
                }
                else
                {
                    LobbyManager.Instance.TopInfo.SetZeroTimer(0);
                }

                if (UIAffinityTalk.Instance == null)
                    return;

                if (UIAffinityTalk.Instance.gameObject.activeSelf)
                    UIAffinityTalk.Instance.AffinityPotionSetting();
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
                string errorMSG = feedback2.data.msg;
                string[] messageData = errorMSG.Split('|');
                if (messageData[0] == "NOT_ENOUGH_REGEN_TIME")
                {
                    int regenTime = int.Parse(messageData[1]);
                    RealTimeManager.Instance.StartAffinityPotionTime(regenTime);
                }
            }
        }

        private static void OnIncStagePotion(string result)
        {
            HttpManager.IncStagePotion feedback = JsonConvert.DeserializeObject<HttpManager.IncStagePotion>(result);
            if (feedback.on)
            {
                UserGoodsInfo.StagePotion = feedback.data.stagePotion;

                if (LobbyManager.Instance == null || LobbyManager.Instance.TopInfo == null)
                    return;

                LobbyManager.Instance.TopInfo.SetCounters();

                if (feedback.data.stagePotionTime > 0)
                {
                    RealTimeManager.Instance.StartStagePotionTime(feedback.data.stagePotionTime);
                }
                else
                {
                    LobbyManager.Instance.TopInfo.SetZeroTimer(1);
                }
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
                string errorMSG = feedback2.data.msg;
                string[] messageData = errorMSG.Split('|');
                if (messageData[0] == "NOT_ENOUGH_REGEN_TIME")
                {
                    int regenTime = int.Parse(messageData[1]);
                    RealTimeManager.Instance.StartStagePotionTime(regenTime);
                }
            }
        }

        private static void OnIncBattlePotion(string result)
        {
            HttpManager.IncBattlePotion feedback = JsonConvert.DeserializeObject<HttpManager.IncBattlePotion>(result);
            if (feedback.on)
            {
                UserGoodsInfo.BattlePotion = feedback.data.battlePotion;

                if (LobbyManager.Instance == null || LobbyManager.Instance.TopInfo == null)
                    return;

                LobbyManager.Instance.TopInfo.SetCounters();

                if (feedback.data.battlePotionTime > 0)
                {
                    RealTimeManager.Instance.StartBattlePotionTime(feedback.data.battlePotionTime);
                }
                else
                {
                    LobbyManager.Instance.TopInfo.SetZeroTimer(4);
                }
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
                string errorMSG = feedback2.data.msg;
                string[] messageData = errorMSG.Split('|');
                if (messageData[0] == "NOT_ENOUGH_REGEN_TIME")
                {
                    int regenTime = int.Parse(messageData[1]);
                    RealTimeManager.Instance.StartBattlePotionTime(regenTime);
                }
            }
        }

        private static void OnIncreaseAffinityExp(string result)
        {
            HttpManager.IncreaseAffinityExp feedback = JsonConvert.DeserializeObject<HttpManager.IncreaseAffinityExp>(result);
            if (feedback.on)
            {
                UIAffinityTalk.Instance.ReceiveAffinityEnd(feedback.data.affinity, feedback.data.affinityExp, feedback.data.affinityTime, feedback.data.affinityPotion);
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
            }
        }

        private static void OnGetRoomList(string result)
        {
            HttpManager.TeamBattleRoom feedback = JsonConvert.DeserializeObject<HttpManager.TeamBattleRoom>(result);
            if (feedback.on)
            {
                if (feedback.data != null)
                {
                    UIRoomSelect.Instance.CreateRoomList(feedback.data);
                }

                UIIndicator.Instance.Hide();
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
            }
        }

        private static void OnGetRoomInfo(string result)
        {
            HttpManager.TeamBattleRoomInfo feedback = JsonConvert.DeserializeObject<HttpManager.TeamBattleRoomInfo>(result);
            if (feedback.on)
            {
                UIRoomSelect.Instance.GetRoomInfo(feedback.data);
                UIIndicator.Instance.Hide();
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
            }
        }

        private static void OnFindFriendRoom(string result)
        {
            HttpManager.TeamBattleFindFriend feedback = JsonConvert.DeserializeObject<HttpManager.TeamBattleFindFriend>(result);
            if (feedback.on)
            {
                UIRoomSelect.Instance.OnSearchFriendEnd(feedback.data.roomId, feedback.data.stageIndex);

                UIIndicator.Instance.Hide();
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
            }
        }

        private static void OnFindRoomById(string result)
        {
            HttpManager.TeamBattleFindFriend feedback = JsonConvert.DeserializeObject<HttpManager.TeamBattleFindFriend>(result);
            if (feedback.on)
            {
                UIRoomSelect.Instance.OnSearchRoomById(feedback.data.roomId, feedback.data.stageIndex);

                UIIndicator.Instance.Hide();
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
            }
        }


        private static void OnGetReward(string result)
        {
            HttpManager.MissionReward feedback = JsonConvert.DeserializeObject<HttpManager.MissionReward>(result);
            if (feedback.on)
            {
                bool isUpgrade = false;

                if (UserGoodsInfo.TeamLevel < feedback.data.user.level)
                {
                    isUpgrade = true;
                }

                UserGoodsInfo.TeamExp = feedback.data.user.exp;

                UserGoodsInfo.TeamLevel = feedback.data.user.level;
                UserGoodsInfo.TeamExp = feedback.data.user.exp;
                UserGoodsInfo.MaxExp = feedback.data.user.maxExp;

                if (isUpgrade)
                {
                    LobbyManager.Instance.Mission.ReceivedReward(isUpgrade, feedback.data.reward.rewardGold, feedback.data.reward.rewardPotion);


                    LobbyManager.Instance.IsFrameAnimating = true;
                    PopupControl.Instance.PopupCreation("UserLevelUpPopup");

                    MissionManager.Instance.SetPlayRecordCountAllPeriod(PlayRecordType.AccumUserLevel, feedback.data.user.level);
                    QuestManager.Instance.SetPlayRecordCount(PlayRecordType.AccumUserLevel, feedback.data.user.level);
                    AffinityQuestManager.Instance.SetPlayRecordCount(PlayRecordType.AccumUserLevel, feedback.data.user.level);

                    UIUserLevelUp.Instance.Activate(feedback.data.user.level, feedback.data.reward.rewardGold, feedback.data.reward.rewardPotion);

                    AdbrixLog(JALRODEX.AdbrixCategory.UserLevel, feedback.data.user.level.ToString());
                }
                else
                {
                    LobbyManager.Instance.Mission.ReceivedReward(isUpgrade, 0, 0);
                }

                Instance.CallRefreshMissionList();
            }
            else
            {
                UIIndicator.Instance.Hide();
            }
        }

        private static void OnRefreshMissionList(string result)
        {
            HttpManager.MissionList feedback = JsonConvert.DeserializeObject<HttpManager.MissionList>(result);
            if (feedback.on)
            {
                Sharing.MissionData = new List<MissionData>(feedback.data);
                JALRODEX.MissionManager.Instance.RefreshMissinData();
            }

            UIIndicator.Instance.Hide();
        }

        private static void OnGetQuestReward(string result)
        {
            HttpManager.QuestReward feedback = JsonConvert.DeserializeObject<HttpManager.QuestReward>(result);
            if (feedback.on)
            {
                LobbyManager.Instance.Quest.ReceivedReward(feedback.data.questData);
            }
        }

        private static void OnMailList(string result)
        {
            HttpManager.MailList feedback = JsonConvert.DeserializeObject<HttpManager.MailList>(result);

            if (feedback.on)
            {
                if (Sharing.mailItems == null)
                    Sharing.mailItems = new List<ServerMailItem>();
                else
                    Sharing.mailItems.Clear();

                for (int i = 0; i < feedback.data.Length; i++)
                    Sharing.mailItems.Add(feedback.data[i]);

                UserMailList.Instance.SetServerInfo();

                if (UIMail.Instance != null)
                {
                    if (UIMail.Instance.ReleaseTabs == UIMail.EnumTabs.Max)
                        UIMail.Instance.OnClickTab(0);
                    else
                        UIMail.Instance.OnClickTab((int)UIMail.Instance.ReleaseTabs);
                }

                UIIndicator.Instance.Hide();
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
            }
        }

        private static void OnMailContent(string result)
        {
            HttpManager.MailContent feedback = JsonConvert.DeserializeObject<HttpManager.MailContent>(result);

            if (feedback.on)
            {
                int gachaIndex = 0;
                long mailIndex = 0;
                for (int i = 0; i < Sharing.mailItems.Count; i++)
                {
                    if (feedback.data.srl == Sharing.mailItems[i].srl)
                    {
                        if (Sharing.mailItems[i].resType == 7 && feedback.data.gachaIndex <= 0)
                            return;

                        long budGold = feedback.data.userGold - UserGoodsInfo.Gold;
                        MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.BuyingGold, budGold);

                        UserGoodsInfo.Crystal = feedback.data.userCrystal;
                        UserGoodsInfo.StagePotion = feedback.data.userStagePotion;
                        UserGoodsInfo.Gold = feedback.data.userGold;
                        UserGoodsInfo.HonorPoint = feedback.data.userHonorPoint;
                        UserGoodsInfo.AffinityPotion = feedback.data.userAffinityPotion;
                        UserGoodsInfo.BattlePotion = feedback.data.userBattlePotion;

                        LobbyManager.Instance.TopInfo.SetCounters();

                        if (feedback.data.item != null)
                        {
                            ItemFoundation item = null;
                            item = Items.Instance.AddItem(feedback.data.item.srl, feedback.data.item.index, 1, 0, feedback.data.item.option);
                        }
                        gachaIndex = feedback.data.gachaIndex;
                        Sharing.mailItems[i].status = 2;

                        UserMailList.Instance.SetServerInfo();

                        UserMailList.Instance.IsSuccessGet = true;

                        LobbyManager.Instance.OnRefreshInventory();

                        mailIndex = Sharing.mailItems[i].srl;
                        break;
                    }
                }
                if (feedback.data.gachaIndex != 0)
                {
                    Sharing.CurrentPurchasingItem = Tables.Instance.GetShopTable().Get(gachaIndex) as TRShop;
                    LobbyManager.Instance.GotchaMove(false, mailIndex);
                    if (null != UIMail.Instance)
                    {
                        UIMail.Instance.Activate(false);
                    }
                }

            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);

                if (feedback2.data.type == 38)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                    CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(29994), Tables.Instance.GetString(1000), string.Empty, string.Empty);
                }
                else if (feedback2.data.type == 110)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                    CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(29995), Tables.Instance.GetString(1000), string.Empty, string.Empty);
                }

                UserMailList.GetMailList();
            }
        }

        private static void OnMailDelete(string result)
        {
            HttpManager.MailDelete feedback = JsonConvert.DeserializeObject<HttpManager.MailDelete>(result);

            if (feedback.on)
            {
                for (int i = 0; i < Sharing.mailItems.Count; i++)
                {
                    if (feedback.data.srl == Sharing.mailItems[i].srl)
                    {
                        Sharing.mailItems[i].status = 2;
                        UserMailList.Instance.IsSuccessGet = true;

                        UserMailList.Instance.SetServerInfo();
                    }
                }
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);

                UserMailList.Instance.IsFailedGet = true;
            }
        }

        private static void OnMailGets(string result)
        {
            HttpManager.MailContents feedback = JsonConvert.DeserializeObject<HttpManager.MailContents>(result);

            if (feedback.on)
            {
                int gachaIndex = 0;
                int gachaCount = feedback.data.srl.Length;
                for (int i = 0; i < Sharing.mailItems.Count; i++)
                {
                    for (int j = 0; j < gachaCount; j++)
                    {
                        if (feedback.data.srl[j] == Sharing.mailItems[i].srl)
                        {
                            long budGold = feedback.data.userGold - UserGoodsInfo.Gold;
                            MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.BuyingGold, budGold);

                            UserGoodsInfo.Crystal = feedback.data.userCrystal;
                            UserGoodsInfo.StagePotion = feedback.data.userStagePotion;
                            UserGoodsInfo.Gold = feedback.data.userGold;
                            UserGoodsInfo.HonorPoint = feedback.data.userHonorPoint;
                            UserGoodsInfo.AffinityPotion = feedback.data.userAffinityPotion;
                            UserGoodsInfo.BattlePotion = feedback.data.userBattlePotion;

                            // 재화 정보 업데이트
                            LobbyManager.Instance.TopInfo.SetCounters();

                            gachaIndex = feedback.data.gachaIndex;
                            Sharing.mailItems[i].status = 2;
                        }
                    }
                }

                if (feedback.data.item != null)
                {
                    int itemCount = feedback.data.item.Length;
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (feedback.data.item[i] != null)
                        {
                            Items.Instance.AddItem(feedback.data.item[i].srl, feedback.data.item[i].index, 1, 0, feedback.data.item[i].option);
                        }
                    }
                }

                if (feedback.data.gachaIndex != 0)
                {
                    Sharing.CurrentPurchasingItem = Tables.Instance.GetShopTable().Get(gachaIndex) as TRShop;
                    LobbyManager.Instance.GotchaMove(false, 0L);
                    UIMail.Instance.Activate(false);
                }

                UserMailList.Instance.SetServerInfo();

                UserMailList.Instance.IsSuccessGet = true;

                LobbyManager.Instance.OnRefreshInventory();

                UIMail.Instance.CreateMail((int)UIMail.Instance.ReleaseTabs);
                UIIndicator.Instance.Hide();
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);

                if (feedback2.data.type == 38)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                    CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(29994), Tables.Instance.GetString(1000), string.Empty, string.Empty);
                }
                else if (feedback2.data.type == 110)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                    CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(29995), Tables.Instance.GetString(1000), string.Empty, string.Empty);
                }

                UserMailList.GetMailList();
            }
        }

        private static void OnMailDeletes(string result)
        {
            HttpManager.Common common = JsonConvert.DeserializeObject<HttpManager.Common>(result);
            if (common.on)
            {
                HttpManager.MailDeletes feedback = JsonConvert.DeserializeObject<HttpManager.MailDeletes>(result);
                int deleteCount = feedback.data.Length;
                for (int i = 0; i < Sharing.mailItems.Count; i++)
                {
                    for (int j = 0; j < deleteCount; j++)
                    {
                        if (feedback.data[j] == Sharing.mailItems[i].srl)
                        {
                            Sharing.mailItems[i].status = 2;
                        }
                    }

                }
                UserMailList.Instance.IsSuccessGet = true;
                UserMailList.Instance.SetServerInfo();
                UIMail.Instance.CreateMail((int)UIMail.Instance.ReleaseTabs);
                UIIndicator.Instance.Hide();
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
                UserMailList.Instance.IsFailedGet = true;
                UIIndicator.Instance.Hide();
            }
        }

        private static void OnFinishTeamBattle(string result)
        {
            HttpManager.TeamBattleFinish feedback = JsonConvert.DeserializeObject<HttpManager.TeamBattleFinish>(result);
            if (feedback.on)
            {
                // 스태미너 갱신( 스톡이 1개 이상이면 스테미너가 있어도 무조건 표시해줘야 함까 상단 바 갱신 필수)
                UserGoodsInfo.StagePotion = feedback.data.userStagePotion;
                StageHelper.UpdateCurrentStageIndex();

                // BattleManager에 결과 넘겨줘서 팝업 띄우기
                BattleManager.Instance.TeamBattleFinished(feedback.data);

                // 인디케이터 숨김
                UIIndicator.Instance.Hide();

                if (StageHelper.IsTeamBattleSurviveMode())
                {
                    if (feedback.data.result == 1)//성공
                    {
                        AdbrixLog(JALRODEX.AdbrixCategory.TeamBattleSurvivalWin, UserGoodsInfo.ServerIndex + ":" + Sharing.MyPlayerSelf.Definition.Index.ToString());
                    }
                }
                else
                {
                    if (feedback.data.result == 1)//성공
                    {
                        AdbrixLog(JALRODEX.AdbrixCategory.TeamBattleBossBattleWin, UserGoodsInfo.ServerIndex + ":" + Sharing.MyPlayerSelf.Definition.Index.ToString());
                    }
                }
            }
            else
            {
                // 인디케이터 숨김
                UIIndicator.Instance.Hide();

                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);

                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, GotoLobby);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(99996), Tables.Instance.GetString(1000), string.Empty, string.Empty);
            }

        }

        private static void OnAffinityGift(string result)
        {
            HttpManager.AffinityTalkGift feedback = JsonConvert.DeserializeObject<HttpManager.AffinityTalkGift>(result);
            if (feedback.on)
            {
                UIAffinityTalk.Instance.OnCompleteGift(feedback.data.affinity, feedback.data.affinityExp, feedback.data.advantageNumber);

                MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.AffinityPresent, 1L);
                QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.AffinityPresent, 1L);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.AffinityPresent, 1L);
            }
            else
            {
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
            }
        }

        private static void OnPlayerSkillUp(string result)
        {
            HttpManager.PlayerSkillLevelUp feedback = JsonConvert.DeserializeObject<HttpManager.PlayerSkillLevelUp>(result);
            if (feedback.on)
            {
                Players.FindSelf(feedback.data.player.index).SkillOptionLevel = feedback.data.player.skillOptionLevel;

                int skillTotalLevel = 0;
                List<PlayerInfo> playerInfos = Players.Selfs;
                for (int i = 0; i < playerInfos.Count; i++)
                {
                    PlayerInfo player = playerInfos[i];
                    for (int j = 0; j < player.SkillOptionLevel.Length; j++)
                    {
                        skillTotalLevel += player.SkillOptionLevel[j];
                    }
                }

                UserGoodsInfo.Gold = feedback.data.gold;

                LobbyManager.Instance.TopInfo.SetCounters();

                QuestManager.Instance.SetPlayRecordCount(PlayRecordType.SkillUpgrade, skillTotalLevel);
                AffinityQuestManager.Instance.SetPlayRecordCount(PlayRecordType.SkillUpgrade, skillTotalLevel);

                UIHero.Instance.GetUIHeroSkill.Activate(UIHero.Instance.GetUIHeroSkill.GetCurrentPlayerInfo);
                UIIndicator.Instance.Hide();
            }
            else
            {
                UIIndicator.Instance.Hide();
                HttpManager.Failed feedback2 = JsonConvert.DeserializeObject<HttpManager.Failed>(result);
            }
        }
    }
}
