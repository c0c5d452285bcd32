// The scenes' contents as the host knows them: each scene's root objects with the scripts that sit on them, and what
// the missing scene files would set on their scripts (the start and the tests both load scenes through this).
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene(SeceneInfo.SECENE_LOADING, typeof(LoadingManager));
		EngineHost.RegisterScene(SeceneInfo.SECENE_LOGIN, typeof(LoginController));
		// "TOUCH THE SCREEN" is hidden until the log-in shows it.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOGIN, "LoginController", """{ "txt_touchTheScreen": "../txt_touchTheScreen" }""");
		EngineHost.RegisterScene(SeceneInfo.SECENE_LOBBY_SELECT, typeof(CharacterSelectControllerNew));
		// The lobby's UI canvas sits on LobbyController's object (MyRoomController switches its render mode).
		EngineHost.RegisterScene(SeceneInfo.SECENE_LOBBY, new[] { typeof(LobbyController), typeof(Canvas) }, new[] { typeof(TopHUDController) });
		// The lobby's panels (shop, my room, ranking, friends, missions, mail, item making) and the rookie buff popup sit
		// beside it, hidden until it shows them.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "LobbyController", """
			{ "shop": "../shop", "myRoom": "../myRoom", "ranking": "../ranking", "friend": "../friend", "mission": "../mission",
			  "post": "../post", "make": "../make", "go_rookiePopup": "../go_rookiePopup" }
			""");
		// What the lobby's scene file sets on its panels: how many objects each Inspector list holds (the enums or
		// counts the scripts index them by), and where an object sits when the code shows or hides it by its parents.
		// My room: its tabs, each inventory grid inside its sub-tab panel, the stat rows; the temporary inventory beside
		// the room (which hides itself while it is open) and the tip in its own box.
		string myRoom = """
			  "bottomTabList": 3, "equipSubPanel": 3,
			  "inventoryGrid": [ "equipSubPanel0/inventoryGrid0", "equipSubPanel1/inventoryGrid1", "equipSubPanel2/inventoryGrid2" ], "equipSubTabList": 3, "go_tabNew": 3,
			  "equipItemSlotList": 5, "statusTextList": 13, "tempInventoryPopup": "../tempInventoryPopup", "textTip": "tipBox/textTip",
			  "skillInfo": { "skillSelectImage": 5, "skillLockIcons": 5, "anim_skillUp": 5, "txt_skillLevel": 5 } }
			""";
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "MyRoomController", "{ " + myRoom);
		// The item popup hides itself before opening its power-up, upgrade, compose and potion popups, which sit beside it;
		// the evolution level has its own row (the code hides the text's parents).
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "ItemDetailPopup", """
			{ "powerUpPopup": "../powerUpPopup", "upgradePopup": "../upgradePopup", "composePopup": "../composePopup",
			  "usePotionPopup": "../usePotionPopup",
			  "lineLureUi": { "txt_revolutionLevel": "revolutionRow/revolutionLevel/txt_revolutionLevel" } }
			""");
		// The decomposition progress bar sits beside the sell/decompose list.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "SellDecompositionListPopup", """{ "itemActionProgress": "../itemActionProgress" }""");
		// The power-up popup's three option texts each have their own row.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "ItemPowerUpPopup", """
			{ "optionTypeUI": { "textAfterRandomOption1": "option1Row/textAfterRandomOption1",
			  "textAfterRandomOption2": "option2Row/textAfterRandomOption2", "textAfterRandomOption3": "option3Row/textAfterRandomOption3" } }
			""");
		// Each tab's grid sits in its own scroll view.
		string missions = """
			{ "missionGrid": [ "scroll0/grid0", "scroll1/grid1", "scroll2/grid2", "scroll3/grid3", "scroll4/grid4" ],
			  "tabOnList": 5, "tabNewIcon": 5, "missionMarkIcon": 5 }
			""";
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "MissionControllerNew", missions);
		string shop = """
			{ "shopItemGrid": [ "scroll0/grid0", "scroll1/grid1", "scroll2/grid2", "scroll3/grid3", "scroll4/grid4", "scroll5/grid5", "scroll6/grid6" ],
			  "tabOnList": 7, "tabAnimator": 7 }
			""";
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "ShopController", shop);
		// Six map pages of five stage buttons; one boss marker per map; one popup per ClearState; the map name shown on its
		// own banner.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "MapController", """
			{ "coastStageObjectList": 5, "donghaiStageObjectList": 5, "ryukyuStageObjectList": 5, "boholStageObjectList": 5,
			  "palauStageObjectList": 5, "lordHoweStageObjectList": 5, "go_bossNewMap": 6, "clearTypePopup": 4,
			  "txtMapNamePopup": "mapNamePopup/txtMapNamePopup" }
			""");
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "FriendController", """{ "tabOnList": 3, "infoList": 3 }""");
		// Three collection tabs; six maps of four stage pages (the fish book has no page for a map's fifth stage).
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "FishBookControllerNew", """
			{ "go_collectionTabOnList": 3, "go_collectionUI": 3, "go_stagePage": 4, "go_stagePageNew": 4,
			  "tabMapOnList": 6, "tabMapNew": 6, "img_mapPercent": 6 }
			""");
		// The flash notice sits beside the notices (each opens the other).
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "NoticeController", """
			{ "noticeGrid": [ "scroll0/grid0", "scroll1/grid1" ], "buttonOnTab": 2, "flashNoticeController": "../flashNoticeController" }
			""");
		// Four weeks of seven days (the attendance table); five streak bonus rows.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "AttendanceController", """
			{ "buffInfos": 5, "weekTab": 4, "imageAttendanceReward": 7, "textItemName": 7, "cg_contents": 7, "today": 7,
			  "rewardAnim": 7, "go_complete": 7 }
			""");
		string post = """{ "postGrid": [ "scroll0/grid0", "scroll1/grid1", "scroll2/grid2" ], "tabOnList": 3, "tabNewIcon": 3, "tabAlertIcon": 3 }""";
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "PostControllerNew", post);
		// The gacha cards (the single draw's, a multi draw's card and its bonus card): five rarity stars for items, five
		// rank marks for fish.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "GachaOpenPopup", """
			{ "gachaItemSlotSingle": { "imageStars": 5, "imageRanks": 5 }, "gachaItemSlotList": [ { "imageStars": 5, "imageRanks": 5 } ],
			  "gachaItemSlotPlus": { "imageStars": 5, "imageRanks": 5 } }
			""");
		// The gacha result is a popup of the shop beside the buy popup (which hides when the purchase answers).
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "BuyItemInfo", """{ "gachaOpenPopup": "../gachaOpenPopup" }""");
		// The nickname check's result text sits in its own panel.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "ChangeNickNamePopup", """{ "textNickNameCheckResult": "resultPanel/textNickNameCheckResult" }""");
		// Three defence slots; the tip in its own box (several popups hide the tip's parent); the production popup
		// beside it (and beside the fishery, see FishTankManager).
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "FishTankManagementPopup", """
			{ "equipFishSlots": 3, "textTip": "tip/textTip", "fishManagementProducePopup": "../fishManagementProducePopup" }
			""");
		// The fish compose popup's base, material and result slots are three slots of its own.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "BattleFishComposePopup", """{ "itemSlot1": "itemSlot1", "itemSlot2": "itemSlot2", "itemSlot3": "itemSlot3" }""");
		// Three tank slots.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "FishTankDecoPopup", """{ "fishTankSlotList": 3 }""");
		// The fish popup hides itself before opening its power-up, transcend, upgrade and compose popups, which sit beside it,
		// as does its message popup (a field hidden in the Inspector that the scene still sets).
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "FishDetailPopup", """
			{ "powerUpPopup": "../powerUpPopup", "transcendPopup": "../transcendPopup", "upgradePopup": "../upgradePopup",
			  "composePopup": "../composePopup", "PopupTypeC": "../PopupTypeC" }
			""");
		// The power-up popup's three option texts each have their own row.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "FishPowerUpPopup", """
			{ "optionTypeUI": { "textAfterRandomOption1": "option1Row/textAfterRandomOption1",
			  "textAfterRandomOption2": "option2Row/textAfterRandomOption2", "textAfterRandomOption3": "option3Row/textAfterRandomOption3" } }
			""");
		// The make screen's rod and master recipe grids each sit in a scroll view of their own (the tab shows one); the
		// making progress sits beside the screen (it shows itself when an item is collected), and so does its own recipe
		// popup (the lobby's make screen and my room's each have one).
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "ItemMakeController", """
			{ "itemMakeRodGrid": "rodScroll/itemMakeRodGrid", "itemMakeMasterGrid": "masterScroll/itemMakeMasterGrid",
			  "itemActionProgress": "../itemActionProgress", "itemMakePopup": "../itemMakePopup" }
			""");
		// The flash notice's two package prices.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "FlashNoticeController", """{ "textFoxyPackagePrice": 2 }""");
		// The fishery's production popup sits beside the fishery (the lobby opens it while the fishery is hidden).
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "FishTankManager", """{ "ui": { "fishManagementProducePopup": "../fishManagementProducePopup" } }""");
		// The matching screen sits beside the FBA screen, which hides itself when a match is found.
		// The ticket popup sits beside it too, hidden with its two offers (buy premium currency, or pay with it).
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "FishBallAttackController", """
			{ "fbaMatchingController": "../fbaMatchingController", "go_ticketLackPopup": "../go_ticketLackPopup",
			  "go_buyRuby": "../go_ticketLackPopup/go_buyRuby", "go_rubyFBA": "../go_ticketLackPopup/go_rubyFBA" }
			""");
		// The settings popup's volume sliders run over the five volume steps and call their handlers when they move; the
		// graphics slider is off or on.
		string settings = """
			{ "sliderFX": { "maxValue": 5, "wholeNumbers": true, "onValueChanged": "OnValueChanged_FXVolume" },
			  "sliderBG": { "maxValue": 5, "wholeNumbers": true, "onValueChanged": "OnValueChanged_BGVolume" },
			  "sliderGraphic": { "wholeNumbers": true, "onValueChanged": "OnValueChanged_GraphicOption" } }
			""";
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "SettingController", settings);
		// A visited fishery (from the FBA log, the FBA screen's ranking or the ranking) sits beside the FBA log popup, hidden
		// until it shows.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_LOBBY, "FishTankFBALogPopup", """{ "enemyFisheryInfoManager": "../enemyFisheryInfoManager" }""");
		// The fight's scripts sit on GameManager's object (they find each other with GetComponent), with its seven sound
		// channels (GetComponents<AudioSource>, played by index 0..6); the rest are found in the scene with FindObjectOfType.
		EngineHost.RegisterScene(SeceneInfo.SECENE_GAME,
			new[] { typeof(renrira.GameManager), typeof(FishingControl), typeof(PoGameManager), typeof(PoleSkillManager), typeof(BattleFishSkillManager),
				typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource) },
			new[] { typeof(renrira.ResultManager) }, new[] { typeof(GamePopupManager) }, new[] { typeof(AmbientSoundManager) },
			new[] { typeof(SkyboxScript) }, new[] { typeof(WeatherManager) }, new[] { typeof(FishSwapHelper), typeof(FBAGameManager) },
			new[] { typeof(ScreenWater) }, new[] { typeof(Ocean) }, new[] { typeof(TopHUDController) }, new[] { typeof(Lure) },
			new[] { typeof(BossDebuff) });
		// The sea's foam particles that the ambient sound restarts with its foam sound.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "AmbientSoundManager", """{ "formParticle": 2 }""");
		// The dummy fish shown in the extreme event: a model under tr_ExtremeFish whose animation the script holds (it
		// swaps the model by destroying the animation's parent). The attack particles that fly down the line and the damage
		// texts they pop are pooled (one per hit in flight). Its object sits under the scene's game root, whose sounds it
		// mutes and under which it shows the progress. The tournament bar shows one of three type icons and grade icons.
		// The pause popup sits hidden in the game's popup layer, which is hidden too until the pause shows both.
		// The fish ball attack screen opens beside it, and a visited fishery too (the attack result visits one), and the
		// fishery of the game's menu. The boss's clear and fail panels are hidden until the boss fight's end shows one.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "GameManager", """
			{ "..": "GameRoot", "extremeFish": "tr_ExtremeFish/extremeFishModel/extremeFish", "attackPtcs": 5, "fishDamages": 5,
			  "ui": { "tournamentUI": { "imageTypeIcon": 3, "imageGradeIcon": 3 }, "gamePopup": "../gamePopup", "pausePopup": "../gamePopup/pausePopup",
			    "anim_boss_clear": "../anim_boss_clear", "anim_boss_fail": "../anim_boss_fail" },
			  "fishBallAttackController": "../fishBallAttackController",
			  "scenePopupControllers": { "enemyFisheryInfoManager": "../enemyFisheryInfoManager", "fishTankManager": "../fishTankManager" } }
			""");
		// The fishery's management popup (what the game's menu shows of it) sits beside it.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "FishTankManager", """{ "ui": { "fishTankManagementPopup": "../fishTankManagementPopup" } }""");
		// The fishing line is drawn in the scene from the pole end to the float.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "FishingControl", """{ "line": "line" }""");
		// My room opens in the game too, where the lobby is not there.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "MyRoomController", "{ \"lobbyController\": null, " + myRoom);
		// The in-game menu's shop, mail and missions: the same panels as the lobby's.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "ShopController", shop);
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "PostControllerNew", post);
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "MissionControllerNew", missions);
		// The fish ball attack screen: each ranking list's grid sits in its own scroll view; the matching screen and a
		// visited fishery (from its ranking or the attack's result) and the ticket popup with its two offers open beside it.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "FishBallAttackController", """
			{ "go_rankingListGrid": [ "scroll0/grid0", "scroll1/grid1", "scroll2/grid2" ], "fbaMatchingController": "../fbaMatchingController",
			  "enemyFisheryInfoManager": "../enemyFisheryInfoManager", "go_ticketLackPopup": "../go_ticketLackPopup",
			  "go_buyRuby": "../go_ticketLackPopup/go_buyRuby", "go_rubyFBA": "../go_ticketLackPopup/go_rubyFBA" }
			""");
		// The grade stamp is part of the landing screen (shown with it, not a popup of its own).
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "ResultManager", """{ "landingUI": { "fishGrade": "landingUI/fishGrade" } }""");
		// The fishery attack's bars: an icon, an hp bar and a beaten mark for each of the three fish.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "FBAGameManager", """{ "img_fishIcon": 3, "img_fishHp": 3, "go_dead": 3 }""");
		// Its two sounds: 0 the grade, 1 the effect.
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "FishGrade", """{ "audios": 2 }""");
		EngineHost.RegisterSceneData(SeceneInfo.SECENE_GAME, "SettingController", settings);
		EngineHost.RegisterScene(SeceneInfo.SECENE_FISH_TANK, typeof(FishTankManager));
	}
}
