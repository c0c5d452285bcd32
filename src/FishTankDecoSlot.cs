/*
 * Keeps one tank slot's purchase state and draws it. The popup fills the slot through SetData, and
 * updateStateUI maps isOpen and isMy to one of three looks. The button handlers call back into the
 * owning FishTankDecoPopup with the slot's tank.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FishTankDecoSlot : MonoBehaviour
{
	public enum FISHERY_POSITION
	{
		LEFT,
		CENTER,
		RIGHT
	}

	public Text textName;
	public Text textPrice;
	public Text textFishTankGetSkill;
	public GameObject tankCurrent;
	public GameObject tankBuy;
	public Image imageBGIcon;
	public FISHERY_POSITION fisheryPosition;
	public GameObject go_Lock;
	[HideInInspector]
	public AquariumInfo fishTank;
	FishTankDecoPopup fishTankDecoPopup;

	[HideInInspector]
	public bool isMy = false;
	[HideInInspector]
	public int storeSeq;
	[HideInInspector]
	public int price;

	[HideInInspector]
	public string productID;

	[HideInInspector]
	public bool isOpen = false;

	public void setData(AquariumInfo fishTank, FishTankDecoPopup fishTankDecoPopup)
	{
		this.fishTank = fishTank;
		this.fishTankDecoPopup = fishTankDecoPopup;
		updateStateUI();
	}

	public void SetData(bool isMy, int storeSeq, int price, string productID, FishTankDecoPopup fishTankDecoPopup, bool isOpen = true)
	{
		print("isMy ; " + isMy + ", " + storeSeq + ", " + isOpen);
		this.isMy = isMy;
		this.storeSeq = storeSeq;
		this.productID = productID;
		this.price = price;
		this.fishTankDecoPopup = fishTankDecoPopup;
		this.isOpen = isOpen;
		updateStateUI();
	}

	/// <summary>
	/// Checks three states in order. A slot that is not open shows the lock, dark grey skill text
	/// and the price. An owned slot shows the current marker and yellow skill text, and its price
	/// text is not refreshed. Otherwise the buy button shows with grey text and the price. The "n0"
	/// format groups thousands, so 12000 shows as 12,000 under an en-US culture.
	/// </summary>
	public void updateStateUI()
	{
		if (isOpen == false)
		{
			tankBuy.gameObject.SetActive(false);
			tankCurrent.gameObject.SetActive(false);
			textFishTankGetSkill.color = new Color(92 / 255f, 92 / 255f, 92 / 255f);
			textPrice.text = String.Format(CommonLocalizationText.Instance.GetTextFromId("shop_inapp_price"), price.ToString("n0"));
			textName.color = Color.gray;
			if (go_Lock != null)
			{
				go_Lock.SetActive(true);
			}
		}
		else if (isMy == true)
		{
			tankBuy.gameObject.SetActive(false);
			tankCurrent.gameObject.SetActive(true);
			textFishTankGetSkill.color = new Color(255 / 255f, 255 / 255f, 0);
			textName.color = Color.white;
			if (go_Lock != null)
			{
				go_Lock.SetActive(false);
			}
		}
		else
		{
			tankBuy.gameObject.SetActive(true);
			tankCurrent.gameObject.SetActive(false);
			textFishTankGetSkill.color = Color.gray;
			textPrice.text = String.Format(CommonLocalizationText.Instance.GetTextFromId("shop_inapp_price"), price.ToString("n0"));
			textName.color = Color.gray;
			if (go_Lock != null)
			{
				go_Lock.SetActive(false);
			}
		}
	}


	public void OnClick_buy()
	{
		fishTankDecoPopup.OpenBuyPopup(fishTank, this);
	}

	public void OnClick_change()
	{
		fishTankDecoPopup.changeFishTank(fishTank);
	}

}
