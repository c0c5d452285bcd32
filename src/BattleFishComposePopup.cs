/*
 * Combines two battle fish. ShowPopup stores the base fish and the owning management popup, then
 * switches that popup into item select mode and hides every inventory slot that cannot serve as
 * material. SelectFish and removeFish set or clear the material fish and swap the compose button
 * with the maxCompose object. Composing posts both fish sequence numbers; on status 0 the reply
 * updates coins, the user's fish collections, the aquarium and the inventory, then a timed effect
 * coroutine shows the result, closes this popup and opens the success popup. Close restores the
 * management popup's menus and leaves select mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class BattleFishComposePopup : MonoBehaviour
{
	/// <summary>
	/// Call this before any other member, because HideItemSlot, updatePowerUpPrice and Close read
	/// the fish and management popup assigned here, and HideItemSlot runs before the rest of the UI
	/// is set.
	/// </summary>
	public void ShowPopup(ItemSlot targetItemSlot, FishInfo fishInfo, FishTankManagementPopup fishTankManagementPopup)
	{
		this.targetItemSlot = targetItemSlot;
		this.fishInfo = fishInfo;
		this.fishTankManagementPopup = fishTankManagementPopup;
		base.gameObject.SetActive(true);
		this.isEventEnd = false;
		this.HideItemSlot();
		fishTankManagementPopup.SetItemSelectMode(true);
		fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(false);
		fishTankManagementPopup.bottomManagementMenu.SetActive(false);
		fishTankManagementPopup.bottomItemMenu.SetActive(false);
		this.itemSlot1.gameObject.SetActive(true);
		this.itemSlot2.gameObject.SetActive(false);
		this.itemSlot3.gameObject.SetActive(false);
		// The compose button stays disabled and hidden, with maxCompose shown in its place, until
		// SelectFish supplies a material fish.
		this.buttonCompose.enabled = false;
		this.buttonCompose.gameObject.SetActive(false);
		this.maxCompose.SetActive(true);
		this.setUI(fishInfo);
		this.stopAnimation();
		fishTankManagementPopup.isItemSelectMode = true;
	}

	public void setUI(FishInfo fishInfo)
	{
		this.itemSlot1.SetFishInfoUI(fishInfo, true, true, false, false, false, false);
		this.itemSlot1.NewMarkOff();
		this.textFishName.text = fishInfo.GetFishName();
		// Only the rank object whose index equals the rarity is shown. For example, rarity 2 shows
		// composeRanks[2] and hides the others, and a rarity outside the array shows none.
		for (int i = 0; i < this.composeRanks.Length; i++)
		{
			if (fishInfo.rarity == i)
			{
				this.composeRanks[i].SetActive(true);
			}
			else
			{
				this.composeRanks[i].SetActive(false);
			}
		}
		this.updatePowerUpPrice();
	}

	public void SelectFish(FishInfo fishInfo)
	{
		this.itemSlot2.SetFishInfoUI(fishInfo, true, true, false, false, false, false);
		this.itemSlot2.NewMarkOff();
		this.fishInfoSelect = fishInfo;
		this.buttonCompose.enabled = true;
		this.buttonCompose.gameObject.SetActive(true);
		this.maxCompose.SetActive(false);
		this.itemSlot2.gameObject.SetActive(true);
	}

	public void removeFish()
	{
		this.fishInfoSelect = null;
		this.buttonCompose.enabled = false;
		this.buttonCompose.gameObject.SetActive(false);
		this.maxCompose.SetActive(true);
		this.itemSlot2.gameObject.SetActive(false);
	}

	public void updatePowerUpPrice()
	{
		int num = 0;
		// GetHashCode on an enum returns its underlying integer, so each COMPOSE_PRICE member's
		// value is the price. A tier outside 1–4 leaves 0, which is shown as "0".
		switch (this.fishInfo.getBattleFishTier())
		{
		case 1:
			num = FishInfo.COMPOSE_PRICE.LEVEL_1.GetHashCode();
			break;
		case 2:
			num = FishInfo.COMPOSE_PRICE.LEVEL_2.GetHashCode();
			break;
		case 3:
			num = FishInfo.COMPOSE_PRICE.LEVEL_3.GetHashCode();
			break;
		case 4:
			num = FishInfo.COMPOSE_PRICE.LEVEL_4.GetHashCode();
			break;
		}
		// The "n0" format adds digit group separators and drops decimals, so 15000 appears as
		// "15,000" in cultures that use commas.
		this.textPowerUpPrice.text = num.ToString("n0");
	}

	public void HideItemSlot()
	{
		List<ItemSlot> itemSlots = this.fishTankManagementPopup.GetItemSlots();
		for (int i = 0; i < itemSlots.Count; i++)
		{
			ItemSlot itemSlot = itemSlots[i];
			// A visible slot is hidden if it holds the base fish itself, is locked or worn, is not
			// level 5, or differs from the base fish in rarity or tier. Only unlocked, unworn
			// level-5 fish with matching rarity and tier stay selectable, and inactive slots are
			// skipped without reading their fish.
			if (itemSlot.gameObject.activeSelf && (itemSlot.fishInfo.myFishSeq == this.fishInfo.myFishSeq || itemSlot.fishInfo.isLock || itemSlot.fishInfo.isWear || itemSlot.fishInfo.level != 5 || itemSlot.fishInfo.rarity != this.fishInfo.rarity || itemSlot.fishInfo.getBattleFishTier() != this.fishInfo.getBattleFishTier()))
			{
				itemSlot.gameObject.SetActive(false);
			}
		}
		// The tip is shown only when filtering leaves no visible slot.
		if (this.fishTankManagementPopup.GetVisibleItemSlotCount() > 0)
		{
			this.fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this.fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(true);
			this.fishTankManagementPopup.textTip.text = Localization.Instance.Get("fishtank_none_meterial_fish");
		}
	}

	public void OnClick_Compose()
	{
		this.requestBattleFishCompose();
	}

	/// <summary>
	/// Hides both effect objects and rewinds each animator to the first frame at speed 0, so a
	/// later compose starts its effects from the beginning.
	/// </summary>
	public void stopAnimation()
	{
		this.objectEffect1.SetActive(false);
		this.objectEffect2.SetActive(false);
		this.animatorEffect.speed = 0f;
		this.animatorEffect.enabled = true;
		this.animatorEffect.Play("Revolution_effect", -1, 0f);
		this.animatorEffect2.speed = 0f;
		this.animatorEffect2.enabled = true;
		this.animatorEffect2.Play("gear_upgrade_effect", -1, 0f);
	}

	public void runAnimationEffect()
	{
		// The coroutine is started by name, so stopping it by name also works.
		base.StartCoroutine("playAnimationEffect");
	}

	/// <summary>
	/// The sequence takes about 4.6 seconds. The evolution effect and sound start at once, the gear
	/// effect follows after 1.6 s, itemSlot1 shows resultFishInfo 1.5 s later, and 1.5 s after that
	/// the popup closes. resultFishInfo and isSuccess must already be set.
	/// </summary>
	private IEnumerator playAnimationEffect()
	{
		this.objectEffect1.SetActive(true);
		this.objectEffect2.SetActive(true);
		this.animatorEffect.speed = 1f;
		this.animatorEffect.enabled = true;
		this.animatorEffect.Play("Revolution_effect", -1, 0f);
		SoundManager.ins.PlaySoundMyroom("FX_UI_Evolution");
		yield return new WaitForSeconds(1.6f);
		this.animatorEffect2.speed = 1f;
		this.animatorEffect2.enabled = true;
		this.animatorEffect2.Play("gear_upgrade_effect", -1, 0f);
		yield return new WaitForSeconds(1.5f);
		this.itemSlot1.SetFishInfoUI(this.resultFishInfo, true, true, false, false, false, false);
		this.itemSlot1.NewMarkOff();
		yield return new WaitForSeconds(1.5f);
		this.Close();
		// Close runs first so the management popup's menus and inventory are restored before the
		// success popup opens over them.
		this.fishTankManagementPopup.OpenFishSuccessPopup(ItemAdvancementSuccessPopup.FISH_SUCCESS_POPUP_TYPE.COMPOSE, this.resultFishInfo, this.isSuccess);
		yield break;
	}

	public void OnAnimationEnd()
	{
		this.animatorEffect.enabled = false;
		this.Close();
	}

	public void OnClick_Close()
	{
		this.Close();
	}

	public void Close()
	{
		// Stops the effects before hiding, so a reopened popup does not show leftover effect
		// frames.
		this.stopAnimation();
		base.gameObject.SetActive(false);
		this.fishTankManagementPopup.selectItemDetailPopup.gameObject.SetActive(true);
		this.fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(true);
		this.fishTankManagementPopup.bottomManagementMenu.SetActive(true);
		this.fishTankManagementPopup.bottomItemMenu.SetActive(true);
		this.fishTankManagementPopup.selectItemDetailPopup.SetUI();
		this.fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(false);
		// Leaving select mode clears every checked slot and rebuilds the inventory, which brings
		// back the slots hidden by HideItemSlot.
		this.CancelSelectMode();
	}

	public void CancelSelectMode()
	{
		this.fishTankManagementPopup.SetItemSelectMode(false);
		this.cancelAllCheck();
		this.fishTankManagementPopup.SetInventory();
	}

	public void cancelAllCheck()
	{
		List<ItemSlot> checkItemSlots = this.fishTankManagementPopup.GetCheckItemSlots();
		for (int i = 0; i < checkItemSlots.Count; i++)
		{
			checkItemSlots[i].SetCheck(false);
		}
	}

	public void requestBattleFishCompose()
	{
		// fishInfoSelect must be set, and the compose button only appears after SelectFish. The
		// progress indicator shown here is stopped at the end of OnDone whatever the result code
		// or status.
		Statics.ShowProgress(base.transform.parent);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		dictionary.Add(Param.MY_FISH_SEQ1, string.Concat(new object[]
		{
			this.fishInfo.myFishSeq,
			string.Empty
		}));
		dictionary.Add(Param.MY_FISH_SEQ2, string.Concat(new object[]
		{
			this.fishInfoSelect.myFishSeq,
			string.Empty
		}));
		new ServerRequest(this, base.transform.parent)
		{
			OnDone = delegate(WWW www, int resultCode)
			{
				if (resultCode == NetworkData.RESULT_OK)
				{
					LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(www.text.Trim());
					int num = -1;
					int.TryParse(jsonData[Param.STATUS].ToString(), out num);
					Debug.Log("URL_MIX_BATTLEFISH status : " + num);
					// Only status 0 (success) and 301 (not enough coins) are handled. Any other
					// status changes nothing apart from stopping the progress indicator.
					switch (num)
					{
					case -1:
						break;
					case 0:
					{
						int num2 = int.Parse(jsonData[Param.COIN].ToString());
						UserInfo.Instance().coin = num2;
						TopHUDController.Instance.UpdateTopbarInfo();
						// BROKEN equal to "1" marks a failed compose. In that case the base fish
						// is kept and only the material is used up.
						this.isSuccess = true;
						if (jsonData.Keys.Contains(Param.BROKEN) && jsonData[Param.BROKEN].ToString().Equals("1"))
						{
							this.isSuccess = false;
						}
						// When the reply carries a fish, it becomes the result and is added to the
						// user's battle fish keyed by its sequence number. Otherwise the base fish
						// is shown as the result.
						if (jsonData.Keys.Contains(Param.FISH))
						{
							LitJson.JsonData json = jsonData[Param.FISH];
							this.resultFishInfo = new FishInfo(json);
							UserInfo.Instance().getBattleFishs().Add(this.resultFishInfo.myFishSeq, this.resultFishInfo);
						}
						else
						{
							this.resultFishInfo = this.fishInfo;
						}
						// The coroutine runs up to its first wait right away, and the bookkeeping
						// below finishes in the same frame, before the result appears in
						// itemSlot1.
						this.runAnimationEffect();
						// On success both fish are consumed and replaced by the result. The
						// material is removed in every case.
						if (this.isSuccess)
						{
							UserInfo.Instance().getBattleFishs().Remove(this.fishInfo.myFishSeq);
						}
						UserInfo.Instance().getBattleFishs().Remove(this.fishInfoSelect.myFishSeq);
						List<FishInfo> list = new List<FishInfo>();
						if (this.isSuccess)
						{
							list.Add(this.fishInfo);
						}
						list.Add(this.fishInfoSelect);
						this.fishTankManagementPopup.RemoveItems(list);
						this.fishTankManagementPopup.fishTankManager.removeFishs(list);
						this.fishTankManagementPopup.selectItemDetailPopup.SetData(this.resultFishInfo);
						this.fishTankManagementPopup.SetInventory();
						// Filters the rebuilt inventory again against the old base fish, and the
						// compose button is reset so another compose cannot start during the
						// effect.
						this.HideItemSlot();
						this.buttonCompose.enabled = false;
						this.buttonCompose.gameObject.SetActive(false);
						this.maxCompose.SetActive(true);
						this.isEventEnd = true;
						// The aquarium's fish list follows the same rule: on success the base fish
						// is replaced by the result, and the material is always dropped.
						if (this.isSuccess)
						{
							UserInfo.Instance().getAquariumInfo().fishes.Remove(this.fishInfo);
						}
						UserInfo.Instance().getAquariumInfo().fishes.Remove(this.fishInfoSelect);
						if (this.isSuccess)
						{
							UserInfo.Instance().getAquariumInfo().fishes.Add(this.resultFishInfo);
						}
						this.fishTankManagementPopup.fishTankManager.InstantiateFishesInTank();
						this.fishTankManagementPopup.bottomItemMenu.SetActive(false);
						this.fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(false);
						break;
					}
					case 301:
					{
						// The coin-shortage dialog closes itself when it is touched.
						PopupTypeC popup = PopupTypeC.Create(base.transform.parent.parent);
						PopupTypeC.OnDialogSelect onDialogSelect = delegate(PopupTypeC.RESULT_TYPE resultType)
						{
							if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
							{
								popup.close();
							}
						};
						string content = Localization.Instance.Get("common_coin_fail");
						popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, content, onDialogSelect, string.Empty, false, string.Empty);
						break;
					}
					}
				}
				Statics.StopProgress();
			}
		}.POST(NetworkData.URL_MIX_BATTLEFISH, dictionary);
	}

	public ItemSlot itemSlot1;

	public ItemSlot itemSlot2;

	public ItemSlot itemSlot3;

	public GameObject[] composeRanks;

	public Text textFishName;

	public GameObject maxCompose;

	public Button buttonCompose;

	public Text textPowerUpPrice;

	public Animator animatorEffect;

	public Animator animatorEffect2;

	public GameObject objectEffect1;

	public GameObject objectEffect2;

	private ItemSlot targetItemSlot;

	[HideInInspector]
	public FishInfo fishInfo;

	[HideInInspector]
	public FishInfo fishInfoSelect;

	[HideInInspector]
	public FishInfo resultFishInfo;

	private FishTankManagementPopup fishTankManagementPopup;

	[HideInInspector]
	public bool isEventEnd;

	private bool isSuccess;
}
