/*
 * Shop page for in-app purchases not yet bought: CreateItems loads one banner prefab per such
 * product into a NewSlider and records, in the same order, its product ID and its index in
 * IAPStore.IAPItems. The slider's selection indexes these lists, which choose between a Buy button
 * and an OK button for the one product granted in-game. A successful purchase removes bought
 * entries from all three lists, and the page's on and off handlers tie slider input and the
 * selection arrow to the page being open.
 */
using System.Collections.Generic;
using UnityEngine;
using TouchScreenKeyboard = UnityEngine.TouchScreenKeyboard;

public class PremiumContentPage : MonoBehaviour {
	public GameObject BuyButton;
	public GameObject OKButton;
	public GameObject SelectionArrow;
	public NewSlider Slider;
	private bool open = false;
			Color arrow_visible;
		Color arrow_invisible;
public List<string> items_names;
public List<int> items_ids;

void OnEnable()
{
    // Paired with the unsubscribe in OnDisable, so purchases are handled only while the page is
    // enabled.
    IAPStore.onPurchaseSuccessful += onPurchaseSuccessful;
}

void OnDisable()
{
    IAPStore.onPurchaseSuccessful -= onPurchaseSuccessful;
}
	void Start() {
		// Both colors keep the material's tint and differ only in alpha; Update fades between
		// them, scaled by the menu fade.
		arrow_visible = SelectionArrow.renderer.material.color;
		arrow_visible.a = 1;
		arrow_invisible = SelectionArrow.renderer.material.color;
		arrow_invisible.a = 0;
	}

	void Update () {
		if (open)
                {
		
			// While dragging, the slider's selection is -1, so both buttons are hidden and the
			// lists are not indexed.
			if (Slider.isGrabbed()) {
				// Moves a tenth of the remaining way to the target color each frame.
				SelectionArrow.renderer.material.color = Color.Lerp (SelectionArrow.renderer.material.color, (arrow_invisible * GameMenu.instance.Fade), 0.1f);
				BuyButton.SetActive(false);
				OKButton.SetActive(false);
			}
			else {
				SelectionArrow.renderer.material.color = Color.Lerp (SelectionArrow.renderer.material.color,(arrow_visible* GameMenu.instance.Fade), 0.1f);
                                int currentSelection = Slider.GetSelectedItemID();
                                // items_ids turns the slider index into the IAPItems index.
                                if (IAPStore.singleton.IAPItems[items_ids[currentSelection]].ProductID == "pl.lorlarix.pottery.facebook")
                                {
                                    OKButton.SetActive(true);
                                }
                                else
                                {
                                    BuyButton.SetActive(true);
                                }

                        }
                }
		else {
			SelectionArrow.renderer.material.color = Color.Lerp (SelectionArrow.renderer.material.color,(arrow_invisible * GameMenu.instance.Fade), 0.1f);
		}
	}
		
	public void CreateItems() {
	        items_names = new List<string>();
                items_ids = new List<int>();
		for (int i = 0; i != IAPStore.singleton.IAPItems.Length; i++) {
			if (!IAPStore.singleton.isProductBought(IAPStore.singleton.IAPItems[i].ProductID)) {
				// The prefab path is the product's ButtonPrefabName under the _banners resources
				// folder.
				GameObject banner_prefab = (GameObject)Resources.Load("_banners/" + IAPStore.singleton.IAPItems[i].ButtonPrefabName);
				GameObject banner_obj = (GameObject)GameObject.Instantiate(banner_prefab);
				Slider.AppendItem(banner_obj.transform);
                // Appending here right after AppendItem keeps list index and slider index equal.
                items_names.Add(IAPStore.singleton.IAPItems[i].ProductID);
                items_ids.Add(i);
			}
                }
                UpdateBuyButton();
        }	

	public void BuyItem() {
                int currentSelection = Slider.GetSelectedItemID();
                if (IAPStore.singleton.IAPItems[items_ids[currentSelection]].ProductID == "pl.lorlarix.pottery.facebook")
                {
                    // This product is granted locally: 1000 is added through changeKapucha, a
                    // PlayerPrefs flag is set and the purchase is reported to IAPStore.
                    SaveGame.changeKapucha(1000);
                    PlayerPrefs.SetInt("facebook", 1);
                    IAPStore.singleton.PurchaseSuccessful("pl.lorlarix.pottery.facebook");	
						OKButton.SetActive(false);
                    // The page opens 0.2 s later through Invoke by method name.
                    Invoke("_OpenFacebookFanPage", 0.2f);
                }
                else
                {
                    IAPStore.singleton.BuyItem(items_ids[currentSelection]);
                }
        }

        void _OpenFacebookFanPage() {
			
			
			if (Application.isEditor) {
				Application.OpenURL("http://www.facebook.com/examplestudio.fan");
			}
			else {
				// The app link is tried first; the web address is also opened when less than a
				// second of level time passed across that call.
				float t = Time.timeSinceLevelLoad;
				Application.OpenURL("fb://profile/100000000000");
				if (Time.timeSinceLevelLoad - t <= 1.0f) {
					//goo to browser
					Application.OpenURL("http://www.facebook.com/examplestudio.fan");
				}
			}
        }

void onPurchaseSuccessful(string productName)
{
    if (items_names.Count > 0)
    {
        // Walks backward so removing index i doesn't shift entries still to be checked, and
        // removes the same index from both lists and the slider to keep them aligned.
        for (int i = items_names.Count - 1; i >= 0; i--)
        {
            if (IAPStore.singleton.isProductBought(items_names[i]))
            {
                // Buying this one product also disposes the current quest when a QuestsClient
                // exists.
                if (items_names[i] == "pl.lorlarix.pottery.polish")
				if (QuestsClient.singleton)
				QuestsClient.singleton.DisposeQuest();	
                items_names.RemoveAt(i);
                items_ids.RemoveAt(i);
                Slider.RemoveAt(i);
            }
        }
    }
    // With nothing left to buy, the menu returns to the main menu.
    if (items_names.Count == 0)
    {
        GameMenu.instance.HandlePremiumContentPage(Buttons.MainMenu);
    }
    else
    {
        UpdateBuyButton();
    }
}

  void UpdateBuyButton() {
        int currentSelection = Slider.GetSelectedItemID();

        if (IAPStore.singleton.IAPItems[items_ids[currentSelection]].ProductID == "pl.lorlarix.pottery.facebook")
        {
            OKButton.SetActive(true);
            BuyButton.SetActive(false);
        }
        else
        {
            OKButton.SetActive(false);
            BuyButton.SetActive(true);
        }
    }

	void onWlotEnd() {
		// Slider input is on only after the entry finishes and off once leaving starts; Clean runs
		// when leaving ends, so the next opening starts from an empty slider.
		Slider.Activate(true);
		open = true;
	}
	
	void onWylot() {
		Slider.Activate(false);
		open = false;
	}
	
	void onWylotEnd() {
		Slider.Clean();
	}
	
	void onWlotStart() {
		SelectionArrow.renderer.material.color = arrow_invisible;
		BuyButton.SetActive(false);
	}


}
