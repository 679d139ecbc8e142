/*
 * Drives the collection screen's buttons from save state and order events. While the saved count
 * is at or above SaveGame's maximum, a full flag makes Update pulse the sell and destroy buttons,
 * and the create label is swapped. Start and onWlotEnd set that flag, and Update clears it once
 * the count falls below the maximum. OrderPreview's send and sent events are subscribed only while
 * the page is enabled: the first hides the buttons and the second restores each one by its own
 * condition.
 */
using UnityEngine;

public class CollectionPage : MonoBehaviour 
{
	public GameObject SellButton;
	public GameObject MenuButton;
	public GameObject PhotoButton;
	public GameObject PrintButton;
	public GameObject PortalButton;
	public GameObject SendOrderButton;
	public GameObject DestroyButton;
	public TextSettings CreateButton;

	[HideInInspector]
	public bool comunity_login;

	private bool enable_sharing = true;
	
	FastGUITextureC sell_button;

	FastGUITextureC destroy_button;

	bool is_collection_full = false;

	void Start()
	{
		comunity_login = false;
		
		// Update recolors these cached FastGUITextureC components every frame, so Start must have
		// run before the first full-collection Update.
		sell_button = (FastGUITextureC) SellButton.GetComponent(typeof(FastGUITextureC));

		destroy_button = (FastGUITextureC) DestroyButton.GetComponent(typeof(FastGUITextureC));

		if(SaveGame.instance.getSavedDzbaneksNo() >= SaveGame.instance.MaxDzbaneksNo) 
		{
			is_collection_full = true;
			CreateButton.setNewTextID("ID_COLLECTION_FULL");
		}
		else 
		{
			is_collection_full = false;

			CreateButton.setOriginalTextID();
		}

		// The portal button stays hidden when FacebookLorlaRix disallows it; onOrderSent repeats
		// the same check so that restoring buttons does not bring it back.
		if(!FacebookLorlaRix.isAllowed())
		{
			PortalButton.SetActiveRecursively(false);
		}
	}

	void OnEnable()
	{
		// These are paired with the removals in OnDisable, so a disabled page ignores orders and
		// re-enabling it does not stack duplicate handlers.
		OrderPreview.instance.onSendOrder += onSendOrder;
		OrderPreview.instance.onOrderSent += onOrderSent;
	}

	void OnDisable()
	{
		OrderPreview.instance.onSendOrder -= onSendOrder;
		OrderPreview.instance.onOrderSent -= onOrderSent;
	}
	
	void onSendOrder()
	{
		// The slider position is reset before hiding, so the sell button reappears at its rest
		// position.
		SellButton.BroadcastMessage("resetSliderPos", SendMessageOptions.DontRequireReceiver);

		SellButton.SetActiveRecursively(false);
		MenuButton.SetActiveRecursively(false);
		PhotoButton.SetActiveRecursively(false);
		PortalButton.SetActiveRecursively(false);
		PrintButton.SetActiveRecursively(false);
		SendOrderButton.SetActive(false);
		DestroyButton.SetActiveRecursively(false);
	}

	void onOrderSent()
	{
		SellButton.SetActiveRecursively(true);
		MenuButton.SetActiveRecursively(true);
		PhotoButton.SetActiveRecursively(true);

		if(FacebookLorlaRix.isAllowed() == true)
		{
			PortalButton.SetActiveRecursively(true);
		}

		PrintButton.SetActiveRecursively(true);

		// Send and destroy come back only when their own conditions hold, not just because they
		// were visible before the order.
		if(OrderPreview.instance.shouldBeActive())
		{
			SendOrderButton.SetActive(true);
		}

		if(SaveGame.DeleteEnabled == 1)
		{
		DestroyButton.SetActiveRecursively(true);
		}
	}

	void Update()
	{
		if(is_collection_full) 
		{
			// The sine maps time to a brightness from 0 to 1; with a factor of 6, one full pulse
			// takes about 1.05 seconds (2π/6).
			sell_button.UpdateColors(Mathf.Sin(Time.time*6.0f) / 2.0f + 0.5f);
			destroy_button.UpdateColors(Mathf.Sin(Time.time*6.0f) / 2.0f + 0.5f);

			// Leaving the full state forces brightness 1, so the buttons do not stay at whatever
			// pulse value the last frame left.
			if(SaveGame.instance.getSavedDzbaneksNo() < SaveGame.instance.MaxDzbaneksNo) 
			{
				sell_button.UpdateColors(1.0f);
				destroy_button.UpdateColors(1.0f);

				is_collection_full = false;

				CreateButton.setOriginalTextID();
			}
		}
	}

	void onWlotStart()
	{
		if(OrderPreview.instance.shouldBeActive()) 
		{
			SendOrderButton.SetActive(true);
		}
		else
		{
			SendOrderButton.SetActive(false);
		}

		// A full collection turns DeleteEnabled on, and nothing here turns it off again, so the
		// destroy button stays available afterwards.
		if(SaveGame.instance.getSavedDzbaneksNo() >= SaveGame.instance.MaxDzbaneksNo)
			SaveGame.DeleteEnabled = 1;

		if(SaveGame.DeleteEnabled == 1)
		{
			DestroyButton.SetActive(true);
		}
		else
		{
			DestroyButton.SetActive(false);
		}
    }

	void onWlotEnd()
	{
		GameMenu.instance.OrderPrev.ActivateSendOrder();

		// Sends to GC "achievement LCP_S01" 
		if(SaveGame.instance.getSavedDzbaneksNo() >= SaveGame.instance.MaxDzbaneksNo && !SaveGame.instance.Demo)
			if( GameCenterObject.instance )
				GameCenterObject.instance.SubmitAchievement("LCP_S01");

		// This is re-evaluated after each onWlotEnd so the label and the pulsing follow the latest
		// count; for example, 10 saved with a maximum of 10 sets the full state.
		if(SaveGame.instance.getSavedDzbaneksNo() >= SaveGame.instance.MaxDzbaneksNo) 
		{
			is_collection_full = true;
			CreateButton.setNewTextID("ID_COLLECTION_FULL");
		}
		else 
		{
			is_collection_full = false;

			CreateButton.setOriginalTextID();
		}
	}
}
