using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Persists across scene loads so the static StoreKit events keep a live receiver for purchases
/// that finish after a scene change.
/// </summary>
public class IAPEventListener : MonoBehaviour {

	void Start () {
		Object.DontDestroyOnLoad( this.gameObject );
	}
	
	void OnEnable()
	{
		// Listen to all impoortant events possible
		
		// Listens for any successful purchases made while your app is active.
		StoreKitManager.purchaseSuccessfulEvent += purchaseSuccessful;


		// Occurs when a purchase is cancelled by the user or by Apple
		StoreKitManager.purchaseCancelledEvent += purchaseCancelled;
		
		
		// Occurs when an attempted product purchase fails.
		StoreKitManager.purchaseFailedEvent += purchaseFailed;
		
		
		// Occurs after the productList is received from iTunesConnect. Use StoreKit.productDictionary to get a Dictionary of all the StoreKitProducts.
		StoreKitManager.productListReceivedEvent += productListReceived;
		
		
		// Occurs when there is an error requesting the productList from iTunesConnect
		StoreKitManager.productListRequestFailedEvent += productListRequestFailed;
		
		
		// Occurs when there is an error restoring transactions
		StoreKitManager.restoreTransactionsFailedEvent += restoreTransactionsFailed;
		
		
		// occurs when the restore transactions process finishes
		StoreKitManager.restoreTransactionsFinishedEvent += restoreTransactionsFinished;
	}
	
	
	/// <summary>
	/// The StoreKitManager events are static, so every handler added in OnEnable must be removed
	/// here. Otherwise a disabled or destroyed listener would still be invoked.
	/// </summary>
	void OnDisable()
	{
		// Remove all event handlers
		StoreKitManager.purchaseSuccessfulEvent -= purchaseSuccessful;
		StoreKitManager.purchaseCancelledEvent -= purchaseCancelled;
		StoreKitManager.purchaseFailedEvent -= purchaseFailed;
		StoreKitManager.productListReceivedEvent -= productListReceived;
		StoreKitManager.productListRequestFailedEvent -= productListRequestFailed;
		StoreKitManager.restoreTransactionsFailedEvent -= restoreTransactionsFailed;
		StoreKitManager.restoreTransactionsFinishedEvent -= restoreTransactionsFinished;
	}
	
	
	private void productListReceived( List<StoreKitProduct> productList )
	{
		Debug.Log( "total productsReceived: " + productList.Count );
		string s = "total productsReceived: " + productList.Count;
		
		// Print out the list of available products to the console
		foreach( StoreKitProduct product in productList )
		{
			Debug.Log( "productListReceived: " + product.ToString() + "\n" );
			s += "\nproductListReceived: " + product.ToString();
		}

		// A product name saved before the product list was requested is bought as soon as the list
		// arrives. An empty or missing value means there is no pending purchase.
		string productName = PlayerPrefs.GetString("ProductToBuy");
		if (!string.IsNullOrEmpty(productName))
		{
			Debug.Log("Purchasing " + productName);
			StoreKitBinding.purchaseProduct(productName, 1);
		}
		// Reset the productName -> Meaning. No further purchases can be made
		PlayerPrefs.SetString("ProductToBuy", string.Empty);
	}
	
	
	private void productListRequestFailed( string error )
	{
		Debug.Log( "productListRequestFailed: " + error );
		// Any spinner shown for the request is dismissed before the retry alert appears.
		EtceteraBinding.hideActivityView();
		
		EtceteraBinding.showAlertWithTitleMessageAndButton( "Purchase", "Please try again", "Close" );
	}
	
	private void receiptValidationSuccessful()
	{
		Debug.Log( "receipt validation successful" );
	}
	
	
	private void receiptValidationFailed( string error )
	{
		Debug.Log( "receipt validation failed with error: " + error );
		EtceteraBinding.hideActivityView();
		
		EtceteraBinding.showAlertWithTitleMessageAndButton( "Purchase", "Please try again", "Close" );
	}
	
	
	private void receiptValidationRawResponseReceived( string response )
	{
		Debug.Log( "receipt validation raw response: " + response );
	}
	
	
	private void purchaseFailed( string error )
	{
		Debug.Log( "purchase failed with error: " + error );
		EtceteraBinding.hideActivityView();
		
		EtceteraBinding.showAlertWithTitleMessageAndButton( "Purchase", "Please try again", "Close" );
	}
	
	
	/// <summary>
	/// A cancellation only dismisses the spinner. Unlike a failure, it shows no alert.
	/// </summary>
	private void purchaseCancelled( string error )
	{
		Debug.Log( "purchase cancelled with error: " + error );
		EtceteraBinding.hideActivityView();
	}
	
	
	private void purchaseSuccessful( StoreKitTransaction transaction )
	{
		// Overwrites rather than adds. A second purchase of the same identifier stores its own
		// quantity, not a running total.
		PlayerPrefs.SetInt(transaction.productIdentifier, transaction.quantity);
		// The store is notified only after the quantity has been written to PlayerPrefs.
		IAPStore.singleton.PurchaseSuccessful(transaction.productIdentifier);
		Debug.Log( "purchased product: " + transaction.productIdentifier + ", quantity: " + transaction.quantity);
		EtceteraBinding.hideActivityView();
	}
	
	
	private void restoreTransactionsFailed( string error )
	{
		EtceteraBinding.hideActivityView();
		
		Debug.Log( "restoreTransactionsFailed: " + error );	
	}
	
	
	private void restoreTransactionsFinished()
	{
		EtceteraBinding.hideActivityView();
	}

}
