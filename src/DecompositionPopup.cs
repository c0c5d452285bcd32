/*
 * Shows a chosen item for decomposition, posts a decompose request to the server, and on success
 * updates the user's emerald and item piece totals, shows the amounts gained and plays an effect
 * animation. ShowDecompositionInfo must run first, because it stores the item and detail popup
 * that every later handler reads. The item detail popup is hidden while this popup is open. Close
 * shows it again, while the confirm handler hides it and its parent and removes the item from the
 * room controller and the user's item collection. EndAnimation turns the effects off, refreshes
 * the top bar and removes the item locally.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class DecompositionPopup : MonoBehaviour {

    public ItemSlot itemSlot;
    public Text itemName;
    public Text textEmeraldCount;
    public Text textRodPieceCount;

    public GameObject selectItemInfoUI;
    public GameObject resultInfoUI;
    public Animator animator;
    public GameObject effect1;
    public GameObject effect2;
    private ItemInfo itemInfo;
    private ItemDetailPopup itemDetailPopup;

    public void ShowDecompositionInfo(ItemInfo itemInfo, ItemDetailPopup itemDetailPopup)
    {
        this.itemInfo = itemInfo;
        this.itemDetailPopup = itemDetailPopup;

        // Hidden so only this popup shows; Close turns it back on.
        itemDetailPopup.myRoomController.selectItemDetailPopup.gameObject.SetActive(false);
        // The result panel starts hidden and the selected item panel shown.
        resultInfoUI.SetActive(false);
        selectItemInfoUI.SetActive(true);

        gameObject.SetActive(true);

        itemSlot.SetItemInfoUI(itemInfo, true, true, true, true, true, 0, false);
        itemName.text = itemInfo.getPrintName();
    }

    public void OnClick_decomposition()
    {
        RequestItemDecompose();
    }

    public void OnClick_comfirm()
    {
        gameObject.SetActive(false);
        itemDetailPopup.myRoomController.RemoveItem(itemInfo);
        itemDetailPopup.gameObject.transform.parent.gameObject.SetActive(false);
        itemDetailPopup.myRoomController.selectItemDetailPopup.gameObject.SetActive(false);
        UserInfo.Instance().getItems().Remove(itemInfo.invenSeq);

    }

    public void OnClick_close()
    {
        Close();
    }
    public void Close()
    {
        gameObject.SetActive(false);
        itemDetailPopup.myRoomController.selectItemDetailPopup.gameObject.SetActive(true);
    }

    public void RequestItemDecompose()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();

        parameters.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        parameters.Add(Param.INVEN_SEQ, "" + itemInfo.invenSeq);

        // The server call is asynchronous, so all results are handled in OnDone.
        ServerRequest sr = new ServerRequest(this, transform.parent);
        sr.OnDone = (WWW www, int resultCode) =>
        {
            Debug.Log("URL_BROKEN_ITEM OnDone");
            if (resultCode == NetworkData.RESULT_OK)
            {
                // 서버 수신 데이터 확인
                JsonData data = JsonMapper.ToObject(www.text.Trim());

                int sts = -1;
                int.TryParse(data[Param.STATUS].ToString(), out sts);

                // A status of 0 means success; any other value goes to the empty error branch.
                if (sts != 0)
                {
                    //error
                }
                else
                {
                    bool isJackpot = int.Parse(data[Param.JACKPOT].ToString()) == 1 ? true : false;

                    int emeraldCount = 0;
                    //에메랄드
                    if (data.Keys.Contains(Param.EMERALD))
                    {
                        // The server sends the new total, not the gain, so the gain is the
                        // difference from the stored value. For example, a stored 120 and a
                        // returned 150 show 30. If the key is absent, 0 is shown and the stored
                        // total is left as is.
                        int emeraldTotalCount = int.Parse(data[Param.EMERALD].ToString());
                        emeraldCount = emeraldTotalCount - UserInfo.Instance().emerald;
                        UserInfo.Instance().emerald = emeraldTotalCount;
                    }
                    textEmeraldCount.text = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), Localization.Instance.Get("item_emerald"), emeraldCount.ToString());

                    //아이템 조각
                    if (data.Keys.Contains(Param.ITEM))
                    {
                        // The piece amount is also a total, handled the same way as emeralds.
                        JsonData itemJson = data[Param.ITEM];

                        ItemPieceInfo itemPieceInfo = new ItemPieceInfo(itemJson);

                        int getAmount = itemPieceInfo.amount;

                        // For a piece the user does not own yet, the whole amount counts as
                        // gained. Its icon is filled from the item database when the item is
                        // listed there, and then it is added.
                        if (!UserInfo.Instance().GetItemPiece().ContainsKey(itemPieceInfo.itemSeq))
                        {
                            if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemPieceInfo.itemSeq))
                            {
                                itemPieceInfo.icon = ItemDatabase.Instance.GetAllItemDictionary()[itemPieceInfo.itemSeq].getIconSprite(1);
                            }
                            UserInfo.Instance().GetItemPiece().Add(itemPieceInfo.itemSeq, itemPieceInfo);
                        }
                        else
                        {
                            // For an owned piece, the gain is the new total minus the stored one,
                            // for example 7 minus 4 gives 3. The stored amount is then replaced by
                            // the total.
                            getAmount -= UserInfo.Instance().GetItemPiece()[itemPieceInfo.itemSeq].amount;
                            UserInfo.Instance().GetItemPiece()[itemPieceInfo.itemSeq].amount = itemPieceInfo.amount;
                        }

                        textRodPieceCount.text = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), Localization.Instance.Get("item_make_material_08"), getAmount);

                        // The piece row is shown only when the response contains piece data.
                        textRodPieceCount.gameObject.transform.parent.gameObject.SetActive(true);
                    }
                    else
                    {
                        textRodPieceCount.gameObject.transform.parent.gameObject.SetActive(false);
                    }
                    effect1.SetActive(true);
                    effect2.SetActive(true);

                    // The animator stays enabled only while the effect plays; EndAnimation turns
                    // it off again.
                    animator.enabled = true;

                    animator.Play("item_slot_Decomposition_ani");
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
                // 타임아웃
            }
        };
			
        sr.POST(NetworkData.URL_BROKEN_ITEM, parameters);
    }
    public void EndAnimation()
    {
        animator.enabled = false;
        effect1.SetActive(false);
        effect2.SetActive(false);
        TopHUDController.Instance.UpdateTopbarInfo();
        // The item leaves both the room view and the user's item collection, keyed by its
        // inventory sequence.
        itemDetailPopup.myRoomController.RemoveItem(itemInfo);
        UserInfo.Instance().getItems().Remove(itemInfo.invenSeq);

    }
}
