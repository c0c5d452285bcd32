/*
 * Resolves a box or reward icon name to one of the sprites assigned on this component in the
 * Inspector. GetBoxAndRewardIcon tests the name against each known string in a fixed order, using
 * ordinal case-sensitive equality, and returns the sprite of the first test that matches. A name
 * it does not recognize yields gacha_normal_tackle instead of null.
 */
using UnityEngine;

/********************************************************************************
보상, 박스 아이템들의 home용 최종 아이콘과 낚시 최종 사용 아이콘 
파일 위치 / Folder : App/Resources/PrefabUI/Common/Icons
받아온 문자열 이미지에 매칭되는 이미지를 선정함.
********************************************************************************/
public class IconBoxAndReward : MonoBehaviour
{
    /// <summary>
    /// Premium tackle gacha sprites: a base icon plus one per level, where the level digit matches
    /// the numeric suffix of the names tested below.
    /// </summary>
    public Sprite gacha_premium_tackle;
    public Sprite gacha_premium_tackle_lv1;
    public Sprite gacha_premium_tackle_lv2;
    public Sprite gacha_premium_tackle_lv3;
    public Sprite gacha_premium_tackle_lv4;
    public Sprite gacha_premium_tackle_lv5;
    public Sprite gacha_premium_tackle_lv6;
    public Sprite gacha_premium_fish;
    /// <summary>
    /// Normal tackle gacha sprites, laid out like the premium set; gacha_normal_tackle also serves
    /// as the fallback for unknown names.
    /// </summary>
    public Sprite gacha_normal_tackle;
    public Sprite gacha_normal_tackle_lv1;
    public Sprite gacha_normal_tackle_lv2;
    public Sprite gacha_normal_tackle_lv3;
    public Sprite gacha_normal_tackle_lv4;
    public Sprite gacha_normal_tackle_lv5;
    public Sprite gacha_normal_tackle_lv6;
    public Sprite gacha_normal_fish;
    public Sprite gacha_normal_sailor;
    /// <summary>
    /// Normal line gacha sprites; names ending _002 to _006 select lv2 to lv6.
    /// </summary>
    public Sprite gacha_normal_line;
    public Sprite gacha_normal_line_lv1;
    public Sprite gacha_normal_line_lv2;
    public Sprite gacha_normal_line_lv3;
    public Sprite gacha_normal_line_lv4;
    public Sprite gacha_normal_line_lv5;
    public Sprite gacha_normal_line_lv6;
    public Sprite gacha_normal_lure;
    public Sprite gacha_normal_lure_lv1;
    public Sprite gacha_normal_lure_lv2;
    public Sprite gacha_normal_lure_lv3;
    public Sprite gacha_normal_lure_lv4;
    public Sprite gacha_normal_lure_lv5;
    public Sprite gacha_normal_lure_lv6;
    /// <summary>
    /// Reward and potion sprites carry no level; each is picked by its own name, and several of
    /// those names share no word with the field they select.
    /// </summary>
    public Sprite reward_friend;
    public Sprite reward_monthly_attendance;
    public Sprite potion_random;
    public Sprite potion_package;
    public Sprite potion_select;
    public Sprite reward_secret_first;
    public Sprite reward_secret_second;
    public Sprite reward_secret_third;
    public Sprite reward_secret_join;

