/*
 * Runs the fish tank screen. Show or ShowManageMentPopup hides the game scene's panel, camera and
 * ambient sound. It then chooses between visiting another user's tank and opening the player's
 * own, and either builds the tank from cached aquarium data through init or first fetches that
 * data with requestGetAquariumInfo. init spawns up to fifteen randomly chosen battle fish and
 * starts a coroutine that animates touched fish. Close-up views scale and pose one fish and switch
 * the canvas to an orthographic camera, and OnClick_back unwinds popups in a fixed order before
 * Back restores the lobby or game scene.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using renrira;
using System;

public class FishTankManager : MonoBehaviour
{
	/// <summary>
	/// Compared with Statics.loadSceneType: init consumes the lobby value and sets isFromLobby, and
	/// Show or ShowManageMentPopup consumes the visit value and enters visit mode.
	/// </summary>
	public static int FISH_TANK_SCENE_TYPE_TO_LOBBY = 200;
	public static int FISH_TANK_SCENE_TYPE_TO_VISIT = 300;

	/// <summary>
	/// SellFish sends the member's integer value as the sell type. ONE adds a fish seq to the
	/// request, while ALL and MAX add the selected tank's seq.
	/// </summary>
	public enum FISH_SELL_TYPE
	{
		ONE = 1,
		ALL = 2,
		MAX = 3
	}

	/// <summary>
	/// Scene references for this screen. mainCamera is the camera that changeFishCamera attaches to
	/// the canvas and switches between perspective and orthographic.
	/// </summary>
	[System.Serializable]
	public class Ui
	{
		public Canvas canvas;
		public GameObject go_fishery;
		public FishTankDecoPopup fishTankDecoPopup;
		public FishTankManagementPopup fishTankManagementPopup;
		public FishManagementProducePopup fishManagementProducePopup;
		public Camera mainCamera;

	}

	public Ui ui;
	public GameObject go_fishery;
	public Animator anim_fishery;
	public Animator animatorFishViewMove;
	public ParticleSystem ptc_bonus;

	/// <summary>
	/// Fish currently spawned in the tank. Rebuilding, selling, removing and leaving all destroy
	/// the fish objects held here.
	/// </summary>
	public List<FishInfo> ins_fishes;
	public bool isDefaultFish = true;


	private List<AquariumInfo> allTanks;
	/// <summary>
	/// InstantiateFishesInTank reloads this from UserInfo's battle fish on every call, so any
	/// earlier assignment is replaced.
	/// </summary>
	private List<FishInfo> fishesInSeletedTank;
	/// <summary>
	/// Assigned by changeFishTank. The slot-extension, sell and in-tank handlers read its seq,
	/// cost, fish and ownership.
	/// </summary>
	private AquariumInfo selectedTankData;
	private System.DateTime lastBonusReceivedTime;

	public List<int> fishSeqs = new List<int>();

	private bool isFromLobby;
	/// <summary>
	/// Toggled by setFishViewMode and checked first by OnClick_back, so Back leaves view mode
	/// before it closes any popup.
	/// </summary>
	private bool isOnFishViewMode;
	/// <summary>
	/// Holds the perspective near clip plane that changeFishCamera saves before it forces -2, so
	/// the plane can be restored on exit.
	/// </summary>
	private float fishCameraNearClip;

	[HideInInspector]
	public LobbyController lobbyController;
	[HideInInspector]
	public GameManager gameManager;

	/// <summary>
	/// Reset on each Show or ShowManageMentPopup and set only when the scene type asked for a
	/// visit.
	/// </summary>
	private bool isVisit = false;
	public bool isTestMode;
	public Shader shader;

	public AudioClip bgm;
	/// <summary>
	/// Records that ShowShop hid the deco popup, so BackDelegate can reopen it when the shop
	/// closes.
	/// </summary>
	bool isDecoPopupShow;
	/// <summary>
	/// True only after ShowManageMentPopup. While it is true, init and InstantiateFishesInTank
	/// spawn no fish and skip the tank-inside view.
	/// </summary>
	bool isManagement;

	/// <summary>
	/// When this is set, BackDelegate reopens the produce popup on return from the shop and then
	/// clears the flag.
	/// </summary>
	public bool isProducePopup = false;

	public FisheryRewardManager fisheryRewardManager;
    /// <summary>
    /// Entry point for the full tank view. When the visit scene type is set, the other user's tank
    /// is fetched. Otherwise a logged-in player has the data refetched if they need it, or has the
    /// tank built from cache.
    /// </summary>
    public void Show()
	{
		isDecoPopupShow = false;
		isManagement = false;

		ui.fishTankManagementPopup.isManagemnetOnly = false;

		go_fishery.SetActive (true);
		gameObject.SetActive (true);
		Statics.StopProgress ();
		// The tank camera stays off in the full view; ShowManageMentPopup turns it on instead.
		ui.mainCamera.gameObject.SetActive (false);

		if (gameManager != null) {
			gameManager.ui.go_panel.SetActive (false);
			gameManager.cameraMain.gameObject.SetActive (false);
			gameManager.ambientSoundManager.AudioStop ();
		}

		// 배경음 변경
		if (SoundManager.ins) {
			if(!isManagement)
				SoundManager.ins.ChangeBgm( bgm ,1f , true );
		}

		stopAnimationFishViewMove ();

		// The visit flag is consumed by resetting loadSceneType to 0. isVisit is set again on each
		// Show, so it lasts only for this visit.
		isVisit = false;
		if (Statics.loadSceneType == FISH_TANK_SCENE_TYPE_TO_VISIT) {
			Statics.loadSceneType = 0;
			isVisit = true;
		}

		if (isVisit) {
			requestGetAquariumInfo (Statics.visitUserSeq);
		}
		else
		{
			if (UserInfo.Instance ().accessToken != null) {
				try{
					if (UserInfo.Instance ().getAquariumInfo ().fishes.Count > 0) {
						
					}
					Statics.ShowProgress (transform.parent);
				
					// Example: a level 12 player with 2 equipped fish triggers a fetch. A level 9
					// player is refetched only when returning from fishing, and that path also
					// clears Statics.isFishing.
					if( UserInfo.Instance().level >= 10 && UserInfo.Instance().getEquipFish().Count < 3 )
					{
						print("req");
						requestGetAquariumInfo ();
					}
					else if(Statics.isFishing)
					{
						Statics.isFishing = false;
						requestGetAquariumInfo ();
					}
					else {
						init();
					}

					Statics.StopProgress ();
				} catch (Exception) {
					// Any exception while reading the cached data falls back to a server fetch,
					// whose handler calls init once the fresh data is stored.
					requestGetAquariumInfo ();
				}


			}

		}

		// Registers this screen's handler on the top HUD. BackDelegate registers it again after
		// the shop or post screen returns.
		TopHUDController.Instance.SetButtonDelegate (OnClickTopButtonDelegate, SeceneInfo.SCREEN_FISH_TANK, true); 
		SetDragThreshold ();

		ui.go_fishery.SetActive (true);
	}

	 /// <summary>
	 /// Same flow as Show, but isManagement is set so init spawns no fish. The tank camera is
	 /// enabled and the management popup opens for the player's own tank.
	 /// </summary>
	 public void ShowManageMentPopup()
	{
		isDecoPopupShow = false;
		isManagement = true;

		ui.fishTankManagementPopup.isManagemnetOnly = true;

		ui.mainCamera.gameObject.SetActive (true);

		if (gameManager != null) {
			gameManager.ui.go_panel.SetActive (false);
			gameManager.cameraMain.gameObject.SetActive (false);
			gameManager.ambientSoundManager.AudioStop ();
		}

		if (animatorFishViewMove != null) {
			stopAnimationFishViewMove ();
		}

		isVisit = false;
		if (Statics.loadSceneType == FISH_TANK_SCENE_TYPE_TO_VISIT) {
			Statics.loadSceneType = 0;
			isVisit = true;
		}

		if (isVisit) {
			requestGetAquariumInfo (Statics.visitUserSeq);
		}
		else
		{
			if (UserInfo.Instance ().accessToken != null) {
				try{
					if (UserInfo.Instance ().getAquariumInfo ().fishes.Count > 0) {
						
					}
					Statics.ShowProgress (transform.parent);

					if( UserInfo.Instance().level >= 10 && UserInfo.Instance().getEquipFish().Count < 3 )
					{
						requestGetAquariumInfo ();
					}
					else
					{
						init();
					}


					Statics.StopProgress ();
				} catch (Exception) {
					requestGetAquariumInfo ();
				}


			}

		}

		TopHUDController.Instance.SetButtonDelegate (OnClickTopButtonDelegate, SeceneInfo.SCREEN_FISH_TANK, true); 
		SetDragThreshold ();

		ui.fishTankManagementPopup.Open (this, false,null, 0,null);
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Upper bound on spawned tank fish, used by InstantiateFishesInTank and
	/// updateViewFishListCount.
	/// </summary>
	private readonly int FISH_LIST_VIEW_MAX = 15;


	/// <summary>
	/// The four currency buttons all open the shop, and BACK uses the same priority chain as the
	/// hardware back key. MAIL opens the post screen from the lobby controller when one is set,
	/// otherwise from the game manager. TEST reuses cached aquarium data or fetches it.
	/// </summary>
	public void OnClickTopButtonDelegate(int type)
	{
		switch ((TOP_MENU_TYPE)type) {
		case TOP_MENU_TYPE.FISHHOOK:
			ShowShop ();
			break;
		case TOP_MENU_TYPE.COIN:
			ShowShop ();
			break;
		case TOP_MENU_TYPE.CASH:
			ShowShop ();
			break;
		case TOP_MENU_TYPE.EMERALD:
			ShowShop ();
			break;
		case TOP_MENU_TYPE.OPTION:
			break;
		case TOP_MENU_TYPE.BACK:
			
			OnClick_back ();
			break;
		case TOP_MENU_TYPE.MAIL:
			if (lobbyController != null) {
				lobbyController.postController.ShowPost (BackDelegate);
			} else if (gameManager != null) {
				gameManager.scenePopupControllers.postController.ShowPost (BackDelegate);
			}
			break;
		case TOP_MENU_TYPE.TEST:
			if (UserInfo.Instance ().accessToken != null) {
				if (UserInfo.Instance ().getAquariumInfo () != null) {
					init ();
				} else {
					requestGetAquariumInfo ();
				}

			}
			break;
		}
	}

	/// <summary>
	/// The lobby controller takes precedence over the game manager, and BackDelegate is passed so
	/// this screen restores itself when the shop closes. An open deco popup and its buy popup are
	/// hidden while the shop is shown.
	/// </summary>
	public void ShowShop(  )
	{
		if (lobbyController != null) {
			lobbyController.shopController.ShowShop (BackDelegate);
		} else if (gameManager != null) {
			gameManager.shopController.ShowShop (BackDelegate);
		}
		if (ui.fishTankDecoPopup.gameObject.activeSelf) {
			isDecoPopupShow = true;
			ui.fishTankDecoPopup.gameObject.SetActive (false);
			ui.fishTankDecoPopup.buyPopup.SetActive(false);
		}
	}

	/// <summary>
	/// Return callback from the shop and post screens. It puts back whichever popups ShowShop or
	/// the produce flow hid.
	/// </summary>
	public void BackDelegate()
	{
		TopHUDController.Instance.SetButtonDelegate (OnClickTopButtonDelegate, SeceneInfo.SCREEN_FISH_TANK, true); 
		if (isDecoPopupShow) {
			isDecoPopupShow = false;
			ui.fishTankDecoPopup.gameObject.SetActive (true);
			ui.fishTankDecoPopup.buyPopup.SetActive(true);
		}


		if (isProducePopup) {
			isProducePopup = false;
			ui.fishTankManagementPopup.fishManagementProducePopup.gameObject.SetActive (true);

		}

	}
	public void PostBackDelegate()
	{
		
	}

	/// <summary>
	/// Polled every frame. Backspace and Escape (Unity reports the Android back button as Escape)
	/// share the OnClick_back chain.
	/// </summary>
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Backspace) ||  Input.GetKeyDown(KeyCode.Escape))
		{
			OnClick_back();
		}
	}

	/// <summary>
	/// Sets the UI drag threshold to half a centimetre in pixels and caches the EventSystem on
	/// first lookup. Example: 320 dpi gives 0.5 × 320 / 2.54 ≈ 62.99, which the cast truncates to
	/// 62. When Unity reports a dpi of 0, the threshold becomes 0.
	/// </summary>
	private void SetDragThreshold()
	{
		if( eventSystem != null )
		{
			eventSystem.pixelDragThreshold = ( int )( 0.5f * Screen.dpi / inchToCm );
		}
		else
		{
			eventSystem = FindObjectOfType<EventSystem>();
			if (eventSystem != null) {
				eventSystem.pixelDragThreshold = (int)(0.5f * Screen.dpi / inchToCm);
			}
		}
	}

	/// <summary>
	/// Builds the tank from UserInfo's cached aquarium data, so that data must be stored first. The
	/// camera clip depends on tank size: 2 plays the first clip, 3 the second, and other sizes play
	/// none.
	/// </summary>
	private void init()
	{
		if (Statics.loadSceneType == FISH_TANK_SCENE_TYPE_TO_LOBBY) {
			isFromLobby = true;
			Statics.loadSceneType = 0;
		}

		InstantiateFishesInTank ();
		if (!isManagement) {
			ShowTankInside ();
			// Started by name, so StopCoroutine with the same string can stop it.
			StartCoroutine ("IEnum_checkIfFishClicked");
		}

		switch (UserInfo.Instance ().getAquariumInfo ().size) {
		case 2:
			anim_fishery.Play ("NMain_camera_01");
			break;
		case 3:
			anim_fishery.Play ("NMain_camera_02");
			break;
		default:
			break;
		}
		fisheryRewardManager.Init ();
	}

	/// <summary>
	/// Has a visible effect only in visit mode, because SetFishView forwards nothing otherwise.
	/// </summary>
	public void ShowTankInside()
	{
		SetFishView (false);
	}

	/// <summary>
	/// The fish that get spawned still come from UserInfo's battle fish, because
	/// InstantiateFishesInTank reloads fishesInSeletedTank.
	/// </summary>
	public void changeFishTank( AquariumInfo fishTank )
	{
		fishesInSeletedTank = fishTank.fishes;
		selectedTankData = fishTank;
		InstantiateFishesInTank ();
		ShowTankInside ();
	}

	/// <summary>
	/// Hides the fish's skinned meshes while the shop is open so they cannot draw over it. It also
	/// switches the canvas to camera space, and turning it off restores overlay mode and the
	/// meshes.
	/// </summary>
	public void setShopCamera(bool isOn)
	{
		for (int i = 0; i < ins_fishes.Count; i++) {
			if(ins_fishes[i].fish != null){
				SkinnedMeshRenderer renderer = ins_fishes[i].fish.GetComponentInChildren<SkinnedMeshRenderer>();
				if( renderer != null ){
					renderer.enabled = !isOn;
				}
			}
		}

		if (isOn) {
			ui.canvas.renderMode = RenderMode.ScreenSpaceCamera;
		} else {
			ui.canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		}
	}

	/// <summary>
	/// Counts the spawned tank fish that belong to the swim group. Example: if 3 of 15 are removed,
	/// 12 &lt; 15 triggers a full random respawn that may refill from the remaining battle fish.
	/// </summary>
	public void updateViewFishListCount()
	{
		int tmpCount = 0;
		for (int i = 0; i < ins_fishes.Count; i++) {
			if (ins_fishes [i].isSwimGroup ()) {
				tmpCount++;
			}

		}

		if (tmpCount < FISH_LIST_VIEW_MAX) {
			InstantiateFishesInTank ();
		}

	}

	/// <summary>
	/// Destroys the current fish and then picks distinct random battle fish to spawn. In management
	/// mode ins_fishes is left empty.
	/// </summary>
	public void InstantiateFishesInTank()
	{
		fishesInSeletedTank = new List<FishInfo>(UserInfo.Instance().getBattleFishs().Values);
		for (int i = 0; i < ins_fishes.Count; i++) {
			if (ins_fishes [i].fish != null) {
				GameObject.Destroy (ins_fishes [i].fish.gameObject);
			}
		}
		ins_fishes.Clear ();

		List<int> arr = new List<int> ();

		for (int i = 0; i < fishesInSeletedTank.Count; i++) {
			arr.Add (i);
		}
		List<int> tmpArr = new List<int> ();


		// Example: 20 battle fish give 15 picks, and 4 battle fish give all 4 in random order.
		int count = Mathf.Min(fishesInSeletedTank.Count, FISH_LIST_VIEW_MAX);
		for (int i = 0; i < count; i++) {
			// The integer Random.Range excludes its upper bound, so r is always a valid index.
			// Removing the drawn entry from arr prevents the same fish from being picked twice.
			var r = UnityEngine.Random.Range (0, arr.Count);
			tmpArr.Add (arr [r]);
			arr.RemoveAt (r);
		}

		if (!isManagement) {
			for (int i = 0; i < tmpArr.Count; i++) {
				var temp = tmpArr [i];
				FishInfo tmpFish = fishesInSeletedTank [temp];
				SetFishViewData (tmpFish, true);
				ins_fishes.Add (tmpFish);
			}
			print ("ins_fishes - " + ins_fishes.Count);


		}
		print (isManagement + " : ins_fishes - " + ins_fishes.Count);
	}
	/// <summary>
	/// Tank fish pass true here, while close-up fish added by ViewSuccessFish and ViewDetailFish
	/// pass false and are therefore not counted by updateViewFishListCount.
	/// </summary>
	public void SetFishViewData( FishInfo fishInfoView,  bool isSwimGroup)
	{
		fishInfoView.SetFishViewData2(shader,isSwimGroup);
	}


	public void OnClick_OnFishViewMode()
	{
		setFishViewMode (!isOnFishViewMode);
	}

	/// <summary>
	/// Turning the mode on plays the button-disappear clip and slides the top HUD up 90 local units
	/// over 1.3 s. Turning it off plays the appear clip and slides the HUD back to 0.
	/// </summary>
	public void setFishViewMode( bool isOn )
	{
		isOnFishViewMode = isOn;
		if (isOn) {
			runAnimationFishViewMoveOn ();
		} else {
			runAnimationFishViewMoveOff ();
		}

	}

	/// <summary>
	/// Plays the disappear clip from time 0 at speed 0, which holds the buttons on that clip's
	/// first frame.
	/// </summary>
	public void stopAnimationFishViewMove()
	{
		print ("stopAnimation");

		animatorFishViewMove.speed = 0f;
		animatorFishViewMove.enabled = true;
		animatorFishViewMove.Play ("ani_fishtank_btn_disappear", -1, 0f);

	}

	public void runAnimationFishViewMoveOn()
	{
		print ("runAnimationEffect on");
		animatorFishViewMove.speed = 1f;
		animatorFishViewMove.enabled = true;
		animatorFishViewMove.Play ("ani_fishtank_btn_disappear", -1, 0f);
		LeanTween.moveLocalY (TopHUDController.Instance.gameObject,90 , 1.3f).setEase(LeanTweenType.easeOutQuint);
	}

	public void runAnimationFishViewMoveOff()
	{
		print ("runAnimationEffect off");
		animatorFishViewMove.speed = 1f;
		animatorFishViewMove.enabled = true;
		animatorFishViewMove.Play("ani_fishtank_btn_appear", -1, 0f);
		LeanTween.moveLocalY (TopHUDController.Instance.gameObject, 0f, 1.3f).setEase(LeanTweenType.easeOutQuint);

	}

	public void OnClick_ShowToyList()
	{
	}

	public void OnClick_CloseList()
	{
		try{
			SetFishView (false);
		}catch(Exception ){
		}
	}

	public void CloseFishView()
	{
		SetFishView (false);
	}

	/// <summary>
	/// Forwards to SetVisitMode only while visiting another user's tank.
	/// </summary>
	public void SetFishView( bool isView )
	{
		if(isVisit)
			SetVisitMode (isView);
	}

	/// <summary>
	/// Matches by myFishSeq so an already spawned fish is reused. Otherwise the fish is set up
	/// outside the swim group and added to ins_fishes. The coroutine is stopped by name before it
	/// starts so that only one close-up runs.
	/// </summary>
	public void ViewSuccessFish( FishInfo fishInfoView )
	{
		for (int i = 0; i < ins_fishes.Count; i++) {
			FishInfo fish = ins_fishes [i];
			if (fishInfoView.myFishSeq == fish.myFishSeq) {
				StopCoroutine ("IEnum_ViewSuccessFish");
				StartCoroutine ("IEnum_ViewSuccessFish", fish);

				return;
			}
		}


		fishInfoView.SetFishViewData2(shader,  false);
		ins_fishes.Add (fishInfoView);

		StopCoroutine ("IEnum_ViewSuccessFish");
		StartCoroutine ("IEnum_ViewSuccessFish", fishInfoView);	

	}


	/// <summary>
	/// LeanTween.cancelAll stops every tween, including the HUD slide from setFishViewMode. A fish
	/// without an object is only logged by the catch, and the code that follows then reaches it
	/// again.
	/// </summary>
	IEnumerator IEnum_ViewSuccessFish( FishInfo fishInfo )
	{
		try{
			LeanTween.cancelAll ();
			fishInfo.fish.transform.localScale = new Vector3 (1, 1, 1);
		}
		catch(Exception e) {
			print ("selectedFish == null" + e.Message );
		}

		// The listed fish codes get their own scale, offset and rotation for CloseUp; every other
		// fish uses scale 8. The camera switch waits 0.2 s after the pose is set.
		if (fishInfo.fishCode.Equals ("2s147r_a") || fishInfo.fishCode.Equals ("2s147r_b")) {
			fishInfo.fish.transform.localScale = new Vector3 (7, 7, 7);
			fishInfo.fish.CloseUp (true, new Vector3 (-4, 0, -3), new Vector3 (0, -90, 90));

		} else if (fishInfo.fishCode.Equals ("2s162r") || fishInfo.fishCode.Equals ("2s183r") || fishInfo.fishCode.Equals ("2s196r") || fishInfo.fishCode.Equals ("2s203r") || fishInfo.fishCode.Equals ("2s214r") || fishInfo.fishCode.Equals ("2s215v")) {
			fishInfo.fish.transform.localScale = new Vector3 (7, 7, 7);
			fishInfo.fish.CloseUp (true, new Vector3 (-1.24f, -0.3f, -3), new Vector3 (0, -90, 0));

		} else {
			fishInfo.fish.transform.localScale = new Vector3 (8, 8, 8);
			fishInfo.fish.CloseUp (true, new Vector3 (-4, 0, -3), new Vector3 (0, -90, 0));
		}
		SetFishViewDetail (true, fishInfo);
		float time = 0.2f;
		yield return new WaitForSeconds (time);
		changeFishCamera (true);

		yield return null;
	}

	public void ViewDetailFish(FishInfo fishInfoView){
		for (int i = 0; i < ins_fishes.Count; i++) {
			FishInfo fish = ins_fishes [i];
			if (fishInfoView.myFishSeq == fish.myFishSeq) {
				StopCoroutine ("IEnum_ViewDetailFish");
				StartCoroutine ("IEnum_ViewDetailFish", fish);

				return;
			}
		}


		fishInfoView.SetFishViewData2(shader,  false);
		ins_fishes.Add (fishInfoView);

		StopCoroutine ("IEnum_ViewDetailFish");
		StartCoroutine ("IEnum_ViewDetailFish", fishInfoView);	

	}

	/// <summary>
	/// Follows the same steps as IEnum_ViewSuccessFish, but uses scale 8 for every code, slightly
	/// different offsets and a 0.1 s wait.
	/// </summary>
	IEnumerator IEnum_ViewDetailFish( FishInfo fishInfo )
	{
		try{
			LeanTween.cancelAll ();
			fishInfo.fish.transform.localScale = new Vector3 (1, 1, 1);
		}
		catch(Exception e) {
			print ("selectedFish == null" + e.Message );
		}

		fishInfo.fish.transform.localScale = new Vector3 (8, 8, 8);
		if (fishInfo.fishCode.Equals ("2s147r_a") || fishInfo.fishCode.Equals ("2s147r_b")) {

			fishInfo.fish.CloseUp (true, new Vector3 (-4, 0, -3), new Vector3 (0, -90, 90));
			
		} else if (fishInfo.fishCode.Equals ("2s162r") || fishInfo.fishCode.Equals ("2s183r") || fishInfo.fishCode.Equals ("2s196r") || fishInfo.fishCode.Equals ("2s203r") || fishInfo.fishCode.Equals ("2s214r") || fishInfo.fishCode.Equals ("2s215v")) {

			fishInfo.fish.CloseUp (true, new Vector3 (-1.24f, -0.6f, -3), new Vector3 (0, -90, 0));
		} else {
			fishInfo.fish.CloseUp (true, new Vector3 (-4, 0, -3.37f), new Vector3 (0, -90, 0));
		}
		SetFishViewDetail (true, fishInfo);
		float time = 0.1f;
		yield return new WaitForSeconds (time);
		changeFishCamera (true);


		yield return null;
	}

	/// <summary>
	/// When isView is true, fishInfoView must not be null. Every other spawned fish is moved by
	/// CloseUp to (-20, 0, 0), and the selected fish's first skinned mesh goes to layer 9. When
	/// isView is false, all spawned fish return to scale 1 and leave close-up.
	/// </summary>
	public void SetFishViewDetail( bool isView, FishInfo fishInfoView = null  )
	{
		if (isView) {
			for (int i = 0; i < ins_fishes.Count; i++) {
				FishInfo fish = ins_fishes [i];
				if (fishInfoView.myFishSeq == fish.myFishSeq) {
				} else {
					fish.fish.CloseUp (true, new Vector3 (-20, 0, -0), new Vector3 (0, -90, 0));
				}
				SkinnedMeshRenderer[] meshs = fishInfoView.fish.gameObject.GetComponentsInChildren<SkinnedMeshRenderer> (true);
				if (meshs.Length > 0) {
					meshs [0].gameObject.layer = 9;
				}
			}

		} else {
			for (int i = 0; i < ins_fishes.Count; i++) {
				FishInfo fish = ins_fishes [i];
				fish.fish.transform.localScale = new Vector3 (1, 1, 1);
				fish.fish.CloseUp (false, Vector3.zero, Vector3.zero);


			}
		}

		if(isVisit)
			SetVisitMode (isView);
	}

	/// <summary>
	/// Waits one short delay, then eases the fish's x position to -0.41 over 0.6 s.
	/// </summary>
	IEnumerator MoveAnimationSelectFish(FishInfo fishInfo){
		float time = 0.001f;
		yield return new WaitForSeconds (time);

		print ("move");
		LeanTween.moveX(fishInfo.fish.gameObject , -0.41f, 0.6f).setEase(LeanTweenType.easeInOutQuint);
	}


	/// <summary>
	/// Asks for confirmation and shows the selected tank's extension cost in coins; OK sends the
	/// extension request through UpgradeTank.
	/// </summary>
	public void OnClick_addSlotInFishList()
	{
		PopupTypeC popup = PopupTypeC.Create (ui.canvas.transform);
		PopupTypeC.OnDialogSelect dialogEvent = (resultType) =>
		{
			if(resultType == PopupTypeC.RESULT_TYPE.OK)
			{
				UpgradeTank();
				popup.close();
			}
			else
			{
				popup.close();
			}
		};
		popup.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, "어장의 슬롯을 확장하시겠습니까?\n\n코인 "+selectedTankData.extenCoin, dialogEvent);
	}

	public void UpgradeTank()
	{
		requestExtenAquarium( selectedTankData.myAquariumSeq );
	}

	/// <summary>
	/// Runs until the coroutine is stopped. On a click it raycasts up to 100 units from
	/// Camera.main, and a Fish hit plays the touch clip for 0.7 s before cross-fading back to
	/// swimming over 0.2 s. Clicks made during that wait are not seen, because the loop is
	/// suspended.
	/// </summary>
	IEnumerator IEnum_checkIfFishClicked()
	{
		while(true)
		{
			if (Input.GetMouseButtonDown (0))
			{
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;

				if (Physics.Raycast (ray, out hit, 100))
				{
					Fish fish = hit.transform.GetComponent<Fish> ();

					if (fish != null)
					{
						fish.ani.Play ("f_aqua_touch");
						yield return new WaitForSeconds (0.7f);
						fish.ani.CrossFade ("f_swim", 0.2f);
					}
				}
			}

			yield return null;
		}
	}

	public void moveOtherFishTank(){
	}



	public void SellOneFish()
	{
	}

	/// <summary>
	/// With fish in the selected tank, a confirmation leads to an ALL sale, where the fishSeq
	/// argument 0 goes unused. With no fish, a notice closes on touch.
	/// </summary>
	public void SellAllFish()
	{
		List<FishInfo> allfishes = selectedTankData.fishes;

		if (allfishes.Count > 0) {

			PopupTypeC popup = PopupTypeC.Create (ui.canvas.transform);
			PopupTypeC.OnDialogSelect dialogEvent = (resultType) =>
			{
				if(resultType == PopupTypeC.RESULT_TYPE.OK)
				{
					popup.close();
					SellFish (FISH_SELL_TYPE.ALL, 0);	// sell fish
				}
				else
				{
					popup.close();
				}
			};

			string sellFish = Localization.Instance.Get("common_popup_question_item_sell");
			popup.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, sellFish, dialogEvent);




		} else {
			PopupTypeC popup = PopupTypeC.Create (ui.canvas.transform);
			PopupTypeC.OnDialogSelect dialogEvent = (resultType) =>
			{
				if(resultType == PopupTypeC.RESULT_TYPE.TOUCH)
				{
					popup.close();
				}
			};

			string sellFish = "판매할 물고기가 없습니다.";
			popup.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, sellFish, dialogEvent);
		}

	}

	/// <summary>
	/// Centimetres per inch, used by SetDragThreshold to turn screen dpi into pixels per
	/// centimetre.
	/// </summary>
	private const float inchToCm = 2.54f;
	private const float dragThresholdCM = 0.5f;
	/// <summary>
	/// Can be assigned in the inspector; when it is empty, SetDragThreshold finds one in the scene
	/// and stores it here.
	/// </summary>
	[SerializeField]
	private EventSystem eventSystem;
	/// <summary>
	/// Back handling goes in this order: leave fish view mode, then close the produce popup inside
	/// management, else let management handle the key, then let the deco popup handle it, and
	/// finally leave the screen.
	/// </summary>
	public void OnClick_back() {
		print ("hm.." + "-" + isOnFishViewMode+", ui.fishTankManagementPopup.gameObject.activeSelf- "+ui.fishTankManagementPopup.gameObject.activeSelf + ", ui.fishTankManagementPopup.isManagemnetOnly -" + ui.fishTankManagementPopup.isManagemnetOnly );

		if (isOnFishViewMode) {
			setFishViewMode (false);
		}else if (ui.fishTankManagementPopup.gameObject.activeSelf) {
			if (ui.fishTankManagementPopup.fishManagementProducePopup.gameObject.activeSelf) {
				ui.fishTankManagementPopup.fishManagementProducePopup.Close ();
			} else {
				ui.fishTankManagementPopup.checkBackKey ();
			}
		} else if(ui.fishTankDecoPopup.gameObject.activeSelf){
			ui.fishTankDecoPopup.CheckBack ();
		}else {
			Back ();
		}

	}


	/// <summary>
	/// Destroys the spawned fish objects but keeps ins_fishes. A later InstantiateFishesInTank
	/// clears the list, and destroyed Unity objects compare equal to null there, so they are not
	/// destroyed twice.
	/// </summary>
	public void Back()
	{
		for (int i = ins_fishes.Count - 1; i >= 0; i--) {
			GameObject.Destroy (ins_fishes [i].fish.gameObject);
		}

		if (go_fishery != null) {
			go_fishery.SetActive (false);
		}
		ui.go_fishery.SetActive (false);

		gameObject.SetActive (false);
		if (lobbyController != null) {
			lobbyController.LobbyUISetActive (true);
		}
		// 배경음 변경
		if (SoundManager.ins) {
			SoundManager.ins.InitDefaultBGM ();
		}
		if (gameManager != null) {
			// 배경음 중지
			if (SoundManager.ins) {
				SoundManager.ins.StopBgm ();
			}
			// Hands the top HUD back to the game manager before its panel, camera and ambient
			// sound are restored.
			TopHUDController.Instance.SetButtonDelegate (gameManager.OnClickTopButtonDelegate, SeceneInfo.SCREEN_GAME, false);
			gameManager.ui.go_panel.SetActive (true);
			gameManager.cameraMain.gameObject.SetActive (true);
			gameManager.ambientSoundManager.AudioPlay ();
		}
		if (lobbyController != null) {						

			lobbyController.UpdateNewIcon ();
		}

	}
	/// <summary>
	/// Acts only when the selected tank belongs to the player; other tanks just log.
	/// </summary>
	public void OnClick_inTank()
	{
		if (selectedTankData.isMyAquarium) {
			ShowTankInside ();
		} else {
			print("selectedTankData.isMyAquarium == false");
		}

	}

	public void SetLobbyController( LobbyController lobbyController )
	{
		this.lobbyController = lobbyController;
	}

	public void SetGameManager( GameManager gameManager )
	{
		this.gameManager = gameManager;
	}

	/// <summary>
	/// Fetches the player's own aquarium with their access token. Only STATUS_OK stores the parsed
	/// data in UserInfo and calls init; other statuses and network failures just drop the progress
	/// indicator, which runs for every result code.
	/// </summary>
	void requestGetAquariumInfo ()
	{
		print ("requestGetAquariumInfo!");
		Statics.ShowProgress (transform.parent);
		Dictionary<string, string> sfsObject = new Dictionary<string, string> ();
		sfsObject.Add (Param.ACCESS_TOKEN, UserInfo.Instance ().accessToken);

		ServerRequest sr = new ServerRequest (this,ui.canvas.transform);
		sr.OnDone = (WWW www, int resultCode) => {

			if (resultCode == NetworkData.RESULT_OK) {
				JsonData jd = JsonMapper.ToObject (www.text.Trim ());
				int status = -1;
				int.TryParse (jd [Param.STATUS].ToString (), out status);
				switch (status) {
				case -1:
					break;
				case NetworkData.STATUS_OK:
					print ("URL_GET_AQUARIUMINFO OK");
					UserInfo.Instance ().setAquariumInfo (new AquariumInfo (jd, true));
					init ();
					break;
				case 103:
					break;
				case 301:
					break;
				}

			} else if (resultCode == NetworkData.RESULT_ERROR) {
			} else if (resultCode == NetworkData.RESULT_TIMEOUT) {
			}
			Statics.StopProgress ();
		};
		sr.GET (NetworkData.URL_GET_AQUARIUMINFO, sfsObject);
	}

	/// <summary>
	/// Only STATUS_OK changes local state: currency and level fields are copied from the reply into
	/// UserInfo, the HUD is refreshed, and the sold fish are removed.
	/// </summary>
	private void SellFish(FISH_SELL_TYPE type,int fishSeq ) {
		Dictionary<string, string> sfsObject = new Dictionary<string, string> ();
		sfsObject.Add (Param.ACCESS_TOKEN, UserInfo.Instance ().accessToken);
		if (type == FISH_SELL_TYPE.ONE) {
			sfsObject.Add (Param.MY_FISH_SEQ, fishSeq+"");
		} else if (type == FISH_SELL_TYPE.ALL) {
			sfsObject.Add (Param.MY_AQUARIUM_SEQ, selectedTankData.myAquariumSeq+"");
		} else if (type == FISH_SELL_TYPE.MAX) {
			sfsObject.Add (Param.MY_AQUARIUM_SEQ, selectedTankData.myAquariumSeq+"");
		}
		// For this enum, GetHashCode yields the underlying value, so ONE, ALL and MAX are sent as
		// 1, 2 and 3.
		sfsObject.Add (Param.SELL_TYPE, type.GetHashCode()+"");

		ServerRequest sr = new ServerRequest (this,ui.canvas.transform);
		sr.OnDone = (WWW www, int resultCode) => {
			if (resultCode == NetworkData.RESULT_OK) {
				JsonData jd = JsonMapper.ToObject (www.text.Trim ());
				int status = -1;
				int.TryParse (jd [Param.STATUS].ToString (), out status);
				Debug.Log ("URL_SELL_FISH status : " + status);
				switch (status) {
				case -1:
					break;
				case NetworkData.STATUS_OK:
					// Coin is parsed here without a key check, and the later guarded block sets it
					// again from the same field.
					UserInfo.Instance ().coin = int.Parse (jd [Param.COIN].ToString ());
					if (jd.Keys.Contains (Param.EXP)) {
						UserInfo.Instance ().exp = int.Parse (jd [Param.EXP].ToString ());
					}
					if (jd.Keys.Contains (Param.TOTAL_EXP)) {
						UserInfo.Instance ().levelUpExp = int.Parse (jd [Param.TOTAL_EXP].ToString ());
					}
					if (jd.Keys.Contains (Param.LEVEL)) {
						UserInfo.Instance ().level = int.Parse (jd [Param.LEVEL].ToString ());
					}
					if (jd.Keys.Contains (Param.CASH)) {
						UserInfo.Instance ().cash = int.Parse (jd [Param.CASH].ToString ());
					}
					if (jd.Keys.Contains (Param.COIN)) {
						UserInfo.Instance ().coin = int.Parse (jd [Param.COIN].ToString ());
					}

					TopHUDController.Instance.UpdateTopbarInfo ();

					// Both loops run from the end so that RemoveAt does not shift indexes that
					// have not yet been visited.
					if (type == FISH_SELL_TYPE.MAX) {
						for (int i = selectedTankData.fishes.Count - 1; i >= 0; i--) {
							if (selectedTankData.fishes [i].isMaxGrowth()) {
								UserInfo.Instance ().getAquariumInfo ().fishes.RemoveAt (i);
							}
						}
						for (int i = ins_fishes.Count - 1; i >= 0; i--) {
							if (ins_fishes [i].isMaxGrowth()) {
								GameObject.Destroy (ins_fishes [i].fish.gameObject);
								ins_fishes.RemoveAt (i);
							}
						}
					} else if (type == FISH_SELL_TYPE.ALL) {
						UserInfo.Instance ().getAquariumInfo ().fishes.Clear ();
						for (int i = 0; i < ins_fishes.Count; i++) {
							GameObject.Destroy (ins_fishes [i].fish.gameObject);
						}
						ins_fishes.Clear ();
					} else if (type == FISH_SELL_TYPE.ONE) {
						SetFishView (false);
					}
					break;
				}
			} else if (resultCode == NetworkData.RESULT_ERROR) {
			} else if (resultCode == NetworkData.RESULT_TIMEOUT) {
			}
		};
		sr.POST (NetworkData.URL_SELL_FISH, sfsObject);
	}

	/// <summary>
	/// For each fish given, destroys the first spawned fish with the same myFishSeq. Afterwards
	/// updateViewFishListCount may respawn the tank from the remaining battle fish.
	/// </summary>
	public void removeFishs( List<FishInfo> fishInfoList  )
	{

		for (int i = 0; i < fishInfoList.Count; i++) {
			print ("delete fishInfoList [" + fishInfoList [i].myFishSeq + "] : " + fishInfoList [i].fishName);



			for (int j = ins_fishes.Count - 1; j >= 0; j--) {
				if (ins_fishes [j].myFishSeq == fishInfoList [i].myFishSeq) {
					print ("delete f : " + ins_fishes [j].fishName);
					GameObject.Destroy (ins_fishes [j].fish.gameObject);
					ins_fishes.RemoveAt (j);
					break;
				}
			}
		}
		updateViewFishListCount ();

	}

	private void SetVisitMode( bool isShow )
	{
	}

	/// <summary>
	/// The before value changes nothing. A current value of 1 opens the shop at the hook scene
	/// type, 2 opens it with scene type 0, and 0 does nothing.
	/// </summary>
	public void ShopMyRoomButtonDelegate( int before, int current )
	{
		switch (before) {
		case 0:
			break;
		case 1:
		case 2:
			break;
		}
		switch (current) {
		case 0:
			break;
		case 1:
			Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_HOOK;
			ShowShop ();
			break;
		case 2:
			Statics.loadSceneType = 0;
			ShowShop ();
			break;
		}

	}

	void requestAouariumInfo(  )
	{
	}

	public void OnClick_Produce()
	{
		ui.fishManagementProducePopup.Open (false, 0);
	}

	public void OnClick_Decoration()
	{
		ui.fishTankDecoPopup.Open (this);
	}

	public void OnClick_Management()
	{
		ui.fishTankManagementPopup.Open (this, false , null,0, null);
	}

	public void setFishTankBG(AquariumInfo aquariumInfo){
	}

	/// <summary>
	/// Saves the near clip only while the camera is still perspective, so repeated on-calls do not
	/// overwrite it with -2. A near plane of -2 keeps objects just behind the orthographic camera
	/// visible. Turning off restores the saved plane and perspective, then resets all fish through
	/// SetFishViewDetail(false).
	/// </summary>
	public void changeFishCamera( bool isOn )
	{
		if (isOn) {
			ui.canvas.renderMode = RenderMode.ScreenSpaceCamera;
			ui.canvas.worldCamera = ui.mainCamera;
			if (!ui.canvas.worldCamera.orthographic) {
				fishCameraNearClip = ui.canvas.worldCamera.nearClipPlane;
			}
			ui.canvas.worldCamera.orthographic = true;
			ui.canvas.worldCamera.nearClipPlane = -2;
		} else {
			ui.canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			ui.canvas.worldCamera = ui.mainCamera;
			if (ui.canvas.worldCamera.orthographic) {
				ui.canvas.worldCamera.nearClipPlane = fishCameraNearClip;
			}
			ui.canvas.worldCamera.orthographic = false;
			SetFishViewDetail (false);
		}
	}

	/// <summary>
	/// Visit fetch: the other user's seq is sent under the access-token parameter. The parsed fish
	/// are keyed by myFishSeq, so Dictionary.Add throws if a seq repeats. The management popup then
	/// opens in visit mode with this data.
	/// </summary>
	void requestGetAquariumInfo ( int userSeq )
	{
		Statics.ShowProgress (transform.parent);
		Dictionary<string, string> sfsObject = new Dictionary<string, string> ();
		sfsObject.Add (Param.ACCESS_TOKEN, userSeq.ToString());

		ServerRequest sr = new ServerRequest (this,ui.canvas.transform);
		sr.OnDone = (WWW www, int resultCode) => {

			if (resultCode == NetworkData.RESULT_OK) {
				JsonData jd = JsonMapper.ToObject (www.text.Trim ());
				int status = -1;
				int.TryParse (jd [Param.STATUS].ToString (), out status);
				switch (status) {
				case -1:
					break;
				case NetworkData.STATUS_OK:
					print ("URL_GET_AQUARIUMINFO OK");
					AquariumInfo aquariumInfo = new AquariumInfo(jd, false);
					Dictionary<int, FishInfo> fishInfos = new Dictionary<int, FishInfo> ();
					for (int i = 0; i < aquariumInfo.fishes.Count; i++) {
						fishInfos.Add (aquariumInfo.fishes [i].myFishSeq, aquariumInfo.fishes[i]);
					}
					ui.fishTankManagementPopup.Open (this, true, fishInfos, userSeq, aquariumInfo);

					break;
				case 103:
					break;
				case 301:
					break;

				}

			} else if (resultCode == NetworkData.RESULT_ERROR) {
			} else if (resultCode == NetworkData.RESULT_TIMEOUT) {
			}
			Statics.StopProgress ();
		};
		sr.GET (NetworkData.URL_GET_AQUARIUMINFO, sfsObject);

	}

	/// <summary>
	/// On STATUS_OK the coin count is updated if the reply has it, and the new extension value,
	/// which must be present, is stored through SetAquariumExten. Status 301 shows a coin-shortage
	/// dialog that can open the shop, and 601 shows a notice.
	/// </summary>
	public void requestExtenAquarium(  int aquariumSeq )
	{
		Dictionary<string, string> sfsObject = new Dictionary<string, string> ();
		sfsObject.Add (Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		sfsObject.Add (Param.MY_AQUARIUM_SEQ, aquariumSeq + "");

		ServerRequest sr = new ServerRequest (this,ui.canvas.transform);
		sr.OnDone = (WWW www, int resultCode) => {
			if (resultCode == NetworkData.RESULT_OK) {
				JsonData jd = JsonMapper.ToObject (www.text.Trim ());
				int status = -1;
				int.TryParse (jd [Param.STATUS].ToString (), out status);
				switch (status) {
				case -1:
					break;
				case NetworkData.STATUS_OK:
					if (jd.Keys.Contains (Param.COIN)) {
						int coin = int.Parse (jd [Param.COIN].ToString ());
						UserInfo.Instance ().coin = coin;
					}
					TopHUDController.Instance.UpdateTopbarInfo ();
					
					int exten = int.Parse (jd [Param.EXTEN].ToString ());
					AquariumInfo aquariumInfo = UserInfo.Instance ().getAquariumInfo ();
					UserInfo.Instance().SetAquariumExten(exten);

					break;
				case 301:	// no money
	                string noNowCoin = ShopText.Instance.GetEnoughCoin();
					PopupTypeC popup = PopupTypeC.Create (ui.canvas.transform);
					PopupTypeC.OnDialogSelect dialogEvent = (resultType) =>
					{
						if(resultType == PopupTypeC.RESULT_TYPE.OK)
						{
							// Sets the shop's coin scene-type constant before ShowShop reads it,
							// and only then closes the dialog.
							Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_COIN;
							ShowShop();
							popup.close();
						}
						else
						{
							popup.close();
						}
					};
					popup.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, noNowCoin, dialogEvent);
					break;
	            case 601://최대 확장입니다
					PopupTypeC popupMax = PopupTypeC.Create (ui.canvas.transform);
					PopupTypeC.OnDialogSelect dialogEventMax = (resultType) =>
					{
						if(resultType == PopupTypeC.RESULT_TYPE.TOUCH)
						{
							popupMax.close();
						}
					};
					popupMax.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, "최대 확장입니다.", dialogEventMax);
	                break;
				}
			} else if (resultCode == NetworkData.RESULT_ERROR) {
			} else if (resultCode == NetworkData.RESULT_TIMEOUT) {
			}
		};
		sr.POST(NetworkData.URL_EXTEN_AQUARIUM, sfsObject);
	}

}
