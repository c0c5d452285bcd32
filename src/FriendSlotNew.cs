/*
 * Fills one friend-list row from a FriendUserInfo and turns its button clicks into calls of a
 * single delegate. SetFriendInfo writes the labels, picks which of the four buttons show from the
 * friend's tab type, and rewires their listeners. Each listener goes through OnClickItemClick,
 * which passes a button code with the stored friend's seq and name to the delegate set by
 * SetOnClickDelegate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FriendSlotNew : MonoBehaviour {

	/// <summary>
	/// buttonType receives a FRIEND_BUTTON_TYPE value, or 7 for a visit, and userSeq and userName
	/// come from the row's stored friend.
	/// </summary>
	public delegate void OnClickItemDelegate(int buttonType, int userSeq, string userName = "");

	private enum FRIEND_BUTTON_TYPE {
		VISIT = 0,
		REMOVE = 1,
		PRESENT = 2,
		REQUEST = 3,
		REQUEST_CANCEL = 4,
		REJECTION = 5,
		ACCEPT =6

	}
	/// <summary>
	/// FriendUserInfo.type is read as this enum to choose the visible buttons; MY_FRIEND and
	/// PRESENT_WAIT show the same set.
	/// </summary>
	private enum FRIEND_TAB_TYPE {
		MY_FRIEND = 0,
		ADD_FRIEND = 1,
		ACCEPT = 2,
		WAIT = 3,
		PRESENT_WAIT = 4,
	}

	public Image imageProfile;
	public Text textLevel;
	public Text textFriendName;
	public Text textFishingPower;
	public Text textLastConnectTime;
	public Button removeButton;
	public Button requestButton;
	public Button acceptButton;
	public Button rejectButton;

	[HideInInspector]
	public FriendUserInfo friend;
	public OnClickItemDelegate onClickDelegate = null;

	public void SetFriendInfo(FriendUserInfo friendInfo){
		
		this.friend = friendInfo;
		this.textLevel.text = string.Format("Lv.{0}",friendInfo.level);
		this.textFriendName.text = friendInfo.friendName;
		this.textFishingPower.text = friendInfo.fishingPower.ToString("n0");

		//time 
		int min = friendInfo.upMin;
		// Integer division truncates, so upMin 150 gives hour 2, and upMin 3000 gives day 2 (3000
		// / 60 = 50, 50 / 24 = 2). The chain below shows the largest of the three units that
		// applies, with its localized suffix.
		int hour = friendInfo.upMin/60;
		int day = friendInfo.upMin/60/24;
		string time = string.Empty;

		if(min<60){
			time = string.Format ("{0}{1}",min,Localization.Instance.Get("friend_last_connect_min"));
		} else if (hour<24){
			time = string.Format ("{0}{1}",hour,Localization.Instance.Get("friend_last_connect_hour"));
		} else {
			time = string.Format ("{0}{1}",day,Localization.Instance.Get("friend_last_connect_day"));
		}

		this.textLastConnectTime.text = time;




		// A type outside 0 to 4 matches no case, so the buttons keep whatever active state they
		// already had.
		switch((FRIEND_TAB_TYPE)friendInfo.type){
			case FRIEND_TAB_TYPE.MY_FRIEND :
				removeButton.gameObject.SetActive (true);
				requestButton.gameObject.SetActive (false);
				rejectButton.gameObject.SetActive (false);
				acceptButton.gameObject.SetActive (false);
				break;
			case FRIEND_TAB_TYPE.PRESENT_WAIT :
				removeButton.gameObject.SetActive (true);
				requestButton.gameObject.SetActive (false);
				rejectButton.gameObject.SetActive (false);
				acceptButton.gameObject.SetActive (false);
				break;
			case FRIEND_TAB_TYPE.ADD_FRIEND :
				removeButton.gameObject.SetActive (false);
				requestButton.gameObject.SetActive (true);
				rejectButton.gameObject.SetActive (false);
				acceptButton.gameObject.SetActive (false);
				break;
			case FRIEND_TAB_TYPE.ACCEPT :
				removeButton.gameObject.SetActive (false);
				requestButton.gameObject.SetActive (false);
				rejectButton.gameObject.SetActive (true);
				acceptButton.gameObject.SetActive (true);
				break;
			case FRIEND_TAB_TYPE.WAIT :
				removeButton.gameObject.SetActive (false);
				requestButton.gameObject.SetActive (false);
				rejectButton.gameObject.SetActive (false);
				acceptButton.gameObject.SetActive (false);
				break;
		}
			

		// Clearing first matters because SetFriendInfo may run again on the same slot; without it,
		// listeners would pile up and one click would call the delegate several times.
		this.removeButton.onClick.RemoveAllListeners ();
		this.requestButton.onClick.RemoveAllListeners ();
		this.rejectButton.onClick.RemoveAllListeners();
		this.acceptButton.onClick.RemoveAllListeners ();
			

		this.removeButton.onClick.AddListener(delegate(){ this.OnClickItemClick(0);});
		this.requestButton.onClick.AddListener(delegate(){ this.OnClickItemClick((int)FRIEND_BUTTON_TYPE.REQUEST);});
		this.rejectButton.onClick.AddListener(delegate()
			{
				this.OnClickItemClick((int)FRIEND_BUTTON_TYPE.REJECTION);
			});
		this.acceptButton.onClick.AddListener(delegate(){ this.OnClickItemClick((int)FRIEND_BUTTON_TYPE.ACCEPT);});

	}

	public void SetOnClickDelegate(OnClickItemDelegate onClickDelegate)
	{
		this.onClickDelegate = onClickDelegate;
	}

	/// <summary>
	/// Reads this.friend, so SetFriendInfo must have run before any click. Nothing is sent while no
	/// delegate is set.
	/// </summary>
	public void OnClickItemClick(int type) {
		Debug.Log("onclick : "+type);
		if(onClickDelegate!=null) {
			this.onClickDelegate((int)type,this.friend.friendSeq,this.friend.friendName);
		}
	}

	/// <summary>
	/// SetFriendInfo wires no button to this method; it reports the friend the same way
	/// OnClickItemClick does.
	/// </summary>
	public void OnClickUserVisit(){
		if(onClickDelegate!=null) {
			// Passes 7, which no FRIEND_BUTTON_TYPE value uses: the visit of this friend.
			this.onClickDelegate(7,this.friend.friendSeq,this.friend.friendName);
		}
	} 

	public int GetFriendSeq() {
		return this.friend.friendSeq;
	}
}
