using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown once the server has accepted a new fishery theme: it presents the new theme, and its
/// confirm button applies the change through the decoration popup that opened it.
/// </summary>
public class FishTankDecoChangePopup : MonoBehaviour
{
	public Text textName;
	public Image imageBG;

	FishTankDecoPopup fishTankDecoPopup;
	AquariumInfo aquariumInfo;

	public void Open(FishTankDecoPopup fishTankDecoPopup, AquariumInfo aquariumInfo)
	{
		this.fishTankDecoPopup = fishTankDecoPopup;
		this.aquariumInfo = aquariumInfo;

		textName.text = aquariumInfo.aquariumName;
		imageBG.sprite = aquariumInfo.spriteBG;

		gameObject.SetActive(true);
	}

	public void OnClickConfirm()
	{
		gameObject.SetActive(false);
		fishTankDecoPopup.changeAquariumDeco(aquariumInfo);
	}
}
