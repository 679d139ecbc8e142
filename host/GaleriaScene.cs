// Host: the "Galeria" scene, built from code: the saved pot rebuilt by LoaderGalerii, the orbit camera and the tutorial hand.
using System.Globalization;
using System.Text;
using UnityEngine;
using static SceneKit;

public static class GaleriaScene
{
	static LoaderGalerii loader;
	static GalleryCameraControl orbit;

	public static void Register() { EngineHost.RegisterScene("Galeria", Build); }

	static void Build()
	{
		MakeInventory();
		orbit = NewObject("CameraPivot", null, new Vector3(0, 0.5f, 0)).AddComponent<GalleryCameraControl>();
		MakeCamera("Main Camera", orbit.transform, new Vector3(0, 0, -4), false, 5, 0);
		NewObject("Light", null, new Vector3(2, 4, -3)).AddComponent<Light>();
		PotRig rig = MakePotRig(null, Vector3.zero, 0.35f, null);
		loader = NewObject("LoaderGalerii").AddComponent<LoaderGalerii>();
		LoaderParts(loader, rig);
		loader.Shadow.rotation = Quaternion.AngleAxis(90, Vector3.right);
		loader.shadow = loader.Shadow.gameObject.AddComponent<ShadowControl>();
		Hand();
	}

	// The tutorial hand under a GUI camera; HandPath.X (animated by the clips) slides it, Hand turns that into drags.
	static void Hand()
	{
		Camera gui = MakeCamera("GUICamera", null, new Vector3(100, 0, -10), true, 2.4f, 1);
		GameObject go = Quad("Hand", gui.transform, new Vector3(2, -1, 5), 0.8f, 0.8f);
		go.AddComponent<HandPath>().X = 2;
		Hand h = go.AddComponent<Hand>();
		h.camCotrl = orbit;
		h.speed = 60;
		h.finger1 = new Texture2D(4, 4);
		h.finger2 = new Texture2D(4, 4);
		h.touchPoint = Quad("TouchPoint", go.transform, new Vector3(-0.2f, 0.3f, -0.01f), 0.3f, 0.3f);
		Clip(go, "HandMotion0", 1f, "X", 2f, 1.5f, (1f, "HandMotion0End"));
		Clip(go, "HandMotion1", 1f, "X", 1.5f, 0f, (1f, "HandMotion1End"));
		Clip(go, "HandMotion2", 1f, "X", 0f, -1.5f, (1f, "HandMotion2End"));
		Clip(go, "HandMotion3", 0.5f, "X", -1.5f, -2f, (0.5f, "HandMotion3End"));
	}

	public class HandPath : MonoBehaviour
	{
		public float X;
		void Update() { Vector3 p = transform.localPosition; p.x = X; transform.localPosition = p; }
	}

	// For the host's "show": the loaded pot's height, ring scales, colour bands (first-last band: r,g,b) and the orbit yaw.
	public static string Describe()
	{
		CultureInfo ci = CultureInfo.InvariantCulture;
		StringBuilder s = new StringBuilder("gallery pot: height " + (loader.PunktyKontrolne[1].localPosition.y / 0.9f).ToString("0.00", ci) + " rings");
		foreach (Transform t in loader.PunktyKontrolne) s.Append(" " + t.localScale.x.ToString("0.00", ci));
		s.Append("\ngallery colours:");
		string last = null;
		for (int b = 0, a = 0; b <= 32; b++)
		{
			Color c = loader.TeksturaKolorow.GetPixel(0, System.Math.Min(b, 31) * 2);
			string rgb = string.Format(ci, "{0:0.##},{1:0.##},{2:0.##}", c.r, c.g, c.b);
			if (b == 32 || (last != null && rgb != last)) { s.Append(" " + a + "-" + (b - 1) + " (" + last + ")"); a = b; }
			last = rgb;
		}
		return s.Append("\ngallery camera: yaw " + orbit.transform.eulerAngles.y.ToString("0", ci) + "\n").ToString();
	}
}
