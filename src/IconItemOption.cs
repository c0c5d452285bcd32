/*
 * Resolves an option skill name to its icon sprite. GetOptionSkillIcon compares the name with each
 * known skill name in turn, using ordinal case-sensitive equality, and returns the matching
 * Inspector-assigned field. Every field carries exactly the same text as the string that selects
 * it, so adding a skill means adding both a field and a branch spelled identically.
 */
using UnityEngine;

/********************************************************************************
옵션 스킬들 아이콘 여긴 history 에 있을수도 있긴한데 별로인가?
파일 위치 / Folder : App/Resources/PrefabUI/Row/HistoryEquipmentRow/HistoryRowPrefab_v2 
받아온 스킬 명의 스트링에 따른 아이콘을 GET!
********************************************************************************/
public class IconItemOption : MonoBehaviour
{
    /// <summary>
    /// Sprites for names with the bfskill_ prefix; HpUp has two variants told apart by the _01 and
    /// _02 suffixes.
    /// </summary>
    public Sprite bfskill_HpUp_01;
    public Sprite bfskill_HpUp_02;
    public Sprite bfskill_StrUp;
    public Sprite bfskill_DexUp;
    public Sprite bfskill_DefUp;
    public Sprite bfskill_FleeDistanceUp;
    public Sprite bfskill_TugDown;
    public Sprite bfskill_Shield;
    public Sprite bfskill_LargeShield;
    public Sprite bfskill_ImmunMess;
    public Sprite bfskill_ReelSpinDown;

    /// <summary>
    /// Sprites for names with the rskill_ prefix, tested after every bfskill_ name.
    /// </summary>
    public Sprite rskill_AtkUp;
    public Sprite rskill_Mess;
    public Sprite rskill_DisturbHp;
    public Sprite rskill_PullUp;
    public Sprite rskill_ReelSpinUp;
    public Sprite rskill_CtrUp;
    public Sprite rskill_CtrDmgUp;
    public Sprite rskill_Tug;
    
    /// <summary>
    /// A null imageName throws NullReferenceException because Equals is called on it; matching is
    /// exact, so for example "bfskill_shield" in lower case matches nothing.
    /// </summary>
    public Sprite GetOptionSkillIcon(string imageName)
    {
        if (imageName.Equals("bfskill_HpUp_01"))
        {
            return bfskill_HpUp_01;
        }
        else if (imageName.Equals("bfskill_HpUp_02"))
        {
            return bfskill_HpUp_02;
        }
        else if (imageName.Equals("bfskill_StrUp"))
        {
            return bfskill_StrUp;
        }
        else if (imageName.Equals("bfskill_DexUp"))
        {
            return bfskill_DexUp;
        }
        else if (imageName.Equals("bfskill_DefUp"))
        {
            return bfskill_DefUp;
        }
        else if (imageName.Equals("bfskill_FleeDistanceUp"))
        {
            return bfskill_FleeDistanceUp;
        }
        else if (imageName.Equals("bfskill_TugDown"))
        {
            return bfskill_TugDown;
        }
        else if (imageName.Equals("bfskill_Shield"))
        {
            return bfskill_Shield;
        }
        else if (imageName.Equals("bfskill_LargeShield"))
        {
            return bfskill_LargeShield;
        }
        else if (imageName.Equals("bfskill_ImmunMess"))
        {
            return bfskill_ImmunMess;
        }
        else if (imageName.Equals("bfskill_ReelSpinDown"))
        {
            return bfskill_ReelSpinDown;
        }
        else if (imageName.Equals("rskill_AtkUp"))
        {
            return rskill_AtkUp;
        }
        else if (imageName.Equals("rskill_Mess"))
        {
            return rskill_Mess;
        }
        else if (imageName.Equals("rskill_DisturbHp"))
        {
            return rskill_DisturbHp;
        }
        else if (imageName.Equals("rskill_PullUp"))
        {
            return rskill_PullUp;
        }
        else if (imageName.Equals("rskill_ReelSpinUp"))
        {
            return rskill_ReelSpinUp;
        }
        else if (imageName.Equals("rskill_CtrUp"))
        {
            return rskill_CtrUp;
        }
        else if (imageName.Equals("rskill_CtrDmgUp"))
        {
            return rskill_CtrDmgUp;
        }
        else if (imageName.Equals("rskill_Tug"))
        {
            return rskill_Tug;
        }
        // Unknown names return the bfskill_HpUp_01 sprite rather than null, so a misspelled skill
        // name quietly shows that icon.
        return bfskill_HpUp_01;
    }
}
