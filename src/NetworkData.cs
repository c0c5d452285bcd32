/*
 * Holds the server base address, worked out once when the class is first used, and builds every
 * endpoint URL from it, together with the numeric codes that request handlers compare replies
 * against. Endpoint fields are static readonly strings computed at runtime from SERVER_DOMAIN; the
 * codes are constants and enum members fixed at compile time. Handlers compare the resultCode from
 * ServerRequest with the RESULT_ values, and the parsed STATUS of a reply with the status values.
 */
using System;

/// <summary>
/// Addresses of the game server's API and the codes its replies and ServerRequest hand back.
/// The server's base address comes from the GAME_SERVER environment variable (default
/// http://127.0.0.1:8250/); every URL_ is that address followed by the constant's name after URL_
/// in lower case.
/// </summary>
public static class NetworkData
{
    /// <summary>
    /// Static initializers run in declaration order, so SERVER_DOMAIN must stay above every field
    /// built from it; a URL_ field moved above it would be built from null and hold only its path.
    /// </summary>
    public static readonly string SERVER_DOMAIN = ServerAddress();
    /// <summary>
    /// Images are fetched from the same base address as the API.
    /// </summary>
    public static readonly string SERVER_DOMAIN_IMAGE = SERVER_DOMAIN;

    /// <summary>
    /// The variable is read only once, during type initialization; changing it later in the process
    /// does not move the URLs.
    /// </summary>
    private static string ServerAddress()
    {
        string address = Environment.GetEnvironmentVariable("GAME_SERVER");
        if (string.IsNullOrEmpty(address))
            address = "http://127.0.0.1:8250/";
        // A trailing slash is added when missing so the paths below can be appended directly: an
        // address ending in ":9000" gets "/" appended, and one already ending in "/" is kept. A
        // value of only spaces is not empty and is used as given.
        return address.EndsWith("/") ? address : address + "/";
    }

    /// <summary>
    /// The transport result that ServerRequest passes to OnDone: the reply arrived, the request
    /// failed, or it was dropped while running.
    /// </summary>
    public const int RESULT_OK = 0;
    /// <summary>
    /// The popups and screens shown here act only on RESULT_OK and treat both negative results
    /// alike, skipping the reply.
    /// </summary>
    public const int RESULT_ERROR = -1;
    public const int RESULT_TIMEOUT = -2;

    /// <summary>
    /// STATUS values of a reply: 0 success, 1 a logical error, 100 an admin error, 103 bad nickname
    /// length, 203 nickname taken, 301 not enough money, 310 inventory full.
    /// </summary>
    public const int OK = 0;
    /// <summary>
    /// OK, STATUS_OK, STATUS_SUCCESS and ERROR_OK are all 0 and interchangeable; comparing a status
    /// with any of them, or with the literal 0 as the popups here do, gives the same result.
    /// </summary>
    public const int STATUS_OK = 0;
    public const int STATUS_SUCCESS = 0;
    public const int ERROR_OK = 0;
    public const int STATUS_LOGICAL_ERROR = 1;
    /// <summary>
    /// STATUS_LACK_RESOURCE and ERROR_SERVER_NOT_ENOUGH_MONEY share 301, the value
    /// CharacterChangePopup matches as a literal to show its not-enough-money text.
    /// </summary>
    public const int STATUS_LACK_RESOURCE = 301;
    public const int ERROR_SERVER_ADMIN = 100;
    /// <summary>
    /// 103 is also ERROR_CODE.CODE_TOKEN_IS_INVALID and STATUS_CODE.ERROR_AUTHORIZATION, so the
    /// value alone does not tell these meanings apart; the request it answers does.
    /// </summary>
    public const int ERROR_WRONG_NICKNAME_LENGTH = 103;
    public const int ERROR_SERVER_USED_NICKNAME = 203;
    public const int ERROR_SERVER_NOT_ENOUGH_MONEY = 301;
    public const int ERROR_SERVER_INVENTORY_MAX = 310;

    /// <summary>
    /// Statuses of particular replies: no search hit (202), an item that cannot be sold (302, 606), a
    /// missing item (819), no FBA ticket (840).
    /// </summary>
    public const int NOT_SEARCH_FRIEND = 202;
    /// <summary>
    /// Being separate values, a check for an item that cannot be sold has to match both 302 and
    /// 606.
    /// </summary>
    public const int ITEM_NOT_CELL = 302;
    public const int ITEM_RQUIP = 606;
    public const int ITEM_NOTHING = 819;
    public const int NO_TICKET = 840;

