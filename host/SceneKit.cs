// Host: helpers that build scene objects from code (shared by the scene files).
using System.Collections.Generic;
using UnityEngine;

public static class SceneKit
{
	public const float PageStep = 20f;     // pages lie this far apart in x, the GUI camera sees one
	public const int ItemLayer = 11;       // MenuSelector items (mask 2048)

	public static GameObject NewObject(string name, Transform parent = null, Vector3 pos = default(Vector3), int layer = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = pos;
		go.layer = layer;
		return go;
	}

	public static BoxCollider AddBox(GameObject go, Vector3 size, Vector3 center = default(Vector3))
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = size;
		b.center = center;
		return b;
	}

	// A flat GUI quad facing the camera (ZALNORIA_MeshQuad makes its mesh).
	public static GameObject Quad(string name, Transform parent, Vector3 pos, float w = 1, float h = 1, int layer = 0)
	{
		GameObject go = NewObject(name, parent, pos, layer);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		ZALNORIA_MeshQuad q = go.AddComponent<ZALNORIA_MeshQuad>();
		q._Axis = ZALNORIA_Enums.EWorldAxes.Z_MINUS;
		q._QuadSize = new Vector2(w, h);
		q._UVs = new Rect(0, 0, 1, 1);
		return go;
	}

	// A TextMesh; an ID_ text id gets a TextSettings (localised), anything else is literal text.
	public static TextMesh MakeText(Transform parent, string textID, Vector3 pos, string name = null)
	{
		GameObject go = NewObject(name ?? (textID ?? "Text"), parent, pos);
		go.AddComponent<MeshRenderer>();
		TextMesh t = go.AddComponent<TextMesh>();
		if (textID != null && textID.StartsWith("ID_")) go.AddComponent<TextSettings>().textID = textID;
		else t.text = textID ?? "";
		return t;
	}

	public static TextJustify MakeTextBlock(Transform parent, Vector3 pos, int chars, float bounds = 2f)
	{
		TextMesh t = MakeText(parent, null, pos, "TextBlock");
		TextJustify j = t.gameObject.AddComponent<TextJustify>();
		j.CharsPerLine = chars;
		j.bounds_height = bounds;
		return j;
	}

	public static Camera MakeCamera(string name, Transform parent, Vector3 pos, bool ortho, float size, float depth)
	{
		GameObject go = NewObject(name, parent, pos);
		Camera c = go.AddComponent<Camera>();
		c.orthographic = ortho;
		c.orthographicSize = size;
		c.fov = 40;
		c.nearClipPlane = 0.1f;
		c.farClipPlane = 100f;
		c.depth = depth;
		return c;
	}

	// A page: a GameObject with MenuPage at x = index * PageStep; its content child carries PageEditHelp.
	public static MenuPage MakePage(Transform root, string name, int index, MenuState state, bool centrum)
	{
		GameObject go = NewObject(name, root, new Vector3(100 + index * PageStep, 0, 0));
		MenuPage p = go.AddComponent<MenuPage>();
		p.IdentyfikatorMenu = state;
		p.DzbanekCentrum = centrum;
		NewObject("Content", go.transform).AddComponent<PageEditHelp>();
		return p;
	}

	public static Transform Content(Component page) { return page.transform.Find("Content") ?? page.transform; }

	// A sliding button (WlatujacyButton): a holder at pos, the button quad at the holder's origin,
	// colliders[0] a tab on the right and [1] the caption strip (both only slide it), [2] the face (the action).
	public static WlatujacyButton MakeButton(Component page, Buttons id, Vector3 pos, string textID = null)
	{
		GameObject holder = NewObject("Btn_" + id, Content(page), pos);
		GameObject go = Quad(id.ToString(), holder.transform, Vector3.zero, 0.8f, 0.8f);
		go.AddComponent<FastGUITextureC>();
		WlatujacyButton b = go.AddComponent<WlatujacyButton>();
		b.ButtonId = id;
		b.DlugoscWylotu = 0.3f;
		b.colliders = new GameObject[] {
			Box("Tab", go.transform, new Vector3(0.55f, 0, 0), new Vector3(0.3f, 0.8f, 0.2f)),
			Box("Caption", go.transform, new Vector3(0, -0.55f, 0), new Vector3(0.8f, 0.3f, 0.2f)),
			Box("Face", go.transform, Vector3.zero, new Vector3(0.8f, 0.8f, 0.2f)) };
		MakeText(go.transform, textID ?? ("ID_GUI_" + id.ToString().ToUpper().Replace("MAIL", "")), new Vector3(0, -0.55f, 0));
		return b;
	}

	public static GameObject Box(string name, Transform parent, Vector3 pos, Vector3 size, int layer = 0)
	{
		GameObject go = NewObject(name, parent, pos, layer);
		AddBox(go, size);
		return go;
	}

	public static Animation Clip(GameObject go, string name, float length, string field, float from, float to, params (float, string)[] events)
	{
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		a.AddClip(name, length, field, from, to, events);
		return a;
	}

	// A lathe (cylinder) mesh, a ring of 16 segments per radius, skinned one ring per bone: vertex y is 0 (the bone's
	// height comes from its matrix), x/z the unit circle times radius[ring]; bindposes are identity.
	static Mesh LatheMesh(float[] radius)
	{
		int segs = 16, rings = radius.Length, n = segs + 1;
		Vector3[] v = new Vector3[rings * n + 1];
		Vector2[] uv = new Vector2[v.Length];
		BoneWeight[] w = new BoneWeight[v.Length];
		List<int> tri = new List<int>();
		for (int r = 0; r < rings; r++)
			for (int s = 0; s < n; s++)
			{
				float a = s * 2 * Mathf.PI / segs;
				int i = r * n + s;
				v[i] = new Vector3(Mathf.Cos(a) * radius[r], 0, Mathf.Sin(a) * radius[r]);
				uv[i] = new Vector2((float)s / segs, (float)r / (rings - 1));
				w[i].boneIndex0 = r;
				w[i].weight0 = 1;
				if (r > 0 && s < segs) tri.AddRange(new int[] { i - n, i, i + 1, i - n, i + 1, i - n + 1 });
			}
		int c = rings * n;                // bottom centre
		w[c].weight0 = 1;
		for (int s = 0; s < segs; s++) tri.AddRange(new int[] { c, s + 1, s });
		Matrix4x4[] bind = new Matrix4x4[rings];
		for (int b = 0; b < rings; b++) bind[b] = Matrix4x4.identity;
		Mesh m = new Mesh();
		m.vertices = v;
		m.uv = uv;
		m.triangles = tri.ToArray();
		m.boneWeights = w;
		m.bindposes = bind;
		m.RecalculateNormals();
		m.RecalculateBounds();
		return m;
	}

	static float[] Radii() { return new float[] { 1, 1, 1, 1, 1, 1, 1 }; }

	// Seam groups of a LatheMesh: the first and last vertex of each ring, -1 after each group.
	static int[] LatheSeam()
	{
		List<int> s = new List<int>();
		for (int r = 0; r < 7; r++) s.AddRange(new int[] { r * 17, r * 17 + 16, -1 });
		return s.ToArray();
	}

	public class PotRig
	{
		public Transform Root;
		public Transform[] Bones;            // the 7 control points (PunktyKontrolne)
		public SkinnedMeshRenderer Skin;      // on the same object: SkinnedMesh
		public SkinnedMesh Skinned;
		public MeshRenderer Frozen;           // SkinnedMesh.Output (MeshZFreezowany)
	}

	// The pot: 7 control points under a root at pos (keep the root unrotated at the world origin
	// height reference: bone matrices give world ring heights), the skinned lathe mesh, and the
	// frozen output mesh (a child of `spin`, the part the wheel turns).
	public static PotRig MakePotRig(Transform parent, Vector3 pos, float scale, Transform spin)
	{
		PotRig rig = new PotRig();
		rig.Root = NewObject("Dzbanek", parent, pos).transform;
		rig.Root.localScale = Vector3.one * scale;
		rig.Bones = new Transform[7];
		for (int i = 0; i < 7; i++)
		{
			rig.Bones[i] = NewObject("Punkt" + i, rig.Root, new Vector3(0, i * 0.45f, 0)).transform;
			rig.Bones[i].gameObject.AddComponent<gizmoSphere>();
		}
		GameObject skin = NewObject("Skin", rig.Root);
		rig.Skin = skin.AddComponent<SkinnedMeshRenderer>();
		rig.Skin.sharedMesh = LatheMesh(Radii());
		rig.Skin.bones = rig.Bones;
		GameObject frozen = NewObject("MeshZFreezowany", spin);
		frozen.AddComponent<MeshFilter>();
		rig.Frozen = frozen.AddComponent<MeshRenderer>();
		rig.Skinned = skin.AddComponent<SkinnedMesh>();
		rig.Skinned.Output = rig.Frozen;
		rig.Skinned.Szew = LatheSeam();
		return rig;
	}

	// What LoaderGalerii and the print shops' loaders share: the bake rig (BakeCamera with the clay quad, the colour
	// strip and the 32 pattern stripes), the pot rig and the shadow quad.
	public static void LoaderParts(dynamic loader, PotRig rig)
	{
		GameObject bake = NewObject("BakeCamera", null, new Vector3(-50, 0, 0));
		loader.GlinaMaterial = Quad("Glina", bake.transform, new Vector3(0, 0, 1), 2, 2).renderer.material;
		Texture2D colours = new Texture2D(8, 64);
		loader.TeksturaKolorow = colours;
		Quad("Kolory", bake.transform, new Vector3(0, 0, 0.9f), 2, 2).renderer.material.SetTexture("_MainTex", colours);
		Renderer[] stripes = new Renderer[32];
		for (int i = 0; i < 32; i++) stripes[i] = Quad("Stripe" + i, bake.transform, new Vector3(0, -1 + i / 16f, 0.8f), 2, 1 / 16f).renderer;
		loader.Stripes = stripes;
		bake.AddComponent<BakeCamera>();
		loader.PunktyKontrolne = rig.Bones;
		loader.MeshFilterDzbanka = rig.Skin;
		loader.Freezed = rig.Skinned;
		loader.MeshZFreezowany = rig.Frozen;
		loader.Shadow = Quad("Shadow", null, new Vector3(0, 0.01f, 0), 1.2f, 1.2f).transform;
	}

	// One catalogue item (a prefab with Materialy; ornaments ≥1000 also Materialy_Ornament).
	static Materialy Item(string name, int id, int cena, string icon, bool farba = false, bool locked = false)
	{
		GameObject go = new GameObject(name);
		Materialy m = go.AddComponent<Materialy>();
		m.id = id;
		m.Cena = cena;
		m.IkonaSklepowaName = icon;
		m.TeksturaName = icon;
		m.TeksturaBurnedName = new string[] { icon + "_burned" };
		m.TeksturaBump = new string[] { icon + "_bump" };
		m.Height = 1;
		m.TilingX = 4;
		m.Farba = farba;
		m.Specular = Color.white;
		m.Shines = 0.5f;
		m.Zablokowany = locked;
		if (id >= 1000)
		{
			Materialy_Ornament o = go.AddComponent<Materialy_Ornament>();
			float[] r = Radii();
			if (id > 1000) { r[5] = 1.4f; r[6] = 1.2f; }
			o.Mesh = LatheMesh(r);
			o.Szew = LatheSeam();
		}
		return EngineHost.MakePrefab(go).GetComponent<Materialy>();
	}

	static WzorekCategory Cat(ShopCategory k, string nameID, params Materialy[] items)
	{
		WzorekCategory c = new WzorekCategory();
		c.Kategoria = k;
		c.NazwaKategori = nameID;
		c.Specjalna = k == ShopCategory.Glinki || k == ShopCategory.Ornaments || k == ShopCategory.Farby;   // not pattern families
		c.Icon = new Texture2D(4, 4);
		c.Lista = items;
		return c;
	}

	// The Inventory with the catalogue and the mails (the print shops keep the mails for GameCenterObject).
	public static Inventory MakeInventory()
	{
		Inventory inv = NewObject("Inventory").AddComponent<Inventory>();
		inv.Kategorie = Catalogue();
		inv.DefaultGlina = inv.Kategorie[0].Lista[0];
		inv.mailbox = PotteryScene.Mails(inv.transform);
		return inv;
	}

	// The catalogue the inspector held, in its plainest form. The index order is the one
	// GameCenterObject reads (0 clays, 1 ornaments, 2 paints, 3.. pattern families, 14 Polish,
	// 15 Islamic, 16 Hindi); the last category holds the default pattern 200 (Inventory shows it
	// with every pattern family). Paint swatches are the solid PNGs in Resources/_brushes.
	static WzorekCategory[] Catalogue()
	{
		string[] paints = { "red", "blue", "black" };
		Materialy[] farby = new Materialy[3];
		for (int i = 0; i < 3; i++)
		{
			farby[i] = Item("brush_#Color_0" + (i + 1), 101 + i, 30, "paint_" + paints[i], true);
		}
		List<WzorekCategory> k = new List<WzorekCategory> {
			Cat(ShopCategory.Glinki, "ID_CAT_GLINKI", Item("glinka_11", 11, 0, "glinka_11"), Item("glinka_12", 12, 100, "glinka_12")),
			Cat(ShopCategory.Ornaments, "ID_CAT_ORNAMENTS", Item("ornament_1000", 1000, 0, "ornament_1000"),
				Item("ornament_1001", 1001, 150, "ornament_1001"), Item("ornament_1005", 1005, 300, "ornament_1005")),
			Cat(ShopCategory.Farby, "ID_CAT_FARBY", farby) };
		ShopCategory[] fam = { ShopCategory.WzorkiBasic, ShopCategory.WzorkiAfrican, ShopCategory.WzorkiAztec, ShopCategory.WzorkiCeltic,
			ShopCategory.WzorkiChinese, ShopCategory.WzorkiEgyptian, ShopCategory.WzorkiGreek, ShopCategory.WzorkiJapanese,
			ShopCategory.WzorkiKids, ShopCategory.WzorkiNativeAmerican, ShopCategory.WzorkiNeanderthal, ShopCategory.WzorkiPolish,
			ShopCategory.WzorkiIslamic, ShopCategory.WzorkiHindi };
		string[] ids = { "BASIC", "AFRICAN", "AZTEC", "CELTIC", "CHINESE", "EGYPTIAN", "GREEK", "JAPANESE", "KIDS", "NATIVE",
			"NEANDERTHAL", "MEDIEVAL", "MOORISH", "INDIAN" };
		for (int f = 0; f < fam.Length; f++)
		{
			int id = 201 + f * 10;
			bool premium = fam[f] == ShopCategory.WzorkiPolish;   // unlocked by the premium product
			string n = (premium ? "premium_" : "") + "wzorek_";
			k.Add(Cat(fam[f], "ID_CAT_" + ids[f], Item(n + id, id, 40, "wzorek_" + id, false, premium),
				Item(n + (id + 1), id + 1, 120, "wzorek_" + (id + 1), false, premium)));
		}
		k.Add(Cat(ShopCategory.All, "ID_CAT_BASIC", Item("wzorek_200", 200, 0, "wzorek_200")));
		return k.ToArray();
	}
}
