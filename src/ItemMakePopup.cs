/*
 * Drives a popup that shows an item's stacked pieces, lets the player lock it, opens a sell popup
 * for it, and combines pieces into a new item. OpenPopup stores the item and controller, then init
 * fills the "before" view and sets the make and sell buttons from the stack count and lock flag.
 * Lock and make clicks post to the server. On a zero status the callbacks update the shared
 * itemInfo and refresh the inventory through myRoomController; a make also fills the "after" view
 * and plays the result animation. Close and checkBackKey dismiss nested popups before this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class ItemMakePopup : MonoBehaviour
{
	public GameObject groupMakebefore;
	public Text itemName;
	public Image itemIcon;
	public Image[] star;
	public Text textPowerUpCountLow;
	public Text textPowerUpCountHigh;
	public Text textCurrentCount;
	public Text textMaxCount;
	public Image imageLock;
	public Image imageUnLock;
	public Button buttonMake;
	public Image imageButtonMake;
	public Button buttonSell;
	public Image imageButtonSell;

	public GameObject groupMakeAfter;
	public Image itemIconAfter;
	public Image[] starAfter;
	public Text textPowerUpCountLowAfter;
	public Text textPowerUpCountHighAfter;

	public GameObject groupEffect;
	public Animator animator;

	public PopupTypeC PopupTypeC;
	public ItemSellPopup itemSellPopup;

	/// <summary>
	/// Set by OpenPopup and read by setMakeButton, OnClick_Sell, OnClick_Lock and both request
	/// callbacks, so OpenPopup must run before any of them.
	/// </summary>
	ItemInfo itemInfo;
	[HideInInspector]
	public MyRoomController myRoomController;
	
	public void OpenPopup(ItemInfo itemInfo, MyRoomController myRoomController)
	{
		this.itemInfo = itemInfo;
		this.myRoomController = myRoomController;
		// The parent is activated too because Close hides both the parent and this object.
		transform.parent.gameObject.SetActive(true);
		gameObject.SetActive(true);
		init(itemInfo);
	}

	public void init(ItemInfo itemInfo)
	{
		groupMakebefore.SetActive(true);
		groupMakeAfter.SetActive(false);

		// Rewinds the result animation to its first frame and holds it at speed 0, so no earlier
		// make result stays in motion when the popup reopens.
		stopAnimation ();

		itemName.text = itemInfo.getPrintName();

		Sprite icon = itemInfo.item.getIconSprite(1);
		if (icon) 
		{
			itemIcon.sprite = icon;
			itemIcon.enabled = true;
		}
		else 
		{
			itemIcon.enabled = false;
		}

		for (int i=0; i<star.Length; i++) 
		{ 
			// One star per rarity point: rarity 3 with five star images enables the first three
			// and hides the last two.
			if (itemInfo.item.rarity > i) 
			{
				star[i].enabled = true;
			}
			else 
			{
				star[i].enabled = false;
			}			
		}

		// The before view never shows the power-up level labels; only setItemAfterData fills them.
		textPowerUpCountHigh.transform.parent.gameObject.SetActive(false);
		textPowerUpCountLow.transform.parent.gameObject.SetActive(false);

		textCurrentCount.text = itemInfo.currentStackAmount.ToString();
		// With 7 pieces of a 10-piece recipe this shows "7" and "/10".
		textMaxCount.text = "/" + itemInfo.makeItemCount.ToString ();

		setLockIcon (itemInfo.isLock);
		setMakeButton ();
	}

	public void setItemAfterData(ItemInfo itemInfoMake)
	{
		Sprite icon = itemInfoMake.item.getIconSprite(1);
		if (icon) 
		{
			itemIconAfter.sprite = icon;
			itemIconAfter.enabled = true;
		}
		else 
		{
			itemIconAfter.enabled = false;
		}

		for (int i=0; i<starAfter.Length; i++) 
		{ 
			if (itemInfoMake.item.rarity > i) 
			{
				starAfter[i].enabled = true;
			}
			else 
			{
				starAfter[i].enabled = false;
			}			
		}

		// Level 0 hides both labels, levels 1 to 5 use the low label, and 6 or more use the high
		// label; level 7 shows "7" in the high label.
		if (itemInfoMake.item.level == 0) {
			textPowerUpCountHighAfter.transform.parent.gameObject.SetActive(false);
			textPowerUpCountLowAfter.transform.parent.gameObject.SetActive(false);
		}else if (itemInfoMake.item.level <= 5) {
			textPowerUpCountHighAfter.transform.parent.gameObject.SetActive(false);
			textPowerUpCountLowAfter.transform.parent.gameObject.SetActive(true);
			textPowerUpCountLowAfter.text = itemInfoMake.item.level.ToString ();
		} else {
			textPowerUpCountHighAfter.transform.parent.gameObject.SetActive(true);
			textPowerUpCountLowAfter.transform.parent.gameObject.SetActive(false);
			textPowerUpCountHighAfter.text = itemInfoMake.item.level.ToString ();
		}
	}

	public void setLockIcon(bool isLock)
	{
		if (isLock) {
			imageLock.gameObject.SetActive (true);
			imageUnLock.gameObject.SetActive (false);
		} else {
			imageLock.gameObject.SetActive (false);
			imageUnLock.gameObject.SetActive (true);
		}
		// Selling is allowed only while unlocked, so locking also disables the sell button.
		setEnableSellButton (!isLock);
	}

	public void setEnableSellButton(bool isEnable)
	{
		if (isEnable) {
			// Uses the same enabled and disabled colors as setEnableMakeButton.
			imageButtonSell.color = new Color (60.0f/255.0f, 130.0f/255.0f, 165.0f/255.0f);
			buttonSell.enabled = true;
		} else {
			imageButtonSell.color = new Color (105.0f/255.0f, 105.0f/255.0f, 105.0f/255.0f);
			buttonSell.enabled = false;
		}
	}

	public void setMakeButton()
	{
		// Enabled once the stack reaches the recipe count: 10 of 10 enables the button, 9 of 10
		// disables it.
		if (itemInfo.currentStackAmount >= itemInfo.makeItemCount) {
			setEnableMakeButton(true);
		} else {
			setEnableMakeButton(false);
		}
	}

	public void setEnableMakeButton(bool isEnable)
	{
		if (isEnable) {
			imageButtonMake.color = new Color (60.0f/255.0f, 130.0f/255.0f, 165.0f/255.0f);
			buttonMake.enabled = true;
		} else {
			imageButtonMake.color = new Color (105.0f/255.0f, 105.0f/255.0f, 105.0f/255.0f);
			buttonMake.enabled = false;
		}
	}

	public void stopAnimation()
	{
		// Speed 0 freezes the clip on the frame it was just rewound to.
		animator.speed = 0;
		animator.enabled = true;
		animator.Play("Item_detail_Make_after", -1, 0);
	}
	public void runAnimationEffect()
	{
		groupEffect.gameObject.SetActive(true);
		groupMakeAfter.SetActive (true);
		animator.speed = 1;
		animator.enabled = true;
		animator.Play("Item_detail_Make_after", -1, 0);
	}
	public void OnAnimationEnd()
	{
		// groupMakeAfter is left active, so the result stays on screen after the effect ends.
		groupEffect.gameObject.SetActive(false);
		animator.enabled = false;
	}

	public void Close()
	{
		// Only the topmost layer closes per call: with the sell popup open, a second call is
		// needed to hide this popup.
		if (itemSellPopup.gameObject.activeSelf) {
			itemSellPopup.Close ();
		} else {
			transform.parent.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides one layer per call in the order PopupTypeC, sell popup, this popup, and returns false
	/// only when none was open.
	/// </summary>
	public bool checkBackKey()
	{
		bool isHide = true;
		if (PopupTypeC.gameObject.activeSelf) {
			PopupTypeC.gameObject.SetActive(false);
		} else if (itemSellPopup.gameObject.activeSelf) {
			itemSellPopup.Close ();
		} else if (gameObject.activeSelf) {
			Close ();
		} else {
			isHide = false;
		}
		return isHide;
	}

	public void OnClick_Close()
	{
		Close ();
	}

	public void OnClick_Sell()
	{
		print ("OnClick_Sell");
		itemSellPopup.ShowSellPopup (itemInfo, this);
	}

	public void OnClick_Lock()
	{
		print ("OnClick_Lock");
		// Requests the toggled value; local state changes only in the callback, from the server's
		// LOCK_YN.
		RequestItemLock (!itemInfo.isLock);
	}

	public void OnClick_Make()
	{
		print ("OnClick_Make");
		RequestItemMake ();
	}

	public void RequestItemLock(bool isLock)
	{
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add (Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		param.Add (Param.INVEN_SEQ, itemInfo.invenSeq.ToString () + string.Empty);

		ServerRequest request = new ServerRequest (this, PopupTypeC);
		request.OnDone = (www, resultCode) => 
		{
			Debug.Log ("URL_LOCK_ITEM OnDone");

			if (resultCode == NetworkData.RESULT_OK) 
			{
				JsonData json = JsonMapper.ToObject(www.text.Trim());

				int status = -1;
				int.TryParse (json[Param.STATUS].ToString(), out status);
				// Only status 0 counts as success; any other status leaves the item and UI
				// unchanged.
				if (status != 0) 
				{
					//fail

				} 
				else 
				{
					bool lockYn = int.Parse(json[Param.LOCK_YN].ToString()) == 1;
					this.itemInfo.isLock = lockYn;
					this.setLockIcon(lockYn);
					// Rebuilds the inventory tab that matches the item's type so its lock state is
					// shown there.
					myRoomController.SetInventory (UserInfo.Instance().getItems(), MyRoomController.getInventoryIndexToItemType (itemInfo.item.type));
				}
			} 
			else if (resultCode == NetworkData.RESULT_ERROR) 
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT) 
			{
			}
		};
		request.POST (NetworkData.URL_LOCK_ITEM, param);
	}

	public void RequestItemMake()
	{
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add (Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		param.Add (Param.ITEM_SEQ, itemInfo.item.itemSeq.ToString ());

		ServerRequest request = new ServerRequest (this, PopupTypeC);
		request.OnDone = (www, resultCode) => 
		{
			Debug.Log ("URL_MIX_PIECE OnDone");

			if (resultCode == NetworkData.RESULT_OK) 
			{
				JsonData json = JsonMapper.ToObject(www.text.Trim());

				int status = -1;
				int.TryParse (json[Param.STATUS].ToString(), out status);
				if (status != 0) 
				{
					//fail

				} 
				else 
				{
					// With 12 pieces and a recipe of 10, 2 remain; with exactly 10 the stack
					// reaches 0 and the entry is removed from the room and from the user's items,
					// keyed by invenSeq.
					int currentCount = itemInfo.currentStackAmount - itemInfo.makeItemCount;
					if (currentCount == 0) {
						itemInfo.currentStackAmount = currentCount;
						myRoomController.RemoveItem (itemInfo);
						UserInfo.Instance().getItems().Remove (itemInfo.invenSeq);
					} else {
						itemInfo.currentStackAmount = currentCount;
					}

					// Re-evaluated with the reduced count, so 2 of 10 disables the button.
					setMakeButton ();
					if (json.Keys.Contains (Param.ITEM)) {
						JsonData itemJData = json [Param.ITEM];
						ItemInfo item = new ItemInfo (itemJData);
						// Replaces the parsed item definition with the database entry for the same
						// itemSeq.
						item.item = ItemDatabase.Instance.GetAllItemDictionary () [item.item.itemSeq];

						UserInfo.Instance ().addItem (item, transform.parent);
						setItemAfterData (item);
					}

					myRoomController.SetInventory (UserInfo.Instance().getItems(), MyRoomController.getInventoryIndexToItemType (itemInfo.item.type));
					// Shows the after view and effect and plays the clip at normal speed from its
					// start.
					runAnimationEffect ();
				}
			} 
			else if (resultCode == NetworkData.RESULT_ERROR) 
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT) 
			{
			}
		};
		request.POST (NetworkData.URL_MIX_PIECE, param);
	}

}
