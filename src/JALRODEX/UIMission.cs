/*
 * Builds and maintains the scrollable mission list on the lobby's mission screen, split into
 * daily, weekly and accumulated tabs. Each list build walks Sharing.MissionData and points the
 * shared _currentMissionData cursor at one entry at a time, so the GetMission* helpers can read it
 * and fill a UIMissionRecord prefab instance. The finished records are ranked by claim state, then
 * re-parented under _missionTransform in sorted order, and per-tab "new" badges are lit. Reward
 * claims are a two-step exchange: RequestReward stores the mission index and calls the server, and
 * ReceivedReward later builds the reward popup from that stored index. The three small tab classes
 * at the end forward tab clicks to the matching Show method.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JALRODEX
{
	public class UIMission : MonoBehaviour
	{
		public UnityEngine.UI.Image  UI_NPC 			=null;
		public UnityEngine.UI.Image  UI_FRAME_BACE 		=null;
		public UnityEngine.UI.Image  UI_INNER_FRAME 	=null;
		public UnityEngine.UI.Image  UI_SORT_BTN 		=null;


		/// <summary>
		/// Stage-achievement counters hold only 0 or 1 (see DeriveValueFromCurrentRecord), so one
		/// clear is enough for those missions.
		/// </summary>
		private const int StageAchievementClearValue = 1;
		/// <summary>
		/// Fixed length of _rewardTypeIcons; (int)CommonRewardType values are used as indexes into
		/// it.
		/// </summary>
		private const int MaxMissionRewardTypeCount = 12;

		[SerializeField]
		private UITabController _uiTabController = null;
		[SerializeField]
		private GameObject _uiMissionListPrefab = null;
		[SerializeField]
		private RectTransform _missionTransform = null;
		[SerializeField]
		private ScrollRect _missionListScrollRect = null;
		[SerializeField]
		private Text _sortButton = null;
		[SerializeField]
		private Text _tabDesc = null;

		// UI - UI - UI - UI - UI - UI - UI - UI - UI

		[SerializeField]
		private Image _expGaugeBar = null;
		[SerializeField]
		private Text _userLevelTitle = null;
		[SerializeField]
		private Text _userLevel = null;
		[SerializeField]
		private Text _userExpTitle = null;
		[SerializeField]
		private Text _userExp = null;

		[SerializeField]
		private GameObject[] _newFlag = null;

		/// <summary>
		/// Indexed by (int)PlayType; the slots are filled in Start.
		/// </summary>
		private Sprite[] _categoryIcons = new Sprite[4];
		private Sprite[] _rewardTypeIcons = new Sprite[MaxMissionRewardTypeCount];
		
		private MissionManager _missionMan;

		private int SortOrderType = 0;
		/// <summary>
		/// Records built by the latest CreateMissionList, in creation order; Sort reads this list,
		/// not the transform's children.
		/// </summary>
		private List<UIMissionRecord> _missionList = new List<UIMissionRecord>();

		//----------------------------------

		private Table missionTable = null;
		/// <summary>
		/// Set by RequestReward and read by GetThisTimeClearReward once the server answers, so the
		/// popup shows the reward of the claimed mission.
		/// </summary>
		private int _requestedMissionIndex = 0;

		/// <summary>
		/// Cursor shared by every GetMission* helper and by DidReceiveReward and DidMissionAchieve;
		/// it must point at the wanted entry before CreateMissionRecord is called.
		/// </summary>
		private MissionData _currentMissionData = null;
		private TRMission _currentTRMission = null;

		private bool isActivated = false;

		/// <summary>
		/// One rank per PlayType value up to Growth; filled by SetSortOrder and copied onto each
		/// record in CreateMissionRecord.
		/// </summary>
		private int[] SortOrder = new int[(int)PlayType.Growth + 1];

		private MissionCategory _currentTabState;
		/// <summary>
		/// Static, so other screens can read whether any reward is waiting without holding this
		/// component; set by CheckMissionsForNewFlag.
		/// </summary>
		public static bool NewFlag = false;

		public MissionCategory CurrentTabState
		{
			get { return _currentTabState; }
		}

		void Awake()
		{
			_missionMan = MissionManager.Instance;
		}

		/// <summary>
		/// Shows the screen: applies the current language's font, hides the lobby characters,
		/// clears the tab badges and asks the server to refresh the mission data; the list itself
		/// is not built here.
		/// </summary>
		public void Activate()
		{
			// 현재 폰트에 맞는 폰트로 교체.
			SetFont();

			_userLevelTitle.text = Tables.Instance.GetString(662);// "term - level - title";
			Players.ShowLobbyBodies(false);
			this.isActivated = true;
			this.gameObject.SetActive(true);
			TurnOffAllNewFlag();

			HttpManager.Instance.CallRefreshMissionList();
		}

		/// <summary>
		/// Resets to the Daily tab and destroys the rows, so the next opening starts clean, then
		/// stops RefreshMissionList from running on lobby inventory refreshes.
		/// </summary>
		public void Deactivate()
		{
			this._currentTabState = MissionCategory.Daily;
			this._uiTabController.ChangeTab(0);
			this.RemoveMissionList();
			this.gameObject.SetActive(false);
			LobbyManager.Instance.RemoveRefreshInventoryEvent(RefreshMissionList);
		}

		void OnEnable()
		{
			AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.Mission);
		}

		void OnDisable()
		{
			AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.Mission);
		}
		

		private string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}
		
		/// <summary>
		/// Each Show method sets the description text, records the tab in _currentTabState (read by
		/// RefreshMissionList and CreateMissionRecord), highlights tab 0, 1 or 2, and rebuilds the
		/// rows for that category.
		/// </summary>
		public void ShowDailyMissionList()
		{
			this._tabDesc.text = GetStringFromTable(26601);

			this._currentTabState = MissionCategory.Daily;
			this._uiTabController.ChangeTab(0);
			this.RemoveMissionList();
			this.CreateMissionList(MissionCategory.Daily);
		}

		public void ShowWeelyMissionList()
		{
			this._tabDesc.text = GetStringFromTable(26602);

			this._currentTabState = MissionCategory.Weekly;
			this._uiTabController.ChangeTab(1);
			this.RemoveMissionList();
			this.CreateMissionList(MissionCategory.Weekly);
		}

		/// <summary>
		/// The accumulated tab has no description, so the text is cleared.
		/// </summary>
		public void ShowAccumMissionList()
		{
			this._tabDesc.text = string.Empty;

			this._currentTabState = MissionCategory.Accum;
			this._uiTabController.ChangeTab(2);
			this.RemoveMissionList();
			this.CreateMissionList(MissionCategory.Accum);
		}

		/// <summary>
		/// Rebuilds the rows for whichever tab is currently shown.
		/// </summary>
		public void RefreshMissionList()
		{
			this.RemoveMissionList();
			this.CreateMissionList(this._currentTabState);
		}

		/// <summary>
		/// ミッションリストを削除
		/// </summary>
		private void RemoveMissionList()
		{
			_missionTransform.gameObject.SetActive(false);
			// Destroy is deferred to the end of the frame, so childCount stays the same during the
			// loop and indexing by i reaches every child.
			for(int i=0;i<_missionTransform.childCount;i++)
			{
				Transform child = _missionTransform.GetChild (i);
				GameObject.Destroy(child.gameObject);
			}
			_missionTransform.gameObject.SetActive(true);
		}

		/// <summary>
		/// Reads the mission under _currentMissionData, fills a new row from it and appends the row
		/// to _missionList. The row is not parented here; Sort places it under _missionTransform.
		/// </summary>
		private UIMissionRecord CreateMissionRecord()
		{
			GameObject missionListObject = Instantiate(_uiMissionListPrefab) as GameObject;
			UIMissionRecord missionRecord = missionListObject.GetComponent<UIMissionRecord>();
			missionRecord.UIMission = this;
			missionRecord.Initialize(this.GetMissionIndex(),
				this.GetMissionCategory(),
				this.GetMissionContent(),
				this.GetMissionCount(),
				this.GetMissionExp(),
				this.GetMissionReward(),
				this.GetMissionRewardValue(),
				this.GetMissionRewardType(),
				this._currentTabState,
				GetMissionPlayRecordType());

			missionRecord.PlayType = (int)this.GetMissionPlayType();
			// When this runs inside CreateMissionList, ChangeSortOrder later overwrites this value
			// with the claim-state rank; other callers keep the play-type rank.
			missionRecord.SortOrder = this.SortOrder[missionRecord.PlayType];
			missionRecord.SortOrderSecond = this.GetMissionSortOrderSecond();
			this._missionList.Add(missionRecord);

			// Three display states: reward claimed (status 0) shows the clear flag; goal met but
			// unclaimed shows the claim button; otherwise both are hidden.
			if (DidReceiveReward())
			{
				missionRecord.ShowClearFlag();
				missionRecord.ShowReceivedReward();
			}
			else if (DidMissionAchieve())
			{
				missionRecord.HideClearFlag();
				missionRecord.ShowReward();
			}
			else
			{
				missionRecord.HideClearFlag();
				missionRecord.HideReward();
			}

			return missionRecord;
		}


		private bool DidReceiveReward()
		{
			// Status 0 is treated as "reward already received"; GetMissionCount and SetNewFlag
			// read it the same way.
			return this._currentMissionData.status == 0;
		}

		private bool DidMissionAchieve()
		{
			return this.DidMissionAchieve(_currentMissionData);
		}

		/// <summary>
		/// For stage-achievement clear types the stored clearValue is a stage level, not a count,
		/// so progress is compared with 1. Every other mission compares userValue with clearValue,
		/// e.g. userValue 7 against clearValue 10 is not achieved.
		/// </summary>
		private bool DidMissionAchieve(MissionData data)
		{
			bool isGrowthType = MissionManager.IsGrowthType(data);
			bool isAchieve = false;

			if (this._missionMan.IsStageAchievementRelative((PlayRecordType)data.clearType))
			{
				isAchieve = data.userValue >= StageAchievementClearValue;
			}
			else if (isGrowthType)
			{
				isAchieve = data.userValue >= (long)data.clearValue;
			}
			else
			{
				isAchieve = data.userValue >= (long)data.clearValue;
			}

			return isAchieve;
		}

		private MissionCategory GetMissionCategory(int missionType)
		{
			// missionType is numbered one higher than the MissionCategory values, e.g. missionType
			// 2 maps to category value 1.
			return (MissionCategory)(missionType - 1);
		}

		/// <summary>
		/// Walks all shared mission data, moving the _currentMissionData cursor to each entry so
		/// the helpers read it. Entries of other categories are skipped, as are attendance missions
		/// when the player has no monthly attendance ticket. The rows are then ranked, sorted and
		/// the tab badges updated, in that order because Sort reads the ranks.
		/// </summary>
		private void CreateMissionList(MissionCategory category)
		{
			this._missionList.Clear();
			this._currentTRMission = null;
			
			for (int i = 0; i < Sharing.MissionData.Count; i++)
			{
				this._currentMissionData = Sharing.MissionData[i];

				// カテゴリで絞込み
				if (this.GetMissionCategory(this._currentMissionData.missionType) != category)
				{
					continue;
				}

				//皆勤賞
				PlayRecordType type1 = this.GetMissionPlayRecordType();
				if ((type1 == PlayRecordType.DailyAttendant || type1 == PlayRecordType.MonthlyAttendant)
				    && !Sharing.HasMonthlyAttendantTicket())
				{
					continue;
				}

				// 表示するミッション情報の作成
				this.CreateMissionRecord();
			}

			this.ChangeSortOrder();
			this.Sort();

			this.SetNewFlag();
		}
		
		private void TurnOffAllNewFlag()
		{
			for(int j = 0 ; j < this._newFlag.Length ; j++)
			{
				this._newFlag[j].SetActive(false);
			}
		}


		/// <summary>
		/// Badge j is lit when any mission of category j, across all data and not only the shown
		/// tab, is achieved but not yet claimed (status not 0).
		/// </summary>
		private void SetNewFlag()
		{
			for(int j = 0 ; j < this._newFlag.Length ; j++)
			{
				this._newFlag[j].SetActive(false);

				for (int i = 0; i < Sharing.MissionData.Count; i++)
				{
					if((int)GetMissionCategory(Sharing.MissionData[i].missionType) == j &&
					   Sharing.MissionData[i].status != 0 &&
					   DidMissionAchieve(Sharing.MissionData[i]))
					{
						this._newFlag[j].SetActive(true);
					}
				}
			}
		}

		/// <summary>
		/// playType is one-based; subtracting 1 matches the (int)PlayType indexes used when the
		/// icons were filled in Start.
		/// </summary>
		private Sprite GetMissionCategory()
		{
			return this._categoryIcons[this._currentMissionData.playType - 1];
		}

		/// <summary>
		/// Formats the mission description with the clear target. For IAP clear types the monthly
		/// card expiry text is used instead; if that text is empty, the code falls back to the
		/// clear value.
		/// </summary>
		private string GetMissionContent()
		{
			long userValue = this._currentMissionData.userValue;
			PlayType playType = this.GetMissionPlayType();
			int missionClearValue = 0;
			string value = string.Empty;

			switch (playType)
			{
				case PlayType.Growth:
					missionClearValue = this._currentMissionData.clearValue;
					break;
				default:
					if (this._missionMan.IsStageAchievementRelative(GetCurrentPlayRecordType ()))
					{
						missionClearValue = StageAchievementClearValue;
					}
					else
					{
						missionClearValue = this._currentMissionData.clearValue;
					}
					break;
			}

			switch(GetMissionClearType())
			{
				case ClearType.IAP:
					value = Sharing.MonthlyCardExpireDate;
					break;
			}

			if(value != string.Empty)
				return string.Format(this._missionMan.GetMissionDesc(this._currentMissionData.missionIndex), value);
			else 
				return string.Format(this._missionMan.GetMissionDesc(this._currentMissionData.missionIndex), missionClearValue);
		}

		/// <summary>
		/// Builds the progress label. Claimed or finished missions are capped at the target, e.g.
		/// userValue 12 with target 10 shows "[ 10/10 ]", while userValue 3 shows "[ 3/10 ]".
		/// </summary>
		private string GetMissionCount()
		{
			long count = this._currentMissionData.userValue;
			PlayType playType = this.GetMissionPlayType();
			int missionClearValue = 0;

			switch (playType)
			{
				case PlayType.Growth:
					missionClearValue = this._currentMissionData.clearValue;
					break;
				default:
					if (this._missionMan.IsStageAchievementRelative(GetCurrentPlayRecordType()))
					{
						// ステージ達成のクリア回数はクリア段階を適用しているので、
						// ここでは常に1回
						missionClearValue = StageAchievementClearValue;
					}
					else
					{
						missionClearValue = this._currentMissionData.clearValue;
					}
					break;
			}

			bool clearState = (this._currentMissionData.status == 0) ||
				(this._currentMissionData.status != 0 && this._currentMissionData.userValue >= missionClearValue);
			
			if (clearState)
			{
				count = missionClearValue;
			}

			return string.Format("[ {0}/{1} ]", count, missionClearValue);
		}

		/// <summary>
		/// "N0" adds digit grouping with no decimals, e.g. 12500 becomes "12,500" in cultures that
		/// use a comma; "invalid" is shown when the mission has no table row.
		/// </summary>
		private string GetMissionReward()
		{
			TRMission tRMission = this.GetCurrentTRMission();
			if (tRMission == null)
			{
				return "invalid";
			}

			return tRMission.ResValue.ToString("N0");
		}
		
		private int GetMissionRewardValue()
		{
			TRMission tRMission = this.GetCurrentTRMission();
			if (tRMission == null)
			{
				return 0;
			}
			
			return tRMission.ResValue;
		}
		
		private PlayType GetMissionPlayType()
		{
			// The same one-based playType offset as GetMissionCategory().
			return (PlayType)(this._currentMissionData.playType - 1);
		}
		
		/// <summary>
		/// ClearType and PlayRecordType are two readings of the same clearType field.
		/// </summary>
		private ClearType GetMissionClearType()
		{
			return (ClearType)_currentMissionData.clearType;
		}

		private PlayRecordType GetCurrentPlayRecordType()
		{
			return (PlayRecordType)_currentMissionData.clearType;
		}

		/// <summary>
		/// Table order number, used by Sort to order rows that share the same rank.
		/// </summary>
		private int GetMissionSortOrderSecond()
		{
			TRMission tr = GetCurrentTRMission();
			
			return tr.Num;
		}

		private int GetMissionIndex()
		{
			return this._currentMissionData.missionIndex;
		}
		
		private CommonRewardType GetMissionRewardType()
		{
			TRMission tRMission = this.GetCurrentTRMission();

			return (CommonRewardType)tRMission.ResType;
		}

		private PlayRecordType GetMissionPlayRecordType()
		{
			TRMission tRMission = this.GetCurrentTRMission();

			return (PlayRecordType)tRMission.ClearType;
		}

		private string GetMissionExp()
		{
			TRMission tRMission = this.GetCurrentTRMission();
			return "EXP " + tRMission.Exp.ToString();
		}
		
		/// <summary>
		/// Looks up the table row for the cursor's missionIndex; all reward, EXP and sort getters
		/// go through here.
		/// </summary>
		private TRMission GetCurrentTRMission()
		{
			return this._missionMan.GetTRMission(this._currentMissionData.missionIndex);
		}
		
		/// <summary>
		/// The three comparers order TRMission rows descending, with a larger PlayType or
		/// MissionType first, because they subtract record1 from record2.
		/// </summary>
		class PlayTypeForBattleComparer : IComparer<TRMission>
		{
			public int Compare (TRMission record1, TRMission record2)
			{
				return  record2.PlayType - record1.PlayType ;
			}
		}
		
		class PlayTypeForRewardComparer : IComparer<TRMission>
		{
			public int Compare (TRMission record1, TRMission record2)
			{
				return record2.MissionType - record1.MissionType;
			}
		}
		
		class PlayTypeForContentComparer : IComparer<TRMission>
		{
			public int Compare (TRMission record1, TRMission record2)
			{
				return record2.MissionType - record1.MissionType;
			}
		}
		
		/// <summary>
		/// DetachChildren first removes every child from the container, including old rows still
		/// waiting for their deferred Destroy, so only the new rows are re-added. The second
		/// OrderBy is a stable sort, so rows end up ordered by SortOrder with SortOrderSecond
		/// breaking ties, e.g. (1,5),(0,9),(1,2) becomes (0,9),(1,2),(1,5).
		/// </summary>
		private void Sort()
		{
			this._missionTransform.DetachChildren();
			var sort = this._missionList
				.OrderBy(m => m.SortOrderSecond)
				.OrderBy(m => m.SortOrder);
			
			foreach(var m in sort)
			{
				m.RectTransform.SetParent(this._missionTransform);
				// Resets the scale after re-parenting so rows keep the prefab's size regardless of
				// the container's scale.
				m.RectTransform.localScale = Vector3.one;
			}
		}
		
		/// <summary>
		/// Puts the chosen play type at rank 0 and keeps the others in their relative order, e.g.
		/// Content gives Battle 1, Reward 2, Content 0, Growth 3. Types not listed leave the array
		/// unchanged.
		/// </summary>
		public void SetSortOrder(PlayType type)
		{
			switch(type)
			{
				case PlayType.Battle:
					SortOrder[0] = 0;
					SortOrder[1] = 1;
					SortOrder[2] = 2;
					SortOrder[3] = 3;
					break;
				case PlayType.Reward:
					SortOrder[0] = 1;
					SortOrder[1] = 0;
					SortOrder[2] = 2;
					SortOrder[3] = 3;
					break;
				case PlayType.Content:
					SortOrder[0] = 1;
					SortOrder[1] = 2;
					SortOrder[2] = 0;
					SortOrder[3] = 3;
					break;
				case PlayType.Growth:
					SortOrder[0] = 1;
					SortOrder[1] = 2;
					SortOrder[2] = 3;
					SortOrder[3] = 0;
					break;
			}
		}

		/// <summary>
		/// Ranks rows for display: completed but unclaimed 0, in progress 1, waiting 2, already
		/// cleared 3, any other state 4.
		/// </summary>
		private int GetSortOrder(int missionIndex)
		{
			if (this._missionMan.DidMissionClear(missionIndex))
			{
				return 3;
			}
			
			switch(this._missionMan.DoesMissionProgress(missionIndex))
			{
				case MissionState.Completion:
					return 0;
				case MissionState.Progress:
					return 1;
				case MissionState.Wait:
					return 2;
				default:
					return 4;
			}
		}
		
		public void ChangeSortOrder()
		{
			for(int i = 0; i < this._missionList.Count; ++i)
			{
				UIMissionRecord record = this._missionList[i];
				record.SortOrder = this.GetSortOrder(record.MissionIndex);
			}
		}

		/// <summary>
		/// ミッションの報酬を受け取る
		/// </summary>
		/// <param name="missionIndex">Index.</param>
		public void RequestReward(int missionIndex)
		{
			this._requestedMissionIndex = missionIndex;
			UIIndicator.Instance.Show(IndicatorState.Waiting);
			HttpManager.Instance.CallGetReward(missionIndex);
		}

		/// <summary>
		/// ミッションの報酬を受け取った
		/// </summary>
		public void ReceivedReward(bool isLevelUp, int rewardGold = 0, int rewardPotion = 0)
		{
			PopupControl.Instance.PopupCreation("TogoMailPopup");

			TogoMailPopup.Instance.Activate(GetThisTimeClearReward(isLevelUp, rewardGold, rewardPotion), null);


			if(isLevelUp)
			{
				TogoMailPopup.Instance.SetMethod(CheckReviewPopup);
			}

			ListController.Instance.OnRefrashDelegate(ListType.Lobby);
			ListController.Instance.OnCheckDelegate(ListType.Lobby);

		}

		/// <summary>
		/// Closes the reward popup, then opens the review popup at every fifth team level, e.g.
		/// levels 5, 10 and 15; level 0 is excluded by the second test.
		/// </summary>
		public void CheckReviewPopup()
		{
			TogoMailPopup.Instance.DestroyPopup();

			if(UserGoodsInfo.TeamLevel%5 == 0 && UserGoodsInfo.TeamLevel >= 5)
			{
				PopupControl.Instance.PopupCreation("ReviewPopup");
			}
		}

		/// <summary>
		/// ミッションのnewFlagを表示するか確認
		/// </summary>
		public static void CheckMissionsForNewFlag()
		{
			NewFlag = false;

			if(MissionManager.Instance.DoesExistReceivableReward())
			{
				NewFlag = true;
			}
		}

		/// <summary>
		/// 次のレベルのミッション情報をInsertし表示
		/// </summary>
		private void AddNextLevelMissionRecord(int currentMissionIndex)
		{
			MissionData missionData = this._missionMan.CreateNextMissionData(currentMissionIndex);
			Sharing.MissionData.Add(missionData);

			PeriodType period = MissionManager.GetPeriodType(missionData.missionType);

			if (period == PeriodType.Accumulated)
			{
				// 累積型ミッションは現在の記録から引き継ぐ
				this.DeriveValueFromCurrentRecord(missionData, currentMissionIndex);
			}
			else
			{
				// 累積型ではないミッションは記録をリセットする
				this.ResetRecord(missionData);
			}

			this._currentMissionData = missionData;
			this.CreateMissionRecord();
		}

		/// <summary>
		/// A level-up claim yields three items: the mission's table reward, the gold and the stage
		/// potions passed in. An ordinary claim yields only the table reward.
		/// </summary>
		private CommonItem[] GetThisTimeClearReward(bool isLevelUp, int gold, int stagePotion)
		{
			if (isLevelUp)
			{
				CommonItem[] rewards = new CommonItem[3];
				TRMission missionData = Tables.Instance.GetMission(this._requestedMissionIndex);

				for (int i = 0; i < rewards.Length; i++)
				{
					rewards[i] = new CommonItem();

					switch (i)
					{
						case 0:
							rewards[i].SetItem((CommonRewardType)missionData.ResType, missionData.ResValue);
							break;
						case 1:
							rewards[i].SetItem(CommonRewardType.Gold, gold);
							break;
						case 2:
							rewards[i].SetItem(CommonRewardType.StagePotion, stagePotion);
							break;
					}
				}

				return rewards;
			}
			else
			{
				CommonItem[] reward = new CommonItem[1];
				TRMission missionData = Tables.Instance.GetMission(this._requestedMissionIndex);

				for (int i = 0; i < reward.Length; i++)
				{
					reward[i] = new CommonItem();
					reward[i].SetItem((CommonRewardType)missionData.ResType, missionData.ResValue);
				}

				return reward;
			}
		}

		/// <summary>
		/// 次回ミッション生成時に指定されている累積情報を引継ぎます
		/// </summary>
		/// <param name="newMissionData"></param>
		/// <param name="currentMissionIndex"></param>
		private void DeriveValueFromCurrentRecord(MissionData newMissionData, int currentMissionIndex)
		{
			PlayRecordType playRecordType = (PlayRecordType)newMissionData.clearType;
			PeriodType period = MissionManager.GetPeriodType(newMissionData.missionType);
			bool isGrowthType = MissionManager.IsGrowthType(newMissionData);

			if (isGrowthType)
			{
				// 成長カウント
				long count = _missionMan.GetCharacterPlayCount(currentMissionIndex);
				int charaIndex = newMissionData.characterIndex;
				CharacterRecordType characterRecordType = MissionManager.GetCharacterRecordType(newMissionData);
				this._missionMan.SetCharacterPlayRecordCount(period, charaIndex, characterRecordType, count);
				newMissionData.userValue = count;
			}
			else if (this._missionMan.IsStageAchievementRelative(playRecordType))
			{
				// ステージ達成カウント
				int missionClearValue = newMissionData.clearValue;
				int missionCharacterIndex = newMissionData.characterIndex;
				int missionCharacterLevel = newMissionData.characterLevel;

				long currentCount = this._missionMan.GetStageRecordCount(playRecordType, missionClearValue, missionCharacterIndex, missionCharacterLevel);
				bool calcResult = MissionManager.Instance.CalculateStageRecord(missionClearValue, missionCharacterLevel);
				long nextCount = calcResult ? 1 : 0;

				this._missionMan.SetStageRecordCount(playRecordType, missionClearValue, missionCharacterIndex, missionCharacterLevel, nextCount);
				newMissionData.userValue = nextCount;
			}
			else
			{
				// 通常カウント
				long count = _missionMan.GetPlayCount(currentMissionIndex);
				PlayRecordType type = (PlayRecordType)newMissionData.clearType;
				this._missionMan.SetPlayRecordCount(period, type, count);
				newMissionData.userValue = count;
			}
		}

		/// <summary>
		/// 次回ミッション生成時に引継情報をゼロ初期化します
		/// </summary>
		/// <param name="currentMissionIndex"></param>
		private void AddRepeatLevelMissionRecord(int currentMissionIndex)
		{
			MissionData missionData = this._missionMan.CreateRepeatMissionData(currentMissionIndex);
			Sharing.MissionData.Add(missionData);
			this.ResetRecord(missionData);
			this._currentMissionData = missionData;
			this.CreateMissionRecord();
		}


		/// <summary>
		/// Growth missions clear the per-character record; all others clear the play record for the
		/// period and clear type.
		/// </summary>
		private void ResetRecord(MissionData missionData)
		{
			PeriodType period = MissionManager.GetPeriodType(missionData.missionType);
			bool isGrowthType = MissionManager.IsGrowthType(missionData);

			if (isGrowthType)
			{
				int charaIndex = missionData.characterIndex;
				CharacterRecordType type = MissionManager.GetCharacterRecordType(missionData);
				this._missionMan.ResetCharacterRecord(period, charaIndex, type);
			}
			else
			{
				// 成長カウント以外
				PlayRecordType type = (PlayRecordType)missionData.clearType;
				this._missionMan.ResetPlayRecord(period, type);
			}
		}

		/// <summary>
		/// ミッション情報を削除
		/// </summary>
		/// <param name="missionRecord">Mission record.</param>
		private void RemoveMissionRecord(UIMissionRecord missionRecord)
		{
			missionRecord.gameObject.SetActive(false);

			// 表示用リストから外す
			_missionList.Remove(missionRecord);

			// ミッション情報を除去
			Sharing.MissionData.RemoveAll(m => m.missionIndex == missionRecord.MissionIndex);

			// Destory
			GameObject.Destroy(missionRecord.gameObject);
		}

		/// <summary>
		/// ステージ達成記録を削除
		/// </summary>
		/// <param name="missionIndex"></param>
		private void RemoveStagePlayRecord(int missionIndex)
		{
			TRMission mission = Tables.Instance.GetMission(missionIndex);

			if (mission == null)
			{
				return;
			}

			PlayRecordType playRecordType = (PlayRecordType)mission.ClearType;

			if (!_missionMan.IsStageAchievementRelative(playRecordType))
			{
				return;
			}

			int clearValue = mission.ClearValue;
			int charaIndex = mission.CharacterIndex;
			int charaLevel = mission.CharacterLevel;

			_missionMan.RemoveStageRecordCount(playRecordType, clearValue, charaIndex, charaLevel);
		}

		private string GetTitle(MissionCategory category)
		{
			switch (category)
			{
			case MissionCategory.Daily:
				return GetStringFromTable(27044);
			case MissionCategory.Weekly:
				return GetStringFromTable(27045);
			case MissionCategory.Accum:
				return GetStringFromTable(27046);
			default:
				return string.Empty;
			}
		}

		private void UpdateUserExp()
		{
			this._userExp.text = GetUserExp();
			this._expGaugeBar.fillAmount = GetUserExpRatio();
		}

		private string GetUserExp()
		{
			return string.Format("{0} / {1}", UserGoodsInfo.TeamExp.ToString(), (float)UserGoodsInfo.MaxExp);
		}

		/// <summary>
		/// Clamped so the gauge stays between 0 and 1, e.g. 30 of 120 gives 0.25 and 150 of 100
		/// gives 1.
		/// </summary>
		private float GetUserExpRatio()
		{
			float ratio = (float)UserGoodsInfo.TeamExp / (float)UserGoodsInfo.MaxExp;
			return Mathf.Clamp01(ratio);
		}

		private void UpdateUserLevel()
		{
			this._userLevel.text = this.GetUserLevel();
		}

		private string GetUserLevel()
		{
			return UserGoodsInfo.TeamLevel.ToString();
		}

		/// <summary>
		/// Item and Gacha rewards load the sprite of the specific item or shop entry named by
		/// rewardValue. Other valid types use the shared icons loaded in Start; types Start never
		/// fills return null.
		/// </summary>
		public Sprite GetMissionRewardIconSprite(CommonRewardType rewardType, int rewardValue)
		{
			if (!TRMission.CheckRewardType(rewardType))
			{
				return null;
			}

			if (rewardType == CommonRewardType.Item)
			{
				TRItem tRItem = Tables.Instance.GetItem(rewardValue) as TRItem;
				if (tRItem == null)
				{
					return null;
				}

				return AssetBundleLoader.Instance.LoadSprite(tRItem.Path);
			}
			else if (rewardType == CommonRewardType.Gacha)
			{
				TRShop tRGacha = Tables.Instance.GetShop(rewardValue);
				
				if (tRGacha == null)
				{
					return null;
				}

				return AssetBundleLoader.Instance.LoadSprite(tRGacha.ItemPath);
			}

			return this._rewardTypeIcons[(int)rewardType];
		}

		public Sprite GetMissionRecordBackgroun(MissionCategory category, PlayRecordType playRecordType)
		{
			// Attendance missions use the IAP background whatever their category.
			if (playRecordType == PlayRecordType.DailyAttendant ||
			    playRecordType == PlayRecordType.MonthlyAttendant)
			{
				return AssetBundleLoader.Instance.LoadSprite("mission_iap_list_base");;
			}

			switch (category)
			{
				case MissionCategory.Daily:
					return AssetBundleLoader.Instance.LoadSprite("mission_daily_list_base");
				case MissionCategory.Weekly:
					return AssetBundleLoader.Instance.LoadSprite("mission_weekly_list_base");
				case MissionCategory.Accum:
					return AssetBundleLoader.Instance.LoadSprite("mission_cumulative_list_base");
				default:
					return null;
			}
		}

		//-----------------------------------------
		// private - Unity callback
		private  void Start()
		{
			UI_NPC.sprite 			= AssetBundleLoader.Instance.LoadSprite("mission_character");
			UI_INNER_FRAME.sprite 	= AssetBundleLoader.Instance.LoadSprite("mission_inner_frame");
			UI_SORT_BTN.sprite 		= AssetBundleLoader.Instance.LoadSprite("mission_sort_btn");

			// カテゴリ情報
			_categoryIcons[(int)PlayType.Battle] = AssetBundleLoader.Instance.LoadSprite("mission_categoryicon_battle");
			_categoryIcons[(int)PlayType.Reward] = AssetBundleLoader.Instance.LoadSprite("mission_categoryicon_buy");
			_categoryIcons[(int)PlayType.Content] = AssetBundleLoader.Instance.LoadSprite("mission_categoryicon_contents");
			_categoryIcons[(int)PlayType.Growth] = AssetBundleLoader.Instance.LoadSprite("mission_categoryicon_contents");

			// 報酬情報
			this._rewardTypeIcons[(int)CommonRewardType.Gold] = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_gold");// gold
			this._rewardTypeIcons[(int)CommonRewardType.Crystal] = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_crystal");
			this._rewardTypeIcons[(int)CommonRewardType.Honor] = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_honor");
			this._rewardTypeIcons[(int)CommonRewardType.Stamina] = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_stagepotion");
			this._rewardTypeIcons[(int)CommonRewardType.Vitality] = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_stagepotion");
			this._rewardTypeIcons[(int)CommonRewardType.StagePotion] = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_stagepotion");
			this._rewardTypeIcons[(int)CommonRewardType.BossStagePotion] = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_stagepotion");
			this._rewardTypeIcons[(int)CommonRewardType.RaidPotion] = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_stagepotion");
			this._rewardTypeIcons[(int)CommonRewardType.EquipPotion] = AssetBundleLoader.Instance.LoadSprite("sweep_ticket");

			this.missionTable = Tables.Instance[TableType.Mission];
		
			// タブのタイトル表記
			UITabButton dailyTab = this._uiTabController.GetTab(0);
			dailyTab.User = new UIMissionDaily(this);
			dailyTab.SetTitle(this.GetTitle(MissionCategory.Daily));

			UITabButton weeklyTab = this._uiTabController.GetTab(1);
			weeklyTab.User = new UIMissionWeekly(this);
			weeklyTab.SetTitle(this.GetTitle(MissionCategory.Weekly));

			UITabButton accumTab = this._uiTabController.GetTab(2);
			accumTab.User = new UIMissionAccum(this);
			accumTab.SetTitle(this.GetTitle(MissionCategory.Accum));
			
			this._sortButton.text = GetStringFromTable(27004);
		}

		private void SetFont()
		{
			Font f = ControlTower.Instance.GetFont (LangSettings.Current);
			_sortButton.font = f;
			_tabDesc.font = f;
			_userLevelTitle.font = f;
			_userLevel.font = f;
			_userExpTitle.font = f;
			_userExp.font = f;
		}

		/// <summary>
		/// Refreshes the level and experience display on every fixed step while the screen is
		/// enabled, so they follow changes made elsewhere.
		/// </summary>
		void FixedUpdate()
		{
			this.UpdateUserExp();
			this.UpdateUserLevel();
		}

		#region input
		public void OnClickHelpBtn()
		{
			LobbyManager.Instance.HelpMove(HelpType.Mission);
		}
		#endregion
	}
	
	/// <summary>
	/// UIMissionDaily, UIMissionWeekly and UIMissionAccum differ only in the Show method their tab
	/// button calls; their activation hooks do nothing.
	/// </summary>
	public class UIMissionDaily : IUITabButtonUser, IUITabButtonActivation
	{
		private UIMission _uiMission = null;

		public UIMissionDaily(UIMission uiMission)
		{
			this._uiMission = uiMission;
		}

		public void OnTabButton(UITabButton sender)
		{
			this._uiMission.ShowDailyMissionList();
		}

		#region IUITabButtonActivation
		public void OnActivate(UITabButton sender)
		{
		}

		public void OnDeactivate(UITabButton sender)
		{
		}
		#endregion
	}

	public class UIMissionWeekly : IUITabButtonUser, IUITabButtonActivation
	{
		private UIMission _uiMission = null;

		public UIMissionWeekly(UIMission uiMission)
		{
			this._uiMission = uiMission;
		}

		public void OnTabButton(UITabButton sender)
		{
			this._uiMission.ShowWeelyMissionList();
		}

		#region IUITabButtonActivation
		public void OnActivate(UITabButton sender)
		{
		}
		
		public void OnDeactivate(UITabButton sender)
		{
		}
		#endregion
	}

	public class UIMissionAccum : IUITabButtonUser, IUITabButtonActivation
	{
		private UIMission _uiMission = null;

		public UIMissionAccum(UIMission uiMission)
		{
			this._uiMission = uiMission;
		}

		public void OnTabButton(UITabButton sender)
		{
			this._uiMission.ShowAccumMissionList();
		}

		#region IUITabButtonActivation
		public void OnActivate(UITabButton sender)
		{
		}
		
		public void OnDeactivate(UITabButton sender)
		{
		}
		#endregion
	}
}
