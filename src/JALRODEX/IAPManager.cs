using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// In-app purchases through Google Play billing. A paid purchase goes to the server's ValidateIAB, whose reply
	/// (HttpManager.OnValidateIAB) consumes the product through ConsumeProduct. SetProductId reads the store ids of
	/// the IAP table and sends purchases the store still holds unconsumed to the server again.
	/// </summary>
	public class IAPManager
	{
		private static IAPManager _instance = new IAPManager();

		public static IAPManager Instance
		{
			get { return _instance; }
		}

		private IAPManager()
		{
			GoogleIABManager.purchaseSucceededEvent += Validate;
			GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
			GoogleIABManager.queryInventorySucceededEvent += OnQueryInventory;
			GoogleIABManager.consumePurchaseSucceededEvent += purchase => Debug.Log("IAPManager: consumed " + purchase.productId);
			GoogleIABManager.consumePurchaseFailedEvent += message => Debug.Log("IAPManager: consume failed: " + message);
		}

		public void SetProductId()
		{
			Table table = Tables.Instance == null ? null : Tables.Instance.GetTable(TableType.IAP);
			if (table == null)
				return;
			List<string> ids = new List<string>();
			for (int i = 0; i < table.Length; i++)
				ids.Add(((TRIap)table[i]).InAppId);
			GoogleIAB.queryInventory(ids.ToArray());
		}

		// purchaseId is the IAP table's PurchaseId; the store sells that row's InAppId.
		public void Purchase(string purchaseId)
		{
			TRIap iap = Tables.Instance.GetIap(row => row.PurchaseId == purchaseId);
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			GoogleIAB.purchaseProduct(iap != null ? iap.InAppId : purchaseId);
		}

		public void ConsumeProduct(string productId)
		{
			GoogleIAB.consumeProduct(productId);
		}

		private void Validate(GooglePurchase purchase)
		{
			HttpManager.Instance.CallValidateIAB(purchase.packageName, purchase.productId, purchase.purchaseToken, purchase.orderId);
		}

		private void OnPurchaseFailed(string message, int response)
		{
			Debug.Log("IAPManager: purchase not made: " + message);
			UIIndicator.Instance.Hide();
		}

		private void OnQueryInventory(List<GooglePurchase> purchases)
		{
			foreach (GooglePurchase purchase in purchases)
				Validate(purchase);
		}
	}
}
