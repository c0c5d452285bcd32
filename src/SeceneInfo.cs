/// <summary>
/// Holds two groups of string constants. SECENE_ values and MAP_REWARD are lowercase identifiers,
/// most with a number prefix, such as "4_game". SCREEN_ values are uppercase labels, some of them
/// with spaces. Comparison is case-sensitive, and SECENE_BATTLE_FISH is "20_Battle_fish" with a
/// capital B. The number prefixes are not in list order, for example login is 9 and my room is 16.
/// Screen labels do not always repeat the scene text: MAP_SELECT is "MAP", FISH_TANK is "FISHERY"
/// and FBA_LOG is "DEFENCE HISTORY". SCREEN_ATTENDANCE, SCREEN_MAKE and SCREEN_FISH_BALL_ATTACK
/// have no same-named SECENE_ field.
/// </summary>
public class SeceneInfo
{
    public static readonly string SECENE_LOGIN = "9_login";
    public static readonly string SECENE_LOBBY_SELECT = "1_lobby_select";
    public static readonly string SECENE_LOBBY = "2_lobby";
    public static readonly string SECENE_MAP_SELECT = "3_map_select";
    public static readonly string SECENE_GAME = "4_game";
    public static readonly string SECENE_COSTUME = "5_costume";
    public static readonly string SECENE_FISH_TANK = "6_fishtank";
    public static readonly string SECENE_MY_ROOM = "16_my_room";
    public static readonly string SECENE_FISH_BOOK = "10_fish_book";
    public static readonly string SECENE_FRIEND = "11_friend";
    public static readonly string SECENE_RANKING = "14_ranking";
    public static readonly string SECENE_POST = "13_post";
    public static readonly string SECENE_MISSION = "12_mission";
    public static readonly string SECENE_SHOP = "15_shop";
    public static readonly string SECENE_LOADING = "0_loading";
    public static readonly string SECENE_TOURNAMENT = "17_tournament";
    public static readonly string SECENE_BATTLE_FISH = "20_Battle_fish";
    public static readonly string SECENE_VISIT = "21_visit";
    public static readonly string MAP_REWARD = "map_reward";

    public static readonly string SCREEN_LOBBY = "LOBBY";
    public static readonly string SCREEN_MAP_SELECT = "MAP";
    public static readonly string SCREEN_GAME = "GAME";
    public static readonly string SCREEN_COSTUME = "COSTUME";
    public static readonly string SCREEN_FISH_TANK = "FISHERY";
    public static readonly string SCREEN_MY_ROOM = "MY ROOM";
    public static readonly string SCREEN_FISH_BOOK = "FISH BOOK";
    public static readonly string SCREEN_FRIEND = "FRIEND";
    public static readonly string SCREEN_RANKING = "RANKING";
    public static readonly string SCREEN_POST = "POST";
    public static readonly string SCREEN_MISSION = "MISSION";
    public static readonly string SCREEN_SHOP = "SHOP";
    public static readonly string SCREEN_TOURNAMENT = "TOURNAMENT";
    public static readonly string SCREEN_BATTLE_FISH = "BATTLE FISH";
    public static readonly string SCREEN_ATTENDANCE = "ATTENDANCE";
    public static readonly string SCREEN_MAKE = "MAKE";
    public static readonly string SCREEN_FISH_BALL_ATTACK = "FISH BALL ATTACK";
    public static readonly string SCREEN_FISHERY_VISIT = "FISHERY VISIT";
    public static readonly string SCREEN_FBA_LOG = "DEFENCE HISTORY";
}
