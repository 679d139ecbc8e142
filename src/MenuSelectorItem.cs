/*
 * One button in a MenuSelector strip. It fades by affordability, animates selection through its
 * material's _Blend colour, slides to its slot, and shrinks away when sold or deleted. Update runs
 * all of this every frame from flags set by Select, Unselect, Sold and DeleteItem. It reads the
 * owner's itemWidth, so setSelector must run before the first Update. local_kapucha follows the
 * balance through SaveGame.onKapuchaChanged, subscribed only while enabled.
 */
using UnityEngine;

public class MenuSelectorItem : MonoBehaviour {

	public Materialy material;
	public SelectorButtonMode ButtonMode;
	public TextMesh Podpis;
	
	private ShopCategory category;

	public ShopCategory Category {
		get {
			return category;
		}
		set {
			category = value;
		}
	}

	private int save_id;
	public int saveID {
		get {
			return save_id;
		}
		set {
			save_id = value;
		}
	}

	private string orginal_podpis;
	private bool sold;

	private bool selected;
	private bool unselected;
	private float focus_value_target;
	private float focus_value;

	public Color SelectColor;

	public Color FocusColor;

	public Color DeselectColor;

	private Vector3 orginal_scale;
	private float selection_blend;
	private float disabled_blend;

	private int selector_id;

	private MenuSelector my_selector;

	private int local_kapucha;

	private Color org_podpis_color;

	[HideInInspector]
	public bool permanent_disabled;


	void Awake(){
		if(Podpis){
			orginal_podpis = Podpis.text;
		}

		sold = false;
		
		orginal_scale = transform.localScale;
		if(Podpis != null){
			org_podpis_color = Podpis.renderer.material.color;
		}
		
		// A null material marks a button with no price, so Update skips the affordability fading.
		material = null;

		selection_blend = 0f;
		disabled_blend = 1f;
	}

	void Start(){
		local_kapucha = SaveGame.getKapucha();
	}

	void OnEnable(){
		SaveGame.onKapuchaChanged += onKapuchaChanged;
	}

	void OnDisable(){
		SaveGame.onKapuchaChanged -= onKapuchaChanged;
	}

	void Update(){
		if(material != null && !sold){
			// Alpha falls toward 0.2 while the item is unaffordable and unbought, or permanently
			// disabled. A bought item priced above the balance matches neither branch, so its
			// alpha is left unchanged.
			if((material.Cena > local_kapucha && !material.Kupiony) || permanent_disabled){
				Color target = Color.white;
				target.a = disabled_blend;
				disabled_blend = Mathf.Lerp(disabled_blend, 0.2f, 0.2f);
				renderer.material.SetColor("_Color", target);
			}
			if(material.Cena <= local_kapucha && !permanent_disabled){
				Color target2 = Color.white;
				target2.a = renderer.material.GetColor("_Color").a;
				target2.a = Mathf.Lerp(target2.a, 1f, 0.2f);
				renderer.material.SetColor("_Color", target2);
			}
		}
		
		if(sold){
			// Scale shrinks by 10% per frame and the object is destroyed at x 0.01 or below; from
			// a scale of 1 that takes 44 frames.
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, 0.1f);			
			Color target3 = Color.white;
			target3.a = renderer.material.GetColor("_Color").a;
			target3.a = Mathf.Lerp(target3.a, 0f, 0.1f);
			renderer.material.SetColor("_Color", target3);
			renderer.material.SetColor("_Blend", target3);
			if(Podpis != null){
				target3 = Podpis.renderer.material.color;
				target3.a = Mathf.Lerp(target3.a, 0f, 0.3f);
				Podpis.renderer.material.SetColor("_Color", target3);
			}
			if(transform.localScale.x <= 0.01f){
				Destroy(gameObject);
			}
		}

