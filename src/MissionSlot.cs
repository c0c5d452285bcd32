using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the mission screen: title, progress, reward and the claim button, which reports the
/// row's mission to the delegate the screen set. The row shows one of three states: in progress,
/// claimable, claimed.
/// </summary>
public class MissionSlot : MonoBehaviour
{
	public delegate void OnClickDelegate(MissionInfo missionInfo, MissionSlot missionSlot);

	public Image img_mark;
	public Text txt_title;
	public Text txt_count;
	public Image img_progress;
	public Image img_rewardIcon;
	public Text txt_rewardName;

	public GameObject getRewardButton;
	public GameObject go_getRewardEf;
	public GameObject go_completeButton;
	public GameObject go_rewardIconInfo;

	[HideInInspector]
	public MissionInfo missionInfo;

	private OnClickDelegate onClickDelegate;

	public void SetMissionInfo(MissionInfo missionInfo, MissionControllerNew missionController)
	{
		this.missionInfo = missionInfo;

		// The screen keeps one mark icon per tab, in grid order.
		int markIndex = missionInfo.missionType - (int)MissionInfo.MISSION_TYPE.DAILY_MISSION;
		img_mark.sprite = missionController.missionMarkIcon[markIndex];

		txt_title.text = missionInfo.GetMissionTitle();
		// 3 of 10 shows "3/10" and fills 0.3; a full or over-full count fills the bar.
		txt_count.text = string.Format("{0}/{1}", missionInfo.currentCount, missionInfo.maxCount);
		img_progress.fillAmount = (missionInfo.maxCount > 0) ? (float)missionInfo.currentCount / (float)missionInfo.maxCount : 1f;

		// A reward the item table does not know keeps the row's previous icon and name.
		if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(missionInfo.itemSeq))
		{
			Item item = ItemDatabase.Instance.GetAllItemDictionary()[missionInfo.itemSeq];
			img_rewardIcon.sprite = item.getIconSprite(1);
			// Currency items (type 0) show the amount instead of a name, as the in-game quest box
			// does.
			if (item.type == 0)
			{
				txt_rewardName.text = missionInfo.itemCount.ToString() + CommonLocalizationText.Instance.GetTextFromId("common_count");
			}
			else
			{
				txt_rewardName.text = item.getPrintName();
			}
		}

		SetState();
	}

	/// <summary>
	/// Redraws the row from the refreshed mission that replaces its own.
	/// </summary>
	public void UpdateMissionInfo(MissionInfo missionInfo, MissionControllerNew missionController)
	{
		SetMissionInfo(missionInfo, missionController);
	}

	public void SetOnClickDelegate(OnClickDelegate onClickDelegate)
	{
		this.onClickDelegate = onClickDelegate;
	}

	public void OnClickGetReward()
	{
		if (onClickDelegate != null)
		{
			onClickDelegate(missionInfo, this);
		}
	}

	void SetState()
	{
		// The claimed state is the one the mission screen sets itself after a claim.
		if (missionInfo.isGetReward)
		{
			getRewardButton.SetActive(false);
			go_getRewardEf.SetActive(false);
			go_completeButton.SetActive(true);
			go_rewardIconInfo.SetActive(false);
		}
		else if (missionInfo.isClear)
		{
			getRewardButton.SetActive(true);
			go_getRewardEf.SetActive(true);
			go_completeButton.SetActive(false);
			go_rewardIconInfo.SetActive(true);
		}
		else
		{
			getRewardButton.SetActive(false);
			go_getRewardEf.SetActive(false);
			go_completeButton.SetActive(false);
			go_rewardIconInfo.SetActive(true);
		}
	}
}
