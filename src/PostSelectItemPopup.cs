using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the player choose the goods of a mail that offers a choice. Each choice shows in a slot;
/// choosing one receives the mail with that item through the mailbox (PostControllerNew.ReceivePost)
/// and closes the popup.
/// </summary>
public class PostSelectItemPopup : MonoBehaviour
{
	[Serializable]
	public class SelectItemSlot
	{
		public GameObject go_slot;
		public Image img_item;
		public Text txt_itemName;
	}

	public List<SelectItemSlot> list_selectItem = new List<SelectItemSlot>();

	private PostControllerNew postController;
	private int postSeq;
	private List<object> selectItemList;

	public void SetPostController(PostControllerNew postController)
	{
		this.postController = postController;
	}

	public void ShowSelectItem(int postSeq, List<object> selectItemList)
	{
		this.postSeq = postSeq;
		this.selectItemList = selectItemList;

		// Slot i shows choice i; slots beyond the choices hide.
		for (int i = 0; i < list_selectItem.Count; i++)
		{
			if (i < selectItemList.Count)
			{
				int itemSeq = (int)selectItemList[i];
				if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemSeq))
				{
					Item item = ItemDatabase.Instance.GetAllItemDictionary()[itemSeq];
					list_selectItem[i].img_item.sprite = item.getIconSprite(1);
					list_selectItem[i].txt_itemName.text = item.getPrintName();
				}
				list_selectItem[i].go_slot.SetActive(true);
			}
			else
			{
				list_selectItem[i].go_slot.SetActive(false);
			}
		}

		gameObject.SetActive(true);
	}

	/// <summary>
	/// index is the choice's place in the list the popup was shown with.
	/// </summary>
	public void OnClickSelectItem(int index)
	{
		gameObject.SetActive(false);
		postController.ReceivePost(postSeq, (int)selectItemList[index]);
	}

	public void OnClickClose()
	{
		gameObject.SetActive(false);
	}
}
