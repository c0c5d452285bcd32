/*
 * Fills one row of the aquarium list from an AquariumInfo and routes its buttons back to the
 * owning FishTankListPopup. Owned tanks show their fish count, level and an enter button. Unowned
 * tanks show "0/max" and a buy button unless they are system tanks. Visit mode is applied last and
 * overrides both cases, so only owned tanks can be entered and nothing can be bought.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FishTankSlot : MonoBehaviour
{
	public Text textName;

	public Text textLevel;

	public Text textFishCount;

	public Image imageiconFull;

	public Image imageiconMax;

	public Button buttonEnter;

	public Button buttonBuy;

	public Image imageBGIcon;

	[HideInInspector]
	public AquariumInfo fishTank;

	private FishTankListPopup fishTankListPopup;

	public void setData(AquariumInfo fishTank, FishTankListPopup fishTankListPopup)
	{
		this.fishTank = fishTank;
		this.fishTankListPopup = fishTankListPopup;
		this.textName.text = fishTank.aquariumName;
		this.imageBGIcon.sprite = fishTank.spriteIcon;
		if (fishTank.isMyAquarium)
		{
			this.textFishCount.text = string.Concat(new object[]
			{
				"(",
				fishTank.fishes.Count,
				"/",
				fishTank.getMaxSlot(),
				")"
			});
			// Example: 5 fish in 5 slots shows the full icon and hides the max icon; the max icon
			// is checked only when the tank is not full.
			this.imageiconFull.enabled = (fishTank.fishes.Count >= fishTank.getMaxSlot());
			if (!this.imageiconFull.enabled)
			{
				this.imageiconMax.enabled = fishTank.isAtLeastFishMax();
			}
			else
			{
				this.imageiconMax.enabled = false;
			}
			this.buttonEnter.gameObject.SetActive(true);
			this.buttonBuy.gameObject.SetActive(false);
			this.textLevel.text = "Lv." + fishTank.aquariumLevel.ToString();
		}
		else
		{
			this.textFishCount.text = "(0/" + fishTank.getMaxSlot() + ")";
			this.imageiconFull.enabled = false;
			this.imageiconMax.enabled = false;
			if (fishTank.aquariumType != AquariumInfo.AQUARIUM_TYPE.AQUARIUM_TYPE_SYSTEM)
			{
				this.buttonEnter.gameObject.SetActive(false);
				this.buttonBuy.gameObject.SetActive(true);
			}
			else
			{
				this.buttonEnter.gameObject.SetActive(false);
				this.buttonBuy.gameObject.SetActive(false);
			}
		}
		if (fishTankListPopup.isVisit)
		{
			if (fishTank.isMyAquarium)
			{
				this.buttonEnter.gameObject.SetActive(true);
			}
			else
			{
				this.buttonEnter.gameObject.SetActive(false);
			}
			this.buttonBuy.gameObject.SetActive(false);
		}
	}

	public void OnClick_buy()
	{
		this.fishTankListPopup.setSelectFishTankSlot(this);
		// GetHashCode on an enum returns its underlying integer, which is what ToggleBuyPopup
		// takes.
		this.fishTankListPopup.ToggleBuyPopup(FishTankListPopup.FISHTANK_POPUP_TYPE.BUY_OPEN.GetHashCode(), this.fishTank);
	}

	public void OnClick_enter()
	{
		if (this.fishTankListPopup.lobbyController != null)
		{
			MonoBehaviour.print("@@@@@@@!@!@!@!@!!@");
			Statics.loadSceneType = FishTankManager.FISH_TANK_SCENE_TYPE_TO_LOBBY;
		}
		// Runs after the lobby check, so in visit mode the visit scene type wins.
		if (this.fishTankListPopup.isVisit)
		{
			Statics.loadSceneType = FishTankManager.FISH_TANK_SCENE_TYPE_TO_VISIT;
		}
		// With a manager present, the tank is switched within the current scene; otherwise the
		// fish tank scene is loaded.
		if (this.fishTankListPopup.fishTankManager != null)
		{
			this.fishTankListPopup.fishTankManager.OnClick_CloseList();
			this.fishTankListPopup.fishTankManager.changeFishTank(this.fishTank);
			this.fishTankListPopup.Close();
		}
		else
		{
			Statics.LoadScene(SeceneInfo.SECENE_FISH_TANK, this.fishTankListPopup.transform);
		}
	}

	public void OnClick_addSlot()
	{
		this.fishTankListPopup.setSelectFishTankSlot(this);
		this.fishTankListPopup.ToggleBuyPopup(FishTankListPopup.FISHTANK_POPUP_TYPE.UPGRADE_OPEN.GetHashCode(), this.fishTank);
	}

	/// <summary>
	/// Only owned tanks take the new level; the call does nothing for other tanks.
	/// </summary>
	public void UpdateLevel(int aquariumLevel)
	{
		if (this.fishTank.isMyAquarium)
		{
			this.fishTank.aquariumLevel = aquariumLevel;
			this.textLevel.text = "Lv." + this.fishTank.aquariumLevel.ToString();
		}
	}
}
