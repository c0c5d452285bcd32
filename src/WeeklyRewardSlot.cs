/*
 * Displays one weekly reward tier and forwards a receive tap to its owner. SetInfo stores the info
 * and the callback, fills in the amounts and the grade mark, and sets the markers from receiveYN.
 * It then puts the description into either the rank label or the rank-point label.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeeklyRewardSlot : MonoBehaviour {
    [HideInInspector]
    public WeeklyRewardInfo info;

    public Text txt_coin;
    public Text txt_cash;
    public Text txt_rank;
    public Text txt_rankPoint;

    public FBAGradeMark fBAGradeMark;

    public GameObject go_new;
    public GameObject go_on;

    public void SetInfo(WeeklyRewardInfo info, OnClickDelegate onClickDelegate)
    {
        this.info = info;
        this.onClickDelegate = onClickDelegate;

        txt_coin.text = info.coin.ToString("n0");
        txt_cash.text = info.cash.ToString("n0");

        fBAGradeMark.SetFABGradeMark(info.rankTier);

        go_new.SetActive(false);
        go_on.SetActive(false);
        // receiveYN 0 shows both markers, 1 shows only go_on, and -1 or any other value shows
        // neither.
        if(info.receiveYN == 0)
        {
            go_new.SetActive(true);
            go_on.SetActive(true);
        }
        else if (info.receiveYN == 1)
        {
            go_on.SetActive(true);
        }

        // Orders below 7 use the rank label, and 7 and above use the rank-point label.
        if(info.rewardOrder < 7)
        {
            txt_rank.text = info.description;
            txt_rank.gameObject.SetActive(true);
            txt_rankPoint.gameObject.SetActive(false);
        }
        else
        {
            txt_rankPoint.text = info.description;
            txt_rank.gameObject.SetActive(false);
            txt_rankPoint.gameObject.SetActive(true);
        }
    }

    public delegate void OnClickDelegate(WeeklyRewardSlot slot);
    public OnClickDelegate onClickDelegate;
    public void OnClickReceive()
    {
        print("hahaha click");
        // Only an unreceived reward (0) calls back, passing this slot so the owner can read its
        // info. SetInfo must run first.
        if(info.receiveYN == 0)
        {
            onClickDelegate(this);
        }
    }
}
