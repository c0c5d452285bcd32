using UnityEngine;

/// <summary>
/// Preview for the character-change ticket: the player's character on the left and the other
/// character, in the same equipped costume, on the right.
/// </summary>
public class ChangeCharacterViewPopup : MonoBehaviour
{
	private ShopController shopController;

	public void OpenChangeCharacterViewPopup(ShopController shopController)
	{
		this.shopController = shopController;

		Item equipCostume = UserInfo.Instance().getEquipCostume().item;
		shopController.setCharacterCostume(equipCostume);
		shopController.setChangeCharacterCostume(equipCostume);
		shopController.changeCameraCharacterChange(true);

		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
		shopController.changeCameraCharacterChange(false);
	}
}
