using UnityEngine;
using System.Collections;

/// <summary>
/// The game's calls to the Facebook plugin. getUserInfo stores the player's name and id in
/// PlayerPrefs "FBNAME" and "FBUID".
/// </summary>
public static class FacebookLorlaRix
{
	public static System.Action onFacebookNameSet;
	public static System.Action onFacebookIDSet;

	public static void init()
	{
		FacebookBinding.init();
	}

	public static void Login()
	{
		FacebookBinding.login();
	}

	public static void Logout()
	{
		FacebookBinding.logout();
	}

	public static bool isSessionValid()
	{
		return FacebookBinding.isSessionValid();
	}

	public static bool isAllowed()
	{
		return true;
	}

	public static void getUserInfo()
	{
		FacebookBinding.graphRequest("me", (error, result) =>
		{
			if (error != null) return;

			Hashtable me = (Hashtable)result;
			PlayerPrefs.SetString("FBNAME", (string)me["name"]);
			if (onFacebookNameSet != null) onFacebookNameSet();
			PlayerPrefs.SetString("FBUID", (string)me["id"]);
			if (onFacebookIDSet != null) onFacebookIDSet();
		});
	}
}
