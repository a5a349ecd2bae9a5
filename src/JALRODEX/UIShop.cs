using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// The shop screen. A tab is a shop category (TRShop.CategoryIndex: ShopCategory order, so 2 is gold, 3 crystal,
	/// 5 honor); each visible row of that category becomes a UIShopContent card. Each time it opens it asks the server
	/// for the shop (goods, purchase counts, free draws' end times) and makes the cards once that is in
	/// (ShopTable.ShopDataSync). Draws go to the Gotcha scene, goods paid with gold, crystal or honor go through
	/// CallPurchase, in-app goods through IAPManager.
	/// </summary>
	public class UIShop : MonoBehaviour
	{
		[SerializeField]
		private GameObject _contentPrefab;
		[SerializeField]
		private RectTransform _contentsRoot;
		// One button a category, indexed by the tab; the selected one is not interactable.
		[SerializeField]
		private Button[] _tabButtons;

		private static UIShop _instance;
		private int _tabState;
		private TRShop _currentPurchasingItem;
		private List<UIShopContent> _contents = new List<UIShopContent>();

		public static UIShop Instance
		{
			get { return _instance; }
		}

		public int TabState
		{
			get { return _tabState; }
		}

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Activate(int tab)
		{
			_tabState = tab;
			LobbyManager.Instance.ShopTabState = tab;

			for (int i = 0; i < _tabButtons.Length; i++)
				_tabButtons[i].interactable = (i != tab);

			ClearContents();
			gameObject.SetActive(true);
			Tables.Instance.GetShopTable().ShopDataSync = false;
			HttpManager.Instance.CallShopData(Tables.Instance.GetTableVersion(TableType.Shop));
			StopAllCoroutines();
			StartCoroutine(MakeContents(tab));
		}

		private IEnumerator MakeContents(int tab)
		{
			while (!Tables.Instance.GetShopTable().ShopDataSync)
				yield return null;

			List<TRShop> rows = new List<TRShop>();
			Table table = Tables.Instance.GetShopTable();
			for (int i = 0; i < table.Length; i++)
			{
				TRShop row = table[i] as TRShop;
				if (row.CategoryIndex == tab && !row.IsHide())
					rows.Add(row);
			}
			rows.Sort((a, b) => a.OrderNumber.CompareTo(b.OrderNumber));

			for (int i = 0; i < rows.Count; i++)
			{
				GameObject go = AppHelper.AddChild(_contentsRoot.gameObject, _contentPrefab);
				UIShopContent content = go.GetComponent<UIShopContent>();
				content.SetShopItem(rows[i]);
				_contents.Add(content);
			}
		}

		public void Deactivate()
		{
			ClearContents();
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Tab button handler.
		/// </summary>
		public void OnTabClicked(int tab)
		{
			SoundManager.Instance.PlaySound(1, 16);
			Activate(tab);
		}

		private void ClearContents()
		{
			for (int i = 0; i < _contents.Count; i++)
				Destroy(_contents[i].gameObject);
			_contents.Clear();
		}

		public void SetCurrentPurchasingItem(TRShop item)
		{
			_currentPurchasingItem = item;
			Sharing.CurrentPurchasingItem = item;
		}

		public void OnPurchaseButtonClicked(TRShop item)
		{
			SoundManager.Instance.PlaySound(1, 16);
			SetCurrentPurchasingItem(item);

			if ((ShopGoodsType)item.ResType == ShopGoodsType.IAP)
			{
				// The product id comes from the IAP row of the same index; the store answers through IAPManager.
				TRIap iap = Tables.Instance.GetIap(x => x.Index == item.Index);
				if (iap != null)
					IAPManager.Instance.Purchase(iap.PurchaseId);
				return;
			}

			// A free draw costs nothing; Gotcha itself sends CallFreeGacha for it.
			if (!IsFreeGacha(item) && !CheckPrice(item))
				return;

			if (IsGacha(item))
			{
				LobbyManager.Instance.GotchaMove(false);
				return;
			}

			PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, ClosePopup, ConfirmPurchase);
			CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), item.ItemName, Tables.Instance.GetString(1004), Tables.Instance.GetString(1000), string.Empty);
		}

		public void RequestPurchase()
		{
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallPurchase(_currentPurchasingItem.Index);
		}

		/// <summary>
		/// Called by the purchase reply after the new totals are set.
		/// </summary>
		public void ShowPurchaseResult()
		{
			if (_currentPurchasingItem == null)
				return;

			PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
			CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), _currentPurchasingItem.ItemName, Tables.Instance.GetString(1000), string.Empty, string.Empty);
		}

		private void ConfirmPurchase()
		{
			CommonPopup.Instance.DestroyPopup();
			RequestPurchase();
		}

		private void ClosePopup()
		{
			CommonPopup.Instance.DestroyPopup();
		}

		/// <summary>
		/// True when the price can be paid; otherwise shows why (gold and crystal offer their shop tab, honor has none).
		/// </summary>
		private bool CheckPrice(TRShop item)
		{
			switch ((ShopGoodsType)item.ResType)
			{
				case ShopGoodsType.Gold:
					if (UserGoodsInfo.Gold >= item.ResValue)
						return true;
					PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, ClosePopup, GoToGoldTab);
					CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(26104), Tables.Instance.GetString(1016), Tables.Instance.GetString(1000), string.Empty);
					return false;
				case ShopGoodsType.Crystal:
					if (UserGoodsInfo.Crystal >= item.ResValue)
						return true;
					PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, ClosePopup, LobbyManager.Instance.GoToCrystalShop);
					CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(26108), Tables.Instance.GetString(1016), Tables.Instance.GetString(1000), string.Empty);
					return false;
				case ShopGoodsType.Honor:
					if (UserGoodsInfo.HonorPoint >= item.ResValue)
						return true;
					PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
					CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(26109), Tables.Instance.GetString(1000), string.Empty, string.Empty);
					return false;
			}
			return true;
		}

		private void GoToGoldTab()
		{
			CommonPopup.Instance.DestroyPopup();
			Activate((int)ShopCategory.Gold);
		}

		private static bool IsGacha(TRShop item)
		{
			switch ((ShopCategory)item.CategoryIndex)
			{
				case ShopCategory.Equipment:
				case ShopCategory.Jewel:
				case ShopCategory.Gacha:
					return true;
			}
			return false;
		}

		private static bool IsFreeGacha(TRShop item)
		{
			DateTime endTime;
			return item.EventType[0] == (int)ShopEventType.FreeGacha
				&& Tables.Instance.GetShopTable().Dic_ShopFreeGacha.TryGetValue(item.Index, out endTime)
				&& endTime <= TimeHelper.Now;
		}
	}
}
