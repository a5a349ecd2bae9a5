/*
 * Keeps the server indexes of items chosen for sale and shows how many there are and the gold they
 * fetch. The inventory calls Init before picking starts and passes each tile click to
 * OnClickSellItem. The sell reply must call SellCompleted, which removes the listed items, empties
 * the list and refreshes the inventory. Init also resets the static instance, so the panel
 * initialised last is the one Instance returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The inventory's sell panel (UIHeroInventory's ItemSell state): item tiles are picked into SellList,
	/// a stacked tile one copy per click; Sell sends SellItems and the reply removes the sold items.
	/// </summary>
	public class UIItemSell : MonoBehaviour
	{
		static UIItemSell _instance;

		[SerializeField]
		Text _sellCount = null;
		[SerializeField]
		Text _sellGold = null;
		[SerializeField]
		GameObject _autoSelectBtn = null;

		/// <summary>
		/// Holds each server index at most once, because only copies not yet picked are added.
		/// </summary>
		List<long> _sellList = new List<long>();

		public static UIItemSell Instance { get { return _instance; } }
		public List<long> SellList { get { return _sellList; } }

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Init()
		{
			_instance = this;
			_sellList.Clear();
			ShowTotal();
		}

		public bool CheckItem(long serverIndex)
		{
			return _sellList.Contains(serverIndex);
		}

		public void ShowAutoSelectBtn()
		{
			_autoSelectBtn.SetActive(true);
		}

		public void HideAutoSelectBtn()
		{
			_autoSelectBtn.SetActive(false);
		}

		/// <summary>
		/// Picks the tile's next copy not picked yet; once all are picked, a click puts them all back.
		/// </summary>
		public void OnClickSellItem(GameObject itemObj, int itemIndex, long serverIndex)
		{
			UIItem uiItem = itemObj.GetComponent<UIItem>();
			// The tile's own item comes first, followed by any items stacked with it.
			List<Item> copies = GetCopies(uiItem);

			// Example: a tile of three copies with two picked adds the third and lowers the shown
			// count by one. A fourth click finds no unpicked copy, so all three come out and the
			// count returns to three.
			Item next = copies.Find(item => !_sellList.Contains(item.ServerIndex));
			if (next != null)
			{
				_sellList.Add(next.ServerIndex);
				uiItem.SetCount(uiItem.Count - 1);
				uiItem.CheckItem(true);
			}
			else
			{
				for (int i = 0; i < copies.Count; i++)
					_sellList.Remove(copies[i].ServerIndex);
				uiItem.SetCount(copies.Count);
				uiItem.CheckItem(false);
			}
			ShowTotal();
		}

		public void OnClickSell()
		{
			// With nothing picked, no request is sent.
			if (_sellList.Count == 0)
				return;

			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallSellItems(_sellList.ToArray());
		}

		public void SellCompleted()
		{
			// Any index no longer found in the inventory is skipped.
			for (int i = 0; i < _sellList.Count; i++)
			{
				Item item = Items.Instance.FindByServerIndex(_sellList[i]);
				if (item != null)
					Items.Instance.RemoveItem(item);
			}
			_sellList.Clear();
			ShowTotal();
			UIHero.Instance.GetUIHeroInventory.OnRefresh();
		}

		static List<Item> GetCopies(UIItem uiItem)
		{
			List<Item> copies = new List<Item>();
			copies.Add(uiItem._item);
			if (uiItem.AnotherItemList != null)
				copies.AddRange(uiItem.AnotherItemList);
			return copies;
		}

		void ShowTotal()
		{
			// The sum is kept as a long, and items the inventory no longer holds add nothing to
			// it.
			long gold = 0;
			for (int i = 0; i < _sellList.Count; i++)
			{
				Item item = Items.Instance.FindByServerIndex(_sellList[i]);
				if (item != null)
					gold += item.GetSellPrice();
			}
			_sellCount.text = _sellList.Count.ToString();
			_sellGold.text = gold.ToString();
		}
	}
}
