using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a costume on the player's 3D character, from the shop or from my room; the caller has
/// switched the costume camera on. Close puts the equipped costume back and the camera off.
/// </summary>
public class CostumeViewPopup : MonoBehaviour
{
	public Text txt_itemName;

	private ShopController shopController;
	private MyRoomController myRoomController;

	public void SetCostumeViewPopup(ShopController shopController, ShopInfo shopInfo)
	{
		this.shopController = shopController;
		this.myRoomController = null;

		txt_itemName.text = shopInfo.itemName;

		// The shop entry's item has no mesh names; the item table's entry has them.
		Item costume = shopInfo.item;
		if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(costume.itemSeq))
		{
			costume = ItemDatabase.Instance.GetAllItemDictionary()[costume.itemSeq];
		}
		shopController.setCharacterCostume(costume);
	}

	public void SetCostumeViewPopup(MyRoomController myRoomController, ItemInfo itemInfo)
	{
		this.myRoomController = myRoomController;
		this.shopController = null;

		txt_itemName.text = itemInfo.item.getPrintName();
		myRoomController.setCharacterCostume(itemInfo.item);
	}

	public void Close()
	{
		gameObject.SetActive(false);

		Item equipCostume = UserInfo.Instance().getEquipCostume().item;
		if (shopController != null)
		{
			shopController.setCharacterCostume(equipCostume);
			shopController.changeCameraCostumeView(false);
		}
		else if (myRoomController != null)
		{
			myRoomController.setCharacterCostume(equipCostume);
			myRoomController.changeCameraCostumeView(false);
		}
	}
}
