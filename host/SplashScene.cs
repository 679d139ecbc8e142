// Host: the splash scene "Loader" (logo, Loader, GameCenterObject, KoreanDetection); Loader loads "Pottery" after 1 s.
using UnityEngine;
using static SceneKit;

public static class SplashScene
{
	public static void Register() { EngineHost.RegisterScene("Loader", Build); }

	static void Build()
	{
		MakeCamera("Camera", null, new Vector3(0, 0, -10), true, 1, 0);
		GameObject logo = NewObject("Logo", null, new Vector3(0.5f, 0.5f, 0));
		logo.AddComponent<GUITexture>();
		logo.AddComponent<LogoTempScale>();
		NewObject("Loader").AddComponent<Loader>().logoIdRenderer = logo.GetComponent<GUITexture>();
		NewObject("GameCenterObject").AddComponent<GameCenterObject>();   // DontDestroyOnLoad: one for the whole run
		KoreanDetection k = NewObject("KoreanDetection").AddComponent<KoreanDetection>();
		k.c = MakeCamera("KoreanCamera", k.transform, new Vector3(0, 0, -10), true, 1, -1);
		k.rt = new RenderTexture(32, 32, 0);
	}
}
