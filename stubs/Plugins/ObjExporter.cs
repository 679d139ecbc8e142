// Stand-in for the ObjExporter script: writes a MeshFilter's mesh as Wavefront OBJ text.
using System.Globalization;
using System.Text;
using UnityEngine;

public static class ObjExporter
{
	public static string MeshToString(MeshFilter mf, float scale)
	{
		Mesh m = mf.mesh;
		StringBuilder sb = new StringBuilder("g " + mf.name + "\n");
		foreach (Vector3 v in m.vertices) sb.Append(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}\n", v.x * scale, v.y * scale, v.z * scale));
		foreach (Vector2 v in m.uv) sb.Append(string.Format(CultureInfo.InvariantCulture, "vt {0} {1}\n", v.x, v.y));
		foreach (Vector3 v in m.normals) sb.Append(string.Format(CultureInfo.InvariantCulture, "vn {0} {1} {2}\n", v.x, v.y, v.z));
		int[] t = m.triangles;
		for (int i = 0; i + 2 < t.Length; i += 3)
			sb.Append(string.Format("f {0}/{0}/{0} {1}/{1}/{1} {2}/{2}/{2}\n", t[i] + 1, t[i + 1] + 1, t[i + 2] + 1));
		return sb.ToString();
	}
}
