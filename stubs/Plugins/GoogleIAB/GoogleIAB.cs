// Stand-in for Prime31's Google Play billing plugin (GoogleIAB, GoogleIABManager's events, GooglePurchase).
// Every purchase is cancelled ("not paid") unless a test has called GoogleIAB.SetNextPurchaseResult(true) just before it:
// then that one purchase succeeds and its purchaseToken is the receipt, URL-safe base64 (no padding) of originalJson,
// {"orderId":..,"packageName":..,"productId":..,"purchaseTime":..,"purchaseState":0}, which a server stand-in can decode.
// Answers arrive on the next frame through GoogleIABManager's events.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GooglePurchase
{
	public string packageName;
	public string orderId;
	public string productId;
	public long purchaseTime;
	public string purchaseToken;
	public string originalJson;
}

public static class GoogleIABManager
{
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
	public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;

	internal static void PurchaseSucceeded(GooglePurchase purchase)
	{
		EngineHost.Post(() => purchaseSucceededEvent?.Invoke(purchase));
	}

	internal static void PurchaseFailed(string message, int response)
	{
		EngineHost.Post(() => purchaseFailedEvent?.Invoke(message, response));
	}

	internal static void ConsumeSucceeded(GooglePurchase purchase)
	{
		EngineHost.Post(() => consumePurchaseSucceededEvent?.Invoke(purchase));
	}

	internal static void ConsumeFailed(string message)
	{
		EngineHost.Post(() => consumePurchaseFailedEvent?.Invoke(message));
	}

	internal static void InventoryQueried(List<GooglePurchase> purchases)
	{
		EngineHost.Post(() => queryInventorySucceededEvent?.Invoke(purchases));
	}
}

public static class GoogleIAB
{
	// The response code a user's cancel gives.
	public const int ResponseUserCancelled = 1;

	public static string PackageName = "local.game.client";

	private static readonly List<GooglePurchase> _owned = new List<GooglePurchase>();
	private static bool _nextPaid;

	// Test hook: whether the next purchaseProduct is paid (true) or cancelled (false, the default).
	public static void SetNextPurchaseResult(bool paid)
	{
		_nextPaid = paid;
	}

	// Reports the purchases made and not yet consumed among skus.
	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.InventoryQueried(_owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0));
	}

	public static void purchaseProduct(string sku)
	{
		bool paid = _nextPaid;
		_nextPaid = false;
		if (!paid || _owned.Exists(p => p.productId == sku))
		{
			GoogleIABManager.PurchaseFailed("User cancelled", ResponseUserCancelled);
			return;
		}

		GooglePurchase purchase = new GooglePurchase();
		purchase.packageName = PackageName;
		purchase.orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
		purchase.productId = sku;
		purchase.purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		JObject receipt = new JObject();
		receipt["orderId"] = purchase.orderId;
		receipt["packageName"] = purchase.packageName;
		receipt["productId"] = purchase.productId;
		receipt["purchaseTime"] = purchase.purchaseTime;
		receipt["purchaseState"] = 0;
		purchase.originalJson = receipt.ToString(Newtonsoft.Json.Formatting.None);
		purchase.purchaseToken = Convert.ToBase64String(Encoding.UTF8.GetBytes(purchase.originalJson)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		_owned.Add(purchase);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = _owned.Find(p => p.productId == sku);
		if (purchase == null)
		{
			GoogleIABManager.ConsumeFailed("Item not owned: " + sku);
			return;
		}
		_owned.Remove(purchase);
		GoogleIABManager.ConsumeSucceeded(purchase);
	}
}
