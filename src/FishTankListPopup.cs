/*
 * Shows the aquarium catalogue as slots. Open lists every AquariumInfo asset under
 * Resources/FishTanks and swaps the entry that matches the player's tank for the player's own
 * AquariumInfo. VisitOpen shows only the aquarium it is given and hides the upgrade button. A
 * shared confirm popup records in selectPopupType which action opened it, so OK runs a buy or an
 * extension for the slot chosen through setSelectFishTankSlot. Upgrading the level is a separate
 * path. OnClickUpgrade checks the player's coin or cash against the cost for the current level and
 * then either posts the upgrade or offers the shop.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using renrira;
using UnityEngine.EventSystems;

public class FishTankListPopup : MonoBehaviour
{
    /// <summary>
    /// The code compares these values as ints through GetHashCode, which for this enum gives CLOSE
    /// 0, BUY_OPEN 1 and UPGRADE_OPEN 2.
    /// </summary>
    public enum FISHTANK_POPUP_TYPE
    {
        CLOSE,
        BUY_OPEN,
        UPGRADE_OPEN,
        
    }

    /// <summary>
    /// Parent of all slots; UpdateTankList destroys all of its children before drawing.
    /// </summary>
    public GameObject fishTankList;
    public GameObject fishTankSlotPrefab;
    public GameObject buyPopup;

    public Text textBuyPopupName;
    public Text textBuyPopupPrice;
    public Image imageBuyPopupBg;
    public Image imageBuyPopupIconPriceCoin;
    public Image imageBuyPopupIconPriceCash;
    public Image imageBuyPopupIconPriceEmerald;

    private List<AquariumInfo> allTanks;
    /// <summary>
    /// In the catalogue view this is the player's aquarium from UserInfo; in visit mode it is the
    /// aquarium that was passed in.
    /// </summary>
    private AquariumInfo myTank;
    private List<GameObject> listItems_tanks;

    /// <summary>
    /// Whichever of this and gameManager is set decides how the shop is opened from this popup.
    /// </summary>
    public LobbyController lobbyController = null;
    private GameManager gameManager = null;
    public FishTankManager fishTankManager = null;
    private FishTankSlot selectFishTankSlot = null;
	public GameObject upgradeBtn;
	public AquariumUpgradePopup upgradePopup;
    [HideInInspector] public  bool isVisit;

	/// <summary>
	/// The drag threshold is 0.5 cm turned into pixels. For example, at 320 dpi the result is 0.5 *
	/// 320 / 2.54 = 62.99, which becomes 62 pixels.
	/// </summary>
	private const float inchToCm = 2.54f;

	[SerializeField]
	private EventSystem eventSystem = null;

	private const float dragThresholdCM = 0.5f;

    /// <summary>
    /// Set when ToggleBuyPopup opens the confirm popup; OnClick_popupOk reads it and then sets it
    /// back to 0, which is CLOSE.
    /// </summary>
    private int selectPopupType;


    /// <summary>
    /// Nothing is drawn without an access token. With a token, the list is drawn at once when
    /// UserInfo already has aquarium info, and otherwise only after requestGetAouariumInfo. The
    /// drag threshold is set in every case.
    /// </summary>
    public void Open()
    {
        isVisit = false;
        upgradeBtn.SetActive(true);
        this.gameObject.SetActive(true);
        if (UserInfo.Instance().accessToken != null)
        {
            if (UserInfo.Instance().getAquariumInfo() != null)
            {
                init();
            }
            else
            {
                requestGetAouariumInfo();
            }
        }
		SetDragThreshold();
	}

    /// <summary>
    /// Visit mode hides the upgrade button and draws only the passed aquarium. A later Open
    /// resets isVisit and shows the upgrade button again.
    /// </summary>
    public void VisitOpen(AquariumInfo aquarimInfo)
    {
        isVisit = true;
		upgradeBtn.SetActive(false);
        
        listItems_tanks = new List<GameObject>();
        // The catalogue is loaded again on each visit, as it is in init.
        allTanks = Resources.LoadAll<AquariumInfo>("FishTanks").ToList();
        myTank = aquarimInfo;

        UpdateTankList();
        this.gameObject.SetActive(true);
    }

	public void setLobbyController(LobbyController lobbyController)
	{
		this.lobbyController = lobbyController;
	}

	public void setGameManager(GameManager gameManager)
	{
		this.gameManager = gameManager;
	}

	public void setFishTankManager(FishTankManager fishTankManager)
	{
		this.fishTankManager = fishTankManager;
	}

    void Update()
    {
        // Only Android's escape key closes the popup.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
	}

	/// <summary>
	/// Uses the serialized EventSystem or finds one and caches it. If none exists, the threshold
	/// stays as it is.
	/// </summary>
	private void SetDragThreshold()
	{
		if (eventSystem != null)
		{
			eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm );
		}
		else
		{
			eventSystem = FindObjectOfType<EventSystem>();
			if (eventSystem != null)
			{
				eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm );
			}
		}
	}


    void init()
    {
        listItems_tanks = new List<GameObject>();
        allTanks = Resources.LoadAll<AquariumInfo>("FishTanks").ToList();
        myTank = UserInfo.Instance().getAquariumInfo();
        UpdateTankList();
    }

    public void UpdateTankList()
    {
        // Slots are also removed through fishTankList's children below, so the list is empty after
        // every redraw.
        for (int i = 0; i < listItems_tanks.Count; ++i)
        {
            Destroy(listItems_tanks[i]);
        }

        listItems_tanks.Clear();

        //-------------------------
        // 기존Child 모두 삭제
        //-------------------------
        int count = fishTankList.transform.childCount;
        for (int i = (count - 1); i >= 0; i--)
        {
            Destroy(fishTankList.transform.GetChild(i).gameObject);
        }

        //-------------------------
        // 자기 수족관 그리기
        //-------------------------
        if (isVisit == false)
        {
            // One slot per catalogue asset, in the order Resources.LoadAll returns them.
            for (int i = 0; i < allTanks.Count; ++i)
            {
                AquariumInfo fishTank = allTanks[i];
                GameObject newChildGameObject = UnityEngine.Object.Instantiate(fishTankSlotPrefab) as GameObject;
                newChildGameObject.transform.parent = fishTankList.transform;
                newChildGameObject.transform.localScale = new Vector3(1, 1, 1);
				FishTankSlot fishTankSlot = newChildGameObject.GetComponent("FishTankSlot") as FishTankSlot;

				// The catalogue entry of the player's own tank shows that tank.
				if ( myTank != null && myTank.aquariumSeq == fishTank.aquariumSeq )
				{
					fishTankSlot.setData( myTank, this);
				}
				else
				{
					fishTankSlot.setData( fishTank, this);
				}
                
            }
                    
        }
        else
        {
			// Visit mode draws exactly one slot, for the aquarium that was passed in.
			GameObject newChildGameObject = UnityEngine.Object.Instantiate(fishTankSlotPrefab) as GameObject;
			newChildGameObject.transform.parent = fishTankList.transform;
            newChildGameObject.transform.localScale = new Vector3(1, 1, 1);
            FishTankSlot fishTankSlot = newChildGameObject.GetComponent("FishTankSlot") as FishTankSlot;
            fishTankSlot.setData(myTank, this);
        }

    }

    //---------------------------------
    // close
    //---------------------------------
    public void OnClick_close()
    {
        this.Close();
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs the action that opened the confirm popup; when CLOSE or nothing is recorded, it only
    /// resets the value.
    /// </summary>
    public void OnClick_popupOk() {
        if( selectPopupType == FISHTANK_POPUP_TYPE.BUY_OPEN.GetHashCode() ){
            BuyTank();
        }else if( selectPopupType == FISHTANK_POPUP_TYPE.UPGRADE_OPEN.GetHashCode() ){
            UpgradeTank();
        }
        selectPopupType = 0;
    }

    public void BuyTank()
    {
    }

    public void setSelectFishTankSlot(FishTankSlot selectFishTankSlop)
    {
        this.selectFishTankSlot = selectFishTankSlop;
    }

    public void OnClick_PopupClose()
    {
        // Needs a slot to have been selected first, since it reads selectFishTankSlot.fishTank.
        ToggleBuyPopup(FISHTANK_POPUP_TYPE.CLOSE.GetHashCode(), selectFishTankSlot.fishTank);
    }


	public void OnClickUpgradePopup()
	{
		// The upgrade popup's parent container has to be shown along with the popup itself.
		upgradePopup.transform.parent.gameObject.SetActive( true );
		upgradePopup.ShowUpradePopup( UserInfo.Instance().aquariumLevel );
	}

	public void OnClickUpgrade()
	{
		// Looks up the cost for the current level: extenType 1 means coin and any other value
		// means cash. For example, a cost of 500 coin with 300 coin held fails the check and shows
		// the coin alert.
		int type = AquariumExtenManager.Instance.GetDic(UserInfo.Instance().aquariumLevel).extenType;
		int value = AquariumExtenManager.Instance.GetDic(UserInfo.Instance().aquariumLevel).extenValue;
		print ("What?  : " + type + ", " + value);
		bool isEnough = true;
		string alertMessage = string.Empty;
		if( type == 1 ){
			if( value > UserInfo.Instance().coin ){
				isEnough = false;
				alertMessage = ShopText.Instance.GetEnoughCoin();
			}
		}else{
			if( value > UserInfo.Instance().cash ){
				isEnough = false;
				alertMessage = ShopText.Instance.GetEnoughRuby();
			}
		}
		// With enough funds the server is asked directly. Otherwise a confirm dialog offers the
		// shop, and OK closes the dialog, the upgrade popup and this list.
		if( isEnough ){
			RequestAquariumUpgrade();
		}else{
			PopupTypeC popup = PopupTypeC.Create(transform);
			PopupTypeC.OnDialogSelect selectDele = delegate(PopupTypeC.RESULT_TYPE resultType) {
				if (resultType == PopupTypeC.RESULT_TYPE.OK) {
					// The cash shop is the default, and the coin shop is used only when the cost
					// type is 1.
					int shopType = ShopController.SHOP_LOAD_SCENE_TYPE_CASH;
					if( type == 1 ){
						shopType = ShopController.SHOP_LOAD_SCENE_TYPE_COIN;
					}
					if( lobbyController != null )
                    {
						lobbyController.showShop( shopType );
                    }
					// If both controllers are set, both open a shop; the gameManager route also
					// marks that it came from this list.
					if( gameManager != null )
                    {
						gameManager.isFishTankListPopup = true;
						gameManager.showShop( shopType );
                    }
					popup.close();
					upgradePopup.OnClickClose();
					this.gameObject.SetActive(false);
				}
				else {
					popup.close();
				}
			};
			popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, alertMessage, selectDele, string.Empty, false, string.Empty);
		}
	}

    public void UpgradeTank()
    {
        requestExtenAquarium(selectFishTankSlot.fishTank);
    }

    private void requestGetAouariumInfo()
    {
    }

    /// <summary>
    /// Sends only the token. On status 0 it stores coin and cash when they are present, requires
    /// AQUARIUM_LEVEL, and pushes the new level to every slot.
    /// </summary>
    public void RequestAquariumUpgrade()
	{
		Dictionary<string, string> sendDic = new Dictionary<string, string>();
		sendDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		ServerRequest req = new ServerRequest(this, this.transform);
		req.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData data = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(data[Param.STATUS].ToString(), out status);
				switch (status)
				{
				case -1:
					break;
				case 0:
						if( data.Keys.Contains(Param.COIN) ){
							int userCoin = int.Parse(data[Param.COIN].ToString());
							UserInfo.Instance().coin = userCoin;
						}
						if( data.Keys.Contains(Param.CASH) ){
							int userCash = int.Parse(data[Param.CASH].ToString());
							UserInfo.Instance().cash = userCash;
						}
						
					UserInfo.Instance().aquariumLevel = int.Parse(data[Param.AQUARIUM_LEVEL].ToString());

						// i holds the child count taken once at the start, and j walks the
						// children from 0 up to it.
						for( int i=fishTankList.transform.childCount, j=0; j<i; j++ ){
							FishTankSlot fishTankSlot = fishTankList.transform.GetChild(j).GetComponent("FishTankSlot") as FishTankSlot;
							fishTankSlot.UpdateLevel( UserInfo.Instance().aquariumLevel );
						}
					break;
				case 103:
					break;
				case 301:
					break;
				}
				// The upgrade popup and its container close for every status, and also on error
				// and timeout.
				this.upgradePopup.transform.parent.gameObject.SetActive(false);
				this.upgradePopup.gameObject.SetActive( false );
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
				this.upgradePopup.transform.parent.gameObject.SetActive(false);
				this.upgradePopup.gameObject.SetActive( false );
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
				this.upgradePopup.transform.parent.gameObject.SetActive(false);
				this.upgradePopup.gameObject.SetActive( false );
			}
		};
		req.POST(NetworkData.URL_UPGRADE_AQUARIUM, sendDic);
    }

    /// <summary>
    /// Extends the given tank, identified by its myAquariumSeq. Status 0 updates coin and the
    /// stored extension, then redraws. Status 301 offers the coin shop, and 601 shows a notice that
    /// the player dismisses by touch.
    /// </summary>
    public void requestExtenAquarium(AquariumInfo fishTank)
    {
        Dictionary<string, string> sendDic = new Dictionary<string, string>();
        sendDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        sendDic.Add(Param.MY_AQUARIUM_SEQ, fishTank.myAquariumSeq + "");

        ServerRequest req = new ServerRequest(this, this.transform);
        req.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData data = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(data[Param.STATUS].ToString(), out status);
                switch (status)
                {
                    case -1:
                        break;
                    case 0:
                        if( data.Keys.Contains(Param.COIN) ){
                            int userCoin = int.Parse(data[Param.COIN].ToString());
                            UserInfo.Instance().coin = userCoin;
                        }
                        // The top bar is refreshed as soon as the coin balance changes, before the
                        // EXTEN value is read.
                        TopHUDController.Instance.UpdateTopbarInfo();

                        int ExtenSeq = int.Parse(data[Param.EXTEN].ToString());

                        AquariumInfo aInfo = UserInfo.Instance().getAquariumInfo();
                        // Writes the new extension into UserInfo's aquarium record, so the redraw
                        // that follows reads the updated value.
                        aInfo.exten = ExtenSeq;
                        print("확장성공  : " + aInfo.aquariumName+ "/" + aInfo.exten);

                        UpdateTankList();
                        ToggleBuyPopup(FISHTANK_POPUP_TYPE.CLOSE.GetHashCode(), fishTank);
                        break;
                    case 301:
						string message = ShopText.Instance.GetEnoughCoin();
                        ToggleBuyPopup(FISHTANK_POPUP_TYPE.CLOSE.GetHashCode(), fishTank);
						PopupTypeC popup1 = PopupTypeC.Create(transform);
						PopupTypeC.OnDialogSelect selectDele1 = delegate(PopupTypeC.RESULT_TYPE resultType) {
							if (resultType == PopupTypeC.RESULT_TYPE.OK) {
								// The coin shop type is stored in Statics before shopOpen, which
								// is then called with no type argument.
								Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_COIN;
								shopOpen();
								this.gameObject.SetActive(false);
								popup1.close();
							}
							else {
								popup1.close();
							}
						};
						popup1.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, message, selectDele1, string.Empty, false, string.Empty);
                        break;
                    case 601:
                        ToggleBuyPopup(FISHTANK_POPUP_TYPE.CLOSE.GetHashCode(), fishTank);
						PopupTypeC popupMax = PopupTypeC.Create(transform);
						PopupTypeC.OnDialogSelect selectDeleMax = delegate(PopupTypeC.RESULT_TYPE resultType) {
							if (resultType == PopupTypeC.RESULT_TYPE.TOUCH) {
								popupMax.close();
							}
						};
						popupMax.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, "최대 확장입니다.", selectDeleMax, string.Empty, false, string.Empty);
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
        req.POST(NetworkData.URL_EXTEN_AQUARIUM, sendDic);
    }

    //탑바에서 상점 열기
    private void shopOpen(){

        // Prefers the lobby's shop; the game manager's shop is used only when there is no lobby
        // controller.
        if( lobbyController != null ){
            this.lobbyController.shopController.ShowShop(lobbyController.BackDelegate);
        }
        else if( gameManager != null )
        {
			gameManager.shopController.ShowShop( gameManager.BackDelegate );
        }
    }

    /// <summary>
    /// CLOSE hides the popup and leaves selectPopupType as it was; any other type shows the popup
    /// and records the type. BUY_OPEN shows the emerald price when it is above 0 and the cash price
    /// otherwise; for example, emerald 0 and cash 1200 shows "1,200" with the cash icon.
    /// UPGRADE_OPEN shows extenCoin with the coin icon and leaves the background as it was.
    /// </summary>
    public void ToggleBuyPopup(int type, AquariumInfo fishTank)
    {
        bool isOpen = true;
        if( type == FISHTANK_POPUP_TYPE.CLOSE.GetHashCode() ){
            isOpen = false;
        }

        buyPopup.SetActive(isOpen);

        if( isOpen ){
            selectPopupType = type;
            if( type == FISHTANK_POPUP_TYPE.BUY_OPEN.GetHashCode() ){
                textBuyPopupName.text = fishTank.aquariumName;

                imageBuyPopupBg.sprite = fishTank.spriteBG;

                if( fishTank.emerald > 0 ){
                    textBuyPopupPrice.text = fishTank.emerald.ToString("N0");
                    imageBuyPopupIconPriceEmerald.gameObject.SetActive(true);
                    imageBuyPopupIconPriceCoin.gameObject.SetActive(false);
                    imageBuyPopupIconPriceCash.gameObject.SetActive(false);
                }else{
                    textBuyPopupPrice.text = fishTank.cash.ToString("N0");
                    imageBuyPopupIconPriceCoin.gameObject.SetActive(false);
                    imageBuyPopupIconPriceCash.gameObject.SetActive(true);
                    imageBuyPopupIconPriceEmerald.gameObject.SetActive(false);
                }

                
            }else if( type == FISHTANK_POPUP_TYPE.UPGRADE_OPEN.GetHashCode() ){
                textBuyPopupName.text = fishTank.aquariumName;
                textBuyPopupPrice.text = fishTank.extenCoin.ToString("N0");
                imageBuyPopupIconPriceCoin.gameObject.SetActive(true);
                imageBuyPopupIconPriceCash.gameObject.SetActive(false);
                imageBuyPopupIconPriceEmerald.gameObject.SetActive(false);
            }
        }
    }
}
