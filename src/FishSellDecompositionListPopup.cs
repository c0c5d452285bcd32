/*
 * Drives a popup for choosing fish from the fish tank management screen to sell or decompose, and
 * for showing what that returned. ShowSellListPopup binds the popup to its parent screen, hides
 * locked or worn fish and opens an empty selection grid. AddCheckItemSlot and RemoveCheckItemSlot
 * keep selectItemList and the grid's clones in step, and CheckTips refreshes the shared tip bar
 * after each change. Selling posts the selected fish to the server; on success the coin total is
 * updated, a result list is built from the selection, and the fish are removed from the user's
 * data and the tank views. Close leaves select mode and restores the parent screen's menus.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FishSellDecompositionListPopup : MonoBehaviour
{

    public enum POPUP_TYPE
    {
        SELL,
        DECOMPOSITION,
    };
    /// <summary>
    /// Upper bound shown in the "n/12" counter and in the max-selection tip; in this class only
    /// that label and CheckTips compare against it.
    /// </summary>
    public static readonly int MAX_ITEM_COUNT = 12;
    /// <summary>
    /// RGB components written as 0–255 values divided by 255 (255, 207, 33), fully opaque; used to
    /// tint the total coin amount in the sell result text.
    /// </summary>
    private readonly Color coinColor = new Color(1, 207f / 255f, 33f / 255f, 255 / 255f);

    public Text textTitle;
    public Text textDescription;
    public Text textResultDescription;

    public Text textBtn;
    public Text textSelectCount;

    public GameObject selectItemGrid;

    public GameObject resultPopup;
    public GameObject resultItemGrid;
    public GameObject resultInfoSlotPrefab;
    public Animator animatorEffect;

    /// <summary>
    /// Current selection keyed by myFishSeq, so one fish can appear only once; the request body,
    /// the result slots and the post-sale removals are all built from it.
    /// </summary>
    private Dictionary<int, FishInfo> selectItemList = new Dictionary<int, FishInfo>();

    private FishTankManagementPopup fishTankManagementPopup;
    private List<ItemSlot> itemList;
    private POPUP_TYPE popupType;


    /// <summary>
    /// Title, description and button text are picked per popup type before the grid is reset.
    /// itemList must be fetched before HideItemSlot, which walks it. RemoveAllItemSlot and
    /// RemoveAllResultSlot clear clones and the selection left over from an earlier opening, and
    /// the input widgets are re-shown because a result view hides them.
    /// </summary>
    public void ShowSellListPopup(FishTankManagementPopup fishTankManagementPopup, POPUP_TYPE popupType)
    {
        this.fishTankManagementPopup = fishTankManagementPopup;
        this.popupType = popupType;
        if (popupType == POPUP_TYPE.SELL)
        {
            textTitle.text = CommonLocalizationText.Instance.GetTextFromId("common_item_sell");
            textDescription.text = Localization.Instance.Get("fishtank_cell_description");
            textBtn.text = Localization.Instance.Get("myroom_sell_btn");
        }
        else
        {
            textTitle.text = CommonLocalizationText.Instance.GetTextFromId("common_item_decomposition");
            textDescription.text = Localization.Instance.Get("fishtank_decompose_description");
            textBtn.text = Localization.Instance.Get("myroom_decomposition_btn");
        }

        itemList = fishTankManagementPopup.GetItemSlots();
        HideItemSlot();


        if (fishTankManagementPopup != null)
        {
            fishTankManagementPopup.SetItemSelectMode(true);
            fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(false);
            fishTankManagementPopup.AllClosePopup();
        }

        RemoveAllItemSlot();
        RemoveAllResultSlot();

        textSelectCount.gameObject.SetActive(true);
        textDescription.gameObject.SetActive(true);
        selectItemGrid.transform.parent.gameObject.SetActive(true);
        textBtn.transform.parent.gameObject.SetActive(true);

        resultPopup.SetActive(false);

        gameObject.SetActive(true);
        gameObject.transform.parent.gameObject.SetActive(true);
    }

    public void OnClickClose()
    {
        Close();
    }

    /// <summary>
    /// Assumes ShowSellListPopup has already set fishTankManagementPopup. Besides hiding itself it
    /// leaves select mode, shows the equipped-fish group and the management menu, re-enables the
    /// detail popup's bottom buttons and hides the tip bar.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
        CancelSelectMode();
        fishTankManagementPopup.groupEquipFishInfo.SetActive(true);
        fishTankManagementPopup.bottomItemMenu.SetActive(false);
        fishTankManagementPopup.bottomManagementMenu.SetActive(true);
        fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(true);
        fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(false);
    }


    /// <summary>
    /// Only the sell type sends a request from this button.
    /// </summary>
    public void OnClickBtn()
    {
        if (popupType == POPUP_TYPE.SELL)
        {
            RequestSellItems();
        }
        else
        {
        }

    }

    /// <summary>
    /// Result clones are destroyed before closing so the next result view starts empty.
    /// </summary>
    public void OnClickConfirm()
    {
        RemoveAllResultSlot();
        Close();
    }

    /// <summary>
    /// The first pick clears the grid before adding. Dictionary.Add throws if a fish with the same
    /// myFishSeq is already selected, and this happens after the clone has been created. With three
    /// fish selected the counter reads "3/12".
    /// </summary>
    public void AddCheckItemSlot(FishInfo fishInfo)
    {
        if (selectItemList.Count == 0)
        {
            RemoveAllItemSlot();

        }

        GameObject cell = Instantiate(fishTankManagementPopup.fishSlotPrefab);
        cell.transform.parent = selectItemGrid.transform;
        // Clones are scaled slightly below full size inside the selection grid.
        cell.transform.localScale = new Vector3(0.95f,0.95f,1);

        ItemSlot item = cell.GetComponent<ItemSlot>() as ItemSlot;
        item.setFishInfo(fishInfo, fishTankManagementPopup);
        item.gameObject.SetActive(true);

        selectItemList.Add(item.fishInfo.myFishSeq, item.fishInfo);

        textSelectCount.text = selectItemList.Count + "/" + MAX_ITEM_COUNT;
        CheckTips();
    }

    /// <summary>
    /// Matches by myFishSeq against active children only, so inactive children are never removed.
    /// Dictionary.Remove simply returns false when the fish was not selected, and the counter and
    /// tip are refreshed either way.
    /// </summary>
    public void RemoveCheckItemSlot(FishInfo removeFishInfo)
    {
        for (int i = 0; i < selectItemGrid.transform.childCount; i++)
        {
            GameObject cell = selectItemGrid.transform.GetChild(i).gameObject;
            ItemSlot item = cell.GetComponent<ItemSlot>() as ItemSlot;
            if (item != null && item.gameObject.activeSelf && item.fishInfo.myFishSeq == removeFishInfo.myFishSeq)
            {
                selectItemList.Remove(item.fishInfo.myFishSeq);
                Destroy(cell);
            }
        }
        textSelectCount.text = selectItemList.Count + "/" + MAX_ITEM_COUNT;
        CheckTips();

    }

    /// <summary>
    /// Turns off select mode on the parent, unticks every slot, then has the parent rebuild its
    /// inventory through SetInventory.
    /// </summary>
    public void CancelSelectMode()
    {
        fishTankManagementPopup.SetItemSelectMode(false);
        CancelAllCheck();
        fishTankManagementPopup.SetInventory();
    }

    public void CancelAllCheck()
    {
        List<ItemSlot> itemList = fishTankManagementPopup.GetItemSlots();
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].SetCheck(false);
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so destroyed children stay in the hierarchy
    /// during the loop and indexing by i skips none of them. Inactive children are left in place.
    /// </summary>
    public void RemoveAllItemSlot()
    {
        for (int i = 0; i < selectItemGrid.transform.childCount; i++)
        {
            GameObject cell = selectItemGrid.transform.GetChild(i).gameObject;
            ItemSlot item = cell.GetComponent<ItemSlot>() as ItemSlot;
            if (item != null && item.gameObject.activeSelf)
            {
                Destroy(cell);
            }
        }

        selectItemList.Clear();
    }

    /// <summary>
    /// Same pattern as RemoveAllItemSlot, applied to ResultInfoSlot children of the result grid.
    /// </summary>
    public void RemoveAllResultSlot()
    {
        for (int i = 0; i < resultItemGrid.transform.childCount; i++)
        {
            GameObject cell = resultItemGrid.transform.GetChild(i).gameObject;
            ResultInfoSlot resultInfo = cell.GetComponent<ResultInfoSlot>() as ResultInfoSlot;
            if (resultInfo != null && resultInfo.gameObject.activeSelf)
            {
                Destroy(cell);
            }
        }
    }

    /// <summary>
    /// Counts active ItemSlot children of the grid rather than reading selectItemList; inactive
    /// children are not counted.
    /// </summary>
    public int GetCheckItemCount()
    {
        int count = 0;
        for (int i = 0; i < selectItemGrid.transform.childCount; i++)
        {
            GameObject cell = selectItemGrid.transform.GetChild(i).gameObject;
            ItemSlot item = cell.GetComponent<ItemSlot>() as ItemSlot;
            if (item != null && item.gameObject.activeSelf)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Hides every locked or worn fish that is currently shown, so it cannot be picked. CheckTips
    /// runs afterwards because it depends on the parent's visible-slot count, which this hiding
    /// changes.
    /// </summary>
    private void HideItemSlot()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            ItemSlot itemSlot = itemList[i];
            if (itemSlot.gameObject.activeSelf)
            {
                if (itemSlot.fishInfo.isLock == true || itemSlot.fishInfo.isWear == true)
                {
                    itemSlot.gameObject.SetActive(false);
                }
            }
        }
        CheckTips();
    }

    /// <summary>
    /// Chooses one tip in priority order. With no visible slots it shows the no-material message.
    /// Otherwise any selected fish whose tier is at least MAGIC's integer value (GetHashCode on an
    /// enum returns that value) shows the high-class warning. Failing that, exactly 12 selected
    /// shows the max message, and in every other case the tip bar is hidden. For example, 12
    /// selected fish including one MAGIC fish shows the high-class warning, not the max message.
    /// </summary>
    private void CheckTips()
    {
        if (fishTankManagementPopup.GetVisibleItemSlotCount() > 0)
        {
            bool isExistHighTierFish = false;
            List<int> itemKeyList = new List<int>(selectItemList.Keys); ;
            for (int i = 0; i < itemKeyList.Count; i++)
            {
                if (selectItemList[itemKeyList[i]].getBattleFishTier() >= Item.ITEM_TIER.MAGIC.GetHashCode())
                {
                    isExistHighTierFish = true;
                    break;
                }
            }

            if (isExistHighTierFish)
            {
                fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(true);
                fishTankManagementPopup.textTip.text = Localization.Instance.Get("fishtank_message_in_high_class_fish");
            }
            else if (selectItemList.Count == MAX_ITEM_COUNT)
            {
                fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(true);
                fishTankManagementPopup.textTip.text = Localization.Instance.Get("fishtank_message_select_max_12");
            }
            else
            {
                fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(true);
            fishTankManagementPopup.textTip.text = Localization.Instance.Get("fishtank_none_meterial_fish");
        }
    }

    public POPUP_TYPE getPopupType()
    {
        return popupType;
    }

    /// <summary>
    /// Reads selectItemList, so it must run before the sold fish are cleared out of it. It creates
    /// one result slot per selected fish and sums getCurrentSellCoin. The total is formatted with
    /// "N0", giving group separators and no decimals, for example 12345 becomes "12,345" under an
    /// English culture.
    /// </summary>
    private void SetSellResultData()
    {
        int totalCoin = 0;
        List<int> itemKeyList = new List<int>(selectItemList.Keys);

        for (int i = 0; i < itemKeyList.Count; i++)
        {
            GameObject cell = Instantiate(resultInfoSlotPrefab);
            cell.transform.parent = resultItemGrid.transform;
            cell.transform.localScale = new Vector3(1, 1, 1);

            ResultInfoSlot resultInfo = cell.GetComponent<ResultInfoSlot>() as ResultInfoSlot;
            resultInfo.SetSellItemResult(selectItemList[itemKeyList[i]]);

            totalCoin += selectItemList[itemKeyList[i]].getCurrentSellCoin();
        }

        if (popupType == POPUP_TYPE.SELL)
        {
            textResultDescription.text = string.Format(Localization.Instance.Get("fishtank_cell_result"), TextColorManager.Instance.MakeColorText(coinColor, totalCoin.ToString("N0")));
        }

        // Switches the popup from selection view to result view by hiding the description, the
        // grid, the button and the counter.
        textResultDescription.gameObject.SetActive(true);
        textDescription.gameObject.SetActive(false);
        selectItemGrid.transform.parent.gameObject.SetActive(false);
        textBtn.transform.parent.gameObject.SetActive(false);
        textSelectCount.gameObject.SetActive(false);

        resultPopup.SetActive(true);
    }
    /// <summary>
    /// Top-level COIN and EMERALD values are totals that overwrite the user's balances. ADD_COIN
    /// and ADD_EMERALD are amounts gained, and each gets its own result slot. The top bar is
    /// refreshed once, and only if any of these four keys was present.
    /// </summary>
    private void SetDecompositionResultData(JsonData data)
    {

        bool isChanged = false;
        if (data.Keys.Contains(Param.COIN))
        {

            int totalCoin = int.Parse(data[Param.COIN].ToString());
            UserInfo.Instance().coin = totalCoin;
            isChanged = true;
        }
        if (data.Keys.Contains(Param.ADD_COIN))
        {
            int addCoin = int.Parse(data[Param.ADD_COIN].ToString());
            isChanged = true;
            ResultInfoSlot resultInfo = MakeResultInfoSlot();
            resultInfo.SetDecompositionItemResult(1001, addCoin);
        }

        if (data.Keys.Contains(Param.EMERALD))
        {
            int emerald = int.Parse(data[Param.EMERALD].ToString());
            UserInfo.Instance().emerald = emerald;
            isChanged = true;
        }
        if (data.Keys.Contains(Param.ADD_EMERALD))
        {
            int addEmerald = int.Parse(data[Param.ADD_EMERALD].ToString());
            isChanged = true;
            ResultInfoSlot resultInfo = MakeResultInfoSlot();
            resultInfo.SetDecompositionItemResult(1002, addEmerald);
        }

        if (isChanged)
        {
            TopHUDController.Instance.UpdateTopbarInfo();
        }

        // Entries in ITEM_LIST that carry ADD_AMOUNT are pieces and are merged into the user's
        // piece inventory. All other entries are whole items, which are added one by one and
        // counted per itemSeq.
        JsonData itemListJD = data[Param.ITEM_LIST];
        Dictionary<int, int> addItemList = new Dictionary<int, int>();

        for (int i = 0; i < itemListJD.Count; i++)
        {
            JsonData itemJD = itemListJD[i];

            if (itemJD.Keys.Contains(Param.ADD_AMOUNT))
            {
                ItemPieceInfo pieceInfo = new ItemPieceInfo(itemJD);
                pieceInfo.amount = int.Parse(itemJD[Param.ADD_AMOUNT].ToString());

                // A new piece entry gets its icon from the item database when the item is known
                // there. An existing entry only has its amount increased by the added amount.
                if (!UserInfo.Instance().GetItemPiece().ContainsKey(pieceInfo.itemSeq))
                {
                    if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(pieceInfo.itemSeq))
                    {
                        pieceInfo.icon = ItemDatabase.Instance.GetAllItemDictionary()[pieceInfo.itemSeq].getIconSprite(1);
                    }
                    UserInfo.Instance().GetItemPiece().Add(pieceInfo.itemSeq, pieceInfo);
                }
                else
                {
                    UserInfo.Instance().GetItemPiece()[pieceInfo.itemSeq].amount += pieceInfo.amount;
                }
                ResultInfoSlot resultInfo = MakeResultInfoSlot();
                resultInfo.SetDecompositionItemResult(pieceInfo.itemSeq, pieceInfo.amount);
            }
            else
            {
                ItemInfo itemInfo = new ItemInfo(itemJD);

                // Replaces the parsed item with the database entry that has the same itemSeq
                // before the item is added to the user.
                itemInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[itemInfo.item.itemSeq];
                UserInfo.Instance().addItem(itemInfo, transform.parent);

                if (addItemList.ContainsKey(itemInfo.item.itemSeq))
                {
                    addItemList[itemInfo.item.itemSeq]++;
                }
                else
                {
                    addItemList.Add(itemInfo.item.itemSeq, 1);
                }
            }
        }

        // Whole items get one result slot per itemSeq rather than one per entry; for example, two
        // entries with itemSeq 7 become a single slot showing 2.
        List<int> keyList = new List<int>(addItemList.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            ResultInfoSlot resultInfo = MakeResultInfoSlot();
            resultInfo.SetDecompositionItemResult(keyList[i], addItemList[keyList[i]]);
        }

        textResultDescription.text = Localization.Instance.Get("myroom_item_decompose_result");
        textResultDescription.gameObject.SetActive(true);
        textDescription.gameObject.SetActive(false);
        selectItemGrid.transform.parent.gameObject.SetActive(false);
        textBtn.transform.parent.gameObject.SetActive(false);
        textSelectCount.gameObject.SetActive(false);

        resultPopup.SetActive(true);
    }

    /// <summary>
    /// Creates a result clone at unit scale under the result grid and returns its component for the
    /// caller to fill.
    /// </summary>
    private ResultInfoSlot MakeResultInfoSlot()
    {
        GameObject cell = Instantiate(resultInfoSlotPrefab);
        cell.transform.parent = resultItemGrid.transform;
        cell.transform.localScale = new Vector3(1, 1, 1);

        ResultInfoSlot resultInfo = cell.GetComponent<ResultInfoSlot>() as ResultInfoSlot;
        return resultInfo;
    }

    #region ## REQUEST ##
    /// <summary>
    /// Puts a single fish into the selection by its myFishSeq; Dictionary.Add throws if it is
    /// already there.
    /// </summary>
    public void RequestDecompositionSingleItem(FishInfo fishInfo)
    {
        selectItemList.Add(fishInfo.myFishSeq, fishInfo);
    }

    /// <summary>
    /// Shows the progress indicator before sending, and the OnDone callback hides it in every
    /// outcome. Each selected fish becomes its own body field with an indexed key, so three fish
    /// send MY_FISH_SEQS:0, MY_FISH_SEQS:1 and MY_FISH_SEQS:2.
    /// </summary>
    private void RequestSellItems()
    {

        Statics.ShowProgress(transform.parent);
        var body = new Dictionary<string, string>();

        body.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        body.Add(Param.SELL_TYPE, 5 + "");
        List<int> itemKeyList = new List<int>(selectItemList.Keys);
        for (int i = 0; i < itemKeyList.Count; i++)
        {
            body.Add(Param.MY_FISH_SEQS + ":" + i, selectItemList[itemKeyList[i]].myFishSeq + "");
        }

        ServerRequest request = new ServerRequest(this, transform.parent);
        request.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData result = JsonMapper.ToObject(www.text.Trim());

                // Any status other than SUCCESS, and any result code other than RESULT_OK, leaves
                // coins, selection and inventory untouched.
                int status = -1;
                int.TryParse((result[Param.STATUS]).ToString(), out status);

                switch ((NetworkData.RESULT_CODE)status)
                {
                    case NetworkData.RESULT_CODE.SUCCESS:
                        {
                            int totalCoin = int.Parse(result[Param.COIN].ToString());
                            // Computed before the balance is overwritten. With 500 coins before
                            // and a server total of 800, it prints 300; the value is only logged.
                            int getCoin = totalCoin - UserInfo.Instance().coin;
                            print("Get Coin : " + getCoin);
                            UserInfo.Instance().coin = totalCoin;

                            TopHUDController.Instance.UpdateTopbarInfo();

                            // The result view is built before the removals below, while
                            // selectItemList still holds the sold fish.
                            SetSellResultData();

                            List<FishInfo> removeItemInfoList = new List<FishInfo>();

                            List<int> soldKeyList = new List<int>(selectItemList.Keys);

                            // Each sold fish is taken out of the user's battle-fish collection and
                            // gathered into one list. That list is passed to the management popup
                            // and, when one exists, to the tank manager, and the grid is then
                            // refreshed.
                            for (int i = 0; i < soldKeyList.Count; i++)
                            {
                                UserInfo.Instance().getBattleFishs().Remove(selectItemList[soldKeyList[i]].myFishSeq);
                                removeItemInfoList.Add(selectItemList[soldKeyList[i]]);
                            }

                            fishTankManagementPopup.RemoveItems(removeItemInfoList);
                            if (fishTankManagementPopup.fishTankManager != null)
                            {
                                fishTankManagementPopup.fishTankManager.removeFishs(removeItemInfoList);
                            }
                            fishTankManagementPopup.refreshCurrentGrid();
                            break;
                        }
                    default:
                        break;
                }
            }
            Statics.StopProgress();
        };
        request.POST(NetworkData.URL_SELL_FISH, body);
    }

    /// <summary>
    /// The animator's object is activated first so the named state can play.
    /// </summary>
    public void playEffectAnimation()
    {
        animatorEffect.gameObject.SetActive(true);
        animatorEffect.Play("Item_Dismantle_popup");
    }

    #endregion
}
