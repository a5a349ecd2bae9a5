/*
 * Builds the adventure list from AdventureManager's items and the Adventure table, and sends each
 * adventure's server requests. Activate shows the receiving indicator and asks HttpManager for the
 * list. Each request goes through Ask, which stores the adventure's index in _requestIndex only
 * when the popup is confirmed. The Receive methods then use that index to update the matching
 * AdventureManager item and rebuild the whole grid. A reward reply calls Activate again, so the
 * list is reloaded from the server.
 */
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The "Adventure" scene: one UIAdventureItem per adventure of AdventureList. A ready adventure is
	/// started (StartAdventure), one under way can be finished at once for crystals (QuickAdventure), a
	/// finished one gives its rewards to the mailbox (RequestAdventureReward); each asks first in an
	/// AdventurePopup.
	/// </summary>
	public class UIAdventure : MonoBehaviour
	{
		[SerializeField]
		GameObject _itemGrid = null;
		[SerializeField]
		GameObject _itemPrefab = null;
		/// <summary>
		/// Indexed by the AdventureItemStatus value, so it needs one sprite per status in enum
		/// order. A shorter array throws in GetAdventureItemButtonSprite.
		/// </summary>
		[SerializeField]
		Sprite[] _buttonSprites = null;
		/// <summary>
		/// Indexed by AdventureItemStatus in the same way as _buttonSprites.
		/// </summary>
		[SerializeField]
		Sprite[] _lockerSprites = null;
		[SerializeField]
		Sprite _titleBackground = null;
		[SerializeField]
		Color _titleColor = Color.white;
		[SerializeField]
		Sprite _consumeItemIcon = null;
		[SerializeField]
		Sprite _unknownRewardIcon = null;

		/// <summary>
		/// The adventure whose request waits for a reply. Ask's confirm callback sets it, and
		/// SetRequestedState and ReceiveQuickCompletion read it. Only one index is kept, so a
		/// second confirmed request before the first reply overwrites it.
		/// </summary>
		int _requestIndex;

		public void Activate()
		{
			gameObject.SetActive(true);
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallAdventureList();
		}

		public void Deactivate()
		{
			gameObject.SetActive(false);
		}

		public Sprite GetAdventureItemButtonSprite(AdventureItemStatus status)
		{
			return _buttonSprites[(int)status];
		}

		public Sprite GetAdventureItemLockerSprite(AdventureItemStatus status)
		{
			return _lockerSprites[(int)status];
		}

		/// <summary>
		/// Adventures above the team level show locked.
		/// </summary>
		public void ShowAdventureList()
		{
			// Children are destroyed from last to first with DestroyImmediate, so childCount drops
			// at once. The rebuilt items are then the grid's only children in the same frame.
			for (int i = _itemGrid.transform.childCount - 1; i >= 0; i--)
				DestroyImmediate(_itemGrid.transform.GetChild(i).gameObject);

			AdventureManager manager = AdventureManager.Instance;
			for (int i = 0; i < manager.AdventureItems.Count; i++)
			{
				AdventureItem adventure = manager.AdventureItems[i];
				TRAdventure row = Tables.Instance.GetAdventrue(adventure.Index);
				// An adventure that fails the level-limit check for the team level is shown as
				// Disable, whatever status the server gave it.
				AdventureItemStatus status = manager.CheckAdventureLevelLimit(UserGoodsInfo.TeamLevel, adventure.Index) ? adventure.Status : AdventureItemStatus.Disable;

				UIAdventureItem item = AppHelper.AddChild(_itemGrid, _itemPrefab).GetComponent<UIAdventureItem>();
				item.Initailize(this, adventure.Index, _titleBackground, row.Name, _titleColor, row.Desc, manager.GetUpdateDesc(),
					AssetBundleLoader.Instance.LoadSprite(row.ItemBackgroundPath), adventure.LeftTime, row.TimeLimit, status,
					_consumeItemIcon, manager.GetConsumeItemLeftCount(adventure.LeftTime, adventure.Index), adventure.Index, _unknownRewardIcon);
			}
		}

		public void RequestStartingAdventureWithPopup(UIAdventureItem item)
		{
			Ask(item, () => HttpManager.Instance.CallStartAdventure(item.AdventureIndex));
		}

		public void RequestQuickCompletionWithPopup(UIAdventureItem item)
		{
			// The cost is rounded up, so a left count of 2.3 needs at least 3 crystals.
			int cost = Mathf.CeilToInt(AdventureManager.Instance.GetConsumeItemLeftCount(item.LeftTime, item.AdventureIndex));
			// When the player is short, only message 26016 is shown; no popup opens and no request
			// is sent.
			if (UserGoodsInfo.Crystal < cost)
			{
				ShowMessage(Tables.Instance.GetString(26016));
				return;
			}
			Ask(item, () => HttpManager.Instance.CallQuickAdventure(item.AdventureIndex));
		}

		public void RequestRewardWithPopup(UIAdventureItem item)
		{
			Ask(item, () => HttpManager.Instance.CallAdventureReward(item.AdventureIndex));
		}

		public void ReceiveStartingAdventure(int leftTime)
		{
			// The server's leftTime becomes the item's LeftTime, and its status becomes Progress.
			SetRequestedState(AdventureItemStatus.Progress, leftTime);
		}

		public void ReceiveQuickCompletion()
		{
			// A quick completion marks the item Completion and sets its LeftTime to the
			// adventure's full time limit.
			SetRequestedState(AdventureItemStatus.Completion, AdventureManager.Instance.GetAdventureTimeLimit(_requestIndex));
		}

		public void FailedQuickCompletion(int type)
		{
			UIIndicator.Instance.Hide();
			// Every failure type gets the same message, 31019.
			ShowMessage(Tables.Instance.GetString(31019));
		}

		/// <summary>
		/// The rewards went to the mailbox; the list comes again from the server.
		/// </summary>
		public void ReceiveReward(CommonRewardInfo[] rewardList)
		{
			// Each reward becomes a CommonItem for the mail popup. An empty reward list gives the
			// popup an empty array.
			CommonItem[] items = new CommonItem[rewardList.Length];
			for (int i = 0; i < rewardList.Length; i++)
			{
				items[i] = new CommonItem();
				items[i].SetItem((CommonRewardType)rewardList[i].resType, rewardList[i].resValue);
			}

			PopupControl.Instance.PopupCreation("TogoMailPopup");
			TogoMailPopup.Instance.Activate(items, null);
			// Calling Activate reloads the whole list from the server instead of updating only the
			// rewarded item.
			Activate();
		}

		void Ask(UIAdventureItem item, System.Action request)
		{
			PopupControl.Instance.PopupCreation("AdventurePopup");
			AdventurePopup.Instance.Activate(AdventureManager.Instance.GetAdventureName(item.AdventureIndex), AdventureManager.Instance.GetAdventureDesc(item.AdventureIndex), () =>
			{
				// The index is stored only on confirm, so cancelling the popup leaves the previous
				// request's index as it was.
				_requestIndex = item.AdventureIndex;
				UIIndicator.Instance.Show(IndicatorState.Receiving);
				request();
			});
		}

		void SetRequestedState(AdventureItemStatus status, int leftTime)
		{
			// When no item matches, nothing is updated, but the indicator is still hidden and the
			// list is still rebuilt.
			AdventureItem adventure = AdventureManager.Instance.GetAdventureItem(_requestIndex);
			if (adventure != null)
			{
				adventure.SetStatus((int)status);
				adventure.LeftTime = leftTime;
			}
			UIIndicator.Instance.Hide();
			ShowAdventureList();
		}

		void ShowMessage(string message)
		{
			PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
			CommonPopup.Instance.SetText(message);
		}
	}
}
