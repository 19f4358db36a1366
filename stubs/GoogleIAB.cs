// Stand-in for the Google Play billing plugin, which can't be had here. It answers unpaid: a
// purchase always fails. Only a test's own call to GoogleIABManager.purchaseSucceeded reports one.
using System;
using UnityEngine;

public class GooglePurchase {
	public string productId;

	public override string ToString() {
		return productId;
	}
}

public static class GoogleIAB {
	public static void init(string publicKey) {
		Debug.Log("billing: init");
		GoogleIABManager.billingSupported();
	}

	// nothing is owned
	public static void queryInventory(string[] skus) {
		Debug.Log("billing: query " + String.Join(", ", skus));
	}

	public static void purchaseProduct(string sku) {
		Debug.Log("billing: purchase " + sku + " unpaid");
		GoogleIABManager.purchaseFailed("unpaid: " + sku, 1);
	}
}

public static class GoogleIABManager {
	public static event Action billingSupportedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;

	internal static void billingSupported() {
		billingSupportedEvent?.Invoke();
	}

	internal static void purchaseFailed(string error, int response) {
		purchaseFailedEvent?.Invoke(error, response);
	}

	// for a test's own call only
	public static void purchaseSucceeded(string sku) {
		purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
	}
}
