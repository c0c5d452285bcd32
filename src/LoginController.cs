/*
 * Runs the login scene: it checks Android runtime permissions, waits for asset bundles to
 * download, then signs the player in through Google Play Games or as a guest, and loads server
 * data before showing the "touch the screen" prompt. Control moves through callbacks. Awake starts
 * the permission check, and any path that ends well reaches CheckAssetBundle, whose download
 * callback calls Init. Init either resumes a saved login or shows the login buttons. CheckUser
 * starts a fixed chain of requests (aquarium, store, item make, notices), where each request
 * starts the next only on CODE_SUCCESS. The fields kakaoId and loginType hold the current
 * identity, and the server callbacks read them when they save it to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using LitJson;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Dxx.Util;
using ErrorEventArgs = Dxx.Util.ErrorEventArgs;
using Firebase.Messaging;
using Firebase.Analytics;

public class LoginController : MonoBehaviour {

	// 타이틀 애니메이션
	public Animator anim_Title;
	public Text txt_touchTheScreen;

	public Button buttonGoogleLogin;
	public Button buttonGuestLogin;

	/// <summary>
	/// Identity sent to the server as the Google or guest id. Init replaces the initial value with
	/// the saved id or a hashed device id, and HandleAuthenticated replaces it with the Play Games
	/// user id.
	/// </summary>
	private string kakaoId = "j";

	/// <summary>
	/// Number of notice image coroutines still running; ShowTouchWhenImagesLoaded shows the touch
	/// prompt only once it is at or below zero.
	/// </summary>
	private int spriteDownCount;

	/// <summary>
	/// The integer values (GOOGLE 0, GUEST 1) are what GetHashCode yields for these members; they
	/// are passed as the login type to CheckUser and CreateUser and saved under PREFER_LOGIN_TYPE.
	/// </summary>
	public enum LOGIN_MENU_TYPE {
		GOOGLE = 0,
		GUEST = 1
	}

	/// <summary>
	/// Must be set before CheckUser or CreateUser is called, because their response handlers save
	/// this field, not the parameter, to PlayerPrefs.
	/// </summary>
	private LOGIN_MENU_TYPE loginType;

	public Text txtBundleInfo;

	public NoticePopup noticePopup;
	public Loading loadingPatch;
	public TermsPopup termsPopup;
	public ExitPopup exitPopup;

	#region Permission Check
	// 퍼미션 체크 관리 객체
	AndroidPermission permissionCheck;

	// 단일 퍼미션 체크
	const int SINGLE_PERMISSION = 0;
	// 다중 퍼미션 체크
	const int MULTIPLE_PERMISSION = 1;

	public PermissionCheckPopup permissionCheckPopup;

	// 단일 퍼미션 
	public string permission;
	// 다중 퍼미션
	public string[] permissions;
	// 필수 퍼미션
	public string[] needPermissions;
	#endregion

	/// <summary>
	/// Keeps the permission popup from opening twice while denied results keep arriving;
	/// CheckAssetBundle clears it again.
	/// </summary>
	[HideInInspector]
	public bool isPermissionCheck = false;

	private bool isTouchScreenEvent = false;

	/// <summary>
	/// Runs once when the scene loads, before the first frame, so the popups get their controller
	/// reference before any permission callback can open them.
	/// </summary>
	void Awake() {
		Screen.SetResolution (1280, 720, true);

		isTouchScreenEvent = false;

		exitPopup.SetLoginController (this);
		permissionCheckPopup.SetLoginController (this);

		// The callbacks are wired once to this instance. Each one either re-requests the
		// permission, ends in CheckAssetBundle, or leads to the exit popup.
		if (permissionCheck == null) {
			print ("init permission");
			permissionCheck = new AndroidPermission ();
			permissionCheck.Init ();
			permissionCheck.OnCheckExplainAction = OnCheckExplain;
			permissionCheck.OnCheckNonExplainAction = OnCheckNonExplain;
			permissionCheck.OnCheckAlreadyAction = OnCheckAlready;
			permissionCheck.OnCheckFailedAction = OnCheckFailed;
			permissionCheck.OnResultAction = OnRequestResult;
		}			
		// Starts the whole login flow. Nothing below runs until a permission result or the
		// no-denial path reaches CheckAssetBundle.
		CheckPermissions ();

		// 씬 접속 확인
		FirebaseAnalytics.LogEvent ("Login Scene");

		// Both values are written again on every visit to this scene, whatever was stored before.
		PlayerPrefs.SetInt (preferenceInfo.BIG_FISH_POINT, 0);
		PlayerPrefs.SetInt (preferenceInfo.LOGIN_JOIN, 1);
		Statics.isRevenge = false;
	}

	/// <summary>
	/// Asks the permission helper which of the configured permissions are denied. If any are denied
	/// it requests all of them together under MULTIPLE_PERMISSION and waits for OnRequestResult;
	/// otherwise it goes straight to CheckAssetBundle.
	/// </summary>
	public void CheckPermissions() {
		print ("CheckPermissions");
		// When the helper or the permissions array is null, the method does nothing, so neither
		// the asset download nor the login starts.
		if (permissionCheck != null && permissions != null) {
			string[] deninedPermissions = permissionCheck.DeninedPermissions (permissions);
			print ("deninedPermissions " + (deninedPermissions != null ? deninedPermissions.Length : 0));
			// A null result is treated the same as an empty one, so both continue to the asset
			// download.
			if (deninedPermissions != null) {
				if (deninedPermissions.Length > 0)
					permissionCheck.RequestPermissions (deninedPermissions, MULTIPLE_PERMISSION);
				else {
					CheckAssetBundle ();
				}
			} else {
				print ("permission else");
				CheckAssetBundle ();
				return;
			}
			
		}
	}	

	/// <summary>
	/// Shows the explanation dialog for the single inspector field permission, not for
	/// args.permission, using the SINGLE_PERMISSION request code.
	/// </summary>
	public void OnCheckExplain(CheckEventArgs args) {
		if(permissionCheck != null)
			permissionCheck.ShowDialog(permission, SINGLE_PERMISSION, "Request Permission", "Need allow permission.");
		print ("OnCheckExplain");
	}
	
	/// <summary>
	/// Requests the permission named in the event right away, with no dialog first.
	/// </summary>
	public void OnCheckNonExplain(CheckEventArgs args) {
		if(permissionCheck != null)
			permissionCheck.RequestPermission(args.permission, SINGLE_PERMISSION);
		print ("OnCheckNonExplain");
	}
	
	public void OnCheckAlready(CheckEventArgs args) {
		print ("OnCheckAlready");
	}
	
	public void OnCheckFailed(ErrorEventArgs errArgs) {
		print ("OnCheckFailed");
	}
	
	/// <summary>
	/// Stops the flow only when a denied permission is also listed in needPermissions. Any other
	/// denial still continues to the asset download. Example: denied {A, B} with needPermissions
	/// {B} sets forceQuit at j = 1, and the required-permission popup opens.
	/// </summary>
	public void OnRequestResult(ResultEventArgs args) {
		if(args.denined.Length > 0) {
			// 거절한 권한 중 필수권한이 포함되어 있는가?
			bool forceQuit = false;
				// Both loops stop at the first match, because one required denial is enough to
				// decide.
				for(int j=0 ; j<args.denined.Length ; j++) {
					for(int k=0 ; k<needPermissions.Length ; k++) {
						if(args.denined[j] == needPermissions[k]) {
							forceQuit = true;
							break;
						}
					}
					if(forceQuit) break;
				}
			print ("RequestResult : " + args.requestCode + ", forceQuit : " + forceQuit);
			// 필수 권한을 거절했을 경우 강제 종료 처리
			if(forceQuit) {
				// Only the first required denial opens the popup until isPermissionCheck is
				// cleared.
				if (!isPermissionCheck) {
					isPermissionCheck = true;
					ShowPermissionCheckPopup ();	
				}
			} else {
				// None of the denied permissions are required, so the login continues without
				// them.
				CheckAssetBundle ();
			}
		} else {
			// Nothing was denied, so the flow goes on to the asset download.
			print ("OnRequestResult else");
			CheckAssetBundle ();
		}
	}

	/// <summary>
	/// When the permission popup finishes it calls ShowExitPopup, so refusing a required permission
	/// ends at the exit prompt.
	/// </summary>
	public void ShowPermissionCheckPopup() {
		permissionCheckPopup.Show (ShowExitPopup);
	}

	/// <summary>
	/// The activeSelf check keeps a second call from reopening an exit popup that is already
	/// visible.
	/// </summary>
	public void ShowExitPopup() {
		print ("ShowExitPopup");
		if (!exitPopup.gameObject.activeSelf) {
			exitPopup.ShowExitPopup ();	
		}
	}
	
	/// <summary>
	/// Gives AssetBundleManager this controller and the patch loading UI, then starts the download
	/// with AssetBundleDownLoad as the completion callback. Init therefore always runs after the
	/// bundles are ready, which ShowLoading relies on when it loads its prefab from
	/// AssetBundleManager.
	/// </summary>
	private void CheckAssetBundle() {
		isPermissionCheck = false;
		AssetBundleManager.Instance.SetLoginController (this);
		AssetBundleManager.Instance.SetLoadingPatch (loadingPatch);
		AssetBundleManager.Instance.AssetDownload (AssetBundleDownLoad);
	}
		

	/// <summary>
	/// Runs after the asset download. It resets the per-session tutorial flags and weather start,
	/// activates Play Games, then either resumes the saved login or shows the login buttons for a
	/// first-time user.
	/// </summary>
	private void Init() {
		// 타이틀 애니메이션 재생
		anim_Title.Play("title_ani");

		// 첫 접속 시 진행 되는 튜토리얼 관련 변수
		UserInfo.Instance().isItemSlotShow = true;
		UserInfo.Instance().isSecretSlotShow = true;
        UserInfo.Instance().isQuestShow = true;
		// Random.Range with ints excludes the upper bound, so the start weather type is 0, 1, 2 or
		// 3.
		Statics.weatherStartTime = DateTime.UtcNow;
		Statics.startWeatherType = UnityEngine.Random.Range (0, 4);

		// "TOUCH THE SCREEN" 문구 비활성화
		txt_touchTheScreen.gameObject.SetActive (false);

		//          API 빌드를 위한 빌더 인스턴스화
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()     // 구글 드라이브 API 솔루션
			   				.Build();
		// The configuration has to be given to the platform before Activate. Activate also makes
		// Play Games the Social platform that LoginPlatform authenticates against.
		PlayGamesPlatform.InitializeInstance(config);
		// 데버그 로그 활성화
		PlayGamesPlatform.DebugLogEnabled = true;
		// 플랫폼 활성화
		PlayGamesPlatform.Activate();

		// Prefer_DEVICE_UUID 키 값을 가지고 있다면
		if (PlayerPrefs.HasKey (preferenceInfo.PREFER_DEVICE_ID)) {
			// If no login type is stored, GetInt returns 0, which casts to GOOGLE.
			kakaoId = PlayerPrefs.GetString(preferenceInfo.PREFER_DEVICE_ID);
			loginType = (LOGIN_MENU_TYPE)PlayerPrefs.GetInt (preferenceInfo.PREFER_LOGIN_TYPE);
			// A guest is checked against the server at once with the stored id. A Google user has
			// to authenticate again, and HandleAuthenticated then replaces kakaoId with the Play
			// Games id.
			if (loginType == LOGIN_MENU_TYPE.GUEST) {
				Statics.ShowOldProgress (transform);
                CheckUser(kakaoId, loginType.GetHashCode());
			} else
				LoginPlatform ();
			visibleLoginButton (false);
		} else {// Prefer_USER_UUID 키 값이 없다면
			// First launch: a hashed device id becomes the guest identity, and the player picks
			// the login type with the buttons.
			kakaoId = generateDeviceUniqueIdentifier (true);
			visibleLoginButton (true);
		}

		// 버젼정보 표시
		txtBundleInfo.text = string.Format ("Version {0}", GetVersionName());
	}

	/// <summary>
	/// Completion callback passed to AssetBundleManager.AssetDownload; it only hands control to
	/// Init.
	/// </summary>
	public void AssetBundleDownLoad() {
		Init ();
	}
		
	private void visibleLoginButton(bool isOn) {
		buttonGoogleLogin.gameObject.SetActive (isOn);
		buttonGuestLogin.gameObject.SetActive (isOn);
	}

	/// <summary>
	/// Escape or Backspace opens the exit popup. A touch moves on to the next scene only while the
	/// exit popup is hidden and the touch prompt is visible, and the prompt is visible only after
	/// the whole request chain and image loads have finished.
	/// </summary>
	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace)) {
			// activeSelf keeps a key held over several frames from calling ShowExitPopup more than
			// once.
			if (!exitPopup.gameObject.activeSelf) {
				exitPopup.ShowExitPopup ();
			}
		}

		// "TOUCH THE SCREEN" 문자가 활성화 되어 있는 상태에서
        if (!exitPopup.gameObject.activeSelf && txt_touchTheScreen.gameObject.activeSelf && Input.GetMouseButton(0))
        {
            // "TOUCH THE SCREEN" 문자 비활성화
            txt_touchTheScreen.gameObject.SetActive(false);
            // GetMouseButton stays true every frame the button is held, so the prompt is hidden
            // first to make sure the scene load starts only once. A selectCharacter of 0 sends the
            // player to the lobby select scene.
            if (UserInfo.Instance().selectCharacter == 0)
            {
                Statics.LoadScene(SeceneInfo.SECENE_LOBBY_SELECT, this.transform);
            }
            else
            {
                if (Statics.IsTutorial())
                {
					// During the tutorial, steps 1, 5, 6, 7 and 9 go to the lobby scene and every
					// other step goes to the game scene. Outside the tutorial the player always
					// goes to the lobby.
					if (UserInfo.Instance().tutorialStep == 1
						|| UserInfo.Instance().tutorialStep == 5
						|| UserInfo.Instance().tutorialStep == 6
						|| UserInfo.Instance().tutorialStep == 7
						|| UserInfo.Instance().tutorialStep == 9)
                    {
						ShowLoading (transform, SeceneInfo.SECENE_LOBBY);
                    }
                    else
                    {
						ShowLoading (transform, SeceneInfo.SECENE_GAME);
                    }
                }
                else
                {
					ShowLoading (transform, SeceneInfo.SECENE_LOBBY);
                }
            }
		}
	}

	/// <summary>
	/// Creates the loading prefab from the asset bundle under panel, resets its scale and position
	/// relative to the parent, and lets its Loading component load sceneName.
	/// </summary>
	public void ShowLoading(Transform panel, string sceneName) {
		// 로딩프리팹 생성
		GameObject loadingObj = (GameObject)Instantiate (AssetBundleManager.Instance.GetAsset<GameObject> (ABPath.AB_PREFAB, ABPath.LOADING));
		// 생성된 프리팹 부모를 지격해당 위치를 잡는다.
		loadingObj.transform.parent = panel;
		// 사이즈도 부모에 맞춘다.
		loadingObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		// 위치 설정
		RectTransform rect = loadingObj.GetComponent<RectTransform> ();
		rect.localPosition = new Vector3 (0, 0, 0);

		// 로딩프리팹 스크립트
		Loading loading = loadingObj.GetComponent<Loading> ();
		// The loading type is set before LoadingScene is called, so the scene load starts with
		// that setting.
		loading.SetLoadingType (false);
		loading.LoadingScene (sceneName);
	}

	// 버튼 클릭 이벤트
	public void OnClickLoginButton(int type) {
			
			// The buttons are hidden first so a second tap cannot start a parallel login. Any type
			// other than 0 or 1 leaves them hidden and does nothing else.
			visibleLoginButton (false);
			if (type == LOGIN_MENU_TYPE.GOOGLE.GetHashCode ()) {
				LoginPlatform ();	
			} else if (type == LOGIN_MENU_TYPE.GUEST.GetHashCode ()) {
				loginType = LOGIN_MENU_TYPE.GUEST;
				CheckUser (kakaoId, LOGIN_MENU_TYPE.GUEST.GetHashCode ());
			}
	}

    /// <summary>
    /// 유저 생성
    /// </summary>
    /// <param name="deviceId"></param>
	/// <param name="_loginType"></param>
    public void CreateUser(string deviceId, int _loginType)
    {
        // Login type 0 sends the id as GOOGLE_ID and 1 sends it as GUEST_ID; any other value sends
        // neither.
        Dictionary<string, string> param = new Dictionary<string, string>();
		if (_loginType == 0) {
			param.Add (Param.GOOGLE_ID, deviceId);
		} else if (_loginType == 1) {
			param.Add (Param.GUEST_ID, deviceId);
		}

        // SetCancelDelegate registers NetworkKCancel, which quits the application.
        ServerRequest req = new ServerRequest(this, this.transform);
        req.SetCancelDelegate(NetworkKCancel);
        req.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                // Every handler in this chain parses the trimmed body as JSON and reads STATUS. If
                // the value does not parse, TryParse leaves status at 0 instead of -1.
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                switch(status)
                {
                    case (int)NetworkData.ERROR_CODE.CODE_FAIL:
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_SUCCESS:
						// DeleteAll clears every stored preference, including the message version
						// and the values Awake set, before the new account's user seq, device id
						// and login type are written.
						PlayerPrefs.DeleteAll ();
						if (jsonData.Keys.Contains (Param.ACCESS_TOKEN)) {
                            UserInfo.Instance().accessToken = jsonData[Param.ACCESS_TOKEN].ToString();
						}
						PlayerPrefs.SetString (preferenceInfo.PREFER_USER_SEQ, jsonData [Param.USER_SEQ].ToString ());
                        // The saved id is the field kakaoId, not the deviceId argument, so both
                        // must hold the same value when this is called.
                        PlayerPrefs.SetString(preferenceInfo.PREFER_DEVICE_ID, kakaoId);
                        PlayerPrefs.SetInt(preferenceInfo.PREFER_LOGIN_TYPE, loginType.GetHashCode());

						// After a successful create, the new account is signed in through the
						// normal check.
						CheckUser (kakaoId, loginType.GetHashCode ());
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_ETC:
                        break;
                    // An SQL error is logged, and the account is still checked, so the flow
                    // continues.
                    case (int)NetworkData.ERROR_CODE.CODE_SQL_ERROR:
						Debug.Log (string.Empty + jsonData [Param.ERROR]);
						CheckUser (kakaoId, loginType.GetHashCode ());
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_TOKEN_IS_INVALID:
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
                // On a network error or timeout the progress indicator is stopped, and nothing
                // else runs.
                Statics.StopProgress();
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
                Statics.StopProgress();
            }
        };
        req.POST(NetworkData.URL_CREATE_USER, param);
    }

	/// <summary>
	/// Checks the user.
	/// </summary>
	/// <param name="deviceId">Device identifier.</param>
	/// <param name="_loginType">_login type.</param>
	/// <param name="isDeleteUser">If set to <c>true</c> is delete user.</param>
	public void CheckUser(string deviceId, int _loginType, bool isDeleteUser = false) {
		// Uses the same id mapping as CreateUser, except that the branches are tested in the order
		// 1 then 0.
		Dictionary<string, string> param = new Dictionary<string, string>();
		if (_loginType == 1) {
			param.Add (Param.GUEST_ID, deviceId);
		} else if (_loginType == 0) {
			param.Add (Param.GOOGLE_ID, deviceId);
		}

        // Sends the stored message version; PlayerPrefs.GetInt returns 0 when the key was never
        // saved.
        param.Add(Param.MESSAGE_VERSION, PlayerPrefs.GetInt(preferenceInfo.MESSAGE_VERSION).ToString());
		// 클라이언트 버전 넘김
		param.Add (Param.STATE, 1 + "");
		// Only the retry from the status-212 popup passes true, which adds the NOT_DELETE flag.
		if (isDeleteUser) {
			param.Add (Param.NOT_DELETE, 1 + "");
		}

        ServerRequest req = new ServerRequest(this, this.transform);
        req.SetCancelDelegate(NetworkKCancel);
        req.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                switch(status)
                {
                    case (int)NetworkData.ERROR_CODE.CODE_FAIL:
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_SUCCESS:
						// On success, the user data and inventory are loaded into UserInfo before
						// requestGetAquariumInfo starts the rest of the chain.
						PlayerPrefs.SetInt(preferenceInfo.PREFER_LOGIN_TYPE, loginType.GetHashCode());
                        UserInfo.Instance().SetUserInfo(jsonData);
						PlayerPrefs.SetString (preferenceInfo.PREFER_USER_SEQ, UserInfo.Instance().userSeq);
						PlayerPrefs.SetString(preferenceInfo.PREFER_DEVICE_ID, kakaoId);
                        // ItemDataSet runs here, before the chain reaches RequestViewMake, which
                        // looks item seqs up in ItemDatabase.GetAllItemDictionary.
                        ItemDatabase.Instance.ItemDataSet();
                        UserInfo.Instance().setInvenData(jsonData);
                        UserInfo.Instance().setMyItem();
                        print ("checkuser");
                        // Only this success path moves on. Every later request needs
                        // UserInfo.accessToken, which SetUserInfo has just filled.
                        requestGetAquariumInfo();
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_ETC:
						Statics.StopProgress ();
						break;
					// This status is answered by registering the player. If the SIM country is KR,
					// the terms popup opens first; otherwise the user is created at once.
					case (int)NetworkData.ERROR_CODE.CODE_UNKNOWN_ERROR:
						string countryCode = GetCountryCode ();
						print ("countryCode : " + countryCode);
						// GetCountryCode returns an empty string when the lookup fails, and an
						// empty string is not KR, so that case also creates the user directly.
						if (countryCode.ToUpper().Equals("KR")) {	// CountryCode가 KR일 경우
							termsPopup.Open(this);
						} else {
							//CountryCode가 KR이 아닐경우 바로 유저를 생성한다.
							CreateUser(kakaoId, loginType.GetHashCode() );
						}
						Statics.StopProgress();
						break;
					case 212:	// 유저 테이블에 있지만 메세지 테이블에 없을때
						PopupTypeC popupDeleteUser = PopupTypeC.Create (transform);
						// The popup result decides the next step. OK retries the check with
						// isDeleteUser set to true; Cancel closes the popup and shows the login
						// buttons again so another login can be tried.
						PopupTypeC.OnDialogSelect onDeleteFunc = (PopupTypeC.RESULT_TYPE resultType) => {
							if (resultType == PopupTypeC.RESULT_TYPE.OK) {
                                CheckUser(kakaoId, loginType.GetHashCode(), true);
								popupDeleteUser.close ();
							} else if (resultType == PopupTypeC.RESULT_TYPE.CANCEL) {
								popupDeleteUser.close ();
								visibleLoginButton (true);
							}
						};

						string msg = Localization.Instance.Get ("common_popup_message_delete_user");
						popupDeleteUser.ShowDialog (
							PopupTypeC.POPUP_TYPE.TEXT_ONLY, 
							PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL,
							msg, 
							onDeleteFunc, string.Empty, false, string.Empty
						);

						Statics.StopProgress();
						break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
                Statics.StopProgress();
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
                Statics.StopProgress();
            }
        };
        req.POST(NetworkData.URL_CHECK_USER, param);
	}

	/// <summary>
	/// Parameterless form of CreateUser that uses the current kakaoId and loginType fields.
	/// </summary>
	public void createUser() {
		CreateUser (kakaoId, loginType.GetHashCode ());
	}
		
    /// <summary>
    /// First request after a successful CheckUser: it stores the aquarium info in UserInfo and then
    /// starts RequestViewStore. On any other status, or on a network error or timeout, the chain
    /// stops here.
    /// </summary>
    private void requestGetAquariumInfo()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        ServerRequest req = new ServerRequest(this, this.transform);
        req.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                switch (status)
                {
                    case (int)NetworkData.ERROR_CODE.CODE_FAIL:
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_SUCCESS:
                        UserInfo.Instance().setAquariumInfo(new AquariumInfo(jsonData,true));



                        // The count check avoids copying an empty dictionary. For each battle
                        // fish, FishResources.Load is called with its fishCode.
                        if (UserInfo.Instance().getBattleFishs().Count > 0)
                        {
                            List<FishInfo> fishInfoList = new List<FishInfo>(UserInfo.Instance().getBattleFishs().Values);
                            for (int i = 0; i < fishInfoList.Count; i++)
                            {
                                GameObject obj = FishResources.Load<GameObject>(fishInfoList[i].fishCode);
                            }
                        }

                        // Called only after the aquarium info has been stored, so each step
                        // finishes before the next request starts.
                        RequestViewStore();
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_ETC:
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_TOKEN_IS_INVALID:
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }
        };
        req.GET(NetworkData.URL_GET_AQUARIUMINFO, param);
    }

    /// <summary>
    /// Second request in the chain: it passes the store JSON to ShopDatabase and then starts
    /// RequestViewMake.
    /// </summary>
    private void RequestViewStore()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        ServerRequest req = new ServerRequest(this, this.transform);
        req.SetCancelDelegate(NetworkKCancel);
        req.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                switch (status)
                {
                    case (int)NetworkData.ERROR_CODE.CODE_FAIL:
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_SUCCESS:
                        ShopDatabase.Instance.SetShopData(jsonData);

                        RequestViewMake();
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_ETC:
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_TOKEN_IS_INVALID:
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }
        };
        req.GET(NetworkData.URL_VIEWSTORE, param);
    }

    /// <summary>
    /// Cancel handler for the requests that register it. Cancelling one of them quits the
    /// application.
    /// </summary>
    public void NetworkKCancel()
    {
        Application.Quit();
    }


    /// <summary>
    /// Builds ItemMakeInfo entries from two lists in the response, rods and master tokens, and adds
    /// them to UserInfo.itemMakeList, then starts RequestGetNotice.
    /// </summary>
    private void RequestViewMake()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        ServerRequest req = new ServerRequest(this, this.transform);   
        req.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                switch (status)
                {
                    case (int)NetworkData.ERROR_CODE.CODE_FAIL:
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_SUCCESS:

                        // item_make
                        JsonData rodList = jsonData[Param.ROD_LIST];
                        // Each rod entry is given the ROD make type. Its icon and icon background
                        // are attached only when its make seq exists in the item dictionary;
                        // otherwise they are left as the constructor set them.
                        for (int i = 0; i < rodList.Count; i++)
                        {
                            ItemMakeInfo info = new ItemMakeInfo(rodList[i], ItemMakeInfo.MAKE_ITEM_TYPE.ROD.GetHashCode());
                            if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(info.getItemMakeSeq())) 
							{
								info.makeItemIcon = ItemDatabase.Instance.GetAllItemDictionary()[info.getItemMakeSeq()].getIconSprite(1);
                                info.makeItemIconBg = ItemDatabase.Instance.GetAllItemDictionary()[info.getItemMakeSeq()].iconBg;
                            }

                            // Each piece is given an icon only when its itemSeq is in the item
                            // dictionary; pieces that are not found keep their current icon.
                            for (int j = 0; j < info.itemPieceList.Count; j++)
                            {
                                if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(info.itemPieceList[j].itemSeq))
                                {
                                    info.itemPieceList[j].icon =  ItemDatabase.Instance.GetAllItemDictionary()[info.itemPieceList[j].itemSeq].getIconSprite(1);
                                
                                }
                            }
                            // Entries are appended, so itemMakeList collects every rod and master
                            // token in response order.
                            UserInfo.Instance().itemMakeList.Add(info);
                        }

                        // master token
                        JsonData masterTokenList = jsonData[Param.MASTER_TOKEN_LIST];
                        // Master tokens follow the same lookup as rods but are tagged with the
                        // MASTER make type.
                        for (int i = 0; i < masterTokenList.Count; i++)
                        {
                            ItemMakeInfo info = new ItemMakeInfo(masterTokenList[i], ItemMakeInfo.MAKE_ITEM_TYPE.MASTER.GetHashCode());
                            if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(info.getItemMakeSeq()))
                            {
                                info.makeItemIcon = ItemDatabase.Instance.GetAllItemDictionary()[info.getItemMakeSeq()].getIconSprite(1);
                                info.makeItemIconBg = ItemDatabase.Instance.GetAllItemDictionary()[info.getItemMakeSeq()].iconBg;
                            }
                            // 열쇠에 들어가는 아이템들.
                            for (int j = 0; j < info.itemPieceList.Count; j++)
                            {
                                if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(info.itemPieceList[j].itemSeq))
                                {
                                    info.itemPieceList[j].icon = ItemDatabase.Instance.GetAllItemDictionary()[info.itemPieceList[j].itemSeq].getIconSprite(1);

                                }
                            }
                            UserInfo.Instance().itemMakeList.Add(info);
                        }

                        // Last request in the chain; the touch prompt appears only after it
                        // succeeds.
                        RequestGetNotice();
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_ETC:
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }
        };
        req.POST(NetworkData.URL_VIEW_MAKE, param);
    }

    /// <summary>
    /// Loads news and event notices into UserInfo and fills flashNoticeList with entries from both
    /// lists that are flash notices. It then starts image coroutines for every event notice and
    /// every flash notice.
    /// </summary>
    private void RequestGetNotice()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        // Requests the notice list with NOTICE_VIEW set to NOTICE_VIEW_NOMAL.
        param.Add(Param.NOTICE_VIEW, Param.NOTICE_VIEW_NOMAL);

        ServerRequest req = new ServerRequest(this, this.transform);
        req.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                switch (status)
                {
                    case (int)NetworkData.ERROR_CODE.CODE_FAIL:
                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_SUCCESS:
                        // The three dictionaries are cleared first because Dictionary.Add throws
                        // on a key that is already present, for example when this scene is entered
                        // again.
                        UserInfo.Instance().noticeListNews.Clear();
                        UserInfo.Instance().noticeListEvent.Clear();
                        UserInfo.Instance().flashNoticeList.Clear();

                        JsonData news = jsonData[Param.NEWS_LIST];
                        for(int i=0; i<news.Count; i++)
                        {
                            NoticeInfo info = new NoticeInfo(news[i]);
                            UserInfo.Instance().noticeListNews.Add(info.noticeSeq, info);

                            // Flash notices from news and from events go into one dictionary, so
                            // their noticeSeq values must not repeat across the two lists.
                            if(info.isFlashNotice)
                            {
                                FlashNoticeInfo flashInfo = new FlashNoticeInfo(news[i]);
                                UserInfo.Instance().flashNoticeList.Add(flashInfo.noticeSeq, flashInfo);
                            }
                        }

                        JsonData events = jsonData[Param.EVENT_LIST];
                        for (int i = 0; i < events.Count; i++)
                        {
                            NoticeInfo info = new NoticeInfo(events[i]);
                            UserInfo.Instance().noticeListEvent.Add(info.noticeSeq, info);

                            if (info.isFlashNotice)
                            {
                                FlashNoticeInfo flashInfo = new FlashNoticeInfo(events[i]);
                                UserInfo.Instance().flashNoticeList.Add(flashInfo.noticeSeq, flashInfo);
                            }
                        }

                        // Only event notices and flash notices get images loaded; other news
                        // notices do not.
                        List<int> keyList = new List<int>(UserInfo.Instance().noticeListEvent.Keys);
                        for (int i = 0; i < keyList.Count; i++)
                        {
                            ++spriteDownCount;
                            // spriteDownCount is raised before StartCoroutine. Each coroutine
                            // yields on its WWW before it decrements the count, so the count
                            // cannot reach zero while loads are still running. Example: two events
                            // and one flash notice give 3, and the prompt appears after the third
                            // load finishes.
                            StartCoroutine(getNoticeCachedWWW(UserInfo.Instance().noticeListEvent[keyList[i]]));
                        }
						keyList.Clear();
                        keyList = new List<int>(UserInfo.Instance().flashNoticeList.Keys);
                        for (int i = 0; i < keyList.Count; i++)
                        {
                            ++spriteDownCount;
                            StartCoroutine(getCachedWWW(UserInfo.Instance().flashNoticeList[keyList[i]]));
                        }
                        // When no images were started, the count is still 0 and the prompt appears
                        // at once. Otherwise the call does nothing, and the last coroutine to
                        // finish shows the prompt.
                        ShowTouchWhenImagesLoaded();

                        break;
                    case (int)NetworkData.ERROR_CODE.CODE_ETC:
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }
        };
        req.GET(NetworkData.URL_GET_NOTICELIST,param);
    }
    
    
    /// <summary>
    /// 씬 로드
    /// </summary>
    /// <param name="levelName"></param>
    public void LoadLevel(string levelName)
    {
        // Loads levelName asynchronously through LevelCoroutine.
        StartCoroutine(LevelCoroutine(levelName));

    }

    /// <summary>
    /// 씬 로드 코루틴
    /// </summary>
    /// <param name="levelName"></param>
    /// <returns></returns>
    private IEnumerator LevelCoroutine(string levelName)
    {
        // The loop logs the load progress once per frame until the operation reports isDone.
        AsyncOperation async = Application.LoadLevelAsync(levelName);

        while(!async.isDone)
        {
            Debug.Log(async.progress);
            yield return null;
        }
    }

    /// <summary>
    /// Once no notice image is left to load, the progress stops and the touch text shows.
    /// </summary>
    void ShowTouchWhenImagesLoaded()
    {
        // Each image coroutine calls this when it finishes, so with zero images left the progress
        // indicator stops and the touch prompt shows.
        if (spriteDownCount <= 0)
        {
            Statics.StopProgress();
            txt_touchTheScreen.gameObject.SetActive (true);
            // Makes sure Update runs, because Update is what detects the touch on the prompt.
            this.enabled = true;
        }
    }

    /// <summary>
    /// Loads a flash notice image into info.sprite. It reads a cached copy from persistentDataPath
    /// when one exists and is at most 300 hours old; otherwise it downloads the image and saves it
    /// to that cache path.
    /// </summary>
    public IEnumerator getCachedWWW(FlashNoticeInfo info)
    {
        string url = info.getImageUrl();
        string filePath = Application.persistentDataPath;
        byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(url);
        // The cache file name is the Base64 of the UTF-8 URL, with '/' replaced by '_' because '/'
        // would split the name into directories.
        filePath += "/" + System.Convert.ToBase64String(plainTextBytes).Replace('/', '_');

        string loadFilepath = filePath;

        bool web = false;
        bool useCached = false;

        useCached = File.Exists(filePath);

        if (useCached)
        {
            DateTime timestamp = File.GetLastWriteTimeUtc(filePath);
            DateTime now = DateTime.UtcNow;
            double age = now.Subtract(timestamp).TotalHours;
            // Age is measured from the file's last write time in UTC. A file written 301 hours ago
            // fails this test and is downloaded again, which also rewrites it.
            if (age > 300d)
            {
                useCached = false;
            }
        }

        WWW www;
        if (useCached)
        {
            loadFilepath = "file://" + loadFilepath;
            www = new WWW(loadFilepath);
        }
        else
        {
            web = true;
            www = new WWW(url);
        }

        yield return www;
        if (www.error == null)
        {
            // Only a download is saved to disk; an image read from the cache is not written back.
            if (web) File.WriteAllBytes(filePath, www.bytes);

            Rect rect = new Rect(0, 0, www.texture.width, www.texture.height);
            Sprite createdSprite = Sprite.Create(www.texture, rect, new Vector2(0.5f, 0.5f));
            info.sprite = createdSprite;
        }
        else if (!web)
        {
            // A cached file that fails to load is deleted, so the next run downloads it again. A
            // failed download leaves no file behind.
            File.Delete(filePath);
        }

        // The count goes down whether or not the load succeeded, so a failed image never blocks
        // the touch prompt.
        --spriteDownCount;
        ShowTouchWhenImagesLoaded();
    }
    /// <summary>
    /// Same cache, download and counting steps as getCachedWWW, but the sprite goes to a
    /// NoticeInfo.
    /// </summary>
    public IEnumerator getNoticeCachedWWW(NoticeInfo info)
    {
        string url = info.getImageUrl();
        string filePath = Application.persistentDataPath;
        byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(url);
        filePath += "/" + System.Convert.ToBase64String(plainTextBytes).Replace('/', '_');

        string loadFilepath = filePath;

        bool web = false;
        bool useCached = false;

        useCached = File.Exists(filePath);

        if (useCached)
        {
            DateTime timestamp = File.GetLastWriteTimeUtc(filePath);
            DateTime now = DateTime.UtcNow;
            double age = now.Subtract(timestamp).TotalHours;
            if (age > 300d)
            {
                useCached = false;
            }
        }

        WWW www;
        if (useCached)
        {
            loadFilepath = "file://" + loadFilepath;
            www = new WWW(loadFilepath);
        }
        else
        {
            web = true;
            www = new WWW(url);
        }

        yield return www;
        if (www.error == null)
        {
            if (web) File.WriteAllBytes(filePath, www.bytes);

            Rect rect = new Rect(0, 0, www.texture.width, www.texture.height);
            Sprite createdSprite = Sprite.Create(www.texture, rect, new Vector2(0.5f, 0.5f));
            info.sprite = createdSprite;
        }
        else if (!web)
        {
            File.Delete(filePath);
        }

        --spriteDownCount;
        ShowTouchWhenImagesLoaded();
    }


    /// <summary>
    /// Waits for a given WWW and applies the same save-or-delete cache handling. It builds a sprite
    /// but assigns it nowhere and does not touch spriteDownCount.
    /// </summary>
    private IEnumerator doLoad(WWW www, string filePath, bool web)
    {
        yield return www;
        if (www.error == null)
        {
            if (web) File.WriteAllBytes(filePath, www.bytes);

            Rect rect = new Rect(0, 0, www.texture.width, www.texture.height);
            Sprite createdSprite = Sprite.Create(www.texture, rect, new Vector2(0.5f, 0.5f));
        }
        else if (!web)
        {
            File.Delete(filePath);
        }
    }


    /// <summary>
    /// 어떠한 스트링 값(단, 스트링 값만 주의)을 
    /// md5 변조처리 후 리턴해줍니다
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private static string getMd5Hash(string input)
    {
        // An empty input is returned as is, so an empty device id stays empty rather than being
        // hashed.
        if (input == string.Empty) return input;

        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();

        // The input bytes come from Encoding.Default, so the hash is of that encoding's bytes, not
        // necessarily UTF-8.
        byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));

        StringBuilder sBuilder = new StringBuilder();

        for (int i = 0; i < data.Length; i++)
        {
            // Each of the 16 MD5 bytes becomes two lowercase hex digits, giving a 32-character
            // string.
            sBuilder.Append(data[i].ToString("x2"));
        }

        return sBuilder.ToString();
    }

    /// <summary>
    /// Builds the guest id through Android calls. It tries the telephony device id first, then
    /// ANDROID_ID, then the wlan0 hardware address, and returns the MD5 hex of whichever value it
    /// ends up with.
    /// </summary>
    private static string generateDeviceUniqueIdentifier(bool oldBehavior)
    {
        string tmDevice = string.Empty;

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass context = new AndroidJavaClass("android.content.Context");
            string telephonyService = context.GetStatic<string>("TELEPHONY_SERVICE");

            AndroidJavaObject telephonyManager = currentActivity.Call<AndroidJavaObject>("getSystemService", telephonyService);

            bool wasException = false;
            try
            {
                // getDeviceId can throw; the exception only sets wasException, and tmDevice stays
                // empty.
                tmDevice = telephonyManager.Call<string>("getDeviceId");
            }
            catch (Exception)
            {
                wasException = true; // Protect against NSSecurityException when occurring on new Huawei devices
            }

            if (tmDevice == null)
            {
                tmDevice = string.Empty;
            }

            // With oldBehavior true, as Init passes it, ANDROID_ID is read only when getDeviceId
            // returned an empty value without throwing. If it threw, this step is skipped and the
            // wlan0 address is used. With oldBehavior false, ANDROID_ID is read only when it
            // threw.
            if ((wasException && !oldBehavior) || (!wasException && tmDevice == string.Empty && oldBehavior))
            {
                AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
                string android_id = secure.GetStatic<string>("ANDROID_ID");

                AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
                tmDevice = secure.CallStatic<string>("getString", contentResolver, android_id);
                if (tmDevice == null)
                {
                    tmDevice = string.Empty;
                }
            }

            // This fallback runs when every earlier source produced an empty string.
            if (tmDevice == string.Empty)
            {
                string macAddr = "00000000000000000000000000000000";
                try
                {
                    // If the interface file cannot be opened or read, the exception is swallowed
                    // and the default string set just above is hashed instead.
                    StreamReader sr = new StreamReader("/sys/class/net/wlan0/address");
                    macAddr = sr.ReadLine();
                    sr.Close();
                }
                catch (Exception)
                {
                }

                // Colons are removed, so the address is hashed as a run of hex digits.
                tmDevice = macAddr.Replace(":", string.Empty);
            }
        // Every source ends up hashed, so the server only ever sees the MD5 hex, never the raw
        // value.
        return getMd5Hash(tmDevice);
    }

    /// <summary>
    /// Reads the app's versionCode from PackageManager.getPackageInfo with flags 0 for this
    /// package.
    /// </summary>
    public static int GetVersionCode()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        string packageName = currentActivity.Call<string>("getPackageName");
        AndroidJavaObject info = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
        return info.Get<int>("versionCode");
    }

    /// <summary>
    /// Returns the versionName string that Init shows in txtBundleInfo.
    /// </summary>
    public static string GetVersionName()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        string packageName = currentActivity.Call<string>("getPackageName");
        AndroidJavaObject info = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
        return info.Get<string>("versionName");
    }

	/// <summary>
	/// Returns the SIM country ISO code, or an empty string when getSimCountryIso throws. Only that
	/// call is inside the try; the earlier Android lookups are not.
	/// </summary>
	private static string GetCountryCode() {
		string countrycode = string.Empty;
		
				AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaClass context = new AndroidJavaClass ("android.content.Context");
				string telephonyService = context.GetStatic<string> ("TELEPHONY_SERVICE");
				AndroidJavaObject telephonyManager = currentActivity.Call<AndroidJavaObject> (
					                                     "getSystemService", telephonyService);
		try {
			countrycode = telephonyManager.Call<string> ("getSimCountryIso");
		} catch (Exception) {
		}

		return countrycode;
	}

	/// <summary>
	/// Callback from Social.localUser.Authenticate. On success it switches the identity to the Play
	/// Games user id and checks that user as login type 0. On failure it stops the progress
	/// indicator and shows the login buttons again.
	/// </summary>
	private void HandleAuthenticated (bool success) {
		Debug.Log ("*** HandleAuthenticated: success = " + success);
	
		if (success) {
			print ("GOOGLE ID : " + kakaoId);
			// kakaoId is set before CheckUser because the CheckUser and CreateUser handlers save
			// kakaoId as the device id.
			kakaoId = Social.localUser.id;
			CheckUser (Social.localUser.id, LOGIN_MENU_TYPE.GOOGLE.GetHashCode());
		} else {
			Statics.StopProgress ();
			visibleLoginButton (true);
		}
	}

	/// <summary>
	/// Shows the progress indicator, then starts Play Games authentication; the result arrives in
	/// HandleAuthenticated.
	/// </summary>
	private void LoginPlatform() {
		Statics.ShowOldProgress (transform);
		// Set before authenticating so that any CheckUser or CreateUser response saves the Google
		// login type.
		loginType = LOGIN_MENU_TYPE.GOOGLE;
		Social.localUser.Authenticate (HandleAuthenticated);
	}

	/// <summary>
	/// Turns on Firebase Analytics collection and logs the standard app-open event.
	/// </summary>
	public void OnClickLoginAnonymouse() {
		// 로그인 성공
		FirebaseAnalytics.SetAnalyticsCollectionEnabled (true);
		FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventAppOpen);
	}

	/// <summary>
	/// Logs a custom analytics event with one name/value parameter.
	/// </summary>
	public void OnClickEvent() {		
		Parameter parameter = new Parameter ("name", "value");
		FirebaseAnalytics.LogEvent ("Test Login", parameter);
	}
}
