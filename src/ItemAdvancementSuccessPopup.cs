/*
 * Shows a success popup after an item or fish has been advanced. Each Open overload fills the
 * shared title, name and image widgets for its case, chooses star or rank markers, activates the
 * object and restarts the back-light effect. Items show stars, while fish show a single rank
 * marker. Close freezes the effect on its first frame and hides the popup, so the next Open plays
 * it from the start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemAdvancementSuccessPopup : MonoBehaviour
{
	public Text textTitle;
	public ItemSlot itemSlot;
	public Text textItemName;
	public Image img_rod;
	public GameObject go_ImgItem;
	public Image img_item;
	public Image img_itemBg;
	public GameObject star;
	public GameObject[] stars;
	public GameObject rank;
	public GameObject[] ranks;
	public Animator animatorEffect;
	private MyRoomController myRoomController;
	private ItemInfo itemInfo;
	private FishTankManagementPopup fishTankManagementPopup;
	private FishInfo fishInfo;
	private ItemAdvancementSuccessPopup.FISH_SUCCESS_POPUP_TYPE successPopupType;
	private ItemAdvancementSuccessPopup.POWERUP_TYPE powerUpType;

	public void Open(MyRoomController myRoomController, ItemInfo itemInfo, ItemAdvancementSuccessPopup.POWERUP_TYPE type)
	{
		this.myRoomController = myRoomController;
		this.itemInfo = itemInfo;
		this.powerUpType = type;
		// The object is activated before runAnimationEffect runs at the end, since the Animator
		// has to be on an active object to play.
		base.gameObject.SetActive(true);
		if (this.powerUpType == ItemAdvancementSuccessPopup.POWERUP_TYPE.UPGRADE)
		{
			this.textTitle.text = Localization.Instance.Get("myroom_upgrade_success");
		}
		else if (this.powerUpType == ItemAdvancementSuccessPopup.POWERUP_TYPE.COMPOSE)
		{
			this.textTitle.text = Localization.Instance.Get("myroom_evolution_success");
		}
		// Rods show a sprite loaded by the item's mesh name. Every other type shows its icon over
		// a tier-based background. go_ImgItem and img_rod are toggled in opposite directions so
		// only one image is visible.
		if (itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode())
		{
			this.img_rod.gameObject.SetActive(true);
			this.go_ImgItem.SetActive(false);
			this.img_rod.sprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, itemInfo.item.meshName);
		}
		else
		{
			this.img_rod.gameObject.SetActive(false);
			this.go_ImgItem.SetActive(true);
			this.img_item.sprite = itemInfo.item.getIconSprite(1);
			this.img_itemBg.sprite = ItemBgManager.Instance.GetBg(itemInfo.item.itemTier);
		}
		this.star.SetActive(true);
		this.rank.SetActive(false);
		this.textItemName.text = itemInfo.getPrintName();
		// Shows the first rarity stars. For example, rarity 3 with five stars turns on indices 0
		// to 2 and hides 3 and 4.
		for (int i = 0; i < this.stars.Length; i++)
		{
			if (itemInfo.item.rarity > i)
			{
				this.stars[i].gameObject.SetActive(true);
			}
			else
			{
				this.stars[i].gameObject.SetActive(false);
			}
		}
		this.runAnimationEffect();
	}

	public void Open(ItemAdvancementSuccessPopup.FISH_SUCCESS_POPUP_TYPE successPopupType, FishTankManagementPopup fishTankManagementPopup, FishInfo fishInfo, bool isComposeSuccess = true)
	{
		this.fishTankManagementPopup = fishTankManagementPopup;
		this.fishInfo = fishInfo;
		this.successPopupType = successPopupType;
		this.img_rod.gameObject.SetActive(false);
		this.img_item.sprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_FISH, ItemDatabase.Instance.GetAllBattleFishDictionary()[fishInfo.fishSeq.ToString()].iconSpriteName);
		this.img_itemBg.sprite = ItemBgManager.Instance.GetBg(fishInfo.getBattleFishTier());
		this.go_ImgItem.SetActive(true);
		this.star.SetActive(false);
		this.rank.SetActive(true);
		base.gameObject.SetActive(true);
		// POWER_UP matches no case, so the title keeps whatever text it last held.
		switch (successPopupType)
		{
		case ItemAdvancementSuccessPopup.FISH_SUCCESS_POPUP_TYPE.UPGRADE:
			this.textTitle.text = CommonLocalizationText.Instance.GetEvolutionComplete();
			break;
		case ItemAdvancementSuccessPopup.FISH_SUCCESS_POPUP_TYPE.COMPOSE:
			this.textTitle.text = CommonLocalizationText.Instance.GetCompositionComplete(isComposeSuccess);
			break;
		case ItemAdvancementSuccessPopup.FISH_SUCCESS_POPUP_TYPE.TRANSCEND:
			this.textTitle.text = CommonLocalizationText.Instance.GetTranscendComplete();
			break;
		}
		this.textItemName.text = "Lv." + fishInfo.level + " " + fishInfo.GetFishName();
		// Only the marker at index rarity minus one is shown. Rarity 2 turns on ranks[1], and a
		// rarity of 0 or one beyond the array shows none.
		for (int i = 0; i < this.ranks.Length; i++)
		{
			if (fishInfo.rarity - 1 == i)
			{
				this.ranks[i].gameObject.SetActive(true);
			}
			else
			{
				this.ranks[i].gameObject.SetActive(false);
			}
		}
		this.runAnimationEffect();
	}

	/// <summary>
	/// Zero speed combined with a replay from normalized time 0 on any layer holds the effect on
	/// its first frame rather than stopping it mid-animation.
	/// </summary>
	public void stopAnimation()
	{
		MonoBehaviour.print("stopAnimation");
		this.animatorEffect.speed = 0f;
		this.animatorEffect.enabled = true;
		this.animatorEffect.Play("Back_light_effect", -1, 0f);
	}

	/// <summary>
	/// Restarts from time 0 so every open replays the full effect, then plays the success sound.
	/// </summary>
	public void runAnimationEffect()
	{
		MonoBehaviour.print("runAnimationEffect");
		this.animatorEffect.speed = 1f;
		this.animatorEffect.enabled = true;
		this.animatorEffect.Play("Back_light_effect", -1, 0f);
		SoundManager.ins.PlaySoundMyroom("FX_UI_Success_01");
	}

	public void OnClick_Close()
	{
		this.Close();
	}

	/// <summary>
	/// Stops the effect before hiding so the next Open begins from a reset state.
	/// </summary>
	public void Close()
	{
		this.stopAnimation();
		base.gameObject.SetActive(false);
	}

	public enum POWERUP_TYPE
	{
		UPGRADE,
		COMPOSE
	}

	public enum FISH_SUCCESS_POPUP_TYPE
	{
		POWER_UP,
		UPGRADE,
		COMPOSE,
		TRANSCEND
	}
}
