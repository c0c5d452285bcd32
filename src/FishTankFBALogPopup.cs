/*
 * Shows the player's FBA history in a popup with four tabs. The entries come from one of two
 * places: a server fetch that Open starts, or JSON that a caller passes to ShowFBALogPopup. Each
 * entry gets one slot in grid 0 and a second slot in the grid for its tab type. Slots built from
 * the fetch receive the FishTankManager. Slots built from ShowFBALogPopup receive
 * OnClickVisitButton, which loads the other user's data and passes it to enemyFisheryInfoManager.
 * ScreenBack is reached from the back keys or the top bar's back button; it removes the slots,
 * resets scrolling, gives the top bar back to the lobby and hides the popup, once per opening.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using renrira;
using UnityEngine.EventSystems;

public class FishTankFBALogPopup : MonoBehaviour
{
    /// <summary>
    /// Must carry an FBALogSlot component, because the result of GetComponent is used without a
    /// null check.
    /// </summary>
    public GameObject fbaLogSlotPrefab;
	/// <summary>
	/// Set by Open and passed only to slots built by UpdateTankList.
	/// </summary>
	FishTankManager fishTankManager;
	/// <summary>
	/// While this object is active, the back keys go to it instead of to this popup.
	/// </summary>
	public EnemyFisheryInfoManager enemyFisheryInfoManager;
	/// <summary>
	/// Stays null unless SetLobbyController is called; while it is null, the shop, mail and lobby
	/// top-bar handover are skipped.
	/// </summary>
	LobbyController lobbyController = null;
    /// <summary>
    /// Tab i pairs with grid i: index 0 holds every entry, 1 holds ATK, 2 holds DEF and 3 holds
    /// REVENGE.
    /// </summary>
    public GameObject[] go_tabList = new GameObject[4];
    /// <summary>
    /// Each grid's parent is the object that OnClickTab shows or hides, and it must have the
    /// ScrollRect that ScreenBack resets.
    /// </summary>
    public GameObject[] go_fbaLogGridList = new GameObject[4];
    List<FBALogInfo> FBALogInfoList = new List<FBALogInfo>();
    /// <summary>
    /// Makes ScreenBack run once; Open and ShowFBALogPopup clear it again.
    /// </summary>
    bool isBack;

    void Update()
    {
        // Escape and Backspace both act as back, and the enemy info screen handles them first when
        // it is showing.
        if( Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape) )
        {
            if( enemyFisheryInfoManager.gameObject.activeSelf ){
                enemyFisheryInfoManager.ScreenBack();
            }else{
                ScreenBack();
            }
		}
	}

    /// <summary>
    /// The slots appear only when the server response arrives, not during this call.
    /// </summary>
    public void Open( FishTankManager fishTankManager ) {
        this.fishTankManager = fishTankManager;
        isBack = false;
        this.gameObject.SetActive( true );
        requestGetFBALogList();
    }

    void init(){
        UpdateTankList();
    }

	/// <summary>
	/// Runs two passes over the same list. For example, with entries ATK, DEF, ATK, grid 0 gets
	/// three slots, grid 1 gets two and grid 2 gets one.
	/// </summary>
	public void UpdateTankList() {
        for( int i=0; i<FBALogInfoList.Count; i++ ){
            FBALogInfo logInfo = FBALogInfoList[i];
            GameObject newChildGameObject = UnityEngine.Object.Instantiate(fbaLogSlotPrefab) as GameObject;
            // Setting parent keeps the world transform, so the local scale is set back to 1 on the
            // next line.
            newChildGameObject.transform.parent = go_fbaLogGridList[0].transform;
            newChildGameObject.transform.localScale = new Vector3(1, 1, 1);
            FBALogSlot fBALogSlot = newChildGameObject.GetComponent("FBALogSlot") as FBALogSlot;
            // Slots built here get the FishTankManager; SetLogList passes a visit callback
            // instead.
            fBALogSlot.SetData(logInfo, fishTankManager);
        }

        for( int i=0; i<FBALogInfoList.Count; i++ ){
            FBALogInfo logInfo = FBALogInfoList[i];
            GameObject newChildGameObject = UnityEngine.Object.Instantiate(fbaLogSlotPrefab) as GameObject;
            print ("haha : " + logInfo.tabType);
            switch( logInfo.tabType ){
                case FBALogInfo.FBA_TAB_TYPE.ATK:
                    newChildGameObject.transform.parent = go_fbaLogGridList[1].transform;
                    break;
                case FBALogInfo.FBA_TAB_TYPE.DEF:
                    newChildGameObject.transform.parent = go_fbaLogGridList[2].transform;
                    break;
                case FBALogInfo.FBA_TAB_TYPE.REVENGE:
                    newChildGameObject.transform.parent = go_fbaLogGridList[3].transform;
                    break;
            }
            
            newChildGameObject.transform.localScale = new Vector3(1, 1, 1);
            FBALogSlot fBALogSlot = newChildGameObject.GetComponent("FBALogSlot") as FBALogSlot;
            fBALogSlot.SetData(logInfo, fishTankManager);
        }
    }

    /// <summary>
    /// Asks for the history with SELECT_TYPE "1". Only status 0 with an FBA_HISTORY key replaces
    /// the list and the slots. Every other status, error or timeout leaves the current slots as
    /// they are.
    /// </summary>
    void requestGetFBALogList()
    {
        Dictionary<string, string> sendDic = new Dictionary<string, string>();
        sendDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        sendDic.Add(Param.SELECT_TYPE, "1");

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
                        if (data.Keys.Contains(Param.FBA_HISTORY))
                        {
                            JsonData fishData = data[Param.FBA_HISTORY];
                            FBALogInfoList.Clear();
                            // Clears all four grids before the rebuild, so a repeated fetch does
                            // not add the slots a second time.
                            DestroyLogSlots();
                            for (int i = 0; i < fishData.Count; i++)
                            {
                                FBALogInfo info = new FBALogInfo(fishData[i]);
                                FBALogInfoList.Add(info);
                            }
                            init();
                        }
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
        req.GET(NetworkData.URL_GET_FBA_HISTORYLIST, sendDic, 0);
    }

    //---------------------------------
    // close
    //---------------------------------
    public void OnClick_Close() {
        this.Close();
    }

    public void Close() {
        this.gameObject.SetActive( false );
    }

    /// <summary>
    /// Shows tab index and its grid container and hides the other three pairs. An index outside 0
    /// to 3 hides all of them.
    /// </summary>
    public void OnClickTab( int index ){
        for( int i=0; i<go_tabList.Length; i++ ){
            if( i == index ){
                go_tabList[i].SetActive(true);
                go_fbaLogGridList[i].transform.parent.gameObject.SetActive(true);
            }else{
                go_tabList[i].SetActive(false);
                go_fbaLogGridList[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Used when the caller already holds the history JSON; isRevenge opens on tab 3 instead of tab
    /// 0.
    /// </summary>
    public void ShowFBALogPopup( JsonData data, bool isRevenge = false ){
        isBack = false;
        SetLogList(data, isRevenge);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Registers this popup's top-bar handler, then builds the same two-pass layout as
    /// UpdateTankList. Slots that are already in the grids are not removed here; ScreenBack removes
    /// them when the popup is left.
    /// </summary>
    void SetLogList(JsonData data, bool isRevenge = false){
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_FBA_LOG, true);
        JsonData data2 = data[Param.FBA_HISTORY];
        FBALogInfoList.Clear();
        
        for (int i = 0; i < data2.Count; i++)
        {
            FBALogInfo info = new FBALogInfo(data2[i]);
            FBALogInfoList.Add(info);
        }

        for( int i=0; i<FBALogInfoList.Count; i++ ){
            FBALogInfo item = FBALogInfoList[i];
            GameObject newChildGameObject = UnityEngine.Object.Instantiate(fbaLogSlotPrefab) as GameObject;
            newChildGameObject.transform.parent = go_fbaLogGridList[0].transform;
            newChildGameObject.transform.localScale = new Vector3(1, 1, 1);
            FBALogSlot fBALogSlot = newChildGameObject.GetComponent("FBALogSlot") as FBALogSlot;
            fBALogSlot.SetData(item, OnClickVisitButton);
        }

        //공격 방어 슬릇
        for( int i=0; i<FBALogInfoList.Count; i++ ){
            FBALogInfo logInfo = FBALogInfoList[i];
            GameObject newChildGameObject = UnityEngine.Object.Instantiate(fbaLogSlotPrefab) as GameObject;
            switch( logInfo.tabType ){
                case FBALogInfo.FBA_TAB_TYPE.ATK:
                    newChildGameObject.transform.parent = go_fbaLogGridList[1].transform;
                    break;
                case FBALogInfo.FBA_TAB_TYPE.DEF:
                    newChildGameObject.transform.parent = go_fbaLogGridList[2].transform;
                    break;
                case FBALogInfo.FBA_TAB_TYPE.REVENGE:
                    newChildGameObject.transform.parent = go_fbaLogGridList[3].transform;
                    break;
            }
            newChildGameObject.transform.localScale = new Vector3(1, 1, 1);
            FBALogSlot fBALogSlot = newChildGameObject.GetComponent("FBALogSlot") as FBALogSlot;
            fBALogSlot.SetData(logInfo, OnClickVisitButton);
        }

        // The tab is picked after all slots exist, so the chosen grid is filled when it is shown.
        if( isRevenge ){
            OnClickTab(3);
        }else{
            OnClickTab(0);
        }
    }

    /// <summary>
    /// Passed to each slot, which calls it with the other user's seq and the log entry's seq.
    /// </summary>
    public void OnClickVisitButton(int otherSeq, int historySeq){
        RequestGetFBAUserInfo(otherSeq, historySeq);
    }

    /// <summary>
    /// Sends only the token and historySeq; otherSeq is forwarded to Show. Only status 0 opens the
    /// enemy screen, and 103, 301, errors and timeouts do nothing.
    /// </summary>
    void RequestGetFBAUserInfo(int otherSeq, int historySeq)
    {
        Dictionary<string, string> sendDic = new Dictionary<string, string>();
        sendDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken.ToString());
        sendDic.Add(Param.HISTORY_SEQ, historySeq.ToString());

        ServerRequest req = new ServerRequest(this, this.transform.parent);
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
                        print("URL_GET_AQUARIUMINFO OK");
                        // Registered before Show so the enemy screen can return to this popup.
                        enemyFisheryInfoManager.SetFishTankFBALogPopup(this);
                        enemyFisheryInfoManager.Show( data, historySeq, otherSeq, string.Empty );
                        break;
                    case 103:
                        break;
                    case 301:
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
        req.GET(NetworkData.URL_GET_FBA_ATKUSERINFO_M, sendDic, 0);
    }

    public void SetLobbyController ( LobbyController lobbyController ) {
        this.lobbyController = lobbyController;
    }

    /// <summary>
    /// The four currency buttons open the same shop. BACK leaves through ScreenBack, and OPTION and
    /// TEST do nothing.
    /// </summary>
    public void OnClickTopButtonDelegate(int type)
    {
        switch ((TOP_MENU_TYPE)type)
        {
            case TOP_MENU_TYPE.FISHHOOK:
                if( lobbyController != null )
                    lobbyController.shopController.ShowShop( TopBarBackDelegate );
                break;
            case TOP_MENU_TYPE.COIN:
                if( lobbyController != null )
                    lobbyController.shopController.ShowShop( TopBarBackDelegate );
                break;
            case TOP_MENU_TYPE.CASH:
                if( lobbyController != null )
                    lobbyController.shopController.ShowShop( TopBarBackDelegate );
                break;
            case TOP_MENU_TYPE.EMERALD:
                if( lobbyController != null )
                    lobbyController.shopController.ShowShop( TopBarBackDelegate );
                break;
            case TOP_MENU_TYPE.OPTION:
                break;
            case TOP_MENU_TYPE.BACK:
                ScreenBack();
                break;
            case TOP_MENU_TYPE.MAIL:                
                if( lobbyController != null )
                    lobbyController.postController.ShowPost( TopBarBackDelegate );
                break;
            case TOP_MENU_TYPE.TEST:
                break;
        }
    }

    /// <summary>
    /// Runs when the shop or mail closes and points the top bar back at this popup's handler.
    /// </summary>
    private void TopBarBackDelegate()
    {
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_FBA_LOG, true);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount does not drop during the loop
    /// and i reaches every child.
    /// </summary>
    void DestroyLogSlots(){
        for( int k=0; k<go_fbaLogGridList.Length; k++ ){
            for( int i=0; i<go_fbaLogGridList[k].transform.childCount; i++ ){
                Destroy(go_fbaLogGridList[k].transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Clears the slots, scrolls each grid back to the top, hands the top bar to the lobby and then
    /// hides the popup.
    /// </summary>
    private void ScreenBack()
    {
        if( !isBack ){
            isBack = true;
            //초기화
            DestroyLogSlots();
            for( int k=0; k<go_fbaLogGridList.Length; k++ ){
                ScrollRect scrollvIntentReward = go_fbaLogGridList[k].transform.parent.gameObject.GetComponent<ScrollRect>();
                // A vertical normalized position of 1 is the top of the scroll view.
                scrollvIntentReward.verticalNormalizedPosition = 1;
            }
            if( lobbyController != null){
                TopHUDController.Instance.SetButtonDelegate(lobbyController.OnClickTopButtonDelegate, SeceneInfo.SCREEN_LOBBY, false);
            }
            
            this.gameObject.SetActive(false);
        }
    }
}
