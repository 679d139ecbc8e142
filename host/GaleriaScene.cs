// Host: the "Galeria" scene, built from code.
using UnityEngine;

public static class GaleriaScene
{
	public static void Register() {}
}
