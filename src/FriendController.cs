/*
 * Drives the friends screen: the player's own friends, recommended or searched players, and
 * received friend requests all share one grid of pooled slots, and the screen sends add, remove,
 * accept, reject and reward requests to the server. A tab switch empties friendDictionary and
 * hides every slot, then a server POST refills the dictionary keyed by friend sequence number, and
 * SetFriendInfo maps its entries in order onto the slots. The three tab-list requests check
 * tabType in their callbacks, so a reply that arrives after the user has moved to another tab is
 * dropped. Slot buttons report back through OnClickItemDelegate with numeric action codes, and the
 * close button, the top HUD back button and the Android back key all end in ScreenBack, whose body
 * runs at most once per ShowFriend.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using System.Linq;

public class FriendController : MonoBehaviour {

	// 버튼 타입
	private enum BUTTON_TYPE {
		/// <summary>
		/// Only FRIEND_ACCEPT and FRIEND_REQEST are handled by OnClickButton; the other values fall
		/// through its switch.
		/// </summary>
		GET_REWARD,
		ALL_PRESENT,
		SEARCH,
		FRIEND_ACCEPT,
		FRIEND_REQEST,
	}

	// 친구 오브젝트 타입
	private enum FRIEND_TAB_TYPE {
		/// <summary>
		/// Stamped onto FriendUserInfo.type to record which list an entry came from; the first
		/// three values (0, 1, 2) match TAP_TYPE, which lets the callbacks compare them directly
		/// with tabType.
		/// </summary>
		MY_FRIEND,		// 내 친구
		ADD_FRIEND,		// 친구추가
		ACCEPT,			// 수락 거절
		WAIT,			// 수락 대기
		PRESENT_WAIT,	// 선물 대기
	}

	// 친구 탭 타입 enum(상단의 버튼 타입)
	private enum TAP_TYPE {
		/// <summary>
		/// Index into tabOnList and infoList, and the value held in tabType.
		/// </summary>
		MY_FRIEND,		// 내 친구
		ADD_FRIEND,		// 친구추가
		ACCEPT_REJECTION, // 수락 거절
	}

	/************************************************************************/
	/* detail value declete                                                 */
	/************************************************************************/

	// 현재 탭 타입
	private int tabType;

	// 친구 프리팹
	public GameObject		friendPrefab;

	// 테이블 온/오프 오브젝트
	public GameObject[]		tabOnList;
	/// <summary>
	/// Parallel to tabOnList by index; entries may be null, which is why every SetActive on it is
	/// guarded.
	/// </summary>
	public GameObject[]		infoList;


	public GameObject friendGrid;

	// 내 친구수
	public Text textMyFriendCount;

	// 친밀도
	public Text textFriendConnectReward;
	/// <summary>
	/// Its enabled flag is set only after a reward claim; ViewFriend and RequestViewFriend show or
	/// hide go_rewardBtnOn instead.
	/// </summary>
	public Button buttonGetReward;
	public GameObject go_rewardBtnOn;

	// 친구 수
	private int friendCount;

	// 친구 검색
	public InputField		inputFriendSearch;

	// 친구 딕셔너리
	private Dictionary<int, FriendUserInfo>	friendDictionary = new Dictionary<int, FriendUserInfo>();

	// 친구 슬롯 딕셔너리
	private Dictionary<int, FriendSlotNew>	friendSlotDictionary = new Dictionary<int, FriendSlotNew>();

	/// <summary>
	/// Kept up to date by the input field callbacks, but OnClickSearch reads inputFriendSearch.text
	/// directly.
	/// </summary>
	private string	friendNickName = string.Empty;

	// 현재 로비와 연결되어 있는 activity
	private LobbyController		lobbyController;

	/// <summary>
	/// Receives the data from RequestGetFBAUserInfo when action code 7 is chosen on a slot.
	/// </summary>
	public EnemyFisheryInfoManager	enemyFisheryInfoManager;

	// 레벨 오름차순 정렬
	private bool isLevelSort = true;
	// 낚시력 오름차순 정렬
	private bool isFishingPowerSort = true;
	// 접속 오름차순 정렬
	private bool isConnectInfoSort;

	/// <summary>
	/// Guard for ScreenBack: ShowFriend sets it false and ScreenBack sets it true, so a second back
	/// press or close before the next ShowFriend does nothing.
	/// </summary>
	private bool isBool;

	public	NewMessagePopup friendMessagePopup;

	public GameObject go_friendNew;

	private int test;
	private bool isTest;


	/// <summary>
	/// Must be called before any top HUD button, back action or request response uses
	/// lobbyController, since those paths dereference it without a null check (ResponseFriend alone
	/// checks for null).
	/// </summary>
	public	void	SetLobbyController(
		LobbyController lobbyController
	) {
		this.lobbyController = lobbyController;
	}

	private void Awake() {
	}

	/// <summary>
	/// Builds the My Friend list from cached scene data first, then resets the tab state to tab 0
	/// so every tab marker and info panel except the first is hidden.
	/// </summary>
	public void ShowFriend() {

		isBool = false;

		ViewFriend();

		tabType = 0;
		for(int i = 0; i < tabOnList.Length; i++) {
			if(i == 0) {
				tabOnList[i].SetActive(true);
				infoList[i].SetActive(true);
			} else {
				tabOnList[i].SetActive(false);
				if(infoList[i] != null) {
					infoList[i].SetActive(false);
				}
			}
		}

		print("Show Friend");

		// Registers this screen's handler with the shared top HUD; ShopBackDelegate repeats the
		// same call when a shop or mail view returns here.
		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_FRIEND, true);

		go_friendNew.SetActive(UserInfo.Instance().IsNewFRIEND_REQUEST);

		gameObject.SetActive(true);
	}

	/// <summary>
	/// On Android the hardware back button maps to Escape, so it takes the same path as the close
	/// button.
	/// </summary>
	private void Update() {
		if(Application.platform == RuntimePlatform.Android) {
			if(Input.GetKeyDown(KeyCode.Escape)){
				ScreenBack();
			}
		}
	}

	public void OnClickTopButtonDelegate(int type) {
		print("what?");
		// Every currency icon opens the same shop, and mail opens the post view; both are given
		// ShopBackDelegate so the HUD handler is put back on return.
		switch((TOP_MENU_TYPE)type) {
		case TOP_MENU_TYPE.FISHHOOK:
			lobbyController.shopController.ShowShop(ShopBackDelegate);
			break;
		case TOP_MENU_TYPE.COIN:
			lobbyController.shopController.ShowShop(ShopBackDelegate);
			break;
		case TOP_MENU_TYPE.CASH:
			lobbyController.shopController.ShowShop(ShopBackDelegate);
			break;
		case TOP_MENU_TYPE.EMERALD:
			lobbyController.shopController.ShowShop(ShopBackDelegate);
			break;
		case TOP_MENU_TYPE.OPTION:
			break;
		case TOP_MENU_TYPE.BACK:
			ScreenBack();
			break;
		case TOP_MENU_TYPE.MAIL:
			lobbyController.postController.ShowPost(ShopBackDelegate);
			break;
		case TOP_MENU_TYPE.TEST:
			RequestViewFriend();
			break;
		default:
			break;
		}
	}

	public void OnClickClose() {
		ScreenBack();
	}

	/// <summary>
	/// Tapping the tab that is already open does nothing; otherwise the grid is cleared before the
	/// new tab's request is sent, so its response fills an empty list.
	/// </summary>
	public void OnClickTab(int type) {

		// 다른 탭 눌렀을 때 이전 탭 기록 지움
		if(type != tabType)
		{
			ClearGridList();

			tabOnList[tabType].SetActive(false);
			// Unity objects convert to bool as a null/destroyed check, so this is the same test as
			// the != null used below.
			if(infoList[tabType]) {
				infoList[tabType].SetActive(false);
			}
			
			tabType = type;
			
			tabOnList[tabType].SetActive(true);
			if(infoList[tabType] != null) {
				infoList[tabType].SetActive(true);
			}
			
			switch((TAP_TYPE)tabType) {
			case TAP_TYPE.MY_FRIEND:
				RequestViewFriend();
				break;
			case TAP_TYPE.ADD_FRIEND:
				RecommendFriend();
				break;
			case TAP_TYPE.ACCEPT_REJECTION:
				RequestViewResponseFriend();
				break;
			}
		}
	}

	/// <summary>
	/// Each click flips the direction for that column before sorting; the level and fishing-power
	/// flags start true, so the first click on those gives descending order, while the connect flag
	/// starts false and its first click gives ascending.
	/// </summary>
	public void OnClickSortTab(int type) {
		switch(type) {
		case 0:
			isLevelSort = !isLevelSort;
			break;
		case 1:
			isFishingPowerSort = !isFishingPowerSort;
			break;
		case 2:
			isConnectInfoSort = !isConnectInfoSort;
			break;
		}
		ListSort(type);
	}

	/// <summary>
	/// Slots are keyed by position 0..Count-1, not by friend sequence number, and are reused: slot
	/// i is shown again if it exists, otherwise a prefab instance is created under friendGrid. Slot
	/// i then shows the i-th key in the dictionary's enumeration order, so 3 entries fill slots 0,
	/// 1 and 2. Slots beyond Count keep whatever visibility they had, so callers hide them first
	/// through ClearGridList.
	/// </summary>
	private void SetFriendInfo() {

		List<int> keyList = new List<int>(friendDictionary.Keys);

		for(int i = 0; i < friendDictionary.Count; i++) {
			FriendSlotNew slot;
			if(friendSlotDictionary.ContainsKey(i)) {
				slot = friendSlotDictionary[i] as FriendSlotNew;
				slot.gameObject.SetActive(true);
			} else {
				GameObject item = Instantiate(friendPrefab) as GameObject;
				
				item.transform.parent = friendGrid.transform;
				// Keeps the slot's x and y but forces z to 0 and the scale to 1 after reparenting,
				// so the grid lays it out flat at normal size.
				item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0f);
				item.transform.localScale = new Vector3(1f, 1f, 1f);
				
				slot = item.GetComponent("FriendSlotNew") as FriendSlotNew;
				slot.SetOnClickDelegate(OnClickItemDelegate);
				friendSlotDictionary.Add(i, slot);
			}
			slot.SetFriendInfo(friendDictionary[keyList[i]]);
		}
	}

	/** 친구 리스트 옵션 */	
	public	void OnClickItemDelegate(int type, int friendSeq, string userName = "") {

		Debug.Log(type+" Onclick friendSeq  : "+friendSeq);

		// Action codes from the slot: 0 remove, 2 profile (no action), 3 send request, 5 reject, 6
		// accept, 7 open the player's fishery info; any other code is ignored.
		switch(type) {
		case 0:		// 친구 제거

			NewMessagePopup.OnDialogSelect okDelegate = delegate(NewMessagePopup.RESULT_TYPE resultType){
				// A result type of 0 is taken as confirm; the popup is hidden whatever the choice.
				if((int)resultType == 0) {
					RemoveFriend(friendSeq);
				}

				friendMessagePopup.Invisible();
			};

			// Throws if friendSeq is not in friendDictionary, so the slot must belong to the list
			// currently loaded.
			FriendUserInfo removeTarget = friendDictionary[friendSeq];
			friendMessagePopup.showDialog(NewMessagePopup.POPUP_TYPE.OK_OR_CANCEL, string.Format(Localization.Instance.Get("friend_remove_friend_s"), removeTarget.friendName), okDelegate, string.Empty);

			break;
		case 2:		// 프로필 확인

			break;
		case 3:		// 친구 추가
			
			// Sending a request and accepting one both check the friend cap first; rejecting does
			// not, since it cannot raise the count.
			if(checkMaxUserCount()){

				NewMessagePopup.OnDialogSelect okDelegate2 = delegate(NewMessagePopup.RESULT_TYPE resultType){
					if((int)resultType == 0) {
						RequestFriend(friendSeq);
					}
					
					friendMessagePopup.Invisible();
				};

				FriendUserInfo requestTarget = friendDictionary[friendSeq];
				friendMessagePopup.showDialog(NewMessagePopup.POPUP_TYPE.OK_OR_CANCEL, string.Format(Localization.Instance.Get("friend_request_friend_s"), requestTarget.friendName), okDelegate2, string.Empty);
			}

			break;
		case 5:		// 거절
			ResponseFriend(friendSeq, 0, userName);

			break;
		case 6:		// 수락
			
			if(checkMaxUserCount()){
				ResponseFriend(friendSeq, 1, userName);
			}
			
			break;

		case 7:
			
			print ("friendSeq - : "+friendSeq+", "+userName);
			RequestGetFBAUserInfo(friendSeq);
			
			break;
		}
	}

	/// <summary>
	/// friendCount is set only by ViewFriend, so this compares against the list count from the
	/// cached scene data; at or above UserInfo.FRIEND_MAX_COUNT it shows the full-list message and
	/// returns false.
	/// </summary>
	public	bool	checkMaxUserCount(){
		bool res = false;
		print(friendCount+" / "+UserInfo.FRIEND_MAX_COUNT);
		if(friendCount < UserInfo.FRIEND_MAX_COUNT) {

			res = true;
		}else{
			res = false;

			NewMessage message = NewMessage.Create(transform);
			
			message.ShowMessage(Localization.Instance.Get("friend_list_full"), null, 1.5f, true);
		}
		return res;
	}

	public void OnFriendNameChange(string value) {
		friendNickName = value;
	}

	public void OnFriendNameEnd(string value) {
		friendNickName = value;
	}
	
	public void OnClickGetReward() {
		RequestGetFriendConnectReward();
	}

	public void OnClickSearch() {
		// Empty or whitespace-only input is ignored; otherwise the untrimmed text is sent as the
		// nickname.
		if(inputFriendSearch.text.Trim().Length == 0) {

			return;
		} else {
			ClearGridList();
			SearchFriend(inputFriendSearch.text.ToString());
		}
	}

	/// <summary>
	/// Clears the search box and replaces any search result with a fresh recommendation list.
	/// </summary>
	public void OnClickRefresh() {
		inputFriendSearch.text = string.Empty;
		ClearGridList();
		RecommendFriend();
	}

	public void OnClickButton(int type) {
		int index = 0;
		switch((BUTTON_TYPE)type) {
		case BUTTON_TYPE.FRIEND_ACCEPT:
			ClearGridList();
			SetFriendInfo();
			break;
		case BUTTON_TYPE.FRIEND_REQEST:
			ClearGridList();
			SetFriendInfo();
			break;
		}
	}

	/// <summary>
	/// 추천 친구 요청
	/// - URL_RECOMMEND_FRIEND
	/// </summary>
	public void RecommendFriend() {
		Dictionary<string, string> requestDictionary = new Dictionary<string, string>();
		requestDictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		
		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());

				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				switch(status) {
				case NetworkData.OK:

					// Drops the reply if the user has left the Add Friend tab while the request
					// was in flight.
					if(tabType != (int)FRIEND_TAB_TYPE.ADD_FRIEND)
						return;

					JsonData friendListData = jsonData[Param.RECOMMEND_FRIEND];
					for(int j = 0; j < friendListData.Count; j++) {
						FriendUserInfo info = new FriendUserInfo(friendListData[j]);
						info.type = (int)FRIEND_TAB_TYPE.ADD_FRIEND;
						
						// Entries are upserted by friendSeq, so a player repeated in the reply
						// occupies one slot.
						if(friendDictionary.ContainsKey(info.friendSeq)) {
							friendDictionary[info.friendSeq] = info;
						} else {
							friendDictionary.Add(info.friendSeq, info);
						}
					}

					SetFriendInfo();

					break;
				}
			}else if(resultCode == NetworkData.RESULT_ERROR) {
			}else if(resultCode == NetworkData.RESULT_TIMEOUT) {
				//서버 에러
			}
		};
		sr.POST(NetworkData.URL_RECOMMEND_FRIEND, requestDictionary);
	}

	/// <summary>
	/// 친구 찾기
	/// - URL_SEARCH_FRIEND
	/// </summary>
	public void SearchFriend(string nickname) {
		Dictionary<string, string> requestDictionary = new Dictionary<string, string>();
		requestDictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		requestDictionary.Add(Param.NICKNAME, nickname);
		
		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				switch(status) {
				case NetworkData.OK:

					// The search reply holds a single user object, which is added to the list and
					// shown like a recommendation, so it can be sent a request with code 3.
					JsonData data = jsonData[Param.SEARCH_FRIEND];

					FriendUserInfo info = new FriendUserInfo(data);
					info.type = (int)FRIEND_TAB_TYPE.ADD_FRIEND;
					
					if(friendDictionary.ContainsKey(info.friendSeq)) {
						friendDictionary[info.friendSeq] = info; 
					} else {
						friendDictionary.Add(info.friendSeq, info);
					}
					
					SetFriendInfo();
					
					break;

				// Status 202 is handled as an unknown nickname and only shows a short message; the
				// grid stays empty because OnClickSearch cleared it.
				case 202:
					NewMessage message = NewMessage.Create(transform);

					string text = Localization.Instance.Get("common_popup_unknown_user");
					message.ShowMessage(text, null, 1.5f, true);

					break;
				}
			}else if(resultCode == NetworkData.RESULT_ERROR) {
			}else if(resultCode == NetworkData.RESULT_TIMEOUT) {
				//서버 에러
			}else if(resultCode == NetworkData.NOT_SEARCH_FRIEND) {
			}
		};
		sr.POST(NetworkData.URL_SEARCH_FRIEND, requestDictionary);
	}

	/// <summary>
	/// 친구 신청
	/// - URL_REQUEST_FRIEND
	/// </summary>
	public void	RequestFriend(int otherSeq) {

		Dictionary<string, string> requestDictionary = new Dictionary<string, string>();
		requestDictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		requestDictionary.Add(Param.OTHER_SEQ, otherSeq + "");
		
		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				switch(status) {
				case NetworkData.OK:
					
					// On success the entry is removed and its slot hidden in place rather than
					// rebuilding the grid; the backward scan stops at the first slot with the
					// matching sequence number.
					friendDictionary.Remove(otherSeq);

					int count = (int)friendGrid.transform.childCount;
					for(int i = count - 1; i >= 0; i--) {

						FriendSlotNew slot = friendGrid.transform.GetChild(i).GetComponent("FriendSlotNew") as FriendSlotNew;

						if(otherSeq == slot.GetFriendSeq()) {
							slot.gameObject.SetActive(false);
							break;
						}
					}

					break;
				}
			} else if(resultCode == NetworkData.RESULT_ERROR) {
			} else if(resultCode == NetworkData.RESULT_TIMEOUT) { //서버 에러
			}
		};
		sr.POST(NetworkData.URL_REQUEST_FRIEND, requestDictionary);
	}
	
	/// <summary>
	/// 받은 친구요청 리스트
	/// - URL_VIEW_RESPONSE_FRIEND
	/// </summary>
	public void RequestViewResponseFriend() {
		Dictionary<string, string> requestDictionary = new Dictionary<string, string>();
		requestDictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		
		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				switch(status) {
				case NetworkData.OK:

					// Same stale-tab guard as RecommendFriend, for the accept/reject tab.
					if( tabType != (int)FRIEND_TAB_TYPE.ACCEPT )
						return;

					JsonData friendListData = jsonData[Param.RESPONSE_FRIEND];
					for(int j = 0; j < friendListData.Count; j++) {
						FriendUserInfo info = new FriendUserInfo(friendListData[j]);
						info.type = (int)FRIEND_TAB_TYPE.ACCEPT;
						
						if(friendDictionary.ContainsKey(info.friendSeq)) {
							friendDictionary[info.friendSeq] = info;
						} else {
							friendDictionary.Add(info.friendSeq, info);
						}
					}
					
					SetFriendInfo();
					
					break;
				}
			} else if(resultCode == NetworkData.RESULT_ERROR) {
			} else if(resultCode == NetworkData.RESULT_TIMEOUT) {
				//서버 에러
			}
		};
		sr.POST(NetworkData.URL_VIEW_RESPONSE_FRIEND, requestDictionary);
	}

	/// <summary>
	/// 친구 신청 수락/거절
	/// - URL_RESPONSE_FRIEND
	/// </summary>
	public void ResponseFriend(int otherSeq, int friendYn, string userName) {
		
		Dictionary<string, string> requestDictionary = new Dictionary<string, string>();
		requestDictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		requestDictionary.Add(Param.OTHER_SEQ, otherSeq + "");
		// friendYn is 1 to accept and 0 to reject, as passed by OnClickItemDelegate codes 6 and 5.
		requestDictionary.Add(Param.FRIEND_YN, friendYn + "");
		
		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				switch(status) {
				case NetworkData.OK:

					if(friendYn == 1) {
						SetMessagePopup(1, userName);
					}else{
						SetMessagePopup(2, userName);
					}

					friendDictionary.Remove(otherSeq);

					// The scan goes through every grid child: it hides the answered request's slot
					// and counts the request slots still visible. For example, with two pending
					// requests, answering one leaves count2 at 1 and the new flag stays set;
					// answering the last one gives 0 and clears it.
					int count = (int)friendGrid.transform.childCount;
					int count2 = 0;
					for(int i = count - 1; i >= 0; i--) {

						FriendSlotNew slot = friendGrid.transform.GetChild(i).GetComponent("FriendSlotNew") as FriendSlotNew;
						
						if(otherSeq == slot.GetFriendSeq())
						{
							slot.gameObject.SetActive(false);
						}


						if(slot.friend.type == (int)FRIEND_TAB_TYPE.ACCEPT && slot.gameObject.activeSelf) {
							count2 ++;
						}
					}

					// new 아이콘
					if(count2 == 0) {
						// Clearing the flag also hides the new badge here and asks the lobby to
						// refresh its own badge.
						UserInfo.Instance().IsNewFRIEND_REQUEST = false;
						go_friendNew.SetActive(UserInfo.Instance().IsNewFRIEND_REQUEST);
						if(lobbyController != null) {
							lobbyController.UpdateNewIcon();
						}
					} else {
						UserInfo.Instance().IsNewFRIEND_REQUEST = true;
					}
					
					break;
				}
			} else if(resultCode == NetworkData.RESULT_ERROR) {
			} else if(resultCode == NetworkData.RESULT_TIMEOUT) {
				//서버 에러
			}
		};
		sr.POST(NetworkData.URL_RESPONSE_FRIEND, requestDictionary);
	}
	
	/// <summary>
	/// 내 친구 리스트
	/// - URL_VIEW_FRIEND
	/// </summary>
	public void ViewFriend() {
		JsonData jsonData = Statics.GetServerData(SeceneInfo.SECENE_FRIEND);

		JsonData friendListData = jsonData[Param.FRIEND_LIST];
		for(int i = 0; i < friendListData.Count; i++) {
			FriendUserInfo info = new FriendUserInfo(friendListData[i]);
			info.type = (int)FRIEND_TAB_TYPE.MY_FRIEND;
			
			if(friendDictionary.ContainsKey(info.friendSeq)) {
				friendDictionary[info.friendSeq] = info; 
			} else {
				friendDictionary.Add(info.friendSeq, info);
			}
		}
		
		friendCount = friendListData.Count;

		int count = 0;
		int countLevel = UserInfo.FRIEND_MAX_COUNT;
		if(jsonData.Keys.Contains(Param.CONNECT_COUNT)) {
			count = int.Parse(jsonData[Param.CONNECT_COUNT].ToString());
		}

		if(jsonData.Keys.Contains(Param.CONNECT_LEVEL)) {
			// The reward target is the connect level times 30, or 20 if the key is absent; for
			// example level 2 gives 60, and a connect count of 60 or more shows the reward marker.
			countLevel = int.Parse(jsonData[Param.CONNECT_LEVEL].ToString()) * 30;
		}else {
			countLevel = 20;
		}
		
		textMyFriendCount.text = string.Format("({0}/{1})", friendListData.Count, UserInfo.FRIEND_MAX_COUNT);
		textFriendConnectReward.text = string.Format("({0}/{1})", count, countLevel);
		if(count >= countLevel) {
			go_rewardBtnOn.SetActive(true);
		} else {
			go_rewardBtnOn.SetActive(false);
		}

		SetFriendInfo();
	}

	/// <summary>
	/// 내 친구 리스트
	/// - URL_VIEW_FRIEND
	/// </summary>
	public void RequestViewFriend() {

		Dictionary<string, string> requestDictionary = new Dictionary<string, string>();
		requestDictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		
		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				switch(status) {
				case NetworkData.OK:
					
					// Same stale-tab guard as the other list requests, so a reply after switching
					// tabs leaves the current list alone.
					if(tabType != (int)FRIEND_TAB_TYPE.MY_FRIEND)
						return;

					friendDictionary.Clear();
					JsonData friendListData = jsonData[Param.FRIEND_LIST];
					for(int i = 0; i < friendListData.Count; i++) {
						FriendUserInfo info = new FriendUserInfo(friendListData[i]);
						info.type = (int)FRIEND_TAB_TYPE.MY_FRIEND;
						
						if(friendDictionary.ContainsKey(info.friendSeq)) {
							friendDictionary[info.friendSeq] = info;
						} else {
							friendDictionary.Add(info.friendSeq, info);
						}
					}

					int count = 0;
					int countLevel = 30;
					if(jsonData.Keys.Contains(Param.CONNECT_COUNT)) {
						count = int.Parse(jsonData[Param.CONNECT_COUNT].ToString());
					}
					
					if(jsonData.Keys.Contains(Param.CONNECT_LEVEL)) {
						countLevel = int.Parse(jsonData[Param.CONNECT_LEVEL].ToString()) * 30;
					}else {
						countLevel = 20;
					}
					
					// This count text uses a fixed 10 as its maximum, while ViewFriend uses
					// UserInfo.FRIEND_MAX_COUNT.
					textMyFriendCount.text = string.Format("({0}/{1})", friendListData.Count, 10);
					textFriendConnectReward.text = string.Format("({0}/{1})", count, countLevel);
					if(count >= countLevel) {
						go_rewardBtnOn.SetActive(true);
					} else {
						go_rewardBtnOn.SetActive(false);
					}
					
					SetFriendInfo();
					
					break;
				}
			} else if(resultCode == NetworkData.RESULT_ERROR) {
			} else if(resultCode == NetworkData.RESULT_TIMEOUT) {
				//서버 에러
			}
		};
		sr.POST(NetworkData.URL_VIEW_FRIEND, requestDictionary);
	}

	/// <summary>
	/// 친구 제거
	/// - URL_REMOVE_FRIEND
	/// </summary>
	public void	RemoveFriend(int otherSeq) {
		
		Dictionary<string, string> requestDictionary = new Dictionary<string, string>();
		requestDictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		requestDictionary.Add(Param.OTHER_SEQ, otherSeq + "");
		
		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				switch(status) {
				case NetworkData.OK:
				{
					// The slot for the removed friend is hidden and the count text updated from
					// the remaining dictionary size, without another server call.
					friendDictionary.Remove(otherSeq);

					int count = (int)friendGrid.transform.childCount;
					for(int i = count - 1; i >= 0; i--) {
						
						FriendSlotNew slot = friendGrid.transform.GetChild(i).GetComponent("FriendSlotNew") as FriendSlotNew;
						if(otherSeq == slot.GetFriendSeq()) {
							slot.gameObject.SetActive(false);
							textMyFriendCount.text = string.Format("({0}/{1})", friendDictionary.Count, 10);
							break;
						}

					}
					break;
				}
				}
			} else if(resultCode == NetworkData.RESULT_ERROR) {
			} else if(resultCode == NetworkData.RESULT_TIMEOUT) { 
				//서버 에러
			}
		};
		sr.POST(NetworkData.URL_REMOVE_FRIEND, requestDictionary);
	}

	/// <summary>
	/// 친구 접속 보상받기
	/// - URL_RECEIVE_FRIEND_CONNECT_REWARD
	/// </summary>
	public void RequestGetFriendConnectReward() {
		
		// The progress indicator is stopped at the end of the callback for every result code, so
		// it cannot stay on after a failed or timed-out request.
		Statics.ShowProgress(transform);
		Dictionary<string, string> requestDictionary = new Dictionary<string, string>();
		requestDictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		
		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				switch(status) {
				case NetworkData.OK:
					
					// The coin total is replaced with the server's value rather than adjusted
					// locally.
					if(jsonData.Keys.Contains(Param.COIN)) {
						UserInfo.Instance().coin = int.Parse(jsonData[Param.COIN].ToString());
						
					}
					
					int count = 0;
					int countLevel = 30;
					if(jsonData.Keys.Contains(Param.CONNECT_COUNT)) {
						count = int.Parse(jsonData[Param.CONNECT_COUNT].ToString());
					}
					
					if(jsonData.Keys.Contains(Param.CONNECT_LEVEL)) {
						countLevel = int.Parse(jsonData[Param.CONNECT_LEVEL].ToString()) * 30;
					}else {
						countLevel = 20;
					}

					textFriendConnectReward.text = string.Format("({0}/{1})", count, countLevel);
					// After a claim the button is disabled while the new connect count is below
					// the new target.
					if(count < countLevel) {
						buttonGetReward.enabled = false;
					} else {
						buttonGetReward.enabled = true;
					}

					NewMessage message = NewMessage.Create(transform);
					
					// The reward is delivered by mail, so the message tells the player to check
					// the post box.
					string text = Localization.Instance.Get("common_popup_friend_connect_reward_send_post");
					message.ShowMessage(text, null, 1.5f, true);

					break;
				}
			} else if(resultCode == NetworkData.RESULT_ERROR) {
			} else if(resultCode == NetworkData.RESULT_TIMEOUT) { //서버 에러
			}

			Statics.StopProgress();
		};
		sr.POST(NetworkData.URL_RECEIVE_FRIEND_CONNECT_REWARD, requestDictionary);
	}

	/// <summary>
	/// Loads another player's data for a visit, stores it in the lobby's shared dictionary keyed by
	/// user sequence number, then hides this screen and the top HUD and opens the lobby's visit
	/// view.
	/// </summary>
	private void RequestVisitUser(string userSeq) {
		
		Statics.ShowProgress(transform);
		Dictionary<string, string> requestDictionary = new Dictionary<string, string>();
		requestDictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		requestDictionary.Add(Param.OTHER_SEQ, userSeq);
		
		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				switch(status) {
				case NetworkData.OK:
					
					VisitUserInfo visitUserInfo = new VisitUserInfo();
					visitUserInfo.SetUserInfo(jsonData);
					
					if(lobbyController.visitUserdic.ContainsKey(visitUserInfo.userSeq)) {
						lobbyController.visitUserdic[visitUserInfo.userSeq] = visitUserInfo;
					}else {
						lobbyController.visitUserdic.Add(visitUserInfo.userSeq, visitUserInfo);
					}
					
					gameObject.SetActive(false);
					TopHUDController.Instance.gameObject.SetActive(false);
					
					lobbyController.ShowAttendanceRankingVisit(true);
					
					break;
				}
			} else if(resultCode == NetworkData.RESULT_ERROR) {
			} else if(resultCode == NetworkData.RESULT_TIMEOUT) { //서버 에러
			}

			Statics.StopProgress();
		};
		sr.POST(NetworkData.URL_VISIT_USER, requestDictionary);
	}

	/// <summary>
	/// Fetches the chosen player's data with a GET and passes it to enemyFisheryInfoManager;
	/// statuses 103 and 301 are received but cause no action. The request is attached to this
	/// object's parent transform.
	/// </summary>
	private void RequestGetFBAUserInfo(int otherSeq) {
		
		Dictionary<string, string> requestDictionary = new Dictionary<string, string>();
		requestDictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken.ToString());
		requestDictionary.Add(Param.OTHER_SEQ, otherSeq.ToString());
		
		ServerRequest sr = new ServerRequest(this, transform.parent);
		sr.OnDone = delegate (WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				switch(status) {
				case NetworkData.OK:
					
					print("URL_GET_AQUARIUMINFO OK");

					enemyFisheryInfoManager.Show(jsonData, 0, otherSeq, string.Empty);
					
					break;
					
				case 103:
					
					break;
					
				case 301:
					
					break;
				}
			} else if(resultCode == NetworkData.RESULT_ERROR) {
			} else if(resultCode == NetworkData.RESULT_TIMEOUT) { //서버 에러
			}
		};
		sr.GET(NetworkData.URL_GET_FBA_ATKUSERINFO_M, requestDictionary, 0);
	}

	public	void	ShopBackDelegate() {

		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_FRIEND, true);

	}

	/// <summary>
	/// Clears the grid, scrolls it back to the top (a normalized position of 1 is the top edge),
	/// hides the current tab's markers, and returns control to the lobby before hiding this screen.
	/// </summary>
	public	void	ScreenBack() {
		if(!isBool) {
		
			isBool = true;
			ClearGridList();

			// Assumes friendGrid's parent carries the ScrollRect component.
			UnityEngine.UI.ScrollRect sr = friendGrid.transform.parent.gameObject.GetComponent<UnityEngine.UI.ScrollRect>();
			sr.verticalNormalizedPosition = 1;

			tabOnList[tabType].SetActive(false);
			if(infoList[tabType] != null) {
				infoList[tabType].SetActive(false);
			}

			lobbyController.BackDelegate();
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Empties the data and hides every pooled slot without destroying it, so later SetFriendInfo
	/// calls reuse the slots.
	/// </summary>
	public void ClearGridList() {
		friendDictionary.Clear();

		using (var e = friendSlotDictionary.Values.GetEnumerator()) {
			while(e.MoveNext()) {
				e.Current.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Sorts the current entries by level, fishing power or upMin according to sortType, using that
	/// column's direction flag, then rebuilds the dictionary from the sorted pairs so SetFriendInfo
	/// fills slots in that order. Any sortType other than 0 to 2 compares every pair as equal.
	/// </summary>
	public void ListSort(int sortType) {
		// 먼저 친구 List를 Value값 으로 정렬
		var sortList = friendDictionary.ToList();
		sortList.Sort((friendInfo1, friendInfo2) => {
			int value1 = 0;
			int value2 = 0;

			//Sort by Level 
			if(sortType == 0)
			{
				value1 = friendInfo1.Value.level;
				value2 =  friendInfo2.Value.level;
				
				return CheckSortValue(value1, value2, isLevelSort);
			}
			//Sort by FishingPower
			else if(sortType == 1) 
			{
				value1 = friendInfo1.Value.fishingPower;
				value2 =  friendInfo2.Value.fishingPower;
				
				
				return CheckSortValue(value1, value2, isFishingPowerSort);
			}
			//Sort by Login
			else if(sortType == 2) 
			{
				value1 = friendInfo1.Value.upMin;
				value2 =  friendInfo2.Value.upMin;
				return CheckSortValue(value1, value2, isConnectInfoSort);
			}
			return 0;
		});

		//소트된 리스트의 Value 의 Key값으로 다시 Dictionary에 ADD
		ClearGridList();
		foreach(KeyValuePair<int,FriendUserInfo> friendInfo in sortList)
		{
			friendDictionary.Add(friendInfo.Key, friendInfo.Value);
		}
		SetFriendInfo();
	}

	/// <summary>
	/// Returns -1, 0 or 1. With isHigh set, -1 means value1 is smaller; otherwise -1 means value1
	/// is larger.
	/// </summary>
	public int CheckSortValue(int value1, int value2, bool isHigh) {
		if(isHigh) {
			if(value1 < value2)
				return -1;
			if(value1 > value2)
				return 1;
			return 0;
		} else {
			if(value1 > value2)
				return -1;
			if(value1 < value2)
				return 1;
			return 0;
		}
	}

	/// <summary>
	/// Type 0 shows a fixed message, 1 and 2 format the accept or reject message with userName; any
	/// other type shows an empty string.
	/// </summary>
	public	void	SetMessagePopup(int type, string userName = ""){
		
		string str = string.Empty;
		switch(type){
		case 0:
			str = Localization.Instance.Get("common_popup_already_registered_friend\uFEFF");
			break;
		case 1:
			str = string.Format(Localization.Instance.Get("friend_accept_friend_s"), userName);
			break;
		case 2:
			str = string.Format(Localization.Instance.Get("friend_reject_friend_s"), userName);
			break;
		}

		NewMessage message = NewMessage.Create(transform);

		message.ShowMessage(str, null, 1F);

	}

}
