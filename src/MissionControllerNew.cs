/*
 * Drives a tabbed mission screen. ShowMission builds slot objects from cached server quest data
 * into five grids (daily, weekly, monthly, challenge, event). The daily, weekly and monthly
 * completion quests are kept apart in three fields that feed a progress bar. Tapping a slot or the
 * progress reward button posts a reward claim; the response handler credits rewards to the user,
 * updates the slot or completion record, merges changed quests into the mission database, and
 * refreshes sort order, progress and per-tab badges. ScreenBack destroys every slot, hands the top
 * HUD back to the lobby or game controller and deactivates the screen, so ShowMission must run
 * again to rebuild it.
 */
using System;
using System.Collections.Generic;
using renrira;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MissionControllerNew : MonoBehaviour {

	public GameObject missionInfoPrefab;
	/// <summary>
	/// Each grid's parent holds the ScrollRect and is shown and hidden together with it; slots of
	/// mission type t are placed under grid t - 2.
	/// </summary>
	public GameObject[] missionGrid;	// 0 : daily, 1 : weekly, 2 : monthly
	public GameObject[] tabOnList;  // dim on
	/// <summary>
	/// Per-tab badge, lit by CheckMissionComplete when a slot in the matching grid is cleared but
	/// its reward has not been taken.
	/// </summary>
	public GameObject[] tabNewIcon;

	private Dictionary<string, MissionInfo> missionDictionary = new Dictionary<string, MissionInfo>();
	public GameObject missionProgress;
	public GameObject challengeProgress;
	/// <summary>
	/// Index of the visible tab; it indexes missionGrid, tabOnList and tabNewIcon and picks the
	/// completion record in reward handling.
	/// </summary>
	private int missionType;
	
	/// <summary>
	/// Completion records for the daily, weekly and monthly goals, set by SetMissionList or by a
	/// reward response's changed list. They never get slots of their own, and ProgressSetting needs
	/// them set before it reads them.
	/// </summary>
	private MissionInfo dailyComplete;
	private MissionInfo weeklyComplete;
	private MissionInfo monthlyComplete;

	public Text progressCount;
	public Image progress;
	public GameObject rewardButton;

	public Image imgRewardIcon;
	public Text txtRewardText;

	private LobbyController lobbyController;
	private GameManager gameManager;
	/// <summary>
	/// Slot whose own reward claim is in flight; OnClickItemDelegate sets it and every reward
	/// response clears it.
	/// </summary>
	private MissionSlot missionSlot;
	/// <summary>
	/// Chooses the reward-response branch: true for the current tab's progress-bar reward, false
	/// for a single slot.
	/// </summary>
	private bool isCompleteMission = false;

	public Sprite[] missionMarkIcon;

	private void Awake()
	{
	}

	public void SetLobbyController(LobbyController lobbyController)
	{
		this.lobbyController = lobbyController;
	}

	public void SetGameManager(GameManager gameManager)
	{
		this.gameManager = gameManager;
	}

    public void ShowMission()
	{
		// Cleared so the next ScreenBack runs its teardown again.
		isBack = false;
		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MISSION, true);

		// Loops start at 1 because index 0, the daily tab, is the one shown by default below.
		for (int i = 1; i < missionGrid.Length; i++) {
			missionGrid [i].SetActive (false);
			missionGrid [i].transform.parent.gameObject.SetActive (false);
		}

		for (int i = 1; i < tabOnList.Length; i++) {
			tabOnList [i].SetActive (false);
		}

		// tab Default Setting
		missionType = (int)MARK_TYPE.DAILY;
		missionGrid [missionType].SetActive (true);
		missionGrid [missionType].transform.parent.gameObject.SetActive (true);

		tabOnList [missionType].SetActive (true);

		missionProgress.SetActive (true);
		challengeProgress.SetActive (false);

		//캐싱되있는 정보 제거.
		missionDictionary.Clear ();
		MissionDatabase.Instance.GetMissionInfoDictionary().Clear();
		
		// SetMissionList writes into the database dictionary while SetMissionInfo reads
		// missionDictionary, so slots are built from the entries reached through this reference.
		missionDictionary = MissionDatabase.Instance.GetMissionInfoDictionary();
		SetMissionList();

		progress.fillAmount = 0.0f;
		// Reads dailyComplete, so it must follow SetMissionList.
		ProgressSetting(0);

		// No argument, so every tab's badge is recomputed.
		CheckMissionComplete();
		this.gameObject.SetActive(true);
	}

	private void Update()
	{
		// Unity reports the Android back key as Escape, so either key closes the screen.
		if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
		{
			ScreenBack();
		}
	}

	public void OnClickTab(int type)
	{
		// Grid and highlight change only for a different tab, but the progress panel below is
		// refreshed even when the same tab is tapped again.
		if (type != missionType) {
			missionGrid [missionType].SetActive (false);
			missionGrid [missionType].transform.parent.gameObject.SetActive (false);
			tabOnList [missionType].SetActive (false);

			missionType = type;
			missionGrid [missionType].SetActive (true);
			missionGrid [missionType].transform.parent.gameObject.SetActive (true);
			tabOnList [missionType].SetActive (true);
		}

		// Completion tabs show their own record's progress, the challenge tab shows the challenge
		// panel, and the literal 4 (the event grid) hides both panels.
		switch (type) {
			case (int)MARK_TYPE.DAILY:
			case (int)MARK_TYPE.WEEKLY:
			case (int)MARK_TYPE.MONTHLY:
				ProgressSetting (type);
				break;
			case (int)MARK_TYPE.CHALLENGE:
				missionProgress.SetActive (false);
				challengeProgress.SetActive (true);
				break;
			case 4:
				missionProgress.SetActive (false);
				challengeProgress.SetActive (false);
				break;
		}
	}

	/// <summary>
	/// Fills the progress bar, percent text and reward preview from the completion record of tab
	/// type. Any other type leaves count and maxCount at 0, so the reward button is hidden.
	/// </summary>
	public void ProgressSetting(int type)
	{
		float value = 0;
		int count = 0;
		int maxCount = 0;
		bool isReward = false;

		switch (type) {
			case (int)MARK_TYPE.DAILY:
				// Example: currentCount 3 and maxCount 5 give value 0.6, a 0.6 fill and the text
				// "60%".
				value = (float)dailyComplete.currentCount / (float)dailyComplete.maxCount;
				count = dailyComplete.currentCount;
				maxCount = dailyComplete.maxCount;
				isReward = dailyComplete.isGetReward;
				// The reward icon and name change only when the record's item is in the item
				// catalog; otherwise the previous tab's preview stays.
				if(ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(dailyComplete.itemSeq))
				{
					imgRewardIcon.sprite = ItemDatabase.Instance.GetAllItemDictionary()[dailyComplete.itemSeq].getIconSprite(1);
					txtRewardText.text = ItemDatabase.Instance.GetAllItemDictionary()[dailyComplete.itemSeq].getPrintName();
				}

				break;
			case (int)MARK_TYPE.WEEKLY:
				value = (float)weeklyComplete.currentCount / (float)weeklyComplete.maxCount;
				count = weeklyComplete.currentCount;
				maxCount = weeklyComplete.maxCount;
				isReward = weeklyComplete.isGetReward;
				if(ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(weeklyComplete.itemSeq))
				{
					imgRewardIcon.sprite = ItemDatabase.Instance.GetAllItemDictionary()[weeklyComplete.itemSeq].getIconSprite(1);
					txtRewardText.text = ItemDatabase.Instance.GetAllItemDictionary()[weeklyComplete.itemSeq].getPrintName();
				}
				
				break;
			case (int)MARK_TYPE.MONTHLY:
				value = (float)monthlyComplete.currentCount / (float)monthlyComplete.maxCount;
				count = monthlyComplete.currentCount;
				maxCount = monthlyComplete.maxCount;
				isReward = monthlyComplete.isGetReward;
				if(ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(monthlyComplete.itemSeq))
				{
					imgRewardIcon.sprite = ItemDatabase.Instance.GetAllItemDictionary()[monthlyComplete.itemSeq].getIconSprite(1);
					txtRewardText.text = ItemDatabase.Instance.GetAllItemDictionary()[monthlyComplete.itemSeq].getPrintName();
				}
				
				break;
		}

		// The button is shown only when the goal is reached and its reward not yet received: 5 of
		// 5 unclaimed shows it, 5 of 5 claimed or 4 of 5 hides it.
		if (isReward) {
			rewardButton.SetActive (false);
		} else if (count == maxCount) {
			rewardButton.SetActive (true);
		} else {
			rewardButton.SetActive (false);
		}

		// The integer count / maxCount in this log means the record's maxCount must be nonzero
		// when this runs.
		Debug.Log ("count : " + count + " / " + maxCount + " : " + value + ", " + count / maxCount);

		progress.fillAmount = value;
		// The cast truncates, so 2 of 3 shows "66%".
		progressCount.text = string.Format ("{0}%", (int)(value * 100f));

		// Completion tabs always end with the mission panel showing, undoing the challenge or
		// event panel state set by OnClickTab.
		missionProgress.SetActive (true);
		challengeProgress.SetActive (false);
	}

	public void OnClickItemDelegate(MissionInfo missionInfo, MissionSlot missionSlot)
	{
		// The request is posted before missionSlot and isCompleteMission are set; the response
		// handler reads both, so they must hold these values when it runs.
		RequestGetMissionReward(missionInfo);
		this.missionSlot = missionSlot;
		isCompleteMission = false;
	}

	public void OnClickClose()
	{		
		ScreenBack();
	}

	public void OnClickGetReward()
	{
		// Claims the completion-goal reward of the visible tab; the challenge and event tabs have
		// no such reward and do nothing here.
		switch (missionType) {
			case (int)MARK_TYPE.DAILY:
				RequestGetMissionReward (dailyComplete);
				isCompleteMission = true;
				break;
			case (int)MARK_TYPE.WEEKLY:
				RequestGetMissionReward (weeklyComplete);
				isCompleteMission = true;
				break;
			case (int)MARK_TYPE.MONTHLY:
				RequestGetMissionReward (monthlyComplete);
				isCompleteMission = true;
				break;
		}
	}

	/// <summary>
	/// Posts the access token and quest sequence. On status 0 it credits the returned rewards,
	/// updates either the completion record or the tapped slot, merges changed quests and refreshes
	/// progress and badges; any other status or result code changes nothing.
	/// </summary>
	public void RequestGetMissionReward(MissionInfo missionInfo)
	{
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		args.Add(Param.QUEST_SEQ, missionInfo.missionSeq.ToString());
		
		ServerRequest request = new ServerRequest(this, this.transform);
		request.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData json = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(json[Param.STATUS].ToString(), out status);
				Debug.Log("URL_RECEIVE_QUEST_REWARD status : " + status);
				
				switch (status)
				{
				case -1:
					break;
				case 0:
					
					string text1 = string.Empty;
					
					if (json.Keys.Contains(Param.ITEM_INFO))
					{
						JsonData itemInfo = json[Param.ITEM_INFO];
						ItemInfo _itemInfo = new ItemInfo(itemInfo);
						// Swaps in the catalog item with the same itemSeq, so name and icon come
						// from the shared item database.
						_itemInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[_itemInfo.item.itemSeq];
						
						// item add
						UserInfo.Instance().addItem(_itemInfo, this.transform.parent);
						text1 = string.Format(Localization.Instance.Get("common_popup_item_get_name_count_color"), _itemInfo.item.getPrintName(), _itemInfo.item.amount);
					}
					
					if (json.Keys.Contains(Param.FISH))
					{
						JsonData fish = json[Param.FISH];
						ItemInfo item = new ItemInfo();
						item.setBattleFishItem(fish);
						UserInfo.Instance().addItem(item, this.transform.parent);
					}

					//  골드 중 미리 업데이트 불필요
					if (json.Keys.Contains(Param.COIN))
					{
						// Coin, cash and emerald arrive as amounts to add, unlike hooks below.
						int coin = int.Parse(json[Param.COIN].ToString());
						UserInfo.Instance().coin += coin;
						text1 = string.Format(Localization.Instance.Get("common_popup_item_get_name_count_color"), Localization.Instance.Get("common_coin"), coin.ToString("N0"));
					}
					
					//  루비
					if (json.Keys.Contains(Param.CASH))
					{
						int cash = int.Parse(json[Param.CASH].ToString());
						UserInfo.Instance().cash += cash;
						text1 = string.Format(Localization.Instance.Get("common_popup_item_get_name_count_color"), Localization.Instance.Get("item_ruby"), cash.ToString("N0"));
					}
					
					//  미끼
					if (json.Keys.Contains(Param.HOOK))
					{
						int hook = int.Parse(json[Param.HOOK].ToString());
						// Hooks arrive as the new total: holding 3 and receiving 8 gives add_hook
						// 5 and sets the total to 8.
						int add_hook = hook - UserInfo.Instance().hook;
						UserInfo.Instance().hook = hook;
						text1 = string.Format(Localization.Instance.Get("common_popup_item_get_name_count_color"), Localization.Instance.Get("common_hook"), add_hook.ToString("N0"));
						
						// At or above the cap no recharge is pending, so the recharge end time is
						// set to now.
						if (hook >= UserInfo.Instance().maxHook)
						{
							UserInfo.Instance().hookEndDate = DateTime.UtcNow;
						}
					}
					//  미끼 충전 타임 갱신
					if (json.Keys.Contains(Param.HOOK_DATE))
					{
						// hook_date is milliseconds until the next recharge: 60000 puts
						// hookEndDate one minute from now; 0 leaves the end date untouched.
						UserInfo.Instance().hook_date = ulong.Parse(json[Param.HOOK_DATE].ToString());
						if (UserInfo.Instance().hook_date > 0)
						{
							DateTime dt = DateTime.UtcNow;
							UserInfo.Instance().hookEndDate = dt.AddMilliseconds(UserInfo.Instance().hook_date);
						}
					}
					
					//  에메랄드
					if (json.Keys.Contains(Param.EMERALD))
					{
						int emerald = int.Parse(json[Param.EMERALD].ToString());
						UserInfo.Instance().emerald += emerald;
						text1 = string.Format(Localization.Instance.Get("common_popup_item_get_name_count_color"), Localization.Instance.Get("item_emerald"), emerald.ToString("N0"));
					}

					// Only one of the two owners is expected, so whichever is set gets its top bar
					// redrawn with the new totals.
					if(lobbyController != null)
					{
						lobbyController.LobbyTopbarUpdate();
					}
					
					if(gameManager != null)
					{
						gameManager.TopbarUpdate();
					}

					Debug.Log("isCompleteMission - " + isCompleteMission);
					
					// Completion-goal claim: marks the current tab's record as received, shows the
					// popup and hides the progress reward button.
					if(isCompleteMission)
					{
						switch(missionType)
						{
						case (int)MARK_TYPE.DAILY:
							dailyComplete.isGetReward = true;
							ShowCompleteMissionPopup(dailyComplete);
							break;
						case (int)MARK_TYPE.WEEKLY:
							weeklyComplete.isGetReward = true;
							ShowCompleteMissionPopup(weeklyComplete);
							break;
						case (int)MARK_TYPE.MONTHLY:
							monthlyComplete.isGetReward = true;
							ShowCompleteMissionPopup(monthlyComplete);
							break;
						}

						rewardButton.SetActive (false);
					}
					else
					{
						// Single-slot claim: the slot switches to its completed look, and its info
						// becomes received and no longer claimable, so SortMission moves it to the
						// end.
						missionSlot.getRewardButton.SetActive(false);
						missionSlot.go_getRewardEf.SetActive(false);
						missionSlot.go_completeButton.SetActive(true);
						missionSlot.go_rewardIconInfo.SetActive(false);
						
						missionSlot.missionInfo.isGetReward = true;
						missionSlot.missionInfo.isReward = false;
						
						// Each claimed daily, weekly or monthly mission (types 2, 3, 4) adds one
						// to that tab's completion goal before the grid (type - 2) is re-sorted.
						// Event missions (6) only re-sort, as they have no completion record.
						switch(missionSlot.missionInfo.missionType)
						{
							case 2:
								dailyComplete.currentCount++;
								SortMission(0);
								break;
							case 3:
								weeklyComplete.currentCount++;
								SortMission(1);
								break;
							case 4:
								monthlyComplete.currentCount++;
								SortMission(2);
								break;
							case 6:
								SortMission(4);
								break;
						}
						
						ShowPopup();
					}

					//  챌린지 퀘스트 데이터 갱신
					if(MissionDatabase.Instance.GetMissionInfoDictionary().ContainsKey(missionInfo.missionSeq.ToString()))
					{
						if(MissionDatabase.Instance.GetMissionInfoDictionary()[missionInfo.missionSeq.ToString()].missionType == (int)MissionInfo.MISSION_TYPE.CHALLENGE_MISSION)
						{
							Debug.Log("haha - RequestViewQuest");
							RequestViewQuest(true);
						}
					}

					//  바뀐 퀘스트 데이터 갱신
					if (json.Keys.Contains(Param.CHANGED_LIST))
					{
						JsonData data = json[Param.CHANGED_LIST];
						
						//  Update 할 정보 찾기
						for (int i = 0; i < data.Count; i++)
						{
							if (MissionDatabase.Instance.GetMissionInfoDictionary().ContainsKey(data[i][Param.QUEST_SEQ].ToString()))
							{
								MissionDatabase.Instance.GetMissionInfoDictionary()[data[i][Param.QUEST_SEQ].ToString()].UpdateMissionInfo(data[i]);
								
							}
							else
							{
								MissionInfo missionInfo2 = new MissionInfo(data[i]);
								MissionDatabase.Instance.GetMissionInfoDictionary().Add(missionInfo2.missionSeq + "", missionInfo2);
							}
							
							MissionInfo _missionInfo = MissionDatabase.Instance.GetMissionInfoDictionary()[data[i][Param.QUEST_SEQ].ToString()];
							
							// A changed completion quest replaces the matching record, so
							// ProgressSetting below shows its new counts.
							switch(_missionInfo.completeType){
							case 2:
								dailyComplete = _missionInfo;
								break;
							case 3:
								weeklyComplete = _missionInfo;
								break;
							case 4:
								monthlyComplete = _missionInfo;
								break;
							}
							
							// The quest's slot is found by sequence in grid missionType - 2 and
							// refreshed with the merged info.
							for (int j = 0; j < missionGrid[_missionInfo.missionType - 2].transform.childCount; j++)
							{
								MissionSlot slot = missionGrid[_missionInfo.missionType - 2].transform.GetChild(j).GetComponent<MissionSlot>();
								if (slot.missionInfo.missionSeq == _missionInfo.missionSeq)
								{
									slot.UpdateMissionInfo(_missionInfo, this);
								}
							}
						}

						// Progress is redrawn only when a completion tab is visible, so the
						// challenge and event panels are left alone.
						switch(missionType)
						{
							case (int)MARK_TYPE.DAILY:
							case (int)MARK_TYPE.WEEKLY:
							case (int)MARK_TYPE.MONTHLY:
								ProgressSetting(missionType);
								break;
						}
					}
					
					// Only the visible tab's badge is recomputed after a claim.
					CheckMissionComplete(missionType);

					TopHUDController.Instance.ShowBackButton();

					break;
				case 103:
					break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}
			
			// Cleared for every result code, so a later claim cannot touch the previous slot.
			missionSlot = null;
		};
		request.POST(NetworkData.URL_RECEIVE_QUEST_REWARD_M, args);
	}

	// 미션리스트 set
	private void SetMissionInfo()
	{
		// Keys are copied once so the loop works from a fixed list.
		List<string> keys = new List<string>(missionDictionary.Keys);
		for (int i = 0; i < keys.Count; i++)
		{
			int missionType = missionDictionary [keys [i]].missionType;

			if(isMissionTab(missionType))
			{
				GameObject item = GameObject.Instantiate(missionInfoPrefab) as GameObject;
				// Assigning transform.parent keeps world scale, so the local scale is reset to 1
				// to match the grid's layout.
				item.transform.parent = missionGrid [missionType - 2].transform;
				item.transform.localScale = new Vector3(1, 1, 1);
				
				// The slot gets its data and the click handler that starts a single-slot reward
				// claim.
				MissionSlot missionInfo = (MissionSlot) item.GetComponent("MissionSlot");
				missionInfo.SetMissionInfo(missionDictionary [keys [i]], this);
				missionInfo.SetOnClickDelegate(OnClickItemDelegate);
			}
			else
			{

			}
		}

		// All five grids are sorted so claimable missions start at the top of each tab.
		SortMission (0);
		SortMission (1);
		SortMission (2);
		SortMission (3);
		SortMission (4);
	}

	// miison list
	private void SetMissionList()
	{
		// Reads the quest list cached by the server layer for the mission scene rather than making
		// a request.
		JsonData json = Statics.GetServerData(SeceneInfo.SECENE_MISSION);
		
		JsonData questList = json[Param.QUEST_LIST];

		for (int i = 0; i < questList.Count; i++)
		{
			MissionInfo info = new MissionInfo(questList[i]);

			// Completion quests go only into the three record fields. Every other quest is
			// inserted or replaced in the database by its sequence string, so a repeated sequence
			// keeps the last entry.
			switch(info.completeType)
			{
				case (int)MissionInfo.COMPLETE_TYPE.DAILY:
					dailyComplete = info;
					Debug.Log("dailyComplete : " + dailyComplete.missionSeq);
					break;
				case (int)MissionInfo.COMPLETE_TYPE.WEEKLY:
					weeklyComplete = info;
					Debug.Log("weeklyComplete : " + weeklyComplete.missionSeq);
					break;
				case (int)MissionInfo.COMPLETE_TYPE.MONTHLY:
					monthlyComplete = info;
					Debug.Log("monthlyComplete : " + monthlyComplete.missionSeq);
					break;
				default:
					if (MissionDatabase.Instance.GetMissionInfoDictionary().ContainsKey(info.missionSeq + ""))
					{
						MissionDatabase.Instance.GetMissionInfoDictionary()[info.missionSeq + ""] = info;
					}
					else
					{					
						MissionDatabase.Instance.GetMissionInfoDictionary().Add(info.missionSeq + "", info);
					}
					break;
			}
		}
		
		// Builds slots only after the database holds the new quests.
		SetMissionInfo ();

		tabOnList [missionType].SetActive (true);
	}
	
	/// <summary>
	/// Fetches the quest list. With isRefresh, challenge entries in the database and the challenge
	/// grid are replaced by quests of type "5". Without it, the event grid is rebuilt from type "6"
	/// quests, which stay out of the database.
	/// </summary>
	private void RequestViewQuest(bool isRefresh = false)
	{
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		
		ServerRequest request = new ServerRequest(this, this.transform);
		request.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData json = JsonMapper.ToObject(www.text.Trim());
				
				int status = -1;
				int.TryParse(json[Param.STATUS].ToString(), out status);
				Debug.Log("URL_VIEW_INVEN status : " + status);
				
				switch (status)
				{
				case -1:
					break;
				case 0:
					JsonData questList = json[Param.QUEST_LIST];

					//	동적배열을 이용한 챌린지 퀘스트 정보 갱신(Refresh였을 경우)
					if(isRefresh)
					{
						// Keys are copied because removing from a Dictionary while enumerating it
						// throws.
						List<string> keys = new List<string>(MissionDatabase.Instance.GetMissionInfoDictionary().Keys);
						
						for (int i = 0; i < keys.Count; i++)
						{
							if (MissionDatabase.Instance.GetMissionInfoDictionary() [keys [i]].missionType == (int)MissionInfo.MISSION_TYPE.CHALLENGE_MISSION)
							{
								MissionDatabase.Instance.GetMissionInfoDictionary().Remove(keys[i]);
							}
						}

						// destory 챌린지 퀘스트 prefab
						for (int i = 0; i < missionGrid[3].transform.childCount; i++)
						{
							// Destroy takes effect at the end of the frame, so child indexes stay
							// stable and the loop visits every existing child.
							Destroy(missionGrid[3].transform.GetChild(i).gameObject);
						}

						for(int i = 0 ; i < questList.Count ; i++)
						{
							if(questList[i][Param.QUEST_TYPE].ToString().Equals("5"))
							{	
								// 정보갱신 챌린지미션(리셋성 퀘스트)
								MissionInfo missionInfo = new MissionInfo(questList[i]);
								// Re-added after the challenge entries were removed above.
								MissionDatabase.Instance.GetMissionInfoDictionary().Add(missionInfo.missionSeq + "", missionInfo);
								
								GameObject item = GameObject.Instantiate(missionInfoPrefab) as GameObject;
								item.transform.parent = missionGrid [3].transform;
								item.transform.localScale = new Vector3(1, 1, 1);
								
								MissionSlot missionSlot = (MissionSlot) item.GetComponent("MissionSlot");
								missionSlot.SetMissionInfo(missionInfo, this);
								missionSlot.SetOnClickDelegate(OnClickItemDelegate);
							}
						}

						// Badge and sort refresh happen in the same frame as the Destroy calls
						// above.
						CheckMissionComplete(missionType);
						SortMission(3);
					}
					else
					{
						// destory 이벤트 퀘스트 prefab
						for (int i = 0; i < missionGrid[4].transform.childCount; i++)
						{
							// Same deferred Destroy pattern for the event grid.
							Destroy(missionGrid[4].transform.GetChild(i).gameObject);
						}
						
						for(int i = 0 ; i < questList.Count ; i++)
						{
							if(questList[i][Param.QUEST_TYPE].ToString().Equals("6"))
							{								
								// 정보갱신 이벤트미션
								MissionInfo missionInfo = new MissionInfo(questList[i]);
								
								GameObject item = GameObject.Instantiate(missionInfoPrefab) as GameObject;
								item.transform.parent = missionGrid [4].transform;
								item.transform.localScale = new Vector3(1, 1, 1);
								
								MissionSlot missionSlot = (MissionSlot) item.GetComponent("MissionSlot");
								missionSlot.SetMissionInfo(missionInfo, this);
								missionSlot.SetOnClickDelegate(OnClickItemDelegate);
							}
						}

						// 이벤트 미션은 dictionary에 포함 시키지 않는다
						CheckMissionComplete(missionType);
						SortMission(4);
					}

					break;
				case 103:
					break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}
		};
		request.GET(NetworkData.URL_VIEW_QUEST_M, args, 0);
	}

	/// <summary>
	/// True only for the five types that own a grid; SetMissionInfo builds slots only for these.
	/// </summary>
	public static bool isMissionTab(int missionType)
	{
		if(missionType == (int)MissionInfo.MISSION_TYPE.DAILY_MISSION ||
		missionType == (int)MissionInfo.MISSION_TYPE.WEEKLY_MISSION ||
		missionType == (int)MissionInfo.MISSION_TYPE.MONTHLY_MISSION ||
		missionType == (int)MissionInfo.MISSION_TYPE.CHALLENGE_MISSION ||
		missionType == (int)MissionInfo.MISSION_TYPE.EVENT_MISSION)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Guard that makes ScreenBack run its teardown once per ShowMission, since Update, the close
	/// button and the top back button can all call it.
	/// </summary>
	private bool isBack = false;
	
	public void ScreenBack()
	{
		if (!isBack) {
			isBack = true;

			// Every grid is emptied, so the next ShowMission starts from no slots.
			for (int i = 0; i < missionGrid.Length; i++) {
				for (int j = 0; j < missionGrid [i].transform.childCount; j++) {
					Destroy (missionGrid [i].transform.GetChild (j).gameObject);
				}

				ScrollRect myScrollRect = missionGrid [i].transform.parent.gameObject.GetComponent<ScrollRect> ();
				// 1 is the top of a vertical ScrollRect, so each list reopens scrolled to its
				// start.
				myScrollRect.verticalNormalizedPosition = 1;
			}

			missionGrid [missionType].SetActive (false);
			missionGrid [missionType].transform.parent.gameObject.SetActive (false);
			tabOnList [missionType].SetActive (false);

			if(lobbyController != null)
			{
				TopHUDController.Instance.SetButtonDelegate(lobbyController.OnClickTopButtonDelegate, SeceneInfo.SCREEN_LOBBY, false);

				// The lobby's mission badge stays lit if any tab badge is still on.
				bool isNew = false;
				for (int i = 0; i < tabNewIcon.Length; i++) {
					if (tabNewIcon [i].activeSelf) {
						isNew = true;
						break;
					}
				}

				lobbyController.UpdateMissionNew(isNew);
			}
			else if(gameManager != null)
			{
				TopHUDController.Instance.SetButtonDelegate(gameManager.OnClickTopButtonDelegate, SeceneInfo.SCREEN_GAME, false);
			}
			// Deactivating also stops Update, so the back keys are ignored until the screen is
			// shown again.
			this.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Passes 1.5f and two true flags to CommonMessagePopup, parented to this screen.
	/// </summary>
	public void ShowReceiveCompletePopup(string msg)
	{
		CommonMessagePopup popup = CommonMessagePopup.Create(this.transform);
		popup.ShowMessage(msg, null, 1.5f, true, true);
	}
	
	public void OnClickTopButtonDelegate(int type)
	{
		switch ((TOP_MENU_TYPE) type)
		{
		// Every currency button opens the shop with TopBarBackDelegate, so closing the shop gives
		// the top bar back to this screen.
		case TOP_MENU_TYPE.FISHHOOK:
			if(lobbyController != null)
			{
				lobbyController.shopController.ShowShop(TopBarBackDelegate);
			}
			else if(gameManager != null)
			{
				gameManager.shopController.ShowShop(TopBarBackDelegate);
			}
			break;
		case TOP_MENU_TYPE.COIN:
			if(lobbyController != null)
			{
				lobbyController.shopController.ShowShop(TopBarBackDelegate);
			}
			else if(gameManager != null)
			{
				gameManager.shopController.ShowShop(TopBarBackDelegate);
			}
			break;
		case TOP_MENU_TYPE.CASH:
			if(lobbyController != null)
			{
				lobbyController.shopController.ShowShop(TopBarBackDelegate);
			}
			else if(gameManager != null)
			{
				gameManager.shopController.ShowShop(TopBarBackDelegate);
			}
			break;
		case TOP_MENU_TYPE.EMERALD:
			if(lobbyController != null)
			{
				lobbyController.shopController.ShowShop(TopBarBackDelegate);
			}
			else if(gameManager != null)
			{
				gameManager.shopController.ShowShop(TopBarBackDelegate);
			}
			break;
		case TOP_MENU_TYPE.OPTION:
			break;
		case TOP_MENU_TYPE.BACK:
			ScreenBack();
			break;
		case TOP_MENU_TYPE.MAIL:
			if(lobbyController != null)
			{
				lobbyController.postController.ShowPost(TopBarBackDelegate);
			}
			else if(gameManager != null)
			{
				// In game, the post controller is reached through scenePopupControllers rather
				// than directly.
				gameManager.scenePopupControllers.postController.ShowPost(TopBarBackDelegate);
			}
			break;
		case TOP_MENU_TYPE.TEST:
			break;
		}
	}

	public void TopBarBackDelegate()
	{
		// Re-registers this screen as the top bar's handler with its back button, as ShowMission
		// does.
		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MISSION, true);
	}
	
	#region 미션 완료 체크 type    0 : daily, 1 : weekly, 2 : monthly, 3 : challenge, 4 : event,
	/// <summary>
	/// Badge rule: a tab is lit when any of its slots is cleared and not yet rewarded. -1 checks
	/// every tab and turns off empty ones; any other value checks only that grid index.
	/// </summary>
	private void CheckMissionComplete(int type = -1)
	{
		Debug.Log("CheckMissionComplete : " + type);

		if (type == -1) {
			for (int i = 0; i < missionGrid.Length; i++) {
				if (missionGrid [i].transform.childCount == 0) {
					tabNewIcon [i].SetActive (false);
					continue;
				}

				bool isClearMission = false;
				
				for (int j = 0; j < missionGrid[i].transform.childCount; j++)
				{
					MissionSlot slot = missionGrid[i].transform.GetChild(j).GetComponent<MissionSlot>();
					
					if (slot.missionInfo.isClear && !slot.missionInfo.isGetReward)
					{
						isClearMission = true;
						break;
					}
				}

				tabNewIcon [i].SetActive (isClearMission);
			}
		} else {
			bool isClearMission = false;
			
			for (int j = 0; j < missionGrid[type].transform.childCount; j++)
			{
				MissionSlot slot = missionGrid[type].transform.GetChild(j).GetComponent<MissionSlot>();
				
				if (slot.missionInfo.isClear && !slot.missionInfo.isGetReward)
				{
					isClearMission = true;
					break;
				}
			}
			
			tabNewIcon [type].SetActive (isClearMission);
		}
	}
	#endregion

	/// <summary>
	/// Shows an item popup with a single touch button; touching closes it.
	/// </summary>
	private void ShowPopup()
	{
		PopupTypeC popup = PopupTypeC.Create(transform.parent);
		PopupTypeC.OnDialogSelect listener = delegate(PopupTypeC.RESULT_TYPE resultType)
		{
			if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
			{
				popup.close();
			}
		};
		
		string msg = string.Empty;
		msg = Localization.Instance.Get("common_popup_reward_send_post");
		string subMsg = Localization.Instance.Get("common_alarm");
		
		popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, msg, listener, string.Empty, false, subMsg);
	}

	/// <summary>
	/// Same popup as ShowPopup; the info argument does not change the text.
	/// </summary>
	private void ShowCompleteMissionPopup(MissionInfo info)
	{
		PopupTypeC popup = PopupTypeC.Create(transform.parent);
		PopupTypeC.OnDialogSelect listener = delegate(PopupTypeC.RESULT_TYPE resultType)
		{
			if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
			{
				popup.close();
			}
		};
		
		string msg = string.Empty;
		msg = Localization.Instance.Get("common_popup_reward_send_post");
		string subMsg = Localization.Instance.Get("common_alarm");
		
		popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, msg, listener, string.Empty, false, subMsg);
	}
	
	/// <summary>
	/// Applies the badge rule to the daily grid alone and returns the result.
	/// </summary>
	private bool CheckDailyMissionNew()
	{
		bool isClearMission = false;
		
		for (int i = 0; i < missionGrid[0].transform.childCount; i++)
		{
			MissionSlot slot = missionGrid[0].transform.GetChild(i).GetComponent<MissionSlot>();
			
			if (slot.missionInfo.isClear && !slot.missionInfo.isGetReward)
			{
				isClearMission = true;
				break;
			}
		}
		
		return isClearMission;
	}

	/// <summary>
	/// Reorders a grid as claimable, then in progress, then received. Example: [A progress, B
	/// claimable, C received, D claimable] becomes [B, D, A] after the first pass and [B, D, A, C]
	/// after the second.
	/// </summary>
	private void SortMission(int gridIndex)
	{
		// reward
		int idx = 0;
		
		for (int i = 0; i < missionGrid[gridIndex].transform.childCount; i++)
		{
			MissionSlot slot = missionGrid[gridIndex].transform.GetChild(i).GetComponent<MissionSlot>();
			
			if (slot.missionInfo.isReward)
			{
				// Moving child i to idx (idx ≤ i) shifts only the children between them, so the
				// child at i + 1 is unchanged and scanning forward stays valid.
				missionGrid[gridIndex].transform.GetChild(i).SetSiblingIndex(idx++);
			}
		}
		
		// progress
		for (int i = idx; i < missionGrid[gridIndex].transform.childCount; i++)
		{
			MissionSlot slot = missionGrid[gridIndex].transform.GetChild(i).GetComponent<MissionSlot>();
			
			if (!slot.missionInfo.isGetReward)
			{
				missionGrid[gridIndex].transform.GetChild(i).SetSiblingIndex(idx++);
			}
		}
	}
	
	/// <summary>
	/// Lights the lobby's mission badge when any grid holds a cleared, unrewarded slot; it does
	/// nothing when opened from the game.
	/// </summary>
	private void CheckLobbyNewMission()
	{
		bool hasMissionReward = false;
		
		if (lobbyController != null)
		{
			for (int i = 0; i < missionGrid.Length; i++)
			{
				if (missionGrid[i].transform.childCount > 0)
				{
					for (int j = 0; j < missionGrid[i].transform.childCount; j++)
					{
						MissionSlot slot = missionGrid[i].transform.GetChild(j).GetComponent<MissionSlot>();
						
						if (slot.missionInfo.isClear && !slot.missionInfo.isGetReward)
						{
							hasMissionReward = true;
							// Exits only the inner loop; later grids are still scanned, but the
							// flag stays true.
							break;
						}
					}
				}
			}
			
			lobbyController.UpdateMissionNew(hasMissionReward);
		}
	}

	/// <summary>
	/// DAILY through CHALLENGE match the grid and tab indexes used throughout this screen.
	/// </summary>
	public enum MARK_TYPE
	{
		DAILY = 0,
		WEEKLY = 1,
		MONTHLY = 2,
		CHALLENGE = 3,
		EVENT = 0
	}
}
