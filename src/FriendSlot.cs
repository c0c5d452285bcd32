/*
 * Fills one row of a friend list from a FriendUserInfo: level, name, fishing power, time since
 * last connection and the remaining present cooldown, plus the buttons that fit the entry's tab
 * type. Each button click goes through OnClickItemClick to the delegate set by SetOnClickDelegate,
 * with a button code and the friend's sequence number, so SetFriendInfo must run before any click
 * or GetFriendSeq.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendSlot : MonoBehaviour
{
	// Item 타입.
	enum FRIEND_TAB_TYPE
	{
		MY_FRIEND = 0,			// 친구 목록.
		ADD_FRIEND = 1,			// 친구 요청 목록.
		ACCEPT = 2,				// 친구 수락 목록.
		WAIT = 3,				// 친구 대기 목록.
		PRESENT_WAIT = 4,		// 선물하기 대기 목록.
	};
	
	// 버튼 타입.
	enum FRIEND_BUTTON_TYPE
	{
		VISIT = 0,			// 친구 낚시터 방문하기.
		REMOVE = 1,			// 친구 목록 삭제.
		PRESENT = 2,		// 선물하기.
		REQUEST = 3,		// 친구 요청.
		REQUEST_CANCEL = 4,	// 친구 요청 취소.
		REJECTION = 5,		// 친구 받았을 때 거절 버튼.
		ACCEPT = 6,			// 친구 받았을 때 수락 버튼.
	};
	
	public Image countryIcon;
	public Text level;
	public Text friendName;
	public Text fishingPower;
	public Text lastConnectTime;
	public Text presentWaitText;
	
	public Button visitButton;	// 방문하기 버튼.
	public Button removeButton;	// 제거 버튼.
	public Button presentButton;	// 선물하기 버튼.
	public Button presentWaitButton;	// 선물하기 버튼(선물하기 대기중).
	public Button requestButton;	// 요청하기 버튼.
	public Button requestCancelButton;	// 요청 취소 버튼.
	public Button rejectionButton;	// 거부하기 버튼.
	public Button acceptButton;	// 수락하기 버튼.
	
	/// <summary>
	/// Holds the same object passed to SetFriendInfo, so the type and sendMin changes made there
	/// also appear on the caller's FriendUserInfo.
	/// </summary>
	private FriendUserInfo friend;
	public delegate void OnClickItemDelegate( int buttonType, int userSeq );
	public OnClickItemDelegate onClickDelegate = null;
	
	public void SetFriendInfo( FriendUserInfo friendInfo )
	{
		this.friend = friendInfo;
		
		// 국가별 이미지는 아직없음.
		countryIcon.sprite = TopHUDController.Instance.defaultUser.GetSprite();
		
		level.text = string.Format("Lv.{0}", friendInfo.level.ToString());	// 레벨.
		
		// 이름.
		friendName.text = friendInfo.friendName;
		
		// 낚시 파워.
		fishingPower.text = friendInfo.fishingPower.ToString( "n0" );
		
		// 마지막 접속 시간.
		int min = friendInfo.upMin;
		// All three units come from upMin in minutes, and the smallest one that fits is shown. For
		// upMin 90, min is 90 and hour is 1, so the text is 1 followed by the localized hour
		// suffix.
		int hour = friendInfo.upMin / 60;
		int day = friendInfo.upMin / 60 / 24;
		
		string str = string.Empty;
		if( min < 60 )
		{
			str = string.Format ("{0}{1}", min, Localization.Instance.Get("friend_last_connect_min"));
		}
		else if( hour < 24 )
		{
			str = string.Format ("{0}{1}", hour, Localization.Instance.Get("friend_last_connect_hour"));
		}
		else if( day < 8 ) // 7일 까지만.
		{
			str = string.Format ("{0}{1}", day, Localization.Instance.Get("friend_last_connect_day"));
		}
		
		// At 8 days or more (upMin 11520 and up) no branch matches, and the text stays empty.
		lastConnectTime.text = str;
		

		// 선물하기 대기 시간.
		if( friendInfo.sendMin >= 0 )
		{
			// Reached only when sendMin is zero or more, so a negative value leaves
			// presentWaitText unchanged. A zero is raised to 1 minute and written back into
			// friendInfo, so the countdown starts at 1439 rather than 1440.
			if( friendInfo.sendMin == 0 )
				friendInfo.sendMin = 1;
			
			// Gives the remaining cooldown in minutes out of a 1440-minute day; sendMin 90 gives
			// 1350, which shows as 22h. While any time remains, a MY_FRIEND entry is switched to
			// PRESENT_WAIT, so the switch below shows the waiting button instead of the present
			// button.
			int presentWaitDate = (60 * 24) - friendInfo.sendMin;
			if( presentWaitDate > 0
			   && friend.type == (int)FRIEND_TAB_TYPE.MY_FRIEND )
				friend.type = (int)FRIEND_TAB_TYPE.PRESENT_WAIT;
			
			Debug.Log ("sedDate - " + presentWaitDate);
			
			min = presentWaitDate;
			hour = presentWaitDate / 60;
			day = presentWaitDate / 60 / 24;
			
			string waitStr = string.Empty;
			
			if( min < 60 )
			{
				waitStr = min + "m";
			}
			else if( hour < 24 )
			{
				waitStr = hour + "h";
			}
			else if( day < 8 ) // 7일 까지만.
			{
				waitStr = day + "d";
			}
			
			Debug.Log ("date - " + waitStr);
			
			presentWaitText.text = waitStr;
		}
		
		// 탭에 따른 버튼 표시여부 설정.
		switch( (FRIEND_TAB_TYPE)friend.type )
		{
		// Each case sets all seven type-dependent buttons, and the visit button is not toggled
		// here. A type outside the enum matches no case, so the buttons keep their previous state.
		case FRIEND_TAB_TYPE.MY_FRIEND:
			removeButton.gameObject.SetActive(true);
			presentButton.gameObject.SetActive(true);
			presentWaitButton.gameObject.SetActive(false);
			requestButton.gameObject.SetActive(false);
			requestCancelButton.gameObject.SetActive(false);
			rejectionButton.gameObject.SetActive(false);
			acceptButton.gameObject.SetActive(false);
			break;
		case FRIEND_TAB_TYPE.PRESENT_WAIT:
			removeButton.gameObject.SetActive(true);
			presentButton.gameObject.SetActive(false);
			presentWaitButton.gameObject.SetActive(true);
			requestButton.gameObject.SetActive(false);
			requestCancelButton.gameObject.SetActive(false);
			rejectionButton.gameObject.SetActive(false);
			acceptButton.gameObject.SetActive(false);
			break;
		case FRIEND_TAB_TYPE.ADD_FRIEND:
			removeButton.gameObject.SetActive(false);
			presentButton.gameObject.SetActive(false);
			presentWaitButton.gameObject.SetActive(false);
			requestButton.gameObject.SetActive(true);
			requestCancelButton.gameObject.SetActive(false);
			rejectionButton.gameObject.SetActive(false);
			acceptButton.gameObject.SetActive(false);
			break;
		case FRIEND_TAB_TYPE.ACCEPT:
			removeButton.gameObject.SetActive(false);
			presentButton.gameObject.SetActive(false);
			presentWaitButton.gameObject.SetActive(false);
			requestButton.gameObject.SetActive(false);
			requestCancelButton.gameObject.SetActive(false);
			rejectionButton.gameObject.SetActive(true);
			acceptButton.gameObject.SetActive(true);
			break;
		case FRIEND_TAB_TYPE.WAIT:
			removeButton.gameObject.SetActive(false);
			presentButton.gameObject.SetActive(false);
			presentWaitButton.gameObject.SetActive(false);
			requestButton.gameObject.SetActive(false);
			requestCancelButton.gameObject.SetActive(true);
			rejectionButton.gameObject.SetActive(false);
			acceptButton.gameObject.SetActive(false);
			break;
		}
		

		
		// 버튼 클릭 리스너 설정.
		removeButton.onClick.RemoveAllListeners();
		// Runtime listeners are cleared before new ones are added because a slot can be filled
		// again. Without this, each refill would stack another handler, and one click would fire
		// the delegate several times.
		presentButton.onClick.RemoveAllListeners();
		presentWaitButton.onClick.RemoveAllListeners();
		requestButton.onClick.RemoveAllListeners();
		requestCancelButton.onClick.RemoveAllListeners();
		rejectionButton.onClick.RemoveAllListeners();
		acceptButton.onClick.RemoveAllListeners();
		visitButton.onClick.RemoveAllListeners();
		// Remove, present, present-wait and visit pass the literal codes 0, 1, 2 and 7. The other
		// four pass their FRIEND_BUTTON_TYPE values, 3 to 6.
		removeButton.onClick.AddListener(delegate { OnClickItemClick(0); } );
		presentButton.onClick.AddListener(delegate { OnClickItemClick(1); } );
		presentWaitButton.onClick.AddListener(delegate { OnClickItemClick(2); } );
		requestButton.onClick.AddListener(delegate { OnClickItemClick((int)FRIEND_BUTTON_TYPE.REQUEST); } );
		requestCancelButton.onClick.AddListener(delegate { OnClickItemClick((int)FRIEND_BUTTON_TYPE.REQUEST_CANCEL); } );
		rejectionButton.onClick.AddListener(delegate { OnClickItemClick((int)FRIEND_BUTTON_TYPE.REJECTION); } );
		acceptButton.onClick.AddListener(delegate { OnClickItemClick((int)FRIEND_BUTTON_TYPE.ACCEPT); } );
		visitButton.onClick.AddListener(delegate { OnClickItemClick(7); } );
	}
	
	public void SetOnClickDelegate( OnClickItemDelegate onClickDelegate )
	{
		this.onClickDelegate = onClickDelegate;
	}
	
	/// <summary>
	/// Logs the code and, if a delegate is set, passes it on with the friend's sequence number;
	/// with no delegate the click only logs.
	/// </summary>
	public void OnClickItemClick( int type )
	{
		Debug.Log ("onclick : " + type);
		if(onClickDelegate != null)
		{
			onClickDelegate(type, this.friend.friendSeq);
		}
	}
	
	/// <summary>
	/// Throws NullReferenceException if called before SetFriendInfo has stored a friend.
	/// </summary>
	public int GetFriendSeq()
	{
		return friend.friendSeq;
	}
	
	
}
