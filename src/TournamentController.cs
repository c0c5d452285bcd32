/*
 * Runs a Unity tournament screen. It reads cached league-list server data and builds one slot per
 * tournament into three league grids. It then picks a current tournament to preview with its
 * rewards, the player's record and the player's class. Slot buttons call back into
 * OnClickTournamentButton and OnClicTournamentkSlot, which fetch a ranking and open the result
 * popup, enter the game scene through the static stage info, or show a dialog. SetTournamentInfo
 * sets the shared qualityType and currentTypeInfo, so ShowView runs it before the preview and the
 * tab loop read them. Close is guarded by isBack so the lobby callback fires once per showing, and
 * ShowTournament resets that guard.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System;

public class TournamentController : MonoBehaviour {

	/// <summary>
	/// One background per tournament type; SetTournamentType activates index type - 1, so types 1
	/// to 3 map to entries 0 to 2.
	/// </summary>
	public GameObject[] go_TypeBg = new GameObject[3];
	/// <summary>
	/// League badges indexed by league 0 to 2; only the entry matching the previewed league stays
	/// active.
	/// </summary>
	public GameObject[] go_Grade = new GameObject[3];
	public Sprite[] sprite_ClassMark	= new Sprite[4];

	/// <summary>
	/// Class images indexed by the rank grade 0 to 4 in GetClassGrade; only the matching image is
	/// shown.
	/// </summary>
	public GameObject[] go_classImg = new GameObject[5];

	/// <summary>
	/// Parallel to tournamentGrid and indexed by league; each tab is toggled together with its
	/// grid's parent panel.
	/// </summary>
	public GameObject[] tabOnList = new GameObject[3];

	public GameObject rewardSlotPrefab;
	public GameObject rewardGrid;

	/// <summary>
	/// Each grid holds the slots of one league, chosen by tournamentLeague, so that value must lie
	/// between 0 and 2.
	/// </summary>
	public GameObject[] tournamentGrid = new GameObject[3];
	public Text txtMyClass;
	public Image img_myClassMark;

	public GameObject tournamentTypePrefab;

	public GameObject go_tournamentList;

	public Text txt_myRecord;
	public Text txt_recordType;

	public TournamentRewardSlotNew myReward;
	public GameObject noRecord;

	[HideInInspector]
	public int myValue;

	[HideInInspector]
	public FishBookInfo fishInfo;
	[HideInInspector]
	public TournamentRankingInfo myRankingInfo;
	[HideInInspector]
	public LobbyController lobbyController;

	public BackDelegate backDelegate;

	private Dictionary<int, TournamentRankingInfo> tournamentInfoDictionary		= new Dictionary<int, TournamentRankingInfo>();
	/// <summary>
	/// Reward entries grouped by rewardType; SetResultInfo appends to them on every call.
	/// </summary>
	private Dictionary<int, List<TournamentRewardInfo>> typeRewardDic			= new Dictionary<int, List<TournamentRewardInfo>>();
	/// <summary>
	/// Reward slot objects keyed by rewardOrder; they are created on the first SetRewardData call
	/// and reused afterwards.
	/// </summary>
	private Dictionary<int, TournamentRewardSlotNew> rewardList					= new Dictionary<int, TournamentRewardSlotNew>();

	/// <summary>
	/// Selected league tab 0 to 2. SetTournamentInfo sets it from the battle grade, OnClickTab
	/// changes it, and a join copies it into the stage info.
	/// </summary>
	private int qualityType;

	public TournamentResultPopupController resultPopupController;

	/// <summary>
	/// Becomes true once SetRewardData has built the slot objects; later calls only update the
	/// slots already stored by rewardOrder.
	/// </summary>
	private bool isRewardObjectSet;

	/// <summary>
	/// Tournament previewed on show, chosen in SetTournamentInfo; if no tournament qualifies it
	/// keeps its earlier value.
	/// </summary>
	private TournamentTypeInfo currentTypeInfo;
	private bool isCurrentRewardSet;
	private bool isInit;

	/// <summary>
	/// Set by Close so that a second close request does not notify the lobby again; ShowTournament
	/// clears it.
	/// </summary>
	private bool isBack;


	/// <summary>
	/// Builds the view once, hides the class label until ShowMyClass reveals it, and marks the
	/// controller initialised for later showings.
	/// </summary>
	void Awake(){
		txtMyClass.gameObject.SetActive (false);
		ShowView ();
		isInit = true;
	}

	public void ShowTournament()
	{
		isBack = false;
		// isInit is true only after Awake has built the view; before that, activating the object
		// below runs Awake, which builds it, so the view is not built twice.
		if (isInit) {
			ShowView ();
		} 
		gameObject.SetActive (true);

		// Registers this screen's top-bar handler; TopBarBackDelegate registers it again after the
		// shop or mail screen returns.
		TopHUDController.Instance.SetButtonDelegate (OnClickTopButtonDelegate, SeceneInfo.SCREEN_TOURNAMENT, true);
	}

	/// <summary>
	/// Rebuilds everything from the cached tournament server data and closes any open result popup.
	/// </summary>
	private void ShowView(){
		resultPopupController.Close ();
		go_tournamentList.SetActive (true);

		// Reset here but overwritten from the battle grade inside SetTournamentInfo before the tab
		// loop below reads it.
		qualityType = 0;
		for(int i = 0; i < go_TypeBg.Length; i++) {
			go_TypeBg [i].SetActive(false);
		}

		JsonData serverData = Statics.GetServerData(SeceneInfo.SECENE_TOURNAMENT);
		SetTournamentInfo(serverData [Param.LEAGUE_LIST]);


		//현재 토너먼트 보여주기
        OnClicTournamentkSlot(currentTypeInfo);
		// Shows only the tab and grid of qualityType; for example, battle grade 2 gives
		// qualityType 1, so the second tab and its grid are shown and the rest hidden.
		for(int i = 0; i < tabOnList.Length; i++) {
			if(qualityType == i) {
				tabOnList[i].SetActive(true);
				tournamentGrid[i].transform.parent.gameObject.SetActive(true);
			} else {
				tabOnList[i].SetActive(false);
				tournamentGrid[i].transform.parent.gameObject.SetActive(false);
			}
		}
		//등급 설정
		SetMyCalssGrade ();
	}

	void Update(){
		// Escape or Backspace first closes an open result popup and restores the list; it leaves
		// the screen only when no popup is open.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace)) {
			print("tournament Update down : " + isBack);

			if(resultPopupController.gameObject.activeSelf) {
				resultPopupController.Close ();
				go_tournamentList.SetActive(true);
			} else {
				Close();
			}
		}
	}

	public void Close(){
		print("tournament Close : " + isBack);

		if (!isBack) {
			isBack = true;
			gameObject.SetActive (false);
			lobbyController.TopBarBackDelegate ();
		}
	}

	/// <summary>
	/// type picks the dialog. 0 asks to confirm joining another tournament, titled by league 0 to 2
	/// (any other league gives an empty title), and OK joins. 1 shows not-open, and touching it
	/// refetches league info. 2 shows the class-restriction notice.
	/// </summary>
	private void ShowTournamentPopup(int type, int league = 0, TournamentTypeInfo tournamentTypeInfo = null){
		PopupTypeC popup = PopupTypeC.Create (this.transform.parent.transform);
		if (type == 0) {
			string title = string.Empty;

			switch (league) {
			case 0 :
				title = Localization.Instance.Get ("tournament_pro_tournament");
				break;
			case 1 :
				title = Localization.Instance.Get ("tournament_premium_tournament");
				break;
			case 2 :
				title = Localization.Instance.Get ("tournament_masters_tournament");
				break;
			}

			string message = string.Format(Localization.Instance.Get ("tournament_error_another_tournament_ing"), title);
			PopupTypeC.OnDialogSelect onSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
			{

				if (resultType == PopupTypeC.RESULT_TYPE.OK) {
					RequestJoinTournament (tournamentTypeInfo, true);
					popup.close ();
				} else {
					popup.close ();
				} 
			};

			popup.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, message, onSelect);
		} else if (type == 1) {
			PopupTypeC.OnDialogSelect onSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
			{
				if (resultType == PopupTypeC.RESULT_TYPE.TOUCH) {
					RequestViewTournamentM ();
					popup.close ();
				} else {
					popup.close ();
				} 
			};

			string message = Localization.Instance.Get ("tournament_not_open");

			popup.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, message, onSelect);
		} else if (type == 2) {
			PopupTypeC.OnDialogSelect onSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
			{
				if (resultType == PopupTypeC.RESULT_TYPE.TOUCH) {
					popup.close ();
				}
			};

			string message = Localization.Instance.Get ("common_popup_tournament_not_class");

			popup.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, message, onSelect);
		}
	}

	/// <summary>
	/// The ranges overlap: grade 2 may open tabs 0 and 1, grade 3 tabs 1 and 2, grades above 3 only
	/// tab 2, and grades below 1 no tab. For example, grade 2 with type 2 returns false.
	/// </summary>
	private bool CheckGrade(int type){
		int grade = UserInfo.Instance ().GetBattleGrade ();

		print ("Grade - " + type + ", " + grade);

		switch (type) {
		case 0:
			if (1 <= grade && grade <= 2) {
				return true;
			}
			break;

		case 1:
			if (2 <= grade && grade <= 3) {
				return true;
			}
			break;

		case 2:
			if (3 <= grade) {
				return true;
			}
			break;
		}
		return false;
	}
		
	/// <summary>
	/// All four currency buttons open the same shop, and MAIL opens the post screen; each passes
	/// TopBarBackDelegate so this handler is restored on return.
	/// </summary>
	public void OnClickTopButtonDelegate(int type){
		switch ((TOP_MENU_TYPE)type) {
		case TOP_MENU_TYPE.FISHHOOK : 
			if(lobbyController != null) {
				lobbyController.shopController.ShowShop (TopBarBackDelegate);
			}
			break;
		case TOP_MENU_TYPE.COIN : 
			if(lobbyController != null) {
				lobbyController.shopController.ShowShop (TopBarBackDelegate);
			}
			break;
		case TOP_MENU_TYPE.CASH : 
			if(lobbyController != null) {
				lobbyController.shopController.ShowShop (TopBarBackDelegate);
			}
			break;
		case TOP_MENU_TYPE.EMERALD : 
			if(lobbyController != null) {
				lobbyController.shopController.ShowShop (TopBarBackDelegate);
			}
			break;
		case TOP_MENU_TYPE.OPTION : 
			break;
		case TOP_MENU_TYPE.BACK : 
			Close ();
			break;
		case TOP_MENU_TYPE.MAIL :           
			if(lobbyController != null) {
				lobbyController.postController.ShowPost (TopBarBackDelegate);
            }
			break;
		case TOP_MENU_TYPE.TEST :
			break;
		default: break;
		}
	}

	public void TopBarBackDelegate(){
		TopHUDController.Instance.SetButtonDelegate (OnClickTopButtonDelegate, SeceneInfo.SCREEN_TOURNAMENT, true);                
	}
	public void SetLobbyController(LobbyController lobbyController){
		this.lobbyController = lobbyController;
	}

	/// <summary>
	/// 토너먼트 등급 선택버튼
	/// </summary>
	/// <param name="type">Type.</param>
	public void OnClickTab(int type){
		// A tab the grade does not allow shows the class notice and keeps the current tab.
		if (!CheckGrade (type)) {
			ShowTournamentPopup (2);
			return;
		}

		// Selecting the tab that is already open does nothing; otherwise the old tab and grid are
		// hidden before the new ones are shown.
		if (type != qualityType) {
			tabOnList [qualityType].SetActive (false);
			tournamentGrid [qualityType].transform.parent.gameObject.SetActive (false);
			qualityType = type;
			tabOnList [qualityType].SetActive (true);
			tournamentGrid [qualityType].transform.parent.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// 참가 버튼 클릭
	/// </summary>
	/// <param name="type">타입</param>
	public void OnClickTournamentButton(int type, TournamentTypeInfo tournamentTypeInfo){
		// Type 0 shows the switch-confirm popup if the player has already joined, and fetches the
		// ranking otherwise. Type 1 joins unless the end date has passed. Type 2 shows the
		// not-open popup.
		switch (type) {
		//1.참여버튼 클릭시(랭킹 보기)
		case 0: 
			if (tournamentTypeInfo.isJoin) {
				ShowTournamentPopup (0, tournamentTypeInfo.tournamentLeague, tournamentTypeInfo);
			} else {
				RequestTournamentRankingM (tournamentTypeInfo);
			}
			break;
		
		case 1: 

			// Compares with the local clock; an endDate 10 seconds ago gives TotalSeconds -10,
			// which is 0 or less, so the not-open popup appears and the progress indicator stops.
			if ((tournamentTypeInfo.endDate - DateTime.Now).TotalSeconds <= 0) {
				ShowTournamentPopup (1);
				Statics.StopProgress ();
			} else {
				RequestJoinTournament (tournamentTypeInfo);
			}

			break;
				
				//3.데이터패치 실패 시 버튼
		case 2:
			ShowTournamentPopup (1);
			break;
		}
	}

	/// <summary>
	/// Previews one tournament: reward slots, league badge and type background, then the record
	/// text with a unit suffix chosen by tournamentType.
	/// </summary>
	public void OnClicTournamentkSlot(TournamentTypeInfo tournamentTypeInfo) {

		SetRewardData(tournamentTypeInfo.rewardInfoList);

		SetTournamentType (tournamentTypeInfo.tournamentLeague, tournamentTypeInfo.tournamentType);

		if (tournamentTypeInfo.isMyRecord) {
			myReward.gameObject.SetActive (true);
			noRecord.SetActive (false);
			txt_myRecord.text = tournamentTypeInfo.myValue.ToString ();
		} else {
			myReward.gameObject.SetActive (false);
			noRecord.SetActive (true);
			txt_myRecord.text = "-";
		}

		string targetType = string.Empty;

		// Type 1 gets "cm", 2 a localized fish unit and 3 "Pt"; any other type leaves the unit
		// empty.
		switch (tournamentTypeInfo.tournamentType) {

		case 1 :
			targetType = "cm";
			break;
		case 2 :
			targetType = Localization.Instance.Get ("common_unit_fish");
			break;
		case 3 :
			targetType = "Pt";
			break;
		}
		txt_recordType.text = targetType;
	}

	/// <summary>
	/// 토너먼트 정보 세팅
	/// </summary>
	/// <param name="data">토너먼트 서버정보</param>
	private void SetTournamentInfo(JsonData data){

		// Clears every grid before rebuilding so repeated ShowView calls do not stack slots.
		for (int i = 0; i < tournamentGrid.Length; i++) {
			int childCount = tournamentGrid [i].transform.childCount;
			for (int j = childCount - 1; j >= 0; j--) {
				GameObject.Destroy (tournamentGrid [i].transform.GetChild (j).gameObject);
			}
		}

		// Battle grades 1 to 3 map to league and tab 0 to 2; any other grade falls back to 0. For
		// example, grade 3 gives gradeNum 2.
		int grade = UserInfo.Instance ().GetBattleGrade ();
		int gradeNum = 0;
		switch (grade) {
		case 1:
			gradeNum = 0;
			qualityType = 0;
			break;
		case 2:
			gradeNum = 1;
			qualityType = 1;
			break;
		case 3:
			gradeNum = 2;
			qualityType = 2;
			break;
		default:
			gradeNum = 0;
			qualityType = 0;
			break;
		}

		List<TournamentTypeInfo> currentList = new List<TournamentTypeInfo> ();
		isCurrentRewardSet = false;

		List<TournamentTypeInfo> tournamentInfoList = new List<TournamentTypeInfo>();
		for (int i = 0; i < data.Count; i++) {
			TournamentTypeInfo tournamentTypeInfo = new TournamentTypeInfo (data[i]);
			tournamentInfoList.Add (tournamentTypeInfo);
		}
		// Ascending by tournamentCount, so slot order and the choice of current tournament follow
		// that count.
		tournamentInfoList.Sort (delegate(TournamentTypeInfo infoNow, TournamentTypeInfo infoAfter) {
			return infoNow.tournamentCount.CompareTo (infoAfter.tournamentCount);
		});

		for (int i = 0; i < data.Count; i++) {
            
			// One slot per server entry; its click and slot callbacks route back into this
			// controller.
			GameObject obj = (GameObject)Instantiate (tournamentTypePrefab);
			obj.transform.parent = tournamentGrid [tournamentInfoList[i].tournamentLeague].transform;
			obj.transform.localScale = new Vector3 (1, 1, 1);

			TournamentTypeSlot tournamentTypeSlot = obj.GetComponent ("TournamentTypeSlot") as TournamentTypeSlot;

			tournamentTypeSlot.SetDelegate (OnClickTournamentButton);
			tournamentTypeSlot.SetSlotDelegate (OnClicTournamentkSlot);

			switch (tournamentInfoList[i].tournamentLeague) {
			case 0 :
				tournamentTypeSlot.SetTournamentType (tournamentInfoList[i]);
				break;
			case 1 :
				tournamentTypeSlot.SetTournamentType (tournamentInfoList[i]);
				break;
			case 2 :
				tournamentTypeSlot.SetTournamentType (tournamentInfoList[i]);
				break;
			}
            
			// Only the first entry, in sorted order, of the player's league with state 1 becomes
			// currentTypeInfo; currentList keeps all of that league for the fallback below.
			if (tournamentInfoList [i].tournamentLeague == gradeNum) {      //1. 내가 속한 등급일때
				currentList.Add (tournamentInfoList [i]);

				if (tournamentInfoList [i].tournamentState == 1 && !isCurrentRewardSet) {		//1.1 진행중일때
					isCurrentRewardSet = true;
					currentTypeInfo = tournamentInfoList [i];
				}
			}
		}

		//2. 진행 중이지 않을 때
		if (!isCurrentRewardSet) {
			// Fallback: the first tournament of the player's league whose state is above 1.
			for (int i = 0; i < currentList.Count; i++) {
				if (currentList [i].tournamentState > 1 && !isCurrentRewardSet) {
					isCurrentRewardSet = true;
					currentTypeInfo = currentList [i];
					break;
				}
			}
		}
	}
		
	/// <summary>
	/// 리워드 정보 세팅
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetResultInfo(JsonData data){
		
		// Each reward entry is appended to the list for its rewardType, which is created the first
		// time that type appears; the current preview is then refreshed.
		if (data.Keys.Contains (Param.TOURNAMENT_REWARD)) {
			JsonData rewardInfoDatas = data [Param.TOURNAMENT_REWARD];

			for (int i = 0; i < rewardInfoDatas.Count; i++) {
				TournamentRewardInfo tournamentRewardInfo = new TournamentRewardInfo (rewardInfoDatas [i]);
                if (typeRewardDic.ContainsKey(tournamentRewardInfo.rewardType)) {
                    typeRewardDic[tournamentRewardInfo.rewardType].Add(tournamentRewardInfo);
                }
                else {
                    List<TournamentRewardInfo> rewardInfoList = new List<TournamentRewardInfo>();
                    typeRewardDic.Add(tournamentRewardInfo.rewardType, rewardInfoList);
                    typeRewardDic[tournamentRewardInfo.rewardType].Add(tournamentRewardInfo);
                }
            }

            OnClicTournamentkSlot(currentTypeInfo);
        }

		// The second argument is passed as 0; without the MY_RANKING key, myRankingInfo keeps its
		// previous value.
		if (data.Keys.Contains (Param.MY_RANKING)) {
			JsonData rankingInfoDatas = data [Param.MY_RANKING];
			myRankingInfo = new TournamentRankingInfo (rankingInfoDatas,0);
		
		} else {
			
		}

	}

	/// <summary>
	/// 보상 정보 표시
	/// </summary>
	/// <param name="rewardInfoList">Reward info list.</param>
	private void SetRewardData(List<TournamentTypeInfo.RewardInfo> rewardInfoList){

		// The first call instantiates one slot per reward and stores it by rewardOrder, and a
		// duplicate order replaces the stored reference. Later calls update the stored slot for
		// each rewardOrder.
		for (int i = 0; i < rewardInfoList.Count; i++) {

			if (isRewardObjectSet) {
                rewardList[rewardInfoList[i].rewardOrder].SetRewardInfo(rewardInfoList[i]);
			} else {
				GameObject obj = (GameObject)Instantiate (rewardSlotPrefab);
				obj.transform.parent = rewardGrid.transform;
				obj.transform.localScale = new Vector3 (1, 1, 1);

				TournamentRewardSlotNew rSlot = obj.GetComponent ("TournamentRewardSlotNew") as TournamentRewardSlotNew;
				rSlot.SetRewardInfo (rewardInfoList[i]);
                if (rewardList.ContainsKey(rewardInfoList[i].rewardOrder)) {
                    rewardList[rewardInfoList[i].rewardOrder] = rSlot;
                }
                else {
                    rewardList.Add(rewardInfoList[i].rewardOrder, rSlot);
                }
			}
		}

		if (!isRewardObjectSet) {
			isRewardObjectSet = true;
		}
	}

	/// <summary>
	/// 토너먼트 등급 세팅
	/// </summary>
	/// <param name="league">대회 리그 (등급)</param>
	/// <param name="type">토너먼트 타입</param>
	private void SetTournamentType(int league, int type){
		// Hides every type background, shows only the badge for league, then shows background type
		// - 1; for example, type 3 uses index 2.
		for (int i = 0; i < go_TypeBg.Length; i++) {
			go_TypeBg [i].SetActive (false);
		}

		for (int i = 0; i < go_Grade.Length; i++) {
			if (i == league) {
				go_Grade [i].SetActive (true);
			} else {
				go_Grade [i].SetActive (false);
			}
		}
		go_TypeBg [type - 1].SetActive (true);
	}

	/// <summary>
	/// Uses rankGrade from the FBA info, not the battle grade that gates the tabs; the label hidden
	/// in Awake is activated by an Invoke after 0.01 seconds.
	/// </summary>
	private void SetMyCalssGrade(){
		int grade = UserInfo.Instance ().GetFBAInfo ().rankGrade;

		print (" myGrade- " + grade);
		txtMyClass.text = GetClassGrade (grade);

		Invoke ("ShowMyClass", 0.01f);
	}

	private void ShowMyClass(){
		txtMyClass.gameObject.SetActive (true);
	}

	/// <summary>
	/// Toggles the class images as a side effect and returns the localized class name; a grade
	/// outside 0 to 4 shows no image and returns an empty string.
	/// </summary>
	private string GetClassGrade(int grade){
		print ("grade - " + grade);

		string gradeName = string.Empty;

		for (int i = 0; i < go_classImg.Length; i++) {
			if (i == grade) {
				go_classImg [i].SetActive (true);
			} else {
				go_classImg [i].SetActive (false);
			}
		}

		switch (grade) {
		case 0 :
			gradeName = Localization.Instance.Get ("common_beginner");
			break;
		case 1 :
			gradeName = Localization.Instance.Get ("common_bronze");
			break;
		case 2 :
			gradeName = Localization.Instance.Get ("common_silver");
			break;
		case 3 :
			gradeName = Localization.Instance.Get ("common_gold");
			break;
		case 4 :
			gradeName = Localization.Instance.Get ("common_masters");
			break;
		}

		return gradeName;
	}



	public delegate void BackDelegate();

	/// <summary>
	/// Values match the tournamentType numbers switched on in OnClicTournamentkSlot and
	/// SetTournamentType.
	/// </summary>
	public enum TOURNAMENT_TYPE{
		BIG_FISH = 1,
		MORE = 2,
		RARE = 3
	}

	/// <summary>
	/// Shows the progress indicator and requests league info with the access token. Status 0 caches
	/// the JSON under the tournament scene key and rebuilds through ShowView. Status -1 and every
	/// non-OK network result only stop the indicator.
	/// </summary>
	public void RequestViewTournamentM() {

		Statics.ShowProgress (this.transform);
		
		Dictionary<string, string> param = new Dictionary<string, string>() {
			{ Param.ACCESS_TOKEN, UserInfo.Instance().accessToken },

		};
		
		ServerRequest request = new ServerRequest(this, this.transform);
		
		request.OnDone = (www, resultCode) => {
			
			if (resultCode == NetworkData.RESULT_OK) {
				
				JsonData json = JsonMapper.ToObject(www.text.Trim());
				
				int result = -1;
				int.TryParse(json[Param.STATUS].ToString(), out result);
				
				switch (result) {
				case -1 :
					
					Statics.StopProgress();
					
					break;
					
				case 0 :
					
					Statics.SetServerDataOnly( SeceneInfo.SECENE_TOURNAMENT, json);
					ShowView ();
					Statics.StopProgress();
					
					break;
				}
				
			} else if (resultCode == NetworkData.RESULT_ERROR) {
				
				Statics.StopProgress();
				
			} else if (resultCode == NetworkData.RESULT_TIMEOUT) {
				
				Statics.StopProgress();
				
			} else {
				
				Statics.StopProgress();
				
			}
		};
		
		request.GET(NetworkData.URL_GET_LEAGUE_INFO_M, param);
	}
		
	/// <summary>
	/// Requests the ranking of one tournament by its view sequence, without a progress indicator.
	/// Status 0 hides the list and opens the result popup with the response and this controller;
	/// other outcomes change nothing.
	/// </summary>
	private void RequestTournamentRankingM(TournamentTypeInfo tournamentTypeInfo){

		Dictionary<string, string> param = new Dictionary<string, string>() {
			{ Param.ACCESS_TOKEN, UserInfo.Instance().accessToken },
			{ Param.LEAGUE_SEQ , tournamentTypeInfo.tournamentViewSeq.ToString()}
		};

		ServerRequest request = new ServerRequest(this, this.transform);
		request.OnDone = (www, resultCode) => {

			if (resultCode == NetworkData.RESULT_OK) {

				JsonData json = JsonMapper.ToObject(www.text.Trim());

				int result = -1;
				int.TryParse(json[Param.STATUS].ToString(), out result);

				switch (result) {
				case -1 :

					break;

				case 0 :

					go_tournamentList.SetActive(false);
					resultPopupController.ShowResultPopup (tournamentTypeInfo, json, this);
					break;
				}

			} else if (resultCode == NetworkData.RESULT_ERROR) {

			} else if (resultCode == NetworkData.RESULT_TIMEOUT) {

			}
		};

		request.GET(NetworkData.URL_GET_LEAGUE_RANK_M, param);
	}

	/// <summary>
	/// Fills the static stage info from the chosen tournament and then loads the game scene.
	/// tournamentGrade takes the selected tab qualityType, not the tournament's own league.
	/// </summary>
	private void RequestJoinTournament(TournamentTypeInfo tournamentTypeInfo, bool isJoin = false){
		Statics.stageInfo = new StageInfo(StageInfo.STAGE_TYPE.TOURNAMENT, tournamentTypeInfo.tournamentViewSeq, 1);
		Statics.stageInfo.eventEndTime = tournamentTypeInfo.endTimeSecond;
		Statics.stageInfo.eventCompareTime = tournamentTypeInfo.benchMarkTime;
		Statics.stageInfo.eventEndDate = tournamentTypeInfo.endDate;
		Statics.stageInfo.tournamentValueType = tournamentTypeInfo.tournamentType;
		Statics.stageInfo.tournamentViewSeq = tournamentTypeInfo.tournamentViewSeq;
		Statics.stageInfo.mapId = tournamentTypeInfo.mapSeq;
		Statics.stageInfo.fishPower = tournamentTypeInfo.fishPower;
		Statics.stageInfo.mapDifficulty = tournamentTypeInfo.mapDifficulty;
		Statics.stageInfo.tournamentGrade = qualityType;
		Statics.LoadScene (SeceneInfo.SECENE_GAME, this.transform.parent.transform);
	}
}
