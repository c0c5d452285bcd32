/*
 * Shows the result of a level-up from a LevelUpInfo. setData writes before and after text for
 * attack, power, dex and hook, shows a "(+n)" label for each changed stat and picks one reward to
 * display. ShowFIshingPotential counts the fishing grade up from before to after. Closing takes
 * two steps: OnEndAnimation sets isEndAnim and turns touch on, then OnClick_Close hands the close
 * to GamePopupManager. isEndAnim resets on every enable, so a reopened popup cannot close before
 * OnEndAnimation runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopup : MonoBehaviour
{
    /// <summary>
    /// Filled by GamePopupManager.SetLevelUpInfo. The before and after pairs hold stat values, the
    /// get fields hold reward amounts and upFishingPower holds the grade increase.
    /// </summary>
    public class LevelUpInfo
    {
        public int statusAttackBefore;
        public int statusAttackAfter;
        public int statusPowerBefore;
        public int statusPowerAfter;
        public int statusDexBefore;
        public int statusDexAfter;
        public int statusHookBefore;
        public int statusHookAfter;

        public int getCoin;
        public int getCash;
        public int getEmerald;
        public int getHook;
        public int getSkillPoint;

        public int fishingPowerBefore;
        public int upFishingPower;
    }

    public Text textLevel;

    public Text statusAttackBefore;
    public Text statusAttackAfter;
    public Text statusAttackUp;
    public Text statusPowerBefore;
    public Text statusPowerAfter;
    public Text statusPowerUp;
    public Text statusDexBefore;
    public Text statusDexAfter;
    public Text statusDexUp;
    public Text statusHookBefore;
    public Text statusHookAfter;
    public Text statusHookUp;


    public GameObject go_HookUp;

    public Text textRewardName;
    public Image imgReward;
    public Text textReward;

    bool isEndAnim;

    public Animator fishingPotentialAnim;
    public Text textFishingPotential;
    public Text textUpFishingPotential;

    public GameObject go_touchEvent;

    public LevelUpInfo info;

    [HideInInspector]
    GamePopupManager gamePopupManager;

    private void OnEnable()
    {
        isEndAnim = false;
    }

    public void setData(LevelUpInfo info, GamePopupManager gamePopupManager)
    {
        this.info = info;
        this.gamePopupManager = gamePopupManager;
        textLevel.text = UserInfo.Instance().level.ToString();

        statusAttackBefore.text = info.statusAttackBefore.ToString();
        statusAttackAfter.text = info.statusAttackAfter.ToString();

        // The difference is shown as an absolute value with a plus sign; for example 40 to 52
        // shows "(+12)". Equal values hide the label.
        if (Mathf.Abs(info.statusAttackAfter - info.statusAttackBefore) > 0)
        {
            statusAttackUp.text = string.Format("(+{0})", Mathf.Abs(info.statusAttackAfter - info.statusAttackBefore).ToString());
            statusAttackUp.gameObject.SetActive(true);
        }
        else
        {
            statusAttackUp.gameObject.SetActive(false);
        }

        statusPowerBefore.text = info.statusPowerBefore.ToString();
        statusPowerAfter.text = info.statusPowerAfter.ToString();

        if (Mathf.Abs(info.statusPowerAfter - info.statusPowerBefore) > 0)
        {
            statusPowerUp.text = string.Format("(+{0})", Mathf.Abs(info.statusPowerAfter - info.statusPowerBefore).ToString());
            statusPowerUp.gameObject.SetActive(true);

        }
        else
        {
            statusPowerUp.gameObject.SetActive(false);

        }

        statusDexBefore.text = info.statusDexBefore.ToString();
        statusDexAfter.text = info.statusDexAfter.ToString();

        if (Mathf.Abs(info.statusDexAfter - info.statusDexBefore) > 0)
        {
            statusDexUp.text = string.Format("(+{0})", Mathf.Abs(info.statusDexAfter - info.statusDexBefore).ToString());
            statusDexUp.gameObject.SetActive(true);

        }
        else
        {
            statusDexUp.gameObject.SetActive(false);

        }

        statusHookBefore.text = info.statusHookBefore.ToString();
        statusHookAfter.text = info.statusHookAfter.ToString();

        // The hook row has no number label. go_HookUp and the after value appear only when the
        // value changed, and statusHookUp is always hidden.
        if (Mathf.Abs(info.statusHookAfter - info.statusHookBefore) > 0)
        {
            go_HookUp.SetActive(true);
            statusHookAfter.gameObject.SetActive(true);
        }
        else
        {
            go_HookUp.SetActive(false);
            statusHookAfter.gameObject.SetActive(false);
        }
        statusHookUp.gameObject.SetActive(false);

        // Only one reward is shown, chosen in the order coin, cash, emerald, hook. For example,
        // coin 100 with hook 2 shows only "+100" with the coin icon. Skill points are never shown
        // here.
        if (info.getCoin > 0)
        {
            imgReward.sprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "fc_ic_coin");
            textRewardName.text = Localization.Instance.Get("common_reward");
            textReward.text = "+" + info.getCoin.ToString();
            imgReward.gameObject.SetActive(true);
        }
        else if (info.getCash > 0)
        {
            imgReward.sprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "fc_ic_coral");
            textRewardName.text = Localization.Instance.Get("common_reward");
            textReward.text = "+" + info.getCash.ToString();
            imgReward.gameObject.SetActive(true);
        }
        else if (info.getEmerald > 0)
        {
            imgReward.sprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "fc_ic_cash");
            textRewardName.text = Localization.Instance.Get("common_reward");
            textReward.text = "+" + info.getEmerald.ToString();
            imgReward.gameObject.SetActive(true);
        }
        else if (info.getHook > 0)
        {
            imgReward.sprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "fc_ic_hook_002");
            textRewardName.text = Localization.Instance.Get("common_reward");
            textReward.text = "+" + info.getHook.ToString();
            imgReward.gameObject.SetActive(true);
        }
        else
        {
            imgReward.gameObject.SetActive(false);
            textRewardName.text = string.Empty;
            textReward.text = string.Empty;
        }

        // The touch layer stays off until OnEndAnimation turns it on.
        go_touchEvent.SetActive(false);
    }

    public void ShowFIshingPotential()
    {
        // "N0" adds group separators and no decimals. The counter then runs from before to before
        // plus the increase over 1.5 seconds.
        textFishingPotential.text = info.fishingPowerBefore.ToString("N0");
        textUpFishingPotential.text = string.Format("▲{0}", info.upFishingPower.ToString());
        fishingPotentialAnim.gameObject.SetActive(true);
        fishingPotentialAnim.Play("fishing_potential_ef", 0, 0f);

        TextIncreaseManager.Instance.SetTextIncrease(textFishingPotential, info.fishingPowerBefore, info.fishingPowerBefore + info.upFishingPower, 1.5f, false, string.Empty);

    }

    /// <summary>
    /// A tap before OnEndAnimation only turns touch off. Afterwards it closes through
    /// GamePopupManager, which setData stored.
    /// </summary>
    public void OnClick_Close()
    {
        go_touchEvent.SetActive(false);
        if (isEndAnim)
            gamePopupManager.OnClickPopupClose((int)GamePopupManager.POPUP_TYPE.levelup);
        return;
    }

    public void OnEndAnimation()
    {
        isEndAnim = true;
        go_touchEvent.SetActive(true);
    }
}
