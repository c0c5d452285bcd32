/*
 * Sends the game screen's server requests and applies their replies to the UI and to the UserInfo
 * singleton: stage quests, mail checks, battle start and end, tournament records, battle rewards
 * and missions. Every request follows one pattern: it builds a string dictionary that carries the
 * access token, attaches an OnDone callback to a ServerRequest, reads the JSON STATUS field, and
 * acts mainly on status 0. A few other statuses have their own handling. Some calls chain:
 * CheckPost can go on to RequestViewStageQuest, and a successful battle start calls GMStart. The
 * rest of the file covers popups, vibration timing, HUD alpha and equip-slot mapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

namespace renrira
{
	public partial class GameManager : MonoBehaviour
    {
		/// <summary>
		/// Loads the quest list for the current stageSeq and fills the quest panel. The progress
		/// spinner shown here is stopped at the end of the callback for every result code.
		/// </summary>
		public void RequestViewStageQuest()
		{
			Statics.ShowProgress(ui.cg_popup.transform);

			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
			postData.Add(Param.STAGE_SEQ, this.stageInfo.stageSeq.ToString());

			ServerRequest sr = new ServerRequest(this, ui.cg_popup.transform);
			sr.isDoneCheckQuest = true;
			sr.OnDone = (WWW www, int resultCode) => {
				if( resultCode == NetworkData.RESULT_OK)
				{
					JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text.Trim());
					int status = -1;
					int.TryParse(jsonObj[Param.STATUS].ToString(), out status);
					switch(status)
					{
					case -1:
						break;
					case 0:
						JsonData currQuest = jsonObj[Param.QUEST_LIST];
						int tempIndex = 0;
						bool isCompleteReward = false;
						bool isShowDailyNewIcon = false;

						// The clear flag is reset before the list is read, so nothing from a
						// previous request carries over.
						ui.questInfo.isClear = false;

						for( int i=0; i<currQuest.Count; ++i)
						{
							MissionInfo missionInfo = new MissionInfo(currQuest[i]);

							// Type 7 goes to the main-quest widgets and type 1 to the stage-quest
							// widgets. Type 2 entries only feed the daily new icon. Any other type
							// is skipped.
							if( missionInfo.missionType == 7 )
							{//메인
								ui.questInfo.SetQuest(ui.questInfo.txtMainTitle, ui.questInfo.txtMainQuestCount, ui.questInfo.imgMainProgress, ui.questInfo.txtMainRewardName, ui.questInfo.imgMainRewardIcon, missionInfo);					
							}
							else if( missionInfo.missionType == 1 )
							{//스테이지
								ui.questInfo.SetQuest(ui.questInfo.txtStageTitle, ui.questInfo.txtStageQuestCount, ui.questInfo.imgStageProgress, ui.questInfo.txtStageRewardName, ui.questInfo.imgStageRewardIcon, missionInfo);					
							}
							else if( missionInfo.missionType == 2 )
							{//일일 퀘스트
								// The daily icon turns on when at least one daily quest is cleared
								// but not yet rewarded. Once one is found, later entries are not
								// checked.
								if(isShowDailyNewIcon == false)
								{
									if (missionInfo.isClear && missionInfo.isGetReward == false) {
										isShowDailyNewIcon = true;
									}
								}
								tempIndex++;
							}
						}

						ui.questInfo.SetDailyNewIcon(isShowDailyNewIcon);

						// The complete-reward block appears only when the reply has
						// CLEAR_STAGE_QUEST. Otherwise go_complete is switched off below.
						if(jsonObj.Keys.Contains(Param.CLEAR_STAGE_QUEST))
						{
							isCompleteReward = true;

							ui.questInfo.txt_completeRewardName.gameObject.SetActive(true);
							ui.questInfo.img_completeRewardIcon.gameObject.SetActive(true);

							JsonData tmpClearQuset = jsonObj[Param.CLEAR_STAGE_QUEST];
							int rewardSeq = int.Parse(tmpClearQuset[Param.REWARD_SEQ].ToString());
							int rewardCnt =  int.Parse(tmpClearQuset[Param.REWARD_CNT].ToString());

							// A reward seq missing from the item database skips the name and the icon.
							if( ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(rewardSeq))
							{
								ui.questInfo.txt_completeRewardName.text = ItemDatabase.Instance.GetAllItemDictionary()[rewardSeq].getPrintName();
								// For items of type 0 the name is replaced by the count plus the
								// localized "common_count" text. For example, a count of 500 shows
								// "500" followed by that text instead of the item name.
								if(ItemDatabase.Instance.GetAllItemDictionary()[rewardSeq].type==0) {
									ui.questInfo.txt_completeRewardName.text = rewardCnt.ToString() + CommonLocalizationText.Instance.GetTextFromId("common_count");
								}
								ui.questInfo.img_completeRewardIcon.sprite = ItemDatabase.Instance.GetAllItemDictionary()[rewardSeq].getIconSprite(1);
							}
						}

						if( isCompleteReward == true )
						{
							ui.questInfo.go_complete.SetActive(true);
						}
						else
						{
							ui.questInfo.go_complete.SetActive(false);
						}

						// The quest slot is only switched on, for single non-boss stages. It is
						// never switched off here.
						if(this.stageInfo.stageType == StageInfo.STAGE_TYPE.SINGLE && !this.stageInfo.isBoss) {
							ui.mySlotQuest.SetActive(true);
						}
						break;
					}
				}
				else if( resultCode == NetworkData.RESULT_ERROR )
				{
				}
				else if( resultCode == NetworkData.RESULT_TIMEOUT )
				{
				}

				Statics.StopProgress();
			};
			sr.GET(NetworkData.URL_VIEW_STAGE_M, postData);
		}

		/// <summary>
		/// Coroutine that shows the message popup for about 1.5 seconds, adding up Time.deltaTime
		/// each frame, and then hides it.
		/// </summary>
		public IEnumerator ShowReceiveCompletePopup()
		{
			float time = 0.0f;
			ui.messagePopup.SetActive(true);

			while(time < 1.5f)
			{
				time+=Time.deltaTime;
				yield return null;
			}

			ui.messagePopup.SetActive(false);
		}

		/// <summary>
		/// Closes the message popup early if it is still showing, and stops the coroutine by its
		/// name.
		/// </summary>
		public void OnClickReceiveCompletePopup()
		{
			if( ui.messagePopup.activeSelf == true )
			{
				StopCoroutine("ShowReceiveCompletePopup");
				ui.messagePopup.SetActive(false);
			}
		}

		public void TopbarUpdate()
		{
			TopHUDController.Instance.UpdateTopbarInfo();
		}

		/// <summary>
		/// Asks the server for the new-mail count and puts it on the top HUD. On a single, non-boss
		/// stage it then requests the stage quests, so those two requests run in that order.
		/// </summary>
		void CheckPost()
		{
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

			ServerRequest sr = new ServerRequest(this, ui.cg_popup.transform);
			sr.OnDone = (WWW www, int resultCode) => {
				if( resultCode == NetworkData.RESULT_OK)
				{
					JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text.Trim());
					int status = -1;
					int.TryParse(jsonObj[Param.STATUS].ToString(), out status);
					switch(status)
					{
					case -1:
						break;
					case 0:
						int checkPost = int.Parse(jsonObj[Param.CHECK_POST].ToString());
						TopHUDController.Instance.SetNewMail(checkPost);

						if(this.stageInfo.stageType == StageInfo.STAGE_TYPE.SINGLE) {
							if(!this.stageInfo.isBoss) {
								RequestViewStageQuest();
							}
						}
						else if( this.stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT )
						{
						}
						break;
					}
				}
				else if( resultCode == NetworkData.RESULT_ERROR )
				{
				}
				else if( resultCode == NetworkData.RESULT_TIMEOUT )
				{
				}
			};
			sr.POST(NetworkData.URL_CHECK_POST, postData);
		}

		/// <summary>
		/// Posts fixed values to the update-user endpoint: level 1, exp 0 and total exp 225. On any
		/// status the reply changes nothing on the client.
		/// </summary>
		void ChangeLevel()
		{
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
			postData.Add(Param.LEVEL, "1");
			postData.Add(Param.EXP, "0");
			postData.Add(Param.TOTAL_EXP, "225");

			ServerRequest sr = new ServerRequest(this, ui.cg_popup.transform);
			sr.OnDone = (WWW www, int resultCode) => {
				if( resultCode == NetworkData.RESULT_OK)
				{
					JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text.Trim());
					int status = -1;
					int.TryParse(jsonObj[Param.STATUS].ToString(), out status);
					switch(status)
					{
					case -1:
						break;
					case 0:
						break;
					}
				}
				else if( resultCode == NetworkData.RESULT_ERROR )
				{
				}
				else if( resultCode == NetworkData.RESULT_TIMEOUT )
				{
				}
			};
			sr.POST(NetworkData.URL_UPDATE_USER, postData);
		}

		/// <summary>
		/// Starts a battle on the server. isMaster decides which side takes USER_SEQ1: the master
		/// puts its own access token first and the other player's seq second, and a non-master does
		/// the reverse.
		/// </summary>
		public void RequestStartBattle(string otherSeq, bool isMaster)
		{
			Dictionary<string, string> postData = new Dictionary<string, string>();

			if(isMaster)
			{
				postData.Add(Param.USER_SEQ1, UserInfo.Instance().accessToken);
				postData.Add(Param.USER_SEQ2, otherSeq);
			}
			else
			{
				postData.Add(Param.USER_SEQ1, otherSeq);
				postData.Add(Param.USER_SEQ2, UserInfo.Instance().accessToken);
			}

			postData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

			// With zero or fewer tickets the request adds CASH=1.
			if(UserInfo.Instance().ticket <= 0)
			{
				postData.Add(Param.CASH, "1");
			}

			ServerRequest sr = new ServerRequest(this, ui.cg_popup.transform);
			sr.OnDone = (WWW www, int resultCode) => {
				if( resultCode == NetworkData.RESULT_OK)
				{
					JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text.Trim());
					int status = -1;
					int.TryParse(jsonObj[Param.STATUS].ToString(), out status);
					switch(status)
					{
					case -1:
						break;
					case 0:
						if(jsonObj.Keys.Contains(Param.TICKET))
						{
							int ticket = int.Parse(jsonObj[Param.TICKET].ToString());
							UserInfo.Instance().ticket = ticket;
						}

						// TICKET_DATE is read as milliseconds from now. For example, 60000 sets
						// hookEndDate one minute after the current UTC time. A value of 0 updates
						// hook_date but leaves hookEndDate as it was.
						if(jsonObj.Keys.Contains(Param.TICKET_DATE))
						{
							UserInfo.Instance().hook_date = ulong.Parse(jsonObj[Param.TICKET_DATE].ToString());
							if(UserInfo.Instance().hook_date > 0) {
								DateTime currDate = System.DateTime.UtcNow;
								UserInfo.Instance().hookEndDate = currDate.AddMilliseconds(UserInfo.Instance().hook_date);
							}
						}

						if(jsonObj.Keys.Contains(Param.CASH))
						{
							UserInfo.Instance().cash = int.Parse(jsonObj[Param.CASH].ToString());
						}

						TopHUDController.Instance.UpdateTopbarInfo();

						// The game starts only after the server accepts the battle and the top bar
						// has been refreshed with the new ticket and cash values.
						GMStart();

						break;
					}
				}
				else if( resultCode == NetworkData.RESULT_ERROR )
				{
				}
				else if( resultCode == NetworkData.RESULT_TIMEOUT )
				{
				}
			};
			sr.POST(NetworkData.URL_START_BATTLE, postData);
		}

		/// <summary>
		/// Stores the battle result fields and raises isSetBattleEndInfo. No request is sent from
		/// here.
		/// </summary>
		public void SetBattleEndInfo(string winnerSeq, string otherSeq, bool isMaster)
		{
			isSetBattleEndInfo = true;
			this.winnerSeq = winnerSeq;
			this.otherSeq = otherSeq;
			this.isMaster = isMaster;
		}

		/// <summary>
		/// Reports the end of a battle with the win flag (1 counts as a win), the fish caught, the
		/// special-attack count and the robbed chest items, then passes the server's result to
		/// resultManager.
		/// </summary>
		public void RequestFBAEnd(int win, int catchFish)
		{
			if(SoundManager.ins) SoundManager.ins.StopBgm();

			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
			postData.Add(Param.WIN, win.ToString());
			postData.Add(Param.CATCH_FISH, catchFish.ToString());
			postData.Add(Param.HISTORY_SEQ, UserInfo.Instance().searchHistorySeq.ToString());
			postData.Add(Param.SPECIAL_CNT, specialAtkCount.ToString());

			print("robberyCount - : " + robberyCount + ", " + fBARobberyItemList.Count + ", " + catchFish);

			// Each robbed item gets its own indexed key. For example, robberyCount 2 sends
			// CHEST_ITEM_LIST:0 and CHEST_ITEM_LIST:1. fBARobberyItemList must hold at least
			// robberyCount entries.
			for( int i=0; i<robberyCount; ++i)
			{
				postData.Add(Param.CHEST_ITEM_LIST + ":" + i.ToString(), fBARobberyItemList[i].ToString());
			}

			ServerRequest sr = new ServerRequest(this, ui.cg_popup.transform);
			sr.OnDone = (WWW www, int resultCode) => {
				print("resultcode : " + resultCode);

				if( resultCode == NetworkData.RESULT_OK)
				{
					JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text.Trim());
					int status = -1;
					int.TryParse(jsonObj[Param.STATUS].ToString(), out status);
					switch(status)
					{
					case -1:
						break;
					case 0:
						// A successful reply resets the retry counter that the 814 branch uses.
						fbaLockRetry = 0;

						FBAResultData data = new FBAResultData(jsonObj[Param.BATTLE_RESULT]);
						bool isWin = win == 1 ? true : false;

						if(isWin) UserInfo.Instance().winningStreak++;

						UserInfo.Instance().rankPoint = data.afterRp;
						// killFishCount comes from the local fBAGameManager count, not from the
						// server data.
						data.killFishCount = fBAGameManager.GetDeadFishCount();

						if(jsonObj.Keys.Contains(Param.CHEST_LIST))
						{
							List<ResultCardData> robberyItemData = new List<ResultCardData>();
							JsonData tempJsonData = jsonObj[Param.CHEST_LIST];

							for( int i=0; i<tempJsonData.Count; ++i)
							{
								ResultCardData cardData = new ResultCardData();
								cardData.itemSeq = int.Parse(tempJsonData[i][Param.ITEM_SEQ].ToString());
								cardData.itemCount = int.Parse(tempJsonData[i][Param.ITEM_COUNT].ToString());
								robberyItemData.Add(cardData);

								// Chest items with seq 1001 are also added straight to the user's
								// coin total. All chest items are still listed on the result
								// cards.
								if( cardData.itemSeq == 1001 )
									UserInfo.Instance().coin += cardData.itemCount;
							}

							resultManager.SetFBARobberyItemInfo(robberyItemData);
							data.robberyItemCount = tempJsonData.Count;
							print("fBAResultData.robberyItemCount ::: " + tempJsonData.Count);
						}

						resultManager.SetFBAResultData(data, isWin);

						//퍼스트 등급
						if(jsonObj.Keys.Contains(Param.ACHIEVE_REWARD))
						{
							JsonData _achieveReward = jsonObj[Param.ACHIEVE_REWARD];
							int _coin = 0;
							int _cash = 0;

							if(_achieveReward.Keys.Contains(Param.COIN))
							{
								_coin = int.Parse(_achieveReward[Param.COIN].ToString());
							}

							if(_achieveReward.Keys.Contains(Param.CASH))
							{
								_cash = int.Parse(_achieveReward[Param.CASH].ToString());
							}

							// Coin and cash stay 0 when ACHIEVE_REWARD lacks those keys. The grade
							// and the stored rankTier both take the tier after the battle.
							FBAFirstGradeData firstGradeData = new FBAFirstGradeData();
							firstGradeData.coin = _coin;
							firstGradeData.cash = _cash;
							firstGradeData.grade = data.afterTier;
							UserInfo.Instance().GetFBAInfo().rankTier = data.afterTier;

							resultManager.SetFBAFirstGradeData(firstGradeData);
						}

						resultManager.CheckPopup();

						for( int i=0; i<fBAFishList.Count; ++i)
						{
							fBAFishList[i].gameObject.SetActive(false);
						}

						// Tutorial step 8 moves on to step 9 only after the battle result has been
						// handled.
						if(UserInfo.Instance().tutorialStep == 8)
						{
							RequestUpdateStep(9);
						}

						break;
					// Status 814 sends the same request again with the same arguments, up to three
					// times in a row. After that, a further 814 does nothing.
					case 814:
						if(fbaLockRetry < 3) {
							fbaLockRetry++;
							RequestFBAEnd(win, catchFish);
						}
						break;
					}
				}
				else if( resultCode == NetworkData.RESULT_TIMEOUT )
				{
				}
			};

			sr.POST(NetworkData.URL_SET_FBA_END_M, postData);
		}
			
		/// <summary>
		/// 대결전 패배
		/// </summary>
		public void BattleLose()
		{
			
		}

		/// <summary>
		/// 대결전 시 상대방 접속 끊김
		/// </summary>
		public void BattleOtherDisconnect()
		{
			
		}

		public void SetBattleWaitingMode(bool isShow)
		{
			
		}

		/// <summary>
		/// Runs when a popup closes: it flags the stage new icon and plays the gold effect for the
		/// coins in the latest result data.
		/// </summary>
		public void OnCloseDelegate()
		{	
			ui.questInfo.SetStageNewIcon(true);
			ui.effectGetGold.ShowEffectGetGold(resultManager.resultData.coin);
		}

		/// <summary>
		/// After the gold effect, the queued popups are checked. During the equip-rod tutorial the
		/// top bar and slots are made fully opaque again, which also lets OnClickItemDelegate
		/// accept clicks, and the tutorial moves to its next step.
		/// </summary>
		public void OnCloseEffectGoldDelegate()
		{
			gamePopupManager.CheckAndShowPopup();

			//튜토리얼 중에 낚싯대 장착하고 오면 UI 원상복구 시킴.
			if(Statics.IsTutorial())
			{
				if(tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD)
				{
					ui.cg_topbar.alpha = 1f;
					ui.cg_mySlot.alpha = 1f;
					tutorialManager.SetEquipRodTutorialNextStep();
				}
			}
		}

		/// <summary>
		/// Shows a one-time popup when a level threshold is passed, using PlayerPrefs flags so that
		/// each content opening is announced only once.
		/// </summary>
		public void ContentsOpenPopup()
		{
			bool isOpend = false;
			string popupContent = string.Empty;
			bool isRoomPopup = false;

			// Levels are compared with "greater than", so the FBA popup first appears at level 7.
			// A player who jumps past several thresholds at once gets all their flags set, but
			// only the last message set here is shown.
			if(UserInfo.Instance().level > 6 && PlayerPrefs.GetInt(preferenceInfo.CONTENTS_OPEN_FBA, 0) == 0)
			{
				menuNew = true;
				PlayerPrefs.SetInt(preferenceInfo.CONTENTS_OPEN_FBA, 1);
				isOpend = true;
				popupContent = Localization.Instance.Get("common_fba_open");
				CheckMenuNew();
			}

			if(UserInfo.Instance().level > 16 && PlayerPrefs.GetInt(preferenceInfo.CONTENTS_OPEN_X3_MODE, 0) == 0)
			{
				PlayerPrefs.SetInt(preferenceInfo.CONTENTS_OPEN_X3_MODE, 1);
				isOpend = true;
				popupContent = Localization.Instance.Get("common_x3_mode_open");
				isRoomPopup = true;
			}

			if(UserInfo.Instance().level > 26 && PlayerPrefs.GetInt(preferenceInfo.CONTENTS_OPEN_BOSS, 0) == 0)
			{
				PlayerPrefs.SetInt(preferenceInfo.CONTENTS_OPEN_BOSS, 1);
				isOpend = true;
				popupContent = Localization.Instance.Get("common_boss_open");
			}

			// These exact-level checks only set the boss "new" flags in PlayerPrefs. They do not
			// trigger the popup.
			if(UserInfo.Instance().level == 27)
			{
				if(PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_01, 0) == 0)
				{
					PlayerPrefs.SetInt(preferenceInfo.BOSS_OPEN_NEW_01, 1);
				}
			}
			else if(UserInfo.Instance().level == 46)
			{
				if(PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_02, 0) == 0)
				{
					PlayerPrefs.SetInt(preferenceInfo.BOSS_OPEN_NEW_02, 1);
				}
			}
			else if(UserInfo.Instance().level == 61)
			{
				if(PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_03, 0) == 0)
				{
					PlayerPrefs.SetInt(preferenceInfo.BOSS_OPEN_NEW_03, 1);
				}
			}
			else if(UserInfo.Instance().level == 73)
			{
				if(PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_04, 0) == 0)
				{
					PlayerPrefs.SetInt(preferenceInfo.BOSS_OPEN_NEW_04, 1);
				}
			}
			else if(UserInfo.Instance().level == 86)
			{
				if(PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_05, 0) == 0)
				{
					PlayerPrefs.SetInt(preferenceInfo.BOSS_OPEN_NEW_05, 1);
				}
			}
			else if(UserInfo.Instance().level == 100)
			{
				if(PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_06, 0) == 0)
				{
					PlayerPrefs.SetInt(preferenceInfo.BOSS_OPEN_NEW_06, 1);
				}
			}

			if(isOpend)
			{
				PopupTypeC popup = PopupTypeC.Create(ui.cg_popup.transform);
				PopupTypeC.OnDialogSelect onSelect = (PopupTypeC.RESULT_TYPE resultType) =>
				{
					if(resultType== PopupTypeC.RESULT_TYPE.TOUCH)
					{
						popup.close();
					}
				};

				// The alert sprite is added whenever the x3 mode opened in this call, even if a
				// later threshold changed the message.
				if(isRoomPopup)
				{
					popup.SetItemSprite(AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "ic_alert_001"));
				}
				popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, popupContent, onSelect);
			}
		}

		public void CheckUnlockMapStage()
		{
			ui.unlockMapStagePopup.CheckUnlock();
		}

		/// <summary>
		/// Refreshes the skybox, starts the game and refreshes the top bar. The gold effect plays
		/// only when ShowQuestRewardPopup returns false.
		/// </summary>
		public void GameManagerStart()
		{
			skyboxScript.UpdateSkybox();
			GMStart();
			TopHUDController.Instance.UpdateTopbarInfo();

			if(!ui.questRewardPopup.ShowQuestRewardPopup())
			{
				ui.effectGetGold.ShowEffectGetGold(resultManager.resultData.coin);
			}

			if( SoundManager.ins != null )
			{
				SoundManager.ins.PlaySoundOntShot(sound.questComplete);
			}
		}

		//배경정보 변경
		private void OnChangeSky()
		{
			SetBgColor();

			SetCharacterColor();

			skyboxScript.SetOceanData(bgGameObject.transform.Find("Ocean").gameObject.GetComponent("Ocean") as Ocean);
		}

		public void BattleFishingStart()
		{
			
		}

		IEnumerator Enum_BattleRealAction()
		{
			yield return null;
		}

		IEnumerator Enum_BattleFailAction()
		{
			yield return null;
		}

		/// <summary>
		/// Loads the best and own tournament records and shows them with a unit that depends on the
		/// tournament type.
		/// </summary>
		void RequestTournamentInfo()
		{
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
			postData.Add(Param.TOURNAMENT_VIEW_SEQ, this.stageInfo.tournamentViewSeq.ToString());

			ServerRequest sr = new ServerRequest(this, ui.cg_popup.transform);
			sr.OnDone = (WWW www, int resultCode) => {
				if( resultCode == NetworkData.RESULT_OK)
				{
					JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text.Trim());
					int status = -1;
					int.TryParse(jsonObj[Param.STATUS].ToString(), out status);
					switch(status)
					{
					case -1:
						break;
					case 0:
						int tournamentInfoSeq = int.Parse(jsonObj[Param.TOURNAMENT_INFO_SEQ].ToString());
						// Both records default to "0" when the reply lacks FIRST or MY.
						int firstRecord = 0;
						int myRecord = 0;
						string firstRecordString = "0";
						string myRecordString = "0";

						if(jsonObj.Keys.Contains(Param.FIRST))
						{
							firstRecord = int.Parse(jsonObj[Param.FIRST].ToString());
							firstRecordString = firstRecord.ToString();
						}

						if(jsonObj.Keys.Contains(Param.MY))
						{
							myRecord = int.Parse(jsonObj[Param.MY].ToString());
							myRecordString = myRecord.ToString();
						}

						// The type is the info seq modulo 3. For example, seq 7 gives type 1,
						// which shows the cm unit, and only icon 1 of the three type icons stays
						// active.
						int tournamentType = tournamentInfoSeq % 3;

						for(int i = 0; i < 3; i++)
						{
							if( i == tournamentType )
								ui.tournamentUI.imageTypeIcon[i].gameObject.SetActive( true );
							else
								ui.tournamentUI.imageTypeIcon[i].gameObject.SetActive( false );
						}

						string extraInformation = string.Empty;
						switch( tournamentType )
						{
						case 0:extraInformation = "Pt";break;
						case 1:extraInformation = "cm";break;
						case 2:extraInformation = Localization.Instance.Get("common_unit_fish");break;
						}

						// 길이일 경우
						if(tournamentType == 1)
						{
							if( firstRecord > 0 )
								firstRecordString = FishInfo.ParseSizeStringToInteger( firstRecord );
							if( myRecord > 0 )
								myRecordString = FishInfo.ParseSizeStringToInteger( myRecord );
						}

						ui.tournamentUI.textTopRecord.text = firstRecordString + extraInformation;
						ui.tournamentUI.textMyRecord.text = myRecordString + extraInformation;

						break;
					}
				}
				else if( resultCode == NetworkData.RESULT_ERROR )
				{
				}
				else if( resultCode == NetworkData.RESULT_TIMEOUT )
				{
				}
			};

			sr.POST(NetworkData.URL_VIEW_INGAME_TOURNAMENT, postData);
		}

		/// <summary>
		/// Whatever state the popup canvas object was in, it ends up active before the popup is
		/// created under it. Touching the popup closes it and returns to the lobby.
		/// </summary>
		public void ShowSecretEndPopup(string message)
		{
			ui.cg_popup.gameObject.SetActive(false);
			ui.cg_popup.gameObject.SetActive(true);

			PopupTypeC popup = PopupTypeC.Create(ui.cg_popup.transform);
			PopupTypeC.OnDialogSelect onSelect = (PopupTypeC.RESULT_TYPE resultType) =>
			{
				if(resultType== PopupTypeC.RESULT_TYPE.TOUCH)
				{
					popup.close();
					OnClick_toLobby();
				}
			};

			popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, message, onSelect);
		}

		/// <summary>
		/// Status 0 stores the reply as the server data for the battle fish scene and then loads
		/// that scene, so the scene can read the data when it starts. Status 108 shows a confirm
		/// popup with empty text.
		/// </summary>
		public void RequestBattleReward()
		{
			Statics.ShowProgress(ui.cg_popup.transform);
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

			ServerRequest sr = new ServerRequest(this, ui.cg_popup.transform);
			sr.OnDone = (WWW www, int resultCode) => {
				if( resultCode == NetworkData.RESULT_OK)
				{
					JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text.Trim());
					int status = -1;
					int.TryParse(jsonObj[Param.STATUS].ToString(), out status);
					switch(status)
					{
					case -1:
						break;
					case 0:
						Statics.SetServerData(SeceneInfo.SECENE_BATTLE_FISH, jsonObj, false);
						Statics.LoadScene(SeceneInfo.SECENE_BATTLE_FISH, transform);
						break;
					case 108:
						string content = string.Empty;
						ShowConfirmPopup(content);
						break;
					}
				}
				else if( resultCode == NetworkData.RESULT_ERROR )
				{
				}
				else if( resultCode == NetworkData.RESULT_TIMEOUT )
				{
				}
				// The spinner stops for every result code, errors and timeouts too.
				Statics.StopProgress();
			};
			sr.POST(NetworkData.URL_VIEW_BATTLE_INFO, postData);
		}

		public void ShowConfirmPopup(string content)
		{
			PopupTypeC popup = PopupTypeC.Create(ui.cg_popup.transform);
			PopupTypeC.OnDialogSelect onSelect = (PopupTypeC.RESULT_TYPE resultType) =>
			{
				if(resultType== PopupTypeC.RESULT_TYPE.TOUCH)
				{
					popup.close();
				}
			};

			popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, content, onSelect);
		}

		/// <summary>
		/// Marks the game state as a server failure.
		/// </summary>
		public void ServerCancelDelegate()
		{
			state = State.ServerFAIL;
		}

		/// <summary>
		/// A duration of 0 returns without vibrating. Any other duration is cut to 20 percent
		/// before the Android call, so 30 ms becomes 6. repeat is not read.
		/// </summary>
		public void Vibration(int msec = 0, int repeat = 1)
		{
			if(msec == 0)
			{
				return;
			}

			msec = (int)(msec*0.2f);

			AndroidManager.GetInstance().AndroidCall("vibrate", "-1:0|" + msec);
		}

		/// <summary>
		/// While fighting, vibrates in pulses whose gap shrinks as the line tension rises: 450 ms
		/// by default, 250 above 0.4, 150 above 0.6 and 50 at 0.8 or more.
		/// </summary>
		public void RealTouchVibration(bool isStriking)
		{
			if(state == State.Fighting)
			{
				TimeSpan check = System.DateTime.UtcNow - vibStartTime;
				int vibTime = 450;
				if(ui.img_tensionSlide.fillAmount >= 0.8f)
				{
					vibTime = 50;
				}
				else if(ui.img_tensionSlide.fillAmount > 0.6f)
				{
					vibTime = 150;
				}
				else if(ui.img_tensionSlide.fillAmount > 0.4f)
				{
					vibTime = 250;
				}

				if(isBattleMode)
				{
					// An active buff 5 forces the 50 ms gap in both modes. dicBuff must contain
					// key 5.
					if(poManager.dicBuff[5].isBuff)
					{
						vibTime = 50;
					}
				}
				else
				{
					if(poManager.dicBuff[5].isBuff)
					{
						vibTime = 50;
					}
				}
					
				// A pulse fires only when more than the gap plus 30 ms has passed since the last
				// one. For example, at a tension of 0.7 that is more than 180 ms.
				if(check.TotalMilliseconds > vibTime+30)
				{
					vibStartTime = System.DateTime.UtcNow;
					Vibration(30, 1);
				}
			}
		}

		void CastingVibration()
		{
			AndroidManager.GetInstance().AndroidCall("vibrate", "-1:0|30|200|30|200|30");
		}

		/// <summary>
		/// Sets one alpha on the top bar, the slots and the tournament panel. Exactly 0 hides the
		/// buff info, and any other value shows it.
		/// </summary>
		void SetAlpha(float alpha)
		{
			ui.cg_topbar.alpha = alpha;
			ui.cg_mySlot.alpha = alpha;
			ui.tournamentUI.cg_tournamentMode.alpha = alpha;

			if(alpha == 0)
			{
				ui.go_buffInfo.SetActive(false);
			}
			else
			{
				ui.go_buffInfo.SetActive(true);
			}
		}

		/// <summary>
		/// Opens the mission screen after storing the reply as mission scene data. Whatever the
		/// result, the spinner stops and isMissionRequest goes back to false.
		/// </summary>
		void RequestViewMission()
		{
			Statics.ShowProgress(transform);
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
			
			ServerRequest sr = new ServerRequest(this, ui.cg_popup.transform);
			sr.OnDone = (WWW www, int resultCode) => {
				if( resultCode == NetworkData.RESULT_OK)
				{
					JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text.Trim());
					int status = -1;
					int.TryParse(jsonObj[Param.STATUS].ToString(), out status);
					switch(status)
					{
					case -1:
						break;
					case 0:
						ui.unlockMapStagePopup.CheckVisible(false);
						Statics.SetServerData(SeceneInfo.SECENE_MISSION, jsonObj, false);
						scenePopupControllers.missionController.ShowMission();
						break;
					case 103:
						break;
					}
				}
				else if( resultCode == NetworkData.RESULT_ERROR )
				{
				}
				else if( resultCode == NetworkData.RESULT_TIMEOUT )
				{
				}
				
				Statics.StopProgress();
				isMissionRequest = false;
			};
			sr.GET(NetworkData.URL_VIEW_QUEST_M, postData);
		}

		/// <summary>
		/// Ignores clicks unless the slot group is fully opaque, so slots faded by SetAlpha or the
		/// tutorial cannot open the detail popup.
		/// </summary>
		public void OnClickItemDelegate(ItemSlot itemSlot)
		{
			if(ui.cg_mySlot.alpha != 1)
			{
				return;
			}

			equipPopup.detailPopup.ShowItemInfo(itemSlot.itemInfo, scenePopupControllers.myRoomController, true, this);
		}

		/// <summary>
		/// The character colour is applied again after the costume change.
		/// </summary>
		public void ChangeCostume(Item item)
		{
			character.ChangeCostume(item, 1, true);
			SetCharacterColor();
		}

		public void UpdateEquipSlot(ItemInfo itemInfo, bool isClear)
		{
			int equipSlot = 0;

			switch((Item.ITEM_TYPE)itemInfo.item.type)
			{
				case Item.ITEM_TYPE.ROD:
					equipSlot = 0;
					break;
				case Item.ITEM_TYPE.LINE:
					equipSlot = 1;
					break;
				case Item.ITEM_TYPE.LURE:
					equipSlot = 2;
					break;
				case Item.ITEM_TYPE.COSTUME:
					equipSlot = 3;
					break;
				case Item.ITEM_TYPE.MASTER:
					equipSlot = 4;
					break;
				default:
					equipSlot = -1;
					break;
			}

			if(equipSlot != -1)
			{
				setItem(itemInfo, equipSlot, isClear);
			}
		}
	}
}
