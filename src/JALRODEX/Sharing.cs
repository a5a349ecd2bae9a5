/*
 * Holds the game's shared runtime state as static fields of one class: the parties, the current
 * difficulty, world, chapter and stage, the mode flags, rewards, stage grades, the rank table,
 * costumes, subscriptions and the lobby frame stack. Other code writes these fields directly or
 * through the setters, and the query helpers read them back. GetCurrentGamePlayMode folds the mode
 * flags into one GamePlayMode by a fixed priority, and CurrentParty, MyPlayerSelf, the dead-enemy
 * counters and the prefs keys of the cycle methods all branch on its result. The Make...Transition
 * methods must run before the Switch...BaseOnCurrent methods, and MakeRankTable before the rank
 * lookups.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace JALRODEX
{
	/// <summary>
	/// Every member is static, so the fields outlive scene loads. Within this class, only Cleanup
	/// and OnMultiuserBattleFinished clear party state.
	/// </summary>
	public static class Sharing
	{
		#region Static readonly category		
		/// <summary>
		/// Three rows of three multipliers: the first two rows mirror each other around 1 and the
		/// third leaves values unchanged. readonly fixes only the outer array reference, so the
		/// inner arrays can still be written.
		/// </summary>
		public static readonly float[][] AgainstValues = new float[3][]
		{
			new float[3] { 0.9f, 1f, 1.1f },
			new float[3] { 1.1f, 1f, 0.9f },
			new float[3] { 1f, 1f, 1f }
		};
		#endregion 
				
		#region Static category		
        public static LocaleCode Locale;
        public static System.DateTime currentDate;

        /// <summary>
        /// Main party indexed by slot. Leader, LeaderIndex, MyPlayerSelf and MakeSelfBeAlive read
        /// slot 0 as the local player, and most lookups below loop over this array directly, so it
        /// must be assigned before they run.
        /// </summary>
        public static PlayerInfo[] Party;
        /// <summary>
        /// Returned by CurrentParty and MyPlayerSelf in place of Party while GetCurrentGamePlayMode
        /// reports Tutorial.
        /// </summary>
        public static PlayerInfo[] TutorialParty;
        /// <summary>
        /// Filled by SetDummyPvPEnemies with one entry per Party slot and emptied by
        /// ReleasePvPEnemies. GetPvPPlayerDefinitionIndex reads it by slot.
        /// </summary>
        public static PlayerInfo[] PvPEnemies;
        public static ServerUser PvPUserInfo;

        /// <summary>
        /// Team-battle roster. While IsMultiuser is set, CurrentParty returns an array copied from
        /// this list, and the revive and death helpers find members by NetworkInfo.SessId.
        /// </summary>
        public static List<PlayerInfo> MultiuserParty = new List<PlayerInfo>();
        /// <summary>
        /// IsMultiuserMasterToMe compares this with MyPlayerSelf using ==.
        /// </summary>
        public static PlayerInfo MultiuserMaster = new PlayerInfo();

        public static int timeLimitCount;
        public static string userEmail;
        public static int roomSessId;
        public static long remoteSessId;

        /// <summary>
        /// Several mode flags may be set together. The priority order in GetCurrentGamePlayMode
        /// decides which mode counts.
        /// </summary>
        public static bool IsMultiuser;
        public static bool IsTutorial;
        public static bool IsInfinityDungeon;

        public static long MultiRoomNo;
        public static string MonthlyCardExpireDate;
        /// <summary>
        /// Rewards and RewardItemIndices are replaced as a whole on each SetRandomRewards or
        /// SetRewards call.
        /// </summary>
        public static RewardInfo[] Rewards;
        public static int[] RewardItemIndices;

        public static Dictionary<int, StageGrade> stageGrades;
        /// <summary>
        /// Maps (difficulty, world, chapter, act, stage) numbers to a grade. Tuple keys compare by
        /// value, so a lookup with the same five ints finds the entry. Created or cleared only in
        /// SetStagesFromServer; until then SetStageGrade ignores input and GetStageGrade has no
        /// dictionary to read.
        /// </summary>
        public static Dictionary<Tuple<int, int, int, int, int>, int> StageAchievement;
        /// <summary>
        /// OnMultiuserBattleFinished leaves IsMultiuser set only when this equals 1.
        /// </summary>
        public static int SceneParameter;
        public static int FoundRaidStageIndex;
        public static bool IsRaidBattle;
        public static RaidCrazyTimeInfo RaidCrazyInfo;
        public static bool IsPvPMode;

        #region Control Type._GoesThrough_SwitchPlayControlType
        /// <summary>
        /// Next-state tables for the three cycle buttons. They stay null until the matching
        /// Make...Transition method runs. Indexing with a state that is not a key throws
        /// KeyNotFoundException in the Switch...BaseOnCurrent methods.
        /// </summary>
        public static Dictionary<PlayControlType, PlayControlType> PlayControlTypeTransition;
        public static Dictionary<TacticsType, TacticsType> TacticsTypeTransition;
        public static Dictionary<GamePlayTimeScale, GamePlayTimeScale> GamePlayTimeScaleTransition;
        #endregion
        #region Lobby/InterLevel_Field
        /// <summary>
        /// Party slot that ResetLobbyBodyPositions places on LobbyManager.PlayerPositions[0]. Later
        /// slots follow it, then the earlier slots wrap around.
        /// </summary>
        public static int LobbyBodyStartIndex;
        #endregion

        public static bool IsFieldBattleMode;
        public static CurrentRankingUser[] currentRankingUser;
        public static PlayerInfo[] rankingPlayerInfo;
        public static SeasonInfoData SeasonInfoData;
        public static RankTableData[] RankTableData;
        /// <summary>
        /// Inclusive point range per rank, parallel to RankTableData and built by MakeRankTable.
        /// </summary>
        private static SimpleRange<int>[] _rankRange;

        public static List<MissionData> MissionData;
        public static List<QuestData> QuestData;
        public static List<AffinityQuestData> AffinityQuestData;

        public static PlayControlType SaveOriginType;

        public static ServerRaidInfo RaidInformation;
        public static int TeamBattleStageIndex;

        public static bool isSuccessSetDate;
        
        public static LoginType LoginTypeValue;

        public static ServerBanner[] eventBanners;
        public static ServerPopupEvent[] eventPopups;
        public static AttendanceEventData AttendanceEventData;

        [System.NonSerialized]
        public static TRShop CurrentPurchasingItem;

        /// <summary>
        /// Per-tutorial progress values. CheckTutorialComplete and SetFlagInagmeTutorial compare
        /// entries with 10000 and index the array directly, so it must be assigned before either
        /// runs.
        /// </summary>
        public static int[] Tutorial = null;

        public static bool isDailyCheck;
        public static int DailyCheckCount;
        
        #region Static public property category		
        /// <summary>
        /// Written by SetCurrentDifficulty and SetCurrentWorld.
        /// </summary>
        public static int CurrentDifficulty = 0;
        public static int CurrentWorld = 0;
		
        public static string InGameHash = string.Empty;
        /// <summary>
        /// AddSubscription appends to this list and HasSubscription scans it.
        /// </summary>
        public static List<string> SubscriptionIds = EmptyList<string>.Value;
        public static bool IsEndInGameTutorial;

        /// <summary>
        /// Owned costumes. SetCostumes refills the list in place and AddCostumes appends to it. All
        /// lookups scan linearly by index.
        /// </summary>
        public static List<ServerCostume> costumes = new List<ServerCostume>();
        #endregion 
		
		#endregion 
		
		#region Static private category		
        public static CurrencyInfo Currency;
        public static ServerEnvironment Environment;
        public static List<ServerMailItem> mailItems;
        public static AchievementRewardHistoryRecord[] AchievementRewardHistoryRecords;

        public static int CurrentAct = 0;
        /// <summary>
        /// Chapter and Stage back CurrentChapter, CurrentStage, ChapterStage and the SetCurrent...
        /// methods, so each alias reads and writes the same value.
        /// </summary>
        public static int Chapter = 0;
        public static int Stage = 0;
        public static int ClearedStageCount = 10;
        /// <summary>
        /// Stack of FrameType values stored as ints; the last element is the top.
        /// </summary>
        public static List<int> FrameStack = new List<int>();
        
        /// <summary>
        /// Cleared at the start of MakeRankTable and set at its end. DidRankTableReceive therefore
        /// reports false during a rebuild, or after one that threw part way.
        /// </summary>
        private static bool _didRankTableInitialize = false;

        public static bool DoesTeamBattleFinishInBonusPlayTime;        
        public static LoginSuccessType isSuccessLogin = LoginSuccessType.Init;
        public static bool isSuccessSetTables = false;
        public static bool isFirstLogin = true;
        public static bool isGuest = true;
        public static int raidStageIndex = 0;
        public static int stagePotionRegenTime = 600;
        public static int battlePotionRegenTime = 600;
        public static int affinityPotionRegenTime = 1800;
        /// <summary>
        /// Product id that HasMonthlyAttendantTicket looks up through HasSubscription.
        /// </summary>
        public static readonly string MonthlyTicket = "com.selvonor.kr.jalrodex.monthly_card_001";
        #endregion 
		
		#region Static public property category	
        public static bool isSceneLoaded = false;
        #region 버튼
        public static bool IsFollowMode = true;
        #region 전술 ProxyState
        /// <summary>
        /// IsAutoSkill and IsManualMode are set as a pair by SwitchPlayControlType. ToggleAutoSkill
        /// and ToggleManualMode flip one flag at a time.
        /// </summary>
        public static bool IsAutoSkill = true;
        public static bool IsManualMode = false;
        #endregion
        #region 전술 ProxyState(내부적 상태임. HUD에 애니매이션 재생할 때 사용됨)
        /// <summary>
        /// Set as an exclusive pair by SwitchTacticsType.
        /// </summary>
        public static bool IsIndividual = false;
        public static bool IsCooperative = true;
        #endregion
        #region 전술 ProxyState(내부적 상태임. HUD에 애니매이션 재생할 때 사용됨)
        /// <summary>
        /// Set as an exclusive pair by SwitchGamePlayTimeScaleType.
        /// </summary>
        public static bool IsBasicTimeScale = true;
        public static bool IsDoubleTimeScale = false;
        #endregion

        /// <summary>
        /// Current states, used as keys into the transition tables. Each value held here must exist
        /// as a key there, or the next cycle step throws.
        /// </summary>
        public static PlayControlType CurPlayControlType = PlayControlType.AutoSkill;
        public static TacticsType CurTacticsType = TacticsType.IsCooperative;
        public static GamePlayTimeScale CurTimeScale = GamePlayTimeScale.Basic;
        public static int changeCountControlType = 0;
        #endregion
        #region 보스 등장 연출에 사용되던 Static member변수들
        public static bool IsMiddleBossStage = false;
        #endregion
        
        #region drityOnlyDungeonCheatingCharacterIndex
        public static bool IsDailyDungeon = false;
        #endregion

        #region PvP 전투 AI
        public static bool IsPvPAIMode = false;
        #endregion

        /// <summary>
        /// Changed only through the helpers below, and only while the mode resolves to TeamBattle.
        /// </summary>
        public static int DeadEnemyCount = 0;
		
		#region 무한던전
        public static int InfinityDungeonCharIndex = -1;
        #endregion	

        #region CurrentChapter index zero-base
        public static float GlobalCoolTime = 0.5f;
        /// <summary>
        /// Alias of Chapter; SetCurrentChapter writes the same field.
        /// </summary>
        public static int CurrentChapter
        {
            get
            {
                return Chapter;
            }
            set
            {
                Chapter = value;
            }
        }

        /// <summary>
        /// Slot 0 of Party, or null when that slot is empty. Needs Party assigned with at least one
        /// slot.
        /// </summary>
        public static PlayerInfo Leader
        {
            get
            {
                if (Party[0] != null) return Party[0];
                return null;
            }
        }

        /// <summary>
        /// Definition index of slot 0, or -1 when that slot is empty, so callers test for -1
        /// instead of null.
        /// </summary>
        public static int LeaderIndex
        {
            get
            {
                if (Party[0] != null) return Party[0].Definition.Index;
                return -1;
            }
        }

        /// <summary>
        /// Alias of Stage; SetCurrentStage and NextStage change the same field.
        /// </summary>
        public static int CurrentStage
        {
            get
            {
                return Stage;
            }
            set
            {
                Stage = value;
            }
        }

        #endregion
		
		#region 팀배틀
        /// <summary>
        /// Multiuser wins over tutorial. With IsMultiuser set, each read returns a new array copied
        /// from MultiuserParty, so assigning a slot in it does not reach the list. Otherwise the
        /// result is TutorialParty in Tutorial mode and Party itself in every other mode.
        /// </summary>
        public static PlayerInfo[] CurrentParty
        {
            get
            {
                if (IsMultiuser)
                {
                    return MultiuserParty.ToArray();
                }

                if (GetCurrentGamePlayMode() == GamePlayMode.Tutorial)
                {
                    return TutorialParty;
                }

                return Party;
            }
        }
        
        /// <summary>
        /// Linear search of Party by Definition.Index that returns the first match or null. It
        /// reads Party only, not CurrentParty, so tutorial and team-battle rosters are not
        /// searched.
        /// </summary>
        public static PlayerInfo GetPlayerInfo(int playerIndex)
        {
            for (int inx = 0; inx < Party.Length; ++inx)
            {
                if (Party[inx].Definition.Index == playerIndex)
                {
                    return Party[inx];
                }
            }

            return null;
        }
        #endregion
        #region 팀배틀
        /// <summary>
        /// True while BattleManager.Instance is not null.
        /// </summary>
        public static bool IsInGame
        {
            get
            {
                return BattleManager.Instance != null;
            }
        }

        /// <summary>
        /// Counts only in TeamBattle mode. For example, with IsRaidBattle and IsMultiuser both set
        /// the mode resolves to Raid and the call does nothing.
        /// </summary>
        public static void IncreaseDeadEnemyCount()
        {
            if (GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
            {
                ++DeadEnemyCount;
            }
        }

        /// <summary>
        /// Same TeamBattle gate as IncreaseDeadEnemyCount. There is no lower bound, so the count
        /// can go below zero.
        /// </summary>
        public static void DecreaseDeadEnemyCount()
        {
            if (GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
            {
                --DeadEnemyCount;
            }
        }

        /// <summary>
        /// Overwrites the count only in TeamBattle mode and ignores the value otherwise.
        /// </summary>
        public static void SetDeadEnemyCount(int deadEnemyCount)
        {
            if (GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
            {
                DeadEnemyCount = deadEnemyCount;
            }
        }

        /// <summary>
        /// Slot 0 of TutorialParty in Tutorial mode, otherwise slot 0 of Party. Unlike
        /// CurrentParty, it never reads MultiuserParty.
        /// </summary>
        public static PlayerInfo MyPlayerSelf
        {
            get
            {
                if (GetCurrentGamePlayMode() == GamePlayMode.Tutorial)
                {
                    return TutorialParty[0];
                }

                return Party[0];
            }
        }

        /// <summary>
        /// Chapter and Stage joined by a dash, e.g. Chapter 2 and Stage 5 give "2-5".
        /// </summary>
        public static string ChapterStage
        {
            get
            {
                return Chapter + "-" + Stage;
            }
        }
        #endregion		

        #region MultiuserMaster		
        public static bool IsMultiuserMasterToMe
        {
            get
            {
                return MyPlayerSelf == MultiuserMaster;
            }
        }
        #endregion

        #region Daily stuff
        /// <summary>
        /// Returns null when Tables.GetChapter returns null for Chapter. Otherwise it returns the
        /// stage definition that Tables.GetStage finds for Stage.
        /// </summary>
        public static TRStage CurrentStageDefinition
        {
            get
            {
                var stageData = Tables.Instance.GetChapter(Sharing.Chapter);
                if (stageData != null)
                {
                    var st = Sharing.Stage;
                    return Tables.Instance.GetStage(st);
                }

                return null;
            }
        }
        #endregion

		/// <summary>
		/// Drops Party and RaidInformation and empties MultiuserParty in place. Keeping the list
		/// object means references to it held elsewhere stay attached. PvPEnemies, the mode flags
		/// and the stage indices are left as they are.
		/// </summary>
		public static void Cleanup()
		{	
			Party = null;
            RaidInformation = null;

            if (MultiuserParty != null)
            {
                MultiuserParty.Clear();
            }
		}
					
        #region Login
        /// <summary>
        /// Uses the stored LoginTypeValue.
        /// </summary>
        public static string GetLoginId()
        {
            return GetLoginId(LoginTypeValue);
        }

        /// <summary>
        /// Reads the user id from the provider that matches loginType: FB.UserId,
        /// Social.localUser.id or KakaoManager.Instance.userID. Any other login type returns the
        /// empty string.
        /// </summary>
        public static string GetLoginId(LoginType loginType)
        {
            string accessToken = string.Empty;
            switch (loginType)
            {
                case LoginType.FaceBook:
                    accessToken = FB.UserId;
                    break;
                case LoginType.Google:
                    accessToken = UnityEngine.Social.localUser.id;
                    break;
                case LoginType.Kakao:
                    accessToken = KakaoManager.Instance.userID;
                    break;
            }

            return accessToken;
        }

        /// <summary>
        /// Resolves the flags in the fixed order PvP, Raid, TeamBattle (IsMultiuser), DailyDungeon,
        /// Tutorial, InfinityDungeon, and falls back to Stage when none is set. Example:
        /// IsMultiuser and IsTutorial both true gives TeamBattle, so the Tutorial branches in
        /// CurrentParty and MyPlayerSelf are not taken.
        /// </summary>
        public static GamePlayMode GetCurrentGamePlayMode()
        {
            if (IsPvPMode)
                return GamePlayMode.PvP;
            else if (IsRaidBattle)
                return GamePlayMode.Raid;
            else if (IsMultiuser)
                return GamePlayMode.TeamBattle;
            else if (IsDailyDungeon)
                return GamePlayMode.DailyDungeon;
            else if (IsTutorial)
                return GamePlayMode.Tutorial;
            else if (IsInfinityDungeon)
                return GamePlayMode.InfinityDungeon;

            return GamePlayMode.Stage;
        }
        #endregion

        #region Event Event
        /// <summary>
        /// Requests the attendance popup when AttendanceEventData exists and either
        /// AttendanceController allows it or doesVisibilityIgnore forces it. Returns whether a
        /// popup was requested. Without AttendanceEventData it returns false even when forced.
        /// </summary>
        public static bool ShowAttendance(bool doesVisibilityIgnore = false)
        {
            if (AttendanceEventData == null)
            {
                return false;
            }
            if (AttendanceController.CanUIAttendacneVisible() || doesVisibilityIgnore)
            {
                PopupControl.Instance.PopupCreation("Attendance");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the daily reward popup only while isDailyCheck is set, and reports whether it did.
        /// </summary>
        public static bool ShowDailyReward()
        {
            if (isDailyCheck)
            {
                PopupControl.Instance.PopupCreation("DailyRewardPopup");                
                return true;
            }
            return false;
        }

        /// <summary>
        /// The daily reward takes precedence: attendance is tried only when no daily reward popup
        /// opened, so at most one of the two is requested per call.
        /// </summary>
        public static void ShowOtherEventPopup()
        {
            if (!ShowDailyReward())
            {
                ShowAttendance();
            }            
        }

        /// <summary>
        /// Picks at most one server popup event to show and otherwise falls back to
        /// ShowOtherEventPopup. The stored "lastTime" date is rewritten at the end, so only the
        /// first call of a calendar day sees valueForToday false. eventPopups must be assigned
        /// before this runs.
        /// </summary>
        public static void ShowPopupEvent()
        {
            ServerPopupEvent[] popups = eventPopups;
            int length = popups.Length;
            ServerPopupEvent showingPopup = null;
            ServerPopupEvent popup = null;
            // Both sides use the current culture's short date format. A culture change between
            // runs therefore makes the strings differ and counts as a new day.
            bool valueForToday = (PlayerPrefs.GetString("lastTime") == System.DateTime.Now.ToShortDateString()); // 하루
            string PrefKey = string.Empty;
            // On the first call of a day, every popup key that already exists is reset to 1 before
            // the scan.
            if(!valueForToday)
            {
                ResetEventPrefKey();
            }
            // Scans the popups in array order and stops at the first pick. A popup whose key
            // exists is chosen only on the first call of a day. A popup with no key is chosen when
            // its display type is one of the three that ShopPopupEventWithEvent can build. On a
            // second call the same day, popups with keys are skipped.
            for (int i = 0; i < length; ++i)
            {
                popup = popups[i];
                PrefKey = "popupEvent" + popup.Index.ToString();
                if (PlayerPrefs.HasKey(PrefKey))
                {
                    if (!valueForToday)
                    {
                        // Marks the chosen popup's key again.
                        PlayerPrefs.SetInt(PrefKey, 1);
                        showingPopup = popup;
                        break;
                    }                    
                }
                else if ((PopupEventDisplayType)popup.DisplayType == PopupEventDisplayType.SingleProduct
                    || (PopupEventDisplayType)popup.DisplayType == PopupEventDisplayType.DoubleProduct
                    || (PopupEventDisplayType)popup.DisplayType == PopupEventDisplayType.SupplyProduct)
                {
                    showingPopup = popup;                   
                    break;
                }                
            }

            if (showingPopup != null)
            {
                // The optional arguments default to true, so the chosen popup shows the invisible
                // button and has relay enabled.
                ShopPopupEventWithEvent(showingPopup);
            }
            else
            {
                ShowOtherEventPopup();
            }
            // Saved after the popup decision, so this call still used the previous day's value.
            PlayerPrefs.SetString("lastTime", System.DateTime.Now.ToShortDateString());
        }

        /// <summary>
        /// Writes 1 to the popupEvent key of each popup that already has one. Popups without a
        /// stored key get none created here.
        /// </summary>
        private static void ResetEventPrefKey()
        {
            ServerPopupEvent[] popups = eventPopups;
            int length = popups.Length;
            ServerPopupEvent popup = null;
            string PrefKey = string.Empty;
            for (int i = 0; i < length; ++i)
            {
                popup = popups[i];
                PrefKey = "popupEvent" + popup.Index.ToString();
                if (PlayerPrefs.HasKey(PrefKey))
                {
                    PlayerPrefs.SetInt(PrefKey, 1);
                }                                
            }
        }

        /// <summary>
        /// Builds the prefab that matches the event's display type, activates it with the event,
        /// and applies the invisible-button and relay settings. Any other display type returns null
        /// and activates nothing.
        /// </summary>
        public static PopupEvent ShopPopupEventWithEvent(ServerPopupEvent currentEvent
            , bool doesInvisibleButtonShow = true
            , bool isRelayPopup = true)
        {
            PopupEvent createdPopup = null;
            // DisplayType is cast to PopupEventDisplayType, so it must match that enum's
            // numbering.
            switch ((PopupEventDisplayType)currentEvent.DisplayType)
            {
                case PopupEventDisplayType.SingleProduct:
                    {                        
                        createdPopup = PopupControl.Instance.EventPopupCreation("PopupEvent").GetComponent<PopupEvent>();                        
                        break;
                    }
                case PopupEventDisplayType.DoubleProduct:
                    {                        
                        createdPopup = PopupControl.Instance.EventPopupCreation("PopupEventDoubleProduct").GetComponent<PopupEvent>();                        
                        break;
                    }
                case PopupEventDisplayType.SupplyProduct:
                    {                        
                        createdPopup = PopupControl.Instance.EventPopupCreation("PopupEventForSupply").GetComponent<PopupEvent>();                        
                        break;
                    }
            }

            if (null != createdPopup)
            {
                createdPopup.Activate(currentEvent);

                if (doesInvisibleButtonShow)
                {
                    createdPopup.ShowInvisibleButton();
                }
                else
                {
                    createdPopup.HideInvisibleButton();                  
                }

                if (isRelayPopup)
                {
                    createdPopup.EnableRelayPopup();
                }
                else
                {
                    createdPopup.DisableRelayPopup();
                }
            }
            return createdPopup;
        }
        #endregion

        #region 멀티유저 배틀
        /// <summary>
        /// Empties the roster and keeps IsMultiuser only if it was already true and SceneParameter
        /// is 1. For example, true with SceneParameter 0 becomes false, and false stays false
        /// whatever SceneParameter holds.
        /// </summary>
        public static void OnMultiuserBattleFinished()
        {
            if (MultiuserParty != null) MultiuserParty.Clear();
            IsMultiuser = IsMultiuser ? Sharing.SceneParameter == 1 : false;
        }
        #endregion

        /// <summary>
        /// Uses CurrentStageDefinition, so Chapter and Stage must resolve to a stage; a null result
        /// reaches CreateRandomRewards.
        /// </summary>
        public static void SetRandomRewards()
        {
            var stage = CurrentStageDefinition;
            CreateRandomRewards(stage);
        }

        public static void SetRandomRewards(int stageIndex)
        {
            var stage = Tables.Instance.GetStage(stageIndex);
            CreateRandomRewards(stage);
        }

        /// <summary>
        /// Builds one random reward for every wave but the last, then a separate list of random
        /// item indices. Both outputs replace Rewards and RewardItemIndices.
        /// </summary>
        private static void CreateRandomRewards(TRStage stage)
        {
            // A stage with 4 waves gets 3 rewards. A stage with no waves gives size -1, which
            // throws OverflowException.
            Rewards = new RewardInfo[stage.Waves.Length - 1];
            if (Rewards == null)
            {
                AppHelper.Quit("Failed: Rewards = new RewardInfo[" + (stage.Waves.Length - 1) + "]");
                return;
            }

            int itemRewardCount = 0;

            for (int inx = 0; inx < Rewards.Length; ++inx)
            {
                // Unity's integer Random.Range excludes its upper bound, so this draws uniformly
                // from 0 to RewardType.Count - 1.
                RewardType type = (RewardType)UnityEngine.Random.Range(0, (int)RewardType.Count);
                // After five Box rewards, the draw also excludes the highest value below Count.
                if (itemRewardCount >= 5) type = (RewardType)UnityEngine.Random.Range(0, (int)RewardType.Count - 1);
                int value = 0;

                switch (type)
                {
                    // Exp and Gold are a tenth of the stage value, truncated: Gold 1234 gives 123,
                    // and Gold 9 gives 0.
                    case RewardType.Exp: value = (int)(stage.Exp * 0.1f); break;
                    case RewardType.Gold: value = (int)(stage.Gold * 0.1f); break;
                    // Picks a random entry of stage.Items, so Items needs at least one element for
                    // a Box reward.
                    case RewardType.Box: value = stage.Items[UnityEngine.Random.Range(0, stage.Items.Length)];
                        ++itemRewardCount;
                        break;
                }

                Rewards[inx] = new RewardInfo(type, value);
            }

            // One entry per stage item, each an independent random pick from stage.Items, so
            // duplicates can occur; items {7, 9} can yield {9, 9}.
            RewardItemIndices = new int[stage.Items.Length];
            if (RewardItemIndices == null)
            {
                AppHelper.Quit("Failed: RewardItemIndices = new int[" + stage.Items.Length + "]");
                return;
            }

            for (int inx = 0; inx < RewardItemIndices.Length; ++inx)
            {
                RewardItemIndices[inx] = stage.Items[UnityEngine.Random.Range(0, stage.Items.Length)];
            }
        }

        /// <summary>
        /// Builds Rewards from the server's wave rewards. Values of type 0 and 1 are recomputed as
        /// a tenth of the stage's Exp or Gold, and the new value is written into the caller's
        /// waveRewards elements as well.
        /// </summary>
        public static void SetRewards(int[] items, ServerWaveReward[] waveRewards)
        {
            var stage = CurrentStageDefinition;

            // In a daily dungeon the stage is fetched by Stage directly, without the chapter
            // lookup that CurrentStageDefinition does.
            if (IsDailyDungeon)
            {
                stage = Tables.Instance.GetStage(Stage);
            }

            Rewards = new RewardInfo[waveRewards.Length];
            if (Rewards == null)
            {
                AppHelper.Quit("Failed: Rewards = new RewardInfo[" + waveRewards.Length + "]");
                return;
            }

            for (int inx = 0; inx < waveRewards.Length; ++inx)
            {
                // Monster kill bonus input
                if (waveRewards[inx].type == 0)
                {
                    waveRewards[inx].value = (int)(stage.Exp * 0.1f);
                }
                else if (waveRewards[inx].type == 1)
                {
                    waveRewards[inx].value = (int)(stage.Gold * 0.1f);
                }

                Rewards[inx] = new RewardInfo((RewardType)waveRewards[inx].type, waveRewards[inx].value);
            }

            // Keeps the caller's array itself, so later writes to items by the caller show up
            // here.
            RewardItemIndices = items;
        }

        /// <summary>
        /// True when any Party slot has that definition index.
        /// </summary>
        public static bool IsParty(int index)
        {
            for (int inx = 0; inx < Party.Length; ++inx)
            {
                if (Party[inx].Definition.Index == index) return true;
            }

            return false;
        }

        /// <summary>
        /// Slot of the first member with that definition index, or -1. GetPartyIndex differs by
        /// matching the object instead.
        /// </summary>
        public static int GetPartyArrayIndex(int index)
        {
            for (int inx = 0; inx < Party.Length; ++inx)
            {
                if (Party[inx].Definition.Index == index) return inx;
            }

            return -1;
        }

        /// <summary>
        /// Clears IsDead on every slot. A null Party is skipped, but each slot must be filled.
        /// </summary>
        public static void MakePartyBeAlive()
        {
            if (Party != null)
            {
                for (int inx = 0; inx < Party.Length; ++inx)
                {
                    Party[inx].IsDead = false;
                }
            }
        }

        /// <summary>
        /// Revives only slot 0, the local player.
        /// </summary>
        public static void MakeSelfBeAlive()
        {
            if (Party != null)
            {
                Party[0].IsDead = false;
            }
        }

        /// <summary>
        /// Revives the first roster member with that SessId and returns whether it was dead before,
        /// so callers can tell a real revival from a no-op. Returns false when nothing matches.
        /// </summary>
        public static bool MakeMultiUserBeAlive(int playerSessId)
        {
            if (MultiuserParty != null)
            {
                for (int inx = 0; inx < MultiuserParty.Count; ++inx)
                {
                    if(MultiuserParty[inx].NetworkInfo.SessId == playerSessId)
                    {
                        bool wasDead = MultiuserParty[inx].IsDead;
                        MultiuserParty[inx].IsDead = false;
                        return wasDead;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true whenever a member matched, including one that was already dead.
        /// </summary>
        public static bool MakeMultiUserBeDead(int playerSessId)
        {
            if (MultiuserParty != null)
            {
                for (int inx = 0; inx < MultiuserParty.Count; ++inx)
                {
                    if (MultiuserParty[inx].NetworkInfo.SessId == playerSessId)
                    {
                        MultiuserParty[inx].IsDead = true;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Slot holding that exact PlayerInfo (compared with ==), or -1.
        /// </summary>
        public static int GetPartyIndex(PlayerInfo playerSelf)
        {
            for (int inx = 0; inx < Party.Length; ++inx)
            {
                if (Party[inx] == playerSelf) return inx;
            }

            return -1;
        }

        /// <summary>
        /// Reads CurrentParty, so the slot numbering follows the roster for the current mode and
        /// may come from a fresh copy of MultiuserParty.
        /// </summary>
        public static int GetPartyPlayerDefinitionIndex(int index)
        {
            return CurrentParty[index].Definition.Index;
        }

        /// <summary>
        /// SessId of the first roster member whose Body reports IsLocalPlayer, or -1. Each member
        /// checked before the match needs a Body.
        /// </summary>
        public static int GetLocalPlayerSessId()
        {
            for (int inx = 0; inx < MultiuserParty.Count; ++inx)
            {
                if (MultiuserParty[inx].Body.IsLocalPlayer) return MultiuserParty[inx].NetworkInfo.SessId;
            }

            return -1;
        }

        public static int GetPvPPlayerDefinitionIndex(int index)
        {
            return PvPEnemies[index].Definition.Index;
        }

        /// <summary>
        /// Rotates the party onto the lobby spots so that LobbyBodyStartIndex lands on
        /// PlayerPositions[0]. With 3 slots and start 1: slot 1 goes to position 0, slot 2 to 1,
        /// and slot 0 to 2. A slot without a LobbyBody is skipped but still uses up a position.
        /// </summary>
        public static void ResetLobbyBodyPositions()
        {
            int partyIndex = 0;
            for (int inx = LobbyBodyStartIndex; inx < Party.Length; ++inx)
            {
                if (Party[inx].LobbyBody != null)
                    Party[inx].LobbyBody.Transform.position = LobbyManager.PlayerPositions[partyIndex];
                ++partyIndex;
            }

            for (int inx = 0; inx < LobbyBodyStartIndex; ++inx)
            {
                if (Party[inx].LobbyBody != null)
                    Party[inx].LobbyBody.Transform.position = LobbyManager.PlayerPositions[partyIndex];
                ++partyIndex;
            }

            // The start slot's LobbyBody must exist, since its camera pivots are set last.
            Party[LobbyBodyStartIndex].LobbyBody.SetCameraPivots();
        }

        public static void SetPvPEnemyUserInfo(ServerUser user)
        {
            PvPUserInfo = user;
        }

        /// <summary>
        /// Builds PvP opponents that mirror Party slot by slot. Each copy gets the same mount
        /// costume and weapon costume, costume effects 1 and 2 set to -1, Initialize with the
        /// slot's definition index and Level, and fresh copies of the equipped items.
        /// </summary>
        public static void SetDummyPvPEnemies()
        {
            PvPEnemies = new PlayerInfo[Party.Length];

            if (PvPEnemies == null)
            {
                AppHelper.Quit("Failed: PvPEnemies = new PlayerInfo[" + Party.Length + "]");
                return;
            }

            for (int inx = 0; inx < PvPEnemies.Length; ++inx)
            {
                PvPEnemies[inx] = new PlayerInfo();

                PvPEnemies[inx].SetMountCostumeIndex(Party[inx].MountCostumeIndex);
                PvPEnemies[inx].SetMountCostumeWeaponIndex(Party[inx].MountCostumeWeaponIndex);

                PvPEnemies[inx].SetupCostumeEffect(1, -1);
                PvPEnemies[inx].SetupCostumeEffect(2, -1);

                if (PvPEnemies[inx] == null)
                {
                    AppHelper.Quit("Failed: PvPEnemies[" + inx + "] = new PlayerInfo()");
                    return;
                }

                // 케릭터. 인덱스, 레벨
                int level = 0;
                // When Initialize fails the app quits and returns, leaving later slots null.
                if (!PvPEnemies[inx].Initialize(Party[inx].Definition.Index, level, Party[inx].Level, 0, 1, 0))
                {
                    AppHelper.Quit();
                    return;
                }

                // Item types 0 to 4 are walked by casting the counter. Each copy keeps the
                // definition and level, and ReleasePvPEnemies releases the same five types.
                for (int subinx = 0; subinx < 5; ++subinx)
                {
                    var item = Party[inx].GetItem((ItemType)subinx);
                                        
                    if (item != null)
                    {
                        Item newItem = new Item(item.Definition);
                        newItem.Set(0, item.Level, 0);
                        PvPEnemies[inx].EquipItem(newItem);
                    }
                }
            }
        }

        #region Stage grade
        /// <summary>
        /// Refreshes the current stage index through StageHelper first. It then rebuilds
        /// StageAchievement from scratch, so a stage missing from _stages loses any grade it had.
        /// </summary>
        public static void SetStagesFromServer(ServerStage[] _stages)
        {
            StageHelper.UpdateCurrentStageIndex();

			if (StageAchievement == null)
				StageAchievement = new Dictionary<Tuple<int, int, int, int, int>, int>();
			else
				StageAchievement.Clear();

            for (int inx = 0; inx < _stages.Length; inx++)
            {
                SetStageGrade(_stages[inx]);
            }
        }
		
		/// <summary>
		/// Writes grade 3 for every mix of difficulty 1–3, world 1, chapter 1–6, act 1–7 and stage
		/// 1–7: 3 × 1 × 6 × 7 × 7 = 882 entries. Before StageAchievement exists, SetStageGrade
		/// returns at once and nothing is written.
		/// </summary>
		private static void MakeAllStageAcievementFill()
		{
			int __test_clearstages = 0;
			for (int __dif = 1; __dif <= 3; ++__dif)
			{
				for (int __world = 1; __world <= 1; ++__world)
				{
					for (int __chap = 1; __chap <= 6; ++__chap)
					{
						for (int __act = 1; __act <= 7; ++__act)
						{
							for (int __stage = 1; __stage <= 7; ++__stage)
							{
								SetStageGrade(new ServerStage() { difficulty = __dif, worldIndex = __world, chapterIndex = __chap, actIndex = __act, stageIndex = __stage, grade = 3 });
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Inserts or overwrites, so a later entry with the same five numbers replaces the earlier
        /// grade. Ignored while StageAchievement is null.
        /// </summary>
        public static void SetStageGrade(ServerStage stageInfo)
        {
			if (StageAchievement == null)
				return;
			
			var key = new Tuple<int, int, int, int, int>(stageInfo.difficulty, stageInfo.worldIndex, stageInfo.chapterIndex, stageInfo.actIndex, stageInfo.stageIndex);
			if (StageAchievement.ContainsKey(key))
			{
				StageAchievement[key] = stageInfo.grade;
			}
			else
			{
				StageAchievement.Add(key, stageInfo.grade);
			}
        }
        /// <summary>
        /// Gets the difficulty from the stage index through StageHelper.GetStageDifficulty.
        /// </summary>
        public static int GetStageGradeFromStageIndex(int stageIndex)
        {
            return GetStageGradeFromStageIndex(StageHelper.GetStageDifficulty(stageIndex), stageIndex);
        }
        /// <summary>
        /// Splits a packed stage index into world, chapter and act with StageHelper. The stage
        /// index itself is passed as the stage part.
        /// </summary>
        public static int GetStageGradeFromStageIndex(int difficulty, int stageIndex)
        {
            return GetStageGradeFromPackIndex(difficulty,
                StageHelper.GetWorldIndexFromStageIndex(stageIndex),
                StageHelper.GetChapterIndexFromStageIndex(stageIndex),
                StageHelper.GetActIndexFromStageIndex(stageIndex),
                stageIndex);
        }

        /// <summary>
        /// Turns each packed index into the number used in StageAchievement keys, so these lookups
        /// match the numbering that SetStageGrade receives from the server.
        /// </summary>
        public static int GetStageGradeFromPackIndex(int difficulty, int worldIndex, int chapterIndex, int actIndex, int stageIndex)
        {
            int __worldNumber = StageHelper.GetWorldNumberFromPack(worldIndex);
			int __chapNumber = StageHelper.GetChapterNumberFromPack(chapterIndex);
			int __actNumber = StageHelper.GetActNumberFromPack(actIndex);
			int __stageNumber = StageHelper.GetStageNumberFromPack(stageIndex);

			int __achievement = GetStageGrade(difficulty, __worldNumber, __chapNumber, __actNumber, __stageNumber);

            return __achievement;
        }

        /// <summary>
        /// Returns the stored grade, or 0 when the key is absent, because TryGetValue sets the out
        /// value to default. A grade of 0 and a missing entry therefore look the same to callers.
        /// </summary>
        public static int GetStageGrade(int difficulty, int worldNumber, int chapterNumber, int actNumber, int stageNumber)
        {
            int __achievement = 0;
			bool __result = false;

            __result = StageAchievement.TryGetValue(new Tuple<int, int, int, int, int>(difficulty, worldNumber, chapterNumber, actNumber, stageNumber), out __achievement);

			if (!__result)
			{
				DebugStageText("no stage achievement data");
			}

			return __achievement;
        }
        
        public static void DebugStageText(string title)
        {
        }
        #endregion

        /// <summary>
        /// Refills the existing list with the server array in order. The list object is kept, so
        /// references to it stay attached.
        /// </summary>
        public static void SetCostumes(ServerCostume[] _costumes)
        {
            costumes.Clear();
            int __size = _costumes.Length;

            if (costumes == null)
            {
                AppHelper.Quit("Failed: ServerCostume = new ServerCostume[" + costumes.Count + "]");
                return;
            }

            for (int inx = 0; inx < __size; inx++)
            {
                costumes.Add(_costumes[inx]);
            }
        }

        /// <summary>
        /// First owned costume with that index, or null.
        /// </summary>
        public static ServerCostume GetPossessedCostume(int costumeIndex)
        {
            for (int inx = 0; inx < costumes.Count; inx++)
            {
                if (costumes[inx].index == costumeIndex)
                {
                    return costumes[inx];
                }
            }

            return null;
        }

        /// <summary>
        /// Same answer as IsExistCostume; both stop at the first match.
        /// </summary>
        public static bool HasCostume(int costumeIndex)
        {
            for (int inx = 0; inx < costumes.Count; inx++)
            {
                if (costumes[inx].index == costumeIndex)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Appends without a duplicate check. If an index appears twice, the lookups return the
        /// first one.
        /// </summary>
        public static void AddCostumes(ServerCostume _costume)
        {
            if (costumes != null)
            {
                costumes.Add(_costume);
            }
        }

        public static bool IsExistCostume(int costumeIndex)
        {
            bool isSuccess = false;
            int size = costumes.Count;

            for (int i = 0; i < size; i++)
            {
                if (costumes[i].index == costumeIndex)
                {
                    isSuccess = true;
                    break;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Releases item types 0–4 on each non-null enemy before dropping it, then nulls the array.
        /// When PvPEnemies is already null, a call does nothing.
        /// </summary>
        public static void ReleasePvPEnemies()
        {
            if (PvPEnemies != null)
            {
                for (int inx = 0; inx < PvPEnemies.Length; ++inx)
                {
                    if (PvPEnemies[inx] != null)
                    {
                        for (int subinx = 0; subinx < 5; ++subinx)
                        {
                            PvPEnemies[inx].ReleaseItem((ItemType)subinx);
                        }
                        PvPEnemies[inx] = null;
                    }
                }
                PvPEnemies = null;
            }
        }

        #region 랭킹
        /// <summary>
        /// Needs SeasonInfoData and its season; DidSeasonInfoReceive reports whether the first has
        /// arrived.
        /// </summary>
        public static string GetSeasonName()
        {
            return SeasonInfoData.season.name;
        }

        /// <summary>
        /// A rank out of range returns the empty string instead of throwing, unlike GetRankMinPoint
        /// and GetRankMaxPoint.
        /// </summary>
        public static string GetRankNameFromTable(int rank)
        {
            if (rank < 0 || rank >= RankTableData.Length)
            {
                return string.Empty;
            }
            return RankTableData[rank].Name;
        }

        /// <summary>
        /// Indexes _rankRange directly, so MakeRankTable must have run and rank must lie within its
        /// bounds.
        /// </summary>
        public static int GetRankMinPoint(int rank)
        {
            return _rankRange[rank].Min;
        }

        public static int GetRankMaxPoint(int rank)
        {
            return _rankRange[rank].Max;
        }

        /// <summary>
        /// Turns each rank's Point into an inclusive range that ends one below that Point and
        /// starts just after the previous range. Points 100, 300, 600 give 0–99, 100–299 and
        /// 300–599. If a Point is not above the previous one, the range's Max falls below its Min.
        /// </summary>
        public static void MakeRankTable(RankTableData[] data)
        {
            _didRankTableInitialize = false;

            // The arrays are sized on the first call and again whenever the number of ranks changes.
            if (RankTableData == null || _rankRange == null || _rankRange.Length != data.Length)
            {
                RankTableData = new RankTableData[data.Length];
                _rankRange = new SimpleRange<int>[data.Length];
            }

            int previousStep = 0;
            int currentStep = 0;

            for (int i = 0; i < data.Length; i++)
            {
                // A fresh SimpleRange per rank, so the ranges never share an object.
                _rankRange[i] = new SimpleRange<int>();

                currentStep = data[i].Point - 1;

                _rankRange[i].Min = previousStep;
                _rankRange[i].Max = currentStep;

                previousStep = _rankRange[i].Max + 1;
            }

            // Keeps the caller's array itself, not a copy.
            RankTableData = data;
            _didRankTableInitialize = true;
        }

        public static bool DidRankTableReceive()
        {
            return RankTableData != null && _didRankTableInitialize;
        }

        public static bool DidSeasonInfoReceive()
        {
            return null != SeasonInfoData;
        }

        /// <summary>
        /// Index of the first range that contains the point. A point in no range falls back to rank
        /// 0.
        /// </summary>
        public static int GetRank(int point)
        {
            for (int inx = 0; inx < _rankRange.Length; ++inx)
            {
                if (_rankRange[inx].IsInRange(point))
                {
                    return inx;
                }
            }
            return 0;
        }

        public static int GetRankMinBaseOnPoint(int point)
        {
            return _rankRange[GetRank(point)].Min;
        }

        public static int GetRankMaxBaseOnPoint(int point)
        {
            return _rankRange[GetRank(point)].Max;
        }

        /// <summary>
        /// How far the point lies through its rank's range: in range 100–299, point 200 gives 100 /
        /// 199 ≈ 0.503. A point in no range is measured against rank 0's range.
        /// </summary>
        public static float GetRatioBeseOnPoint(int point)
        {
            int min = GetRankMinBaseOnPoint(point);
            int max = GetRankMaxBaseOnPoint(point);

            return (float)(point - min) / (float)(max - min);
        }
        #endregion
        #region HUD+행동 매니메이션 
        #region 유저입력 Prefs값 바꾸는 함수들

		/// <summary>
		/// Flips only IsAutoSkill; CurPlayControlType and IsManualMode are left alone.
		/// </summary>
		public static void ToggleAutoSkill()
		{
            IsAutoSkill = !IsAutoSkill;
		}

		public static void ToggleManualMode()
		{
            IsManualMode = !IsManualMode;
		}
        
        
        /// <summary>
        /// Manual sets manual on and auto-skill off, AutoMove sets both off, and AutoSkill sets
        /// auto-skill on and manual off. Any other value leaves both flags unchanged.
        /// </summary>
        public static void SwitchPlayControlType(PlayControlType controlType)
        {
            switch (controlType)
            {
                case PlayControlType.Manual:
                    IsAutoSkill = false;
                    IsManualMode = true;
                    break;
                case PlayControlType.AutoMove:
                    IsAutoSkill = false;
                    IsManualMode = false;
                    break;
                case PlayControlType.AutoSkill:
                    IsAutoSkill = true;
                    IsManualMode = false;
                    break;
            }
        }

        /// <summary>
        /// Individual and IsCooperative each set their own flag and clear the other. Any other
        /// value changes nothing.
        /// </summary>
        public static void SwitchTacticsType(TacticsType type)
        {
            switch (type)
            {
                case TacticsType.Individual:
                    IsIndividual = true;
                    IsCooperative = false;
                    break;
                case TacticsType.IsCooperative:
                    IsIndividual = false;
                    IsCooperative = true;
                    break;
            }
        }

        /// <summary>
        /// Basic and Duble each set their own flag and clear the other. Any other value changes
        /// nothing.
        /// </summary>
        public static void SwitchGamePlayTimeScaleType(GamePlayTimeScale type)
        {
            switch (type)
            {
                case GamePlayTimeScale.Basic:
                    IsBasicTimeScale = true;
                    IsDoubleTimeScale = false;
                    break;
                case GamePlayTimeScale.Duble:
                    IsBasicTimeScale = false;
                    IsDoubleTimeScale = true;
                    break;
            }
        }
        #endregion
        #region 상태 순환
        /// <summary>
        /// Moves CurPlayControlType one step through the transition table, applies its flags and
        /// saves it to PlayerPrefs. Stage, DailyDungeon and InfinityDungeon share
        /// "StageControlType", while TeamBattle and Raid have their own keys. PvP and Tutorial keep
        /// the default, so they also write "StageControlType".
        /// </summary>
        public static void SwitchPlayControlTypeBaseOnCurrent()
        {
            CurPlayControlType = PlayControlTypeTransition[CurPlayControlType];
            SwitchPlayControlType(CurPlayControlType);
            string prefsString = "StageControlType";
            switch (Sharing.GetCurrentGamePlayMode())
            {
                case GamePlayMode.Stage:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                    prefsString = "StageControlType";
                    break;
                case GamePlayMode.TeamBattle:
                    prefsString = "TeamBattleControlType";
                    break;
                case GamePlayMode.Raid:
                    prefsString = "RaidControlType";
                    break;
            }
            PlayerPrefs.SetInt(prefsString, (int)CurPlayControlType);
            
        }

        /// <summary>
        /// Same pattern as the control-type cycle, with keys "StageTacticsType",
        /// "TeamBattleTacticsType" and "RaidTacticsType". PvP and Tutorial fall back to the stage
        /// key.
        /// </summary>
        public static void SwitchTacticsTypeBaseOnCurrent()
        {
            CurTacticsType = TacticsTypeTransition[CurTacticsType];
            SwitchTacticsType(CurTacticsType);
            string prefsString = "StageTacticsType";
            switch (Sharing.GetCurrentGamePlayMode())
            {
                case GamePlayMode.Stage:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                    prefsString = "StageTacticsType";
                    break;
                case GamePlayMode.TeamBattle:
                    prefsString = "TeamBattleTacticsType";
                    break;
                case GamePlayMode.Raid:
                    prefsString = "RaidTacticsType";
                    break;
            }
            PlayerPrefs.SetInt(prefsString, (int)CurTacticsType);
        }

        /// <summary>
        /// Unlike the other two cycles, it saves under a single key for every mode.
        /// </summary>
        public static void SwitchGamePlayTimeScaleOnCurrent()
        {
            CurTimeScale = GamePlayTimeScaleTransition[CurTimeScale];
            SwitchGamePlayTimeScaleType(CurTimeScale);
            PlayerPrefs.SetInt("GamePlayTimeScale", (int)CurTimeScale);
        }
                
        /// <summary>
        /// Builds the cycle Manual → AutoSkill → Manual. Each call makes a new dictionary, so
        /// calling it again does not hit Add's duplicate-key exception.
        /// </summary>
        public static void MakePlayControlStateTransition()
        {
            PlayControlTypeTransition = new Dictionary<PlayControlType, PlayControlType>();
            PlayControlTypeTransition.Add(PlayControlType.Manual, PlayControlType.AutoSkill);
            PlayControlTypeTransition.Add(PlayControlType.AutoSkill, PlayControlType.Manual);
        }

        /// <summary>
        /// Builds the cycle Individual → IsCooperative → Individual as a new dictionary each time.
        /// </summary>
        public static void MakeTacticsStateTransition()
        {
            TacticsTypeTransition = new Dictionary<TacticsType, TacticsType>();
            TacticsTypeTransition.Add(TacticsType.Individual, TacticsType.IsCooperative);
            TacticsTypeTransition.Add(TacticsType.IsCooperative, TacticsType.Individual);
        }

        /// <summary>
        /// Builds the cycle Basic → Duble → Basic as a new dictionary each time.
        /// </summary>
        public static void MakeGamePlayTimeScaleTransition()
        {
            GamePlayTimeScaleTransition = new Dictionary<GamePlayTimeScale, GamePlayTimeScale>();
            GamePlayTimeScaleTransition.Add(GamePlayTimeScale.Basic, GamePlayTimeScale.Duble);
            GamePlayTimeScaleTransition.Add(GamePlayTimeScale.Duble, GamePlayTimeScale.Basic);
        }
        #endregion
        #endregion
        #region FrameStack

        public static void FramePush(FrameType frameTarget)
        {
            FrameStack.Add((int)frameTarget);
        }

        /// <summary>
        /// Destroys the top frame's lobby panel before removing its entry, because FrameTop must
        /// read the entry first. An empty stack is left alone.
        /// </summary>
        public static void FramePop()
        {
            if (FrameStack.Count <= 0)
            {
                return;
            }

            DestroyFrame(FrameTop());
            FrameStack.RemoveAt(FrameStack.Count - 1);
        }

        /// <summary>
        /// Needs a non-empty stack, since index -1 throws; FramePop checks the count first.
        /// </summary>
        public static FrameType FrameTop()
        {
            return (FrameType)FrameStack[FrameStack.Count - 1];
        }

        /// <summary>
        /// Leaves exactly one Lobby entry, so FrameTop works after it. The panels of the removed
        /// frames are not destroyed here.
        /// </summary>
        public static void FrameClear()
        {
            FrameStack.Clear();
            FramePush(FrameType.Lobby);
        }

        /// <summary>
        /// Destroys the matching LobbyManager panel and nulls its field. That panel must exist, and
        /// types without a case, such as Lobby, do nothing. Unity carries out Object.Destroy at the
        /// end of the frame, while the field is cleared at once.
        /// </summary>
        public static void DestroyFrame(FrameType target)
        {
            switch (target)
            {
                case FrameType.Shop:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.Shop.gameObject);
                    LobbyManager.Instance.Shop = null;
                    break;
                case FrameType.Costume:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.Costume.gameObject);
                    LobbyManager.Instance.Costume = null;
                    break;
                case FrameType.Affinity:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.AffinityTalk.gameObject);
                    LobbyManager.Instance.AffinityTalk = null;
                    break;
                case FrameType.DailyDungeon:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.DailyDungeon.gameObject);
                    LobbyManager.Instance.DailyDungeon = null;
                    break;
                case FrameType.TeamBattleModeSelect:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.LobbyTeamBattle.gameObject);
                    LobbyManager.Instance.LobbyTeamBattle = null;
                    break;
                case FrameType.LobbyRaid:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.LobbyRaid.gameObject);
                    LobbyManager.Instance.LobbyRaid = null;
                    break;
                case FrameType.PvP:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.PvP.gameObject);
                    LobbyManager.Instance.PvP = null;
                    break;
                case FrameType.Mission:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.Mission.gameObject);
                    LobbyManager.Instance.Mission = null;
                    break;
                case FrameType.Blacksmith:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.BlackSmith.gameObject);
                    LobbyManager.Instance.BlackSmith = null;
                    break;
                case FrameType.Friend:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.Friends.gameObject);
                    LobbyManager.Instance.Friends = null;
                    break;                    
                case FrameType.Quest:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.Quest.gameObject);
                    LobbyManager.Instance.Quest = null;
                    break;
                case FrameType.Adventure:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.Adventure.gameObject);
                    LobbyManager.Instance.Adventure = null;
                    break;
                case FrameType.Gotcha:
                    UnityEngine.Object.Destroy(LobbyManager.Instance.Gotcha.gameObject);
                    LobbyManager.Instance.Gotcha = null;
                    break;
            }
        }
        #endregion
        #endregion     

        #region 수정 9.27      
        public static void SetCurrentDifficulty(int difficulty)
        {
            CurrentDifficulty = difficulty;
        }

        public static void SetCurrentWorld(int worldIndex)
        {
            CurrentWorld = worldIndex;
        }

        /// <summary>
        /// Returns the value just stored in Chapter, so a call can be used inline.
        /// </summary>
        public static int SetCurrentChapter(int chapterIndex)
        {
            return Chapter = chapterIndex;
        }

        public static int SetCurrentStage(int stageIndex)
        {
            return Stage = stageIndex;
        }

        public static void SetCurrentAct(int actIndex)
        {
            CurrentAct = actIndex;
        }

        /// <summary>
        /// Moves Stage forward by one only. Chapter and act are not adjusted.
        /// </summary>
        public static void NextStage()
        {
            Stage++;
        }

        /// <summary>
        /// Stores stageIndex in raidStageIndex and returns it unchanged.
        /// </summary>
        public static int GetRaidStageIndex(int stageIndex)
        {

            int Difficulty = stageIndex / 10000000;

            switch (Difficulty)
            {
                case (int)RaidGradeArray.A:
                    break;
            }

            raidStageIndex = stageIndex;
            return stageIndex;
        }

        public static int GetDailyStageIndex()
        {
            return Stage;
        }

        /// <summary>
        /// True only when every entry equals 10000, so an empty array counts as complete.
        /// </summary>
        public static bool CheckTutorialComplete()
        {
            for (int i = 0; i < Tutorial.Length; ++i)
            {
                if (Tutorial[i] != 10000) return false;
            }
            return true;                               
        }

        /// <summary>
        /// Adds an id only when it is not already in SubscriptionIds.
        /// </summary>
        public static void AddSubscription(string subscription)
        {
            if (!HasSubscription(subscription))
            {
                SubscriptionIds.Add(subscription);
            }
        }

        public static bool HasSubscription(string subscription)
        {
            for (int i = 0; i < SubscriptionIds.Count; ++i)
            {
                // string.Equals here is ordinal and case-sensitive.
                if (SubscriptionIds[i].Equals(subscription))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool HasMonthlyAttendantTicket()
        {
            return HasSubscription(MonthlyTicket);
        }
        
        /// <summary>
        /// Decided by Tutorial[0] alone: 10000 sets IsEndInGameTutorial, and any other value clears
        /// it.
        /// </summary>
        public static void SetFlagInagmeTutorial(int saveIndex)
        {
            if (Tutorial[0] != 10000)
            {
                IsEndInGameTutorial = false;               
            }
            else
            {
                IsEndInGameTutorial = true;
            }
        }

        public static string GetKindOfMoney()
        {
            switch (Currency)
            {
                case CurrencyInfo.KOREA:
                    // The escaped backslash makes the KOREA prefix "KR\". Any other currency gets
                    // the empty string.
                    return "KR\\";
                case CurrencyInfo.HK:
                    return "HK$ ";
            }
            return string.Empty;
        }

        /// <summary>
        /// Finds the first record whose chapterIndex matches and whose boxIndex equals stepIndex,
        /// and reports whether its status is 1. A null or empty history, no match, or any other
        /// status gives false.
        /// </summary>
        public static bool DidAchievementRewardReceive(int difficulty, int worldIndex, int chapterIndex, int stepIndex)
        {
            if (AchievementRewardHistoryRecords == null)
            {
                return false;
            }
            if (AchievementRewardHistoryRecords.Length == 0)
            {
                return false;
            }
            AchievementRewardHistoryRecord __finded = Array.Find(AchievementRewardHistoryRecords, r => ((r.chapterIndex == chapterIndex) && (r.boxIndex == stepIndex)));
            if (__finded == null)
            {
                return false;
            }
            if (__finded.status == 1)
            {
                return true;
            }

            return false;
        }

        #endregion                
        /// <summary>
        /// Value type of stageGrades, holding one int-to-int Grade dictionary.
        /// </summary>
        public class StageGrade
        {

            public Dictionary<int, int> Grade;

        }
    }
}
