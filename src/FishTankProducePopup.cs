/*
 * Runs the fish tank production popup. Open fetches farm info from the server, stores the buff and
 * produce records on the UserInfo singleton, and starts one countdown coroutine each for money and
 * material. The claim buttons send a request only when the stored remainTime has reached zero. A
 * successful claim shows a dialog for the reward box item and restarts that countdown from the
 * full cooldown. The defense coin amount is held only as the text of textDefenseGold and is parsed
 * back from it when claimed. Coroutines are started and stopped by string name, so those strings
 * must match the iterator method names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class FishTankProducePopup : MonoBehaviour
{
	public Text textBuffList;

	public Text txt_buffPercent01;

	public Text txt_buffPercent02;

	public Text txt_buffPercent03;

	public Text txt_buffPercent04;

	public Text textProduceMoneyTime;

	public Text textProduceMaterialTime;

	public Text textDefenseGold;

	public GameObject buttonDisableDefense;

	public GameObject buttonDisableMoney;

	public GameObject buttonDisableMaterial;

	public GameObject rewardPopup;

	public Text textRewardMoney;

	public ItemSlot itemSlotReward;

	public FishTankFBALogPopup fishTankFBALogPopup;

	private PopupTypeC itemRewardPopup;

	/// <summary>
	/// Set by Open and later handed to the defense log popup, so Open must run before
	/// OnClick_OpenDefenseLogPopup.
	/// </summary>
	private FishTankManager fishTankManager;

	/// <summary>
	/// Entry point: it stores the manager, shows the popup and loads the UserInfo produce and buff
	/// records that the claim buttons and timers read.
	/// </summary>
	public void Open(FishTankManager fishTankManager)
	{
		this.fishTankManager = fishTankManager;
		base.gameObject.SetActive(true);
		this.requestGetProduceInfo();
	}

	/// <summary>
	/// type 0 is money and 1 is material, matching the PRODUCE_TYPE values; any other value does
	/// nothing. remainTime is counted down to exactly 0 by the timer coroutines, and any other
	/// value means the slot is not ready.
	/// </summary>
	public void OnClick_GetProduce(int type)
	{
		switch (type)
		{
		case 0:
			if (UserInfo.Instance().fishTankProduceInfoMoney.remainTime == 0)
			{
				MonoBehaviour.print("money ok");
				this.requestGetProduce((FishTankProduceInfo.PRODUCE_TYPE)type, UserInfo.Instance().fishTankProduceInfoMoney.farmingSeq);
			}
			else
			{
				MonoBehaviour.print("money no");
			}
			break;
		case 1:
			if (UserInfo.Instance().fishTankProduceInfoMaterial.remainTime == 0)
			{
				MonoBehaviour.print("MATERIAL ok");
				this.requestGetProduce((FishTankProduceInfo.PRODUCE_TYPE)type, UserInfo.Instance().fishTankProduceInfoMaterial.farmingSeq);
			}
			else
			{
				MonoBehaviour.print("MATERIAL no");
			}
			break;
		}
	}

	public void OnClick_Close()
	{
		this.Close();
	}

	public void Close()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Back handling closes the reward dialog first if it is showing; otherwise it closes the whole
	/// popup.
	/// </summary>
	public void CheckBack()
	{
		// itemRewardPopup is only assigned in OpenRewardPopup, so it may still be null here.
		if (this.itemRewardPopup != null && this.itemRewardPopup.gameObject.activeSelf)
		{
			this.itemRewardPopup.close();
		}
		else
		{
			this.Close();
		}
	}

	private void requestGetProduceInfo()
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		ServerRequest serverRequest = new ServerRequest(this, base.transform);
		serverRequest.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				int num = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out num);
				// Only status 0 is acted on. Its three sections (buffs, farming list, defense
				// coins) are each optional and handled independently.
				switch (num)
				{
				case 0:
					if (jsonData.Keys.Contains(Param.BUFF_LIST))
					{
						JsonData jsonData2 = jsonData[Param.BUFF_LIST];
						// Each buff is stored on UserInfo by its type. The texts are refreshed
						// only later by SetBuffList, which runs solely inside the farming-list
						// branch below.
						for (int i = 0; i < jsonData2.Count; i++)
						{
							FishTankBuffInfo buffInfo = new FishTankBuffInfo(jsonData2[i]);
							this.setBuffUI(buffInfo);
						}
					}
					if (jsonData.Keys.Contains(Param.FARMING_LIST))
					{
						JsonData jsonData3 = jsonData[Param.FARMING_LIST];
						for (int j = 0; j < jsonData3.Count; j++)
						{
							FishTankProduceInfo fishTankProduceInfo = new FishTankProduceInfo(jsonData3[j]);
							// A later entry of the same type overwrites an earlier one. The raw
							// seconds shown here are replaced by hh:mm:ss on the timer's first
							// tick.
							switch (fishTankProduceInfo.produceType)
							{
							case FishTankProduceInfo.PRODUCE_TYPE.PRODUCE_TYPE_MONEY:
								UserInfo.Instance().fishTankProduceInfoMoney = fishTankProduceInfo;
								this.textProduceMoneyTime.text = fishTankProduceInfo.remainTime.ToString();
								break;
							case FishTankProduceInfo.PRODUCE_TYPE.PRODUCE_TYPE_MATERIAL:
								UserInfo.Instance().fishTankProduceInfoMaterial = fishTankProduceInfo;
								this.textProduceMaterialTime.text = fishTankProduceInfo.remainTime.ToString();
								break;
							}
						}
						// The timers read UserInfo, not the parsed list, so a type missing from
						// the list keeps whatever record was stored earlier.
						this.StartRewardTime();
						this.StartMaterialTime();
						this.SetBuffList();
					}
					if (jsonData.Keys.Contains(Param.DEF_REWARD_COIN))
					{
						int num2 = int.Parse(jsonData[Param.DEF_REWARD_COIN].ToString());
						// "n0" adds group separators, for example 12345 becomes "12,345" in a
						// culture that uses commas. requestGetDefenseReward parses this text back
						// with AllowThousands, so the format must stay parseable.
						this.textDefenseGold.text = num2.ToString("n0");
						// The disable overlay is active, blocking the claim, whenever there are no
						// coins to collect.
						if (num2 > 0)
						{
							this.buttonDisableDefense.SetActive(false);
						}
						else
						{
							this.buttonDisableDefense.SetActive(true);
						}
					}
					else
					{
						// If the key is missing, the display shows 0 and the claim stays blocked,
						// the same as a zero amount.
						this.textDefenseGold.text = 0 + string.Empty;
						this.buttonDisableDefense.SetActive(true);
					}
					break;
				}
			}
		};
		serverRequest.GET(NetworkData.URL_GET_FARMINFO_M, dictionary, 0);
	}

	public void SetBuffList()
	{
		this.txt_buffPercent01.text = this.GetBuffText(UserInfo.Instance().fishTankBuffInfoMoney);
		this.txt_buffPercent02.text = this.GetBuffText(UserInfo.Instance().fishTankBuffInfoMaterial);
		this.txt_buffPercent03.text = this.GetBuffText(UserInfo.Instance().fishTankBuffInfoDefense);
		this.txt_buffPercent04.text = this.GetBuffText(UserInfo.Instance().fishTankBuffInfoHp);
	}

	/// <summary>
	/// The buff's percent in yellow, and its own extra percent as a green suffix when that is above
	/// zero.
	/// </summary>
	private string GetBuffText(FishTankBuffInfo buffInfo)
	{
		// Example: percent 10 with addPercent 5 gives the yellow "10%" followed by a green "
		// (+5%)"; with addPercent 0 only the yellow part is shown.
		string text = string.Format("<color=#ffd400>{0}%</color>", buffInfo.percent.ToString());
		if (buffInfo.addPercent > 0)
		{
			text = text + " <color=#20FF18>(+" + buffInfo.addPercent + "%)</color>";
		}
		return text;
	}

	/// <summary>
	/// Shows a progress indicator under the parent. The callback stops it for every result code,
	/// including failures.
	/// </summary>
	private void requestGetProduce(FishTankProduceInfo.PRODUCE_TYPE type, int farmingSeq)
	{
		Statics.ShowProgress(base.transform.parent);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		dictionary.Add(Param.FARMING_SEQ, farmingSeq.ToString());
		ServerRequest serverRequest = new ServerRequest(this, base.transform);
		serverRequest.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				int num = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out num);
				switch (num)
				{
				case 0:
				{
					// The reward item comes from the claimed type's boxSeq; an id missing from the
					// dictionary skips the dialog but still resets the timer.
					Item item;
					if (ItemDatabase.Instance.GetAllItemDictionary().TryGetValue((type == FishTankProduceInfo.PRODUCE_TYPE.PRODUCE_TYPE_MONEY) ? UserInfo.Instance().fishTankProduceInfoMoney.boxSeq : UserInfo.Instance().fishTankProduceInfoMaterial.boxSeq, out item))
					{
						this.OpenRewardPopup(type, item);
					}
					switch (type)
					{
					case FishTankProduceInfo.PRODUCE_TYPE.PRODUCE_TYPE_MONEY:
						// The cooldown is restarted locally from totalOpenTime without
						// re-fetching. For example, 3600 shows "3600" briefly, then the timer
						// formats it as 01:00:00.
						UserInfo.Instance().fishTankProduceInfoMoney.remainTime = UserInfo.Instance().fishTankProduceInfoMoney.totalOpenTime;
						this.textProduceMoneyTime.text = UserInfo.Instance().fishTankProduceInfoMoney.remainTime.ToString();
						this.StartRewardTime();
						break;
					case FishTankProduceInfo.PRODUCE_TYPE.PRODUCE_TYPE_MATERIAL:
						UserInfo.Instance().fishTankProduceInfoMaterial.remainTime = UserInfo.Instance().fishTankProduceInfoMaterial.totalOpenTime;
						this.textProduceMaterialTime.text = UserInfo.Instance().fishTankProduceInfoMaterial.remainTime.ToString();
						this.StartMaterialTime();
						break;
					}
					this.CheckProduceNewIcon();
					break;
				}
				}
			}
			Statics.StopProgress();
		};
		serverRequest.POST(NetworkData.URL_GET_FARMRESULT, dictionary);
	}

	/// <summary>
	/// Builds a new dialog under the parent on each claim and keeps it in itemRewardPopup so
	/// CheckBack can close it. A touch closes it through the callback.
	/// </summary>
	public void OpenRewardPopup(FishTankProduceInfo.PRODUCE_TYPE type, Item item)
	{
		this.itemRewardPopup = PopupTypeC.Create(base.transform.parent);
		PopupTypeC.OnDialogSelect cbSelect = delegate(PopupTypeC.RESULT_TYPE resultType)
		{
			if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
			{
				this.itemRewardPopup.close();
			}
		};
		string msg = string.Empty;
		// The localized template receives the item's printable name as its {0} argument.
		msg = string.Format(Localization.Instance.Get("common_popup_post_reward"), item.getPrintName());
		string title = Localization.Instance.Get("common_alarm");
		this.itemRewardPopup.SetItemSprite(item.getIconSprite(1));
		this.itemRewardPopup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, msg, cbSelect, string.Empty, false, title);
	}

	public void OnClick_CloseRewardPopup()
	{
		this.rewardPopup.SetActive(false);
	}

	/// <summary>
	/// Re-reads remainTime from UserInfo on every tick, so a reset made by a claim is picked up.
	/// The counter lives on the shared record rather than locally. Example: 3725 gives sec 5, mins
	/// 62 % 60 = 2 and hours 1, so the display is "01:02:05". Hours are taken modulo 60.
	/// </summary>
	public IEnumerator RewardTimerMoney()
	{
		int time = UserInfo.Instance().fishTankProduceInfoMoney.remainTime;
		int timeGap = 1;
		int hours = 0;
		int mins = 0;
		int sec = 0;
		MonoBehaviour.print("RewardTimerMoney time : " + time);
		// The loop test uses the value read before the decrement. After remainTime drops from 1 to
		// 0, one more pass therefore reads 0 and calls EndRewardTime, whose StopCoroutine by name
		// halts this coroutine.
		while (time > 0)
		{
			time = UserInfo.Instance().fishTankProduceInfoMoney.remainTime;
			sec = time % 60;
			mins = time / 60 % 60;
			hours = time / 60 / 60 % 60;
			if (time <= 0)
			{
				this.EndRewardTime();
			}
			else
			{
				this.textProduceMoneyTime.text = hours.ToString("D2") + ":" + mins.ToString("D2") + ":" + sec.ToString("D2");
			}
			yield return new WaitForSeconds((float)timeGap);
			if (time > 0)
			{
				// The decrement happens only while time is positive, so remainTime settles at
				// exactly 0, which is the value OnClick_GetProduce checks for.
				UserInfo.Instance().fishTankProduceInfoMoney.remainTime -= timeGap;
			}
		}
		yield break;
	}

	/// <summary>
	/// While counting, the disable overlay blocks the money claim. A zero or negative remainTime
	/// goes straight to the ready state.
	/// </summary>
	private void StartRewardTime()
	{
		int remainTime = UserInfo.Instance().fishTankProduceInfoMoney.remainTime;
		if (remainTime > 0)
		{
			base.StartCoroutine("RewardTimerMoney");
			this.buttonDisableMoney.SetActive(true);
		}
		else
		{
			this.EndRewardTime();
		}
	}

	/// <summary>
	/// Replaces the timer with the "fishitank_recall" text, unblocks the claim and stops the money
	/// coroutine by the same name it was started with.
	/// </summary>
	private void EndRewardTime()
	{
		MonoBehaviour.print("RewardTimerMoney time : end");
		this.textProduceMoneyTime.text = CommonLocalizationText.Instance.GetTextFromId("fishitank_recall");
		this.buttonDisableMoney.SetActive(false);
		base.StopCoroutine("RewardTimerMoney");
	}

	/// <summary>
	/// Same countdown as the money timer, but it loops while time &gt;= 0 and handles the ready
	/// state inline. On reading 0 it stops itself by name.
	/// </summary>
	public IEnumerator RewardTimerMaterial()
	{
		Text textUI = this.textProduceMaterialTime;
		int time = UserInfo.Instance().fishTankProduceInfoMaterial.remainTime;
		int timeGap = 1;
		int hours = 0;
		int mins = 0;
		int sec = 0;
		while (time >= 0)
		{
			time = UserInfo.Instance().fishTankProduceInfoMaterial.remainTime;
			sec = time % 60;
			mins = time / 60 % 60;
			hours = time / 60 / 60 % 60;
			if (time <= 0)
			{
				textUI.text = CommonLocalizationText.Instance.GetTextFromId("fishitank_recall");
				this.buttonDisableMaterial.SetActive(false);
				base.StopCoroutine("RewardTimerMaterial");
			}
			else
			{
				textUI.text = hours.ToString("D2") + ":" + mins.ToString("D2") + ":" + sec.ToString("D2");
			}
			yield return new WaitForSeconds((float)timeGap);
			if (time > 0)
			{
				UserInfo.Instance().fishTankProduceInfoMaterial.remainTime -= timeGap;
			}
		}
		yield break;
	}

	/// <summary>
	/// Mirrors StartRewardTime for the material slot and its own coroutine name.
	/// </summary>
	private void StartMaterialTime()
	{
		int remainTime = UserInfo.Instance().fishTankProduceInfoMaterial.remainTime;
		if (remainTime > 0)
		{
			base.StartCoroutine("RewardTimerMaterial");
			this.buttonDisableMaterial.SetActive(true);
		}
		else
		{
			this.EndMaterialTime();
		}
	}

	/// <summary>
	/// Mirrors EndRewardTime for the material slot.
	/// </summary>
	private void EndMaterialTime()
	{
		MonoBehaviour.print("RewardTimerMaterial time : end");
		this.textProduceMaterialTime.text = CommonLocalizationText.Instance.GetTextFromId("fishitank_recall");
		this.buttonDisableMaterial.SetActive(false);
		base.StopCoroutine("RewardTimerMaterial");
	}

	public void OnClick_OpenDefenseLogPopup()
	{
		this.fishTankFBALogPopup.Open(this.fishTankManager);
	}

	public void OnClick_GetDefenseReward()
	{
		this.requestGetDefenseReward();
	}

	public void CheckProduceNewIcon()
	{
	}

	/// <summary>
	/// Claims defense coins. On status 0 the amount in the message is parsed from the displayed
	/// text, so "12,345" becomes 12345. The display is then reset to 0 and the claim blocked.
	/// Status 815 shows the localized "none" message instead.
	/// </summary>
	public void requestGetDefenseReward()
	{
		Statics.ShowProgress(base.transform.parent);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		ServerRequest serverRequest = new ServerRequest(this, base.transform);
		serverRequest.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				int num = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out num);
				switch (num)
				{
				case 0:
				{
					string message = string.Format(Localization.Instance.Get("post_get_coin_d"), int.Parse(this.textDefenseGold.text, NumberStyles.AllowThousands));
					CommonMessagePopup commonMessagePopup = CommonMessagePopup.Create(base.transform);
					commonMessagePopup.ShowItemSlotPlusMessage(message, null, 1.5f, false);
					this.textDefenseGold.text = 0 + string.Empty;
					this.buttonDisableDefense.SetActive(true);
					break;
				}
				case 815:
				{
					string message2 = Localization.Instance.Get("fish_tank_produce_none_get_gold");
					CommonMessagePopup commonMessagePopup2 = CommonMessagePopup.Create(base.transform);
					commonMessagePopup2.ShowItemSlotPlusMessage(message2, null, 1.5f, false);
					break;
				}
				}
			}
			Statics.StopProgress();
		};
		serverRequest.POST(NetworkData.URL_GET_FBA_DEFREWARD, dictionary);
	}

	/// <summary>
	/// Buff types not listed here are ignored, and an existing record of the same type is replaced.
	/// </summary>
	private void setBuffUI(FishTankBuffInfo buffInfo)
	{
		switch (buffInfo.buffType)
		{
		case FishTankBuffInfo.BUFF_TYPE.BUFF_TYPE_MONEY:
			UserInfo.Instance().fishTankBuffInfoMoney = buffInfo;
			break;
		case FishTankBuffInfo.BUFF_TYPE.BUFF_TYPE_MATERIAL:
			UserInfo.Instance().fishTankBuffInfoMaterial = buffInfo;
			break;
		case FishTankBuffInfo.BUFF_TYPE.BUFF_TYPE_DEFENSE:
			UserInfo.Instance().fishTankBuffInfoDefense = buffInfo;
			break;
		case FishTankBuffInfo.BUFF_TYPE.BUFF_TYPE_HP:
			UserInfo.Instance().fishTankBuffInfoHp = buffInfo;
			break;
		}
	}
}
