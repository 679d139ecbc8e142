/*
 * Keeps the shop's money text and buy button current: Update refreshes every second frame, the
 * first time after five, and turns the buy button on only when the item to buy costs no more than
 * the balance. The shown amount eases 20% toward the balance per refresh and snaps when within 1,
 * e.g. 100 toward 200 shows 120, then 136. OpenShop hands the selectors to Inventory and fills the
 * categories.
 */
using UnityEngine;
using TouchScreenKeyboard = UnityEngine.TouchScreenKeyboard;

public class ShopPage : MonoBehaviour {
	public MenuSelector SelektorKategori;
	public MenuSelector SelektorItemsow;
	
	public GameObject BuyButton;
	public TextMesh Money;
	private string orginal_money_text;
	private int updater;
	private float kapucha;
	
	void Awake() {
		// The label's starting text is kept as the format string for the amount.
		orginal_money_text = Money.text;
		updater = 5;
	}
	
	
	void Start() {
		kapucha = SaveGame.getKapucha();
	}
	
	void Update() {
		updater--;
		if (updater <= 0) {
			updater = 2;
			int ikapucha = SaveGame.getKapucha();
			
			MenuSelectorItem iitemToBuy = Inventory.instance.getItemToBuy();
			if (iitemToBuy == null) {
				BuyButton.BroadcastMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
			} else {
				if (iitemToBuy.getZnaczek().Cena <= ikapucha) {
					BuyButton.SetActiveRecursively(true);
				}	else {
					BuyButton.BroadcastMessage("TurnOff", SendMessageOptions.DontRequireReceiver);			
				}
			}
			
			kapucha = Mathf.Lerp(kapucha, ikapucha, 0.2f);
			if (Mathf.Abs(kapucha - ikapucha) < 1) kapucha = ikapucha;
			
			Money.text = string.Format(orginal_money_text, (int)kapucha);
		}

}

	void OpenShop () {
		Inventory.instance.SetSelectors(SelektorKategori, SelektorItemsow);
		Inventory.instance.ShopFillCategorySelector();
	}
	
	
}
