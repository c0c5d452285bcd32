using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Info popup of one recipe of the making screen: the item it makes, its description, the pieces
/// it needs against those owned, and its making time. Its make button hands the choice to the
/// ItemMakeController, which checks the inventory and receives the item.
/// </summary>
public class MakeItemPopup : MonoBehaviour
{
	public Text txt_name;
	public Image img_icon;
	public Text txt_description;
	public Text txt_makeTime;
	public PopupMakeItemSlot[] pieceSlots;
	public GameObject go_makeButton;
	public GameObject go_makeDisable;

	MakeSlot makeSlot;
	ItemMakeController itemMakeController;

	public void ShowItemMakeInfo(MakeSlot makeSlot, ItemMakeController itemMakeController)
	{
		this.makeSlot = makeSlot;
		this.itemMakeController = itemMakeController;

		ItemMakeInfo itemMakeInfo = makeSlot.itemMakeInfo;
		txt_name.text = itemMakeInfo.itemName;
		img_icon.sprite = itemMakeInfo.makeItemIcon;
		txt_description.text = itemMakeInfo.description;

		for (int i = 0; i < pieceSlots.Length; i++)
		{
			if (i < itemMakeInfo.itemPieceList.Count)
			{
				pieceSlots[i].SetItemPieceSlot(itemMakeInfo.itemPieceList[i]);
			}
			else
			{
				pieceSlots[i].gameObject.SetActive(false);
			}
		}

		setMakeButtons();
		initTime();

		gameObject.SetActive(true);
	}

	/// <summary>
	/// The make button is on while the recipe can be made or is finished; piece counts are
	/// redrawn, as they change after a make.
	/// </summary>
	public void setMakeButtons()
	{
		if (makeSlot == null)
		{
			return;
		}

		for (int i = 0; i < pieceSlots.Length; i++)
		{
			if (pieceSlots[i].gameObject.activeSelf)
			{
				pieceSlots[i].RefreshPiece();
			}
		}

		int makeState = makeSlot.itemMakeInfo.getMakeState();
		bool isMake = makeState == ItemMakeInfo.MAKE_STATE.POSSIBLE.GetHashCode() || makeState == ItemMakeInfo.MAKE_STATE.COMPLETE.GetHashCode();
		go_makeButton.SetActive(isMake);
		go_makeDisable.SetActive(!isMake);
	}

	/// <summary>
	/// A making in progress shows the time left to its end date; otherwise the recipe's making
	/// time.
	/// </summary>
	public void initTime()
	{
		if (makeSlot == null)
		{
			return;
		}

		ItemMakeInfo itemMakeInfo = makeSlot.itemMakeInfo;
		if (itemMakeInfo.getMakeState() == ItemMakeInfo.MAKE_STATE.ING.GetHashCode())
		{
			TimeSpan left = itemMakeInfo.endDate - DateTime.Now;
			if (left < TimeSpan.Zero)
			{
				left = TimeSpan.Zero;
			}
			txt_makeTime.text = (int)left.TotalHours + Localization.Instance.Get("common_hour") + " " + left.Minutes + Localization.Instance.Get("common_min");
		}
		else
		{
			txt_makeTime.text = itemMakeInfo.printMakeTime();
		}
	}

	public void OnClickMake()
	{
		itemMakeController.OnClickRecevieMakeItem();
	}

	public void OnClickClose()
	{
		Close();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
