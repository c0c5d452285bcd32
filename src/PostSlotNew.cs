using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mail in the mailbox: the goods' icon, name and count, a mark for new mail, and the receive
/// button, which reports the mail to the delegate the mailbox set.
/// </summary>
public class PostSlotNew : MonoBehaviour
{
	public delegate void OnClickDelegate(PostInfo postInfo);

	public Image img_item;
	public Text txt_itemName;
	public Text txt_count;
	public GameObject go_new;
	public Button sendButton;

	[HideInInspector]
	public PostInfo postInfo;

	private OnClickDelegate onClickDelegate;

	public void SetPostInfo(PostInfo postInfo)
	{
		this.postInfo = postInfo;

		// A mail with a choice, or goods the item table does not know, keeps the slot's own icon and
		// name.
		if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(postInfo.itemSeq))
		{
			Item item = ItemDatabase.Instance.GetAllItemDictionary()[postInfo.itemSeq];
			img_item.sprite = item.getIconSprite(1);
			txt_itemName.text = item.getPrintName();
		}
		txt_count.text = postInfo.count.ToString("N0");
		go_new.SetActive(postInfo.isNew);

		// Listeners are cleared first, so a slot set again still reports once per tap.
		sendButton.onClick.RemoveAllListeners();
		sendButton.onClick.AddListener(OnClickSend);
	}

	public void SetOnClickDelegate(OnClickDelegate onClickDelegate)
	{
		this.onClickDelegate = onClickDelegate;
	}

	public void OnClickSend()
	{
		if (onClickDelegate != null)
		{
			onClickDelegate(postInfo);
		}
	}
}