    /// <summary>
    /// Login and account statuses, matched to the literals of the same handlers elsewhere (103 bad
    /// token, 201 logged with ERROR, 202 unknown user, 203). CODE_UNKNOWN_ERROR is the check-user
    /// answer for an id the server does not know; the client then creates the account.
    /// </summary>
    public enum ERROR_CODE
    {
        /// <summary>
        /// CODE_FAIL is -1, as are RESULT_ERROR and the starting value the handlers here give
        /// status before parsing; enum members need a cast to int to be compared with a parsed
        /// status, as (int)ERROR_CODE.CODE_SUCCESS == 0.
        /// </summary>
        CODE_FAIL = -1,
        CODE_SUCCESS = 0,
        CODE_TOKEN_IS_INVALID = 103,
        CODE_SQL_ERROR = 201,
        /// <summary>
        /// Shares 202 with NOT_SEARCH_FRIEND; the two are told apart only by which reply they come
        /// from.
        /// </summary>
        CODE_UNKNOWN_ERROR = 202,
        /// <summary>
        /// Shares 203 with ERROR_SERVER_USED_NICKNAME.
        /// </summary>
        CODE_ETC = 203,
    }

    /// <summary>
    /// Error statuses of the map replies: distinct and non-zero (the same switch has case 0); 103
    /// is the bad-token status that the other handlers test.
    /// </summary>
    public enum STATUS_CODE
    {
        /// <summary>
        /// These start at 101, so none collides with the 0 that means success; a cast to int is
        /// needed before comparing them with a parsed status.
        /// </summary>
        ERROR_API_METHOD_REQUEST = 101,
        ERROR_INVALID_PARAMETER = 102,
        ERROR_AUTHORIZATION = 103,
        ERROR_DATABASE_CONNECT = 104,
        ERROR_SYSTEM = 105,
    }

    public enum RESULT_CODE
    {
        /// <summary>
        /// Same value as RESULT_OK and STATUS_OK, but as an enum member it compares with them only
        /// after a cast to int.
        /// </summary>
        SUCCESS = 0,
    }

