using UnityEngine;

/// <summary>
/// The pot mesh of an ornament item, skinned to the same seven control points.
/// </summary>
public class Materialy_Ornament : MonoBehaviour
{
	public Mesh Mesh;
	/// <summary>
	/// Seam vertex groups, each ended by -1 (see SkinnedMesh.Szew).
	/// </summary>
	public int[] Szew;
	
	public int[] GetSzew()
	{
		return Szew;
	}
}
