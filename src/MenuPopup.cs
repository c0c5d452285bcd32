using UnityEngine;
using renrira;

/// <summary>
/// The in-game menu (shop, my room, mail, missions, fishery, fish book). Its buttons are wired to
/// GameManager.OnClickMenuButton; this component only opens and closes the panel. go_myRoomIcon is
/// the my-room button, which the equip tutorial points at.
/// </summary>
public class MenuPopup : MonoBehaviour
{
	public GameObject go_myRoomIcon;

	public void ShowMenu(GameManager gm)
	{
		gameObject.SetActive(true);
		// The "new" badge of the menu button is refreshed each time the menu is looked at.
		gm.CheckMenuNew();
	}

	public void OnClickClose()
	{
		gameObject.SetActive(false);
	}
}
