/*
 * Runs the daily attendance reward screen shown over the lobby. SetAttendanceInfo hides the lobby
 * UI, picks the week tab from previousDay / 7 and fills that week's seven slots through
 * SetAttendanceData. A tap on the background or a slot posts the receive request. On status 0 the
 * reply updates the UserInfo currency and streak fields, ShowClear plays the check-mark effect,
 * and the screen then closes itself. SetLobbyController must run before SetAttendanceInfo, because
 * nearly every method dereferences lobbyController.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;

public class AttendanceController : MonoBehaviour {
	/// <summary>
	/// One entry per buff tier; SetBuffInfo treats index 0 to 4 as streaks 1–2, 3–4, 5–6, 7–9 and
	/// 10 or more.
	/// </summary>
	public BuffInfo[] buffInfos;
	public Text textStreakDay;
	public GameObject[] weekTab;
	public Image[] imageAttendanceReward;
	public Text[] textItemName;
	public CanvasGroup[] cg_contents;
	public GameObject[] today;
	public Animator[] rewardAnim;
	public GameObject[] go_complete;
	public GameObject whiteDim;
	public Transform tr_dayEf;
	public Transform tr_buffEf;
	public Animator anim_dayEf;
	public Animator anim_buffEf;
	public GameObject go_confirmBtn;

	/// <summary>
	/// Week holding the player's own day when the screen opened; selectWeek is the tab currently
	/// viewed.
	/// </summary>
	private int myWeek;
	/// <summary>
	/// Zero-based index of the next slot to receive; slots below it show as complete.
	/// </summary>
	private int day;
	private int selectWeek;
	private int attendanceStreak;
	/// <summary>
	/// Set when a request is sent and cleared only on failure results, so after a success later
	/// taps send nothing.
	/// </summary>
	private bool isRequestAttendance;
	private LobbyController lobbyController;
	/// <summary>
	/// Keeps AttendanceManager.ReadAttendance to one call per controller instance.
	/// </summary>
	private bool isDataSet;

	/// <summary>
	/// Stops OnClickClose from running twice, for example from ShowClear and a back key;
	/// SetAttendanceInfo resets it.
	/// </summary>
	private bool isBack;
	private bool isAppOpen;

	public static readonly Color NORMAL = new Color(255 / 255f, 255 / 255f, 255 / 255f);
	public static readonly Color CLEAR = new Color(150 / 255f, 150 / 255f, 150 / 255f);
	public static readonly Color DAY_BUFF_OFF = new Color(255 / 255f, 255 / 255f, 255 / 255f, 100 / 255f);
	public static readonly Color BONUS_ON = new Color(000 / 255f, 229 / 25.5f, 022 / 255f);

    void Update() {

		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace)) {
			// isAttendanceYN is true while today's reward is still unclaimed, so back keys are
			// ignored until it is received.
			if (UserInfo.Instance().isAttendanceYN) return;
			OnClickClose();
		}
	}

	public void SetLobbyController(LobbyController lobbyController) {
		this.lobbyController = lobbyController;
	}

	/// <summary>
	/// Redraws the player's own week, then sends the claim; the repeated pair reaches the
	/// isRequestAttendance guard unless the first request has already failed and cleared it.
	/// </summary>
	public void OnClickBg(){
		SetAttendanceData(myWeek);
		RequestReceiveAttendance();

		if (UserInfo.Instance().isAttendanceYN) {
			SetAttendanceData(myWeek);
			RequestReceiveAttendance();
		}
	}

	/// <summary>
	/// Any slot triggers the same claim for today; the slot index plays no part.
	/// </summary>
	public void OnClickSlot(int slot){
		SetAttendanceData(myWeek);
		RequestReceiveAttendance();

		if (UserInfo.Instance().isAttendanceYN) {
			SetAttendanceData(myWeek);
			RequestReceiveAttendance();
		}
	}

	public void OnClickClose()
	{
	if (isBack == false) {
		isBack = true;
		gameObject.SetActive(false);
		// Gives the top HUD back to the lobby's button delegate.
		TopHUDController.Instance.SetButtonDelegate (lobbyController.OnClickTopButtonDelegate, SeceneInfo.SCREEN_LOBBY, false);
		lobbyController.lobbyUI.ugui.SetActive (true);
		lobbyController.character.gameObject.SetActive (true);

		print ("isAppOpen : " + isAppOpen + ", " + PlayerPrefs.GetInt (preferenceInfo.LOGIN_JOIN, 0));
		// The notice check runs only when the screen was opened at app start with the LOGIN_JOIN
		// preference set to 1, and the preference is cleared so it runs once.
		if (isAppOpen && PlayerPrefs.GetInt (preferenceInfo.LOGIN_JOIN, 0) == 1) {
			PlayerPrefs.SetInt (preferenceInfo.LOGIN_JOIN, 0);
			lobbyController.CheckFlashNotice ();
		}
	}
	}

	/// <summary>
	/// previousDay is the zero-based count of days already received; for example 9 gives week 1,
	/// slots for days 7–13, and slot 9 % 7 = 2 as today. weekTab must have more than previousDay /
	/// 7 entries.
	/// </summary>
	public void SetAttendanceInfo(int previousDay, Transform transform, bool _isAppOpen){

		isBack = false;
		isAppOpen = _isAppOpen;

		lobbyController.lobbyUI.ugui.SetActive (false);
		lobbyController.character.gameObject.SetActive (false);

		tr_dayEf.gameObject.SetActive(false);
		tr_buffEf.gameObject.SetActive(false);
		anim_buffEf.enabled = false;

		print("_isAppOpen - " + _isAppOpen);

		// Top buttons are enabled and the confirm button hidden only when nothing is left to
		// claim.
		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_ATTENDANCE, !UserInfo.Instance().isAttendanceYN);
		go_confirmBtn.SetActive(UserInfo.Instance().isAttendanceYN);

		if (isDataSet == false) {
			isDataSet = true;
			AttendanceManager.Instance.ReadAttendance();
		}

		// isAnim true also moves the buff effect onto the active tier.
		SetBuffInfo(UserInfo.Instance().attendanceStreak, true);
		
		for (int i = 0; i < weekTab.Length; i++) {
			weekTab[i].SetActive(false);
		}

		for (int i = 0; i < today.Length; i++) {
			today[i].SetActive (false);
		}

		for (int i = 0; i < rewardAnim.Length; i++) {
			rewardAnim[i].gameObject.SetActive(false);
		}

		day = previousDay;
		
		int week = previousDay / 7;
		myWeek = week;
		selectWeek = week;
		
		weekTab[week].SetActive(true);

		whiteDim.SetActive(false);
		gameObject.SetActive(true);

		SetAttendanceData(week);
		}

	public void OnClickAttendanceTab(int week){
		// Re-selecting the current tab does nothing.
		if (week != selectWeek) {
			weekTab[selectWeek].SetActive(false);
			selectWeek = week;
			weekTab[selectWeek].SetActive(true);
			SetAttendanceData(week);
		}
	}

	/// <summary>
	/// Week w covers indexes w*7 to w*7+6, while GetDic is keyed from 1, so week 2 reads keys 15–21
	/// into slots 0–6 through i % 7.
	/// </summary>
	private void SetAttendanceData(int week){

		int start = 0;
		int end = 0;
		
		start = (week * 7);
		end = start + 7;

		for (int i = start; i < end; i++) {
			AttendanceManager.AttendanceInfo attendanceInfo = AttendanceManager.Instance.GetDic(i + 1);

			imageAttendanceReward[i % 7].sprite = ItemDatabase.Instance.GetAllItemDictionary()[attendanceInfo.itemSeq].getIconSprite(1);

			// A count of 3 passes "x3" into the localized format; a count of 1 or less passes an
			// empty string so no count shows.
			if (attendanceInfo.rewardCount > 1) {
				string number = "x" + attendanceInfo.rewardCount;
				textItemName[i % 7].text = string.Format(Localization.Instance.Get(attendanceInfo.textId), number);
			}
			else {
				textItemName[i%7].text = string.Format(Localization.Instance.Get(attendanceInfo.textId), string.Empty);
			}

			// Past days show as complete, and future days show nothing. Today's marker appears
			// only while the claim is pending.
			if (i < day)
			{
				go_complete[i % 7].SetActive(true);
				today[i % 7].SetActive (false);
			}
			else if (i == day)
			{

			if (UserInfo.Instance().isAttendanceYN == true)
					today[i % 7].SetActive (true);

				go_complete[i % 7].SetActive(false);
			}
			else
			{
				go_complete[i % 7].SetActive(false);
				today[i % 7].SetActive (false);
			}
		}

	}

	public void RequestReceiveAttendance(){
		if (isRequestAttendance) return;
		isRequestAttendance = true;

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

		ServerRequest server_request = new ServerRequest(this, transform);
		server_request.OnDone = delegate(WWW www, int resultCode) {
			if(resultCode == NetworkData.RESULT_OK){	
				JsonData jd = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				// int.TryParse writes 0 when the text is not an integer, so in that case the
				// initial -1 is lost and the success branch runs.
				int.TryParse(jd[Param.STATUS].ToString(), out status);

				switch(status){
				case -1 :

					break;

				case 0 :
					// Each UserInfo field is replaced only when its key is present in the reply.
					if (jd.Keys.Contains(Param.COIN)) {
						UserInfo.Instance().coin = int.Parse(jd[Param.COIN].ToString());
					}
					if (jd.Keys.Contains(Param.CASH)) {
						UserInfo.Instance().cash = int.Parse(jd[Param.CASH].ToString());
					}
					if (jd.Keys.Contains(Param.HOOK)) {
						UserInfo.Instance().hook = int.Parse(jd[Param.HOOK].ToString());
					}
					if( jd.Keys.Contains(Param.HOOK_DATE) ){
						UserInfo.Instance().hook_date = ulong.Parse(jd[Param.HOOK_DATE].ToString());
					}
					if (jd.Keys.Contains(Param.ATTENDANCE_DAY)) {
						UserInfo.Instance().attendanceDay = int.Parse(jd[Param.ATTENDANCE_DAY].ToString());
					}
					if (jd.Keys.Contains(Param.ATTENDANCE_STREAK)) {
						UserInfo.Instance().attendanceStreak = int.Parse(jd[Param.ATTENDANCE_STREAK].ToString());					
					}

					UserInfo.Instance().isAttendanceYN = false;
					// ShowClear gets the slot just claimed; day is incremented after it so later
					// redraws mark that slot complete.
					StartCoroutine("ShowClear", day);
					SetBuffInfo(UserInfo.Instance().attendanceStreak, true);
					lobbyController.CheckPost();

					day++;
					TopHUDController.Instance.UpdateTopbarInfo();

					go_confirmBtn.SetActive(false);
					break;

				// Statuses 103 and 206 and transport failures clear the guard so the player can
				// tap again; status -1 leaves it set.
				case 103 :
					isRequestAttendance = false;

					break;

				case 206 :
					isRequestAttendance = false;
					break;
				}
			}
			else if(resultCode == NetworkData.RESULT_ERROR){
				isRequestAttendance = false;
			}
			else if(resultCode == NetworkData.RESULT_TIMEOUT){
				isRequestAttendance = false;
			}
		};

		server_request.POST(NetworkData.URL_RECEIVE_ATTENDANCE, parameters);
	}

	/// <summary>
	/// Moves the day effect under the slot's parent at x = 0, keeping its y. After one fixed update
	/// plus 1.5 s it marks the slot complete and closes the screen.
	/// </summary>
	public IEnumerator ShowClear(int day){
		today[day % 7].SetActive (false);
		rewardAnim[day % 7].gameObject.SetActive(true);

		rewardAnim[day % 7].Play("A_check_mark");

		tr_dayEf.parent = today[day % 7].transform.parent;
		tr_dayEf.localPosition = new Vector2(0, tr_dayEf.localPosition.y);
		tr_dayEf.gameObject.SetActive(true);
		yield return new WaitForFixedUpdate();

		yield return new WaitForSeconds(1.5f);

		tr_dayEf.gameObject.SetActive(false);
		go_complete[day % 7].SetActive(true);
		rewardAnim[day % 7].gameObject.SetActive(false);
		whiteDim.SetActive(false);

		OnClickClose();
	}

	/// <summary>
	/// Only the tier matching the streak is lit; for example streak 8 lights index 3, and streak 0
	/// lights none and leaves the buff effect hidden.
	/// </summary>
	void SetBuffInfo(int attendanceStreak, bool isAnim = false)
	{
		bool isBuff = false;
		print(attendanceStreak + " " + isAnim);

		for (int i = 0; i < buffInfos.Length; i++){
			isBuff = false;

			if(1 <= attendanceStreak && attendanceStreak < 3 && i == 0)
			{
				isBuff = true;
			}else if(3 <= attendanceStreak && attendanceStreak < 5 && i == 1)
			{
				isBuff = true;
			}else if(5 <= attendanceStreak && attendanceStreak < 7 && i == 2)
			{
				isBuff = true;
			}else if(7 <= attendanceStreak && attendanceStreak < 10 && i == 3)
			{
				isBuff = true;
			}else if(10 <= attendanceStreak && i == 4)
			{
				isBuff = true;
			}

			if (isBuff) {
				buffInfos[i].cg_buff.alpha = 1;
				buffInfos[i].txt_buff.color = BONUS_ON;
				buffInfos[i].go_buffImg.SetActive(true);

				if (isAnim)
				{
					tr_buffEf.parent = buffInfos[i].cg_buff.transform;
					tr_buffEf.localPosition = new Vector2(0, 0);
					tr_buffEf.gameObject.SetActive(true);
					anim_buffEf.enabled = true;
				}
			}
			else {
				buffInfos[i].cg_buff.alpha = 0.5f; 
				buffInfos[i].txt_buff.color = Color.white;
				buffInfos[i].go_buffImg.SetActive(false);
			}
		}

		textStreakDay.text = string.Format(Localization.Instance.Get("attendance_day_s"), attendanceStreak);
	}

	public void OnClickTopButtonDelegate(int type) {
		// Top buttons are ignored while the confirm button is showing, that is, while today's
		// claim is pending.
		if (go_confirmBtn.activeSelf) return;

		switch((TOP_MENU_TYPE)type ){
		case TOP_MENU_TYPE.FISHHOOK : 	// 낚시줄 옵션
			// Each currency button opens the shop with TopBarBackDelegate as its return callback.
			lobbyController.shopController.ShowShop(TopBarBackDelegate);
			break;
		case TOP_MENU_TYPE.COIN : 		// 골드
			lobbyController.shopController.ShowShop(TopBarBackDelegate);
			break;
		case TOP_MENU_TYPE.CASH : 		// 캐쉬
			lobbyController.shopController.ShowShop(TopBarBackDelegate);
			break;
		case TOP_MENU_TYPE.EMERALD : 	// 에메랄드
			lobbyController.shopController.ShowShop(TopBarBackDelegate);
			break;
		case TOP_MENU_TYPE.OPTION :		// 옵션
			break;
		case TOP_MENU_TYPE.BACK : 		// 뒤로가기
			OnClickClose();
			break;
		case TOP_MENU_TYPE.MAIL : 		// 우편함
			lobbyController.postController.ShowPost(TopBarBackDelegate);
			break;
		case TOP_MENU_TYPE.TEST : 		// TEST
			break;
		}
	}

	/// <summary>
	/// Called when the shop or mail closes. It hides the lobby again and restores this screen's
	/// delegate with the top buttons enabled.
	/// </summary>
	public void TopBarBackDelegate(){
		lobbyController.lobbyUI.ugui.SetActive (false);
		lobbyController.character.gameObject.SetActive (false);

		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_ATTENDANCE, true);
	}

	/// <summary>
	/// Serializable so each tier's canvas group, label and icon can be assigned in the Inspector.
	/// </summary>
	[System.Serializable]
	public class BuffInfo
	{
		public CanvasGroup cg_buff;
		public Text txt_buff;
		public GameObject go_buffImg;
	}
}
