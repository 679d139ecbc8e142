using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pot on the wheel: shaping (Gniecenie), painting bands and stamping patterns (Malowanie),
/// clay and ornament choice, undo, and the work-in-progress save in PlayerPrefs "TempDzban".
/// </summary>
public class Picker : MonoBehaviour
{
	public static Picker instance;
	
	public ToolMode tool_mode;
	public MalowanieMode malowanie_mode;
	
	public Transform[] PunktyKontrolne;
	public Texture2D TeksturaKolorow;
	public SkinnedMeshRenderer MeshFilterDzbanka;
	public Material GlinaMaterial;
	public Renderer[] Stripes;
	public Collider DzbanekCollider;
	
	Materialy wybrany_material;
	Color[] znaczek_data;
	Texture2D Znaczek;
	
	DzbanekSave save;
	[HideInInspector]
	public float height_control;
	
	bool chwycony;
	int pierscien;
	Vector3 poprzednia_mysz;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		Reset(true);
		// A pot left in modelling (1) or painting (2) is put back on the wheel.
		if (SaveGame.getCreateState() > 0)
		{
			Load("TempDzban");
		}
	}
	
	void Update()
	{
		if (tool_mode != ToolMode.Gniecenie && tool_mode != ToolMode.Malowanie) return;
		
		RaycastHit hit;
		bool na_dzbanku = DzbanekCollider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity);
		
		if (Input.GetMouseButtonDown(0) && na_dzbanku)
		{
			chwycony = true;
			pierscien = NajblizszyPierscien(hit.point.y);
			poprzednia_mysz = Input.mousePosition;
			if (tool_mode == ToolMode.Malowanie) ZapiszHistorie();
		}
		if (!Input.GetMouseButton(0)) chwycony = false;
		if (!chwycony) return;
		
		if (tool_mode == ToolMode.Gniecenie)
		{
			Gniec();
		}
		else if (na_dzbanku)
		{
			Maluj(Pasek(hit.point.y));
		}
		poprzednia_mysz = Input.mousePosition;
	}
	
	/// <summary>
	/// Moving the finger away from the pot's axis widens the grabbed ring, moving it toward the axis
	/// squeezes it. The top ring (rim) also follows vertical moves with the pot's height.
	/// </summary>
	void Gniec()
	{
		Vector3 mysz = Input.mousePosition;
		Transform punkt = PunktyKontrolne[pierscien];
		float os = Camera.main.WorldToScreenPoint(punkt.position).x;
		// Pixels per world unit at the ring, so a ring of radius 1 and the rim follow the finger.
		float jednostka = Mathf.Abs(Camera.main.WorldToScreenPoint(punkt.position + Vector3.right).x - os);
		
		Vector3 skala = punkt.localScale;
		skala.x = Mathf.Clamp(skala.x + (Mathf.Abs(mysz.x - os) - Mathf.Abs(poprzednia_mysz.x - os))/jednostka, 0.1f, 2f);
		skala.z = skala.x;
		punkt.localScale = skala;
		
		// The rim rises (Length-1)*0.9 units per unit of height (see UstawWysokosc).
		if (pierscien == PunktyKontrolne.Length-1)
		{
			HeightFix(Mathf.Clamp(height_control + (mysz.y - poprzednia_mysz.y)/jednostka/((PunktyKontrolne.Length-1)*0.9f), 0.1f, 1f));
		}
	}
	
	int NajblizszyPierscien(float y)
	{
		int najblizszy = 0;
		for (int i = 1; i != PunktyKontrolne.Length; i++)
		{
			if (Mathf.Abs(PunktyKontrolne[i].position.y - y) < Mathf.Abs(PunktyKontrolne[najblizszy].position.y - y))
				najblizszy = i;
		}
		return najblizszy;
	}
	
	/// <summary>
	/// Band 0 is at the base ring, band 31 at the rim.
	/// </summary>
	int Pasek(float y)
	{
		float dol = PunktyKontrolne[0].position.y;
		float gora = PunktyKontrolne[PunktyKontrolne.Length-1].position.y;
		return Mathf.Clamp((int)((y - dol)/(gora - dol)*32), 0, 31);
	}
	
	void ZapiszHistorie()
	{
		if (wybrany_material == null) return;
		
		if (malowanie_mode == MalowanieMode.Farby)
		{
			save.historia_farby.Add(Farby());
		}
		if (malowanie_mode == MalowanieMode.Wzorki)
		{
			PasekWzorkow[] kopia = new PasekWzorkow[32];
			for (int i = 0; i != 32; i++)
			{
				kopia[i] = new PasekWzorkow();
				kopia[i].material_id = save.save_wzorkow[i].material_id;
				kopia[i].pasek_y = save.save_wzorkow[i].pasek_y;
			}
			save.historia_wzorkow.Add(kopia);
		}
	}
	
	void Maluj(int pasek)
	{
		if (wybrany_material == null) return;
		
		if (malowanie_mode == MalowanieMode.Farby)
		{
			UstawKolor(pasek, znaczek_data[0]);
			TeksturaKolorow.Apply();
		}
		if (malowanie_mode == MalowanieMode.Wzorki)
		{
			save.save_wzorkow[pasek].material_id = wybrany_material.id;
			save.save_wzorkow[pasek].pasek_y = pasek % wybrany_material.Height;
			PasteTexturePasek(pasek, save.save_wzorkow[pasek].pasek_y);
		}
		save.history_updated = false;
	}
	
	/// <summary>
	/// Colour j fills the 8x2 block at rows 2j and 2j+1, as SaveGame.loadHistory writes it.
	/// </summary>
	void UstawKolor(int j, Color kolor)
	{
		for (int x = 0; x != 8; x++)
		{
			TeksturaKolorow.SetPixel(x, j*2, kolor);
			TeksturaKolorow.SetPixel(x, j*2+1, kolor);
		}
	}
	
	Color[] Farby()
	{
		Color[] farby = new Color[32];
		for (int j = 0; j != 32; j++)
		{
			farby[j] = TeksturaKolorow.GetPixel(0, j*2);
		}
		return farby;
	}
	
	public void ActivateMode(ToolMode mode)
	{
		tool_mode = mode;
		chwycony = false;
	}
	
	/// <summary>
	/// The About page shows the pot turning faster on its own.
	/// </summary>
	public void EnableDemoMode(bool demo)
	{
		if (demo)
		{
			ActivateMode(ToolMode.Demo);
			PotterWheel.instance.setPredkoscObrotu(4f);
		}
		else
		{
			ActivateMode(ToolMode.None);
			PotterWheel.instance.setPredkoscObrotu(1f);
		}
	}
	
	/// <summary>
	/// Accepts null (no brush).
	/// </summary>
	public void onSelectorButton(Materialy item)
	{
		if (item == null || malowanie_mode == MalowanieMode.Farby || malowanie_mode == MalowanieMode.Wzorki)
		{
			SetZnaczek(item);
		}
		else if (malowanie_mode == MalowanieMode.Material)
		{
			save.glinka_id = item.id;
			UstawGline();
		}
		else if (malowanie_mode == MalowanieMode.Uszy)
		{
			save.ornament_id = item.id;
			// The wheel's clip event calls ChangeMesh back.
			PotterWheel.instance.PodmienDzbanekOrnament();
		}
	}
	
	public void ChangeMesh()
	{
		Materialy ornament = Inventory.instance.getInventoryItemByID(save.ornament_id);
		if (ornament != null)
		{
			Materialy_Ornament ornam = (Materialy_Ornament)ornament.gameObject.GetComponent(typeof(Materialy_Ornament));
			
			MeshFilterDzbanka.sharedMesh = ornam.Mesh;
			SkinnedMesh.instance.Szew = ornam.GetSzew();
			SkinnedMesh.instance.Init();
		}
	}
	
	public void ClearMemory()
	{
		Znaczek = null;
		znaczek_data = null;
	}
	
	/// <summary>
	/// The live save: callers read and change it directly.
	/// </summary>
	public DzbanekSave getSave()
	{
		return save;
	}
	
	public void Save()
	{
		save.height = height_control;
		for (int i = 0; i != PunktyKontrolne.Length; i++)
		{
			save.Skale[i] = PunktyKontrolne[i].localScale;
		}
		save.save_farby = Farby();
		save.version = 1;
		SaveGame.SetObject("TempDzban", save);
	}
	
	/// <summary>
	/// A missing or unreadable key leaves the pot as it is.
	/// </summary>
	public void Load(string key)
	{
		DzbanekSave wczytany = (DzbanekSave)SaveGame.GetObject(key, typeof(DzbanekSave));
		if (wczytany == null) return;
		
		save = wczytany;
		height_control = save.height;
		ChangeMesh();
		UstawWysokosc();
		UstawGline();
		for (int y = 0; y != PunktyKontrolne.Length; y++)
		{
			PunktyKontrolne[y].localScale = save.Skale[y];
		}
		SaveGame.instance.loadHistory(save);
	}
	
	/// <summary>
	/// A fresh pot: every ring at scale 1, height 0.5, white bands, no patterns, default clay and
	/// ornament. While painting only the paint comes off: white bands, no patterns, the default
	/// ornament; the fired shape, clay and kiln texture stay.
	/// </summary>
	public void Reset(bool natychmiast)
	{
		DzbanekSave wypalony = save;
		save = new DzbanekSave();
		save.version = 1;
		if (tool_mode == ToolMode.Malowanie)
		{
			save.glinka_id = wypalony.glinka_id;
			save.bump_id = wypalony.bump_id;
		}
		else
		{
			height_control = 0.5f;
			for (int i = 0; i != PunktyKontrolne.Length; i++)
			{
				PunktyKontrolne[i].localScale = Vector3.one;
			}
		}
		WyczyscPaski();
		FillTexture(TeksturaKolorow, Color.white);
		UstawWysokosc();
		UstawGline();
		ChangeMesh();
	}
	
	/// <summary>
	/// bump_id may exceed the clay's texture lists; users clamp it.
	/// </summary>
	public void LosujBumpa()
	{
		save.bump_id = Random.Range(0, 4);
		UstawGline();
	}
	
	public void HeightFix(float height)
	{
		height_control = height;
		UstawWysokosc();
	}
	
	public void UndoFarbe()
	{
		if (save.historia_farby.Count == 0) return;
		
		save.save_farby = save.historia_farby[save.historia_farby.Count-1];
		save.historia_farby.RemoveAt(save.historia_farby.Count-1);
		Odswiez();
	}
	
	public void UndoWzorek()
	{
		if (save.historia_wzorkow.Count == 0) return;
		
		save.save_farby = Farby();
		save.save_wzorkow = save.historia_wzorkow[save.historia_wzorkow.Count-1];
		save.historia_wzorkow.RemoveAt(save.historia_wzorkow.Count-1);
		Odswiez();
	}
	
	/// <summary>
	/// Redraws colours and patterns from the save, keeping the selected brush.
	/// </summary>
	void Odswiez()
	{
		Materialy pedzel = wybrany_material;
		WyczyscPaski();
		SaveGame.instance.loadHistory(save);
		SetZnaczek(pedzel);
		save.history_updated = false;
	}
	
	public bool isWholeBlack()
	{
		Color[] farby = Farby();
		for (int i = 0; i != 32; i++)
		{
			if (farby[i].r + farby[i].g + farby[i].b > 0.1f) return false;
		}
		return true;
	}
	
	/// <summary>
	/// At least three different colours other than the unpainted white.
	/// </summary>
	public bool used3DifferentColors
	{
		get
		{
			List<Color> kolory = new List<Color>();
			foreach (Color kolor in Farby())
			{
				if (!kolor.Equals(Color.white) && !kolory.Contains(kolor)) kolory.Add(kolor);
			}
			return kolory.Count >= 3;
		}
	}
	
	/// <summary>
	/// Lays out the rings as the loaders do: ring 1 at 0.9 of the height, every later ring one
	/// more step of ring 1 minus ring 0.
	/// </summary>
	void UstawWysokosc()
	{
		Vector3 tp = PunktyKontrolne[1].localPosition;
		tp.y = height_control*0.9f;
		PunktyKontrolne[1].localPosition = tp;
		Vector3 DistanceToNextPunkt = PunktyKontrolne[1].localPosition - PunktyKontrolne[0].localPosition;
		
		for (int x = 2; x != PunktyKontrolne.Length; x++)
		{
			PunktyKontrolne[x].localPosition = PunktyKontrolne[x-1].localPosition + DistanceToNextPunkt;
		}
	}
	
	void UstawGline()
	{
		Materialy glina = Inventory.instance.getInventoryItemByID(save.glinka_id);
		if (glina != null)
		{
			int textureindex = Mathf.Clamp(save.bump_id, 0, glina.TeksturaBurnedName.Length-1);
			GlinaMaterial.SetTexture("_MainTex", (Texture2D)Resources.Load("_brushes/" + glina.TeksturaBurnedName[textureindex]));
			GlinaMaterial.SetColor("_SpecColor", glina.Specular);
			GlinaMaterial.SetFloat("_Shininess", glina.Shines);
		}
	}
	
	void WyczyscPaski()
	{
		for (int i = 0; i != Stripes.Length; i++)
		{
			Stripes[i].material.SetTexture("_MainTex", null);
		}
	}
	
	public void MakeSaveWzorek(int pozycja_y, int material_id, int pasek_y)
	{
		if (material_id == -1)
		{
			material_id = 200;
			//if no material id, means it is oryginal texture
		}
		Materialy item = Inventory.instance.getInventoryItemByID(material_id);
		
		SetZnaczek(item);
		
		if (Znaczek == null)
		{
			return;
		}
		
		// Version-0 saves stored bands shifted up by one and pattern rows counted from the bottom.
		if (save.version == 0)
		{
			PasteTexturePasek(pozycja_y - 1, item.Height - pasek_y - 1);
		}
		else
		{
			PasteTexturePasek(pozycja_y, pasek_y);
		}
	}
	
	void PasteTexturePasek(int pos_y, int pasek_y)
	{
		float size_of_tex = (1f / wybrany_material.Height);
		float offset_pasek = size_of_tex*pasek_y;
		
		if (pos_y >= 0 && pos_y <= 31)
		{
			Stripes[pos_y].material.SetTexture("_MainTex", Znaczek);
			Stripes[pos_y].material.SetTextureOffset("_MainTex", new Vector2(0, 1f - offset_pasek));
			Stripes[pos_y].material.SetTextureScale("_MainTex", new Vector2(wybrany_material.TilingX, -size_of_tex));
		}
	}
	
	/// <summary>
	/// Selects the brush (paint or pattern); null selects none.
	/// </summary>
	void SetZnaczek(Materialy nowy_znaczek)
	{
		wybrany_material = nowy_znaczek;
		Znaczek = null;
		if (nowy_znaczek != null)
		{
			Znaczek = (Texture2D)Resources.Load("_brushes/"+nowy_znaczek.TeksturaName);
			if (nowy_znaczek.Farba)
			{
				// Paint items are read pixel by pixel, so their texture must be readable.
				znaczek_data = Znaczek.GetPixels();
			}
		}
	}
	
	void FillTexture(Texture2D tex, Color col)
	{
		Color[] newcol = new Color[tex.width];
		
		for (int x = 0; x != tex.width; x++)
		{
			newcol[x] = col;
		}
		
		for (int i = 0; i != tex.height; i++)
		{
			tex.SetPixels(0, i, tex.width, 1, newcol);
		}
		
		tex.Apply(false);
	}
}
