/*
 * Holds string keys naming user settings, progress flags and counters, all as static fields so
 * they are read without an instance. Every field from the top through FBA_TUTORIAL is readonly and
 * fixed once the type initializes. The fields from UNLOCK_FBA on are plain statics that any code
 * can reassign at run time, which would change the key every later reader sees.
 */
using UnityEngine;

/// <summary>
/// All members are static; an instance exposes nothing beyond what the fields already give.
/// </summary>
public class preferenceInfo
{
    /// <summary>
    /// Each PREFER_ value is the lower-case form of its field name without the prefix, so
    /// PREFER_USER_SEQ holds "user_seq".
    /// </summary>
    public static readonly string PREFER_USER_SEQ = "user_seq";
    public static readonly string PREFER_DEVICE_ID = "device_id";
    public static readonly string PREFER_LOGIN_TYPE = "login_type";
    public static readonly string PREFER_NICK_NAME = "nick_name";
    public static readonly string PREFER_MAX_HOOK = "max_hook";
    public static readonly string PREFER_CURRENT_HOOK = "current_hook";
    public static readonly string PREFER_CURRENT_TIME = "current_time";
    public static readonly string PREFER_QUEST_VERSION = "quest_version";
    public static readonly string PREFER_NEW_ITEM_EQUIP = "new_item_equip";
    public static readonly string PREFER_NEW_SUB_ITEM_ROD = "new_sub_item_rod";
    public static readonly string PREFER_NEW_SUB_ITEM_COSTUME = "new_sub_item_costume";
    public static readonly string PREFER_NEW_SUB_ITEM_ETC = "new_sub_item_etc";
    public static readonly string PREFER_NEW_ITEM_BATTLE_FISH = "new_item_battle_fish";
    public static readonly string PREFER_RATE_POPUP_COUNT = "rate_popup_count";
    public static readonly string PREFER_RATE_POPUP_SHOW = "rate_popup_show";
    /// <summary>
    /// Field names below drop the PREFER_ prefix, and most values equal the lower-cased field name;
    /// the BOSS_OPEN_NEW group and TUTORIAL_BOSS_STAGE_POPUP are the exceptions.
    /// </summary>
    public static readonly string MESSAGE_VERSION = "message_version";
    public static readonly string MESSAGE_CONTENTS = "message_contents";
    public static readonly string IS_VIBRATE_ON = "is_vibrate_on";
    public static readonly string IS_PUSH_ON = "is_push_on";
    public static readonly string IS_KAKAO_ALARM_ON = "is_kakao_alarm_on";
    public static readonly string SOUND_FX_VOLUME = "sound_fx_volume";
    public static readonly string SOUND_BG_VOLUME = "sound_bg_volume";
    public static readonly string LAST_PLAY_STAGE = "last_play_stage";
    public static readonly string CHECK_RANKING_TIME = "check_ranking_time";
    public static readonly string CHECK_BOSS_RETRY = "check_boss_retry";
    public static readonly string RARE_FISH_POINT = "rare_fish_point";
    public static readonly string BIG_FISH_POINT = "big_fish_point";
    public static readonly string LAST_POST_SEQ = "last_post_seq";
    public static readonly string FISHERY_REWARD_DAY = "fishery_reward_day";
    public static readonly string FISHERY_VIEW_TIME = "fishery_view_time";
    public static readonly string LAST_TUTORIAL = "last_tutorial";
    public static readonly string NOTICE = "notice";
    public static readonly string LAST_VIEW_DISPLAY_NOTICE_SEQ = "last_view_display_notice_seq";
    public static readonly string X3_MODE = "x3_mode";
    public static readonly string X3_NEW = "x3_new";
    /// <summary>
    /// One first-fishing key here and one clear key below for each stage, numbered 1 to 4; another
    /// stage would need its own pair.
    /// </summary>
    public static readonly string STAGE_1_FIRST_FISHING = "stage_1_first_fishing";
    public static readonly string STAGE_2_FIRST_FISHING = "stage_2_first_fishing";
    public static readonly string STAGE_3_FIRST_FISHING = "stage_3_first_fishing";
    public static readonly string STAGE_4_FIRST_FISHING = "stage_4_first_fishing";
    public static readonly string STAGE_1_CLEAR = "stage_1_clear";
    public static readonly string STAGE_2_CLEAR = "stage_2_clear";
    public static readonly string STAGE_3_CLEAR = "stage_3_clear";
    public static readonly string STAGE_4_CLEAR = "stage_4_clear";
    public static readonly string LOGIN_JOIN = "login_join";

    public static readonly string ITEM_FISH_MAX_TUTORIAL = "item_fish_max_tutorial";

    public static readonly string FBA_TUTORIAL = "fba_tutorial";

    /// <summary>
    /// Not readonly, unlike the fields above, so these keys can be reassigned after startup.
    /// </summary>
    public static string UNLOCK_FBA = "unlock_fba";
    public static string FIRST_ROOKIE = "first_rookie";

    public static string CONTENTS_OPEN_FBA = "contents_open_fba";
    public static string CONTENTS_OPEN_X3_MODE = "contents_open_x3_mode";
    public static string CONTENTS_OPEN_BOSS = "contents_open_boss";
    /// <summary>
    /// These values extend CONTENTS_OPEN_BOSS with a two-digit suffix from 01 to 06 instead of
    /// following their own field names, so BOSS_OPEN_NEW_03 holds "contents_open_boss_03".
    /// </summary>
    public static string BOSS_OPEN_NEW_01 = "contents_open_boss_01";
    public static string BOSS_OPEN_NEW_02 = "contents_open_boss_02";
    public static string BOSS_OPEN_NEW_03 = "contents_open_boss_03";
    public static string BOSS_OPEN_NEW_04 = "contents_open_boss_04";
    public static string BOSS_OPEN_NEW_05 = "contents_open_boss_05";
    public static string BOSS_OPEN_NEW_06 = "contents_open_boss_06";
    /// <summary>
    /// Unlike every other value here, this one is upper case and identical to its field name; an
    /// exact string comparison would not match "tutorial_boss_stage_popup".
    /// </summary>
    public static string TUTORIAL_BOSS_STAGE_POPUP = "TUTORIAL_BOSS_STAGE_POPUP";
    public static string REVIEW = "review";
}
