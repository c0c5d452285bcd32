/*
 * Holds one notice parsed from a JSON record and turns its dates and image path into display text
 * and a full image address. The constructor reads required keys with int.Parse and ToString, so a
 * missing or non-numeric value throws, while the file path and link fall back to empty strings.
 * getPrintTime and getImageUrl only read the stored fields, localizing through
 * Localization.Instance.
 */
using UnityEngine;
using System;

public class NoticeInfo : MonoBehaviour
{
	public enum MARK_TYPE
	{
		NONE = 0,
		NEW = 1,
		HOT = 2,
		TIME = 3,
	}

    public enum NOTICE_TYPE
    {
        NEWS = 0,
        EVENT = 1,
    }
    
    public int noticeSeq;
	public string title;
	public string timeStart;
	public string timeEnd;
	public string noticeUrl;
	string imageUrl;
	public int noticeType;
	public bool isFlashNotice;
	public int markType;
	public Sprite sprite;

    public NoticeInfo(LitJson.JsonData data)
	{
        this.noticeSeq = int.Parse(data[Param.NOTICE_SEQ].ToString());
        // The title comes from a localization key built from the sequence number, so sequence 7
        // reads key event_title_seq_7.
        this.title =  Localization.Instance.Get("event_title_seq_" + this.noticeSeq);
		this.timeStart = data [Param.START_DATE].ToString();
		this.timeEnd = data [Param.EXPIRED_DATE].ToString();
		this.noticeType = int.Parse(data [Param.NOTICE_TYPE].ToString());
		if (data.Keys.Contains (Param.FILE_PATH)) {
			this.imageUrl = data [Param.FILE_PATH].ToString ();
		} else {
			this.imageUrl = string.Empty;
		}

		if (data.Keys.Contains (Param.LINK_URL)) {
			this.noticeUrl = data [Param.LINK_URL].ToString ();
		} else {
			this.noticeUrl = string.Empty;
		}

		this.markType = int.Parse (data [Param.MARK].ToString ());
		// Only the value 1 marks a flash notice; any other number gives false.
		this.isFlashNotice = int.Parse (data [Param.IS_FLASH].ToString ()) == 1;
	}

	public string getPrintTime ()
	{
		string result = string.Empty;
		// Keeps the text before the first space and splits it on '-', so index 1 is the month and
		// index 2 the day; int.Parse turns "05" into 5, giving the key notice_month_5.
		string[] time = this.timeStart.Split (' ') [0].Split ('-');
		string[] time1 = this.timeEnd.Split (' ') [0].Split ('-');
		string month = Localization.Instance.Get ("notice_month_" + int.Parse (time [1]));
		string month1 = Localization.Instance.Get ("notice_month_" + int.Parse (time1 [1]));
        result = string.Format (Localization.Instance.Get("notice_time"), month, int.Parse (time [2]), month1, int.Parse (time1 [2]));

		return result;
	}

	public string getImageUrl()
	{
		string result = string.Empty;
		if (Localization.Instance.currentLanguage.Equals("English"))
		{
			// Splits on every '.', so "a/b.png" becomes "a/b_en.png", but only the first two
			// pieces are kept.
			string[] imageurls = imageUrl.Split('.');
			result = imageurls.Length > 1 ? string.Format("{0}_en.{1}", imageurls[0], imageurls[1]) : this.imageUrl;
		} else
		{
			result = this.imageUrl;
		}

		return NetworkData.SERVER_DOMAIN_IMAGE + result;
	}
}
