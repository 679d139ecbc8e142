/*
 * Loads a saved pot from XML and rebuilds it for viewing. The XML comes either from a PlayerPrefs
 * string in the device build or from a web download. Load deserialises a DzbanekSave, sets height,
 * control-point positions and scales, clay textures, a 32-entry colour texture and up to 32
 * pattern stripes. It then schedules OnLoaded, which freezes the skinned mesh and bakes its
 * texture. MakeSaveWzorek, SetZnaczek and PasteTexturePasek share the Znaczek and wybrany_material
 * state for each stripe.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections;

public class ViewerLoaderWWW : MonoBehaviour
{
    /// <summary>
    /// Raw XML of the pot that Load parses. It must be set before Load runs.
    /// </summary>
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
    private Color[] znaczek_data;
    private Texture2D Znaczek;
    private bool znaczek_loop;


    /// <summary>
    /// Set by Load. SetZnaczek writes ornament_id into it, so it must already be loaded when
    /// SetZnaczek is given an ornament.
    /// </summary>
    private DzbanekSave save; // nasz serializowany dzban

    // deformacja dzbana
    private float height_control;

    private int frames_to_freeze;

    private string pot_name = "http://www.pottery.example/public/pots/24862/331219.xml";

    private bool first_frame = true;

    public bool DeviceVersion;

    private void Awake()
    {
        frames_to_freeze  = 1;
    }

    // Use this for initialization
    void Start()
    {
        // The device build reads the pot synchronously from PlayerPrefs. Otherwise the editor
        // downloads a fixed pot, and other platforms only call the page's SayHello function.
        if (DeviceVersion == true)
        {
            data = PlayerPrefs.GetString("PrintShopPot");
            Load();
        }
        else
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                LoadPot("21519/337036");
            }
            else
            {
                Application.ExternalCall("SayHello", "The game says hello!");
            }
        }
    }

    private void LoadPot(string path)
    {
        pot_name = "http://www.pottery.example/public/pots/" + path + ".xml";

        StartCoroutine(GetWWW());
    }
    /// <summary>
    /// A failed request leaves the pot as it is; Load runs only on a downloaded text.
    /// </summary>
    IEnumerator GetWWW()
    {
        WWW w = new WWW(pot_name);
        yield return w;
        if (!string.IsNullOrEmpty(w.error)) yield break;

        data = w.text;

        // Stores the downloaded XML under the datasy preference before parsing it.
        PlayerPrefs.SetString("datasy", data);

        Load();
    }
   
    // Update is called once per frame
    void Update()
    {

        if (first_frame == true)
        {
            first_frame = false;
        }
    }
    void OnLoaded()
    {
        SkinnedMesh.instance.Init();
        SkinnedMesh.instance.Freeze();
        SkinnedMesh.instance.CalcPerfectBounds();
        BakeCamera.instance.Bake();
    }
    public void Load()
    {
        // Clears the colour texture to white first, so colours from an earlier pot do not show
        // through.
        FillTexture(TeksturaKolorow, Color.white);

       
        XmlSerializer ser = new XmlSerializer(typeof(DzbanekSave)); // typy całej struktury
        object obj = null;
        using (var reader = new System.IO.StringReader(data))
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // The reader rejects DTDs and has no resolver, so the XML is parsed without resolving
            // external resources.
            settings.ProhibitDtd = true;
            settings.XmlResolver = null;
            obj = ser.Deserialize(XmlReader.Create(reader, settings));
        }
        save = ((DzbanekSave)(obj));

        if (save != null)
        {
            // ustawiamy wysokość
            height_control = save.height;
            PrintShopMenuWEB.instance.DzbanekHeight = height_control;
         
            print(save.ornament_id);
            // Ornament ids are offset by 1000, so an id of 1003 selects PrintMaterials[3]. The id
            // must fall inside the array.
            Materialy print_mat = PrintMaterials[save.ornament_id - 1000];
            PrintShopMenuWEB.instance.ornament_id = save.ornament_id;

            if (print_mat != null)
            {
                Materialy_Ornament omat = (Materialy_Ornament)print_mat.gameObject.GetComponent(typeof(Materialy_Ornament));

                MeshFilterDzbanka.sharedMesh = omat.Mesh;
                SkinnedMesh.instance.Szew = omat.GetSzew();
            }

            // Point 1 is raised to 0.9 times the saved height, and every later point is stacked by
            // the step from point 0 to point 1. With height 1, and points 0 and 1 differing only
            // in y from the origin, the points sit at y 0, 0.9, 1.8, 2.7 and so on.
            Vector3 pnt1 = PunktyKontrolne[1].localPosition;
            pnt1.y = height_control * 0.9f;
            PunktyKontrolne[1].localPosition = pnt1;
            Vector3 offset = PunktyKontrolne[1].localPosition - PunktyKontrolne[0].localPosition;
            for (int k = 2; k != PunktyKontrolne.Length; k++) PunktyKontrolne[k].localPosition = PunktyKontrolne[k - 1].localPosition+offset;

            // change texture
            float deform = height_control;
            Materialy InventoryItem = Inventory.instance.getInventoryItemByID(save.glinka_id);
            // Falls back to the default clay when the saved clay id is not in the inventory.
            if (InventoryItem == null) InventoryItem = Inventory.instance.DefaultGlina;

            if (InventoryItem != null)
            {
                int id = 0;
                // kolor
                id = Mathf.Clamp(save.bump_id, 0, InventoryItem.TeksturaBurnedName.Length - 1);
                GlinaMaterial.SetTexture("_MainTex", Resources.Load("_brushes/" + InventoryItem.TeksturaBurnedName[id]) as Texture2D);

                id = Mathf.Clamp(save.bump_id, 0, InventoryItem.TeksturaBump.Length - 1);
                // With height 0.8 the frozen mesh shows texture scale 0.8 from offset 0.2, and the
                // clay material gets a flipped y scale of -1.25.
                MeshZFreezowany.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, deform));
                MeshZFreezowany.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 1-deform));
                GlinaMaterial.SetTextureScale("_MainTex", new Vector2(1f, -(1/deform)));
            }

            MeshZFreezowany.material.SetTexture("_MainTex", BakeCamera.instance.getBakedTexture());

            // ustawiamy skale
            for (int k = 0; k != PunktyKontrolne.Length;k++)
            {
                // save.Skale needs at least as many entries as there are control points.
                PunktyKontrolne[k].localScale = save.Skale[k];
            }

            // ustawiamy kolory
            for (int i = 0; i != 32;i++)
            {
                // Each saved colour fills an 8-pixel-wide, 2-row block. Colour 5 covers rows 10
                // and 11, so the texture needs at least 8 columns and 64 rows.
                TeksturaKolorow.SetPixel(0,i*2,save.save_farby[i]);
                TeksturaKolorow.SetPixel(1,i*2,save.save_farby[i]);
                TeksturaKolorow.SetPixel(2,i*2,save.save_farby[i]);
                TeksturaKolorow.SetPixel(3,i*2,save.save_farby[i]);
                TeksturaKolorow.SetPixel(4,i*2,save.save_farby[i]);
                TeksturaKolorow.SetPixel(5,i*2,save.save_farby[i]);
                TeksturaKolorow.SetPixel(6,i*2,save.save_farby[i]);
                TeksturaKolorow.SetPixel(7,i*2,save.save_farby[i]);

                TeksturaKolorow.SetPixel(0,i*2+1,save.save_farby[i]);
                TeksturaKolorow.SetPixel(1,i*2+1,save.save_farby[i]);
                TeksturaKolorow.SetPixel(2,i*2+1,save.save_farby[i]);
                TeksturaKolorow.SetPixel(3,i*2+1,save.save_farby[i]);
                TeksturaKolorow.SetPixel(4,i*2+1,save.save_farby[i]);
                TeksturaKolorow.SetPixel(5,i*2+1,save.save_farby[i]);
                TeksturaKolorow.SetPixel(6,i*2+1,save.save_farby[i]);
                TeksturaKolorow.SetPixel(7,i*2+1,save.save_farby[i]);
            }
            TeksturaKolorow.Apply();
            // ustawiamy wzorki
            for (int j = 0; j != 32; j++)
            {
                // A material_id of -1 marks an empty pattern slot, which is skipped.
                if (save.save_wzorkow[j].material_id != -1)
                {
                    MakeSaveWzorek(j, save.save_wzorkow[j].material_id, save.save_wzorkow[j].pasek_y);
                }
            }
         
        }


        // OnLoaded is scheduled 0.2 seconds later whether or not the save parsed, so its freeze
        // and bake run after the textures above are set.
        Invoke("OnLoaded", 0.2f);

    }

    public void MakeSaveWzorek(int pozycja_y, int material_id, int pasek_y)
    {
        // An id of -1 is replaced by 200 before the inventory lookup.
        if (material_id == -1) material_id = 200;
        Materialy InventoryItem = Inventory.instance.getInventoryItemByID(material_id);

        SetZnaczek(Inventory.instance.getInventoryItemByID(material_id), false);

        // Returns when no stripe texture or material is selected. An ornament does not set either
        // field.
        if (Znaczek == null || wybrany_material == null) return;

        int pos_y = pozycja_y;

        // fix PATERN OFFSET
        if (save.version == 0)
        {
            // Version 0 saves are shifted one slot down and count stripe rows from the other end.
            // With Height 8 and pasek_y 2 the row used is 5, and slot 0 becomes -1, which
            // PasteTexturePasek ignores.
            pos_y--;
            PasteTexturePasek(pos_y, InventoryItem.Height - pasek_y - 1);
        }
        else
        {
            // bierzemy pasek_y = pasek_y
            PasteTexturePasek(pos_y, pasek_y);
        }
    }

    private void PasteTexturePasek(int pos_y, int pasek_y)
    {
       
        float pos_offset_y = 0;
        // One stripe row covers 1/Height of the texture. With Height 8 and pasek_y 5 the offset is
        // 0.625, giving a texture offset of 0.375 and a y scale of -0.125, so exactly one row
        // fills the stripe, flipped.
        float _height = 1f / wybrany_material.Height;

        pos_offset_y += _height *pasek_y;

        // Slots outside 0 to 31 are skipped rather than indexing past the Stripes array.
        if (pos_y >= 0 && pos_y <= 31)
        {
            Stripes[pos_y].material.SetTexture("_MainTex", Znaczek);

            Stripes[pos_y].material.SetTextureOffset("_MainTex", new Vector2(0, 1-pos_offset_y));
            Stripes[pos_y].material.SetTextureScale("_MainTex", new Vector2(wybrany_material.TilingX, -(_height)));
        }

    }
    
    public void SetZnaczek(Materialy nowy_znaczek, bool clear_memory)
    {
        if (nowy_znaczek != null)
        {
            if (nowy_znaczek.Kategoria != ShopCategory.Ornaments)
            {
                wybrany_material = nowy_znaczek;

                // Non-ornament items load their texture from Resources/_brushes by name. Paint
                // items also cache its pixels in znaczek_data.
                Znaczek = Resources.Load("_brushes/" + nowy_znaczek.TeksturaName) as Texture2D;
                if (nowy_znaczek.Farba == true)
                {
                    znaczek_data = Znaczek.GetPixels();
                }
            }
            else
            {
                Materialy_Ornament odata = (Materialy_Ornament)(nowy_znaczek.gameObject.GetComponent(typeof(Materialy_Ornament)));
               
                save.ornament_id = nowy_znaczek.id;
            }
        }
        else
        {
            // A null item clears only the selected material. Znaczek keeps its last texture.
            wybrany_material = null;
        }
    }

    void OnApplicationQuit()
    {
        // Resets the colour texture to white on quit, as Load does before filling it.
        FillTexture(TeksturaKolorow, Color.white);
    }

    void FillTexture(Texture2D tex, Color col)
    {
        // One row of colour is built once and written to every row. Apply(false) uploads the
        // pixels without recalculating mipmaps.
        var colors = new Color[tex.width];
        for (int i = 0; i != tex.width; i++)
        {
            colors[i] = col;
        }
        for (int i = 0; i != tex.height; i++)
        {
            tex.SetPixels(0, i, tex.width, 1, colors);
        }
        tex.Apply(false);
    }
}
