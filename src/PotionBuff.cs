/*
 * Holds a timed potion buff both as a data object parsed from JSON and as a UI widget showing the
 * time left. The constructor fills the fields from JsonData. SetPotionBuffInfo copies another
 * instance's values onto this component, works out the seconds left against UTC now, lights the
 * icon and restarts the countdown coroutine. The countdown ticks once a second and shows only the
 * largest nonzero unit. When the time runs out, it removes the buff type's entry from UserInfo's
 * potionBuffDic and greys the icon.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PotionBuff : MonoBehaviour
{
    public Image imagePotionIcon;
    public Text textBuffTime;

    [HideInInspector]
    public int itemSeq;
    [HideInInspector]
    public int buffType;
    [HideInInspector]
    public int buffValue;
    [HideInInspector]
    public int buffBigFishValue;
    int remainTime;
    [HideInInspector]
    public DateTime endDate;

    [HideInInspector]
    public bool isItemBuff;

    public PotionBuff(JsonData data)
    {
        // The presence of an ITEM_SEQ key marks an item buff. Item buffs parse END_DATE with
        // CommonUtils.DateTime, and other buffs parse it with CommonUtils.DateTimeNoTime.
        if (data.Keys.Contains(Param.ITEM_SEQ))
        {
            itemSeq = int.Parse(data[Param.ITEM_SEQ].ToString());
			isItemBuff = true;
        }else{
			isItemBuff = false;
		}

        buffType = int.Parse(data[Param.BUFF_TYPE].ToString());
        buffValue = int.Parse(data[Param.BUFF_VALUE].ToString());
        string end = data[Param.END_DATE].ToString();

		if (isItemBuff) {
			endDate = CommonUtils.DateTime(end);
		} else {
			endDate = CommonUtils.DateTimeNoTime(end);
		}

        ItemDatabase.Instance.ItemDataSet();
        // This value is fixed at 5, and SetPotionBuffInfo does not copy it or isItemBuff.
        buffBigFishValue = 5;
    }

    public void SetPotionBuffInfo(PotionBuff buff)
    {
        print("buff.itemSeq : " + buff.itemSeq + ", type : " + buff.buffType);

        itemSeq = buff.itemSeq;
        buffType = buff.buffType;
        buffValue = buff.buffValue;
        endDate = buff.endDate;

        // endDate is compared with DateTime.UtcNow, so it must be in UTC. The cast to int
        // truncates the result, so 90.7 seconds becomes 90. If the end date has passed, remainTime
        // is negative and the timer does nothing, but the icon is still lit.
        TimeSpan gap = endDate - DateTime.UtcNow;
        remainTime = (int)gap.TotalSeconds;
        
        SetActiveBuff(true);

        // Stopping by name ends any earlier countdown on this object first, so repeated calls
        // never leave two timers running.
        StopCoroutine("PotionBuffTimer");
        StartCoroutine("PotionBuffTimer");
    }

    /// <summary>
    /// This also refreshes remainTime as a side effect. It returns false when less than one whole
    /// second is left, for example 0.8 seconds truncates to 0.
    /// </summary>
    public bool CheckPotionBuff()
    {
        TimeSpan gap = endDate - DateTime.UtcNow;
        remainTime = (int)gap.TotalSeconds;
        if (remainTime > 0)
        {
            return true;
        }
        return false;
    }

    IEnumerator PotionBuffTimer()
    {
        if (remainTime > 0)
        {
            int timeGap = 1;
            int mins = 0;
            int sec = 0;
			int hour = 0;

            while (remainTime >= 0)
            {
                // The units are taken before the wait, but the text is written after it. Until the
                // first second passes, the text keeps whatever it held before. Some examples: 3725
                // seconds gives "1h", 125 gives "02m" and 45 gives "45s". Hours wrap at 24, so
                // 90000 seconds shows "1h".
                sec = remainTime % 60;
                mins = (remainTime / 60) % 60;
				hour = (remainTime / 60 / 60) % 24;

                yield return new WaitForSeconds(timeGap);
                remainTime -= timeGap;

				if (hour > 0) {
					textBuffTime.text = hour + "h";
				} else if (mins > 0) {
					textBuffTime.text = mins.ToString("D2") + "m";
				} else {
					textBuffTime.text = sec.ToString("D2") + "s";
				}

                // With 1 second left, "01s" is written, remainTime reaches 0 and PotionBuffEnd
                // replaces the text with "-".
                if (remainTime <= 0)
                {
                    PotionBuffEnd();
                    break;
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Runs the same one-second countdown as PotionBuffTimer and ends the buff at zero, but never
    /// changes the text.
    /// </summary>
    IEnumerator CheckTimer()
    {
        if (remainTime > 0)
        {
            int timeGap = 1;
            int mins = 0;
            int sec = 0;

            while (remainTime >= 0)
            {
                sec = remainTime % 60;
                mins = (remainTime / 60) % 60;

                yield return new WaitForSeconds(timeGap);
                remainTime -= timeGap;

                if (remainTime <= 0)
                {
                    PotionBuffEnd();
                    break;
                }
            }
        }

        yield return null;
    }

    void PotionBuffEnd()
    {
        // The entry is removed by buffType key, so the dictionary keeps at most one buff per type.
        if (UserInfo.Instance().potionBuffDic.ContainsKey(buffType))
        {
            UserInfo.Instance().potionBuffDic.Remove(buffType);
        }

        SetActiveBuff(false);
    }

    public void SetActiveBuff(bool isActive)
    {
        if (isActive)
        {
            imagePotionIcon.color = Color.white;
            textBuffTime.color = Color.white;
        }
        else
        {
            imagePotionIcon.color = new Color32(100, 100, 100, 200);
            textBuffTime.text = "-";
            textBuffTime.color = Color.white;
        }
    }
}
