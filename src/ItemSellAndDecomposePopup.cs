/*
 * Posts the inventory sequence numbers of the held item slots, together with the user's access
 * token, to the server, with a progress indicator shown during the request. A successful reply
 * with status 0 copies any returned coin and cash values into the user info and refreshes the top
 * HUD. The button handler maps its integer argument onto the sell and decompose cases.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using LitJson;

public class ItemSellAndDecomposePopup : MonoBehaviour
{
    enum TYPE
    {
        SELL,        // 판매
        DECOMPOSE    // 분해
    }

    private List<ItemSlot> itemList = new List<ItemSlot>();


    /// <summary>
    /// The int is cast to TYPE, so 0 selects SELL and 1 selects DECOMPOSE; other values match no
    /// case.
    /// </summary>
    public void OnClickButton(int type)
    {
        switch ((TYPE)type)
        {
            case TYPE.SELL:
                break;

            case TYPE.DECOMPOSE:
                break;
        }
    }

    void RequestSell()
    {
        Statics.ShowProgress(transform.parent);

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        for (int i = 0; i < itemList.Count; i++)
        {
            // Each key gets ":" plus the slot index, so two slots give suffixes ":0" and ":1" and
            // Dictionary.Add never sees a duplicate key.
            dic.Add(Param.INVEN_SEQS + ":" + i, itemList[i].itemInfo.invenSeq + "");
        }

        ServerRequest req = new ServerRequest(this, transform);
        req.OnDone = (WWW www, int resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData resultJson = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                // If parsing fails, TryParse writes 0 to status, which the switch then handles as
                // case 0.
                int.TryParse(resultJson[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    // error
                    case -1:
                        break;

                    // 정상 처리
                    case 0:
                        // Coin and cash are overwritten only when the reply contains them;
                        // int.Parse throws on a non-integer value.
                        if (resultJson.Keys.Contains(Param.COIN))
                        {
                            int coin = int.Parse(resultJson[Param.COIN].ToString());
                            UserInfo.Instance().coin = coin;
                        }

                        if (resultJson.Keys.Contains(Param.CASH))
                        {
                            int cash = int.Parse(resultJson[Param.CASH].ToString());
                            UserInfo.Instance().cash = cash;
                        }

                        TopHUDController.Instance.UpdateTopbarInfo();
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }

            // Hides the progress indicator shown before the request, after whichever result branch
            // ran.
            Statics.StopProgress();
        };

        req.POST(NetworkData.URL_ENCHANT_ITEM, dic);
    }
}
