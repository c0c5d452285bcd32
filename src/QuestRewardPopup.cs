/*
 * Shows quest rewards one at a time in a popup. Rewards are loaded from JSON or fixed test data
 * into a list. Each show takes the first entry, fills in the icon, name and title, removes it, and
 * starts a backlight animation that enables the touch area two seconds later. A tap then shows the
 * next entry, or, once the list is empty, hides the popup and invokes the close delegate. Call
 * SetGameManager before showing, since the sound lookup reads gm whenever a sound manager exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class QuestRewardPopup : MonoBehaviour {
    
	public delegate void OnClosePopup();

	public Animator anim_backlight;
	public Text txt_title;
	public Text txt_rewardName;
	public Image img_reward;
	public GameObject go_touch;

	private OnClosePopup onClosePopup;
	private renrira.GameManager gm;
	private List<QuestRewardInfo> infoList = new List<QuestRewardInfo>();

    public void SetGameManager(renrira.GameManager gm)
    {
        this.gm = gm;
    }
	public void SetTestInfo() {
		infoList.Clear();
		infoList.Add(new QuestRewardInfo(1, 1001, 10, 1));
		infoList.Add(new QuestRewardInfo(2, 1002, 10, 2));
	}

	public void SetCloseDelegate(OnClosePopup onClosePopup) {
		this.onClosePopup = onClosePopup;
	}

	public void SetRewardInfo(JsonData data) {
		infoList.Clear();

		for(int i = 0; i < data.Count; i++) {
			infoList.Add(new QuestRewardInfo(data[i]));
		}
	}

	/// <summary>
	/// Returns false and changes nothing when no rewards remain; otherwise it consumes the first
	/// entry, so successive calls show successive rewards.
	/// </summary>
	public bool ShowQuestRewardPopup() {
		if(infoList.Count == 0) return false;
        print("ShowQuestRewardPopupShowQuestRewardPopupShowQuestRewardPopup");

		QuestRewardInfo questReward = infoList[0];

		// rewardSeq must be a key in the item dictionary, or the indexer throws.
		img_reward.sprite = ItemDatabase.Instance.GetAllItemDictionary()[questReward.rewardSeq].getIconSprite(1);
		// Touch stays off until the coroutine re-enables it, so taps during the two-second
		// animation cannot skip ahead.
		go_touch.SetActive(false);

		gameObject.SetActive(true);
        print("go_touch : " + go_touch.activeSelf);

        if (SoundManager.ins != null)
        {
            SoundManager.ins.PlayEfx(gm.sound.questComplete);
        }

		txt_rewardName.text = string.Format(Localization.Instance.Get("common_popup_post_reward"), ItemDatabase.Instance.GetAllItemDictionary()[questReward.rewardSeq].getPrintName());

		// questType 1 gets the stage-quest title; any other value gets the special-quest title.
		if(questReward.questType == 1) {
			txt_title.text = Localization.Instance.Get("common_popup_stage_quest_complete");
		} else {
			txt_title.text = Localization.Instance.Get("common_popup_special_quest_complete");
		}

		infoList.RemoveAt(0);

		StartCoroutine("IEnum_Backlight");
		
		return true;
	}
	public void OnClickTouch() {
		

		// After the last reward is shown the list is empty, so the next tap closes the popup; the
		// close delegate must be set by then.
		if(infoList.Count > 0) {
			ShowQuestRewardPopup();
		} else {
			go_touch.SetActive(false);
			gameObject.SetActive(false);
			onClosePopup();
		}
	}
	IEnumerator IEnum_Backlight() {
        print("IEnum_BacklightIEnum_BacklightIEnum_Backlight");
        print("222 go_touch : " + go_touch.activeSelf);

        anim_backlight.Play("Back_light_effect", 0, 0);

		yield return new WaitForSeconds(2.0f);

		go_touch.SetActive(true);
        print("333 go_touch : " + go_touch.activeSelf);



        yield return null;

	}
	[Serializable]
	public class QuestRewardInfo {
		public int questSeq;
		public int questType;
		public int rewardSeq;
		public int rewardCount;

		public QuestRewardInfo(JsonData data) {
			// Each value is converted to text and parsed, so a missing key or a non-integer value
			// throws.
			questSeq = int.Parse(data[Param.QUEST_SEQ].ToString());
			rewardSeq = int.Parse(data[Param.REWARD_SEQ].ToString());
			rewardCount = int.Parse(data[Param.REWARD_CNT].ToString());
			questType = int.Parse(data[Param.QUEST_TYPE].ToString());
		}

		public QuestRewardInfo(int questSeq, int rewardSeq, int rewardCount, int questType) {
			this.questSeq = questSeq;
			this.rewardSeq = rewardSeq;
			this.rewardCount = rewardCount;
			this.questType = questType;
		}

	}
}
