/*
 * Rebuilds a saved design from XML and displays it. The text comes from PlayerPrefs in the device
 * build or is downloaded in the editor, and Load deserializes it into a DzbanekSave. Load then
 * picks the ornament mesh and its Szew for SkinnedMesh, spaces the control points by the saved
 * height and sets their scales, chooses clay textures, paints 32 saved colors into TeksturaKolorow
 * and puts saved pattern bands on the Stripes renderers. 0.2 s later, OnLoaded rebuilds the
 * skinned output and bakes it through BakeCamera.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class ViewerLoader : MonoBehaviour {
    private string pot_name = "http://www.clayshop.example/public/pots/24862/331219.xml";

    public string data;

    public Materialy[] PrintMaterials;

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
    bool znaczek_loop;

	private DzbanekSave save;
    private float height_control ;

    private bool first_frame=true;

    private int frames_to_freeze;
    void Awake()
    {
        frames_to_freeze = 1;
    }

	// Use this for initialization
	void Start () 
	{
        // DeviceVersion is an Inspector field read once here. Outside the device build and the
        // editor nothing is loaded; the script only calls the hosting page's SayHello function.
        if (DeviceVersion)
        {
            data = PlayerPrefs.GetString("PrintShopPot");
            Load();
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            LoadPot("21519/337036");
        }
        else
        {
            Application.ExternalCall("SayHello", "The game says hello!");
        }
	}
    public bool DeviceVersion;

    /// <summary>
    /// Builds the download address from a path of two numbers split by a slash, as in Start, then
    /// starts the download.
    /// </summary>
    void LoadPot(string path)
    {
        pot_name = "http://www.clayshop.example/public/pots/" + path + ".xml";
        StartCoroutine(GetWWW());
    }

    IEnumerator GetWWW()
    {
        WWW w = new WWW(pot_name);
        yield return w;
        // A failed download leaves the pot as it is.
        if (!string.IsNullOrEmpty(w.error)) yield break;
        data = w.text;
        PlayerPrefs.SetString("datasy", data);

        Load();
    }

    void Update()
    {
        if (first_frame)
        {
            first_frame = false;
        }
    }

    /// <summary>
    /// The order matters. Init copies the ornament mesh set by Load and allocates the arrays;
    /// Freeze, being the first call after Init, skins it and bakes normals at once; and
    /// CalcPerfectBounds needs those skinned vertices.
    /// </summary>
    void OnLoaded()
    {
		SkinnedMesh.instance.Init();
        SkinnedMesh.instance.Freeze ();
		SkinnedMesh.instance.CalcPerfectBounds();
		
        BakeCamera.instance.Bake();    
    }

    public void Load()
    {
            // The color texture is reset to white first, so when save is null, and in any rows
            // past the 64 the save fills, no colors from an earlier load remain.
            FillTexture(TeksturaKolorow, Color.white);

        XmlSerializer xmser = new XmlSerializer(typeof(DzbanekSave));
        object obj = null;

        using (StringReader rd = new StringReader(data))
        using (XmlTextReader xr = new XmlTextReader(rd))
        {
            // With no resolver, references to external DTDs or entities are not fetched. Malformed
            // text makes Deserialize throw InvalidOperationException, and Load stops there.
            xr.XmlResolver = null;
            xr.WhitespaceHandling = WhitespaceHandling.Significant;
            xr.Normalization = true;
		    obj = xmser.Deserialize(xr);
        }

	    save = (DzbanekSave)obj;


        if (save != null)
        {
            height_control = save.height;
            PrintShopMenu.instance.DzbanekHeight=height_control;

            // Ornament ids are offset by 1000: id 1003 selects PrintMaterials[3], and an id
            // outside the array throws.
            Materialy m = PrintMaterials[save.ornament_id-1000];


            PrintShopMenu.instance.ornament_id = save.ornament_id;

            if (m != null)
            {
                Materialy_Ornament ornament = (Materialy_Ornament)m.gameObject.GetComponent(typeof(Materialy_Ornament));
                MeshFilterDzbanka.sharedMesh = ornament.Mesh;
                SkinnedMesh.instance.Szew = ornament.GetSzew();
            }

            // obsługa wysokości:
            Vector3 v = PunktyKontrolne[1].localPosition;
            // Point 1 is placed at 0.9 times the height, and each later point repeats the step
            // from point 0 to point 1, so the points are evenly spaced. For example, with point 0
            // at the origin, height 1 and points 0 and 1 sharing X and Z, points 1, 2 and 3 land
            // at Y 0.9, 1.8 and 2.7.
            v.y = height_control * 0.9F;
            PunktyKontrolne[1].localPosition = v;

            Vector3 vv = PunktyKontrolne[1].localPosition - PunktyKontrolne[0].localPosition;

            for (int i = 2; i != PunktyKontrolne.Length; i++)
            {
                PunktyKontrolne[i].localPosition = PunktyKontrolne[i - 1].localPosition + vv;
            }

            float f = height_control;
            Materialy glina = Inventory.instance.getInventoryItemByID(save.glinka_id);
            if (glina == null)
                glina = Inventory.instance.DefaultGlina;
            if (glina != null)
            {
                int oo = 0;
                // bump_id is clamped into the name list; for example, 7 with three names picks the
                // last, index 2.
                oo = Mathf.Clamp(save.bump_id, 0, glina.TeksturaBurnedName.Length - 1);
                GlinaMaterial.SetTexture("_MainTex", (Texture2D)Resources.Load("_brushes/" + glina.TeksturaBurnedName[oo]));


                oo = Mathf.Clamp(save.bump_id, 0, glina.TeksturaBump.Length - 1);

                //ugly fix
                MeshZFreezowany.renderer.material.SetTextureScale("_MainTex", new Vector2(1F, f));
                MeshZFreezowany.renderer.material.SetTextureOffset("_MainTex", new Vector2(0F, 1F - f));


                GlinaMaterial.SetTextureScale("_MainTex", new Vector2(1F, -(1F / f)));
            }

            // Only the texture is swapped here; the scale and offset set above stay on this
            // material.
            MeshZFreezowany.material.SetTexture("_MainTex", BakeCamera.instance.getBakedTexture());

            // Skale:
            for (int i = 0; i != PunktyKontrolne.Length; i++)
                PunktyKontrolne[i].localScale = save.Skale[i];

            // Each of the 32 saved colors fills an 8 by 2 pixel block, columns 0 to 7 of rows 2kk
            // and 2kk+1, so entry 5 covers rows 10 and 11. The texture therefore needs at least 8
            // by 64 pixels, and Apply uploads the pixels once after the loop.
            for (int kk = 0; kk != 32; kk++)
            {
                TeksturaKolorow.SetPixel(0, kk * 2, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(1, kk * 2, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(2, kk * 2, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(3, kk * 2, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(4, kk * 2, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(5, kk * 2, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(6, kk * 2, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(7, kk * 2, save.save_farby[kk]);

                TeksturaKolorow.SetPixel(0, kk * 2 + 1, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(1, kk * 2 + 1, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(2, kk * 2 + 1, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(3, kk * 2 + 1, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(4, kk * 2 + 1, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(5, kk * 2 + 1, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(6, kk * 2 + 1, save.save_farby[kk]);
                TeksturaKolorow.SetPixel(7, kk * 2 + 1, save.save_farby[kk]);
            }

            TeksturaKolorow.Apply();

            // wczytanie wzorów:
            for (int i = 0; i != 32; i++)
            {
                // Slots with material_id -1 have no pattern and keep whatever their stripe already
                // shows.
                if (save.save_wzorkow[i].material_id != -1)
                {
                    MakeSaveWzorek(i, save.save_wzorkow[i].material_id, save.save_wzorkow[i].pasek_y);
                }
            }
        }

        // Scheduled even when save is null.
        Invoke("OnLoaded", 0.2F);
    }

    /// <summary>
    /// Loads the pattern's texture through SetZnaczek and stops if that gave no texture or no
    /// material. Saves with version 0 stored slots one higher and rows counted from the other end,
    /// so both are converted: with Height 8, slot 4 and row 2 become slot 3 and row 5. Slot 0
    /// becomes -1, which PasteTexturePasek skips.
    /// </summary>
    public void MakeSaveWzorek(int pozycja_y, int material_id, int pasek_y)
    {
        // wczytywanie wzorków:
        if (material_id == -1) material_id = 200;

        Materialy m = Inventory.instance.getInventoryItemByID(material_id);

        SetZnaczek(Inventory.instance.getInventoryItemByID(material_id),false);


		if(Znaczek==null || wybrany_material==null)
			return;

        int A_KURWA = pozycja_y;

        if (save.version == 0)
        {
            A_KURWA = A_KURWA - 1;
            PasteTexturePasek(A_KURWA, m.Height - pasek_y - 1);
        }
        else
        {
            PasteTexturePasek(A_KURWA, pasek_y);
        }
    }

    /// <summary>
    /// Shows one horizontal band of Znaczek on stripe pos_y, treating the texture as
    /// wybrany_material.Height bands tall. For example, Height 4 and pasek_y 1 give offset 0.75 and
    /// scale -0.25, sampling V from 0.75 down to 0.5, the second band from the top. Slots outside 0
    /// to 31 are ignored.
    /// </summary>
    void PasteTexturePasek(int pos_y, int pasek_y)
    {
        float PaskiOffset_y = 0.0F;
        float PaskiScale = 1.0F / ((float)wybrany_material.Height);

        PaskiOffset_y += PaskiScale * pasek_y;

        if(pos_y>=0 && pos_y<=31)
        {
			    Stripes[pos_y].material.SetTexture("_MainTex", Znaczek);
        	Stripes[pos_y].material.SetTextureOffset("_MainTex", new Vector2(0.0F, 1.0F - PaskiOffset_y));
        	Stripes[pos_y].material.SetTextureScale("_MainTex", new Vector2(wybrany_material.TilingX, -PaskiScale));
        }
    }

    /// <summary>
    /// A non-ornament item becomes the current pattern, and its texture is loaded from Resources
    /// under _brushes; paint items also cache their pixels. An ornament item only stores its id in
    /// save, so save must already be loaded. A null item clears wybrany_material but keeps Znaczek.
    /// </summary>
    public void SetZnaczek(Materialy nowy_znaczek,bool clear_memory)
    {
        if (nowy_znaczek != null)
        {
            if (nowy_znaczek.Kategoria != ShopCategory.Ornaments)
            {
                wybrany_material = nowy_znaczek;

                Znaczek = (Texture2D) Resources.Load("_brushes/" + nowy_znaczek.TeksturaName);

				if(nowy_znaczek.Farba)
	            	znaczek_data = Znaczek.GetPixels();
            }
            
            else
            {
                Materialy_Ornament mo = (Materialy_Ornament)nowy_znaczek.gameObject.GetComponent(typeof(Materialy_Ornament));
                save.ornament_id = nowy_znaczek.id;
            }
            
         }
        else
        {
            wybrany_material = null;
        }
    }
    
    
    /// <summary>
    /// Leaves TeksturaKolorow white on exit, as Load does before painting.
    /// </summary>
    void OnApplicationQuit()
    {
        FillTexture(TeksturaKolorow, Color.white);
    }
    

    /// <summary>
    /// Fills the texture row by row from one shared row array, then uploads once; Apply(false) does
    /// not recompute mipmaps.
    /// </summary>
    void FillTexture(Texture2D tex, Color col)
    {
        Color[] cols = new Color[tex.width];
        for (int i = 0; i != tex.width; i++)
            cols[i] = col;

        for (int i = 0; i != tex.height; i++)
        {
            tex.SetPixels(0, i, tex.width, 1, cols);
        }

        tex.Apply(false);
    }

}
