/*
 * Shows a confirmation popup for selling one item, then posts the sale to the server.
 * ShowSellPopup stores the item and the popup it came from, and SetUI fills in the slot, name and
 * sell price and shows the popup. Button type 1 runs SellItem. When the server reports success,
 * the coin total it returns replaces the user's coins, and the item is removed from the inventory
 * and the room. Statuses 302 and 606 show a "cannot sell" dialog instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 판매하기 팝업
/// </summary>
public class ItemSellPopup : MonoBehaviour
{
	public ItemSlot itemSlot;
	public Text itemName;
	public Text price;
	/// <summary>
	/// Created on the first SetUI call and reused after that. It is passed to the server request
	/// and also shows the error dialog.
	/// </summary>
	[HideInInspector] public PopupTypeC PopupTypeC;	// 팝업에서 팝업을 띄울때 사용
	[HideInInspector] public ItemInfo itemInfo;
	private ItemDetailPopup itemDetailPopup;
	private ItemMakePopup itemMakePopup;

	/// <summary>
	/// 판매하기 팝업 업데이트
	/// </summary>
	/// <param name="item">판매 하기 위한 아이템 정보</param>
	/// <param name="itemDetailPopup">DetailPopup 으로 부터 호출되었을때는 해당 DetailPopup 정보</param>
	public void ShowSellPopup (ItemInfo item, ItemDetailPopup itemDetailPopup)
	{
		this.itemInfo = item;
		this.itemDetailPopup = itemDetailPopup;

		SetUI();
	}

	public void ShowSellPopup (ItemInfo item, ItemMakePopup itemMakePopup)
	{
		this.itemInfo = item;
		this.itemMakePopup = itemMakePopup;

		SetUI();
	}

	public void SetUI ()
	{
		if (this.PopupTypeC == null)
		{
			this.PopupTypeC = global::PopupTypeC.Create(this.transform);
		}

		itemSlot.SetItemInfoUI(itemInfo, true);
		itemName.text = itemInfo.getPrintName();
		// "n0" adds group separators and drops decimals, so 12500 shows as 12,500 under an English
		// culture.
		price.text = itemInfo.item.sellCoinCost.ToString("n0");

		this.gameObject.SetActive(true);
	}

	public void OnClickbutton (int type)
	{
		// Any value other than 1 just closes the popup.
		if (type == 1) 
		{
			SellItem();
		}
		else
		{
			Close ();
		}
	}

	public void Close ()
	{
		this.gameObject.SetActive(false);
	}

	private void SellItem()
	{
		Dictionary<string, string> formData = new Dictionary<string, string>();
		formData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		// A battle fish is sent by its myFishSeq and posted to its own URL further down. Every
		// other item is sent by its invenSeq.
		if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
		{
			formData.Add(Param.MY_FISH_SEQ, itemInfo.item.battleFishInfo.myFishSeq + "");
		}
		else
		{
			formData.Add(Param.INVEN_SEQS, itemInfo.invenSeq + "");
		}

		ServerRequest request = new ServerRequest(this, PopupTypeC);
		request.OnDone = delegate(WWW www, int resultCode) 
		{
			Debug.Log("SellItem OnDone");
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				// TryParse sets status to 0 when parsing fails, so the -1 default never survives
				// the call.
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				
				// Other statuses, and any resultCode other than RESULT_OK, leave the popup as it
				// is.
				switch (status)
				{
					// 정상처리
					case 0:
						int coin = int.Parse(jsonData[Param.COIN].ToString());
						UserInfo.Instance().coin = coin;
						TopHUDController.Instance.UpdateTopbarInfo();

						// Which caller is closed depends on the item type, not on the overload
						// used. A make item needs itemMakePopup to be set, and any other item
						// needs itemDetailPopup.
						if (itemInfo.item.type == Item.ITEM_TYPE.MAKE_ITEM.GetHashCode())
						{
							itemMakePopup.myRoomController.RemoveItem(itemInfo);
							UserInfo.Instance().getItems().Remove(itemInfo.invenSeq);
							itemMakePopup.gameObject.SetActive(false);
						}
						else
						{
							UserInfo.Instance().getItems().Remove(itemInfo.invenSeq);
							itemDetailPopup.myRoomController.RemoveItem(itemInfo);
							itemDetailPopup.gameObject.SetActive(false);
						}
						
						this.gameObject.SetActive(false);
						// The parent and grandparent are hidden too, so the enclosing popup layers
						// close with this one.
						this.gameObject.transform.parent.gameObject.SetActive(false);
						this.gameObject.transform.parent.parent.gameObject.SetActive(false);
						break;
						
					// 판매 할 수 없는 아이템입니다
					case 302:
					case 606:
						PopupTypeC popup = this.PopupTypeC;
						PopupTypeC.OnDialogSelect OnDialogSelect = delegate(PopupTypeC.RESULT_TYPE resultType) 
						{
							if (resultType == global::PopupTypeC.RESULT_TYPE.TOUCH)
							{
								popup.gameObject.SetActive(false);
							}
						};
						string messageDesc = Localization.Instance.Get("myroom_sell_impossible");
						popup.ShowDialog(global::PopupTypeC.POPUP_TYPE.TEXT_ONLY, global::PopupTypeC.POPUP_BTN_TYPE.TOUCH, messageDesc, OnDialogSelect);
						break;
				}
			}
		};
		if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
			request.POST(NetworkData.URL_SELL_BATTLEFISH, formData);
		else
			request.POST(NetworkData.URL_CELL_ITEM, formData);
	}
}
