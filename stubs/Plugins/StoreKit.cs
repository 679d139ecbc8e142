// Stand-in for the StoreKit billing plugin: products are listed, but no payment ever completes.
using System;
using System.Collections.Generic;
#pragma warning disable 67

public class StoreKitProduct
{
	internal string id;
	public override string ToString() { return "product " + id; }
}

public class StoreKitTransaction
{
	public string productIdentifier { get; internal set; }
	public int quantity { get; internal set; }
}

public static class StoreKitBinding
{
	public static bool canMakePayments() { return true; }
	public static void requestProductData(string[] productIdentifiers) { PluginLoop.Later(() => StoreKitManager.Listed(productIdentifiers)); }
	public static void purchaseProduct(string productIdentifier, int quantity) { PluginLoop.Later(StoreKitManager.Unpaid); }
	public static void restoreCompletedTransactions() { PluginLoop.Later(StoreKitManager.Restored); }
	public static void displayStoreWithProductId(string productId) { PluginLoop.Say("store page " + productId); }
}

public static class StoreKitManager
{
	public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
	public static event Action<string> purchaseCancelledEvent, purchaseFailedEvent, productListRequestFailedEvent, restoreTransactionsFailedEvent;
	public static event Action<List<StoreKitProduct>> productListReceivedEvent;
	public static event Action restoreTransactionsFinishedEvent;

	// For tests only: the one way a purchase is ever reported as paid.
	public static void ReportPurchaseForTest(string productIdentifier, int quantity)
	{
		purchaseSuccessfulEvent?.Invoke(new StoreKitTransaction { productIdentifier = productIdentifier, quantity = quantity });
	}

	internal static void Listed(string[] ids) { productListReceivedEvent?.Invoke(new List<StoreKitProduct>(Array.ConvertAll(ids, i => new StoreKitProduct { id = i }))); }
	internal static void Unpaid() { purchaseFailedEvent?.Invoke("payment not completed"); }
	internal static void Restored() { restoreTransactionsFinishedEvent?.Invoke(); }
}
