/*
 * Rebuilds a saved pot for display. Start reads an XML string from PlayerPrefs, deserializes it
 * into a DzbanekSave, and applies the shape, clay textures, colour rows and pattern stripes,
 * looking items up through Inventory.instance, which must already exist. After 0.2 seconds
 * OnLoaded initialises the skinned mesh and requests a bake. The baked texture arrives through the
 * BakeCamera event, subscribed while the loader is enabled, and becomes the frozen mesh's main
 * texture.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;


public class LoaderGalerii : MonoBehaviour
{
	
	public ShadowControl shadow;
	public string data;
	public MeshRenderer MeshZFreezowany;
	public SkinnedMeshRenderer MeshFilterDzbanka;
	public SkinnedMesh Freezed;
	public Transform Shadow;
	public Transform[] PunktyKontrolne;
	public Texture2D TeksturaKolorow;
	public Material GlinaMaterial;
	
	public Materialy wybrany_material;
	public Materialy wybrana_glina;
	public Renderer[] Stripes;
	Color[] znaczek_data;
	Texture2D Znaczek;
	
	
	//sets znaczek to somerthing taht loops or clears pixels
	bool znaczek_loop;
	
	DzbanekSave save;
	float height_control;
	
	int frames_to_freeze;
	bool first_frame = true;
	// Use this for initialization
	void Awake () 
	{
		
		frames_to_freeze = 1;	//glina needs time to bump properly, freezing skinned mesh at once didnt work
	}
	
	void Start()
	{
		data = PlayerPrefs.GetString("Gallery Dzban");
		Load();
	}
	
	void Update()
	{
		if (first_frame)
		{
			first_frame = false;
		}
	}
	
	void OnLoaded()
	{
		
		SkinnedMesh.instance.Init();
		BakeCamera.instance.Bake();
		Freezed.enabled = true;
	}
	
	/// <summary>
	/// Subscribed only while enabled and removed in OnDisable, so a disabled loader ignores bakes.
	/// </summary>
	void OnEnable()
	{
		BakeCamera.onTextureBaked += OnTextureBaked;
	}
	
	void OnDisable()
	{
		BakeCamera.onTextureBaked -= OnTextureBaked;
	}
	
	public void Load()
	{
	
		// Starts from a white colour texture so colours from an earlier load do not remain.
		FillTexture(TeksturaKolorow, Color.white);

		XmlSerializer PotterySerializer = new XmlSerializer(typeof(DzbanekSave));
		object deserialized = null;
		using(StringReader streamReader = new StringReader(data))
		{
				 deserialized = PotterySerializer.Deserialize(streamReader);
		}
		save = (DzbanekSave) deserialized;
		
		if (save != null)
		{
			height_control = save.height;
			SaveGame.setLastEditedSaveID(save.save_id);
			
			
			
			
			
			Materialy ornament = Inventory.instance.getInventoryItemByID(save.ornament_id);
			if (ornament != null)
			{
				Materialy_Ornament ornam = (Materialy_Ornament)ornament.gameObject.GetComponent(typeof(Materialy_Ornament));
			
				MeshFilterDzbanka.sharedMesh = ornam.Mesh;
				SkinnedMesh.instance.Szew = ornam.GetSzew();	
			}
			
			
			// Point 1 sits at 0.9 of the saved height, and each later point adds the step from
			// point 0 to point 1. Height 2 with point 0 at y 0 puts the points at y 1.8, 3.6, 5.4.
			Vector3 tp = PunktyKontrolne[1].localPosition;
			tp.y = height_control*0.9f;
			PunktyKontrolne[1].localPosition = tp;
			Vector3 DistanceToNextPunkt = PunktyKontrolne[1].localPosition - PunktyKontrolne[0].localPosition;
			
			for (int x = 2;x != PunktyKontrolne.Length;x++)
			{
				PunktyKontrolne[x].localPosition = PunktyKontrolne[x-1].localPosition + DistanceToNextPunkt ;
			}
			
			float tileOffset = height_control;
			
			Materialy glinka = Inventory.instance.getInventoryItemByID(save.glinka_id);
			if(glinka==null)
			{
				glinka = Inventory.instance.DefaultGlina;
			}
			if (glinka != null)
			{
				int textureindex = 0;
				
				// bump_id is clamped separately to each texture array, so bump_id 5 with three
				// names uses index 2.
				textureindex = Mathf.Clamp(save.bump_id, 0, glinka.TeksturaBurnedName.Length-1);
				GlinaMaterial.SetTexture("_MainTex",(Texture2D)Resources.Load("_brushes/" + glinka.TeksturaBurnedName[textureindex]) );
				GlinaMaterial.SetTextureScale("_MainTex", new Vector2(1, -(1f/tileOffset))  );
				
				
				textureindex = Mathf.Clamp(save.bump_id, 0, glinka.TeksturaBump.Length-1);
				MeshZFreezowany.renderer.material.SetTexture("_BumpMap",(Texture2D)Resources.Load("_brushes/" + glinka.TeksturaBump[textureindex]) );
				// Tiling by the height and offsetting by 1 minus it keeps the top edge fixed:
				// height 0.8 gives scale 0.8 and offset 0.2, covering v 0.2 to 1.
				MeshZFreezowany.renderer.material.SetTextureScale("_MainTex", new Vector2(1f,  tileOffset));
				MeshZFreezowany.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 1f - tileOffset));
				
				MeshZFreezowany.renderer.material.SetColor("_SpecColor", glinka.Specular);
				MeshZFreezowany.renderer.material.SetFloat("_Shininess", glinka.Shines);
			}
			
			((Renderer)MeshZFreezowany).material.SetTexture("_MainTex",  BakeCamera.instance.getBakedTexture());
			
			// save.Skale needs at least one entry per control point.
			for (int y=0;y!=PunktyKontrolne.Length;y++)
			{
				PunktyKontrolne[y].localScale = save.Skale[y];
			}
			
			// Each of the 32 saved colours fills a block 8 pixels wide and two rows high: colour 3
			// goes to rows 6 and 7, so the texture needs at least 8 by 64 pixels.
			for (int t=0;t!=32;t++)
			{
				TeksturaKolorow.SetPixel(0,t*2,save.save_farby[t]);
				TeksturaKolorow.SetPixel(1,t*2,save.save_farby[t]);
				TeksturaKolorow.SetPixel(2,t*2,save.save_farby[t]);
				TeksturaKolorow.SetPixel(3,t*2,save.save_farby[t]);
				TeksturaKolorow.SetPixel(4,t*2,save.save_farby[t]);
				TeksturaKolorow.SetPixel(5,t*2,save.save_farby[t]);
				TeksturaKolorow.SetPixel(6,t*2,save.save_farby[t]);
				TeksturaKolorow.SetPixel(7,t*2,save.save_farby[t]);
				
				TeksturaKolorow.SetPixel(0,t*2+1,save.save_farby[t]);
				TeksturaKolorow.SetPixel(1,t*2+1,save.save_farby[t]);
				TeksturaKolorow.SetPixel(2,t*2+1,save.save_farby[t]);
				TeksturaKolorow.SetPixel(3,t*2+1,save.save_farby[t]);
				TeksturaKolorow.SetPixel(4,t*2+1,save.save_farby[t]);
				TeksturaKolorow.SetPixel(5,t*2+1,save.save_farby[t]);
				TeksturaKolorow.SetPixel(6,t*2+1,save.save_farby[t]);
				TeksturaKolorow.SetPixel(7,t*2+1,save.save_farby[t]);
			}
		
			TeksturaKolorow.Apply();
			//loading wzorki
			for (int i=0;i!=32;i++)
			{
				// A material id of -1 marks an empty slot, which is skipped.
				if (save.save_wzorkow[i].material_id != -1)
				{
					MakeSaveWzorek(i, save.save_wzorkow[i].material_id, save.save_wzorkow[i].pasek_y);
				}
				
			}
			
		}
		
		// Runs even when nothing was deserialized; the shadow is scaled from the x scale of
		// control point 0.
		Invoke("OnLoaded", 0.2f);	

		shadow.SetScale(PunktyKontrolne[0].localScale.x);
	}
	void OnTextureBaked()
	{
		((Renderer)MeshZFreezowany).material.SetTexture("_MainTex", BakeCamera.instance.getBakedTexture());
	}
	
	public void MakeSaveWzorek(int pozycja_y, int material_id, int pasek_y)
	{
		if (material_id == -1)
		{
			material_id = 200;
			//if no material id, means it is oryginal texture
		}
		Materialy item = Inventory.instance.getInventoryItemByID(material_id);
		
		SetZnaczek(Inventory.instance.getInventoryItemByID(material_id), false);
		
		if (Znaczek == null || wybrany_material == null)
		{
			return;
		}
		
		int _paste_position_y = pozycja_y;
		
		// Version 0 saves are shifted down one slot and store the strip index flipped. With Height
		// 8, a stored 2 becomes 5, and slot 0 becomes -1, which PasteTexturePasek skips.
		if (save.version == 0)
		{
			_paste_position_y -- ;
			PasteTexturePasek(_paste_position_y, item.Height - pasek_y -1);
		}
		else
		{
			PasteTexturePasek(_paste_position_y, pasek_y);
		}

	}
	
	void PasteTexturePasek(int pos_y, int pasek_y)
	{
		float offset_pasek = 0f;
		
		// One strip is 1/Height of the texture, and the negative scale reads it downward from 1
		// minus the offset. For Height 4 and strip 1, the offset is 0.75 and the scale is -0.25,
		// showing v 0.75 to 0.5.
		float size_of_tex = (1f / wybrany_material.Height);

		offset_pasek += size_of_tex*pasek_y ;
		
		if (pos_y >= 0 && pos_y <= 31)
		{
			Stripes[pos_y].material.SetTexture("_MainTex", Znaczek);
			Stripes[pos_y].material.SetTextureOffset("_MainTex", new Vector2(0, 1f - offset_pasek));
			Stripes[pos_y].material.SetTextureScale("_MainTex", new Vector2(wybrany_material.TilingX, -size_of_tex));
		}
	}
	
	
	public void SetZnaczek(Materialy nowy_znaczek, bool clear_memory)
	{
		//sprawdzamy czy to jest grupa ornamentowa
		if (nowy_znaczek != null)
		{
			// Non-ornament items become the stamp and load their texture from Resources; items
			// with Farba set also cache its pixels in znaczek_data. Ornaments only record their id
			// in the save, and null clears the selected material.
			if(nowy_znaczek.Kategoria != ShopCategory.Ornaments)
			{
				wybrany_material = nowy_znaczek;
				Znaczek = (Texture2D)Resources.Load("_brushes/"+nowy_znaczek.TeksturaName);	
				if (nowy_znaczek.Farba)
				{
					znaczek_data = Znaczek.GetPixels();
				}
			}
			else
			{
				Materialy_Ornament ornam = (Materialy_Ornament)nowy_znaczek.gameObject.GetComponent(typeof(Materialy_Ornament));
				save.ornament_id = nowy_znaczek.id;
			}
		}
		else
		{
			wybrany_material = null;
		}
	}
	
	

	void OnApplicationQuit()
	{
		// Leaves the colour texture white when the application exits.
		FillTexture(TeksturaKolorow, Color.white);
	}
	
	
	void FillTexture(Texture2D tex, Color col)
	{
		// Builds one row of the colour and writes it row by row; Apply(false) uploads without
		// regenerating mipmaps.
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
