/*
 * Shows skill icons and short on-screen messages for fish skills during a battle. ShowSkillInfo
 * gets an ItemOption either from the caller or from an asset bundle prefab. It then maps the
 * option's wOptionID to a sprite in skillIcons and to one of two icon kinds. Timed icons are
 * counted down and destroyed by a coroutine; continuous icons stay until DestroySkills clears both
 * icon roots. ShowMsg fades the shared message panel out after a delay, and the many flags and
 * values are only reset, by InitValue, within this class.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using renrira;

public class BattleFishSkillManager : MonoBehaviour {

	public Transform iconRoot;
    public Transform otherIconRoot;
	/// <summary>
	/// Prefab cloned for every icon; it needs an Image on its root for the sprite and a Text on it
	/// or a child for the countdown.
	/// </summary>
	public GameObject p_skillIcon;
	public CanvasGroup cg_msg;
	public Text txt_msg;
	/// <summary>
	/// ShowSkillInfo indexes this from 0 to 10, skipping 3, so it must hold at least 11 sprites.
	/// </summary>
	public List<Sprite> skillIcons;
	GameManager manager;
	PoGameManager poManager;
	[HideInInspector] public bool isBattleFishSkillFishing;
	[HideInInspector] public bool isFleeUpAdd = false;
	[HideInInspector] public bool isTugDownAdd = false;
	[HideInInspector] public bool isDmgDownAdd = false;
	[HideInInspector] public bool isCriticalDownAdd = false;
	[HideInInspector] public bool isCriticalDmgDownAdd = false;
	[HideInInspector] public bool isMessDownAdd = false;
	private float t_HpUp;
	private float t_addDamageShield;
	private float t_critcalDmgShield;
	private float t_reelSpinDown;
	private float t_immunMess;
	private float t_fleeDistanceUp;
	private float t_tugDown;
	[HideInInspector] public float addFleeDistanceUp = 0;
	[HideInInspector] public float addTugDown = 0;
	[HideInInspector] public float addDmgDown;
	[HideInInspector] public float addCriticalDown;
	[HideInInspector] public float addCriticalDmgDown;
	[HideInInspector] public float addMessDown;
	[HideInInspector] public float addDamagePercent;
	[HideInInspector] public float criticalDamagePercent;
	[HideInInspector] public float reelSpinDownValue;
	[HideInInspector] public float fleeDistanceUpValue;
    [HideInInspector] public float tugDownValue;
	private bool isTimeHpUp;
	[HideInInspector] public bool isAddDamageShield;
	[HideInInspector] public bool isCriticalDamageShield;
	private bool isHpPercentUp;
	private bool isDefUp;
	private bool isStrUp;
	private bool isDexUp;
	[HideInInspector] public bool isReelSpinDown;
	[HideInInspector] public bool isImmunMess;
	[HideInInspector] public bool isFleeDistanceUp;
	[HideInInspector] public bool isTugDown;

    List<ItemOption> battleFishSkill = new List<ItemOption>();

	/// <summary>
	/// Both managers are looked up on this same GameObject; if either component is missing, its
	/// field stays null.
	/// </summary>
	void Awake () {
        manager = GetComponent<GameManager>();
		poManager = GetComponent<PoGameManager>();
	}
	
	public void OnFishing() {
	}

    public void SetBattleFishSkill(FBAFishInfo battleDataInfo)
    {
    }

    /// <summary>
    /// Puts every flag and value back to a neutral start: flags false, timers and add values 0,
    /// while addDamagePercent and criticalDamagePercent go to 1 rather than 0.
    /// </summary>
    void InitValue()
	{
		isBattleFishSkillFishing = false;
		isFleeUpAdd = false;
		isTugDownAdd = false;
		isDmgDownAdd = false;
		isCriticalDownAdd = false;
		isCriticalDmgDownAdd = false;
		isMessDownAdd = false;
		t_HpUp = 0;
		t_addDamageShield = 0;
		t_critcalDmgShield = 0;
		t_reelSpinDown = 0;
		t_immunMess = 0;
		t_fleeDistanceUp = 0;
		t_tugDown = 0;
		addFleeDistanceUp = 0;
		addTugDown = 0;
		addDmgDown = 0;
		addCriticalDown = 0;
		addCriticalDmgDown = 0;
		addMessDown = 0;
		addDamagePercent = 1;
		criticalDamagePercent = 1;
		reelSpinDownValue = 0f;
		fleeDistanceUpValue = 0f;
        tugDownValue = 0f;
		isTimeHpUp = false;
		isAddDamageShield = false;
		isCriticalDamageShield = false;
		isHpPercentUp = false;
		isDefUp = false;
		isStrUp = false;
		isDexUp = false;
		isReelSpinDown = false;
		isImmunMess = false;
		isFleeDistanceUp = false;
		isTugDown = false;
	}

	public void ShowSkillInfo(int skillId, ItemOption mySkill = null, bool isMySkill=false)
	{
        print("Show Skill : " + skillId);
		ItemOption opt;
        Transform root;
		float time = 0;
		// With isMySkill the caller's option and the player's iconRoot are used, so mySkill must
		// not be null then. Otherwise the option comes from the prefab "ItemOption_<skillId>" in
		// the item option bundle, and the icon goes under otherIconRoot.
		if(isMySkill)
		{
			opt = mySkill;
            root = iconRoot;
		}
		else
		{
			string prefabName = "ItemOption_" + skillId;
			GameObject go = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_ITEM_OPTION, prefabName);
			// opt is read right after this, so the loaded prefab must carry an ItemOption
			// component.
			opt = go.GetComponent("ItemOption") as ItemOption;
            root = otherIconRoot;
		}
		// Used as the duration in seconds, but only by the timed 01 and 02 cases below.
		time = opt.wOptionConditionValue3;
		// IDs come in 21xx, 22xx and 23xx families that share their last two digits and are
		// handled alike; an ID not listed adds nothing. Example: option 2201 with
		// wOptionConditionValue3 = 5 adds sprite 1 counting down from 5 seconds and shows its
		// message, which starts fading after 5 seconds.
		switch(opt.wOptionID)
		{
            // Suffix 00 shows sprite 0 for a fixed 3 seconds with no message, ignoring the
            // option's time.
            case 2100:
            case 2200:
            case 2300:
            AddIcon (skillIcons [0], 3f, root);
            break;
            case 2101:
            case 2201:
            case 2301:
            AddIcon (skillIcons [1], time, root);
            ShowMsg ("추가 데미지를 받지 않습니다.", time);
            break;
            case 2102:
            case 2202:
            case 2302:
            AddIcon (skillIcons [2], time, root);
            ShowMsg ("치명타 데미지를 받지 않습니다.", time);
            break;
            // Suffix 03 also uses sprite 0 for a fixed 3 seconds, here with a message held for the
            // same 3 seconds.
            case 2103:
            case 2203:
            case 2303:
            AddIcon (skillIcons [0], 3f, root);
            ShowMsg ("물고기가 HP를 회복합니다.", 3f);
            break;
            // From suffix 04 on, icons are continuous: they have no timer and are removed only by
            // DestroySkills.
            case 2104:
            case 2204:
            case 2304:
            AddContinueIcon(skillIcons[4], root); 
            break;
            case 2105:
            AddContinueIcon (skillIcons [5], root);
            break;
            case 2205:
            case 2305:
            AddContinueIcon (skillIcons [5], root);
            break;
            case 2106:
            AddContinueIcon (skillIcons [6], root);
            break;
            case 2206:
            case 2306:
            AddContinueIcon (skillIcons [6], root);
            break;
            case 2107:
            AddContinueIcon (skillIcons [7], root);
            break;
            case 2207:
            case 2307:
            AddContinueIcon (skillIcons [7], root);
            break;
            case 2108:
            AddContinueIcon (skillIcons [8], root);
            break;
            case 2208:
            case 2308:
            AddContinueIcon (skillIcons [8], root);
            break;
            // Suffixes 09 and 10 reuse sprites 2 and 1 from the timed 02 and 01 cases, here as
            // continuous icons.
            case 2109:
            case 2209:
            case 2309:
            AddContinueIcon (skillIcons [2], root);
            break;
            case 2110:
            case 2210:
            case 2310:
            AddContinueIcon (skillIcons [1], root);
            break;
            case 2111:
            case 2211:
            case 2311:
            AddContinueIcon (skillIcons [9], root);
            break;
            case 2112:
            case 2212:
            case 2312:
            AddContinueIcon (skillIcons [10], root);
            break;
		}
	}

    /// <summary>
    /// Same setup as AddIcon but with no countdown coroutine, and its timer text is disabled, so
    /// the icon stays until DestroySkills removes it.
    /// </summary>
    void AddContinueIcon(Sprite icon, Transform parent)
    {
        GameObject go = Instantiate(p_skillIcon);
        Transform tr = go.transform;
        // SetParent keeps the world transform by default, so localScale is reset to one to undo
        // scaling taken on from the parent.
        tr.SetParent(parent);
        tr.localScale = Vector3.one;
        tr.GetComponent<Image>().sprite = icon;
        Text timeText = go.GetComponentInChildren<Text>();
        timeText.enabled = false;
    }

    /// <summary>
    /// Creates a timed icon; from then on IEnum_updateIcon owns it and destroys it when its time
    /// runs out.
    /// </summary>
    void AddIcon(Sprite icon, float time, Transform parent, bool flicker = false)
	{
		GameObject go = Instantiate(p_skillIcon);
		Transform tr = go.transform;
        tr.SetParent(parent);
		tr.localScale = Vector3.one;
        tr.GetComponent<Image>().sprite = icon;
		StartCoroutine(IEnum_updateIcon(go, time, flicker));
	}

	/// <summary>
	/// Each frame subtracts Time.deltaTime and writes what is left with one decimal. For example, 3
	/// seconds at 60 fps first shows 2.983 as "3.0", and after about 180 frames t reaches 0 or
	/// below and the icon is destroyed. A time of 0 or less skips the loop and destroys the icon at
	/// once.
	/// </summary>
	IEnumerator IEnum_updateIcon(GameObject iconGo, float time, bool flicker)
	{
		
		Image icon = null;
		if(flicker)
		{
			icon = iconGo.transform.GetComponent<Image>();
		}
		Text timeText = iconGo.GetComponentInChildren<Text>();
		float t = time;
		float flickerTime = 0f;
		while(t > 0)
		{
			t -= Time.deltaTime;
			timeText.text = t.ToString ("0.0");
			Transform tr = iconGo.transform;
			flickerTime += Time.deltaTime;
			if(flicker)
			{
				// With flicker the image is toggled every 0.2 seconds, so it blinks while the
				// timer runs; the timer text itself is not toggled.
				if(flickerTime > 0.2f)
				{
					flickerTime = 0f;
					icon.enabled = !icon.enabled;
				}
			}
			yield return null;
		}
		Destroy(iconGo);
	}

	/// <summary>
	/// Makes the panel and text fully opaque, then after time seconds tweens the CanvasGroup alpha
	/// from 1 to 0 over 1 second; the text's own alpha stays at 1.
	/// </summary>
	public void ShowMsg(string msg, float time)
	{
		txt_msg.text = msg;
		cg_msg.alpha = 1f;
		Color col = txt_msg.color;
		txt_msg.color = new Color(col.r, col.g, col.b, 1f);
		LeanTween.value(this.gameObject, t => {
			cg_msg.alpha = t;
		}, 1f, 0f, 1f).setDelay(time);
	}

	/// <summary>
	/// Clears every icon under both roots, timed or continuous. Destroy takes effect at the end of
	/// the frame, so child indices stay the same throughout each loop.
	/// </summary>
	public void DestroySkills()
	{
        int childCount = iconRoot.transform.childCount;
        for(int i = childCount - 1; i >=0; i--)
        {
            Destroy(iconRoot.transform.GetChild(i).gameObject);
        }

        childCount = otherIconRoot.transform.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            Destroy(otherIconRoot.transform.GetChild(i).gameObject);
        }
    }
}
