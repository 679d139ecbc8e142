// Host: the start program. Registers the scenes, loads the splash and runs frames while it reads
// commands from standard input (see HostInput).
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		PotteryScene.Demo = Array.IndexOf(args, "--demo") >= 0;
		SplashScene.Register();
		PotteryScene.Register();
		GaleriaScene.Register();
		PrintShopScenes.Register();
		EngineHost.SetScreen(480, 320);
		int web = Array.IndexOf(args, "--web-shop");
		if (web >= 0 && web + 1 < args.Length) PrintShopScenes.WebPotPath = args[web + 1];
		EngineHost.LoadScene(web >= 0 ? "PotteryShopWeb" : "Loader");
		HostInput.Step();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] a = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) continue;
			if (a[0] == "quit") break;
			try { HostInput.Command(a); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
	}
}
