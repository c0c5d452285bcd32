using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One recipe in the making screen's rod or master grid: what it makes, how long it takes, and
/// whether the pieces for it are there. A tap selects it and opens its info popup; the make
/// button receives the item straight away.
/// </summary>
public class MakeSlot : MonoBehaviour {

	public Image img_icon;
	public Image img_iconBg;
	public Text txt_name;
	public Text txt_makeTime;
	public GameObject go_select;
	public GameObject go_makeButton;
	public GameObject go_impossible;
	/// <summary>
	/// Shown while the recipe's fishing ground has not been reached (ItemMakeInfo.isNoDesign).
	/// </summary>
	public GameObject go_lock;

	[HideInInspector] public ItemMakeInfo itemMakeInfo;

	ItemMakeController itemMakeController;

	public void SetMakeSlot(ItemMakeInfo itemMakeInfo, ItemMakeController itemMakeController){
		this.itemMakeInfo = itemMakeInfo;
		this.itemMakeController = itemMakeController;

		txt_name.text = itemMakeInfo.itemName;
		txt_makeTime.text = itemMakeInfo.printMakeTime();
		img_icon.sprite = itemMakeInfo.makeItemIcon;
		img_iconBg.sprite = itemMakeInfo.makeItemIconBg;

		setOnSelect(false);
		RefreshPiece();
	}

	/// <summary>
	/// Rereads the owned count of each piece the recipe needs and redraws the slot's state.
	/// </summary>
	public void RefreshPiece(){
		Dictionary<int, ItemPieceInfo> ownPieces = UserInfo.Instance().GetItemPiece();
		for(int i = 0; i < itemMakeInfo.itemPieceList.Count; i++){
			ItemPieceInfo piece = itemMakeInfo.itemPieceList[i];
			piece.amount = ownPieces.ContainsKey(piece.itemSeq) ? ownPieces[piece.itemSeq].amount : 0;
		}

		int makeState = itemMakeInfo.getMakeState();
		bool isMake = makeState == ItemMakeInfo.MAKE_STATE.POSSIBLE.GetHashCode() || makeState == ItemMakeInfo.MAKE_STATE.COMPLETE.GetHashCode();

		go_makeButton.SetActive(isMake);
		go_impossible.SetActive(!isMake);
		go_lock.SetActive(itemMakeInfo.isNoDesign);
	}

	/// <summary>
	/// Called once the made item was received: the pieces it used are taken from the owned
	/// pieces, and the recipe's state is worked out again from what is left.
	/// </summary>
	public void RefreshMakeSlot(){
		Dictionary<int, ItemPieceInfo> ownPieces = UserInfo.Instance().GetItemPiece();
		for(int i = 0; i < itemMakeInfo.itemPieceList.Count; i++){
			ItemPieceInfo piece = itemMakeInfo.itemPieceList[i];
			if(ownPieces.ContainsKey(piece.itemSeq)){
				ownPieces[piece.itemSeq].amount = Mathf.Max(0, ownPieces[piece.itemSeq].amount - piece.mixAmount);
			}
		}

		itemMakeInfo.RefreshMakeState();
		RefreshPiece();
	}

	public void setOnSelect(bool isOn){
		go_select.SetActive(isOn);
	}

	public void OnClickSlot(){
		if(itemMakeController.selectMakeSlot != this){
			itemMakeController.CancelSelectItemMake();
		}
		itemMakeController.selectMakeSlot = this;
		setOnSelect(true);
		itemMakeController.OnClickItemMakeInfo(this);
	}

	public void OnClickMake(){
		itemMakeController.OnClickRecevieItem(this);
	}
}
