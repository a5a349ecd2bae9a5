/*
 * Runs the quest window: a scrollable list of quest rows built from Sharing.QuestData, plus a
 * detail pane and a reward button for the selected quest. Activate destroys and rebuilds the rows,
 * clears the pane, and selects the row that matches QuestManager's current quest.
 * OnQuestRecordClicked, called from rows and from Activate, marks the row, fills the pane from the
 * quest table, and enables the reward button only for a cleared quest whose reward has not been
 * received. OnRewardClicked sends the request; ReceivedReward applies the returned data, refreshes
 * the rows in place without rebuilding, and shows the reward popup. A small tab handler class at
 * the end forwards tab presses to this window.
 */
namespace JALRODEX
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	
	public class UIQuest : MonoBehaviour
	{
		[SerializeField]
		private GameObject _questRecordPrefab;
		[SerializeField]
		private RectTransform _contentsRoot;
		
		[SerializeField]
		private Text _questTitle;
		[SerializeField]
		private Text _questContentTitle;
		[SerializeField]
		private Text _questContent;
		[SerializeField]
		private Text _questGoalTitle;
		[SerializeField]
		private Text _questGoal;
		[SerializeField]
		private Text _questCount;
		[SerializeField]
		private Text _questRewardTitle;
		[SerializeField]
		private Text _questRewardButtonName;
		[SerializeField]
		private UIItem _questRewardItem;
		[SerializeField]
		private Text _questRewardText;
		[SerializeField]
		private Text _questRewardValue;
		[SerializeField]
		private Sprite[] _questRewardIcons;
		[SerializeField]
		private Text _questPageText;
		[SerializeField]
		private Button _questRewardButton;
		[SerializeField]
		private ScrollRect _questScroll;

		/// <summary>
		/// Slot of _questRewardIcons used for Systems rewards; other non-item types index the array
		/// by their enum value.
		/// </summary>
		private const int QuestRewardTypeSystem = 8;

		public ScrollRect QuestScroll
		{
			get { return _questScroll; }
		}
		
		/// <summary>
		/// Counter format for the detail pane, e.g. play 3 and total 5 give "[3/5]".
		/// </summary>
		private readonly string PlayCountStringFormat = "[{0}/{1}]";
		
		
		/// <summary>
		/// Static, so other screens can read it; it is written only by CheckQuestForNewFlag.
		/// </summary>
		public static bool NewFlag = false;
		
		/// <summary>
		/// Kept in the same order as Sharing.QuestData and as the children of _contentsRoot;
		/// UpdateQuestListFromServer reuses rows by that shared index.
		/// </summary>
		private List<UIQuestRecord> _questList = new List<UIQuestRecord>();

		public List<UIQuestRecord> QuestList { get { return _questList; } }

		/// <summary>
		/// Table row of the selected quest, set by UpdateQuestDetail and read by the UpdateQuest*
		/// helpers.
		/// </summary>
		private TRQuest _currentTRQuest;
		private UIQuestRecord _selectUIQuestRecord;
		private int _selectQuestIndex;
		private Font _font = null;
		private QuestManager _questMan = null;
		/// <summary>
		/// Quest index of the latest reward request, read by GetThisTimeClearReward when the popup
		/// is built.
		/// </summary>
		private int _thisTimeClearIndex;
		
		private void OnEnable()
		{	
			// Loads the quest atlas group each time the window becomes active.
			AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.Quest);
		}

		private void OnDisable()
		{
			AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.Quest);
		}

		public void Activate()
		{
			_questMan = QuestManager.Instance;
			// Must come before the rows are built, because every row receives _font in Initialize.
			SetText();
			
			ClearQuestList();
			UpdateQuestList();
			ClearDetail();
			
			// Stays disabled unless a selection below finds a cleared, unreceived quest.
			DisableRewardButton();

			gameObject.SetActive(true);

			// If no row matches the current quest, the pane stays empty and the button stays
			// disabled.
			for (int i = 0; i < _questList.Count; i++)
			{
				if(_questList[i].QuestIndex == QuestManager.Instance.GetCurrentQuestIndex())
				{
					OnQuestRecordClicked(_questList[i]);
				}
			}
			
		}

		public void Deactivate()
		{
			gameObject.SetActive(false);
			
			ClearQuestList();
		}

		private void SetText()
		{
			_font = ControlTower.Instance.GetFont(LangSettings.Current);
			
			_questContentTitle.text = GetStringFromTable(29066);
			
			_questGoalTitle.text = GetStringFromTable(29067);
			
			_questRewardButtonName.text = GetStringFromTable(29069);
			
			_questRewardText.text = GetStringFromTable(29068);
			
			_questContentTitle.font = _font;
			_questGoalTitle.font = _font;
			_questRewardTitle.font = _font;
			_questRewardButtonName.font = _font;
			_questTitle.font = _font;
			_questRewardValue.font = _font;
			_questContent.font = _font;
			_questGoal.font = _font;
			_questCount.font = _font;
		}
		
		
		private void ClearQuestList()
		{
			// The count is taken first and Destroy is deferred to the end of the frame, so
			// GetChild(i) stays valid for the whole loop.
			int count = _contentsRoot.childCount;

			for (int i = 0; i < count; ++i)
				Destroy(_contentsRoot.GetChild(i).gameObject);

			_questList.Clear();
		}

		private void HideQuestList()
		{
			// Rows are only hidden, so UpdateQuestListFromServer can show and reuse them.
			int count = _contentsRoot.childCount;

			for (int i = 0; i < count; ++i)
				_contentsRoot.GetChild(i).gameObject.SetActive(false);
		}
		
		// 리스트 업데이트
		private void CreateQuestList()
		{
			// One row per quest entry; the page label uses the playType of the last entry, and 0
			// when the list is empty.
			int length = Sharing.QuestData.Count;
			int targetPlayType = 0;
			for (int i = 0; i < length; i++)
			{
				QuestData data = Sharing.QuestData[i];
				CreateNormalQuest(data);
				if (i == (length - 1))
				{
					targetPlayType = data.playType;
				}
			}

			SetThisPage(targetPlayType);
		}
		
		// Display할 퀘스트 생성
		private UIQuestRecord CreateQuestRecord()
		{
			GameObject recordObject = (GameObject)Instantiate(this._questRecordPrefab);
			UIQuestRecord uiRecord = recordObject.GetComponent<UIQuestRecord>();
			
			uiRecord.RectTransform.SetParent(_contentsRoot);
			// SetParent keeps world scale by default, so the local scale is reset to one under the
			// content root.
			uiRecord.RectTransform.localScale = Vector3.one;
			
			_questList.Add(uiRecord);
			
			return uiRecord;
		}
		
		/// <summary>
		/// A null newQuestRecord creates a new row, otherwise the given row is refilled. The row
		/// shows the quest's Goal text and gets isCurrentQuest true only for Progress status.
		/// </summary>
		private void CreateNormalQuest(QuestData questData, UIQuestRecord newQuestRecord = null)
		{
			UIQuestRecord uiRecord = null;
			if (null == newQuestRecord)
			{
				uiRecord = CreateQuestRecord();
			}
			else
			{
				uiRecord = newQuestRecord;
			}

			// The cover is hidden first; CheckDisableCover may show it again.
			uiRecord.HideDisableCover();
			uiRecord.Initialize(GetQuestDescription(questData), GetQuestPlayCount(questData), GetQuestTotalPlayCount(questData),
				GetQuestRewardType(questData), GetQuestRewardValue(questData), GetQuestRewardCount(questData),
							   questData.questIndex, (questData.status == (int)QuestRecordState.Progress), _font, this);
			CheckClearFlag(questData, uiRecord);
			CheckDisableCover(questData, uiRecord);
			SetPlayCountRecord(questData, uiRecord);
			uiRecord.HideSelectMark();
		}

		private void CheckClearFlag(QuestData questData, UIQuestRecord uiQuestRecord)
		{
			if((questData.status == (int)QuestRecordState.Received) ||
						   (questData.status == (int)QuestRecordState.Clear))
			{
				uiQuestRecord.ShowClearFlag();
			}
			else
			{
				uiQuestRecord.HideClearFlag();
			}
		}
		
		private void CheckDisableCover(QuestData questData, UIQuestRecord uiQuestRecord)
		{
			// Status 1 hides the cover, status 2 leaves it as it was, and any other status shows
			// it.
			if(questData.status != 2)
			{
				if(questData.status == 1) // 진행중
				{
					uiQuestRecord.HideDisableCover();
				}
				else
				{
					uiQuestRecord.ShowDisableCover();
				}
			}
		}
		
		private void SetPlayCountRecord(QuestData questData, UIQuestRecord uiQuestRecord)
		{
			// Quests with clearType 20 show 0 / 1 in Progress or Deactivate and 1 / 1 in Received
			// or Clear; other statuses leave the text untouched.
			if(questData.clearType == 20)
			{
				switch((QuestRecordState)questData.status)
				{
				case QuestRecordState.Progress: // 진행중
				case QuestRecordState.Deactivate:
					uiQuestRecord.SetPlayCount(0, 1);
					break;
				case QuestRecordState.Received:
				case QuestRecordState.Clear:
					uiQuestRecord.SetPlayCount(1, 1);
					break;
				}
			}
			else
			{
				// Other quests show raw counts, e.g. userValue 3 of ClearValue 5 gives "3 / 5";
				// both longs are cast to int.
				uiQuestRecord.SetPlayCount((int)GetQuestPlayCount(questData), (int)GetQuestTotalPlayCount(questData));
			}
		}
		
		// 퀘스트 리스트 변동 데이터 업데이트
		private void UpdateQuestListFromServer()
		{
			UIQuestRecord uiQuestRecord = null;
			int totalLength = Sharing.QuestData.Count;
			
			// 일단 다 숨기기.
			HideQuestList();
			
			int targetPlayType = 0;
			for (int i = 0; i < totalLength; i++)
			{
				QuestData questData = Sharing.QuestData[i];
				
				// 생성된 리스트가 숨겨져 있을 경우.
				if(i < _contentsRoot.childCount)
				{
					// 신규 퀘스트 타입이면 무시.
					if(questData.clearType != 25)
					{
						uiQuestRecord = _questList[i];
						uiQuestRecord.gameObject.SetActive(true);
					}
				}
				// 신규 퀘스트 타입이면 무시.
				else if(questData.clearType != 25)
				{
					uiQuestRecord = CreateQuestRecord();
				}
				
				if(questData.clearType != 25)
					CreateNormalQuest(questData, uiQuestRecord);
				
				if (i == (totalLength - 1))
				{
					targetPlayType = questData.playType;
				}
			}
			
			SetThisPage(targetPlayType);
		}

		private void SetThisPage(int currentPage)
		{
			// The total page count is the PlayType of the last quest table row; page 2 with a last
			// PlayType of 5 gives "2 / 5 Page".
			TRQuest lastQuest = Tables.Instance.GetLastRow(TableType.Quest) as TRQuest;
			int totalPage = lastQuest.PlayType;
			_questPageText.text = currentPage + " / " + totalPage + " Page";
		}

		private string GetQuestTabTitle()
		{
			return GetStringFromTable(29060);
		}

		private string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}

		private string GetQuestTitle(QuestData questData)
		{
			TRQuest tr = Tables.Instance.GetQuest(questData.questIndex);
			return tr.Name;
		}

		private string GetQuestDescription(QuestData questData)
		{
			TRQuest tr = Tables.Instance.GetQuest(questData.questIndex);
			return tr.Goal;
		}

		private long GetQuestPlayCount(QuestData questData)
		{
			// Received and Clear report the full ClearValue, Progress reports the server's
			// userValue, and any other status reports 0.
			switch ((QuestRecordState)questData.status)
			{
			case QuestRecordState.Received:
			case QuestRecordState.Clear:
			{
				TRQuest tr = Tables.Instance.GetQuest(questData.questIndex);
				return tr.ClearValue;
			}
			case QuestRecordState.Progress:
				{
					return questData.userValue;
				}
			default:
					return 0;
			}
		}

		private long GetQuestTotalPlayCount(QuestData questData)
		{
			TRQuest tr = Tables.Instance.GetQuest(questData.questIndex);
			return tr.ClearValue;
		}

		private CommonRewardType GetQuestRewardType(QuestData questData)
		{
			TRQuest tr = Tables.Instance.GetQuest(questData.questIndex);
			return (CommonRewardType)tr.QuestRewardType;
		}

		private int GetQuestRewardValue(QuestData questData)
		{
			TRQuest tr = Tables.Instance.GetQuest(questData.questIndex);
			return tr.RewardValue;
		}

		private int GetQuestRewardCount(QuestData questData)
		{
			TRQuest tr = Tables.Instance.GetQuest(questData.questIndex);
			return tr.RewardCount;
		}

		public void OnQuestRecordClicked(UIQuestRecord uiQuestRecord)
		{
            SoundManager.Instance.PlaySound(ResourcesSoundType.SOUND_UI, 16);
			 
			_selectUIQuestRecord = uiQuestRecord;
			_selectQuestIndex    = _selectUIQuestRecord.QuestIndex;

			ShowQuestSelectMark(_selectQuestIndex);

			UpdateQuestDetail(_selectUIQuestRecord.QuestIndex);

			// A received reward keeps the button off; otherwise it is on only when the row's play
			// count equals its total.
			if (QuestManager.Instance.DidQuestRewardReceive(_selectQuestIndex))
			{
				DisableRewardButton();
			}
			else if (_selectUIQuestRecord.DidQuestClear())
			{
				EnableRewardButton();
			}
			else
			{
				DisableRewardButton();
			}
		}
		
		public void OnRewardClicked()
		{
			RequestReward(_selectQuestIndex);
		}

		private void EnableRewardButton()
		{
			_questRewardButton.interactable = true;
		}

		private void DisableRewardButton()
		{
			_questRewardButton.interactable = false;
		}

		private void ShowQuestSelectMark(int selectQuestIndex)
		{
			// Exactly the rows with the selected index show the mark; all others hide it.
			_questList.ForEach(q =>
			{
				if (q.QuestIndex == selectQuestIndex)
				{
					q.ShowSelectMark();
				}
				else
				{
					q.HideSelectMark();
				}
			});
		}

		private void ClearDetail()
		{
			_questTitle.text = string.Empty;
			_questContent.text = string.Empty;
			_questGoal.text = string.Empty;
			_questCount.text = string.Empty;
			
			_questRewardItem.gameObject.SetActive(false);
			_questRewardValue.text = string.Empty;
		}

		private void UpdateQuestDetail(int questIndex)
		{
			_currentTRQuest = Tables.Instance.GetQuest(questIndex);

			UpdateQuestTitle();
			UpdateQuestDescription();
			UpdateQuestGoal();
			UpdateQuestReward();
		}

		private void UpdateQuestTitle()
		{
			_questTitle.text = _currentTRQuest.Name;
		}

		private void UpdateQuestDescription()
		{
			_questContent.text = _currentTRQuest.Desc;
		}

		private void UpdateQuestGoal()
		{
			// Line breaks are replaced with spaces so the goal fits on one line.
			_questGoal.text = _currentTRQuest.Goal.Replace("\n", " ");
			int play = 0;
			int total = 0;
			 // clearType 20 shows [1/1] only when the row's count equals ClearValue, else [0/1];
			 // other types show the raw count against ClearValue.
			 if(_currentTRQuest.ClearType == 20)
			{
				if(_selectUIQuestRecord.PlayCountValue == _currentTRQuest.ClearValue)
				{
					play = 1;
					
				}
				else
				{
					play = 0;
				}
				total = 1;
			}
			else
			{
				play = (int)_selectUIQuestRecord.PlayCountValue;
				total = _currentTRQuest.ClearValue;
			}
			_questCount.text = string.Format(PlayCountStringFormat, 
											 play, total);
		}

		private void UpdateQuestReward()
		{
			CommonRewardType rewardType = (CommonRewardType)_currentTRQuest.QuestRewardType;
			CommonRewardType storeType = rewardType;
			
			_questRewardItem.gameObject.SetActive(true);
			_questRewardItem.Initialize();
			// Currency rewards show a dummy icon with RewardValue as the amount. Gacha names the
			// shop entry at RewardValue and shows RewardCount. Item and SweepTicket build the item
			// from RewardValue. Other types keep the previous title and amount text.
			switch((CommonRewardType)_currentTRQuest.QuestRewardType)
			{
			case CommonRewardType.Gold:
				_questRewardItem.SetItemSpriteForDummy(Items.GetIconSpriteNameForQuest(storeType));
				_questRewardItem.SetItem(null, false);
				_questRewardTitle.text = Items.GetRewardName(storeType);
				_questRewardValue.text = "X " + _currentTRQuest.RewardValue.ToString();
				break;
			case CommonRewardType.Crystal:
				_questRewardItem.SetItemSpriteForDummy(Items.GetIconSpriteNameForQuest(storeType));
				_questRewardItem.SetItem(null, false);
				_questRewardTitle.text = Items.GetRewardName(storeType);
				_questRewardValue.text = "X " + _currentTRQuest.RewardValue.ToString();
				break;
			case CommonRewardType.StagePotion:
				_questRewardItem.SetItemSpriteForDummy(Items.GetIconSpriteNameForQuest(storeType));
				_questRewardItem.SetItem(null, false);
				_questRewardTitle.text = Items.GetRewardName(storeType);
				_questRewardValue.text = "X " + _currentTRQuest.RewardValue.ToString();
				break;
			case CommonRewardType.AffinityPotion:
				_questRewardItem.SetItemSpriteForDummy(Items.GetIconSpriteNameForQuest(storeType));
				_questRewardItem.SetItem(null, false);
				_questRewardTitle.text = Items.GetRewardName(storeType);
				_questRewardValue.text = "X " + _currentTRQuest.RewardValue.ToString();
				break;
			case CommonRewardType.Gacha:
				_questRewardItem.SetItemSpriteForDummy(Items.GetIconSpriteNameForQuest(storeType, _currentTRQuest.RewardValue));
				_questRewardItem.SetItem(null, false);
				_questRewardTitle.text = Tables.Instance.GetShop(_currentTRQuest.RewardValue).ItemName;
				_questRewardValue.text = "X " + _currentTRQuest.RewardCount.ToString();
				break;
			case CommonRewardType.Item:
			case CommonRewardType.SweepTicket:
				_questRewardItem.SetItem(ItemFoundation.Create(_currentTRQuest.RewardValue) as Item, false);
				_questRewardTitle.text = ItemFoundation.Create(_currentTRQuest.RewardValue).Name;
				_questRewardValue.text = "X " + _currentTRQuest.RewardCount.ToString();
				break;
			}
		}

		public void AdjustRewardIconSize(Image image)
		{
			UIHelper.FitImageImageSizeForSpriteWidth(image);
		}

		public Sprite GetQuestRewardIcon(CommonRewardType rewardType, int rewardValue)
		{
			// Systems uses slot 8, Item loads its sprite by item table path, and every other type
			// needs an array entry at its enum value.
			if (rewardType == CommonRewardType.Systems)
				return _questRewardIcons[QuestRewardTypeSystem];
			if (rewardType == CommonRewardType.Item)
			{
				TRItem tr = Tables.Instance.GetItem(rewardValue) as TRItem;
				return AssetBundleLoader.Instance.LoadSprite(tr.Path);
			}
			return _questRewardIcons[(int)rewardType];
		}
		
		public void RequestReward(int questIndex)
		{
			
			
			// The quest index is remembered so the popup shown by ReceivedReward lists this
			// quest's reward.
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			
			_thisTimeClearIndex = questIndex;
			HttpManager.Instance.CallGetQuestReward(questIndex);
		}
		
		public void ReceivedReward(QuestData[] questData)
		{
			if (questData != null && 0 == questData.Length)
			{
			}

			// A non-final quest is marked cleared and covered on its row at once; the final quest
			// is instead flagged through MakeQuestReceiveReward.
			bool finalQuest = _questMan.IsFinalQuest(_selectUIQuestRecord.QuestIndex);
			
			bool updated = false;
			if (!finalQuest)
			{
				_selectUIQuestRecord.ShowClearFlag();
				_selectUIQuestRecord.ShowDisableCover();
				updated = true;
			}

			if (!updated)
			{
				QuestManager.Instance.MakeQuestReceiveReward(_selectUIQuestRecord.QuestIndex);
			}

			_questMan.UpdatQuestDataFromServer(questData);
			// The server data is applied first, so reused rows are refilled with the new statuses.
			UpdateQuestListFromServer();

			// 얼럿 쏴주기.
			PopupControl.Instance.PopupCreation("TogoMailPopup");
			TogoMailPopup.Instance.Activate(GetThisTimeClearReward(), null);
			// With a tutorial running, confirming the popup advances the tutorial and closes the
			// popup through ConfirmReceivedReward.
			if (null != TutorialEvent.Instance)
			{
				// 얼럿 클릭 후 다음 퀘스트를 실행.
				TogoMailPopup.Instance.SetMethod(ConfirmReceivedReward);
			}

			UIIndicator.Instance.Show(IndicatorState.Length);

			DisableRewardButton();

			// Once every quest is cleared, a notice popup is shown in addition to the reward
			// popup.
			if (QuestManager.Instance.IsAllClearQuest())
			{
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
				CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), 
				                                   Tables.Instance.GetString(7060002), Tables.Instance.GetString(1000), 
				                                   string.Empty, string.Empty);
			}
			
			// Lobby lists are refreshed so lobby indicators reflect the received reward.
			ListController.Instance.OnRefrashDelegate(ListType.Lobby);
			ListController.Instance.OnCheckDelegate(ListType.Lobby);		}

		private void ConfirmReceivedReward()
		{
			TutorialEvent.Instance.OnClickFlag();
			TogoMailPopup.Instance.DestroyPopup();
		}
		
		private CommonItem[] GetThisTimeClearReward()
		{
			TRQuest thisQuest = Tables.Instance.GetQuest(_thisTimeClearIndex);
			int arrLength = 1;
			// Reward types 6, 7 and 11 yield RewardCount identical entries, e.g. 3 gives three;
			// every other type yields a single entry.
			if(thisQuest.QuestRewardType == 6 || thisQuest.QuestRewardType == 7 || // gacha
				thisQuest.QuestRewardType == 11) //ClearTicket(11)
			{
				arrLength = thisQuest.RewardCount;
			}
			CommonItem[] commons = new CommonItem[arrLength];
			for(int i = 0; i < commons.Length; i++)
			{
				commons[i] = new CommonItem();
				commons[i].SetItem((CommonRewardType)thisQuest.QuestRewardType, thisQuest.RewardValue);
			}
			return commons;
		}
		
		
		public static void CheckQuestForNewFlag()
		{
			// Reset first, so the flag is true only while QuestManager reports a receivable
			// reward.
			NewFlag = false;
			if (QuestManager.Instance.DoesExistReceivableReward())
			{
				NewFlag = true;
			}		
		}


		#region QuestList관련부분
		// 주 퀘스트
		public void ShowQuestListMain()
		{

		}

		private void UpdateQuestList()
		{
			CreateQuestList();
		}
		#endregion
	}

	#region Tab Delegate Classes
	/// <summary>
	/// Tab handler that shows the main quest list on a tab press; its activation hooks are empty.
	/// </summary>
	public class UIQuestTypeTutorialAndMainQuest : IUITabButtonUser, IUITabButtonActivation
	{
		private UIQuest _uiQuest;

		public UIQuestTypeTutorialAndMainQuest(UIQuest uiQuest)
		{
			_uiQuest = uiQuest;
		}

		public void OnTabButton(UITabButton sender)
		{
			_uiQuest.ShowQuestListMain();
		}

		public void OnActivate(UITabButton sender)
		{
		}

		public void OnDeactivate(UITabButton sender)
		{
		}
	}
	#endregion
}
