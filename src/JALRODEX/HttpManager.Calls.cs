using UnityEngine;
using System.Text;



namespace JALRODEX
{
	public partial class HttpManager : MonoBehaviour
	{
		public void CallOnline()
		{
			if (_ticket.Length > 0)
			{
				string url = URL + APINames[(int)HttpManager.REST_API.Online];
				url += "t/" + _ticket;
				StartCoroutine(CallAPI(REST_API.Online, url));
			}
		}

		public void CallOffline()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.Offline];

			if (_ticket.Length > 0)
			{
				url += "t/" + _ticket;
				StartCoroutine(CallAPI(REST_API.Offline, url));
			}
		}

		public void CallPush(string providerName, string registId)
		{
			if (_ticket == null || _ticket.Length == 0)
				return;

			string url = URL + APINames[(int)HttpManager.REST_API.Push];
			url += "t/" + _ticket + "/" + providerName + "/" + WWW.EscapeURL(registId, Encoding.UTF8);
			StartCoroutine(CallAPI(REST_API.Push, url));


		}

		public void CallDailyDungeonStart(int stageIndex)
		{
			string gameInfo = "t/" + _ticket + "/" + stageIndex;
			string url = URL + APINames[(int)HttpManager.REST_API.DailyDungeonStart] + gameInfo;

			StartCoroutine(CallAPI(REST_API.DailyDungeonStart, url));
			AdbrixLog(AdbrixCategory.DailyDungeonStart, stageIndex.ToString());
		}
		public void CallDailyDungeonVictory(string playerIndexList, int stageIndex, string inGameHash)
		{
			string playerInfoHash = URL + APINames[(int)HttpManager.REST_API.DailyDungeonVictory] + "t/" + _ticket + "/" + playerIndexList + "/k/" + inGameHash;

			StartCoroutine(CallAPI(REST_API.DailyDungeonVictory, playerInfoHash));
			AdbrixLog(AdbrixCategory.DailyDungeonWin, stageIndex.ToString());
		}

		public void CallStageStart()
		{
			int worldIndex = StageHelper.GetWorldNumberFromPack();
			int chapterIndex = StageHelper.GetChapterNumberFromPack();
			int actIndex = StageHelper.GetActNumberFromPack();
			int stageIndex = StageHelper.GetStageNumberFromPack();
			string actString = string.Format("{0:D2}", actIndex);
			string stageString = string.Format("{0:D2}", stageIndex);

			string gameInfo = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}", Sharing.CurrentDifficulty, '/', worldIndex, '/', chapterIndex, '/', actString, '/', stageString, "/t/", _ticket);

			string url = URL + APINames[(int)HttpManager.REST_API.StageStart] + gameInfo;

			StartCoroutine(CallAPI(REST_API.StageStart, url));
			AdbrixLog(AdbrixCategory.StageStart, string.Format("{0}{1}{2}{3}{4}", Sharing.CurrentDifficulty, worldIndex, chapterIndex, actString, stageString));
		}

		public void CallStageVictory(string playerIndexList, string inGameHash, int playTime, int playersCount)
		{

			string playerInfoHash = URL + APINames[(int)HttpManager.REST_API.StageVictory] + playerIndexList + "/t/" + _ticket + "/" + inGameHash + "/" + playTime + "/" + playersCount;

			StartCoroutine(CallAPI(REST_API.StageVictory, playerInfoHash));
		}

		public void CallContinueStage()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.ContinueStage] + "t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.ContinueStage, url));
		}



		public void CallContinueTeamBattle( bool isTeamBattleSurviveMode, long userServerIndex, int playerIndex )
		{
			string url = URL + APINames[(int)HttpManager.REST_API.ContinueTeamBattle] + "t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.ContinueTeamBattle, url));

			if( isTeamBattleSurviveMode )
			{
				AdbrixLog(AdbrixCategory.TeamBattleSurvivalContinue, userServerIndex + ":" + playerIndex.ToString());
			}
			else
			{
				AdbrixLog(AdbrixCategory.TeamBattleBossBattleContinue, userServerIndex + ":" + playerIndex.ToString());
			}			
		}


		public void CallCheckTeamBattle( int chapterIndex, long roomId )
		{
			UIIndicator.Instance.Show( IndicatorState.Receiving );

			string url = URL + APINames[(int)HttpManager.REST_API.CheckTeamBattle] + "t/" + _ticket + "/" + chapterIndex + "/" + roomId;

			StartCoroutine(CallAPI(REST_API.CheckTeamBattle, url));
		}

		public void CallRestartStage()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.RestartStage] + "t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.RestartStage, url));
		}

		public void CallMntPlayers(int currTeamIndex, int[] partyArray)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(string.Empty);
			for (int i = 0; i < partyArray.Length; i++)
			{
				if (sb.Length > 0)
				{
					sb.Append("/");
				}

				sb.Append(partyArray[i].ToString());
			}

			string url = URL + APINames[(int)HttpManager.REST_API.MntPlayers] + _ticket + "/" + currTeamIndex + "/" + sb.ToString();

			StartCoroutine(CallAPI(REST_API.MntPlayers, url));

			sb = null;
		}

		public void CallFocusScenario(int lobby, int battle)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FocusScenario] + lobby + "/" + battle + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.FocusScenario, url));
		}

		public void CallGotcha(int gotchaIndex, int count, long mailSrl = 0)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.Gotcha] + gotchaIndex + "/t/" + _ticket + "/" + mailSrl;

			StartCoroutine(CallAPI(REST_API.Gotcha, url));
		}

		public void CallPurchase(int index)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.Purchase] + index + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.Purchase, url));
		}

		public void CallValidateIAP(string reciept)
		{
			UIIndicator.Instance.Show( IndicatorState.Receiving );
			string url = URL + APINames[(int)HttpManager.REST_API.ValidateIAP] + _ticket + "/" + reciept;
			StartCoroutine(CallAPI(REST_API.ValidateIAP, url));
		}

		public void CallValidateIAB(string packageName, string productId, string purchaseToken, string order_id)
		{
			string orderId = order_id;
			if (orderId == null || orderId == string.Empty) orderId = "None";
			string url = URL + APINames[(int)HttpManager.REST_API.ValidateIAB] + _ticket + "/" + packageName + "/" + productId + "/" + purchaseToken + "/" + orderId;
			StartCoroutine(CallAPI(REST_API.ValidateIAB, url));
		}

		public void CallValidateIAPOneStore(string txId, string appId, string receipt)
		{
		    UIIndicator.Instance.Show( IndicatorState.Receiving );
            string url = URL + APINames[(int)HttpManager.REST_API.ValidateIAPOneStore] + _ticket + "/" + txId + "/" + appId + "/" + receipt;
		    StartCoroutine(CallAPI(REST_API.ValidateIAPOneStore, url));
		}

		public void CallGetItemList()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.GetItemList] + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.GetItemList, url));
		}

		public void CallMntItem(int playerIndex, int slot, long itemSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MntItem] + playerIndex + "/" + slot + "/" + itemSrl + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.MntItem, url));
		}

		public void CallMntCostume(int playerIndex, int slot, long costumeSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MntCostume] + playerIndex + "/" + slot + "/" + costumeSrl + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.MntCostume, url));
		}

		public void CallPurchaseCostume(int playerIndex, int slot, long costumeSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.PurchaseCostume] + playerIndex + "/" + slot + "/" + costumeSrl + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.PurchaseCostume, url));
		}

		public void CallSellItems(long[] srls)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(string.Empty);
			for (int i = 0; i < srls.Length; i++)
			{
				if (sb.Length > 0)
				{
					sb.Append("/");
				}

				sb.Append(srls[i].ToString());
			}

			string url = URL + APINames[(int)HttpManager.REST_API.SellItems] + sb.ToString() + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.SellItems, url));

			sb = null;
		}

		public void CallLevelupItem(long srl, long[] srls)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(string.Empty);
			for (int i = 0; i < srls.Length; i++)
			{
				if (sb.Length > 0)
				{
					sb.Append("/");
				}

				sb.Append(srls[i].ToString());
			}

			string url = URL + APINames[(int)HttpManager.REST_API.LevelupItem] + srl + "/" + sb.ToString() + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.LevelupItem, url));

			sb = null;
		}

		public void CallEvolveItem(int type, long srl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.EvolveItem] + type + "/" + srl + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.EvolveItem, url));
		}

		public void CallFriendRaidGetOnOffs(bool isOn)
		{
			REST_API restApiProtocol;

			if( isOn == true )
			{
				restApiProtocol = HttpManager.REST_API.FriendRaidGetOns;
			}
			else
			{
				restApiProtocol = HttpManager.REST_API.FriendRaidGetOffs;
			}

			string url = URL + APINames[(int)restApiProtocol] + "t/" + _ticket;

			StartCoroutine(CallAPI(restApiProtocol, url));
		}


		public void CallFriendRaidGet(long srl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendRaidGet] + srl + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.FriendRaidGet, url));
		}

		public void CallFriendRaidStart(long srl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendRaidStart] + srl + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.FriendRaidStart, url));
			AdbrixLog(AdbrixCategory.RaidTry, srl.ToString());
		}

		public void CallFriendRaidEnd(long srl, int damage)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendRaidEnd] + srl + "/" + damage + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.FriendRaidEnd, url));
		}

		public void CallFriendRaidReward(long srl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendRaidReward] + srl + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.FriendRaidReward, url));
		}

		public void CallSeasonInfo()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.SeasonInfo] + "t/" + _ticket;
			StartCoroutine(CallAPI(REST_API.SeasonInfo, url));
		}

		public void CallRankTable()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.RankTable];
			StartCoroutine(CallAPI(REST_API.RankTable, url));
		}

		public void CallCurrentRank()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.CurrentRanking] + "t/" + _ticket;
			StartCoroutine(CallAPI(REST_API.CurrentRanking, url));
		}

		public void CallFriendRank()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendRanking] + "t/" + _ticket;
			StartCoroutine(CallAPI(REST_API.FriendRanking, url));
		}

		public void CallTopRank()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.TopRanking] + "t/" + _ticket;
			StartCoroutine(CallAPI(REST_API.TopRanking, url));
		}

		public void CallPreparePvP(long srl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.PreparePvP] + "t/" + _ticket + "/" + srl.ToString();
			StartCoroutine(CallAPI(REST_API.PreparePvP, url));
		}

		public void CallReadyPvP(long srl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.ReadyPvP] + "t/" + _ticket + "/" + srl.ToString();
			StartCoroutine(CallAPI(REST_API.ReadyPvP, url));
		}

		public void CallPvPResult(bool result, long roomSrl, string inGameHash)
		{
			byte resultByte = System.Convert.ToByte(result);
			string url = URL + APINames[(int)HttpManager.REST_API.FinishPvP] + "t/" + _ticket + "/" + resultByte + "/" + roomSrl.ToString() + "/" + inGameHash;
			StartCoroutine(CallAPI(REST_API.FinishPvP, url));
		}

		public void CallAffinityTalkStart(int playerIndex, int affinityGrade)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.AffinityTalkStart] + _ticket + "/" + playerIndex + "/" + affinityGrade;
			StartCoroutine(CallAPI(REST_API.AffinityTalkStart, url));
		}

		public void CallAffinityTalkEnd(int srl, int talkEndIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.AffinityTalkEnd] + _ticket + "/" + srl + "/" + talkEndIndex;
			StartCoroutine(CallAPI(REST_API.AffinityTalkEnd, url));
		}
		public void CallCheckPotion()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.CheckPotion] + _ticket;
			StartCoroutine(CallAPI(REST_API.CheckPotion, url));
		}

		public void CallIncAffinityPotion(int etc)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.IncAffinityPotion] + _ticket + "/" + etc;
			StartCoroutine(CallAPI(REST_API.IncAffinityPotion, url));
		}
		public void CallIncStagePotion(int etc)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.IncStagePotion] + _ticket + "/" + etc;
			StartCoroutine(CallAPI(REST_API.IncStagePotion, url));
		}
		public void CallIncBattlePotion(int etc)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.IncBattlePotion] + _ticket + "/" + etc;
			StartCoroutine(CallAPI(REST_API.IncBattlePotion, url));
		}

		public void CallIncreaseAffinityExp(int playerIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.IncreaseAffinityExp] + _ticket + "/" + playerIndex;
			StartCoroutine(CallAPI(REST_API.IncreaseAffinityExp, url));
			AdbrixLog(AdbrixCategory.DatingTouch, playerIndex.ToString());
		}

		public void CallGetBattleRoomList( int chapterIndex )
		{
			string url = URL + APINames[( int )HttpManager.REST_API.GetRoomList] + chapterIndex;
			StartCoroutine( CallAPI( REST_API.GetRoomList, url ) );
		}

		public void CallGetRoomInfo( int chapterIndex, long roomID )
		{
			string url = URL + APINames[( int )HttpManager.REST_API.GetRoomInfo] + chapterIndex + "/" + roomID;
			StartCoroutine( CallAPI( REST_API.GetRoomInfo, url ) );
		}

		public void CallFindFriendRoom( int chapterIndex, string friendID )
		{
			string url = URL + APINames[( int )HttpManager.REST_API.FindFriendRoom] + chapterIndex + "/" + WWW.EscapeURL( friendID, System.Text.Encoding.UTF8 );
			StartCoroutine( CallAPI( REST_API.FindFriendRoom, url ) );
		}

		public void CallFindRoomID( int chapterIndex, long roomId )
		{
			string url = URL + APINames[( int )HttpManager.REST_API.FindRoomNumber] + chapterIndex + "/" + roomId;
			StartCoroutine( CallAPI( REST_API.FindRoomNumber, url ) );
		}

		public void CallGetReward(int missionIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.GetReward] + missionIndex + "/t/" + _ticket;
			StartCoroutine(CallAPI(REST_API.GetReward, url));
			AdbrixLog(AdbrixCategory.MissionClear, missionIndex.ToString());
		}
		public void CallRefreshMissionList()
		{
			UIIndicator.Instance.Show( IndicatorState.Receiving );
			string url = URL + APINames[(int)HttpManager.REST_API.RefreshMissionList] + "t/" + _ticket;
			StartCoroutine(CallAPI(REST_API.RefreshMissionList, url));
		}

		public void CallGetQuestReward(int questIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.GetQuestReward] + questIndex + "/t/" + _ticket;
			StartCoroutine(CallAPI(REST_API.GetQuestReward, url));
			AdbrixLog(AdbrixCategory.QuestClear, questIndex.ToString());
		}

		public void CallMailList()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MailList] + _ticket;
			StartCoroutine(CallAPI(REST_API.MailList, url));
		}

		public void CallMailContent(long index)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MailContent] + _ticket + "/" + index;
			StartCoroutine(CallAPI(REST_API.MailContent, url));
		}
		public void CallMailDelete(long index)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MailDelete] + _ticket + "/" + index;
			StartCoroutine(CallAPI(REST_API.MailDelete, url));
		}
		public void CallGetAllMails(string indexes)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MailGets] + _ticket + "/" + indexes;
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			StartCoroutine(CallAPI(REST_API.MailGets, url));
		}

		public void CallDeleteAllMails(string indexes)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MailDeletes] + _ticket + "/" + indexes;
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			StartCoroutine(CallAPI(REST_API.MailDeletes, url));
		}

		public void CallFinishTeamBattle( int chapterIndex, long roomId, int result, int resultType )
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FinishTeamBattle] +
				_ticket + "/" + chapterIndex + "/" + roomId + "/" +	result + "/" + resultType;
			StartCoroutine(CallAPI(REST_API.FinishTeamBattle, url));
		}

		public void CallAffinityGift(int playerIndex, long itemSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.AffinityGift] + _ticket + "/" + playerIndex + "/" + itemSrl;
			StartCoroutine(CallAPI(REST_API.AffinityGift, url));
			AdbrixLog(AdbrixCategory.DatingTouch, playerIndex.ToString());
		}

        public void CallPlayerSkillUp( int playerIndex, int sendData )
        {
            string url = URL + APINames[(int) HttpManager.REST_API.PlayerSkillUp] + _ticket + "/" + playerIndex + "/" + sendData;
            StartCoroutine( CallAPI( REST_API.PlayerSkillUp, url ) );

            AdbrixLog( AdbrixCategory.HeroSkillUp, playerIndex + ":" + sendData );
        }

        public void CallResetPlayerSkill( int playerIndex )
        {
            string url = URL + APINames[(int)HttpManager.REST_API.ResetPlayerSkill] + _ticket + "/" + playerIndex;
            StartCoroutine(CallAPI(REST_API.ResetPlayerSkill, url));

            AdbrixLog( AdbrixCategory.HeroSkillReset, playerIndex.ToString() );
        }

		public void CallBlacksmithItem(long blacksmithIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.BlacksmithItem] + _ticket + "/" + blacksmithIndex;
			StartCoroutine(CallAPI(REST_API.BlacksmithItem, url));
		}

		public void CallBlacksmithFreeCostume(long blacksmithIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.BlacksmithFreeCostume] + _ticket + "/" + blacksmithIndex;
			StartCoroutine(CallAPI(REST_API.BlacksmithFreeCostume, url));
		}

		public void CallReinforcePlayer(int playerIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.ReinforcePlayer] + _ticket + "/" + playerIndex;
			StartCoroutine(CallAPI(REST_API.ReinforcePlayer, url));
		}

		public void CallSellReinforceItems(int playerIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.SellReinforceItems] + _ticket + "/" + playerIndex;
			StartCoroutine(CallAPI(REST_API.SellReinforceItems, url));
		}


		public void CallMyFriendList()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MyFriendList] + _ticket;
			StartCoroutine(CallAPI(REST_API.MyFriendList, url));
		}

		public void CallFriendRandomList()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendRandomList] + _ticket;
			StartCoroutine(CallAPI(REST_API.FriendRandomList, url));
		}

		public void CallFriendRequestList()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendRequestList] + _ticket;
			StartCoroutine(CallAPI(REST_API.FriendRequestList, url));
		}
		public void CallFriendWaitList()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendWaitList] + _ticket;
			StartCoroutine(CallAPI(REST_API.FriendWaitList, url));
		}

		public void CallFriendRequest(long friendSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendRequest] + _ticket + "/" + friendSrl;
			StartCoroutine(CallAPI(REST_API.FriendRequest, url));

			AdbrixLog(AdbrixCategory.FriendInvite, friendSrl.ToString());
		}
		public void CallFriendRemove(long friendSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendRemove] + _ticket + "/" + friendSrl;
			StartCoroutine(CallAPI(REST_API.FriendRemove, url));
		}

		public void CallFriendAccept(long friendSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendAccept] + _ticket + "/" + friendSrl;
			StartCoroutine(CallAPI(REST_API.FriendAccept, url));
		}

		public void CallFriendCancel(long friendSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendCancel] + _ticket + "/" + friendSrl;
			StartCoroutine(CallAPI(REST_API.FriendCancel, url));
		}

		public void CallFriendDecline(long friendSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendDenied] + _ticket + "/" + friendSrl;
			StartCoroutine(CallAPI(REST_API.FriendDenied, url));
		}

		public void CallFriendSendHonor(long friendSrl, string friendName)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendSendHonor] + _ticket + "/" + friendSrl + "/" +
				WWW.EscapeURL(UserGoodsInfo.Nickname, System.Text.Encoding.UTF8) + "/" + WWW.EscapeURL(friendName, System.Text.Encoding.UTF8);

			AdbrixLog(AdbrixCategory.FriendGift, WWW.EscapeURL(friendName, System.Text.Encoding.UTF8));
			StartCoroutine(CallAPI(REST_API.FriendSendHonor, url));
		}
		public void CallFriendFind(string friendName)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FriendFind] + _ticket + "/" + WWW.EscapeURL(friendName, System.Text.Encoding.UTF8);
			StartCoroutine(CallAPI(REST_API.FriendFind, url));
		}

		public void CallReinforceTeamMark(int teamMarkIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.ReinforceTeamMark] + _ticket + "/" + teamMarkIndex;
			StartCoroutine(CallAPI(REST_API.ReinforceTeamMark, url));

			AdbrixLog(AdbrixCategory.TeamMarkReinforce, teamMarkIndex.ToString());
		}

		public void CallMntTeamMark(int teamMarkIndex)
		{
			int mntype = 0;
			string url = URL + APINames[(int)HttpManager.REST_API.MntTeamMark] + _ticket + "/" + mntype + "/" + teamMarkIndex;
			StartCoroutine(CallAPI(REST_API.MntTeamMark, url));
		}

		public void CallMntTitle(int teamIndex, int titleIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MntTitle] + _ticket + "/" + teamIndex + "/" + titleIndex;
			StartCoroutine(CallAPI(REST_API.MntTitle, url));
		}

		public void CallMntTeam(int teamIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MntTeam] + _ticket + "/" + teamIndex;
			StartCoroutine(CallAPI(REST_API.MntTeam, url));
		}

		public void CallTitleList()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.TitleList] + _ticket;
			StartCoroutine(CallAPI(REST_API.TitleList, url));
		}


		public void CallReleasePlayer(int playerIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.ReleasePlayer] + _ticket + "/" + playerIndex;
			StartCoroutine(CallAPI(REST_API.ReleasePlayer, url));
		}

		public void CallSwitchPushEnable(int enabled)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.SwitchPushEnable] + _ticket + "/" + enabled;
			StartCoroutine(CallAPI(REST_API.SwitchPushEnable, url));
		}

		public void CallTutorialSave(int orderIndex, int saveIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.TutorialSave] + _ticket + "/" + orderIndex + "/" + saveIndex;
			StartCoroutine(CallAPI(REST_API.TutorialSave, url));
		}

		public void CallSetNickName(string nickName)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.SetNickName] + _ticket + "/" + WWW.EscapeURL(nickName, System.Text.Encoding.UTF8);
			StartCoroutine(CallAPI(REST_API.SetNickName, url));
		}

		public void CallServerStatus(string gameVersion)
		{
			URL = NetworkURLHolder.WebServerURL;

			string channel = "-1";
#if UNITY_GALAXY
			channel = "0";
#elif UNITY_ONESTORE
			channel = "1";
#elif UNITY_IPHONE
			channel = "2";
#endif
			string url = URL + APINames[(int)HttpManager.REST_API.CheckServerStatus];
			url = url + "/" + SystemInfo.deviceUniqueIdentifier;
            url = url + "/" + gameVersion;
            url = url + "/" + channel;
			StartCoroutine(CallAPI(REST_API.CheckServerStatus, url));
		}

		public void CallAdventureList()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.AdventrueList] + _ticket;
			StartCoroutine(CallAPI(REST_API.AdventrueList, url));
		}
		public void CallStartAdventure(int adventureIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.StartAdventure] + _ticket + "/" + adventureIndex;
			StartCoroutine(CallAPI(REST_API.StartAdventure, url));
		}
		public void CallQuickAdventure(int adventureIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.QuickAdventure] + _ticket + "/" + adventureIndex;
			StartCoroutine(CallAPI(REST_API.QuickAdventure, url));
		}
		public void CallAdventureReward(int adventureIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.RequestAdventureReward] + _ticket + "/" + adventureIndex;
			StartCoroutine(CallAPI(REST_API.RequestAdventureReward, url));
		}

		public void CallDailyRewardCheck(int pkid = 1)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.DailyRewardCheck] + _ticket + "/" + pkid;
			StartCoroutine(CallAPI(REST_API.DailyRewardCheck, url));
		}

		public void CallExpandInventory()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.ExpandInventory] + _ticket;
			StartCoroutine(CallAPI(REST_API.ExpandInventory, url));
		}

		public void CallGetDate()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.GetDate];
			StartCoroutine(CallAPI(REST_API.GetDate, url));
		}

		public void CallCheckBanner(int bannerSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.CheckBanner] + _ticket + "/" + bannerSrl.ToString();
			StartCoroutine(CallAPI(REST_API.CheckBanner, url));
		}

		public void CallGetBannerReward(int bannerSrl)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.GetBannerReward] + _ticket + "/" + bannerSrl.ToString();
			StartCoroutine(CallAPI(REST_API.GetBannerReward, url));
		}

		public void CallGetAttendanceEvent(int pkid, int dayNumber)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.GetAttendanceEvent] + _ticket + "/" + pkid + "/" + dayNumber.ToString();
			StartCoroutine(CallAPI(REST_API.GetAttendanceEvent, url));
		}

		public void CallGetPvPSeasonReward()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.GetPvPSeasonReward] + _ticket;
			StartCoroutine(CallAPI(REST_API.GetPvPSeasonReward, url));
		}

		public void CallErrorLog(string msg)
		{ // error to CS            
			string osName = SystemInfo.operatingSystem;
			osName = osName.Replace("/", string.Empty);

			string deviceName = SystemInfo.deviceModel;
			string url = URL + APINames[(int)HttpManager.REST_API.ErrorLog] + deviceName + "/" + osName + "/" + WWW.EscapeURL(msg, System.Text.Encoding.UTF8);
			StartCoroutine(CallAPI(REST_API.ErrorLog, url));
		}

		public void CallMountProfileIcon(int mntIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.MountProfileIcon] + _ticket + "/" + mntIndex.ToString();
			StartCoroutine(CallAPI(REST_API.MountProfileIcon, url));
			AdbrixLog(AdbrixCategory.ProfileIconChange, mntIndex.ToString());
		}

		public void CallChangeNickName(string nickName)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.ChangeNickName] + _ticket + "/" + WWW.EscapeURL(nickName, System.Text.Encoding.UTF8);
			StartCoroutine(CallAPI(REST_API.ChangeNickName, url));
		}

		public void CallShopData(string tableVersion)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.GetShopData] + _ticket + "/" + tableVersion;
			StartCoroutine(CallAPI(REST_API.GetShopData, url));
		}

		public void CallDownloadTable()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.DownloadTables] + _ticket;
			StartCoroutine(CallAPI(REST_API.DownloadTables, url));
		}

		public void CallFreeGacha(int index)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.FreeGacha] + index + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.FreeGacha, url));
		}

		public void CallSweep(int count)
		{
			int worldIndex = StageHelper.GetWorldNumberFromPack();
			int chapterIndex = StageHelper.GetChapterNumberFromPack();
			int actIndex = StageHelper.GetActNumberFromPack();
			int stageIndex = StageHelper.GetStageNumberFromPack();
			string actString = string.Format("{0:D2}", actIndex);
			string stageString = string.Format("{0:D2}", stageIndex);

			string gameInfo = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}", Sharing.CurrentDifficulty, '/', worldIndex, '/', chapterIndex, '/', actString, '/', stageString, "/t/", _ticket, '/', count);

			string url = URL + APINames[(int)HttpManager.REST_API.Sweep] + gameInfo;

			StartCoroutine(CallAPI(REST_API.Sweep, url));
		}

		public void CallGetAlarmReward(int questIndex)
		{
			string url = URL + APINames[(int)HttpManager.REST_API.GetQuestAlarmReward] + questIndex + "/t/" + _ticket;
			StartCoroutine(CallAPI(REST_API.GetQuestAlarmReward, url));
		}

		public void CallGetAchievementReward(int difficulty, int worldNumber, int chapterNumber, int stepIndex)
		{
			string gameInfo = string.Format("{0}/{1}/{2}/{3}", difficulty, worldNumber, chapterNumber, stepIndex);
			string url = URL + APINames[(int)HttpManager.REST_API.AchievementReward] + gameInfo + "/t/" + _ticket;
			StartCoroutine(CallAPI(REST_API.AchievementReward, url));
		}
		public void CallGetAchievementRewardHistory()
		{
			string url = URL + APINames[(int)HttpManager.REST_API.AchievementRewardHistory] + _ticket;
			StartCoroutine(CallAPI(REST_API.AchievementRewardHistory, url));
		}
	}
}