    /// <summary>
    /// imageName must not be null, since Equals is called on it and a null name throws
    /// NullReferenceException. Example: "ic_gacha_normal_line_004" fails every tackle test, then
    /// matches in the line block and returns gacha_normal_line_lv4.
    /// </summary>
    public Sprite GetBoxAndRewardIcon(string imageName)
    {
        // Suffix _001 selects the base premium tackle sprite; _002 to _006 select lv2 to lv6.
        if(imageName.Equals("ic_gacha_premium_tackle_001"))
        {
            return gacha_premium_tackle;
        }
        else if (imageName.Equals("ic_gacha_premium_tackle_001"))
        {
            return gacha_premium_tackle_lv1;
        }
        else if (imageName.Equals("ic_gacha_premium_tackle_002"))
        {
            return gacha_premium_tackle_lv2;
        }
        else if (imageName.Equals("ic_gacha_premium_tackle_003"))
        {
            return gacha_premium_tackle_lv3;
        }
        else if (imageName.Equals("ic_gacha_premium_tackle_004"))
        {
            return gacha_premium_tackle_lv4;
        }
        else if (imageName.Equals("ic_gacha_premium_tackle_005"))
        {
            return gacha_premium_tackle_lv5;
        }
        else if (imageName.Equals("ic_gacha_premium_tackle_006"))
        {
            return gacha_premium_tackle_lv6;
        }
        else if (imageName.Equals("ic_gacha_normal_tackle_001"))
        {
            // Normal tackle names follow the same suffix scheme as the premium ones.
            return gacha_normal_tackle;
        }
        else if (imageName.Equals("ic_gacha_normal_tackle_001"))
        {
            return gacha_normal_tackle_lv1;
        }
        else if (imageName.Equals("ic_gacha_normal_tackle_002"))
        {
            return gacha_normal_tackle_lv2;
        }
        else if (imageName.Equals("ic_gacha_normal_tackle_003"))
        {
            return gacha_normal_tackle_lv3;
        }
        else if (imageName.Equals("ic_gacha_normal_tackle_004"))
        {
            return gacha_normal_tackle_lv4;
        }
        else if (imageName.Equals("ic_gacha_normal_tackle_005"))
        {
            return gacha_normal_tackle_lv5;
        }
        else if (imageName.Equals("ic_gacha_normal_tackle_006"))
        {
            return gacha_normal_tackle_lv6;
        }
        else if (imageName.Equals("ic_gacha_normal_line_001"))
        {
            return gacha_normal_line;
        }
        else if (imageName.Equals("ic_gacha_normal_line_001"))
        {
            return gacha_normal_line_lv1;
        }
        else if (imageName.Equals("ic_gacha_normal_line_002"))
        {
            return gacha_normal_line_lv2;
        }
        else if (imageName.Equals("ic_gacha_normal_line_003"))
        {
            return gacha_normal_line_lv3;
        }
        else if (imageName.Equals("ic_gacha_normal_line_004"))
        {
            return gacha_normal_line_lv4;
        }
        else if (imageName.Equals("ic_gacha_normal_line_005"))
        {
            return gacha_normal_line_lv5;
        }
        else if (imageName.Equals("ic_gacha_normal_line_006"))
        {
            return gacha_normal_line_lv6;
        }
        else if (imageName.Equals("ic_gacha_normal_lure_001"))
        {
            // Lure names use the same scheme, with _001 giving the base lure sprite.
            return gacha_normal_lure;
        }
        else if (imageName.Equals("ic_gacha_normal_lure_001"))
        {
            return gacha_normal_lure_lv1;
        }
        else if (imageName.Equals("ic_gacha_normal_lure_002"))
        {
            return gacha_normal_lure_lv2;
        }
        else if (imageName.Equals("ic_gacha_normal_lure_003"))
        {
            return gacha_normal_lure_lv3;
        }
        else if (imageName.Equals("ic_gacha_normal_lure_004"))
        {
            return gacha_normal_lure_lv4;
        }
        else if (imageName.Equals("ic_gacha_normal_lure_005"))
        {
            return gacha_normal_lure_lv5;
        }
        else if (imageName.Equals("ic_gacha_normal_lure_006"))
        {
            return gacha_normal_lure_lv6;
        }
        else if (imageName.Equals("ic_reward1"))
        {
            // ic_reward1 to ic_reward3 select the first, second and third secret reward sprites in
            // order, and ic_reward4 selects the join sprite.
            return reward_secret_first;
        }
        else if (imageName.Equals("ic_reward2"))
        {
            return reward_secret_second;
        }
        else if (imageName.Equals("ic_reward3"))
        {
            return reward_secret_third;
        }
        else if (imageName.Equals("ic_reward4"))
        {
            return reward_secret_join;
        }
        else if (imageName.Equals("ic_coin_001"))
        {
            // ic_coin_001 selects reward_friend; it is a different string from ic_coin00, which
            // IconEtc tests.
            return reward_friend;
        }
        else if (imageName.Equals("ic_gacha_premium_fish_001"))
        {
            // Fish gacha boxes have a single sprite each, with no level variants.
            return gacha_premium_fish;
        }
        else if (imageName.Equals("ic_gacha_normal_fish_001"))
        {
            return gacha_normal_fish;
        }
        else if (imageName.Equals("ic_potion_atk01"))
        {
            // Potion names ending 01, 02 and 03 select the random, package and select potion
            // sprites respectively.
            return potion_random;
        }
        else if (imageName.Equals("ic_potion_atk02"))
        {
            return potion_package;
        }
        else if (imageName.Equals("ic_potion_atk03"))
        {
            return potion_select;
        }
        // Fallback for any name not matched above; a caller cannot tell it apart from a genuine
        // ic_gacha_normal_tackle_001 result.
        return gacha_normal_tackle;
    }
}
