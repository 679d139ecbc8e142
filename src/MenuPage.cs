/*
 * Inspector settings for one menu page, with no behaviour.
 */
using UnityEngine;

public class MenuPage : MonoBehaviour {

	public MenuState IdentyfikatorMenu;
	public bool DzbanekCentrum;
	public bool PrzeniesInstant;
	public bool NieZapisujDzbanka;

}
