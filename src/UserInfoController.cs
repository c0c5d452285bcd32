/*
 * Shows a status popup built once from an asset bundle prefab, kept across scene loads and hidden
 * until Show is called. Show reparents the popup under a Canvas found from the given transform,
 * then fills its labels from UserInfo. Stats with an active potion buff are drawn green. Escape,
 * Backspace or the close button hide it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfoController : MonoBehaviour {

    /// <summary>
    /// The order of these values is the index into statusTextList, so that array needs at least 13
    /// Text entries in this same order.
    /// </summary>
    public enum STATUS_LIST
    {
        FISHING_GRADE,
        ATK,
        ADD_DAMAGE,
        STR,
        DEX,
        FISHING_LINE_LENGTH,
        REEL_SPEED,
        CRITICAL,
        CRITICAL_DAMAGE,
        FULL_ADD,
        BIG_FISH_RATE,
        EXP_ADD,
        COIN_ADD
    }

    static GameObject go_popup = null;
    public Text[] statusTextList;

    public Text textUserLevel;
    public Text textUserCurrentExp;
    public Text textUserMaxExp;
    public Image imageUserExp;

    Transform tr;
    public static UserInfoController Instance
    {
        get
        {
            if (instance == null)
            {
                // On first access the prefab is instantiated and its root must carry this
                // component. It is then hidden and marked DontDestroyOnLoad, so the one popup
                // survives scene changes.
                go_popup = GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.CHARACTERINFORMATIONPOPUP)) as GameObject;
                go_popup.transform.localScale = new Vector3(1f,1f,1f);
                instance = go_popup.GetComponent<UserInfoController>();
                go_popup.SetActive(false);
                DontDestroyOnLoad(go_popup);
            }
            return instance;
        }
    }

    static UserInfoController instance = null;

    private void Update()
    {
        // Update runs only while the popup is active, so these keys close only a visible popup.
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            Close();
        }
    }
    /// <summary>
    /// If the given transform has no Canvas, its parent is checked. If the parent has none either,
    /// up to ten more ancestors are walked and each one with a Canvas overwrites tr, so the highest
    /// Canvas in that range wins. When no Canvas is found, tr stays the given transform.
    /// </summary>
    void SetTransform( Transform transform)
    {
        tr = transform;
        if (tr.GetComponent<Canvas>() == null)
        {
            Transform parent = CheckTransform(tr);
            if (parent.GetComponent<Canvas>() != null)
            {
                tr = parent;
            }
            else
            {
                for (int i = 0; i < 10; i++)
                {
                    parent = CheckTransform(parent);
                    if (parent.GetComponent<Canvas>() != null)
                    {
                        tr = parent;
                    }
                }
            }
        }
    }

    /// <summary>
    /// At the root this returns the transform itself rather than null, so the upward walk stalls
    /// there instead of failing.
    /// </summary>
    Transform CheckTransform(Transform tr)
    {
        if( tr.parent != null)
        {
            return tr.parent;
        }
        else
        {
            return tr;
        }

    }

    public void Show(Transform tr)
    {
        this.SetTransform(tr);
        // Assigning parent keeps the world position, so the local position and scale are reset
        // right after to centre the popup on the target.
        go_popup.transform.parent = this.tr;
        go_popup.transform.localPosition = Vector3.zero;
        go_popup.transform.localScale = Vector3.one;
        go_popup.SetActive(true);

        setStatus();
    }

    public void setStatus()
    {
        Color normalColor = new Color(1f, 1f, 1f);
        // The buff colour is a bright green on the 0 to 1 scale, 69/255 red and full green;
        // unbuffed stats are white.
        Color potionColor = new Color(69f / 255f, 255f / 255f, 0f / 255f);

        textUserLevel.text = UserInfo.Instance().level.ToString();
        textUserCurrentExp.text = "" + UserInfo.Instance().exp;
        textUserMaxExp.text = "" + UserInfo.Instance().levelUpExp;
        // The experience bar fills with the ratio of current experience to the experience needed
        // to level up.
        imageUserExp.fillAmount = UserInfo.Instance().exp / UserInfo.Instance().levelUpExp;
        statusTextList[(int)STATUS_LIST.FISHING_GRADE].text = UserInfo.Instance().getFishingGrade() + "";
        statusTextList[(int)STATUS_LIST.ATK].text = UserInfo.Instance().getAtk() + "";
        // The colour is reset in the else branch because the same popup is reused, and a colour
        // from an earlier Show would otherwise remain.
        if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.ATTACK) > 0)
        {
            statusTextList[(int)STATUS_LIST.ATK].color = potionColor;
        }
        else
        {
            statusTextList[(int)STATUS_LIST.ATK].color = normalColor;
        }
       
        statusTextList[(int)STATUS_LIST.ADD_DAMAGE].text = UserInfo.Instance().getAddDamage() + "";
        statusTextList[(int)STATUS_LIST.STR].text = UserInfo.Instance().getStr() + "";
        if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.STR) > 0)
        {
            statusTextList[(int)STATUS_LIST.STR].color = potionColor;
        }
        else
        {
            statusTextList[(int)STATUS_LIST.STR].color = normalColor;
        }
        statusTextList[(int)STATUS_LIST.DEX].text = UserInfo.Instance().getDex() + "";
        if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.DEX) > 0)
        {
            statusTextList[(int)STATUS_LIST.DEX].color = potionColor;
        }
        else
        {
            statusTextList[(int)STATUS_LIST.DEX].color = normalColor;
        }

        statusTextList[(int)STATUS_LIST.FISHING_LINE_LENGTH].text = (UserInfo.Instance().getFishingLineLength()) + "M";
        if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.LINE_LENGTH) > 0)
        {
            statusTextList[(int)STATUS_LIST.FISHING_LINE_LENGTH].color = potionColor;
        }
        else
        {
            statusTextList[(int)STATUS_LIST.FISHING_LINE_LENGTH].color = normalColor;
        }
        // Reel speed, pull, exp and coin bonuses have no buff check and keep whatever colour the
        // prefab gives them.
        statusTextList[(int)STATUS_LIST.REEL_SPEED].text = UserInfo.Instance().getReelSpeed() + "%";
        statusTextList[(int)STATUS_LIST.CRITICAL].text = UserInfo.Instance().getCritical() + "%";
        if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.CRI) > 0)
        {
            statusTextList[(int)STATUS_LIST.CRITICAL].color = potionColor;
        }
        else
        {
            statusTextList[(int)STATUS_LIST.CRITICAL].color = normalColor;
        }

        statusTextList[(int)STATUS_LIST.CRITICAL_DAMAGE].text = UserInfo.Instance().getCriticalDamage() + "%";
        if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.CRI_DMG) > 0)
        {
            statusTextList[(int)STATUS_LIST.CRITICAL_DAMAGE].color = potionColor;
        }
        else
        {
            statusTextList[(int)STATUS_LIST.CRITICAL_DAMAGE].color = normalColor;
        }
        statusTextList[(int)STATUS_LIST.FULL_ADD].text = UserInfo.Instance().GetPull() + "%";
        // Shows base plus potion big-fish rate summed; for example, 5 and 3 display as "8%".
        statusTextList[(int)STATUS_LIST.BIG_FISH_RATE].text = (UserInfo.Instance().getBigFishRate() + UserInfo.Instance().getPotionBigFishRate()) + "%" ;
        if(UserInfo.Instance().getPotionBigFishRate() > 0)
        {
            statusTextList[(int)STATUS_LIST.BIG_FISH_RATE].color = potionColor;
        }
        else
        {
            statusTextList[(int)STATUS_LIST.BIG_FISH_RATE].color = normalColor;
        }
        statusTextList[(int)STATUS_LIST.EXP_ADD].text = UserInfo.Instance().GetExpBonus()  + "%";
        statusTextList[(int)STATUS_LIST.COIN_ADD].text = UserInfo.Instance().GetCoinBonus() + "%";
    }

    public void OnClick_Close()
    {
        Close();
    }

    public void Close()
    {
        // Only hides the popup. It stays parented under the last Canvas until the next Show
        // reparents it.
        gameObject.SetActive(false);
    }
}
