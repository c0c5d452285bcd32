/*
 * Builds the ranking screen from the reply already stored for the ranking scene, and tears it down
 * again on Back. SetLobbyController must run before ShowRanking, since showing, leaving and the
 * top-bar buttons all go through the stored LobbyController, and it also hands that controller to
 * enemyFisheryInfoManager. ShowRanking and Back bracket one visit: the first fills both grids and
 * takes over the top bar, the second empties them and returns control to the lobby.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// The lobby's ranking screen. It shows the URL_VIEW_RANKING reply that LobbyController keeps
/// under SECENE_RANKING: the overall list (RANK_LIST) and the friends list (FRIEND_RANK_LIST) in
/// two tabs, and the player's own row (MY_RANKING). Each row is a UserRankingSlotNew built from a
/// UserRankingInfo; its visit button opens that player's fishery.
/// </summary>
public class RankingControllerNew : MonoBehaviour
{
    public GameObject go_rankingSlotPrefab;
    public GameObject go_rankTab;
    public GameObject go_rankGrid;
    public GameObject go_friendRankTab;
    public GameObject go_friendRankGrid;
    public UserRankingSlotNew myRankingSlot;

    public EnemyFisheryInfoManager enemyFisheryInfoManager;

    LobbyController lobbyController;
    /// <summary>
    /// Set by Back and cleared by ShowRanking, so Escape, Backspace and the top bar's back button
    /// together leave the screen only once per showing.
    /// </summary>
    bool isBack;

    public void SetLobbyController(LobbyController lobbyController)
    {
        this.lobbyController = lobbyController;
        enemyFisheryInfoManager.SetLobbyController(lobbyController);
    }

    public void ShowRanking()
    {
        isBack = false;

        JsonData data = Statics.GetServerData(SeceneInfo.SECENE_RANKING);

        // RANK_LIST is read without a key check, so the stored data is expected to carry it; the
        // friends list and the player's own row are optional.
        SetRankingList(data[Param.RANK_LIST], go_rankGrid);
        if (data.Keys.Contains(Param.FRIEND_RANK_LIST))
        {
            SetRankingList(data[Param.FRIEND_RANK_LIST], go_friendRankGrid);
        }
        else
        {
            ClearGrid(go_friendRankGrid);
        }

        if (data.Keys.Contains(Param.MY_RANKING))
        {
            myRankingSlot.SetUserRankingInfo(new UserRankingInfo(data[Param.MY_RANKING]));
            myRankingSlot.SetName();
        }
        else
        {
            myRankingSlot.gameObject.SetActive(false);
        }

        // Every showing starts on the overall tab, whichever tab was open before.
        OnClickRankingTab(0);

        lobbyController.ShowAttendanceRankingVisit(true);
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_RANKING, true);
        gameObject.SetActive(true);
    }

    void SetRankingList(JsonData list, GameObject grid)
    {
        // Old rows are removed first, so refilling a grid replaces its rows rather than adding to
        // them.
        ClearGrid(grid);

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Instantiate(go_rankingSlotPrefab) as GameObject;
            // Assigning parent keeps the world scale, so the row's local scale is reset to 1 after
            // it joins the grid.
            go.transform.parent = grid.transform;
            go.transform.localScale = new Vector3(1f, 1f, 1f);

            UserRankingSlotNew slot = go.GetComponent<UserRankingSlotNew>();
            slot.SetUserRankingInfo(new UserRankingInfo(list[i]));
            // Only list rows get the visit delegate; the player's own row is not given one here.
            slot.SetOnClickVisitDelegate(OnClickVisitDelegate);
            slot.SetName();
        }
    }

    void ClearGrid(GameObject grid)
    {
        // Children are walked from the last index down and detached before Destroy, which takes
        // effect only at the end of the frame; detaching lets childCount and a rebuild in the same
        // frame see the grid as empty.
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = grid.transform.GetChild(i);
            child.SetParent(null);
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 0 is the overall ranking, 1 the friends ranking; each list is shown with its tab.
    /// </summary>
    public void OnClickRankingTab(int rankingType)
    {
        // Any value other than 0 or 1 hides both tabs and both lists.
        go_rankTab.SetActive(rankingType == 0);
        go_rankGrid.SetActive(rankingType == 0);
        go_friendRankTab.SetActive(rankingType == 1);
        go_friendRankGrid.SetActive(rankingType == 1);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            // While another player's fishery is open, the back key goes to its ScreenBack and this
            // screen stays.
            if (enemyFisheryInfoManager.gameObject.activeSelf)
            {
                enemyFisheryInfoManager.ScreenBack();
            }
            else
            {
                Back();
            }
        }
    }

    public void Back()
    {
        if (isBack)
        {
            return;
        }
        isBack = true;

        ClearGrid(go_rankGrid);
        ClearGrid(go_friendRankGrid);

        lobbyController.ShowAttendanceRankingVisit(false);
        lobbyController.BackDelegate();
        gameObject.SetActive(false);
    }

    public void OnClickTopButtonDelegate(int type)
    {
        switch ((TOP_MENU_TYPE)type)
        {
            case TOP_MENU_TYPE.FISHHOOK:
            case TOP_MENU_TYPE.COIN:
            case TOP_MENU_TYPE.CASH:
            case TOP_MENU_TYPE.EMERALD:
                // The four currency buttons all open the shop; TOP_MENU_TYPE values not listed
                // here do nothing.
                lobbyController.shopController.ShowShop(TopBarBackDelegate);
                break;
            case TOP_MENU_TYPE.BACK:
                Back();
                break;
            case TOP_MENU_TYPE.MAIL:
                lobbyController.postController.ShowPost(TopBarBackDelegate);
                break;
        }
    }

    /// <summary>
    /// Handed to the shop and mail screens, so closing them gives the top bar back to this screen.
    /// </summary>
    public void TopBarBackDelegate()
    {
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_RANKING, true);
    }

    void OnClickVisitDelegate(int userSeq)
    {
        RequestGetFBAUserInfo(userSeq);
    }

    /// <summary>
    /// Asks for the other player's fishery and shows it through enemyFisheryInfoManager.
    /// </summary>
    void RequestGetFBAUserInfo(int otherSeq)
    {
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dicParam.Add(Param.OTHER_SEQ, otherSeq.ToString());

        ServerRequest sr = new ServerRequest(this, transform.parent);
        sr.OnDone = delegate (WWW www, int resultCode)
        {
            // Any result other than RESULT_OK, or a STATUS other than 0, leaves the screen as it
            // is with no message.
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jd = JsonMapper.ToObject(www.text.Trim());

                int statusCode = -1;
                int.TryParse(jd[Param.STATUS].ToString(), out statusCode);

                if (statusCode == 0)
                {
                    enemyFisheryInfoManager.Show(jd, 0, otherSeq, "");
                }
            }
        };
        sr.GET(NetworkData.URL_GET_FBA_ATKUSERINFO_M, dicParam);
    }
}
