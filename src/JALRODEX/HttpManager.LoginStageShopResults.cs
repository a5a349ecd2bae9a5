/*
 * Builds REST request URLs for tutorial, quest, power, account, coupon and endless-dungeon calls,
 * starts each as a CallAPI coroutine, and holds the static handlers that apply the server's JSON
 * replies to game state. Each Call method joins the base URL, the APINames entry indexed by the
 * REST_API value, and path segments, usually the session ticket; the same REST_API value is passed
 * to CallAPI. Each handler deserializes the reply with Newtonsoft.Json and branches on its on
 * flag. On success it copies server values into shared stores such as UserGoodsInfo, Sharing and
 * manager singletons, then refreshes UI; most failure branches reparse the reply as Failed and
 * hide the loading indicator. OnLoginInternal stores the ticket that later Call methods append to
 * their URLs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using JALRODEX;

using Newtonsoft.Json;
using System.Text;

namespace JALRODEX
{
	public partial class HttpManager : MonoBehaviour
	{
		/// <summary>
		/// No separator is added between the APINames entry and the ticket, so that entry must end
		/// where the ticket begins; ticket T, group 2 and saveIndex 5 give URL + name + "T/2/5".
		/// </summary>
		public void CallGiveTutorialItem(int group, int saveIndex)
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.TutorialGiveItem];
			url = url + _ticket + "/" + group + "/" + saveIndex;
			StartCoroutine(CallAPI(REST_API.TutorialGiveItem, url));
		}

		/// <summary>
		/// Same path shape as CallGiveTutorialItem, ticket/group/saveIndex, differing only in the
		/// REST_API value used for the name and the reply routing.
		/// </summary>
		public void CallTutorialRaid(int group, int saveIndex)
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.TutorialRaid];
			url = url + _ticket + "/" + group + "/" + saveIndex;
			StartCoroutine(CallAPI(REST_API.TutorialRaid, url));
		}

		public void CallAffinityQuestReward(int questIndex)
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.AffinityQuestReward];

			// Here the quest index comes first and the ticket last, after a literal "/t/":
			// questIndex 7 yields name + "7/t/" + ticket.
			url = url + questIndex + "/t/" + _ticket;

			StartCoroutine(CallAPI(REST_API.AffinityQuestReward, url));
		}

		public void CallAttackPower()
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.AttackPower];
			url += _ticket;

			// One segment is appended per player: "/", the definition index, a percent-encoded
			// pipe, then the computed power; players with index 10 and power 500 add "/10", the
			// encoded "|", then "500". With zero players the URL ends at the ticket. Selfs is read
			// up to Players.Count, so it must hold at least that many entries.
			for ( int i = 0; i < Players.Count; i++ )
			{
				url += "/";
				url += Players.Selfs[i].Definition.Index;
				url += WWW.EscapeURL("|", Encoding.UTF8);
				url += Players.Selfs[i].CalculatePower(false);
			}
			StartCoroutine(CallAPI(REST_API.AttackPower, url));
		}

		/// <summary>
		/// The path carries only the ticket.
		/// </summary>
		public void CallKakaoUnlink()
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.UnlinkKakao];
			url += _ticket;

			StartCoroutine(CallAPI(REST_API.UnlinkKakao, url));
		}

		public void CallRequestCoupon( string couponNumber )
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.RequestCoupon];
			// The coupon string is placed into the path unchanged, after the ticket and a slash.
			url = url + _ticket + "/" + couponNumber;

			StartCoroutine(CallAPI(REST_API.RequestCoupon, url));
		}

		/// <summary>
		/// 서버에 룬던 시작 정보 요청
		/// </summary>
		public void CallInfinityDungeonInfo()
		{
			// Only the ticket follows the API name.
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.InfinityDungeonInfo];
			url += _ticket;
			StartCoroutine(CallAPI(REST_API.InfinityDungeonInfo, url));
		}

		/// <summary>
		/// 서버에 전체 순위 정보 요청
		/// </summary>
		public void CallInfinityDungeonAllRank(int page)
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.InfinityDungeonAllRank];
			// This ranking path carries only the page number after the API name, with no ticket.
			url = url + page;
			StartCoroutine(CallAPI(REST_API.InfinityDungeonAllRank, url));
		}

		/// <summary>
		/// 서버에 친구 순위 정보 요청
		/// </summary>
		public void CallInfinityDungeonFriendRank(int page)
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.InfinityDungeonFriendRank];
			// Path is ticket/page.
			url = url + _ticket + "/" + page;
			StartCoroutine(CallAPI(REST_API.InfinityDungeonFriendRank, url));
		}

		/// <summary>
		/// 서버에 룬던 구입 요청
		/// </summary>
		public void CallBuyFatigability()
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.BuyFatigability];
			url += _ticket;

			StartCoroutine(CallAPI(REST_API.BuyFatigability, url));
		}

		/// <summary>
		/// 서버에 룬던 시작 요청 
		/// </summary>
		public void CallStartInfinityDungeon(int playerIndex, int floor)
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.StartInfinityDungeon];
			// Path is ticket/playerIndex/floor.
			url = url + _ticket + "/" + playerIndex + "/" + floor;

			StartCoroutine(CallAPI(REST_API.StartInfinityDungeon, url));
		}

		/// <summary>
		/// 서버에 룬던 종료 요청
		/// </summary>
		public void CallFinishInfinityDungeon(int clearType, int playerIndex, int floor, string playTime, int stageIndex, string inGameHash)
		{
			string url = URL;
			url += APINames[(int)HttpManager.REST_API.FinishInfinityDungeon];
			url = url + _ticket + "/" + clearType + "/" + playerIndex + "/" + floor + "/" + WWW.UnEscapeURL(playTime);

			StartCoroutine(CallAPI(REST_API.FinishInfinityDungeon, url));
		}

		/// <summary>
		/// On success the titles are stored twice, as current and as previous titles, before the
		/// shared login setup; NotificationManager.Init runs only after that setup, so it sees the
		/// loaded state. On failure the reply is reparsed as Failed and the app quits with the
		/// server message.
		/// </summary>
		private static void OnLogin(string result)
		{
			Login login = JsonConvert.DeserializeObject<Login>(result);
			if ( login.on )
			{
				UserGoodsInfo.SetTitles(login.data.titles);
				UserGoodsInfo.SetPreTitles(login.data.titles);

				OnLoginInternal(login);

				NotificationManager.Init();
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				AppHelper.Quit(failed.data.msg);
			}
		}

		/// <summary>
		/// Differs from OnLogin in that no titles are set and NotificationManager.Init runs before
		/// OnLoginInternal rather than after it.
		/// </summary>
		private static void OnLoginForSocial(string result)
		{
			Login login = JsonConvert.DeserializeObject<Login>(result);
			if (login.on)
			{
				NotificationManager.Init();

				OnLoginInternal(login);
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				AppHelper.Quit(failed.data.msg);
			}
		}

		/// <summary>
		/// Applies a successful login reply to every client store. The four Initialize calls run
		/// before any server data is loaded into those stores, and the final isSuccessLogin
		/// assignment runs only after every other field is set.
		/// </summary>
		private static void OnLoginInternal(Login login)
		{
			Items.Instance.Initialize();
			Friends.Instance.Initialize();
			Raids.Instance.Initialize();
			Illustrations.Instance.Initialize();

			UserGoodsInfo.SetServerInfo(login.data.user);

			Sharing.SetStagesFromServer(login.data.stages);

			Dictionary<string, string> eventParam = new Dictionary<string, string>();
			eventParam.Add("userId", login.data.user.srl.ToString());
			eventParam.Add("nickName", login.data.user.name);
			eventParam.Add("level", login.data.user.level.ToString());
			eventParam.Add("gold", login.data.user.gold.ToString());
			eventParam.Add("crystal", login.data.user.crystal.ToString());

			// The item cap is set before the item list is loaded into Items.
			Items.Instance.SetMaxItemCnt(login.data.user.maxItemCnt);
			Items.Instance.SetServerInfo(login.data.items);

			Players.SetServerInfo(login.data.players);

			// isDailyCheck and DailyCheckCount are overwritten on every pass, so the last entry
			// decides them: entries with isFirstLogin 1 then 0 leave isDailyCheck false. An empty
			// array leaves both at their previous values, though SetServerTable then also never
			// runs.
			for (int i = 0; i < login.data.dailyEvent.Length; i++)
			{
				ServerTRDailyReward.Instance.SetServerTable(login.data.dailyEvent[i].rewardsTable);
				if (login.data.dailyEvent[i].isFirstLogin == 1)
				{
					Sharing.isDailyCheck = true;
				}
				else
				{
					Sharing.isDailyCheck = false;
				}

				Sharing.DailyCheckCount = login.data.dailyEvent[i].userCount;
			}

#region ServerMail To Sharing
			// A null mailList leaves the previous Sharing.mailItems untouched. Otherwise the list
			// is created on first use or cleared, then refilled, so mail from an earlier login is
			// not duplicated.
			if (login.data.mailList != null)
			{
				if (Sharing.mailItems == null)
				{
					Sharing.mailItems = new List<ServerMailItem>();
				}
				else
				{
					Sharing.mailItems.Clear();
				}
				for (int mailIndex = 0; mailIndex < login.data.mailList.Length; mailIndex++)
				{
					Sharing.mailItems.Add(login.data.mailList[mailIndex]);
				}
				// UserMailList.SetServerInfo takes no arguments and is called only after
				// Sharing.mailItems has been refilled.
				UserMailList.Instance.Initialize();
				UserMailList.Instance.SetServerInfo();

				// The new-mail icon is refreshed only when a lobby with a top bar exists;
				// otherwise this step is skipped.
				if (LobbyManager.Instance != null && LobbyManager.Instance.TopInfo != null)
				{
					LobbyManager.Instance.TopInfo.SetNewMailIcon();
				}
			}
#endregion

			ScenarioManager.Instance.SetServerInfo(login.data.user);

			// The handler is static, so the ticket goes onto the singleton Instance; every Call
			// method that appends _ticket uses this value.
			Instance._ticket = login.data.ticket;

			// The List constructor copies the arrays and throws ArgumentNullException if the
			// server omits missionData or questData; the same holds for subscriptionIds below.
			Sharing.MissionData = new List<MissionData>(login.data.missionData);
			Sharing.QuestData = new List<QuestData>(login.data.questData);

			AffinityQuestManager.Instance.SetServerQuestDataToLocalQuestData(login.data.affinityQuestData);

			Friends.Instance.SetServerLoginFriends(login.data.friendList);

			Sharing.eventBanners = login.data.banners;
			Sharing.eventPopups = login.data.popupEvents;

			Sharing.stagePotionRegenTime = login.data.stagePotionRegenTime;
			Sharing.battlePotionRegenTime = login.data.battlePotionRegenTime;
			Sharing.affinityPotionRegenTime = login.data.affinityPotionRegenTime;

			Sharing.SetCostumes(login.data.costumes);

			Sharing.Tutorial = login.data.tutorial;

			//Subscription
			Sharing.SubscriptionIds = new List<string>(login.data.subscriptionIds);
			for (int i = 0; i < Sharing.SubscriptionIds.Count; i++)
			{
				Helper.LOG("????????????Subscription : " + Sharing.SubscriptionIds[i]);
			}

			//25-day
			Sharing.AttendanceEventData = login.data.dayEvent;

			// Product ids are set up after SubscriptionIds has been filled from the reply.
			IAPManager.Instance.SetProductId();

			Sharing.isSuccessLogin = LoginSuccessType.Success;
		}

		/// <summary>
		/// For one previous access type the handler logs out through GPGSManager, for another
		/// through FBHolder, and for the third it does nothing. It then persists the new login type
		/// and resets the game. A reply with on false is ignored entirely, and the indicator is not
		/// touched.
		/// </summary>
		private static void OnConnectForSocial(string result)
		{
			SocialConnect connect = JsonConvert.DeserializeObject<SocialConnect>(result);
			if (connect.on)
			{
				// accessType is read from the reply and cast straight to LoginType; a value
				// outside the three cases matches no branch.
				LoginType beforeLogin = (LoginType)connect.data.accessType;

				switch(beforeLogin)
				{
				case LoginType.FaceBook:
                    GPGSManager.Instance.LogoutGPGS();
					break;
				case LoginType.Google:
                    FBHolder.Instance.LogOutFacebook();
					break;
				case LoginType.Kakao:
					break;
				}

				Sharing.isFirstLogin = false;
				// The stored value 2 is written together with the in-memory isFirstLogin false.
				PlayerPrefs.SetInt("IsFirstLogin", 2);

				PlayerPrefs.SetInt("LoginType", connect.data.accessType);
				Sharing.LoginTypeValue = (LoginType)connect.data.accessType;
				LobbyManager.Instance.Option.RefreshSetting();

				// ResetGame runs after the new login type is saved and the option screen has been
				// refreshed.
				LobbyManager.Instance.Option.ResetGame();
			}
		}

		private static void OnOnline(string result)
		{

		}

		private static void OnPush(string result)
		{

		}

		private static void OnOffline(string result)
		{

		}

		/// <summary>
		/// Unlike OnStageStart, a daily dungeon start does not spend a stage potion locally. It
		/// flags the run as a daily dungeon and keeps the server key as InGameHash. On failure it
		/// shows a single-button popup with fixed English text.
		/// </summary>
		private static void OnDailyDungeonStart(string result)
		{
			StageStart stageStart = JsonConvert.DeserializeObject<StageStart>(result);

			if (stageStart.on)
			{
				Sharing.IsDailyDungeon = true;

				Sharing.InGameHash = stageStart.data.key;

				Sharing.SetRewards(stageStart.data.rewardItemIndexes, stageStart.data.waveRewards);
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
				CommonPopup.Instance.SetText("Can't start daily Dungeon. already Played");
			}
		}

		/// <summary>
		/// On success the client raises DailyDungeonCount by one itself instead of reading a count
		/// from the reply. Gold, level and experience change only when the reply includes user
		/// data; the result screen is always filled. On failure only the indicator is hidden.
		/// </summary>
		private static void OnDailyDungeonVictory(string result)
		{
			StageVictory stageVictory = JsonConvert.DeserializeObject<StageVictory>(result);
			if (stageVictory.on)
			{
				Sharing.SetStageGrade(stageVictory.data.stageInfo);

				if (stageVictory.data.user != null)
				{
					// 스테이지 클리어한 유저 골드
					ServerVictoryUser stageBattleWinner = stageVictory.data.user;

					UserGoodsInfo.Gold = stageBattleWinner.gold;
					UserGoodsInfo.TeamLevel = stageBattleWinner.level;
					UserGoodsInfo.TeamExp = stageBattleWinner.exp;
					UserGoodsInfo.MaxExp = stageBattleWinner.maxExp;

					MissionManager.Instance.SetPlayRecordCount(PeriodType.Accumulated, PlayRecordType.AccumUserLevel, UserGoodsInfo.TeamLevel);
				}

				UserGoodsInfo.DailyDungeonCount++;

				BattleManager.Instance.UIBattleResult.ServerPlayers = stageVictory.data.players;
				BattleManager.Instance.UIBattleResult.ServerReward = stageVictory.data.items;
				BattleManager.Instance.UIBattleResult.SetStageGold(stageVictory.data.stageInfo.stageGold, stageVictory.data.stageInfo.stageBonusGold);
				BattleManager.Instance.UIBattleResult.SetStageExp(stageVictory.data.stageInfo.stageExp, stageVictory.data.stageInfo.stageBonusExp);
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// On success the local StagePotion count drops by one; no potion count is read from the
		/// reply.
		/// </summary>
		private static void OnStageStart(string result)
		{
			StageStart stageStart = JsonConvert.DeserializeObject<StageStart>(result);

			if (stageStart.on)
			{
				Sharing.SetRewards(stageStart.data.rewardItemIndexes, stageStart.data.waveRewards);

				Sharing.InGameHash = stageStart.data.key;

				UserGoodsInfo.StagePotion--;
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// Records the stage grade and an analytics entry, updates the focused stage position and
		/// currencies, feeds quest progress, and fills the result screen. The analytics label joins
		/// the five stage coordinates with no separator, then the grade after a colon: difficulty
		/// 1, world 2, chapter 3, act 4, stage 5, grade 3 give "12345:3".
		/// </summary>
		private static void OnStageVictory(string result)
		{
			StageVictory stageVictory = JsonConvert.DeserializeObject<StageVictory>(result);
			if (stageVictory.on)
			{
				Sharing.SetStageGrade(stageVictory.data.stageInfo);
				AdbrixLog(AdbrixCategory.StageEnd, string.Format("{0}{1}{2}{3}{4}:{5}", stageVictory.data.stageInfo.difficulty, stageVictory.data.stageInfo.worldIndex, stageVictory.data.stageInfo.chapterIndex, stageVictory.data.stageInfo.actIndex, stageVictory.data.stageInfo.stageIndex, stageVictory.data.stageInfo.grade));

				// Without user data the focus position, gold, level and quest counters keep their
				// current values; the result screen below is still filled.
				if (stageVictory.data.user != null)
				{
					// 스테이지 클리어한 유저 골드
					ServerVictoryUser stageBattleWinner = stageVictory.data.user;


					UserGoodsInfo.CurrentDifficulty = stageBattleWinner.focusDifficulty;
					UserGoodsInfo.CurrentWorld = stageBattleWinner.focusWorldIndex;
					UserGoodsInfo.CurrentChapter = stageBattleWinner.focusChapterIndex;
					UserGoodsInfo.CurrentAct = stageBattleWinner.focusActIndex;
					UserGoodsInfo.CurrentStage = stageBattleWinner.focusStageIndex;
					UserGoodsInfo.Gold = stageBattleWinner.gold;

					UserGoodsInfo.TeamLevel = stageBattleWinner.level;
					UserGoodsInfo.TeamExp = stageBattleWinner.exp;
					UserGoodsInfo.MaxExp = stageBattleWinner.maxExp;

					// The five stage coordinates are collapsed into one index, which is then
					// passed to both quest managers as the SpecialStage record.
					int stageIndex = StageHelper.GetStageIndexFromSingle(stageVictory.data.stageInfo.difficulty, stageVictory.data.stageInfo.worldIndex, stageVictory.data.stageInfo.chapterIndex, stageVictory.data.stageInfo.actIndex, stageVictory.data.stageInfo.stageIndex);
					MissionManager.Instance.SetPlayRecordCount(PeriodType.Accumulated, PlayRecordType.AccumUserLevel, UserGoodsInfo.TeamLevel);

					QuestManager.Instance.SetPlayRecordCount(PlayRecordType.SpecialStage, stageIndex);
					AffinityQuestManager.Instance.SetPlayRecordCount(PlayRecordType.SpecialStage, stageIndex);
				}

				BattleManager.Instance.UIBattleResult.ServerPlayers = stageVictory.data.players;
				BattleManager.Instance.UIBattleResult.ServerReward = stageVictory.data.items;
				BattleManager.Instance.UIBattleResult.SetStageGold(stageVictory.data.stageInfo.stageGold, stageVictory.data.stageInfo.stageBonusGold);
				BattleManager.Instance.UIBattleResult.SetStageExp(stageVictory.data.stageInfo.stageExp, stageVictory.data.stageInfo.stageBonusExp);
				BattleManager.Instance.UIBattleResult.SetPlayTime(stageVictory.data.progressTime);
				BattleManager.Instance.UIBattleResult.SetStageGrade(stageVictory.data.currentStageGrade);

				// When the reply reports a friend raid, its stage index is mapped through
				// GetRaidStageIndex; when absent, FoundRaidStageIndex keeps its previous value.
				if (stageVictory.data.onFriendRaid != null)
				{
					int foundIndex = stageVictory.data.onFriendRaid.stageIndex;

					Sharing.FoundRaidStageIndex = Sharing.GetRaidStageIndex(foundIndex);
				}
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();

				// The popup's confirm callback is ResetApplication, so dismissing it restarts the
				// app; its texts come from string table ids.
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, ResetApplication);
				CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(31019), Tables.Instance.GetString(1008), string.Empty, string.Empty);
			}
		}

		/// <summary>
		/// Crystals are set to the server total after paying for the continue, then the battle
		/// revives and the indicator is shown.
		/// </summary>
		private static void OnContinueStage(string result)
		{
			ContinuingStage continuingStage = JsonConvert.DeserializeObject<ContinuingStage>(result);
			if (continuingStage.on)
			{
				UserGoodsInfo.Crystal = continuingStage.data.userCrystal;
				BattleManager.Instance.Revival();
				UIIndicator.Instance.Show(IndicatorState.Length);
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// Same flow as OnContinueStage, but revives with the team-battle variant.
		/// </summary>
		private static void OnContinueTeamBattle(string result)
		{
			ContinuingTeamBattle continuingStage = JsonConvert.DeserializeObject<ContinuingTeamBattle>(result);
			if (continuingStage.on)
			{
				UserGoodsInfo.Crystal = continuingStage.data.userCrystal;
				BattleManager.Instance.RevivalInTeamBattle();
				UIIndicator.Instance.Show(IndicatorState.Length);
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		private static void OnRestartStage(string result)
		{
			RestartingStage restartStage = JsonConvert.DeserializeObject<RestartingStage>(result);
			if (restartStage.on)
			{
				// The server's remaining potion count is cast to int and replaces the local value
				// before the battle restarts.
				UserGoodsInfo.StagePotion = (int)restartStage.data.userStagePotion;

				UIIndicator.Instance.Show(IndicatorState.Length);
				BattleManager.Instance.RestartGame();
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// Rebuilds the active party from three slot indexes in the reply, where -1 marks an empty
		/// slot. Slots 5, -1, 9 give a two-hero Party, and the team row at mntTeamIndex gets 5 and
		/// 9 in positions 0 and 1, while position 2 keeps its old value.
		/// </summary>
		private static void OnMntPlayers(string result)
		{
			MntPlayers mntPlayers = JsonConvert.DeserializeObject<MntPlayers>(result);
			if (mntPlayers.on)
			{
				var partyMaker = new List<PlayerInfo>();
				var serverParty = new int[]
				{ mntPlayers.data.mntPlayer1Index, mntPlayers.data.mntPlayer2Index, mntPlayers.data.mntPlayer3Index };

				if (serverParty == null)
				{
					AppHelper.Quit("Failed: partyMaker = new List<PlayerInfo>()");
					return;
				}

				for (int i = 0; i < serverParty.Length; i++)
				{
					// 서버로부터 알림 받은 정보로 팀 구성(switching)
					if (serverParty[i] != -1)
					{
						partyMaker.Add(Players.FindSelf(serverParty[i]));
					}
				}

				Sharing.Party = partyMaker.ToArray();


				for (int i = 0; i < Sharing.Party.Length; i++)
				{
					// Only positions below Party.Length are written, so trailing positions of the
					// team row are not cleared.
					UserGoodsInfo.team[UserGoodsInfo.mntTeamIndex][i] = Sharing.Party[i].Definition.Index;
				}

				LobbyManager.Instance.Hero.GetUIHeros.Activate();
				UIIndicator.Instance.Hide();
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		private static void OnFocusScenario(string result)
		{
			Failed failed = JsonConvert.DeserializeObject<Failed>(result);
			if (!failed.on)
			{
			}
		}

		/// <summary>
		/// On success the currencies are replaced with server totals and the drawn items are handed
		/// to the gacha UI before StartGotcha. A failure of type GACHA_DATE_CHECK_FAIL shows a
		/// popup and marks the gacha as failed; any other failure only hides the indicator.
		/// </summary>
		private static void OnGotcha(string result)
		{
			Gotcha gachaResult = JsonConvert.DeserializeObject<Gotcha>(result);
			if (gachaResult.on)
			{
				UIIndicator.Instance.HideImmediately();

				UserGoodsInfo.Crystal = gachaResult.data.userCrystal;
				UserGoodsInfo.Gold = gachaResult.data.userGold;
				UserGoodsInfo.HonorPoint = gachaResult.data.userHonorPoint;
				LobbyManager.Instance.TopInfo.SetCounters();
				LobbyManager.Instance.Gotcha.SetReceivedItems(gachaResult.data.items);
				LobbyManager.Instance.Gotcha.StartGotcha();
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);

				// 가차 공지사항 실패 팝업
				if (failed.data.type == (int)ApiMessageType.GACHA_DATE_CHECK_FAIL)
				{
					PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
					// 서버와 시간을 한시간 한시간 가량 차이가 있을 시 팝업
					CommonPopup.Instance.SetText(Tables.Instance.GetString(26155));

					LobbyManager.Instance.Gotcha.IsGotchaFail = true;
					UIIndicator.Instance.Hide();

					LobbyManager.Instance.Gotcha.FailGotcha();
				}

				UIIndicator.Instance.Hide();
			}
			// The gacha mail serial is reset after both success and failure.
			LobbyManager.Instance.Gotcha.ResetGachaMailSrl();
		}

		/// <summary>
		/// On success, package purchases raise the new-mail flag. On failure a popup is shown only
		/// for GACHA_DATE_CHECK_FAIL, and the indicator is hidden in every failure case.
		/// </summary>
		private static void OnPurchase(string result)
		{
			Purchase purchase = JsonConvert.DeserializeObject<Purchase>(result);
			if (purchase.on)
			{
				if (purchase.data.isPackage)
				{
					UserMailList.m_NewFlag = true;
					LobbyManager.Instance.TopInfo.SetNewMailIcon();
				}

				// These checks receive the server totals while UserGoodsInfo still holds the
				// pre-purchase amounts, because the assignments below run afterwards.
				UserGoodsInfo.CheckPurchasingPotion(purchase.data.userStagePotion);
				UserGoodsInfo.CheckPurchasingGold(purchase.data.userGold);

				UserGoodsInfo.Crystal = purchase.data.userCrystal;
				UserGoodsInfo.StagePotion = purchase.data.userStagePotion;
				UserGoodsInfo.BattlePotion = purchase.data.userBattlePotion;
				UserGoodsInfo.Gold = purchase.data.userGold;
				UserGoodsInfo.HonorPoint = purchase.data.userHonorPoint;
				LobbyManager.Instance.TopInfo.SetCounters();
				LobbyManager.Instance.Shop.ShowPurchaseResult();
				UIIndicator.Instance.Hide();

				// If the shop is the top frame, its current tab is reactivated to redraw it with
				// the new totals.
				if (Sharing.FrameTop() == FrameType.Shop)
				{
					LobbyManager.Instance.Shop.Activate((int)LobbyManager.Instance.Shop.TabState);
				}
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);

				// 가차 공지사항 실패 팝업
				if (failed.data.type == (int)ApiMessageType.GACHA_DATE_CHECK_FAIL)
				{
					PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
					// 서버와 시간을 한시간 이상 차이가 있을 시 팝업
					CommonPopup.Instance.SetText(Tables.Instance.GetString(26155));
				}

				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// Shared success tail of the three purchase validation handlers: it raises the new-mail
		/// flag and icon, hides the indicator, shows a single-button popup from table strings, and
		/// refreshes the shop tab when the shop is on top.
		/// </summary>
		private static void UpdateIAPItem()
		{
			UserMailList.m_NewFlag = true;
			LobbyManager.Instance.TopInfo.SetNewMailIcon();
			UIIndicator.Instance.Hide();
			CommonPopup commonPopup = CommonPopup.Instance;
			PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
			CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031), Tables.Instance.GetString(31010), Tables.Instance.GetString(27028), string.Empty, string.Empty);

			if (Sharing.FrameTop() == FrameType.Shop)
			{
				LobbyManager.Instance.Shop.Activate((int)LobbyManager.Instance.Shop.TabState);
			}
		}

		/// <summary>
		/// A product id containing "start" or "month" is registered as a subscription; an id such
		/// as "pack_month" would be added, while "pack_gold" would not. The shared UI update runs
		/// whenever on is true, even with a null id.
		/// </summary>
		private static void OnValidateIAP(string result)
		{
			IAPResult data = JsonConvert.DeserializeObject<IAPResult>(result);

			if (data.on)
			{
				if (data.data.productId != null)
				{
					if (data.data.productId.Contains("start") || data.data.productId.Contains("month"))
					{
						Sharing.AddSubscription(data.data.productId);
					}
				}
				UpdateIAPItem();
			}
			else
			{
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// Same as OnValidateIAP, except that on success the product is also consumed through
		/// IAPManager before the UI update.
		/// </summary>
		private static void OnValidateIAB(string result)
		{
			IAPResult data = JsonConvert.DeserializeObject<IAPResult>(result);

			if (data.on)
			{
				if (data.data.productId != null)
				{
					if (data.data.productId.Contains("start") || data.data.productId.Contains("month"))
					{
						Sharing.AddSubscription(data.data.productId);
					}
				}
				IAPManager.Instance.ConsumeProduct(data.data.productId);
				UpdateIAPItem();
			}
			else
			{
				UIIndicator.Instance.Hide();
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				IAPManager.Instance.ConsumeProduct(failed.data.msg);
			} 
		}

		// 원스토어 정보처리 Response Json
		private static void OnValidateIAPOneStore(string result)
		{
			IAPResult data = JsonConvert.DeserializeObject<IAPResult>(result);

			if (data.on)
			{
				if (data.data.productId != null)
				{
					if (data.data.productId.Contains("start") || data.data.productId.Contains("month"))
					{
						Sharing.AddSubscription(data.data.productId);
					}
				}
				UpdateIAPItem();
			}
			else
			{
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// On success the item serial is equipped to the given player and slot in the hero
		/// inventory. A failure changes nothing and leaves the indicator as it is.
		/// </summary>
		private static void OnMntItem(string result)
		{
			MntItem mntItem = JsonConvert.DeserializeObject<MntItem>(result);
			if (mntItem.on)
			{
				UIHero.Instance.GetUIHeroInventory.EquipItem(mntItem.data.itemSrl, mntItem.data.playerIndex, mntItem.data.slot);
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
			}
		}

		private static void OnMntCostume(string result)
		{
			Failed failed = JsonConvert.DeserializeObject<Failed>(result);
			if (failed.on)
			{
			}
			else
			{
			}
		}

		/// <summary>
		/// Success adds the costume, replaces crystal and gold totals and reports true with the
		/// player, slot and costume serial. Failure reports false with zeros for all three.
		/// </summary>
		private static void OnPurchaseCostume(string result)
		{
			PurchaseCostume purchaseCostume = JsonConvert.DeserializeObject<PurchaseCostume>(result);

			if (purchaseCostume.on)
			{
				Sharing.AddCostumes(purchaseCostume.data.costume);
				UserGoodsInfo.Crystal = purchaseCostume.data.userCrystal;
				UserGoodsInfo.Gold = purchaseCostume.data.userGold;
				LobbyManager.Instance.TopInfo.SetCounters();
				LobbyManager.Instance.Costume.OnPurhcaseResult(true, purchaseCostume.data.playerIndex, purchaseCostume.data.slot, purchaseCostume.data.costumeSrl);
			}
			else
			{
				LobbyManager.Instance.Costume.OnPurhcaseResult(false, 0, 0, 0);
			}
		}

		/// <summary>
		/// After a sale the sell screen and each hero inventory slot are told the sale completed,
		/// but only for screens that currently exist.
		/// </summary>
		private static void OnSellItems(string result)
		{
			SellItems sellItems = JsonConvert.DeserializeObject<SellItems>(result);
			if (sellItems.on)
			{
				UserGoodsInfo.Gold = sellItems.data.userGold;
				UserGoodsInfo.HonorPoint = sellItems.data.userHonorPoint;
				LobbyManager.Instance.TopInfo.SetCounters();

				if (UIItemSell.Instance != null)
				{
					UIItemSell.Instance.SellCompleted();
				}

				if (UIHero.Instance != null)
				{
					for (int i = 0; i < UIHero.Instance.GetUIHeroInventory.GetUIItemData.Length; i++)
						UIHero.Instance.GetUIHeroInventory.GetUIItemData[i].SellCompleted();

				} 

				AdbrixLog(AdbrixCategory.ItemSell, string.Empty);
				UIIndicator.Instance.Hide();
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// Quest counters go up by one per material item consumed, so an upgrade using 3 materials
		/// adds 3 ItemLevelUp records to each quest manager. The success path does not hide the
		/// indicator.
		/// </summary>
		private static void OnLevelupItem(string result)
		{
			LevelupItem levelupItem = JsonConvert.DeserializeObject<LevelupItem>(result);
			if (levelupItem.on)
			{
				UserGoodsInfo.Gold = levelupItem.data.userGold;
				LobbyManager.Instance.TopInfo.SetCounters();
				UIItemUpgrade.Instance.UpgradeCompleted(levelupItem.data.item.level, levelupItem.data.item.exp, levelupItem.data.item.option);

				for (int i = 0; i < UIItemUpgrade.Instance.UpgradeMaterialItemsCount; i++)
				{
					QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.ItemLevelUp, 1);
                    AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.ItemLevelUp, 1);
				}
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		private static void OnEvolveItem(string result)
		{
			EvolveItem evolveItem = JsonConvert.DeserializeObject<EvolveItem>(result);
			if (evolveItem.on)
			{
				UserGoodsInfo.Gold = evolveItem.data.userGold;
				UserGoodsInfo.EvolutionStone = evolveItem.data.evolutionStone;

				// One item found by this fixed index is removed per potion the server reports
				// used; evolutionPotion 2 means two RemoveItem calls.
				for (int i = 0; i < evolveItem.data.evolutionPotion; i++)
				{
					Items.Instance.RemoveItem(Items.Instance.Find(240012001));
				}

				LobbyManager.Instance.TopInfo.SetCounters();
				EvolutionPopup.Instance.EvolutionCompleted(evolveItem.data.resultItemIndex, evolveItem.data.resultItemOption);
				UIIndicator.Instance.Hide();

				MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.ItemEvolve, 1);
				QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.ItemEvolve, 1);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.ItemEvolve, 1);
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// After the on-list is shown, the off-list request is started right away; the indicator
		/// stays up until OnFriendRaidGetOffs hides it.
		/// </summary>
		private static void OnFriendRaidGetOns(string result)
		{
			FriendRaidGetOnOffs onRaidNameList = JsonConvert.DeserializeObject<FriendRaidGetOnOffs>(result);

			if (onRaidNameList.on)
			{
				LobbyManager.Instance.LobbyRaid.ReceivedRaidOnListInfo(onRaidNameList.data.friendRaids, true);
				Instance.CallFriendRaidGetOnOffs(false);
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// The list is applied only if the lobby and its raid screen exist; the indicator is hidden
		/// either way.
		/// </summary>
		private static void OnFriendRaidGetOffs(string result)
		{
			FriendRaidGetOnOffs offRaidNameList = JsonConvert.DeserializeObject<FriendRaidGetOnOffs>(result);

			if (offRaidNameList.on)
			{
				if (LobbyManager.Instance != null)
				{
					if (LobbyManager.Instance.LobbyRaid != null)
					{
						LobbyManager.Instance.LobbyRaid.ReceivedRaidOnListInfo(offRaidNameList.data.friendRaids, false);
					}
				}
				UIIndicator.Instance.Hide();
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// On success the raid logs go to Raids; only failure hides the indicator here.
		/// </summary>
		private static void OnFriendRaidGet(string result)
		{
			FriendRaidGet onFriendRaidGet = JsonConvert.DeserializeObject<FriendRaidGet>(result);

			if (onFriendRaidGet.on)
			{
				Raids.Instance.OnReceived(onFriendRaidGet.data.friendRaidLogs);
			}
			else
			{
				Failed failed = JsonConvert.DeserializeObject<Failed>(result);
				UIIndicator.Instance.Hide();
			}
		}

		/// <summary>
		/// The reply is read as Failed only to test its on flag; success hides the indicator, while
		/// failure logs and cancels the pending battle start.
		/// </summary>
		private static void OnFriendRaidStart(string result)
		{
			Failed failed = JsonConvert.DeserializeObject<Failed>(result);

			if (failed.on)
			{
				UIIndicator.Instance.Hide();
			}
			else
			{
				Helper.LOG("친구침공 시작 에러");
				//친구 침공 실행 실패
				LobbyManager.Instance.LobbyRaid.CancelStartingBattle();
			}
		}
	}

}
