/*
 * Describes in-app products and grants their content through StoreKit. BuyItem requests product
 * data and records the pending product in PlayerPrefs. PurchaseSuccessful writes a PlayerPrefs key
 * for each item name, inserts the product's mails, then raises onPurchaseSuccessful. Ownership
 * checks read those keys back.
 */
using UnityEngine;
using System;

/// <summary>
/// An inspector entry that ties a product identifier to GameObjects whose names become PlayerPrefs
/// keys, plus the mails inserted on purchase.
/// </summary>
[System.Serializable]
public class IAPs
{
	public string ButtonPrefabName;
	public string ProductID;
	public GameObject[] Items;
	public GameObject[] Mails;
}

public class IAPStore : MonoBehaviour 
{
	
	public static IAPStore singleton;

	public IAPs[] IAPItems;

	public static Action<string> onPurchaseSuccessful;

	void Awake() 
	{
		singleton = this;
	}

	void Start () 
	{

	}

	void Update () 
	{

	}


	private bool isShopAvailable()
	{
		if( StoreKitBinding.canMakePayments() )
			return true;
		return false;
	}


	
	/// <summary>
	/// Caches whether every product counts as bought in the AllItems key.
	/// </summary>
	public void UpdateAllItems() {

		if(itemsLeftToBuy()==0){
			PlayerPrefs.SetInt("AllItems", 1);
		} else {
			PlayerPrefs.SetInt("AllItems", 0);
		}
	}
		

	public void BuyItem( int itemID )
	{
		
		// itemID indexes IAPItems directly; an out-of-range value throws before the shop check.
		string productIdentifier = IAPItems[itemID].ProductID;

		if( isShopAvailable() )
		{
			EtceteraBinding.showBezelActivityViewWithLabel( "Please wait..." );
			
			string[] productIdentifiers = new string[1];
			productIdentifiers[0] = productIdentifier;
			StoreKitBinding.requestProductData( productIdentifiers );
			
			
			// store the product identifier in prefs in case our app crashes while we are buying it.
			PlayerPrefs.SetString( "ProductToBuy", productIdentifier );
			PlayerPrefs.SetInt( "ProductToBuyQuanity", 1 );
		}
		else
		{
			EtceteraBinding.showAlertWithTitleMessageAndButton( "Purchase Error", "You can't make payment.", "Cancel" );
		}
	}
	
	public void PurchaseSuccessful( string productIdentifier )
	{
		print ("PurchaseSuccessful " + productIdentifier);

		saveProvidedContent( productIdentifier );

		if(onPurchaseSuccessful != null)
			onPurchaseSuccessful(productIdentifier);
	}

	
	private void saveProvidedContent(string productIdentifier ) 
	{
		for (int i=0; i!=IAPItems.Length; i++)
		{
			if(IAPItems[i].ProductID == productIdentifier)
			{
				for (int j = 0; j < IAPItems[i].Items.Length; ++j)
					PlayerPrefs.SetInt(IAPItems[i].Items[j].transform.name, 1);
				
				for (int j = IAPItems[i].Mails.Length - 1; j >= 0; --j)
					Inventory.instance.mailbox.InsertAfterCurrentMail(IAPItems[i].Mails[j].transform.name);
			}

		}

	}


	/// <summary>
	/// True when every item name of a matching entry exists as a PlayerPrefs key, whatever its
	/// value; an identifier that matches no entry also returns true.
	/// </summary>
	public bool isProductBought(string productIdentifier)
	{
		for (int i=0; i!=IAPItems.Length; i++)
		{
			int itemsSaved = 0;
			if(IAPItems[i].ProductID == productIdentifier)
			{
				for(int j=0; j!=IAPStore.singleton.IAPItems[i].Items.Length; j++)
				{
					if(PlayerPrefs.HasKey( IAPStore.singleton.IAPItems[i].Items[j].transform.name) )
					{
						itemsSaved ++;
					}
				}
				if( itemsSaved < IAPStore.singleton.IAPItems[i].Items.Length ) return false;
			}
		}
		return true;
	}

	public int itemsLeftToBuy()
	{
		int tmpcnt=0;
		for (int i=0; i!=IAPItems.Length; i++)
		{
			if(isProductBought(IAPItems[i].ProductID) == false)
			{
				tmpcnt++;
			}
		}
		return tmpcnt;
	}
	
	public void restoreCompletedTransactions()
	{
		EtceteraBinding.showBezelActivityViewWithLabel( "Please wait..." );
		StoreKitBinding.restoreCompletedTransactions();
	}



}
