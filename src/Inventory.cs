/*
 * Holds the item catalogue as an array of categories, each with a list of materials, and fills two
 * menu selectors from it: one for categories and one for items. Ownership is read from the
 * PlayerPrefs key "ItemKupiony" plus the item id, where 1 means bought, and items priced at zero
 * count as owned. Awake stores the object in the static field, and other scripts look items up by
 * id through it. SetSelectors must run before the fill, select and buy methods.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
	public Materialy DefaultGlina;
	/// <summary>
	/// The last entry is the base category: the painting fill methods add it first, then loop over
	/// the rest with Length-1.
	/// </summary>
	public WzorekCategory[] Kategorie;
	public MailBox mailbox;


	/// <summary>
	/// instance
	/// </summary>
	public static Inventory instance;

	//menu controls
	private MenuSelector ShopSelektorKategori;
	private MenuSelector ShopSelektorItemsow;
	/// <summary>
	/// The item chosen in the shop; SelectCategory and the end of BuySelectedItem clear it, so each
	/// purchase needs a new SetItemToBuy.
	/// </summary>
	private MenuSelectorItem item_for_buy = null;
	private MenuSelectorItem item_in_collection = null;
	
	public Email current_mail;
	
	
	private void Awake()
	{
		// A second instance only logs; it still replaces the static reference, so the last one to
		// wake wins.
		if (instance != null) 
		{
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		}
		instance = this;
		item_for_buy = null;
	}
	
	private void Start()
	{
		UpdateCurrentMail();
		
		// Stamps every material with the category it is listed under, so material.Kategoria, which
		// BuySelectedItem reads, matches its list.
		for (int i = 0; i != Kategorie.Length; i++)
		{
			for (int m = 0; m != Kategorie[i].Lista.Length; m++)
			{
				Kategorie[i].Lista[m].Kategoria = Kategorie[i].Kategoria;
			}
		}
	}
	
	public void UpdateCurrentMail()
	{
		if (SaveGame.instance != null)
		{
			// Keeps the saved mail index inside the mailbox; with 5 mails a stored 7 becomes 4.
			SaveGame.MaxMail = Mathf.Clamp(SaveGame.MaxMail, 0, instance.mailbox.getMailsNo()-1);
			current_mail = instance.mailbox.getCurrentMail();
		}
	}
		
	
	/// <summary>
	/// Linear search over categories in array order; the first material with the id wins, and null
	/// means no match.
	/// </summary>
	public Materialy getInventoryItemByID(int id)
	{
		for (int i=0;i!=Kategorie.Length;i++)
		{
			for (int k=0;k!=Kategorie[i].Lista.Length;k++)
			{
				if (Kategorie[i].Lista[k].id == id)
				{
					return Kategorie[i].Lista[k];
				}
			}
		}
		
		return null;
	}
	
	public ShopCategory getWzorekFamilyByID(int id)
	{
		for (int i=0;i!=Kategorie.Length;i++)
		{
			for (int k=0;k!=Kategorie[i].Lista.Length;k++)
			{
				if (Kategorie[i].Lista[k].id == id)
				{
					return Kategorie[i].Kategoria;
				}
			}
		}
		// An unknown id falls through to Farby, so the result cannot tell a missing id from a
		// Farby item.
		return ShopCategory.Farby;
	}
	
	public void ShopFillCategorySelector()
	{
		// Demo mode lists only the category indices in DemoKategorie, in that order; either way a
		// category appears only if GetShopItemsNo finds at least one item for sale.
		if (SaveGame.instance.Demo)
		{
			for (int d = 0; d != SaveGame.instance.DemoKategorie.Length; d ++)
			{
				int k = SaveGame.instance.DemoKategorie[d];
				
				if (Kategorie[k].Lista.Length > 0 && GetShopItemsNo(Kategorie[k].Lista) > 0)
				{
					ShopSelektorKategori.AddShopSelectorCategory(Kategorie[k].Icon,Kategorie[k].Kategoria, 
					                                             Kategorie[k].NazwaKategori);
				}
			}
		}
		else
		{
			for (int i=0;i!=Kategorie.Length;i++)
			{
				if (Kategorie[i].Lista.Length > 0 && GetShopItemsNo(Kategorie[i].Lista) > 0)
				{
					ShopSelektorKategori.AddShopSelectorCategory(Kategorie[i].Icon,Kategorie[i].Kategoria, Kategorie[i].NazwaKategori);
				}
			}
		}
	}
	
	public void PaintingFillCategorySelector()
	{
		if (ShopSelektorKategori != null)
		{
			ShopSelektorKategori.ClearSelector();
			// The base category is added unconditionally. Of the others, only non-special ones
			// holding an owned item follow: with 5 categories, index 4 comes first, then a
			// filtered pass over 0 to 3.
			ShopSelektorKategori.AddSelectorCategory(Kategorie[Kategorie.Length-1].Kategoria,
				                                           Kategorie[Kategorie.Length-1].NazwaKategori);
			
			for (int i=0;i!=Kategorie.Length-1;i++)
			{
				if (isMaterialTypeInInventory(Kategorie[i].Lista) && Kategorie[i].Specjalna == false)
				{ 
					ShopSelektorKategori.AddSelectorCategory(Kategorie[i].Kategoria, Kategorie[i].NazwaKategori );
				}
			}
		}
	}
	
	public void FillWzorkiSelector()
	{
		if (ShopSelektorItemsow != null)
		{
			ShopSelektorItemsow.ClearSelector();
			// A stored 0 is replaced with 18 and written back before the cast to ShopCategory.
			if (SaveGame.SelectedBrushCategory == 0)
			{
				SaveGame.SelectedBrushCategory = 18;
			}
			ShopCategory SelkCategory = (ShopCategory)SaveGame.SelectedBrushCategory;
			//add base category first
			FillSelector(Kategorie[Kategorie.Length-1].Lista);
			
			// Stops before the last index, so the base list added above is not added twice; All
			// adds every non-special category.
			for (int i=0;i<Kategorie.Length-1;i++)
			{
				
				if (Kategorie[i].Kategoria == SelkCategory || ( SelkCategory == ShopCategory.All && Kategorie[i].Specjalna == false))
				{
					FillSelector(Kategorie[i].Lista);
				}
				
			}
		}
	}
	
	public void FillColorsSelector()
	{
		
		if (ShopSelektorKategori != null)
		{
			ShopSelektorKategori.ClearSelector();
			// The category selector gets a single Dummy entry labelled with this string; every
			// category whose Kategoria is Farby then adds its owned items.
			ShopSelektorKategori.AddSelectorCategory(ShopCategory.Dummy, "ID_GUI_COLORS");
		}
		
		
		if (ShopSelektorItemsow != null)
		{
			ShopSelektorItemsow.ClearSelector();
			ShopCategory SelkCategory = ShopCategory.Farby;
			for (int i=0;i!=Kategorie.Length;i++)
			{
				if (Kategorie[i].Kategoria == SelkCategory)
				{
					FillSelector(Kategorie[i].Lista);
				}
			}
		}
	}
	
	public void FillOrnamentsSelector()
	{
		
		if (ShopSelektorKategori != null)
		{
			ShopSelektorKategori.ClearSelector();
			ShopSelektorKategori.AddSelectorCategory(ShopCategory.Dummy, "ID_GUI_ORNAM_2");
		}
		
		
		if (ShopSelektorItemsow != null)
		{
			ShopSelektorItemsow.ClearSelector();
			ShopCategory SelkCategory = ShopCategory.Ornaments;
			for (int i=0;i!=Kategorie.Length;i++)
			{
				if (Kategorie[i].Kategoria == SelkCategory)
				{
					FillSelector(Kategorie[i].Lista);
				}
			}
		}
	}
	
	
	
	public void FillGlinkiSelector()
	{
		
		if (ShopSelektorKategori != null)
		{
			ShopSelektorKategori.ClearSelector();
			ShopSelektorKategori.AddSelectorCategory(ShopCategory.Dummy, "ID_GUI_MATERIALS_2");
			
		}
		
		
		if (ShopSelektorItemsow != null)
		{
			ShopSelektorItemsow.ClearSelector();
			ShopCategory SelkCategory = ShopCategory.Glinki;
			for (int i=0;i!=Kategorie.Length;i++)
			{
				if (Kategorie[i].Kategoria == SelkCategory)
				{
					FillSelector(Kategorie[i].Lista);
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Counts items for sale: unlocked, not bought (the PlayerPrefs flag defaults to 0 when
	/// missing) and priced above zero. SelectCategory applies the same test when it lists the
	/// items.
	/// </summary>
	private int GetShopItemsNo(Materialy[] mats)
	{
		int balance = 0;
		
		for (int s=0;s!=mats.Length;s++)
		{
			Materialy item = mats[s];
			
			//small hack
			if (item.name == "brush_#Color_01")
			{
				//unlocking ochry unlocks all others glazurki
				item.isUnlocked();
			}
			
			
			if ( mats[s].isUnlocked() && 
			     PlayerPrefs.GetInt("ItemKupiony" + item.id.ToString(),0) == 0 && item.Cena > 0)
			{
				balance ++;
			}
		}
		
		return balance;
	}
	
	private void FillSelector(Materialy[] mats)
	{
		for (int s=0;s!=mats.Length;s++)
		{
			Materialy item = mats[s];
			// Owned means bought or free; each added item is also marked Kupiony on the material
			// itself.
			if ((PlayerPrefs.GetInt("ItemKupiony" + item.id.ToString(),0) == 1) || item.Cena == 0)
			{
				item.Kupiony = true;
				ShopSelektorItemsow.AddSelectorItem(item);
			}
		}
	}
	
	private bool isMaterialTypeInInventory(Materialy[] mats)
	{
		for (int s=0;s!=mats.Length;s++)
		{
			Materialy item = mats[s];
			// Returns on the first owned item; an empty array gives false.
			if((PlayerPrefs.GetInt("ItemKupiony" + item.id.ToString(),0) == 1) || item.Cena == 0)
			{
				return true;
			}
		}
		return false;
	}
	
	public void SelectCategory(MenuSelectorItem button)
	{
		Materialy[] mats = null;
		item_for_buy = null;
		//get selected list
		for (int i=0;i!=Kategorie.Length;i++)
		{
			// There is no break, so if several categories share the Kategoria, the last one's list
			// is used; if none match, the item selector is left unchanged.
			if (Kategorie[i].Kategoria == button.Category)
			{
				mats = Kategorie[i].Lista;
			}
		}
		if (mats != null)
		{
			
			
			ShopSelektorItemsow.ClearSelector();
			
			for (int i=0;i!=mats.Length;i++)
			{
				if (mats[i].isUnlocked() && 
				    PlayerPrefs.GetInt("ItemKupiony" + mats[i].id.ToString(), 0) == 0  && 
				    mats[i].Cena > 0)
				{
					ShopSelektorItemsow.AddShopSelectorItem(mats[i]);
				}
			}
			
		}
	}
	
	/// <summary>
	/// ShopFillCategorySelector, SelectCategory and BuySelectedItem use these selectors without
	/// checking for null.
	/// </summary>
	public void SetSelectors(MenuSelector selektor_kategori, MenuSelector selektor_itemsow)
	{
		this.ShopSelektorKategori = selektor_kategori;
		this.ShopSelektorItemsow = selektor_itemsow;
	}
	public void SetItemToBuy(MenuSelectorItem buyme)
	{
		item_for_buy = buyme;
	}
	public MenuSelectorItem getItemToBuy()
	{
		return item_for_buy;
	}
	
	public void SetCollectionItem(MenuSelectorItem buyme)
	{
		item_in_collection = buyme;
	}
	public MenuSelectorItem getCollectionItem()
	{
		return item_in_collection;
	}
	
	public void BuySelectedItem()
	{
		item_for_buy.Sold();
		// Farby and Ornaments have their own purchase counters; every other category, Glinki
		// included, increments WzorkiNo.
		if (item_for_buy.material.Kategoria == ShopCategory.Farby)
		{
			SaveGame.FarbyNo ++;
		}
		else
		{
			if (item_for_buy.material.Kategoria == ShopCategory.Ornaments)
			{
				SaveGame.OrnamentsNo ++;
			}
			else
			{
				SaveGame.WzorkiNo ++;
			}
		}
		
		//clear the selector from this item
		if (Inventory.instance.ShopSelektorItemsow.isLastItem())
		{
			// When the item selector reports its last item, the selected category button is
			// removed as well.
			MenuSelectorItem selected_cat = Inventory.instance.ShopSelektorKategori.getSelection();
			
			if (selected_cat)
			{
				selected_cat.DeleteItem();
			}	
		}
		
		
		//unlock achievement if last item
		int deleted_items = 0;
		// Null entries count as removed. The achievement for the bought item's category is
		// submitted only when every entry is null, outside demo mode, and when the achievement
		// object exists; categories without a case submit nothing.
		for (int i=0;i<Inventory.instance.ShopSelektorItemsow.itemsy_selectora.Count;i++)
		{
			if (Inventory.instance.ShopSelektorItemsow.itemsy_selectora[i] == null)
			{
				deleted_items ++;
			}
		}
		if (GameCenterObject.instance != null && Inventory.instance.ShopSelektorItemsow.itemsy_selectora.Count == deleted_items)
		{
			if (!SaveGame.instance.Demo)
			{
				switch(item_for_buy.material.Kategoria)
				{
				case ShopCategory.Farby:
					GameCenterObject.instance.SubmitAchievement("LCP_E04");
					break;
				case ShopCategory.WzorkiBasic:
					GameCenterObject.instance.SubmitAchievement("LCP_E05");
					break;
				case ShopCategory.WzorkiAfrican:
					GameCenterObject.instance.SubmitAchievement("LCP_E06");
					break;
				case ShopCategory.WzorkiAztec:
					GameCenterObject.instance.SubmitAchievement("LCP_E07");
					break;
				case ShopCategory.WzorkiCeltic:
					GameCenterObject.instance.SubmitAchievement("LCP_E08");
					break;
				case ShopCategory.WzorkiChinese:
					GameCenterObject.instance.SubmitAchievement("LCP_E09");
					break;
				case ShopCategory.WzorkiEgyptian:
					GameCenterObject.instance.SubmitAchievement("LCP_E10");
					break;
				case ShopCategory.WzorkiGreek:
					GameCenterObject.instance.SubmitAchievement("LCP_E11");
					break;
				case ShopCategory.WzorkiJapanese:
					GameCenterObject.instance.SubmitAchievement("LCP_E12");
					break;
				case ShopCategory.WzorkiKids:
					GameCenterObject.instance.SubmitAchievement("LCP_E13");
					break;
				case ShopCategory.WzorkiNativeAmerican:
					GameCenterObject.instance.SubmitAchievement("LCP_E14");
					break;
				case ShopCategory.WzorkiNeanderthal:
					GameCenterObject.instance.SubmitAchievement("LCP_E15");
					break;
				case ShopCategory.WzorkiPolish:
					GameCenterObject.instance.SubmitAchievement("LCP_M01");
					break;
				case ShopCategory.WzorkiHindi:
					GameCenterObject.instance.SubmitAchievement("LCP_M02");
					break;
				case ShopCategory.WzorkiIslamic:
					GameCenterObject.instance.SubmitAchievement("LCP_M03");
					break;
				case ShopCategory.Ornaments:
					GameCenterObject.instance.SubmitAchievement("LCP_M04");
					break;
				case ShopCategory.Glinki:
					GameCenterObject.instance.SubmitAchievement("LCP_M05");
					break;
				}
			}
			
		}
		item_for_buy = null;
	}
	
	public int getMailNo()
	{
		return instance.mailbox.getMailsNo();
	}
	public Email getMail(int index)
	{
		// Clamps into the mailbox range: with 3 mails, 10 becomes 2 and -1 becomes 0.
		index = Mathf.Clamp(index, 0, getMailNo()-1);
		return instance.mailbox.getMail(index);
	}
	
	
	
}
