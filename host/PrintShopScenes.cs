// Host: the print-shop scenes ("PotteryShopMobile" and the web print shop), built from code.
using UnityEngine;

public static class PrintShopScenes
{
	public static void Register() {}
}
