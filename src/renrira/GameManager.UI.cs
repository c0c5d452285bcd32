/*
 * Holds Inspector-filled groups of GameManager's scene references: UI widgets, icon sprites, audio
 * clips, water particles and a camera offset. It also holds small helpers that pick one asset by
 * an integer code or copy mission, boss and FBA opponent data into those widgets. The
 * code-to-asset lookups return the first asset of their group for any code they do not know, so a
 * bad code shows a wrong asset rather than throwing. BossUI keeps state between calls:
 * SetBossHpInfo clears the box flags that GetBoxCount counts, and SetBossDebuff rebuilds the boss
 * buff flags. FBADefUserUI needs SetDefInfo, which empties its skill list, to run before
 * SetFbaFishSkillInfo, which appends to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

using System.Collections.Generic;

using UiEffect;

using System.Linq;			// EXTENSION for SELECTED LIST DATA SORTING
using LitJson;

namespace renrira
{
	public partial class GameManager : MonoBehaviour
	{
		/// <summary>
		/// Points the top HUD button back at the lobby handler; call it when the fish book closes
		/// so that button stops acting for the book.
		/// </summary>
		public void FishBookBackDelegate()
		{
			TopHUDController.Instance.SetButtonDelegate (OnClickTopButtonDelegate, SeceneInfo.SCREEN_LOBBY, false);
		}

		/// <summary>
		/// Serializable, so Unity shows these nested fields in the Inspector and saves them with
		/// the GameManager component; every field here is wired by hand in the scene.
		/// </summary>
		[Serializable]
		public class UI
		{
			public Transform canvasTransform;
			public Transform tr_myroom;
			// CANVAS GROUP ASSOCIATED WITH ANIMATION FOR FIGHTING PROCEEDINGS
			public CanvasGroup cg_fighting;
			public CanvasGroup cg_landing;
			public CanvasGroup cg_popup;
			public Canvas canvasFighting;

			public GameObject go_panel;
			public GameObject go_potions;
			public RectTransform fiverDummy;
			public RectTransform fiverDummyOn;
			public Image img_tensionArrow;
			public Animator animTensionArrow;

			public ItemSlot[] item_slots;

			//	CASTING SECTION [region START]
			public GameObject go_casting;
			public Image img_castingLeftSlide;
			public Image img_castingRightSlide;
			public RectTransform rect_castingEf;
			public Animator animCastingEf;
			public Animator animCastingMax;

			// TENSION SECTION [region START]
			public CanvasGroup cg_tension;
			public Image img_tensionSlide;
			public CanvasGroup cg_tensionLowImg1;
			public CanvasGroup cg_tensionLowImg2;
			public CanvasGroup cg_tensionHighImg1;
			public CanvasGroup cg_tensionHighImg2;
			public Animator anim_tensionHigh;
			public GameObject go_tensionHigh;
			public Animator anim_tensionLow;
			public GameObject go_tensionLow;

			public RectTransform rect_dummyPerfectEf;
			public Animator anim_dummyPerfectEf;
			public RectTransform rect_dummyGoodEf;
			public Animator anim_dummyGoodEf;
			public RectTransform rect_dummyOkEf;
			public Animator anim_dummyOkEf;
			// TENSION SECTION [region END]

			// EXCITING TIME SECTION [region START]
			public GameObject go_ExcitingTime;
			public Animator anim_excitingTime;
			public Animator anim_excitingTimeMaximum;
			public Image img_excitingSlide;
			public Image img_excitingSlideEf;
			public Animator anim_excitingSlideEf;
			public RectTransform rect_excitingEf;
			public Animator anim_excitingEf;
			// EXCITING TIME SECTION [region END]

			// FEVER TIME SECTION [region START]
			public GameObject go_feverGauge;
			public Image img_feverSlide;
			public RectTransform rect_feverEf;
			public GameObject go_feverMsg;

			public RectTransform rect_ExcitingCover;
			public Animator anim_feverReady;
			public Text txt_feverDirection;
			public Animator anim_feverDirection;
			public Animator anim_feverNice;
			public Animator anim_feverEf;
			public Animator anim_feverEfCenter;
			public Image img_feverBg;
			public Image img_screen;
			public Animator anim_dangerLine;
			public Animator animReelBtn;
			// FEVER TIME SECTION [region END]


			public CanvasGroup cg_topbar;
			public CanvasGroup cg_slotFolder;
			public CanvasGroup cg_mySlot;
			public GameObject mySlotQuest;
			public GameObject mySlotStageInfo;

			public GameObject go_buffInfo;
			public GameObject shop;
			public FishTankListPopup fishTankListPopup;

			public Transform boatAndCharacter;

			public GameObject failPopup;
			public GameObject failImage;
			public GameObject retryPopup;
			public Text textFailFishName;
			public Text txtRetryRuby;
			public Image imgFailFishImg;
			public GameObject retryFishBg;
			public Image[] failFishRarty;

			public GameObject gamePopup;
			public GameObject gamePopupBg;
			public GameObject buttonPause;
			public GameObject pausePopup;
			public GameObject toLobbyPopup;
			public Transform tr_fishGaugeInfoFolder;
			public GameObject go_fishGaugeInfo;
			public GameObject go_normal;
			public GameObject go_angry;
			public GameObject go_sturn;
			public GameObject go_dead;
			public GameObject go_lineLength;
			public Text txt_fishDistInfo;

			public Text txt_fishDistMaxInfo;
			public Outline outLineFishDistMaxInfo;			//	MAX LENGTH OUTLINE [GLOW]
			public GradientColor gra_fishDistMaxInfo;		//	MAX LENGTH GRADIENT COLOUR

			public Image img_fishHpInfo;
			public GameObject fightingUI;
			public GameObject messagePopup;
			public Text textMessage;
			public GameObject waterMove;
			public QuestInfo questInfo;
			public TournamentUI tournamentUI;
			public Text txtCombo;
			public Text txtCombo01;
			public Animator comboAnim;
			public ReelEvent reelEvent;
			public Animator anim_leftRightDirection;
			public Animator anim_upDirection;
			public Animator leftDirection;
			public Animator rightDirection;
			public Animator aniWater01;
			public Animator aniWater02;
			public Animator aniWater03;

			public GameObject go_caution;
			public GameObject go_landingSunLight;
			public Text txt_ExtremeDmg;
			public Animator anim_ExtremeSuccess;
			public Animator anim_BigFishDamage;
			public Animator anim_boss;
			public Animator anim_boss_clear;
			public Animator anim_boss_fail;
			public Transform tr_bossExitBtn;

			public LightningDmg lightningDmg;
			public TornadoDmg tornadoDmg;
			public Animator anim_electricBg;
			public Animator anim_lightningCloud;
			public Animator anim_lightning;
			public Animator anim_electricshock;
			public Animator anim_lightningDmg;
			public Animator anim_tornadoDmg;
			public Text txt_lightningDmg;
			public Text txt_tornadoDmg;

			public Animator anim_tournadoTension;
			public Image img_tournadoTension;
			public RectTransform rect_tournadoTensionArrow;

			public GameObject go_fBAfishs;
			public GameObject go_fBATotalDmg;
			public Text txt_fbaTotalDmg;
			public Animator anim_robEf;
			public Animator anim_robCard;
			/// <summary>
			/// The three-slot initializers below only set a default size; the array length saved in
			/// the Inspector replaces them when the component loads.
			/// </summary>
			public Animator[] anim_getRobCard = new Animator[3];
			public Image[] img_bossDropItem = new Image[3];
			public Image[] img_getRodCard = new Image[3];
			public GameObject go_getRodCard;
			public GameObject go_btn_back;

			public GameObject go_specialFishIcon;
			public GameObject go_rareFishInfoIcon;

			public Sprite sprite_rareFish;
			public Sprite sprite_normalFish;

			public QuestRewardPopup questRewardPopup;
			public UnlockMapStagePopup unlockMapStagePopup;

			public Transform tr_specialBuffGrid;

			public Dummy[] dummy = new Dummy[3];
			public DummyBuffDebuffAni[] dummyBuffDebuffAni = new DummyBuffDebuffAni[3];

			public PotionBuff[] potionBuff = new PotionBuff[5];

			public EventBuff[] eventBuff = new EventBuff[2];

			public GameObject go_tiedFish;
			public GameObject go_tiedWater;

			public EffectGetGold effectGetGold;
			public Transform tutorial_perfectLine;
			public GameObject go_light;
			public GameObject go_x3Mode;

			public Outline outline_fishDistInfo;	//	MAX LENGTH OUTLINE [GLOW]
			public GradientColor gra_fishDistInfo;	//	MAX LENGTH GRADIENT COLOUR

			public GameObject go_bigFishBuff;
			public Image img_bigFishBuff01;
			public Image img_bigFishBuff02;

			public Text txt_failText;
		}

		[Serializable]
		public class BuffDebuffIcon
		{
			public Sprite buff_01_criUp;
			public Sprite buff_02_atkUp;
			public Sprite buff_03_criDmgUp;
			public Sprite buff_04_addDmgUp;
			public Sprite buff_05_totalDmgUp;

			public Sprite debuff_01_fleeUp;
			public Sprite debuff_02_defUp;
			public Sprite debuff_03_hpUp;
			public Sprite debuff_04_dmgDown;
			public Sprite debuff_05_criDmgDown;
			public Sprite debuff_06_targetChangeDown;
			public Sprite debuff_07_allHpUp;
			public Sprite debuff_08_checkHpTargetChange;
			public Sprite debuff_09_doubleTargetImune;
			public Sprite debuff_10_jumpDmgImune;

			public Sprite special_01_lightning;
			public Sprite special_02_tornado;
			public Sprite special_03_smite;

			/// <summary>
			/// Codes 0 to 4 map to the five buff sprites in field order; any other code, including
			/// negatives, falls back to the critical-up sprite.
			/// </summary>
			public Sprite GetBuffIcon(int type)
			{
				switch (type) {
				case 0 :
					return buff_01_criUp;
				case 1 :
					return buff_02_atkUp;
				case 2 :
					return buff_03_criDmgUp;
				case 3 :
					return buff_04_addDmgUp;
				case 4 :
					return buff_05_totalDmgUp;
				default :
					return buff_01_criUp;
				}
			}

			/// <summary>
			/// Codes do not follow the field numbers: 1 returns debuff_03_hpUp and 2 returns
			/// debuff_06_targetChangeDown. Only seven of the ten debuff sprites can be reached
			/// here, and an unknown code returns the flee-up sprite.
			/// </summary>
			public Sprite GetDebuffIcon(int type)
			{
				switch (type) {
				case 0 :
					return debuff_01_fleeUp;
				case 1 :
					return debuff_03_hpUp;
				case 2 :
					return debuff_06_targetChangeDown;
				case 3 :
					return debuff_07_allHpUp;
				case 4 :
					return debuff_08_checkHpTargetChange;
				case 5 :
					return debuff_09_doubleTargetImune;
				case 6 :
					return debuff_10_jumpDmgImune;
				default :
					return debuff_01_fleeUp;
				}
			}

			/// <summary>
			/// 0 is lightning, 1 is tornado and 2 is smite; any other code returns the lightning
			/// sprite.
			/// </summary>
			public Sprite GetSpecialIcon(int type)
			{
				switch (type) {
				case 0 :
					return special_01_lightning;
				case 1 :
					return special_02_tornado;
				case 2 :
					return special_03_smite;
				default :
					return special_01_lightning;
				}
			}
		}

		[Serializable]
		public class MapInfo
		{
			public GameObject mapInfoUi;
			public Image[] grade;
			public Text txtMapName;
			public Text txtStage;
			public Image[] star;
		}

		/* 
		 *  DESCRIPTION
		 *   [0]	TYPE OF ICON ON TOURNAMENT	{ DINGHY | BOAT | YACHT }
		 *   [1]	RATING OF TOURNAMENT		{ A | B | C | D | E | F }
		 *   [2]	TYPE OF ICON ON TEXT_BANNER	{ 뗏목 | 나룻배 | 유람선 }
		 *   [3]	TIME
		 *   [4]	WORLD RECORD
		 *   [5]	PERSONAL RECORD
		 */
		[Serializable]
		public class TournamentUI
		{
			public CanvasGroup cg_tournamentMode;
			public Image[] imageTypeIcon;
			public Image[] imageGradeIcon;
			public Text txt_type;
			public Text textTournamentTime;
			public Text textTopRecord;
			public Text textMyRecord;
		}
			
		/// <summary>
		/// Widgets for the quest box, in three groups: main, stage and daily. SetQuest fills
		/// whichever main or stage group the caller passes in.
		/// </summary>
		[Serializable]
		public class QuestInfo
		{
			//title
			public Text txtMap;
			public Image imgArrow;
			public RectTransform rectQuestBox;
			public GameObject go_newIcon;

			//reward
			public Text txtMainTitle;
			public Image imgMainProgress;
			public Text txtMainQuestCount;
			public Text txtMainRewardName;
			public Image imgMainRewardIcon;
			public GameObject go_complete;
			public Text txt_completeRewardName;
			public Image img_completeRewardIcon;

			//stage
			public Text txtStageTitle;
			public Image imgStageProgress;
			public Text txtStageQuestCount;
			public Text txtStageRewardName;
			public Image imgStageRewardIcon;
			public GameObject go_stageNewIcon;

			//daily
			public Image[] imgDailyComplete;
			public Text[] txtDailyQuest;
			public GameObject go_dailyNewIcon;

			/// <summary>
			/// Sticky flag: SetQuest sets it to true and never back to false, so after one cleared,
			/// unclaimed mission it stays true until other code resets it.
			/// </summary>
			[HideInInspector]
			public bool isClear;

			// 보상창 표시 - Generation
			// 메인, 서브, 데일리 퀘스트
			public void SetQuest(Text txtMainTitle, Text txtQuestCount, Image imgProgress, Text txtRewardName, Image imgRewardIcon, MissionInfo mission)
			{
				// A mission counts as clear here only when it is cleared and its reward has not
				// been collected; a collected reward leaves isClear unchanged.
				if (!mission.isGetReward)
				{
					if (mission.isClear)
						isClear = true;
				}

				txtMainTitle.text = mission.GetMissionTitle();
				txtQuestCount.text = string.Format("{0}/{1}", mission.currentCount, mission.maxCount);
				// Float division gives the bar's fill fraction, e.g. 3 of 10 gives 0.3. A maxCount
				// of 0 yields Infinity or NaN instead of an exception.
				imgProgress.fillAmount = (float)mission.currentCount / (float)mission.maxCount;

				// The name and icon are written only when itemSeq is in the item dictionary. When
				// it is missing, they keep whatever they showed before.
				if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(mission.itemSeq))
				{
					txtRewardName.text = ItemDatabase.Instance.GetAllItemDictionary()[mission.itemSeq].getPrintName();
					// For items of type 0 the printed name is replaced by the amount plus the
					// localized count word, e.g. itemCount 500 shows "500" followed by that word.
					if (ItemDatabase.Instance.GetAllItemDictionary()[mission.itemSeq].type == 0)
					{
						txtRewardName.text = mission.itemCount.ToString() + CommonLocalizationText.Instance.GetTextFromId("common_count");
					}
					// The icon always comes from the item entry, even for type 0 items whose name
					// was replaced by an amount.
					imgRewardIcon.sprite = ItemDatabase.Instance.GetAllItemDictionary()[mission.itemSeq].getIconSprite(1);
				}
			}

			public void SetDailyNewIcon(bool isNew)
			{
				go_dailyNewIcon.SetActive(isNew);
			}

			public void SetStageNewIcon(bool isNew)
			{
				go_stageNewIcon.SetActive(isNew);
			}
		}

		[Serializable]
		public class ScenePopupControllers
		{
			public PostControllerNew postController;
			public MissionControllerNew missionController;
			public MyRoomController myRoomController;
			public FishTankManager fishTankManager;
			public EnemyFisheryInfoManager enemyFisheryInfoManager;
			public FishBookControllerNew fishBookController;
		}
			

		[Serializable]
		public class EquipItemPopup
		{
			public ItemDetailPopup detailPopup;
		}

		[Serializable]
		public class Sound
		{
			// UI ON BGM
			public AudioClip bgmLanding;
			public AudioClip bgmAward;
			public AudioClip bgmFail;
			public AudioClip bgmFever;

			// REEL APPEAR
			public AudioClip reelAppear;

			// SKILL BUTTON
			public AudioClip skPush;

			// SLIDE UPWARD ACTION
			public AudioClip uiCount;
			public AudioClip skPoint;

			// ON STAGE 1 TALLY
			public AudioClip uiLanding;

			// STAGE 1 SPECIAL
			public AudioClip fishStruggle;

			// STAGE 2 AUDIO TENSION DISPLAY GUAGE - TENSION ARROW
			public AudioClip castbar;
			public AudioClip pinMove;
			public AudioClip pinStop;

			// REEL OUT
			public AudioClip reelBt;

			// CAUTION ALARM => FISH ATTACKING
			public AudioClip caution;

			// WATER AND SEA
			public AudioClip seaFoam01;
			public AudioClip seaFoam02;

			// FIGHTING BBGM 01 - 02 - 03
			public AudioClip bgmFighting01;
			public AudioClip bgmFighting02;
			public AudioClip bgmFighting03;

			// BOSS FIGHTING SCREEN BACKGROUND
			public AudioClip bgmFightingBoss;

			// BOSS CLUEAR and FAIL
			public AudioClip bgmBossSuccess;
			public AudioClip bgmBossFail;

			// BOSS APPEAR
			public AudioClip BossAppear;

			// FBA MODE (UNIFIED SOUND)
			public AudioClip bgmFBASuccess;
			public AudioClip bgmFBAFail;

			// FISH TARGET SIGHT
			public AudioClip fishMark;

			// FBA SUCCESS SLIDE
			public AudioClip fbaSuccessSlide;

			// REWARD AWARDED
			public AudioClip questComplete;

			// EXCITING TIME JUMP ACTION
			public AudioClip landingJump;
			public AudioClip waterJump;
			public AudioClip waterSplash;
			public AudioClip AttackDown;
			
			// REEL ACTION
			public AudioClip rodSpool;		// REEL IN
			public AudioClip rodDraw;		// REEL PULL
			public AudioClip rodUnwind;		// REEL OUT

			// UI BUTTON CLICK
			public AudioClip uiStrike;
			
			// INGAME EVENT
			public AudioClip fishAtk;
			
			// NUMBER COUNTER
			public AudioClip dmgShow;
			public AudioClip criShow;
			
			// TRAP ALARM
			public AudioClip specialDmgShow;
			
			// POTION AND FISH SKILL
			public AudioClip buff;
			public AudioClip debuff;
			public AudioClip fishSkillShow;
			public AudioClip fishSkillHide;
			
			// TENSION
			public AudioClip dummyOn;
			public AudioClip excitingGaugeFull;
			public AudioClip tensionCaution;

			// FEVER MODE
			public AudioClip feverStart;
			public AudioClip feverEnd;
				
			// UI CONFIRM
			public AudioClip reelOn;
				
			// ROD THROW
			public AudioClip rodThrow01;
			public AudioClip rodThrow02;
			public AudioClip waterPlop;
			
			// FISH BITE
			public AudioClip fishBite;

			// CHARACTER STRUGGLE
			public AudioClip characterBite;
			
			// CHARACTER DOUBLE CATCH NORMAL SUCCESS
			public AudioClip fail;
			public AudioClip nice;
			public AudioClip great;
			public AudioClip excellent;
			public AudioClip clap;
			public AudioClip fail_man;
			public AudioClip fail_woman;

			// TOURNAMENT TROPHY APPEAR
			public AudioClip uiEvent;

			// NEW RECORD POPUP
			public AudioClip uiMedal;

			// NUMBER COUNTER
			public AudioClip uiCounting;
			public AudioClip uiCountingEnd;

			// TOURNAMENT POINT REWARD
			public AudioClip uiGrade;
			public AudioClip uiGradeEf;
							
			// FIGHTING TIME OUT
			public AudioClip fishingFail;

			// TRAP SKILL (LIGHTNING and TORNADO)
			public AudioClip lightning;
			public AudioClip electricshock;
			public AudioClip wind;
			public AudioClip windHit;
			
			// FBA MODE AND BOSS MODE
			public AudioClip robberyItem;

			// TOURNAMENT NEW RECORD
			public AudioClip worldRecord;

			// FAILED AUDIO CONFIRMED
			public AudioClip fishDead;

			// BOSS CLEAR SPOT
			public AudioClip bossClearSlide;

			// DUMMY ABSENCE
			public AudioClip dummyMiss;

			// SMITE READY and SMITE CONFIRMED
			public AudioClip smiteSuccess;
			public AudioClip attackMiss;
			public AudioClip bossJump;
			public AudioClip fishingSmash;

			// FIGHTING BGM BY TYPE
			public AudioClip bgmFighting(int type)
			{
				// Picks the fighting track by type: 0, 1 and 2 map to the three tracks, and any
				// other value uses the first.
				switch (type) {
				case 0 :
					return bgmFighting01;
				case 1 :
					return bgmFighting02;
				case 2 :
					return bgmFighting03;
				default :
					return bgmFighting01;
				}
			}

			/// <summary>
			/// Character 1 gets the male fail voice; every other value, including 0, gets the
			/// female one.
			/// </summary>
			public AudioClip voidFail(int selCharacter)
			{
				return selCharacter == 1 ? fail_man : fail_woman;
			}
		}

		/*
		 * 물결튐
		 * 일반 물결움직임
		 * 일반 발악 점프
		 * 일반 발악
		 * 일반 발악 텐션 감소
		 * 보스 발악 점프
		 * 보스 발악
		 * 보스 발악 텐션 감소
		 * 일반 소용돌이
		 * 바람
		 */

		[Serializable]
		public class WaterPtcs
		{
			public ParticleSystem jump;
			public ParticleSystem plop;
			public ParticleSystem moveNomal;
			public ParticleSystem moveBoss;
			public ParticleSystem nomalJump;
			public ParticleSystem nomalDown;
			public ParticleSystem nomalAttackDown;
			public ParticleSystem bossJump;
			public ParticleSystem bossDown;
			public ParticleSystem bossAttackDown;
			public ParticleSystem rain1;
			public ParticleSystem rain2;
			public ParticleSystem wind4;
			public ParticleSystem wind5;
			public ParticleSystem wind10;
			public ParticleSystem wind10Add;
			public ParticleSystem tornado;
			public ParticleSystem tornadoHit;
			public ParticleSystem electricShock;
			public Transform tr_tornado;
		}

		[Serializable]
		public class CamOffset
		{
			/// <summary>
			/// Default camera position offset; the Inspector value overrides this initializer once
			/// the component has been saved.
			/// </summary>
			public Vector3 defalutPosOffset = new Vector3(-0.010f, 1.330f, -0.03199187f);
			public Vector3 defalutAngOffset;
		}

		[Serializable]
		public class CastingMsgs
		{
			// MANAGED UI HUD
			public GameObject msgUI;
			public Animator castingAnim;
			public GameObject nice;
			public GameObject good;
			public GameObject great;
			public GameObject excellent;
			public CastingPotionBuff castingBuff;
			public Text textUseHooks;
			public Animator hookAnim;
			public CastingPotionBuff[] potionBuffs;

			/// <summary>
			/// Hides the message root, the four rating messages, the casting buff and every potion
			/// buff icon, so the next cast starts with nothing visible. potionBuffs must contain no
			/// null entries.
			/// </summary>
			public void Init()
			{
				msgUI.SetActive(false);
				nice.SetActive(false);
				good.SetActive(false);
				great.SetActive(false);
				excellent.SetActive(false);
				castingBuff.gameObject.SetActive(false);
				
				for (int i = 0; i < potionBuffs.Length; i++)
				{
					potionBuffs[i].gameObject.SetActive(false);
				}

			}
		}

		[Serializable]
		public class BattlePrefab
		{
			public GameObject battleWaitingUIPrefab;
		}

		[Serializable]
		public class BossUI
		{
			public GameObject go_hpInfo;
			public Text txt_bossName;
			public Image img_boss;
			public RectTransform rect_bossHp;

			public Image img_bossHp01;
			public Image img_bossHp02;
			public Image img_bossHp03;
			public GameObject go_buff01;
			public GameObject go_buff02;
			public Image img_bossBuff01;
			public Image img_bossBuff02;

			public RectTransform rect_spot;
			public RectTransform rect_itemBox;
			public Animator anim_spot;

			public Animator anim_itemBox;

			public Animator anim_fishHit;

			public GameObject go_boxInfo;

			public Animator anim_box01;
			public Animator anim_box02;
			public Animator anim_box03;
			
			/// <summary>
			/// Kept from the last SetBossHpInfo call; nothing else in this class reads it.
			/// </summary>
			FishInfo fishInfo;

			/// <summary>
			/// The three box flags are cleared by SetBossHpInfo, set by other code and counted by
			/// GetBoxCount.
			/// </summary>
			[HideInInspector]
			public bool isGetBox01;
			[HideInInspector]
			public bool isGetBox02;
			[HideInInspector]
			public bool isGetBox03;

			/// <summary>
			/// Boss buff flags, rebuilt by SetBossDebuff; at most two of them are true at once.
			/// </summary>
			[HideInInspector]
			public bool isBossDefUp;
			[HideInInspector]
			public bool isBossDmgDown;
			[HideInInspector]
			public bool isBossCriDown;
			[HideInInspector]
			public bool isBossHpUp;
			[HideInInspector]
			public bool isBossAddDmgImmune;
			[HideInInspector]
			public bool isBossAtkDown;
			[HideInInspector]
			public bool isBossFleeUp;

			/// <summary>
			/// Run once per boss fight. The sprite name pads mapId to two digits, so map 3 loads
			/// "boss_img_03".
			/// </summary>
			public void SetBossHpInfo(FishInfo fishInfo, int mapId)
			{
				this.fishInfo = fishInfo;
				string bossIcon = string.Format("boss_img_{0:00}", mapId);
				img_boss.sprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, bossIcon);
				txt_bossName.text = Localization.Instance.Get("fish_" + fishInfo.fishSeq);
				// The three HP bar images start at 1, 0.7 and 0.4 fill, and only the first is
				// shown; showing the other two is left to the callers.
				img_bossHp01.fillAmount = 1;
				img_bossHp02.fillAmount = 0.7f;
				img_bossHp03.fillAmount = 0.4f;
				img_bossHp01.gameObject.SetActive(true);
				img_bossHp02.gameObject.SetActive(false);
				img_bossHp03.gameObject.SetActive(false);

				// Resets the box flags so GetBoxCount starts from zero for the new fight.
				isGetBox01 = false;
				isGetBox02 = false;
				isGetBox03 = false;
			}

			/// <summary>
			/// Every flag is cleared first, so buffs from an earlier boss never carry over.
			/// </summary>
			public void SetBossDebuff(int buffCount, int buff01, int buff02)
			{
				isBossDefUp = false;
				isBossDmgDown = false;
				isBossCriDown = false;
				isBossHpUp = false;
				isBossAddDmgImmune = false;
				isBossAtkDown = false;
				isBossFleeUp = false;

				// The second buff is applied only when buffCount is exactly 2. Any other count,
				// including 0, hides that slot and skips buff02.
				if (buffCount == 2)
				{
					img_bossBuff02.sprite = BossDebuff.Instance.GetBossbuffSprite(buff02);
					go_buff02.SetActive(true);
					SetBuff(buff02);
				}
				else
				{
					go_buff02.SetActive(false);
				}
				
				// The first buff slot is filled and shown whatever buffCount is, so even a count
				// of 0 shows buff01. If both codes are equal, one flag is set.
				img_bossBuff01.sprite = BossDebuff.Instance.GetBossbuffSprite(buff01);
				SetBuff(buff01);

				go_buff01.SetActive(true);
			}

			/// <summary>
			/// Maps a buff code from 0 to 6 to one flag. Any other code sets nothing, though its
			/// sprite is still shown by the caller.
			/// </summary>
			void SetBuff(int buff)
			{
				switch (buff) {
				case 0 :
					isBossDefUp = true;
					break;
				case 1 :
					isBossDmgDown = true;
					break;
				case 2 :
					isBossCriDown = true;
					break;
				case 3 :
					isBossHpUp = true;
					break;
				case 4 :
					isBossAddDmgImmune = true;
					break;
				case 5 :
					isBossAtkDown = true;
					break;
				case 6 :
					isBossFleeUp = true;
					break;
					
				}
			}

			/// <summary>
			/// Returns 0 to 3, one for each box flag set since the last SetBossHpInfo.
			/// </summary>
			public int GetBoxCount()
			{
				int count = 0;

				if (isGetBox01) count++;
				if (isGetBox02) count++;
				if (isGetBox03) count++;

				return count;
			}
		}

		[Serializable]
		public class BossManager
		{
			public Text txt_region;
			public Text txt_bossName;
			public Text txt_clearBossName;
			public GameObject[] go_bossFish = new GameObject[6];
			public GameObject[] go_clearFish = new GameObject[6];

			public GameObject go_retryBtn;

			public Image[] img_itemIcon = new Image[3];

			/// <summary>
			/// map is 1-based: map 2 turns on index 1 in both fish arrays and hides all others. A
			/// map outside 1 to go_bossFish.Length hides every boss fish.
			/// </summary>
			public void SetBossInfo(int map, int level, string fishName)
			{
				string mapName = string.Empty;
				mapName = MapStageName.Instance.GetMapName(map);

				// The localized template receives the map name. The clear banner text joins the
				// region text and the "LV.level name" text with a space, so it must be built after
				// both.
				txt_region.text = string.Format(Localization.Instance.Get("game_map_boss_s"), mapName);
				txt_bossName.text = string.Format("LV.{0} {1}", level, fishName);
				txt_clearBossName.text = txt_region.text + " " + txt_bossName.text;

				// The loop runs over go_bossFish's length and indexes go_clearFish the same way,
				// so go_clearFish needs at least as many entries.
				for (int i = 0; i < go_bossFish.Length; i++)
				{
					bool b = false;
					if(i == map -1)
						b = true;
					go_bossFish[i].SetActive(b);
					go_clearFish[i].SetActive(b);
				}
			}

			public void SetBossItem()
			{
			}
		}

		[Serializable]
		public partial class FBADefUserUI
		{
			public GameObject go_fBADefaultUserUI;
			public RectTransform rect_fBABox;
			public Image img_arrow;
			public Text txt_name;
			public Text txt_defPercent;
			public Text txt_hpPercent;
			public Text txt_fishSkill;

			public Transform tr_selectSkill;

			/// <summary>
			/// Icon slots for the opponent's fish skills; SetFbaFishSkillInfo fills them in order,
			/// using skillCount as the index.
			/// </summary>
			public Image[] img_fishSkill = new Image[6];

			int skillIndex;
			int skillCount;

			/// <summary>
			/// Printed skill names, kept in the same order as the icon slots filled for them;
			/// InitSkillSet shows entry 0.
			/// </summary>
			[HideInInspector]
			public List<string> fishSkillList = new List<string>();

			// 대결 유저 정보 display setting 
			public void SetDefInfo(FBADefUserInfo info)
			{
				txt_name.text = string.Format(Localization.Instance.Get("fba_other_fishtank"), info.nickName);
				txt_defPercent.text = string.Format("{0}%", info.defPercent.ToString());
				txt_hpPercent.text = string.Format("{0}%", info.hpPercent.ToString());

				go_fBADefaultUserUI.SetActive(true);

				fishSkillList.Clear();
			}

			// 물고기 스킬 display setting 
			public void SetFbaFishSkillInfo(FBAFishInfo fishInfo)
			{
				string path = string.Empty;
				
				for (int i = 0; i < fishInfo.fishSkillList.Count; i++)
				{
					// Skills with content type 0 are skipped: they add no name, no icon and do not
					// advance skillCount.
					if (fishInfo.fishSkillList[i].wContentType != 0)
					{
						fishSkillList.Add(fishInfo.fishSkillList[i].getPrintName(fishInfo.tier, fishInfo.rarity, fishInfo.level));
						
						// The icon is stored on an ItemOption prefab in an asset bundle, so a
						// throwaway copy is instantiated to read iconSprite and then destroyed.
						path = "ItemOption_" + fishInfo.fishSkillList[i].wOptionID;
						GameObject go = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_ITEM_OPTION, path);
						GameObject instance = GameObject.Instantiate(go);
						ItemOption itemOption = instance.GetComponent("ItemOption") as ItemOption;
						if (itemOption != null)
						{
							img_fishSkill[skillCount].sprite = itemOption.iconSprite;
						}
						GameObject.Destroy(instance);
						
						// Advances to the next icon slot even when the prefab had no ItemOption
						// and the slot kept its old sprite, so names and slots stay in step.
						skillCount++;
					}
				}
				
				InitSkillSet();
			}

			/// <summary>
			/// Does nothing while the list is empty; otherwise it selects the first skill.
			/// </summary>
			public void InitSkillSet()
			{
				if (fishSkillList.Count > 0)
				{
					txt_fishSkill.text = fishSkillList[0];
					// Moves the selection marker under the first icon. Setting parent keeps the
					// world position, so scale and local position are reset to put the marker on
					// that icon at its own size.
					tr_selectSkill.parent = img_fishSkill[0].transform;
					tr_selectSkill.localScale = Vector3.one;
					tr_selectSkill.localPosition = Vector3.zero;
				}
			}
		}
	}
}
