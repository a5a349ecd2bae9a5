using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The inventory's upgrade panel (UIHeroInventory's ItemUpgrade state): tiles of the grid are fed to
	/// UpgradeItem as sacrifices, each giving its total exp for the item's upgrade price; Upgrade sends
	/// LevelupItem and the reply sets the new level and removes the sacrifices.
	/// </summary>
	public class UIItemUpgrade : MonoBehaviour
	{
		static UIItemUpgrade _instance;

		[SerializeField]
		UIItem _target = null;
		[SerializeField]
		Text _level = null;
		[SerializeField]
		Text _exp = null;
		[SerializeField]
		Text _cost = null;
		[SerializeField]
		UIItem[] _sacrificeSlots = null;

		Item _upgradeItem;
		List<Item> _sacrifices = new List<Item>();
		int _materialCount;

		public static UIItemUpgrade Instance { get { return _instance; } }
		public Item UpgradeItem { get { return _upgradeItem; } }
		// The sacrifices of the request now answered (the quest counters count them).
		public int UpgradeMaterialItemsCount { get { return _materialCount; } }

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Activate(UIItem uiItem, Item item)
		{
			_instance = this;
			_upgradeItem = item;
			_sacrifices.Clear();
			_target.SetItem(item, false);
			Show();
		}

		/// <summary>
		/// A tile goes in as a sacrifice, or out again if it is one; the slots bound how many.
		/// </summary>
		public void InsertUpgradeSacrifice(GameObject itemObj)
		{
			Item item = itemObj.GetComponent<UIItem>()._item;
			if (_sacrifices.Remove(item))
			{
				itemObj.GetComponent<UIItem>().CheckItem(false);
			}
			else if (_sacrifices.Count < _sacrificeSlots.Length && !_upgradeItem.IsMaxUpgraded)
			{
				_sacrifices.Add(item);
				itemObj.GetComponent<UIItem>().CheckItem(true);
			}
			Show();
		}

		public void OnClickUpgrade()
		{
			if (_sacrifices.Count == 0)
				return;

			if (UserGoodsInfo.Gold < GetCost())
			{
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
				CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(31019), Tables.Instance.GetString(1000));
				return;
			}

			long[] srls = new long[_sacrifices.Count];
			for (int i = 0; i < srls.Length; i++)
				srls[i] = _sacrifices[i].ServerIndex;
			_materialCount = srls.Length;

			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallLevelupItem(_upgradeItem.ServerIndex, srls);
		}

		public void OnClickExit()
		{
			UIHero.Instance.GetUIHeroInventory.OnClickedExitInfo();
		}

		public void UpgradeCompleted(int level, int exp, string option)
		{
			_upgradeItem.Set(level, exp);
			Items.Instance.RemoveItemOption(_upgradeItem.ServerIndex, _upgradeItem.Index);
			Items.Instance.ParseItemOptions(_upgradeItem.ServerIndex, _upgradeItem.Index, option);
			for (int i = 0; i < _sacrifices.Count; i++)
				Items.Instance.RemoveItem(_sacrifices[i]);
			_sacrifices.Clear();

			UIIndicator.Instance.Hide();
			_target.SetItem(_upgradeItem, false);
			Show();
			UIHero.Instance.GetUIHeroInventory.RefreshChar();
			UIHero.Instance.GetUIHeroInventory.OnRefresh();
		}

		int GetCost()
		{
			return _upgradeItem.GetUpgradePrice() * _sacrifices.Count;
		}

		/// <summary>
		/// Shows the level and exp the item would reach with the sacrifices picked.
		/// </summary>
		void Show()
		{
			Item preview = _upgradeItem.Clone();
			for (int i = 0; i < _sacrifices.Count; i++)
				preview.AddExp(_sacrifices[i].GetTotalExp());

			_level.text = (preview.Level == _upgradeItem.Level) ? "Lv." + preview.Level : "Lv." + _upgradeItem.Level + " > " + preview.Level;
			_exp.text = preview.Exp + " / " + preview.GetMaxExp();
			_cost.text = GetCost().ToString();
			for (int i = 0; i < _sacrificeSlots.Length; i++)
			{
				_sacrificeSlots[i].gameObject.SetActive(i < _sacrifices.Count);
				if (i < _sacrifices.Count)
					_sacrificeSlots[i].SetItem(_sacrifices[i], false);
			}
		}
	}
}
