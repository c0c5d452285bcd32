/*
 * Holds the asset bundle locations as static strings: download URIs built on one base URL, a local
 * storage directory, bundle names that take a shared version suffix, and a set of fixed name
 * strings. Other code reads these values, for example passing AB_IMAGE as the bundle name to
 * AssetBundleManager.GetAsset. Every AB_ property rebuilds its name on each read from a mutable
 * base field plus AB_VERSION, so changing AB_VERSION retargets all of them at once. Static
 * initializers run in textual order, so TEST_PATH is set before the URI_ fields that concatenate
 * it.
 */
using UnityEngine;

public class ABPath 
{
    /// <summary>
    /// Base URL that every URI_ field below is built on, so changing this value alone moves all of
    /// those download addresses.
    /// </summary>
    public static readonly string TEST_PATH = "https://cdn.example/test_data10/";
    /// <summary>
    /// Built from NetworkData.SERVER_DOMAIN when the class is first initialized; later changes to
    /// that domain are not reflected here.
    /// </summary>
    public static readonly string ASSET_PATH = NetworkData.SERVER_DOMAIN + "data/";
    /// <summary>
    /// Unity's per-app writable folder, read once at class initialization.
    /// </summary>
    public static readonly string ASSETBUNDLE_DIRECTORY = Application.persistentDataPath;

    
    /// <summary>
    /// Each URI is the base URL with the bundle's base name appended, with no version suffix.
    /// </summary>
    public static readonly string URI_ANDROID = TEST_PATH + "Android";
    public static readonly string URI_FISH = TEST_PATH + "fish";
    public static readonly string URI_FISH_DATA = TEST_PATH + "fishdata";
    public static readonly string URI_SKY = TEST_PATH + "sky";
    public static readonly string URI_IMAGE = TEST_PATH + "image";
    public static readonly string URI_ITEM = TEST_PATH + "item";
    public static readonly string URI_ITEM_OPTION = TEST_PATH + "item_option";
    public static readonly string URI_PREFAB = TEST_PATH + "prefab";
    public static readonly string URI_SCENE = TEST_PATH + "scene";
    public static readonly string URI_SOUND = TEST_PATH + "sound";
    public static readonly string URI_CHARACTER = TEST_PATH + "character";
    public static readonly string URI_OCEAN = TEST_PATH + "ocean";
    public static readonly string URI_TEXT_DATA = TEST_PATH + "textdata";	

    /// <summary>
    /// Suffix added by every AB_ property. It is empty by default, so AB_FISH reads "fish" until
    /// this is set. If it is set to "_3", AB_FISH becomes "fish_3".
    /// </summary>
    public static string AB_VERSION = string.Empty;

    /// <summary>
    /// Unlike the other bundle names, this one is a plain constant and never gets the version
    /// suffix.
    /// </summary>
    public static readonly string AB_ANDROID = "android";

    /// <summary>
    /// The base name is a public, non-readonly field, so reassigning it also changes what AB_FISH
    /// returns.
    /// </summary>
    public static string _FISH = "fish";
    /// <summary>
    /// Computed on every read rather than cached, so it always reflects the current AB_VERSION.
    /// </summary>
    public static string AB_FISH { get { return ABPath._FISH + ABPath.AB_VERSION; } }

    public static string _FISH_DATA = "fishdata";
    public static string AB_FISH_DATA { get { return ABPath._FISH_DATA + ABPath.AB_VERSION; } }

    public static string _SKY = "sky";
    public static string AB_SKY { get { return ABPath._SKY + ABPath.AB_VERSION; } }

    public static string _IMAGE = "image";
    public static string AB_IMAGE { get { return ABPath._IMAGE + ABPath.AB_VERSION; } }

    public static string _ITEM = "item";
    public static string AB_ITEM { get { return ABPath._ITEM + ABPath.AB_VERSION; } }

    public static string _ITEM_OPTION = "item_option";
    public static string AB_ITEM_OPTION { get { return ABPath._ITEM_OPTION + ABPath.AB_VERSION; } }

