/*
 * Fills one UI slot for a crafting piece. It builds a display Item from the piece data and from
 * the item database entry when one exists. It then sets the icon and the texts and shows the
 * object. RefreshPiece later updates the count and hides the slot once the amount reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPieceSlot : MonoBehaviour {
	[HideInInspector]
	public ItemPieceInfo itemPieceInfo;

	public ItemSlot itemSlot;
	public Text txtName;
	public Text txtTier;
	public Text txtGetPath;
	public Text txtCount;

	public void SetItemPieceInfo( ItemPieceInfo itemPieceInfo ) {
		this.itemPieceInfo = itemPieceInfo;

		ItemInfo itemInfo = new ItemInfo();
		Item item = new Item();
		item.itemSeq = itemPieceInfo.itemSeq;
		// Without a database entry, the image name and type keep their Item defaults.
		if(ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(item.itemSeq)) {
			Item dbItem = ItemDatabase.Instance.GetAllItemDictionary()[item.itemSeq];
			item.imageName = dbItem.imageName;
			item.type = dbItem.type;
		}
		item.iconBg = itemPieceInfo.iconBg;		// 제작될 아이템 등급에 따른 슬롯배경
		itemInfo.item = item;
		item.itemTier = itemPieceInfo.itemTier;
		item.rarity = itemPieceInfo.rarity;
		this.itemSlot.SetItemInfoUI(itemInfo, true, false);

		this.txtName.text = item.getPrintName();
		TextColorManager.Instance.SetItemGradeNoColor(this.txtTier, itemPieceInfo.itemTier);
		this.txtGetPath.text = itemPieceInfo.description;
		// N0 adds group separators (1234 shows as 1,234), while RefreshPiece writes the plain
		// number.
		this.txtCount.text = itemPieceInfo.amount.ToString("N0");

		gameObject.SetActive(true);
	}

	public void RefreshPiece() {
		this.txtCount.text = this.itemPieceInfo.amount.ToString();

		// Only exactly zero hides the slot; the slot is not reactivated here if the amount rises
		// again.
		if(this.itemPieceInfo.amount == 0) {
			this.gameObject.SetActive(false);
		}
	}
}
