// Stand-in for the Unity engine API: textures with real pixels, materials, meshes, renderers, Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
		public static RenderTexture active { get; set; }
	}

	// RGBA bytes, row 0 at the bottom as in Unity.
	public sealed class Texture2D : Texture
	{
		byte[] px;
		bool rgb;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { rgb = format == TextureFormat.RGB24; Size(width, height); }

		void Size(int width, int height) { w = width; h = height; px = new byte[w * h * 4]; if (rgb) for (int i = 3; i < px.Length; i += 4) px[i] = 255; }
		static byte B(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255); }

		public void SetPixel(int x, int y, Color c)
		{
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			int i = (y * w + x) * 4;
			px[i] = B(c.r); px[i + 1] = B(c.g); px[i + 2] = B(c.b); px[i + 3] = rgb ? (byte)255 : B(c.a);
		}

		public Color GetPixel(int x, int y)
		{
			int i = (((y % h + h) % h) * w + (x % w + w) % w) * 4;
			return new Color(px[i] / 255f, px[i + 1] / 255f, px[i + 2] / 255f, px[i + 3] / 255f);
		}

		public Color[] GetPixels()
		{
			Color[] c = new Color[w * h];
			for (int i = 0; i < c.Length; i++) c[i] = GetPixel(i % w, i / w);
			return c;
		}

		public Color32[] GetPixels32()
		{
			Color32[] c = new Color32[w * h];
			for (int i = 0; i < c.Length; i++) c[i] = new Color32(px[i * 4], px[i * 4 + 1], px[i * 4 + 2], px[i * 4 + 3]);
			return c;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		// Nothing is rendered here: the read-back is opaque black.
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, false); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		public byte[] EncodeToPNG()
		{
			byte[] flip = new byte[px.Length];
			for (int y = 0; y < h; y++) Array.Copy(px, y * w * 4, flip, (h - 1 - y) * w * 4, w * 4);
			MemoryStream m = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(flip, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, m);
			return m.ToArray();
		}

		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult r;
			try { r = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			rgb = false;
			Size(r.Width, r.Height);
			for (int y = 0; y < h; y++) Array.Copy(r.Data, (h - 1 - y) * w * 4, px, y * w * 4, w * 4);
			return true;
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		internal Material() { }
		public Material(Material source) { props = new Dictionary<string, object>(source.props); name = source.name; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { return props.TryGetValue(propertyName, out object v) && v is Color c ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
		public Texture GetTexture(string propertyName) { return props.TryGetValue(propertyName, out object v) ? v as Texture : null; }
		public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { }
		public void SetTextureScale(string propertyName, Vector2 scale) { }
	}

	// Array properties hand out and take copies, as Unity's do.
	public sealed class Mesh : Object
	{
		Vector3[] v, n;
		Vector2[] u;
		Color[] c;
		int[] t;
		BoneWeight[] bw;
		Matrix4x4[] bp;
		static T[] C<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return C(v); } set { v = C(value); } }
		public Vector3[] normals { get { return C(n); } set { n = C(value); } }
		public Vector2[] uv { get { return C(u); } set { u = C(value); } }
		public Color[] colors { get { return C(c); } set { c = C(value); } }
		public int[] triangles { get { return C(t); } set { t = C(value); } }
		public BoneWeight[] boneWeights { get { return C(bw); } set { bw = C(value); } }
		public Matrix4x4[] bindposes { get { return C(bp); } set { bp = C(value); } }
		public int vertexCount { get { return v == null ? 0 : v.Length; } }
		public void MarkDynamic() { }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	// Read before a mesh was set, `mesh` creates an empty one, assigns and returns it, as the engine does.
	public sealed class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh { get { if (m == null) m = new Mesh(); return m; } set { m = value; } }
	}

	public class Renderer : Component
	{
		Material[] mats;
		internal bool own;
		Material[] M { get { return mats = mats ?? new Material[] { new Material(), new Material() }; } }

		// First use of material/materials gives this renderer its own copies, as in Unity.
		void Own() { if (own) return; own = true; mats = Array.ConvertAll(M, m => new Material(m)); }
		public Material material { get { Own(); return mats[0]; } }
		public Material[] materials { get { Own(); return mats; } }
		public Material sharedMaterial { get { return M[0]; } }
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && go.activeInHierarchy; } }
	}

	public sealed class MeshRenderer : Renderer { }
	public sealed class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}
	public sealed class LineRenderer : Renderer { public void SetPosition(int index, Vector3 position) { } }

	public sealed class TextMesh : Component { public string text { get; set; } = ""; }
	public sealed class TextAsset : Object { public string text { get; internal set; } }

	public sealed class AnimationCurve
	{
		public float Evaluate(float time) { return Mathf.Clamp01(time); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// Registered asset, else Resources/<path>.txt or .png, else a blank 4x4 white texture.
		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object o) && o) return o;
			string f = Path.Combine(EngineHost.ResourcesPath, path);
			if (File.Exists(f + ".txt")) o = new TextAsset { text = File.ReadAllText(f + ".txt") };
			else
			{
				Texture2D t = new Texture2D(4, 4);
				if (!File.Exists(f + ".png") || !t.LoadImage(File.ReadAllBytes(f + ".png")))
					for (int i = 0; i < 16; i++) t.SetPixel(i % 4, i / 4, Color.white);
				o = t;
			}
			o.name = Path.GetFileName(path);
			return loaded[path] = o;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