    public static string _PREFAB = "prefab";
    public static string AB_PREFAB { get { return ABPath._PREFAB + ABPath.AB_VERSION; } }

    public static string _SCENE = "scene";
    public static string AB_SCENE { get { return ABPath._SCENE + ABPath.AB_VERSION; } }

    public static string _SOUND = "sound";
    public static string AB_SOUND { get { return ABPath._SOUND + ABPath.AB_VERSION; } }

    public static string _TEXT_DATA = "textdata";
    public static string AB_TEXT_DATA { get { return ABPath._TEXT_DATA + ABPath.AB_VERSION; } }

    public static string _CHARACTER = "character";
    public static string AB_CHARACTER { get { return ABPath._CHARACTER + ABPath.AB_VERSION; } }

    public static string _OCEAN = "ocean";
    public static string AB_OCEAN { get { return ABPath._OCEAN + ABPath.AB_VERSION; } }


    /// <summary>
    /// Fixed names with no version suffix applied; nothing in this class ties them to a particular
    /// bundle.
    /// </summary>
    public static readonly string HELP_POPUP = "help_popup";
    public static readonly string MAP = "map";
    public static readonly string CHARACTER_CHANGER = "characterchanger";
    public static readonly string CHARACTER_MANAGER = "charactermanager";
    public static readonly string TUTORIAL = "tutorial";

    public static readonly string FISHERY = "fishery";

    public static readonly string LOBBY_BG = "lobby01";

    public static readonly string FA_MATCHING = "fa_matching";
    public static readonly string FA_REWARD_POPUP = "fba_reward_popup";
    public static readonly string FA_HELP_POPUP = "fba_help_popup";

    public static readonly string SOUND = "0_sound";

    public static readonly string REVIEW_POPUP = "review_popup";
    public static readonly string ADDSLOTPOPUP = "addslotpopup";
    public static readonly string COMMON_MESSAGE_POPUP = "common_message_popup";
    public static readonly string COMMONPOPUP = "commonpopup";
    public static readonly string COMMONPOPUPITEM = "commonpopupitem";
    public static readonly string EXPPOPUP = "exppopup";
    public static readonly string ITEMBGMANAGER = "itembgmanager";

    public static readonly string LOADING = "loading";
    public static readonly string LOADING_ = "loading_";

    public static readonly string NEW_MESSAGE = "new_message";
    public static readonly string NEW_MESSAGE_POPUP = "new_message_popup";

    public static readonly string POPUPTYPEC = "popuptypec";

    public static readonly string QUESTCOMPLETESLIDEPOPUP = "questcompleteslidepopup";

    public static readonly string SETTINGPOPUP = "settingpopup";
    public static readonly string SLIDE_POPUP = "slide_popup";
    public static readonly string SPECIALITEMPOPUP = "specialitempopup";
    public static readonly string CHARACTERINFORMATIONPOPUP = "CharacterInformationPopup";
    public static readonly string ATTENDANCE = "attendance";
    public static readonly string AQUARIUM_EXTEN = "aquarium_exten";
    public static readonly string BOXINFO = "boxinfo";
    public static readonly string LANGUAGE_TEXT_DATA = "language_text_data";
    public static readonly string LEVEL_INFO = "level_info";
    public static readonly string STAGEDB = "stagedb";
    public static readonly string PACKAGE = "package";

    public static readonly string MAT_ROD_001 = "fc_rod_001_001";
    public static readonly string MAT_ROD_002 = "fc_rod_001_002";
    public static readonly string MAT_ROD_003 = "fc_rod_001_003";

    /// <summary>
    /// Scene name strings, each carrying a numeric prefix.
    /// </summary>
    public static readonly string LOBBY_SCENE = "2_lobby";
    public static readonly string GAME_SCENE = "4_game";
    public static readonly string LOBBY_SELECT_SCENE = "1_lobby_select";
}
