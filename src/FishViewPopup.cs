/*
 * Shows one fish's details in a popup. Open hands the fish to the tank manager, fills in name,
 * rarity icon, tier and size, then shows the popup. Close uses the manager kept from Open to
 * restore the camera before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishViewPopup : MonoBehaviour
{
	#region Constants

	#endregion

	#region Properties
	public Text textFishName;
	public Image[] ranks;
	public Text textFishTier;
	public Text textFishSize;
	#endregion

	#region Private Members
	FishTankManager fishTankManager;

	#endregion

	public void Open(FishTankManager fishTankManager, FishInfo fishInfo)
    {
		this.fishTankManager = fishTankManager;
		fishTankManager.ViewDetailFish(fishInfo);

		textFishName.text = fishInfo.GetFishName();

		// Rarity is 1-based, so rarity 3 shows only ranks[2]; a rarity outside 1..ranks.Length
		// hides every icon.
		for (int i = 0; i < ranks.Length; i++)
		{
			if (fishInfo.rarity - 1 == i)
			{
				ranks[i].gameObject.SetActive(true);
			}
			else
			{
				ranks[i].gameObject.SetActive(false);
			}
		}

		TextColorManager.Instance.SetBattleFishGrade(textFishTier, fishInfo.getBattleFishTier());
		textFishSize.text = Localization.Instance.Get("common_size") + ": " + fishInfo.GetPrintSize() + "cm";

		gameObject.SetActive(true);
    }

    public void Close()
	{
		// 카메라 복구
		if (fishTankManager != null)
		{
			// Skipped when Open has not run yet, so the popup just hides.
			fishTankManager.changeFishCamera(false);
			fishTankManager.SetFishViewDetail(false, null);
		}
		gameObject.SetActive(false);
    }
}
