/*
 * Raises a battle fish's rarity by one step in exchange for coins. ShowPopup resets the panel with
 * Init. SetItemData then selects the fish, writes the price and increments rarity on the shared
 * FishInfo, so itemSlot1 and the rank icons preview the next rarity. Close undoes that increment
 * unless a successful response has already cleared isRarityUp. The button checks coins and posts a
 * request; on success the returned fish replaces the old one in the slot, the user's fish table
 * and the inventory, and a timed coroutine plays two effects before closing and opening the
 * success popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class FishUpgradePopup : MonoBehaviour
{
	public ItemSlot itemSlot1;                             		// 아이템 슬롯
	public ItemSlot itemSlot2;                               	// 아이템 슬롯
	public ItemSlot itemSlot3;                               	// 아이템 슬롯

	public Text textFishName;									// 물고기 이름
	public Image[] ranks;                                     // 물고기 등급 별 모양
	public GameObject maxBtn;                                    // 최대치                                   
	public GameObject btn;                                       // 합성 버튼
	public Text textPrice;										// 파워업 할 때 필요한 코인 수
	public Image imagePriceIconCoin;							// 파워업 할 때 필요한 단위
	public Image imagePriceIconEmerald;							// 파워업 할 때 필요한 단위

	public Animator animatorEffect;							    // 슬롯 사라지는 효과
	public Animator animatorEffect2;                            // 슬롯 나오는 효과
	public GameObject objectEffect1;                            // 슬롯 애니메이터 만들기 위한 이펙트1
	public GameObject objectEffect2;                            // 슬롯 애니메이터 만들기 위한 이펙트2

	/// <summary>
	/// Inventory slot the popup was opened from; a successful request replaces its fishInfo.
	/// </summary>
	private ItemSlot targetItemSlot;

	[HideInInspector]
	public FishInfo fishInfo;
	[HideInInspector]
	public FishInfo fishInfoSelect;
	private FishTankManagementPopup fishTankManagementPopup;     // 어항관리 팝업
	[HideInInspector]
	public bool isEventEnd;										// 애니메이션 끝날 시 이벤트 처리반영	

	/// <summary>
	/// Fish returned by a successful response; the coroutine and the success popup read it.
	/// </summary>
	private FishInfo resultFishInfo;

	private bool isEvolution;
	private readonly int ROD_RANDOMOPTION_MAX_COUNT = 3;

	private bool isBattleFish = false;

	private bool isLine;

	/// <summary>
	/// True while fishInfo.rarity holds the preview increment. Close decrements rarity only while
	/// this is set, so the undo happens at most once.
	/// </summary>
	private bool isRarityUp = false;

	public GameObject go_invenInvisible;
	public void ShowPopup(ItemSlot targetItemSlot, FishInfo fishInfo, FishTankManagementPopup fishTankManagementPopup)
	{
		this.targetItemSlot = targetItemSlot;
		this.fishInfo = fishInfo;
		this.fishTankManagementPopup = fishTankManagementPopup;

		gameObject.SetActive(true);
		go_invenInvisible.SetActive(true);

        // Cleared on open; a successful request sets it to true.
        isEventEnd = false;
		HideItemSlot();
		fishTankManagementPopup.selectItemDetailPopup.Close(true);
		fishTankManagementPopup.AllClosePopup();
		fishTankManagementPopup.bottomItemMenu.SetActive(false);
		fishTankManagementPopup.bottomManagementMenu.SetActive(false);
		fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(false);

		itemSlot1.gameObject.SetActive(true);
		itemSlot2.gameObject.SetActive (false);
		itemSlot3.gameObject.SetActive (false);
		btn.SetActive(false);
		maxBtn.SetActive(true);
		// Init clears both flags and shows btn with maxBtn hidden, overriding the two lines above,
		// so the flags are set again after it.
		Init ();
		isBattleFish = true;
		isEvolution = true;

		// SetUI ends in SelectFish(fishInfo), so fishInfoSelect refers to this same fish until
		// SelectFish is called with another one.
		SetUI (fishInfo);
		stopAnimation();
		// Select mode is set directly on the field here, while Close turns it off through
		// SetItemSelectMode.
		fishTankManagementPopup.isItemSelectMode = true;
	}

	private void Init()
	{
		isEvolution = false;
		isBattleFish = false;
		isLine = false;
		btn.SetActive (true);
		maxBtn.SetActive(false);

		// Hides every rank icon; SetItemData later shows the matching one.
		for (int i = 0; i < ranks.Length; i++)
		{
			ranks[i].gameObject.SetActive(false);
		}
	}

	public void HideItemSlot()
	{
	}

	public void SelectFish(FishInfo fishInfo)
	{
		itemSlot2.SetFishInfoUI(fishInfo, true, true, false, false, false, false);
		itemSlot2.NewMarkOff();
		fishInfoSelect = fishInfo;
		btn.SetActive(true);
		maxBtn.SetActive(false);

		itemSlot2.gameObject.SetActive(true);
	}

	public void removeFish()
	{
		fishInfoSelect = null;
		btn.SetActive(false);
		maxBtn.SetActive(true);
		itemSlot2.gameObject.SetActive(false);
	}

	private void SetUI(FishInfo fishInfo)
	{
		SetData ();
	}

	/// <summary>
	/// 아이템 데이터 세팅
	/// </summary>
	private void SetData()
	{
		//아이템 데이터 세팅
		SetItemData();

	}

	private void SetItemData()
	{
		// Set before rarity changes so that Close knows it has an increment to undo.
		isRarityUp = true;
		SelectFish(fishInfo);
		// The price text has no grouping, so 30000 shows as 30000.
		textPrice.text = GetPrice().ToString();
			// Mutates the instance the caller passed, which targetItemSlot may also hold, so the
			// raised rarity shows wherever that object is displayed until Close decrements it.
			fishInfo.rarity++;
			itemSlot1.SetFishInfoUI(fishInfo, true, true, false, false, false, false);
			itemSlot2.NewMarkOff();
		textFishName.text = fishInfo.GetFishName();
		print("seq : " + fishInfo.fishSeq + " / rarity : " + fishInfo.rarity + " / allSize :" + ItemDatabase.Instance.GetAllItemDictionary().Count);
		// Lights only the icon at index rarity - 1; for example, rarity 2 raised to 3 lights
		// ranks[2]. A rarity past the array length lights none.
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

		// Shows the coin icon and hides the emerald icon, matching the coin price from GetPrice.
		imagePriceIconCoin.gameObject.SetActive(true);
		imagePriceIconEmerald.gameObject.SetActive(false);

	}

	//결과물 찾는 과정.
	private void SetResultItemData(FishInfo _fishInfo)
	{

		// Shows the given fish in itemSlot3 and hides the other two slots.
		itemSlot3.SetFishInfoUI(_fishInfo, true, true, false, false, false, false);
		itemSlot3.NewMarkOff();

		itemSlot3.gameObject.SetActive(true);
		itemSlot1.gameObject.SetActive(false);
		itemSlot2.gameObject.SetActive(false);

	}

	private void SetOptionInfo(Text name, Text value, Image afterImage, Text afterText, string data, bool isVisible = true)
	{
		if (isVisible)
		{
			// data must have the form name:value with at least one colon, or splits[1] is out of
			// range. The value loses its '+' signs, so "Attack:+5" gives "Attack" and "5".
			string[] splits = data.Split(':');
			name.text = splits[0];
			// The arrow image is rotated 270 degrees and tinted the same green as the value text.
			afterImage.transform.localEulerAngles = new Vector3(0, 0, 270);
			afterImage.color = new Color(102f / 255f, 249f / 255f, 128f / 255f);
			afterText.color = new Color(102f / 255f, 249f / 255f, 128f / 255f);
			afterText.text = splits[1].Replace("+", string.Empty);
		}

		// The plain value text is always hidden; the name and the arrow group follow isVisible.
		name.gameObject.SetActive(isVisible);
		value.gameObject.SetActive(false);
		afterImage.transform.parent.gameObject.SetActive(isVisible);
		print("isVisible : " + isVisible);
	}

	public void stopAnimation()
	{
		objectEffect1.SetActive(false);
		objectEffect2.SetActive(false);
		// Speed 0 with normalized time 0 holds each clip on its first frame.
		animatorEffect.speed = 0;
		animatorEffect.enabled = true;
		animatorEffect.Play("Revolution_effect", -1, 0);

		animatorEffect2.speed = 0;
		animatorEffect2.enabled = true;
		animatorEffect2.Play("gear_upgrade_effect", -1, 0);

	}

	public void runAnimationEffect()
	{
		// Started by its name as a string, so renaming playAnimationEffect breaks this call
		// without any compile error.
		StartCoroutine("playAnimationEffect");
	}
	private IEnumerator playAnimationEffect()
	{
		objectEffect1.SetActive(true);
		objectEffect2.SetActive(true);

		animatorEffect.speed = 1;
		animatorEffect.enabled = true;
		animatorEffect.Play("Revolution_effect", -1, 0);

		SoundManager.ins.PlaySoundMyroom("FX_UI_Evolution");
		// Timeline: first effect at 0 s, second effect at 1.6 s, slot swap at 3.1 s, then close
		// and success popup at 4.6 s.
		yield return new WaitForSeconds(1.6f);

		animatorEffect2.speed = 1;
		animatorEffect2.enabled = true;
		animatorEffect2.Play("gear_upgrade_effect", -1, 0);
		
		yield return new WaitForSeconds(1.5f);
		itemSlot1.SetFishInfoUI(resultFishInfo, true, true, false, false, false, false);
		itemSlot1.NewMarkOff();

		
		yield return new WaitForSeconds(1.5f);

		// Close runs before the success popup opens; no yield follows, so deactivating this object
		// does not stop the next call.
		Close();
		fishTankManagementPopup.OpenFishSuccessPopup(ItemAdvancementSuccessPopup.FISH_SUCCESS_POPUP_TYPE.UPGRADE, resultFishInfo, true);
	}

	public void OnAnimationEnd()
	{
		animatorEffect.enabled = false;
		Close();
	}

	public void OnClick_Evolution()
	{
		// Equal coins are enough; for example, a tier 3 fish needs at least 30000 coins.
		if (UserInfo.Instance().coin >= GetPrice())
		{
			requestBattleFishEvolution();
		}
		else
		{
			PopupTypeC popup = PopupTypeC.Create(transform.parent.parent.parent);
			PopupTypeC.OnDialogSelect function = (PopupTypeC.RESULT_TYPE resultType) =>
			{
				if (resultType == PopupTypeC.RESULT_TYPE.OK)
				{
					popup.gameObject.SetActive(false);
					fishTankManagementPopup.CloseAllPopup();
					// The shop load type is set before ShowShop so the shop opens on its coin
					// section.
					Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_COIN;
					fishTankManagementPopup.ShowShop();
				}
				else
				{
					popup.gameObject.SetActive(false);
				}
				// close runs for both choices, after the popup object has been hidden.
				popup.close();
			};
			popup.ShowDialog(
				PopupTypeC.POPUP_TYPE.TEXT_ONLY,
				PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL,
				ShopText.Instance.GetEnoughEmerald(),
				function,
				string.Empty,
				false,
				string.Empty
				);
		}
	}

	public void OnAcnimationItemChange()
	{
	}

	public void OnClick_Close()
	{
		Close();
	}

	public void Close()
	{
		go_invenInvisible.SetActive(false);
		// Undoes the preview increment once; after a successful request isRarityUp is false, so
		// the server's fish keeps its rarity.
		if (isRarityUp)
		{
			isRarityUp = false;
			fishInfo.rarity--;
		}

		gameObject.SetActive(false);
		stopAnimation();
		// Guards against Close running before ShowPopup has assigned the management popup.
		if (fishTankManagementPopup != null)
		{
			fishTankManagementPopup.selectItemDetailPopup.gameObject.SetActive(true);
			fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(true);
			fishTankManagementPopup.selectItemDetailPopup.SetUI();
			fishTankManagementPopup.bottomItemMenu.SetActive(true);
			fishTankManagementPopup.bottomManagementMenu.SetActive(true);
			CancelSelectMode();
		}
	}

	/// <summary>
	/// 아이템 합성 시도 취소
	/// </summary>
	public void CancelSelectMode()
	{
		fishTankManagementPopup.SetItemSelectMode(false);

		cancelAllCheck ();

		fishTankManagementPopup.SetInventory();
	}

	/// <summary>
	/// 장비 모드시 상단 아이템 슬롯 리셋
	/// </summary>
	public void cancelAllCheck()
	{
		// Unchecks every slot that the management popup reports as checked.
		List<ItemSlot> liItemSlot = fishTankManagementPopup.GetCheckItemSlots ();

		for (int i = 0; i < liItemSlot.Count; i++) 
		{
			liItemSlot [i].SetCheck(false);
		}
	}

	/// <summary>
	/// Maps 1 to 5 to Roman numerals; any other value gives an empty string.
	/// </summary>
	private string ConvertToRomanNumerals(int rarity)
	{
		string rarityString = string.Empty;

		switch (rarity)
		{
			case 1:
				rarityString = "I";
				break;

			case 2:
				rarityString = "II";
				break;

			case 3:
				rarityString = "III";
				break;

			case 4:
				rarityString = "IV";
				break;

			case 5:
				rarityString = "V";
				break;
		}

		return rarityString;
	}

	/// <summary>
	/// 진화 버튼 눌렀을 시 코인, 배틀피쉬에 관한 진화 가격 접근
	/// </summary>
	/// <returns></returns>
	private int GetPrice()
	{
		int price = 0;

		// The cost is tier times 10000; for example, tier 3 costs 30000 coins.
		price = fishInfo.getBattleFishTier() * 10000;

		return price;
	}

	/// <summary>
	/// 배틀피쉬 진화
	/// </summary>
	public void requestBattleFishEvolution()
	{
		Statics.ShowProgress(transform.parent);

		Dictionary<string, string> paramDic = new Dictionary<string, string>();
		paramDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);         // 액세스 토큰
		// The fish's sequence goes as both MY_FISH_SEQ and MY_FISH_SEQ1, and fishInfoSelect goes
		// as MY_FISH_SEQ2; after ShowPopup alone, all three carry the same value.
		paramDic.Add(Param.MY_FISH_SEQ, fishInfo.myFishSeq + "");       // 아이템 슬롯1 번호
		paramDic.Add(Param.MY_FISH_SEQ1, fishInfo.myFishSeq + "");       // 아이템 슬롯1 번호
        paramDic.Add(Param.MY_FISH_SEQ2, fishInfoSelect.myFishSeq + "");       // 아이템 슬롯2 번호
        

        ServerRequest req = new ServerRequest(this, transform.parent);
		req.OnDone = (WWW www, int resultCode) =>
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData json = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                // Only status 0 is handled; any other status only stops the progress indicator.
                int.TryParse(json[Param.STATUS].ToString(), out status);
                Debug.Log("URL_EVOLUTION_BATTLEFISH status : " + status);

				switch (status)
				{
				case 0: // 성공
                    // Cleared first so that the Close triggered by the coroutine keeps the
                    // server's rarity.
                    isRarityUp = false;

                    // Each currency is updated only when the response includes it.
                    if (json.Keys.Contains(Param.EMERALD))
					{
						int emerald = int.Parse(json[Param.EMERALD].ToString());
						UserInfo.Instance().emerald = emerald;
					}
					if (json.Keys.Contains(Param.COIN))
					{
						int coin = int.Parse(json[Param.COIN].ToString());
						UserInfo.Instance().coin = coin;
					}
                    TopHUDController.Instance.UpdateTopbarInfo();

					// The fish key is read without checking that it is present.
					JsonData fishJson = json[Param.FISH];
					resultFishInfo = new FishInfo(fishJson);
                    // Wear state, fbaFishSeq and the CEO flag are copied from the slot's old info
                    // onto the returned fish.
                    resultFishInfo.isWear = targetItemSlot.fishInfo.isWear;
                    resultFishInfo.fbaFishSeq = targetItemSlot.fishInfo.fbaFishSeq;
                    resultFishInfo.isCeoFish = targetItemSlot.fishInfo.isCeoFish;

                    targetItemSlot.fishInfo = resultFishInfo;
                    // Starts the timed coroutine; the rest of this block runs right away, before
                    // the coroutine's first wait ends.
                    runAnimationEffect();
                    UserInfo.Instance().getBattleFishs()[targetItemSlot.fishInfo.myFishSeq] = targetItemSlot.fishInfo;
                    fishTankManagementPopup.selectItemDetailPopup.SetFishInfo(targetItemSlot.fishInfo);

					fishTankManagementPopup.SetInventory();

					if (targetItemSlot.fishInfo.isWear)
					{
						fishTankManagementPopup.OnClickItemChange(targetItemSlot.fishInfo, false);
					}

					HideItemSlot();
					btn.SetActive(false);
					maxBtn.SetActive(true);
					// Marks the event as done after the button area has switched to the max panel.
					isEventEnd = true;
                    fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(false);

                    // fishTankManager is null-checked before its list count is refreshed.
                    if (fishTankManagementPopup.fishTankManager != null)
                    {
                        fishTankManagementPopup.fishTankManager.updateViewFishListCount();
                    }
					break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}
			// Runs for every result code, so the progress indicator is always stopped.
			Statics.StopProgress();
		};
		req.POST(NetworkData.URL_EVOLUTION_BATTLEFISH, paramDic);
	}
}
