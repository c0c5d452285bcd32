/*
 * Drives one on-screen text line that shows queued notices one at a time and falls back to random
 * tips when the queue is empty. OnReceiveNotiMessage only appends to notiList, and display starts
 * once SetDelegate binds a Text. From then on, ShowMessage waits targetTime and calls
 * CheckMessage. CheckMessage either shows the next notice and restarts ShowMessage, or starts
 * CheckHint, which after hintTime shows a tip and restarts ShowMessage, so the cycle keeps itself
 * going while a Text is bound. The noticeSeq of each shown notice is saved to PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotiManager : MonoBehaviour
{
	//singleton
	private static NotiManager instance;
	/// <summary>
	/// Returns the scene's NotiManager if one exists; otherwise it creates one on a new GameObject,
	/// keeps it across scene loads and fills its tip list. An instance found in the scene gets
	/// neither of those steps from this getter.
	/// </summary>
	public static NotiManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(NotiManager)) as NotiManager;
				if (!instance)
				{
					GameObject gobj = new GameObject();
					gobj.name = "NotiManager";
					instance = gobj.AddComponent<NotiManager>() as NotiManager;
					DontDestroyOnLoad(instance);
					instance.InitTip();
				}
			}
			return instance;
		}
	}

	private Text messageText;
	private float checkTime = 0;
	private float checkHintTime = 0;
	private bool isShow = false;
	private List<DisplayNoticeInfo> notiList = new List<DisplayNoticeInfo>();
	private List<string> tipList = new List<string>();
	private float targetTime = 5;
	private float hintTime = 5;

	public void InitTip()
	{
		SetTipList(Localization.Instance.Get("lobby_diaplay_board_tips"));
	}

	/// <summary>
	/// Splits on '|', drops empty pieces and prefixes each remaining tip with the localized
	/// lobby_tip label in brackets, so "a||b" yields two entries. Clearing first makes each call
	/// replace the list rather than extend it.
	/// </summary>
	public void SetTipList(string tips)
	{
		tipList.Clear();
		string[] spl = tips.Split('|');
		for (int i = 0; i < spl.Length; i++)
		{
			if(spl[i].Length > 0)
			{
				tipList.Add("["+Localization.Instance.Get("lobby_tip") + "] " + spl[i]);
			}
		}
	}

	/// <summary>
	/// Binds the target Text and starts the cycle at once. A queued notice is shown with a fresh 5
	/// second timer; otherwise a random tip is shown and CheckMessage decides the next step.
	/// </summary>
	public void SetDelegate(MonoBehaviour monoBehaviour, Text messageText)
	{
		this.messageText = messageText;
		this.messageText.text = string.Empty;
		if(notiList.Count>0)
		{
			checkTime = 0;
			targetTime = 5;
			PlayerPrefs.SetInt(preferenceInfo.LAST_VIEW_DISPLAY_NOTICE_SEQ, notiList[0].noticeSeq);
			messageText.text = notiList[0].getPrintText();
			notiList.RemoveAt(0);
			StopCoroutine("ShowMessage");
			StartCoroutine("ShowMessage");
		}
		else
		{
			// Random.Range with int bounds excludes the maximum, so hint runs from 0 to
			// tipList.Count - 1.
			int hint = Random.Range(0,tipList.Count);
			if(messageText != null)
			{
				messageText.text = tipList[hint];
			}
			CheckMessage();
		}
	}

	public void OnReceiveNotiMessage(DisplayNoticeInfo displayNoticeInfo)
	{
		print("OnReceiveNotiMessage["+notiList.Count+"] : " + displayNoticeInfo.getPrintText() + " / " + isShow);
		notiList.Add(displayNoticeInfo);
	}

	/// <summary>
	/// Counts frame time from zero until it exceeds targetTime, then lets CheckMessage pick what to
	/// show next.
	/// </summary>
	IEnumerator ShowMessage()
	{
		isShow = true;
		checkTime = 0;
		while(true)
		{
			checkTime += Time.deltaTime;
			if(checkTime > targetTime)
			{
				break;
			}
			yield return null;
		}
		CheckMessage();
		yield return null;
	}

	/// <summary>
	/// Waits hintTime seconds, then, only if tips exist, shows a random one and restarts
	/// ShowMessage, which hands back to CheckMessage after targetTime. With an empty tipList it
	/// keeps waiting every frame.
	/// </summary>
	IEnumerator CheckHint()
	{
		checkHintTime = 0;
		while(true)
		{
			checkHintTime += Time.deltaTime;
			if(checkHintTime > hintTime && tipList.Count>0)
			{
				int hint = Random.Range(0,tipList.Count);
				if(messageText != null)
				{
					messageText.text = tipList[hint];
				}
				StopCoroutine("ShowMessage");
				StartCoroutine("ShowMessage");
				break;
			}
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// Shortens the display time when notices pile up, counting the queue before the removal below.
	/// Up to 10 give 5 s; from 11 upward each notice beyond 10 removes 0.5 s (14 queued gives 5 - 4
	/// * 0.5 = 3 s); above 20 the time is fixed at 0.5 s. Without a bound Text it returns and
	/// leaves the queue untouched.
	/// </summary>
	private void CheckMessage()
	{
		int cnt = notiList.Count;
		if(cnt>0)
		{
			if(messageText == null)
			{
				return;
			}
			if(cnt>10)
			{
				if(cnt>20)
				{
					targetTime = 0.5f;
				}
				else
				{
					targetTime = 5 - ((cnt-10)*0.5f);
				}
			}
			else
			{
				targetTime = 5;
			}

			hintTime = 5;
			print("CheckMessage["+notiList.Count+"] : " + notiList[0]);
			PlayerPrefs.SetInt(preferenceInfo.LAST_VIEW_DISPLAY_NOTICE_SEQ, notiList[0].noticeSeq);
			messageText.text = notiList[0].getPrintText();
			notiList.RemoveAt(0);
			// The string forms of StopCoroutine and StartCoroutine pair up, so restarting by name
			// keeps a single ShowMessage timer running and resets its checkTime.
			StopCoroutine("ShowMessage");
			StartCoroutine("ShowMessage");
		}
		else
		{
			// With nothing queued, isShow drops and the tip timer takes over. Notices received
			// meanwhile wait until the tip's own ShowMessage run ends.
			isShow = false;
			StopCoroutine("ShowMessage");
			StartCoroutine("CheckHint");
		}
	}
}
