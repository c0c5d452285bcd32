/*
 * Shows the upgrade preview for one fish-tank buff: the current and next level, the defense or HP
 * percentage at each, and the price. OpenProduceUpgradePopup stores the parent popup and the buff,
 * fills the UI through SetUI, and only then activates the object. Confirm hands the buff type to
 * the parent's requestUpgradeBuff. This class's own requestUpgradeBuff posts the upgrade to the
 * server. On status 0 it rebuilds the buff from the reply, pushes it to the parent's setBuffUI,
 * syncs coin and cash, and refreshes the top HUD.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class ProduceUpgradePopup : MonoBehaviour
{
    public Image img_buff;
    public Text txt_buffLevel;
    public Text txt_buff;
    public Image img_afterBuff;
    public Text txt_afterBuffLevel;
    public Text txt_afterBuff;
    public Image img_price;
    public Text txt_price;

    private FishManagementProducePopup fishManagementProducePopup;
    private FishTankBuffInfo buffInfo;

    /// <summary>
    /// Must be called before OnClickConfirm, which dereferences the stored parent. The UI is filled
    /// before activation so the popup never shows stale text.
    /// </summary>
    public void OpenProduceUpgradePopup(FishManagementProducePopup fishManagementProducePopup, FishTankBuffInfo buffInfo)
    {
        this.fishManagementProducePopup = fishManagementProducePopup;
        this.buffInfo = buffInfo;
        SetUI(buffInfo);

        this.gameObject.SetActive(true);
    }

    public void SetUI(FishTankBuffInfo buffInfo)
    {
        // If buffType matches neither case, these defaults stay: the name is empty, the sprite is
        // null and the texts read " 0%".
        string buffName = string.Empty;
        Sprite buffSprite = null;
        int buffValue = 0;
        int afterBuffValue = 0;


        //버프 타입 얻기, 버프 아이콘 세팅
        switch (buffInfo.buffType)
        {
            case FishTankBuffInfo.BUFF_TYPE.BUFF_TYPE_DEFENSE:
                buffName = Localization.Instance.Get("common_defpower");
                buffSprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "ic_icon_def");
                buffValue = buffInfo.GetDefValue(buffInfo.level);
                // The next-level value comes from the same lookup at level + 1.
                afterBuffValue = buffInfo.GetDefValue(buffInfo.level + 1);
                break;

            case FishTankBuffInfo.BUFF_TYPE.BUFF_TYPE_HP:
                buffName = Localization.Instance.Get("common_hp");
                buffSprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "ic_icon_hp");
                buffValue = buffInfo.GetHpValue(buffInfo.level);
                afterBuffValue = buffInfo.GetHpValue(buffInfo.level + 1);
                break;
        }

        this.img_buff.sprite = buffSprite;
        this.img_afterBuff.sprite = buffSprite;

        //버프 텍스트
        this.txt_buff.text = string.Format("{0} {1}%", buffName, buffValue);
        this.txt_afterBuff.text = string.Format("{0} {1}%", buffName, afterBuffValue);

        //가격
        this.txt_price.text = buffInfo.upgradePrice.ToString();

        //버프 레벨
        if (buffInfo.level < 10)
        {
            this.txt_buffLevel.text = "Lv." + buffInfo.level.ToString();
            this.txt_afterBuffLevel.text = "Lv." + (buffInfo.level + 1).ToString();
        }
        else
        {
            this.txt_buffLevel.text = "Lv." + buffInfo.level.ToString();
            this.txt_afterBuffLevel.text = "MAX";
        }
    }

    /// <summary>
    /// Calls the parent popup's requestUpgradeBuff, not the one in this class, and leaves this
    /// popup open.
    /// </summary>
    public void OnClickConfirm()
    {
        this.fishManagementProducePopup.requestUpgradeBuff(buffInfo.buffType);
    }

    public void OnClickCancel()
    {
        this.gameObject.SetActive(false);
    }

    public void requestUpgradeBuff(FishTankBuffInfo.BUFF_TYPE type)
    {
        // Shows a progress indicator under the parent transform; the OnDone callback stops it.
        Statics.ShowProgress(this.transform.parent);

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        // Sends the enum's hash code, which for an int-based enum equals its numeric value.
        param.Add(Param.BUFF_TYPE, type.GetHashCode().ToString());

        ServerRequest job = new ServerRequest(this, this.transform);
        job.OnDone = (www, resultCode) => {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonResult = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                // If parsing fails, TryParse writes 0 into status, replacing the -1 default.
                int.TryParse(jsonResult[Param.STATUS].ToString(), out status);

                // Only status 0 changes anything; other statuses fall through to stopping the
                // progress indicator.
                switch (status)
                {
                    case -1:
                        break;

                    case 0:
                        if (jsonResult.Keys.Contains(Param.BUFF_INFO))
                        {
                            JsonData jsonBuffInfo = jsonResult[Param.BUFF_INFO];
                            // This local shadows the buffInfo field, so the field keeps the
                            // pre-upgrade data while the parent receives the new one.
                            FishTankBuffInfo buffInfo = new FishTankBuffInfo(jsonBuffInfo);
                            this.fishManagementProducePopup.setBuffUI(buffInfo);

                            //골드, 캐시 변화시 서버 데이터 갱신
                            if (jsonBuffInfo.Keys.Contains(Param.COIN))
                            {
                                int serverCoin = int.Parse(jsonBuffInfo[Param.COIN].ToString());
                                UserInfo.Instance().coin = serverCoin;
                            }
                            if (jsonBuffInfo.Keys.Contains(Param.CASH))
                            {
                                int serverCash = int.Parse(jsonBuffInfo[Param.CASH].ToString());
                                UserInfo.Instance().cash = serverCash;
                            }

                            // Runs after both balances are assigned so the HUD shows the server's
                            // values.
                            TopHUDController.Instance.UpdateTopbarInfo();
                        }
                        break;
                }
            }

            // Reached for every result code, so the indicator shown at the start is cleared on
            // failures too.
            Statics.StopProgress();
        };
        // OnDone is assigned before POST, so the callback is in place when the request starts.
        job.POST(NetworkData.URL_UPGRADE_AQUARIUMBUFF, param);
    }
}
