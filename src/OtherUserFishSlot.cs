/*
 * Fills one fish row with the fish's icon, localized name and four stats. SetFishInfo keeps the
 * fish, its index and the click callback; OnClickFish later passes the fish and index back to that
 * callback. SetFishInfo must run first, or OnClickFish has no callback to call.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherUserFishSlot : MonoBehaviour {
    public delegate void OnClickFishInfoDelegate(FishInfo fishInfo, int index);

    public Transform tr_fishSlot;
    public ItemSlot fishSlot;
    public Text txt_name;
    public Image img_skill01;
    public Image img_skill02;
    public Text txt_hp;
    public Text txt_dex;
    public Text txt_str;
    public Text txt_def;
    public GameObject go_select; //어떤 물고기가 선택됐나
    FishInfo fishInfo;
    int index;
    OnClickFishInfoDelegate onClickEvent;

    public void SetFishInfo(FishInfo fishInfo, OnClickFishInfoDelegate onClickEvent, int index) {
        this.onClickEvent = onClickEvent;
        this.index = index;
        this.fishInfo = fishInfo;
        this.fishSlot.setFishInfo(fishInfo); //물고기 GUI 출력
        fishSlot.NewMarkOff();
        // The name key comes from the fish sequence number, e.g. fishSeq 12 gives "fish_12".
        string temp = string.Format("fish_{0}", fishInfo.fishSeq);
        this.txt_name.text = Localization.Instance.Get(temp);

        // "n0" adds group separators and drops decimals, e.g. 12345 shows as "12,345" under an
        // English culture.
        txt_hp.text = fishInfo.hp.ToString("n0");
        txt_dex.text = fishInfo.dex.ToString("n0");
        txt_str.text = fishInfo.str.ToString("n0");
        txt_def.text = fishInfo.dp.ToString("n0");
    }

    public void OnClickFish() {
        this.onClickEvent(fishInfo, index);
    }
}
