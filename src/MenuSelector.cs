/*
 * A horizontal, draggable strip of MenuSelectorItem buttons. The Add methods instantiate
 * ItemPrefab under ItemsFolder and append it to itemsy_selectora, whose count at that moment
 * becomes the item's slot id. LateUpdate eases selector_x toward selector_x_target and moves
 * ItemsFolder to match. While activated it turns a drag on this collider into scrolling with
 * momentum. A short tap on an item becomes a selection that, by ButtonMode, informs Picker,
 * Inventory, PotterWheel or SaveGame. onWylot, onWlotStart and onWlotEnd disable, reposition and
 * re-enable input, and onWylotEnd destroys all items and loaded textures.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MenuSelector : MonoBehaviour {

	public GameObject ItemsFolder;
	public GameObject ItemPrefab;

	/// <summary>
	/// Items sit at selector id × itemWidth, so with 0.7 the item with id 3 sits at x 2.1.
	/// </summary>
	public float itemWidth = 0.7f;

	private float panelWidth;
	private float totalItemsWidth;

	/// <summary>
	/// selector_x is the shown scroll offset; LateUpdate closes 15% of its gap to selector_x_target
	/// each frame.
	/// </summary>
	public float selector_x;
	public float selector_x_target;
	private float orginal_x;
	private float orginal_z;
	private Vector3 selector_position;

	/// <summary>
	/// List order defines slot ids; removing an entry renumbers nothing until ReDoIds runs.
	/// </summary>
	public List<GameObject> itemsy_selectora;

	private bool grabbed;
	private bool activated;

	private Vector3 grab_point;
	private Vector3 grab_start_point;
	private MenuSelectorItem prev_selection;

	public bool PamietajSelekcje;
	/// <summary>
	/// Restored as the scroll target by onWlotStart. SelectCollectionItem sets it to the item's
	/// negated x, which puts that item where item 0 sits at zero scroll.
	/// </summary>
	public float selected_memory_pos;

	/// <summary>
	/// Collection thumbnails that ClearSelector destroys along with the items.
	/// </summary>
	private List<Texture2D> textury_do_wywalenia;

	/// <summary>
	/// While true, selector_x is not eased, so the offset set by onWlotStart holds for 0.5 s.
	/// </summary>
	private bool delay_block;
  /// <summary>
  /// Drag speed in units per second, kept for the fling after release.
  /// </summary>
  private float velocity;
  
	private float ScreenWidth;
  public Transform LeftBorder;
  public Transform RightBorder;

	void Awake(){
		selector_position = Vector3.zero;
	}

	void Start(){
		panelWidth = 0f;

		textury_do_wywalenia = new List<Texture2D>();

		itemsy_selectora = new List<GameObject>();
		selector_position = Vector3.zero;
		orginal_x = ItemsFolder.transform.localPosition.x;
		orginal_z = ItemsFolder.transform.localPosition.z;
		grabbed = false;
		prev_selection = null;
		activated = false;

		selected_memory_pos = 0;
	}

	void LateUpdate(){
		totalItemsWidth = 10f;

    // Without both borders, panelWidth keeps its last value, which is 0 from Start.
    if(RightBorder != null && LeftBorder != null)
    panelWidth = RightBorder.transform.position.x - LeftBorder.transform.position.x;
		
    if(!delay_block){
			selector_x = Mathf.Lerp(selector_x, selector_x_target, 0.15f);
		}

		// Example: panelWidth 5, itemWidth 0.7 and selector_x 0 give orginal_x − 2.15, so item 0's
		// left edge is 2.5 left of orginal_x.
		selector_position.x = orginal_x + selector_x - panelWidth/2 + itemWidth/2;
		selector_position.z = orginal_z;
		ItemsFolder.transform.localPosition = selector_position;

		// Position easing above runs even while inactive; input below does not.
		if(!activated)return;


		Camera cam = GameMenu.instance.GUICamera;
		RaycastHit hit;

		// A grab must start on this object's collider; grab_start_point is kept to tell a tap from
		// a drag.
		if(Input.GetMouseButtonDown(0) && collider.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)){
			grabbed = true;
			grab_point = hit.point;
			grab_start_point = hit.point;
		}

		if(Input.GetMouseButtonUp(0)){
			// A tap needs all of: a press that began on this collider, release on it less than 0.1
			// units from the press point, and an item hit on layer 11 (mask 2048).
			if(
				grabbed &&
				collider.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity) && 
				Vector3.Distance(grab_start_point, hit.point) < 0.1f && 
				Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 2048)
			){
				// Every object hit on that layer must carry a MenuSelectorItem. Each ButtonMode
				// test below is checked on its own.
				MenuSelectorItem menu_item = (MenuSelectorItem)hit.transform.gameObject.GetComponent(typeof(MenuSelectorItem));

				// Material buttons reselect even when already selected and pass their material to
				// Picker.
				if(menu_item.ButtonMode == SelectorButtonMode.SelectMaterial){
					if(prev_selection){
						prev_selection.Unselect();
					}

					menu_item.Select();
					prev_selection = menu_item;
					Picker.instance.onSelectorButton(menu_item.getZnaczek());
				}

				if(menu_item.ButtonMode == SelectorButtonMode.SelectShopCategory && prev_selection != menu_item){
					if(prev_selection){
						prev_selection.Unselect();
					}

					menu_item.Select();
					prev_selection = menu_item;
					Inventory.instance.SelectCategory(menu_item);
				}
				
				// Shop items respond only when Cena is at most the balance; Cena 50 with a balance
				// of 40 does nothing.
				if(menu_item.ButtonMode == SelectorButtonMode.SelectShopItem && menu_item.getZnaczek().Cena <= SaveGame.getKapucha()){
					if(prev_selection){
						prev_selection.Unselect();
					}
					
					menu_item.Select();
					prev_selection = menu_item;
					Inventory.instance.SetItemToBuy(menu_item);
				}

				// Input stays off for 1 s after a collection load starts, until Reactivate runs,
				// so a second tap cannot start another load meanwhile.
				if(menu_item.ButtonMode == SelectorButtonMode.CollectionItem && menu_item != getSelection()){
					SelectCollectionItem(menu_item);
					
					PotterWheel.instance.PodmienDzbanekKolekcja();
					SaveGame.instance.SheduleLoadCollectionDzban(menu_item.saveID);
					
					SaveGame.setLastEditedSaveID(menu_item.saveID);
					activated = false;
					Invoke("Reactivate", 1f);
				}
				
				if(menu_item.ButtonMode == SelectorButtonMode.SelectMaterialCategory){
          // Runs on every category tap, even on the selected one. A Dummy category is selected
          // without refilling the selector.
          Resources.UnloadUnusedAssets();
				
					if(menu_item != getSelection()){				
						
						if(prev_selection){
							prev_selection.Unselect();
						}

						menu_item.Select();
						prev_selection = menu_item;
						
            if(menu_item.Category != ShopCategory.Dummy){
              SaveGame.SelectedBrushCategory = (int)menu_item.Category;
              Inventory.instance.FillWzorkiSelector();
            }	
					}	
				}
			}
			grabbed = false;
		}

		// Bounds and fling apply only with the button up, so a drag can overscroll until release.
		if(!Input.GetMouseButton(0)){
			OgraniczSlidera();
		}

		RaycastHit hit2;
		// A drag of 0.05 units over a 0.02 s frame moves the target 0.05 and sets velocity to 2.5.
		if(Input.GetMouseButton(0) && grabbed && collider.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit2, Mathf.Infinity)){			
			velocity = (hit2.point.x - grab_point.x)/Time.deltaTime;
			selector_x_target += hit2.point.x - grab_point.x;
			grab_point = hit2.point;
		}
	}

	/// <summary>
	/// The first three cases zero the momentum and pull the target 10% per frame toward a bound:
	/// toward 0 when items fit within ScreenWidth or the strip is past its start, and toward
	/// panelWidth − totalItemsWidth when it is past its end. Otherwise, when not grabbed, velocity
	/// carries the target and decays by 10% per frame. Ten items at 0.7 in a 5-wide panel give a
	/// range of −2 to 0.
	/// </summary>
	private void OgraniczSlidera(){
		if(itemsy_selectora.Count > 0){
			totalItemsWidth = itemsy_selectora.Count*itemWidth;

			if(totalItemsWidth <= ScreenWidth){
				velocity = 0f;
				selector_x_target = Mathf.Lerp(selector_x_target, 0, 0.1f);				
			}else if(selector_x_target >= 0){
				velocity = 0f;
				selector_x_target = Mathf.Lerp(selector_x_target, 0, 0.1f);
			}else if(selector_x_target + totalItemsWidth < panelWidth){
				velocity = 0f;
				selector_x_target = Mathf.Lerp(selector_x_target, panelWidth - totalItemsWidth, 0.1f);
			}else if(!grabbed){
				selector_x_target += velocity*Time.deltaTime;
				velocity *= 0.9f;
			}
		}
	}

	private void Reactivate(){
		activated = true;
	}

	/// <summary>
	/// Gives unsold items consecutive ids in list order without snapping, so each one slides to its
	/// new slot in its own Update.
	/// </summary>
	public void ReDoIds(){
		int org_id = 0;
		for(int i = 0; i != itemsy_selectora.Count; i++){
			MenuSelectorItem menitem = itemsy_selectora[i].GetComponent<MenuSelectorItem>();
			if(menitem && !menitem.isSold()){
				menitem.setSelectorID(org_id, false);
				org_id++;
			}
		}
	}

	/// <summary>
	/// DestroyImmediate frees the loaded textures at once rather than at the end of the frame.
	/// </summary>
	public void ClearSelector(){
		Picker.instance.onSelectorButton(null);

		for(int i = 0; i != itemsy_selectora.Count; i++){
			GameObject go = (GameObject)itemsy_selectora[i];
			Destroy(go);
		}

		itemsy_selectora.Clear();

  
		for(int i = 0; i != textury_do_wywalenia.Count; i++){
			Texture2D tx = (Texture2D)textury_do_wywalenia[i];
			DestroyImmediate(tx);
		}

		textury_do_wywalenia.Clear();

		Picker.instance.ClearMemory();
	}

	/// <summary>
	/// The icon loads from Resources under _brushes/ plus IkonaSklepowaName.
	/// </summary>
	public void AddSelectorItem(Materialy item){
		GameObject a1 = (GameObject)Instantiate(ItemPrefab);
		a1.transform.parent = ItemsFolder.transform;
		a1.transform.localPosition = new Vector3(0f, 0f, 0f);

		MenuSelectorItem ref1 = (MenuSelectorItem)a1.GetComponent(typeof(MenuSelectorItem));
		ref1.setMaterial(item);
		ref1.setSelector(this);
		ref1.setSelectorID(itemsy_selectora.Count, true);

		itemsy_selectora.Add(a1);
		
		a1.renderer.material.SetTexture("_MainTex", 
			(Texture2D)Resources.Load("_brushes/"+item.IkonaSklepowaName)
		);
	}
	
	/// <summary>
	/// Like AddSelectorItem, but it also writes the price into the label through setCena.
	/// </summary>
	public void AddShopSelectorItem(Materialy item){
		GameObject a1 = (GameObject)Instantiate(ItemPrefab);
		a1.transform.parent = ItemsFolder.transform;
		a1.transform.localPosition = new Vector3(0f, 0f, 0f);

		MenuSelectorItem ref1 = (MenuSelectorItem)a1.GetComponent(typeof(MenuSelectorItem));
		ref1.setMaterial(item);
		ref1.setCena(item.Cena);
		ref1.setSelector(this);
		ref1.setSelectorID(itemsy_selectora.Count, true);
		
		a1.renderer.material.SetTexture("_MainTex", 
			(Texture2D)Resources.Load("_brushes/"+item.IkonaSklepowaName)
		);

		itemsy_selectora.Add(a1);
	}

	/// <summary>
	/// Looks up the label by id through TextManager. The category matching
	/// SaveGame.SelectedBrushCategory becomes the selection; the others start unselected.
	/// </summary>
	public void AddSelectorCategory(ShopCategory category, string name){
		GameObject a1 = (GameObject)Instantiate(ItemPrefab);
		a1.transform.parent = ItemsFolder.transform;
		a1.transform.localPosition = new Vector3(0f, 0f, 0f);

		MenuSelectorItem ref1 = (MenuSelectorItem)a1.GetComponent(typeof(MenuSelectorItem));
		ref1.Category = category;

		name = TextManager.GetStringByID(name);
		TextSettings ts = ((TextSettings)ref1.Podpis.GetComponent(typeof(TextSettings)));
		ts.UpdateLanguage();
		ref1.setName(name);

		ref1.setSelector(this);
		ref1.setSelectorID(itemsy_selectora.Count, true);

		if((int)ref1.Category == SaveGame.SelectedBrushCategory){
			prev_selection = ref1;
			ref1.Select();
		}else{
			ref1.Unselect();
		}
	
		itemsy_selectora.Add(a1);
	}
	
	public void AddShopSelectorCategory(Texture2D tekstura, ShopCategory category, string name){
		GameObject a1 = (GameObject)Instantiate(ItemPrefab);
		a1.transform.parent = ItemsFolder.transform;
		a1.transform.localPosition = new Vector3(0f, 0f, 0f);

		MenuSelectorItem ref1 = (MenuSelectorItem)a1.GetComponent(typeof(MenuSelectorItem));
		ref1.Category = category;

		name = TextManager.GetStringByID(name);
		TextSettings ts = ((TextSettings)ref1.Podpis.GetComponent(typeof(TextSettings)));
		ts.UpdateLanguage();
		ref1.setName(name);

		ref1.setSelector(this);
		ref1.setSelectorID(itemsy_selectora.Count, true);

		a1.renderer.material.SetTexture("_MainTex", tekstura);

		itemsy_selectora.Add(a1);
	}

	/// <summary>
	/// The thumbnail is an external PNG named Dzban plus the id, such as Dzban7.
	/// </summary>
	public void AddCollectionItem(int id){
		string name = "Dzban" + id.ToString();

		GameObject  a1 = (GameObject)Instantiate(ItemPrefab);
		a1.transform.parent = ItemsFolder.transform;
		a1.transform.localPosition = new Vector3(0f, 0f, 0f);

		MenuSelectorItem ref1 = (MenuSelectorItem)a1.GetComponent(typeof(MenuSelectorItem));
		ref1.saveID = id;
		ref1.setSelector(this);
		ref1.setSelectorID(itemsy_selectora.Count, true);
		ref1.ButtonMode = SelectorButtonMode.CollectionItem;

		itemsy_selectora.Add(a1);

		Texture2D template_tex = (Texture2D)SaveGame.GetExternalPNG(name); 
		a1.renderer.material.SetTexture("_MainTex", template_tex);
		textury_do_wywalenia.Add(template_tex);
	}

	/// <summary>
	/// Falls back to the first item when no saveID matches; with an empty list it passes null on.
	/// </summary>
	public void manualSelectCollectionItem(int id){
		MenuSelectorItem starting_point = null;

		for(int i = 0; i != itemsy_selectora.Count; i++){
			GameObject tmp = (GameObject)itemsy_selectora[i];
			MenuSelectorItem tmp_itemek = (MenuSelectorItem)tmp.GetComponent(typeof(MenuSelectorItem));
			if(i == 0){
				starting_point = tmp_itemek;
			}
			if(tmp_itemek.saveID == id){
				SelectCollectionItem(tmp_itemek);
				return;
			}
		}

		SelectCollectionItem(starting_point);
	}

	/// <summary>
	/// Sets the remembered scroll so that a later onWlotStart brings this item to the first slot
	/// position.
	/// </summary>
	public void SelectCollectionItem(MenuSelectorItem menu_item){
		if(prev_selection){
			prev_selection.Unselect();
		}
		menu_item.Select();
		prev_selection = menu_item;

		selected_memory_pos = -menu_item.transform.localPosition.x;

		Inventory.instance.SetCollectionItem(menu_item);
	}

	/// <summary>
	/// Selects each item whose material id matches, leaving earlier selections as they are;
	/// prev_selection ends on the last match.
	/// </summary>
	public void ManualItemSelect(int material_id){
		for(int l = 0; l != itemsy_selectora.Count; l++){
			GameObject tmpgo2 = (GameObject)itemsy_selectora[l];
			MenuSelectorItem itmselitm = (MenuSelectorItem)tmpgo2.GetComponent(typeof(MenuSelectorItem));
			if(itmselitm.material.id == material_id){
				itmselitm.Select();
				prev_selection = itmselitm;
			}
		}
	}

	/// <summary>
	/// Removes the first matching entry only and leaves its GameObject alive to animate out.
	/// </summary>
	public void RemoveMe(MenuSelectorItem item){
		for(int i = 0; i != itemsy_selectora.Count; i++){
			if(
				item.gameObject == itemsy_selectora[i]
			){
				itemsy_selectora.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// True when the list is empty or every item is sold.
	/// </summary>
	public bool isLastItem(){
		bool ret = true;

		if(itemsy_selectora.Count > 0){
			for(int i = 0; i != itemsy_selectora.Count; i++){
				MenuSelectorItem selItem = itemsy_selectora[i].GetComponent<MenuSelectorItem>();
				if(!selItem.isSold()){
					ret = false;
				}
			}
		}

		return ret;
	}

	public MenuSelectorItem getSelection(){
		return prev_selection;
	}

	public int getSelectionID(){
		return prev_selection.saveID;
	}

	private void onWylotEnd(){
		ClearSelector();
	}

	/// <summary>
	/// Starts the strip 50 units to the side with easing held back. LateUpdate rewrites the
	/// position each frame, so the direct placement below lasts only until then. After 0.5 s
	/// UnlockSlider lets the strip slide to the remembered position.
	/// </summary>
	public void onWlotStart(){
		selector_x = 50f;

		delay_block = true;
    selector_x_target = selected_memory_pos;

		selector_position.x = orginal_x + selector_x;
		ItemsFolder.transform.localPosition = selector_position;

		Invoke("UnlockSlider", 0.5f);
	}

	private void UnlockSlider(){
		delay_block = false;
	}

	public void onWlotEnd(){
		activated = true;
	}

	/// <summary>
	/// Saves the current offset for the next onWlotStart and sends the strip 15 units aside with
	/// input off.
	/// </summary>
	private void onWylot(){
    selected_memory_pos = selector_x;
		selector_x_target = 15f;
		activated = false;
	}
}