    public static readonly string URL_BROKEN_ITEM = SERVER_DOMAIN + "broken_item";
    public static readonly string URL_BUY_NEWAQUARIUM = SERVER_DOMAIN + "buy_newaquarium";
    public static readonly string URL_CELL_ITEM = SERVER_DOMAIN + "cell_item";
    public static readonly string URL_CHANGE_ITEM_OPTION = SERVER_DOMAIN + "change_item_option";
    public static readonly string URL_CHECK_NICKNAME = SERVER_DOMAIN + "check_nickname";
    public static readonly string URL_CHECK_POST = SERVER_DOMAIN + "check_post";
    public static readonly string URL_CHECK_USER = SERVER_DOMAIN + "check_user";
    public static readonly string URL_CHECK_VERSION = SERVER_DOMAIN + "check_version";
    public static readonly string URL_CREATE_USER = SERVER_DOMAIN + "create_user";
    public static readonly string URL_DELETE_USER_M = SERVER_DOMAIN + "delete_user_m";
    public static readonly string URL_ENCHANT_ITEM = SERVER_DOMAIN + "enchant_item";
    public static readonly string URL_EQUIP_ITEM = SERVER_DOMAIN + "equip_item";
    public static readonly string URL_EVOLUTION_BATTLEFISH = SERVER_DOMAIN + "evolution_battlefish";
    public static readonly string URL_EVOLUTION_ITEM = SERVER_DOMAIN + "evolution_item";
    public static readonly string URL_EXTEN_AQUARIUM = SERVER_DOMAIN + "exten_aquarium";
    public static readonly string URL_EXTEN_INVEN = SERVER_DOMAIN + "exten_inven";
    public static readonly string URL_GET_AQUARIUMINFO = SERVER_DOMAIN + "get_aquariuminfo";
    public static readonly string URL_GET_DAILYSTAGEINFO_M = SERVER_DOMAIN + "get_dailystageinfo_m";
    public static readonly string URL_GET_DISPLAY_BOARD_LIST = SERVER_DOMAIN + "get_display_board_list";
    public static readonly string URL_GET_FARMINFO_M = SERVER_DOMAIN + "get_farminfo_m";
    public static readonly string URL_GET_FARMRESULT = SERVER_DOMAIN + "get_farmresult";
    public static readonly string URL_GET_FARM_EMERALD_M = SERVER_DOMAIN + "get_farm_emerald_m";
    public static readonly string URL_GET_FBA_ACHIEVELIST_M = SERVER_DOMAIN + "get_fba_achievelist_m";
    public static readonly string URL_GET_FBA_ACHIEVEREWARD_M = SERVER_DOMAIN + "get_fba_achievereward_m";
    /// <summary>
    /// RankingControllerNew sends this as a GET with ACCESS_TOKEN and OTHER_SEQ to load another
    /// player's fishery.
    /// </summary>
    public static readonly string URL_GET_FBA_ATKUSERINFO_M = SERVER_DOMAIN + "get_fba_atkuserinfo_m";
    public static readonly string URL_GET_FBA_DEFREWARD = SERVER_DOMAIN + "get_fba_defreward";
    public static readonly string URL_GET_FBA_HISTORYLIST = SERVER_DOMAIN + "get_fba_historylist";
    public static readonly string URL_GET_FBA_INFO_M = SERVER_DOMAIN + "get_fba_info_m";
    public static readonly string URL_GET_FBA_SIMPLEINFO_M = SERVER_DOMAIN + "get_fba_simpleinfo_m";
    public static readonly string URL_GET_FISHBOOKREWARD_M = SERVER_DOMAIN + "get_fishbookreward_m";
    public static readonly string URL_GET_LEAGUE_INFO_M = SERVER_DOMAIN + "get_league_info_m";
    public static readonly string URL_GET_LEAGUE_RANK_M = SERVER_DOMAIN + "get_league_rank_m";
    public static readonly string URL_GET_MILEAGEREWARD_M = SERVER_DOMAIN + "get_mileagereward_m";
    public static readonly string URL_GET_NEW_ALRAM_INFO = SERVER_DOMAIN + "get_new_alram_info";
    public static readonly string URL_GET_NOTICELIST = SERVER_DOMAIN + "get_noticelist";
    public static readonly string URL_GET_TEMP_INVENITEMS = SERVER_DOMAIN + "get_temp_invenitems";
    public static readonly string URL_GET_TEMP_INVENLIST = SERVER_DOMAIN + "get_temp_invenlist";
    /// <summary>
    /// ThemeSlot posts ACCESS_TOKEN, THEME_SEQ and THEME_TYPE here to claim a theme reward.
    /// </summary>
    public static readonly string URL_GET_THEMEBOOKREWARD_M = SERVER_DOMAIN + "get_themebookreward_m";
    public static readonly string URL_GET_WORLDFISHRECORD_M = SERVER_DOMAIN + "get_worldfishrecord_m";
    public static readonly string URL_GROWTH_BATTLEFISH = SERVER_DOMAIN + "growth_battlefish";
    public static readonly string URL_LOCK_BATTLEFISH = SERVER_DOMAIN + "lock_battlefish";
    public static readonly string URL_LOCK_ITEM = SERVER_DOMAIN + "lock_item";
    public static readonly string URL_MIX_BATTLEFISH = SERVER_DOMAIN + "mix_battlefish";
    public static readonly string URL_MIX_PIECE = SERVER_DOMAIN + "mix_piece";
    public static readonly string URL_PICKSKILL_M = SERVER_DOMAIN + "pickskill_m";
    public static readonly string URL_RECEIVE_ALL_POST = SERVER_DOMAIN + "receive_all_post";
    public static readonly string URL_RECEIVE_ATTENDANCE = SERVER_DOMAIN + "receive_attendance";
    public static readonly string URL_RECEIVE_FRIEND_CONNECT_REWARD = SERVER_DOMAIN + "receive_friend_connect_reward";
    public static readonly string URL_RECEIVE_MAKE_ITEM = SERVER_DOMAIN + "receive_make_item";
    public static readonly string URL_RECEIVE_POST = SERVER_DOMAIN + "receive_post";
    public static readonly string URL_RECEIVE_QUEST_REWARD_M = SERVER_DOMAIN + "receive_quest_reward_m";
    public static readonly string URL_RECEIVE_STAGE_REWARD_RENEWAL_M = SERVER_DOMAIN + "receive_stage_reward_renewal_m";
    public static readonly string URL_RECOMMEND_FRIEND = SERVER_DOMAIN + "recommend_friend";
    public static readonly string URL_REMOVE_FRIEND = SERVER_DOMAIN + "remove_friend";
    public static readonly string URL_REPAIR_ITEM = SERVER_DOMAIN + "repair_item";
    public static readonly string URL_REQUEST_FRIEND = SERVER_DOMAIN + "request_friend";
    public static readonly string URL_RESPONSE_FRIEND = SERVER_DOMAIN + "response_friend";
    public static readonly string URL_SEARCH_FRIEND = SERVER_DOMAIN + "search_friend";
    public static readonly string URL_SELL_BATTLEFISH = SERVER_DOMAIN + "sell_battlefish";
    public static readonly string URL_SELL_FISH = SERVER_DOMAIN + "sell_fish";
    public static readonly string URL_SEND_PUSH = SERVER_DOMAIN + "send_push";
    public static readonly string URL_SET_AQUARIUMTHEME = SERVER_DOMAIN + "set_aquariumtheme";
    public static readonly string URL_SET_FBA_CEOFISH = SERVER_DOMAIN + "set_fba_ceofish";
    public static readonly string URL_SET_FBA_END_M = SERVER_DOMAIN + "set_fba_end_m";
    public static readonly string URL_SET_FBA_FIND_M = SERVER_DOMAIN + "set_fba_find_m";
    public static readonly string URL_SET_FBA_FISH = SERVER_DOMAIN + "set_fba_fish";
    public static readonly string URL_SET_FBA_START_M = SERVER_DOMAIN + "set_fba_start_m";
    public static readonly string URL_SET_LEAGUE_END_AFTER_M = SERVER_DOMAIN + "set_league_end_after_m";
    public static readonly string URL_SET_LEAGUE_END_M = SERVER_DOMAIN + "set_league_end_m";
    public static readonly string URL_SET_LEAGUE_JOIN_M = SERVER_DOMAIN + "set_league_join_m";
    public static readonly string URL_START_BATTLE = SERVER_DOMAIN + "start_battle";
    public static readonly string URL_START_FISHING = SERVER_DOMAIN + "start_fishing";
    public static readonly string URL_ULTIMATE_BATTLEFISH = SERVER_DOMAIN + "ultimate_battlefish";
    public static readonly string URL_ULTIMATE_ITEM = SERVER_DOMAIN + "ultimate_item";
    public static readonly string URL_UNEQUIP_ITEM = SERVER_DOMAIN + "unequip_item";
    public static readonly string URL_UPDATE_FISHING = SERVER_DOMAIN + "update_fishing";
    public static readonly string URL_UPDATE_TUTORIAL_M = SERVER_DOMAIN + "update_tutorial_m";
    public static readonly string URL_UPDATE_USER = SERVER_DOMAIN + "update_user";
    public static readonly string URL_UPGRADE_AQUARIUM = SERVER_DOMAIN + "upgrade_aquarium";
    public static readonly string URL_UPGRADE_AQUARIUMBUFF = SERVER_DOMAIN + "upgrade_aquariumbuff";
    /// <summary>
    /// CharacterChangePopup posts ACCESS_TOKEN and STORE_SEQ here; it reads STATUS from the reply
    /// and, when STATUS is 0, the optional AFTER_MONEY_INFO and CHOOSE_CHARACTER.
    /// </summary>
    public static readonly string URL_USESTORE = SERVER_DOMAIN + "usestore";
    public static readonly string URL_USESTORE_BEFORE = SERVER_DOMAIN + "usestore_before";
    public static readonly string URL_USE_ITEM = SERVER_DOMAIN + "use_item";
    public static readonly string URL_VIEWSTORE = SERVER_DOMAIN + "viewstore";
    public static readonly string URL_VIEW_AQUARIUM = SERVER_DOMAIN + "view_aquarium";
    public static readonly string URL_VIEW_BATTLE_INFO = SERVER_DOMAIN + "view_battle_info";
    public static readonly string URL_VIEW_CHOOSE_CHARACTER = SERVER_DOMAIN + "view_choose_character";
    public static readonly string URL_VIEW_FISH_BOOK_M = SERVER_DOMAIN + "view_fish_book_m";
    public static readonly string URL_VIEW_FRIEND = SERVER_DOMAIN + "view_friend";
    public static readonly string URL_VIEW_INGAME_TOURNAMENT = SERVER_DOMAIN + "view_ingame_tournament";
    public static readonly string URL_VIEW_INVEN = SERVER_DOMAIN + "view_inven";
    public static readonly string URL_VIEW_MAKE = SERVER_DOMAIN + "view_make";
    public static readonly string URL_VIEW_MAP = SERVER_DOMAIN + "view_map";
    /// <summary>
    /// URL_VIEW_MAP and URL_VIEW_MAP_M are different paths, so choosing one over the other changes
    /// which endpoint answers.
    /// </summary>
    public static readonly string URL_VIEW_MAP_M = SERVER_DOMAIN + "view_map_m";
    public static readonly string URL_VIEW_POST = SERVER_DOMAIN + "view_post";
    public static readonly string URL_VIEW_QUEST_M = SERVER_DOMAIN + "view_quest_m";
    public static readonly string URL_VIEW_RANKING = SERVER_DOMAIN + "view_ranking";
    public static readonly string URL_VIEW_RESPONSE_FRIEND = SERVER_DOMAIN + "view_response_friend";
    public static readonly string URL_VIEW_STAGE_M = SERVER_DOMAIN + "view_stage_m";
    public static readonly string URL_VIEW_TOURNAMENT = SERVER_DOMAIN + "view_tournament";
    public static readonly string URL_VISIT_USER = SERVER_DOMAIN + "visit_user";
}
