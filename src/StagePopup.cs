/*
 * Shows the detail popup for a selected map stage and launches it. ShowPopup stores the MapInfo
 * and MapController, fills in fish progress, the ace fish, the x3 option and the clear reward,
 * then makes the popup visible. Every later handler reads those stored values, so ShowPopup must
 * run first. Starting a stage copies MapInfo into the global Statics.stageInfo, rewrites the
 * background part of Statics.stageData and opens a loading screen for the game scene. Server calls
 * fetch fish book data and claim the stage clear reward, then update the popup from the reply.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class StagePopup : MonoBehaviour {


	public Text           txt_stageTitle;
	public Text           txt_fishCount;
	public Image		img_aceFish;
	public Text         txt_aceFishName;

	/// <summary>
	/// Twelve catch slots; SetStageInfo dims every slot beyond the stage's catch count.
	/// </summary>
	public Image[]      img_getFishList = new Image[12];
	[HideInInspector]
	public List<ClearRewardItem> list_rewardItem = new List<ClearRewardItem>();

	public GameObject	go_title_x3;
	public Toggle		toggle_x3;
	public Text			txt_count_x3;	
	public Text			txt_title_x3;
	public GameObject	go_getReward;
	public GameObject   go_rewardComplete;
	public GameObject	go_x3Mode;
	public GameObject	go_x3New;

	public Transform tr_startBtn;

	private MapInfo			mapInfo;
	private MapController	mapController;
	private bool			isModex3 = false;
	/// <summary>
	/// Set when the popup closes to open the fish book, so OnClickClose skips its close sound in
	/// that case.
	/// </summary>
	private bool			isFishBookClick = false;
	Color					bgColor = new Color (0.023529412f, 0.16862746f, 0.17254902f);

	[System.Serializable]
	public class ClearRewardItem
	{
		public GameObject go_reward;
		public Image img_item;
		public Text txt_description;
	}

	public void ShowPopup(MapInfo mapInfo, MapController mapController)
	{
		this.mapInfo = mapInfo;
		this.mapController = mapController;

		SetStageInfo ();

		if (SoundManager.ins != null) 
		{
			SoundManager.ins.PlayCommonSingle (mapController.sound.clip_popupShow);
		}

		isFishBookClick = false;
        // The new badge on x3 mode stays until the player first switches x3 on, which stores
        // X3_NEW as 1.
        if (PlayerPrefs.GetInt(preferenceInfo.X3_NEW, 0) == 0)
        {
            go_x3New.SetActive(true);
        }
        gameObject.SetActive(true);
	}

	void SetStageInfo()
	{
        // x3 mode is offered only from user level 17 upward.
        if (UserInfo.Instance().level < 17)
            go_x3Mode.SetActive(false);
        else
            go_x3Mode.SetActive(true);
        
		txt_stageTitle.text             = mapInfo.stageName;
		txt_title_x3.text				= mapInfo.stageName;
		// The ace fish is looked up using its seq as a string key. A seq missing from the battle
		// fish dictionary throws here, before the popup is shown.
		img_aceFish.sprite              = ItemDatabase.Instance.GetAllBattleFishDictionary()[mapInfo.aceFish.fishSeq.ToString()].GetFishImage();

		// Until the ace fish has been caught, it shows as a black silhouette named ???.
		if (mapInfo.isAceCatch) 
		{
			img_aceFish.color = Color.white;
			txt_aceFishName.text = mapInfo.aceFish.GetFishName();
		} 
		else 
		{
			img_aceFish.color = Color.black;
			txt_aceFishName.text = "???";
		}

		// Shows the caught count over the number of distinct fish in the stage, for example 4 /
		// 10.
		txt_fishCount.text              = string.Format("{0} / {1}", mapInfo.stageInfo.catchCount, mapInfo.stageInfo.fishCountDic.Count);

		print ("mapInfo.stageInfo.catchCount : " + mapInfo.stageInfo.catchCount);

		for (int i = 0; i < img_getFishList.Length; ++i) 
		{
			Color _color = img_getFishList [i].color;

			// Slots below the catch count are opaque and the rest drop to alpha 77/255, about 0.3.
			// With catchCount 4, slots 0 to 3 are full and slots 4 to 11 are dimmed.
			if (i < mapInfo.stageInfo.catchCount) {
				_color.a = 1f;
			} else {
				_color.a = 77f / 255f;
			}

			img_getFishList [i].color = _color;
		}

		toggle_x3.isOn		= false;

		// Uses are capped at 50. The label reads the same either way, but the toggle stops being
		// interactable once x3Count reaches 50.
		if (UserInfo.Instance().x3Count < 50) 
		{
			txt_count_x3.text = Localization.Instance.Get("map_3_mode") + " ";
			txt_count_x3.text	+= string.Format(Localization.Instance.Get("map_use_count"), UserInfo.Instance().x3Count, 50);
			toggle_x3.interactable = true;
		} 
		else 
		{
			txt_count_x3.text = Localization.Instance.Get("map_3_mode") + " ";
			txt_count_x3.text	+= string.Format(Localization.Instance.Get("map_use_count"), UserInfo.Instance().x3Count, 50);
			toggle_x3.interactable = false;
		}

        for (int i = 0; i < list_rewardItem.Count; ++i)
        {
            // The first amount slots each show the same reward item's icon and name. With amount 2
            // and three slots, the third slot is hidden.
            if (i < mapInfo.amount)
            {
                list_rewardItem[i].img_item.sprite = ItemDatabase.Instance.GetAllItemDictionary()[mapInfo.rewardSeq].getIconSprite(1);
                list_rewardItem[i].txt_description.text = ItemDatabase.Instance.GetAllItemDictionary()[mapInfo.rewardSeq].getPrintName();
                list_rewardItem[i].go_reward.SetActive(true);
            }
            else
            {
                list_rewardItem[i].go_reward.SetActive(false);
            }
        }

        // An unclaimed reward shows the claim button, a claimed one shows the complete mark, and a
        // stage without a reward shows neither.
        if (mapInfo.isReward && !mapInfo.isRewardYN)
        {
            go_getReward.SetActive(true);
            go_rewardComplete.SetActive(false);
        }
        else if (mapInfo.isRewardYN)
        {
            go_getReward.SetActive(false);
            go_rewardComplete.SetActive(true);
        }
        else
        {
            go_getReward.SetActive(false);
            go_rewardComplete.SetActive(false);
        }
	}

	/// <summary>
	/// Fills the global Statics.stageInfo that the game scene reads. The constructor also sets
	/// Statics.isFBA to false, because the type is SINGLE.
	/// </summary>
	public void GameStart(MapInfo mapInfo)
	{
		Statics.stageInfo					= new StageInfo (StageInfo.STAGE_TYPE.SINGLE, mapInfo.stageSeq, mapInfo.fishHookCost);

		// x3 mode triples the hook cost, so 2 becomes 6.
		if (UserInfo.Instance ().isx3Mode) {
			Statics.stageInfo.hookCost = Statics.stageInfo.hookCost * 3;
		}

        Statics.stageInfo.rarity            = mapInfo.stageInfo.rarity;

        Statics.stageInfo.fishPower         = mapInfo.fishPower;
        Statics.stageInfo.mapId             = mapInfo.mapSeq;
        Statics.stageInfo.mapName           = mapInfo.mapName;
        Statics.stageInfo.stageName         = mapInfo.stageName;
        Statics.stageInfo.mapDifficulty     = mapInfo.mapDifficulty;
        Statics.stageInfo.bonusExp          = (int)mapInfo.bonusExp;
        Statics.stageInfo.bonusCoin         = mapInfo.bonusCoin;
        Statics.stageInfo.isBoss            = mapInfo.isBoss;
        // These assignments share the MapInfo's dictionary and list instead of copying them, so
        // changes made during play also appear in the map data.
        Statics.stageInfo.fishCountDic      = mapInfo.stageInfo.fishCountDic;
        Statics.stageInfo.dropItemList      = mapInfo.dropItemList;
        Statics.stageInfo.rareFishSeq       = mapInfo.aceFish.fishSeq;
        Statics.stageInfo.isAceCatch        = mapInfo.isAceCatch;

		int stageSeq = mapInfo.stageSeq;

		// The background name is the stage seq padded to three digits: 7 gives bg007, 123 gives
		// bg123.
		string str_bg = string.Format ("bg{0:000}", stageSeq);

		// stageData must hold at least four slash-separated parts. Only the first part is
		// replaced, and anything after the fourth is dropped.
		string[] str_arg = Statics.stageData.Split ('/');

		Statics.stageData = str_bg + "/" + str_arg [1] + "/" + str_arg [2] + "/" + str_arg [3];

        // Resets the boss retry flag for a normal start.
        PlayerPrefs.SetString(preferenceInfo.CHECK_BOSS_RETRY, "NO");

		// The loading screen is placed under the popup's grandparent, not under the popup itself.
		ShowLoading (transform.parent.parent, SeceneInfo.SECENE_GAME);
	}

    /// <summary>
    /// Instantiates the loading prefab from the asset bundle, attaches it to panel with unit scale
    /// and zero local position, then starts loading sceneName.
    /// </summary>
    public void ShowLoading(Transform panel, string sceneName)
    {
		GameObject go                    = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING)) as GameObject;
		go.transform.parent              = panel;
		go.transform.localScale			 = new Vector3(1,1,1);
		RectTransform rt                 = go.GetComponent<RectTransform>();
		rt.localPosition                 = new Vector3(0, 0, 0);
		Loading loadingScript            = go.GetComponent<Loading>();
		loadingScript.SetLoadingType     (false);
		loadingScript.LoadingScene(sceneName);
	}

	public void OnClickFishBook()
	{
		if (SoundManager.ins != null) 
		{
			SoundManager.ins.PlayCommonSingle (mapController.sound.clip_fishbook);
		}

        // Builds a label from the map seq and the stage seq modulo 5: mapSeq 2 with stageSeq 7
        // gives 2-2, and with stageSeq 10 gives 2-0.
        string stageName = mapInfo.mapSeq + "-" + (mapInfo.stageSeq % 5);
		RequestViewFishBookM (stageName);
	}

	public void OnClickClose()
	{
		if (!isFishBookClick) 
		{
			if (SoundManager.ins != null) 
			{
				SoundManager.ins.PlayCommonSingle (mapController.sound.clip_popupClose);
			}
		}
		gameObject.SetActive (false);
	}

	public void OnClickEnter()
	{
		if (SoundManager.ins != null) 
		{
			SoundManager.ins.PlayCommonSingle (mapController.sound.clip_start);
		}

		// During the map tutorial's update step, the start waits. The tutorial advances and later
		// calls OnDoneTutorial, which then starts the game.
		if (Statics.IsTutorial () && mapController.lobbyController.tutorialManager.GetTutorialType () == TutorialManager.TUTORIAL_TYPE.MAP && mapController.lobbyController.tutorialManager.GetMapTutorialStep() == TutorialManager.MAP_TUTORIAL_STEP.STEP_UPDATE) 
		{
			mapController.lobbyController.tutorialManager.SetOnDone (OnDoneTutorial);
			mapController.lobbyController.tutorialManager.SetMapTutorialNextStep ();
		} 
		else 
		{
			GameStart (mapInfo);
		}
	}

	void OnDoneTutorial()
	{
		GameStart (mapInfo);
	}

	public void OnToggle_x3 (bool isOn)
	{
		if (SoundManager.ins != null) 
		{
			SoundManager.ins.PlayCommonSingle (mapController.sound.clip_x3Btn);
		}

		go_title_x3.SetActive (isOn);

		// isx3Mode is the user-wide flag that GameStart reads to triple the hook cost.
		UserInfo.Instance ().isx3Mode = isOn;

        if (isOn && PlayerPrefs.GetInt(preferenceInfo.X3_NEW, 0) == 0)
        {
            PlayerPrefs.SetInt(preferenceInfo.X3_NEW, 1);
            go_x3New.SetActive(false);
        }
	}

	/// <summary>
	/// Same setup as GameStart, but it forces isBoss to true. It does not apply the x3 multiplier,
	/// and it does not copy the drop items, the ace fish seq or the ace catch state.
	/// </summary>
	public void OnClickBossStart()
	{
		Statics.stageInfo					= new StageInfo (StageInfo.STAGE_TYPE.SINGLE, mapInfo.stageSeq, mapInfo.fishHookCost);
		Statics.stageInfo.rarity            = mapInfo.stageInfo.rarity;
		Statics.stageInfo.fishPower         = mapInfo.fishPower;
		Statics.stageInfo.mapId             = mapInfo.mapSeq;
		Statics.stageInfo.mapName           = mapInfo.mapName;
		Statics.stageInfo.stageName         = mapInfo.stageName;
		Statics.stageInfo.mapDifficulty     = mapInfo.mapDifficulty;
		Statics.stageInfo.bonusExp          = (int)mapInfo.bonusExp;
		Statics.stageInfo.bonusCoin         = mapInfo.bonusCoin;
		Statics.stageInfo.isBoss            = true;
		Statics.stageInfo.fishCountDic      = mapInfo.stageInfo.fishCountDic;

		int stageSeq = mapInfo.stageSeq;

		string str_bg = string.Format ("bg{0:000}", stageSeq);

		string[] str_arg = Statics.stageData.Split ('/');

		Statics.stageData = str_bg + "/" + str_arg [1] + "/" + str_arg [2] + "/" + str_arg [3];

        PlayerPrefs.SetString(preferenceInfo.CHECK_BOSS_RETRY, "NO");

		ShowLoading (transform.parent.parent, SeceneInfo.SECENE_GAME);
	}

    public void OnClickGetReward()
    {
        RequestReceiveStageReward();
    }

    #region NETWORK
    /// <summary>
    /// Requests fish book data using the access token. On status 0 the popup closes without its
    /// sound, the reply is stored for the fish book scene, and the fish book opens at stageName.
    /// </summary>
    void RequestViewFishBookM(string stageName)
    {
		Statics.ShowProgress(transform);
        Dictionary<string, string> dataDic = new Dictionary<string, string>();
		dataDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		ServerRequest server            = new ServerRequest(this, transform);
        server.OnDone = (www, resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
				JsonData jsonData    	= JsonMapper.ToObject(www.text.Trim());

				int _status             = -1;
				// A missing or non-numeric status stays -1 and falls to the default branch, which
				// only stops the progress indicator.
				int.TryParse(jsonData[Param.STATUS].ToString(), out _status);

				switch (_status) 
				{
					case -1:
					default:
						Statics.StopProgress ();
						break;
					case 0:
						isFishBookClick = true;
						OnClickClose();
						Statics.SetServerDataOnly(SeceneInfo.SECENE_FISH_BOOK, jsonData);

						mapController.lobbyController.fishBookController.ShowFishBook(mapController.FishBookBackDelegate, stageName);

						break;
				}
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
				Statics.StopProgress ();
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
				Statics.StopProgress ();
            }
        };
        server.GET(NetworkData.URL_VIEW_FISH_BOOK_M, dataDic, 0);
    }

    /// <summary>
    /// Claims the clear reward for the current stage. On status 0 the MapInfo is marked as
    /// received, so reopening the popup shows the complete mark.
    /// </summary>
    void RequestReceiveStageReward()
    {
        Statics.ShowProgress(transform);
        Dictionary<string, string> dataDic = new Dictionary<string, string>();
		dataDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dataDic.Add(Param.STAGE_SEQ, mapInfo.stageSeq.ToString());

        ServerRequest server = new ServerRequest(this, transform);
        server.OnDone = (www, resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());

                int _status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out _status);

                switch (_status)
                {
                    case -1:
						Statics.StopProgress ();
                        break;
                    case 0:
                        mapInfo.isRewardYN = true;

                        JsonData rewardItemInfo = jsonData[Param.REWARD_INFO];
                        int rewardSeq = int.Parse(rewardItemInfo[Param.REWARD_SEQ].ToString());
                        int amount = int.Parse(rewardItemInfo[Param.AMOUNT].ToString());

                        go_getReward.SetActive(false);
                        go_rewardComplete.SetActive(true);
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }

            // Reached for every result code, so the progress indicator shown at the start is
            // stopped here.
            Statics.StopProgress();
        };
        server.POST(NetworkData.URL_RECEIVE_STAGE_REWARD_RENEWAL_M, dataDic);
    }
    #endregion
}