		// selection_blend moves 10% of the way to 1 or 0 each frame and is written to _Blend
		// alpha; each flag clears once its end value is reached.
		if(selected){
			Color target4 = Color.white;
			target4.a = selection_blend;
			selection_blend = Mathf.Lerp(selection_blend, 1f, 0.1f);
			renderer.material.SetColor("_Blend", target4);
			if(selection_blend >= 1f){
				selected = false;
			}
		}
		if(unselected){
			Color target5 = Color.white;
			target5.a = selection_blend;
			selection_blend = Mathf.Lerp(selection_blend, 0f, 0.1f);
			renderer.material.SetColor("_Blend", target5);
			if(selection_blend <= 0f){
				unselected = false;
			}
		}

		//Fokus pozycji
		float target_x = (float)selector_id * (float)my_selector.itemWidth;
		// Slides 5% of the gap per frame until it is within 0.01 of its slot, which animates the
		// shift after ReDoIds.
		if(Mathf.Abs(transform.localPosition.x - target_x) > 0.01f){
			Vector3 org_pos = transform.localPosition;
			org_pos.x = target_x;
			transform.localPosition = Vector3.Lerp(transform.localPosition, org_pos, 0.05f);
		}
	}

	private void onKapuchaChanged(int new_kapucha){
		local_kapucha = new_kapucha;
	}

	/// <summary>
	/// Records the purchase in PlayerPrefs and subtracts Cena from the balance. It then leaves the
	/// strip and renumbers the rest; the shrink in Update destroys the object.
	/// </summary>
	public void Sold(){
		PlayerPrefs.SetInt("ItemKupiony"+material.id.ToString(), 1);
		SaveGame.changeKapucha(-(int)material.Cena);

		sold = true;
		selected = false;
		unselected = false;

		if(my_selector){
			my_selector.RemoveMe(this);
			my_selector.ReDoIds();
		}
	}

	/// <summary>
	/// Leaves the strip as Sold does, without saving or charging anything.
	/// </summary>
	public void DeleteItem(){
		sold = true;
		selected = false;
		unselected = false;

		if(my_selector){
			my_selector.RemoveMe(this);
			my_selector.ReDoIds();
		}
	}

	public void setName(string name){
		Podpis.text = name;
	}
	public void setCena(int cena){
		// The label text read in Awake is the format string, with the price as argument 0.
		Podpis.text = string.Format(orginal_podpis, cena);
	}

	/// <summary>
	/// MenuSelector calls this right after Instantiate, before Start reads the balance.
	/// local_kapucha is still 0 then, so any unbought item with Cena above 0 starts dimmed at 0.2.
	/// </summary>
	public void setMaterial(Materialy new_material){
		material = new_material;
		if(material.Cena > local_kapucha && !material.Kupiony){
			Color target = Color.white;
			disabled_blend = 0.2f;
			target.a = disabled_blend;
			renderer.material.SetColor("_Color", target);
		}
	}

	public void setSelector(MenuSelector selector){
		my_selector = selector;
	}

	public void setSelectorID(int id, bool update_position){
		selector_id = id;
		// With update_position the item jumps to id × itemWidth; otherwise Update slides it there.
		if(update_position){
			float target_x = (float)selector_id * (float)my_selector.itemWidth;
			Vector3 new_pos = transform.localPosition;
			new_pos.x = target_x;
			transform.localPosition = new_pos;
		}
	}

	public Materialy getZnaczek(){
		return material;
	}

	public void FocusText(bool mode){
		TextSettings ts = (TextSettings)gameObject.GetComponent(typeof(TextSettings));
		// Has no effect while the selection blend is still rising.
		if(!selected && ts){
			if(mode == true){
				ts.mColor = FocusColor;
			}else{
				ts.mColor = DeselectColor;
			}
		}
	}

	public bool isSold(){
		return sold;
	}

	public void Select(){
		TextSettings ts = (TextSettings)gameObject.GetComponent(typeof(TextSettings));

		if(ts){
			ts.mColor = SelectColor;
		}
		selected = true;
		unselected = false;
	}

	public void Unselect(){
		TextSettings ts = (TextSettings)gameObject.GetComponent(typeof(TextSettings));

		if(ts){
			ts.mColor = DeselectColor;
		}
		selected = false;
		unselected = true;
	}
}
