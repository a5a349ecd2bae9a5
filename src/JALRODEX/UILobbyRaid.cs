/*
 * Drives the lobby raid screen. It requests raid lists from the server, splits the replies into
 * ongoing and finished raids, builds one clickable boss entry per raid in a shared grid, and shows
 * the picked raid's ranking. Activate must run first: InitUI builds the rank rows and attaches
 * container objects to the two tabs, and those call back into CreateRaidOngoingList or
 * CreateRaidCompleteList. Server replies arrive through ReceivedRaidOnListInfo and RewardComplete,
 * which reset or trim the lists. Selecting an entry stores it as the current boss, fills the
 * personal rank panel and up to fifty damage rows, and sets what the shared ready-or-reward button
 * does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace JALRODEX
{
	public class UILobbyRaid : MonoBehaviour
	{
		const int TapDrawOrderFront = 2;
		const int TapDrawOrderBack = 0;

		/// <summary>
		/// Number of damage rank rows built up front; join users beyond this count get no row and
		/// are not shown.
		/// </summary>
		const int DamageRankCount = 50;

		//리스트 스크롤뷰
		[SerializeField]
		private Transform _ongoingGrid;

		//탭상태
		public RaidTapState TapState;

		//보스 팝업
		public UIBossInfoPopup BossInfoPopup;

		/// <summary>
		/// Loaded in Activate and instantiated for entries in both tabs, so building either list
		/// needs Activate to have run.
		/// </summary>
		UnityEngine.Object _raidOngoingBossPrefab;

		[SerializeField]
		private UITabController _uiTabController;

		//참여하기, 보상받기 버튼
		[SerializeField]
		private Button _readyOrRewardBtn;

		//스크롤뷰 랭킹 컨텐츠
		[SerializeField]
		private RectTransform _raidRankContent;

		//유저 랭킹 창
		[SerializeField]
		private RectTransform _myInfoWindow;

		/// <summary>
		/// Single row for the player's own rank, recreated by InitializeMyRank; ShowMyRank and
		/// HideMyRank assume it already exists.
		/// </summary>
		private UIRaidRankInfo MyRank;
		/// <summary>
		/// Fixed pool of DamageRankCount rows reused for every selection; it is null after
		/// OnDisable until InitUI rebuilds it.
		/// </summary>
		private UIRaidRankInfo[] DamageRank;

		/// <summary>
		/// Current entry in the ongoing tab, kept apart from the finished-tab selection below;
		/// ClearRaidList sets both to null while destroying the entries.
		/// </summary>
		private UIRaidOngoingPrefab NowSelectBoss;
		private UIRaidOngoingPrefab NowCompleteSelectBoss;

		//스프라이트 깊이 변경을 위한 배열
		[SerializeField]
		private RectTransform[] _tabDrawOrdering;

		[SerializeField]
		private GameObject RaidEmptyObject;//비어있을때 표시

		[SerializeField]
		private Text _onGoingTabName;
		[SerializeField]
		private Text _completeTabName;
		[SerializeField]
		private Text _myRankInfoTitle;
		[SerializeField]
		private Text _damageRankTitle;
		[SerializeField]
		private Text _title;

		public Text[] Local_Damage;
		public Text Local_Ready;
		public Text Local_EmptyRaid;

		// 리스트
		private List<ServerRaidInfo> RaidOnList = new List<ServerRaidInfo>();
		/// <summary>
		/// RaidOnList holds ongoing raids and this list holds finished ones; replies append to
		/// them, so CallRaidList empties both before each request.
		/// </summary>
		private List<ServerRaidInfo> RaidOffList = new List<ServerRaidInfo>();

		/// <summary>
		/// Entry objects built from the two raw lists; both are parented under the same grid, so
		/// ClearRaidList empties both before a tab builds its own.
		/// </summary>
		private List<UIRaidOngoingPrefab> OngoingList = new List<UIRaidOngoingPrefab>();
		private List<UIRaidOngoingPrefab> CompleteList = new List<UIRaidOngoingPrefab>();

		public List<UIRaidOngoingPrefab> GetOngoingList { get	{ return OngoingList; } }

		/// <summary>
		/// Entry point for showing the screen: sets localized labels, builds tabs and rank rows,
		/// loads the entry prefab, then asks the server for the raid lists.
		/// </summary>
		public void Activate()
		{
			gameObject.SetActive(true);

			_onGoingTabName.text = GetStringFromTable(29015);
			_completeTabName.text = GetStringFromTable(29016);
			_myRankInfoTitle.text = GetStringFromTable(29017);
			_damageRankTitle.text = GetStringFromTable(29018);
			_title.text = GetStringFromTable(29018);
			Local_Ready.text = GetStringFromTable(27069);
			Local_EmptyRaid.text = GetStringFromTable (29087);

			// InitUI must come before CallRaidList so the rank rows exist before a reply hides or
			// fills them.
			InitUI();

			//보스 정보
			BossInfoPopup.gameObject.SetActive(false);
			_raidOngoingBossPrefab = AppHelper.LoadResource (Bundles.LobbyRaid, "RaidOngoingBoss") as GameObject;

			CallRaidList();

			// Queues the raid tutorial input unless this tutorial's stored progress is exactly
			// 10000.
			if (Sharing.Tutorial[(int)TutorialPart.Raid] != 10000) {
				TutorialManager.Instance.SetTutorialInputCommand (TutorialType.RaidTutorial);
			}
		}

		void OnEnable()
		{
			// Loads the raid atlas group on enable; OnDisable unloads the same group.
			AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.Raid);
		}

		void OnDisable()
		{
			// Disabling destroys all entries and rank rows and empties the raw lists, so after
			// being re-enabled the screen must go through Activate again.
			ClearRaidList();
			ClearDamageRank();

			RaidOnList.Clear();
			RaidOffList.Clear();

			if (AssetBundleLoader.Instance != null) {
				AssetBundleLoader.Instance.UnloadLocalAtlasWithGroup (AtlasGroup.Raid);
			}
		}

		/// <summary>
		/// Counts each ongoing raid's remaining time down by the frame time, clamped at zero; for
		/// example 0.01 left with a 0.016 frame gives -0.006, which is set to 0. Entries already at
		/// zero are left alone.
		/// </summary>
		void Update()
		{
			//보스전 제한시간
			for(int i = 0; i < RaidOnList.Count; i++)
			{
				if (RaidOnList[i].timeLeft > 0)
				{
					RaidOnList[i].timeLeft -= Time.deltaTime;
					if (RaidOnList[i].timeLeft < 0)
						RaidOnList[i].timeLeft = 0;
				}
			}
		}

		/// <summary>
		/// DestroyImmediate removes the entries at once rather than at the end of the frame, so
		/// they are gone before a list is rebuilt in the same call.
		/// </summary>
		private void ClearOngoingList()
		{
			for(int i = 0; i < OngoingList.Count; i++)
				DestroyImmediate(OngoingList[i].gameObject);

			OngoingList.Clear();
		}

		private void ClearDamageRank()
		{
			// Null when the rows were never built or were already cleared; because the array is
			// left null, a second call does nothing.
			if (DamageRank != null)
			{
				for(int i = 0; i < DamageRank.Length; i++)
				{
					if (DamageRank[i] != null)
						DestroyImmediate(DamageRank[i].gameObject);
				}
				DamageRank = null;
			}
		}

		private void ClearCompleteList()
		{
			for(int i = 0; i < CompleteList.Count; i++)
				DestroyImmediate(CompleteList[i].gameObject);

			CompleteList.Clear();
		}

		//UI 초기화
		public void InitUI()
		{
			SetFont();

			//진행중인 보스 & 완료한 보스
			TapState = RaidTapState.OngoingRaid;
			//진행중인 보스
			var ongoingTab = _uiTabController.GetTab(0);
			// Each tab's user object calls back into this screen when its button is pressed: it
			// clears the grid and builds that tab's list.
			ongoingTab.User = new UIRaidOngoingContainer(this);
			ongoingTab.SetTitle(_onGoingTabName.text);

			//완료한 보스
			var completeTab = _uiTabController.GetTab(1);
			completeTab.User = new UIRaidCompleteContainer(this);
			completeTab.SetTitle(_completeTabName.text);

			_uiTabController.ChangeTab(0);

			InitializeMyRank();
			HideMyRank();

			InitializeDamageRank();
			HideAllDamageRank();
		}

		/// <summary>
		/// Uses the font for the current language, unlike GetFont, which asks for font 0.
		/// </summary>
		void SetFont()
		{
			Font languageFont = ControlTower.Instance.GetFont(LangSettings.Current);

			_onGoingTabName.font = languageFont;
			_completeTabName.font = languageFont;
			_myRankInfoTitle.font = languageFont;
			_damageRankTitle.font = languageFont;
			_title.font = languageFont;
			Local_Ready.font = languageFont;
			Local_EmptyRaid.font = languageFont;
		}

		string GetStringFromTable (int index)
		{
			return Tables.Instance.GetString(index);
		}

		/// <summary>
		/// Shows the receiving indicator and empties both raw lists before the request, because
		/// ReceivedRaidOnListInfo appends rather than replaces.
		/// </summary>
		public void CallRaidList()
		{
			UIIndicator.Instance.Show(IndicatorState.Receiving);

			RaidOnList.Clear();
			RaidOffList.Clear();

			HttpManager.Instance.CallFriendRaidGetOnOffs(true);
		}

		/// <summary>
		/// Drops both selections before destroying the entries, so no selection is left referring
		/// to a destroyed object.
		/// </summary>
		public void ClearRaidList()
		{
			NowSelectBoss = null;
			NowCompleteSelectBoss = null;

			ClearOngoingList();
			ClearCompleteList();
		}

		public void HideRank()
		{
			HideMyRank();
			HideAllDamageRank();
		}

		/// <summary>
		/// 서버에서 요청받은 리스트를 진행보스와 과거보스 리스트로 나누어 리스트에 추가한다.
		/// </summary>
		/// <param name="serverRaidInfo">Server raid info.</param>
		public void ReceivedRaidOnListInfo(ServerRaidInfo[] serverRaidInfo, bool isOns)
		{
			// Each call adds its whole array to only one list, chosen by isOns; entries are
			// appended without any duplicate check.
			if (isOns)
			{
				for (int i = 0; i < serverRaidInfo.Length; i++)
				{
					RaidOnList.Add(serverRaidInfo[i]);
				}
			}
			else
			{
				for (int i = 0; i < serverRaidInfo.Length; i++)
				{
					RaidOffList.Add(serverRaidInfo[i]);
				}
			}

			// After every reply the grid and rank panels are reset, and tab 0, whose user is the
			// ongoing container, is pressed again.
			ClearRaidList();
			HideRank();
		
			_uiTabController.GetTab(0).OnButton();
		}

		/// <summary>
		/// Removes and destroys the first finished entry whose raid srl matches; the break right
		/// after removal stops the loop from running over the shortened list. With no match,
		/// nothing changes.
		/// </summary>
		public void RemoveRaidListItem(long srl)
		{
			for(int i = 0; i < CompleteList.Count; i++)
			{
				UIRaidOngoingPrefab curr = CompleteList[i];
				if (curr.RaidInformation.srl == srl)
				{
					CompleteList.Remove(curr);
					Destroy(curr.gameObject); //Boss Object 제거
					break;
				}
			}
		}

		/// <summary>
		/// 클릭한 버튼에 따라 스크롤뷰의 리스트 표시
		/// </summary>
		public void CreateRaidCompleteList()
		{
			// Only finished raids in state 1 or 3 get an entry; other states stay in RaidOffList
			// but are not shown.
			for (int i = 0; i < RaidOffList.Count; i++)
			{
				if (RaidOffList[i].state == 1 || RaidOffList[i].state == 3)
				{
					GameObject obj = Instantiate(_raidOngoingBossPrefab) as GameObject;
					UIRaidOngoingPrefab _boss = obj.GetComponent<UIRaidOngoingPrefab>();
					_boss.transform.SetParent(_ongoingGrid, false);
					_boss.SetRaidInfo(RaidOffList[i]);
					// _boss is declared inside the loop body, so each listener captures its own
					// entry rather than the last one created.
					_boss.GetComponent<Button>().onClick.AddListener(() => CompletePrefabClicked(_boss.gameObject));
					_boss.ShowClearMark();
					CompleteList.Add(_boss);
				}
			}

			RaidEmptyObject.SetActive(false);
		}

		/// <summary>
		/// 클릭한 버튼에 따라 스크롤뷰의 리스트 표시
		/// </summary>
		public void CreateRaidOngoingList()
		{
			for (int i = 0; i < RaidOnList.Count; i++)
			{
				// Only raids in state 0 appear in the ongoing tab.
				if (RaidOnList[i].state == 0)
				{
					GameObject obj = Instantiate(_raidOngoingBossPrefab) as GameObject;
					UIRaidOngoingPrefab _boss = obj.GetComponent<UIRaidOngoingPrefab>();
					_boss.transform.SetParent(_ongoingGrid, false);
					_boss.SetRaidInfo(RaidOnList[i]);
					_boss.GetComponent<Button>().onClick.AddListener(() => BossPrefabClicked(_boss.gameObject));
					_boss.HideClearMark();
					OngoingList.Add(_boss);
				}
			}

			// When any entry exists, the first is selected automatically, which fills the rank
			// panels; otherwise the empty marker is shown.
			if (OngoingList.Count > 0) {
				BossPrefabClicked (OngoingList [0].gameObject);
				RaidEmptyObject.SetActive(false);
			} else {
				RaidEmptyObject.SetActive(true);
			}

		}

		/// <summary>
		/// 참여하기 버튼 클릭
		/// </summary>
		public void ReadyButtonClicked()
		{
			// The sound plays either way, but the popup opens only when an ongoing entry is
			// selected.
			SoundManager.Instance.PlaySound(1, 16, 0.0f);

			if (NowSelectBoss != null)
			{
				//팝업 보여주기
				BossInfoPopup.Activate(GetSelectedOngoingBossInfo());
			}
		}

		/// <summary>
		/// 보상받기 버튼 클릭
		/// </summary>
		public void RewardButtonClicked()
		{
			SoundManager.Instance.PlaySound(1, 16, 0.0f);
		
			// Requests the reward for the selected finished raid by its srl; the result comes back
			// through RewardComplete.
			if (NowCompleteSelectBoss != null)
			{
				UIIndicator.Instance.Show(IndicatorState.Receiving);
				HttpManager.Instance.CallFriendRaidReward(GetSelectedCompleteBossInfo().srl);
			}
		}

		/// <summary>
		/// Relabels the shared button and swaps its handler; calling RemoveAllListeners first stops
		/// the ready and reward handlers from piling up as tabs switch.
		/// </summary>
		public void ShowRewardButtonForOngoingRaid()
		{
			_readyOrRewardBtn.GetComponent<Transform>().FindChild("Text").GetComponent<Text>().text = GetStringFromTable(26012);
			_readyOrRewardBtn.GetComponent<Transform>().FindChild("Text").GetComponent<Text>().font = GetFont();
			_readyOrRewardBtn.onClick.RemoveAllListeners();
			_readyOrRewardBtn.onClick.AddListener(() => ReadyButtonClicked());
		}

		/// <summary>
		/// Same as ShowRewardButtonForOngoingRaid, but labels the button for rewards and binds
		/// RewardButtonClicked.
		/// </summary>
		public void ShowRewardButtonForCompleteRaid()
		{
			_readyOrRewardBtn.GetComponent<Transform>().FindChild("Text").GetComponent<Text>().text = GetStringFromTable(26013);
			_readyOrRewardBtn.GetComponent<Transform>().FindChild("Text").GetComponent<Text>().font = GetFont();
			_readyOrRewardBtn.onClick.RemoveAllListeners();
			_readyOrRewardBtn.onClick.AddListener(() => RewardButtonClicked());
		}

		/// <summary>
		/// Returns the font for argument 0 whatever the current language is.
		/// </summary>
		Font GetFont()
		{
			return ControlTower.Instance.GetFont(0);
		}

		/// <summary>
		/// On success it removes the claimed raid from RaidOffList and its entry from the grid,
		/// turns each reward into a CommonItem, shows the items in the mail popup, and clears both
		/// selections and the rank panels. When isComplete is false, nothing changes.
		/// </summary>
		public void RewardComplete(bool isComplete, CommonRewardInfo[] rewards)
		{
			if (isComplete)
			{
				//보상을 받았으므로 리스트에서 제외
				ServerRaidInfo _info = GetSelectedCompleteBossInfo();
				for(int i = 0; i < RaidOffList.Count; i++)
				{
					// Compared by reference, so only the exact object held in RaidOffList is
					// removed; the entry itself is then found by srl.
					if (RaidOffList[i] == _info)
					{
						RaidOffList.RemoveAt(i);
						break;
					}
				}

				RemoveRaidListItem(_info.srl);

				// One CommonItem per reward, in the same order; resType is cast directly to
				// CommonRewardType.
				CommonItem[] commonItems = new CommonItem[rewards.Length];
				for (int rewardItemIndex = 0; rewardItemIndex < commonItems.Length; rewardItemIndex++) {
					commonItems [rewardItemIndex] = new CommonItem();
					commonItems [rewardItemIndex].SetItem((CommonRewardType)rewards [rewardItemIndex].resType, rewards [rewardItemIndex].resValue);

				}

				PopupControl.Instance.PopupCreation ("TogoMailPopup");
				TogoMailPopup.Instance.Activate(commonItems, null);

				NowSelectBoss = null;
				NowCompleteSelectBoss = null;
				HideRank();
			}
		}

		/// <summary>
		/// 진행보스 프리팹을 클릭시 처리
		/// </summary>
		/// <param name="bossPrefab">Boss prefab.</param>
		public void BossPrefabClicked(GameObject bossPrefab)
		{
			// The clicked entry becomes the selection first, so every getter below reads its raid
			// data.
			SoundManager.Instance.PlaySound(1, 16, 0.0f);

			//클릭한 진행보스 내용 반영
			SelectOngoingListFromPrefab(bossPrefab);
		
			// The personal panel shows the raid's own user, ranked by
			// GetRankNumFromOngoingInformation, which gives 0 when that user is not in joinUsers.
			if (GetSelectedOngoingUserInfo() != null)
			{
				Sprite characterIcon = AssetBundleLoader.Instance.LoadSprite(Tables.Instance.GetProfileIcon(GetSelectedOngoingBossInfo().user.mntProfileIcon).Path);
				int userRank = GetRankNumFromOngoingInformation();

				ShowMyRank(characterIcon, userRank.ToString(), GetSelectedOngoingBossInfo().user.name, GetStringFromTable(29019), GetSelectedOngoingBossInfo().user.damage.ToString("N0"));
			}
			else
			{
				HideMyRank();
			}

			// Fills rows from joinUsers in their given order: with 3 join users, rows 0 to 2 show
			// ranks 1 to 3 and rows 3 to 49 are hidden.
			if (GetSelectedOngoingBossInfo() != null && GetSelectedOngoingBossInfo().joinUsers.Length > 0)
			{
				for(int i = 0; i < DamageRank.Length; i++)
				{
					if ((i + 1) <= GetSelectedOngoingBossInfo().joinUsers.Length)
					{
						TRProfileIcon tr = Tables.Instance.GetProfileIcon(GetSelectedOngoingBossInfo().joinUsers[i].mntProfileIcon);

						ShowDamageRank(i, AssetBundleLoader.Instance.LoadSprite(tr.Path) , (i + 1).ToString(), GetSelectedOngoingBossInfo().joinUsers[i].name, GetStringFromTable(29019), GetSelectedOngoingBossInfo().joinUsers[i].damage.ToString("N0"));
					}
					else
					{
						HideDamageRank(i);
					}
				}
			}
			else
			{
				HideAllDamageRank();
			}
		}

		/// <summary>
		/// 선택한 진행중인 보스를 정보 객체에 등록
		/// </summary>
		/// <param name="bossPrefab">Boss prefab.</param>
		private void SetSelectBoss(GameObject bossPrefab)
		{
			// Also writes the raid to Sharing.RaidInformation, a shared slot outside this class.
			NowSelectBoss = bossPrefab.GetComponent<UIRaidOngoingPrefab>();
			Sharing.RaidInformation = NowSelectBoss.RaidInformation;
		}

		/// <summary>
		/// 진행중인 보스 선택시 효과 표시
		/// </summary>
		/// <param name="bossPrefab">Boss prefab.</param>
		private void SelectOngoingListFromPrefab(GameObject bossPrefab)
		{
			SetSelectBoss(bossPrefab);

			// Marks the entry equal to the new selection and unmarks all the others.
			for (int i = 0; i < OngoingList.Count; i++)
			{
				if (!OngoingList[i].Equals(NowSelectBoss))
					OngoingList[i].Unselect();
				else
					OngoingList[i].Select();
			}
		}

		/// <summary>
		/// Mirror of BossPrefabClicked for the finished tab, reading the finished-tab selection; it
		/// does not write Sharing.RaidInformation.
		/// </summary>
		public void CompletePrefabClicked(GameObject bossPrefab)
		{
			SoundManager.Instance.PlaySound(1, 16, 0.0f);

			//클릭한 진행보스 내용 반영
			SelectCompleteListFromPrefab(bossPrefab);

			if (GetSelectedCompleteUserInfo() != null)
			{
				Sprite characterIcon = AssetBundleLoader.Instance.LoadSprite(Tables.Instance.GetProfileIcon(GetSelectedCompleteBossInfo().user.mntProfileIcon).Path);
				int userRank = GetRankNumFromCompleteInformation();

				ShowMyRank(characterIcon, userRank.ToString(), GetSelectedCompleteBossInfo().user.name, GetStringFromTable(29019), GetSelectedCompleteBossInfo().user.damage.ToString("N0"));
			}
			else
			{
				HideMyRank();
			}
		
			if (GetSelectedCompleteBossInfo() != null && GetSelectedCompleteBossInfo().joinUsers.Length > 0)
			{
				for(int i = 0; i < DamageRank.Length; i++)
				{
					if ((i + 1) <= GetSelectedCompleteBossInfo().joinUsers.Length)
					{
						TRProfileIcon tr = Tables.Instance.GetProfileIcon(GetSelectedCompleteBossInfo().joinUsers[i].mntProfileIcon);
					
						ShowDamageRank(i, AssetBundleLoader.Instance.LoadSprite(tr.Path), (i + 1).ToString(), GetSelectedCompleteBossInfo().joinUsers[i].name, GetStringFromTable(29019), GetSelectedCompleteBossInfo().joinUsers[i].damage.ToString("N0"));
					}
					else
					{
						HideDamageRank(i);
					}
				}
			}
			else
			{
				HideAllDamageRank();
			}
		}

		/// <summary>
		/// 완료한 보스를 선택시 효과 표시
		/// </summary>
		/// <param name="bossPrefab">Boss prefab.</param>
		private void SelectCompleteListFromPrefab(GameObject bossPrefab)
		{
			NowCompleteSelectBoss = bossPrefab.GetComponent<UIRaidOngoingPrefab>();
		
			for (int i = 0; i < CompleteList.Count; i++)
			{
				if (!CompleteList[i].Equals(NowCompleteSelectBoss))
					CompleteList[i].Unselect();
				else
					CompleteList[i].Select();
			}
		}

		/// <summary>
		/// Returns the 1-based position of the raid's own user in joinUsers, matched by srl, or 0
		/// when absent; for example, a match at index 2 gives rank 3.
		/// </summary>
		private int GetRankNumFromOngoingInformation()
		{
			for(int i = 0; i < GetSelectedOngoingBossInfo().joinUsers.Length; i++)
			{
				if (GetSelectedOngoingBossInfo().joinUsers[i].srl == GetSelectedOngoingBossInfo().user.srl)
				{
					return (i + 1);
				}
			}

			return 0;
		}

		private int GetRankNumFromCompleteInformation()
		{
			for(int i = 0; i < GetSelectedCompleteBossInfo().joinUsers.Length; i++)
			{
				if (GetSelectedCompleteBossInfo().joinUsers[i].srl == GetSelectedCompleteBossInfo().user.srl)
				{
					return (i + 1);
				}
			}

			return 0;
		}

		/// <summary>
		/// 랭킹 정보창의 UI 초기화 작업을 한다.
		/// </summary>
		private void InitializeMyRank()
		{
			// Any previous row is destroyed first, so repeated InitUI calls leave exactly one
			// personal row.
			if (MyRank != null)
				DestroyImmediate(MyRank.gameObject);

			GameObject obj = Instantiate(AppHelper.LoadResource (Bundles.LobbyRaid, "RaidRankInfo")) as GameObject;
			RectTransform _rankInfo = obj.GetComponent<RectTransform>();
			// SetParent keeps the world transform by default, so local position and scale are
			// reset afterwards to put the row at the window's origin at unit scale.
			_rankInfo.SetParent(_myInfoWindow);
			_rankInfo.localPosition = Vector3.zero;
			_rankInfo.localScale = Vector3.one;

			MyRank = obj.GetComponent<UIRaidRankInfo>();
		}

		/// <summary>
		/// 랭킹 정보 표시
		/// </summary>
		/// <param name="characterIconName">Character icon name.</param>
		/// <param name="rank">Rank.</param>
		/// <param name="userName">User name.</param>
		/// <param name="damageTitle">Damage title.</param>
		/// <param name="userDamage">User damage.</param>
		private void ShowMyRank(Sprite characterIcon, string rank, string userName, string damageTitle, string userDamage)
		{
			MyRank.gameObject.SetActive(true);
			MyRank.Initialzie(characterIcon, rank, userName, damageTitle, userDamage);
			MyRank.SetBackground(RaidRankInfoBackground.My);

			// The rank text is parsed back to a number: ranks 1 to 3 map to gradient indices 0 to
			// 2, while rank 0 gives -1 and gets no gradient. Non-numeric text would make Convert
			// throw.
			int userRank = Convert.ToInt32(rank) - 1;
			if (0 <= userRank && 2 >= userRank)  //상위 3위
			{
				MyRank.SetGradientColor(userRank);
			}
		}

		private void HideMyRank()
		{
			MyRank.gameObject.SetActive(false);
		}

		/// <summary>
		/// 랭킹 정보 리스트 초기화
		/// </summary>
		private void InitializeDamageRank()
		{
			// Old rows are destroyed before a new pool of DamageRankCount rows is built, so
			// repeated calls do not stack rows in the content.
			if (DamageRank != null)
				ClearDamageRank();

			DamageRank = new UIRaidRankInfo[DamageRankCount];
			for (int i = 0; i < DamageRankCount; i++)
			{
				GameObject _obj = Instantiate(AppHelper.LoadResource (Bundles.LobbyRaid, "RaidRankInfo")) as GameObject;
				RectTransform _rankInfo = _obj.GetComponent<RectTransform>();
				_rankInfo.SetParent(_raidRankContent);
				_rankInfo.localPosition = Vector3.zero;
				_rankInfo.localScale = Vector3.one;

				DamageRank[i] = _obj.GetComponent<UIRaidRankInfo>();
			}
		}

		private void ShowDamageRank(int index, Sprite characterIcon, string rank, string userName, string damageTitle, string userDamage)
		{
			DamageRank[index].gameObject.SetActive(true);
			DamageRank[index].Initialzie(characterIcon, rank, userName, damageTitle, userDamage);
			DamageRank[index].SetBackground(RaidRankInfoBackground.Others);

			// Only rows 0 to 2, which are ranks 1 to 3, get a gradient colour.
			if (0 <= index && 2 >= index)  //상위 3위
			{
				DamageRank[index].SetGradientColor(index);
			}
		}

		private void HideDamageRank(int index)
		{
			DamageRank[index].gameObject.SetActive(false);
		}

		/// <summary>
		/// Needs the pool to exist; after OnDisable the array is null until InitUI runs again.
		/// </summary>
		private void HideAllDamageRank()
		{
			for (int i = 0; i < DamageRank.Length; i++)
			{
				DamageRank[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Builds the sprite name from a prefix plus the lower-cased name, so "Ab" gives
		/// raid_img_character_ab.
		/// </summary>
		private Sprite GetCharacterIcon(string characterName)
		{
			string spriteName = "raid_img_character_" + characterName.ToLower();
			return AssetBundleLoader.Instance.LoadSprite(spriteName);
		}

		/// <summary>
		/// 보스 아이콘 스프라이트
		/// </summary>
		/// <returns>The boss icon.</returns>
		/// <param name="bossName">Boss name.</param>
		public static Sprite GetBossIcon(string bossName)
		{
			// Unlike GetCharacterIcon, the boss name is appended without lower-casing.
			return AssetBundleLoader.Instance.LoadSprite("raid_catalog_list_img_character_" + bossName);
		}

		/// <summary>
		/// 선택한 보스 정보 반환
		/// </summary>
		/// <returns>The select boss info.</returns>
		public ServerRaidInfo GetSelectedOngoingBossInfo()
		{
			if (NowSelectBoss == null)
				return null;

			return NowSelectBoss.RaidInformation;
		}

		public ServerRaidInfo GetSelectedCompleteBossInfo()
		{
			if (NowCompleteSelectBoss == null)
				return null;

			return NowCompleteSelectBoss.RaidInformation;
		}

		/// <summary>
		/// Returns null when no ongoing entry is selected, otherwise the selected raid's user.
		/// </summary>
		private ServerRaidUserInfo GetSelectedOngoingUserInfo()
		{
			ServerRaidInfo _raidInfo = GetSelectedOngoingBossInfo();
			if (_raidInfo == null)
				return null;

			return _raidInfo.user;
		}

		private ServerRaidUserInfo GetSelectedCompleteUserInfo()
		{
			ServerRaidInfo _raidInfo = GetSelectedCompleteBossInfo();
			if (_raidInfo == null)
				return null;

			return _raidInfo.user;
		}

		/// <summary>
		/// Flags the boss popup's start as cancelled before cancelling it, then refreshes the raid
		/// lists from the server and shows a common notice popup.
		/// </summary>
		public void CancelStartingBattle()
		{
			BossInfoPopup.DidCancelStartingBattle = true;
			BossInfoPopup.CancleStartBattle();
			
			//보스 리스트 갱신
			CallRaidList();

			PopupControl.Instance.CommonPopupCreation("CommonPopup");
			CommonPopup _popup = CommonPopup.Instance;
			_popup.SetTextToType(GetStringFromTable(1003), GetStringFromTable(29084), GetStringFromTable(1000));
		}

		/// <summary>
		/// 보스 전투 보상 부속 아이콘 표시
		/// </summary>
		public void SetIndemnityIcon()
		{
			// Does nothing without an ongoing selection; otherwise it passes each item of the
			// raid's stage to the popup slot at the same position.
			ServerRaidInfo _info = GetSelectedOngoingBossInfo();
			if (_info == null)
			{
				return;
			}

			TRStage stage = Tables.Instance.GetStage(_info.stageIndex);
			for (int i = 0; i < stage.Items.Length; i++)
			{
				int itemIndex = stage.Items[i];
				// The as cast gives null when the table returns something other than a TRItem, and
				// that null is passed on to the popup.
				TRItem item = Tables.Instance.GetItem(itemIndex) as TRItem;
				BossInfoPopup.SetIndemnity(i, item);
			}
		}

		public void OnClickHelpBtn()
		{
			LobbyManager.Instance.HelpMove (HelpType.Raid);
		}

		private void CheckBossMaxHitPoint(ServerRaidInfo[] serverRaidInfo)
		{
			for (int i = 0; i < serverRaidInfo.Length; i++)
			{
				if (serverRaidInfo [i].state == 0 || serverRaidInfo [i].state == 1) {
					TRStage stage = Tables.Instance.GetStage(serverRaidInfo[i].stageIndex);
					TRBoss monster = Tables.Instance.GetBoss(stage.Monsters[0]);

					int monsterIndex = 0;
					int monsterLevel = serverRaidInfo[i].bossLevel;

					float tableHP = monster.GetLevelStatus (StatusType.Hitpoint, monsterIndex, monsterLevel);

					float serverBossMaxHp = serverRaidInfo [i].bossMaxHp;

					float serverRemainHP = serverRaidInfo [i].bossRemainHp;

					if (tableHP != serverBossMaxHp) {
					}
				}
			}
		}
	}
}
