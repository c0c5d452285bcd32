/*
 * Turns one JSON entry for the display board into either a plain notice or a win-streak
 * announcement, and builds the text to show for it. The constructor reads the type first and then
 * only that type's fields, and getPrintText picks its text by the same type.
 */
using UnityEngine;

public class DisplayNoticeInfo : MonoBehaviour
{
    public int noticeSeq;           // 전광판 차례
    public int noticeType;          // 전광판 타입 (0:공지, 1:연승)
    public int userSeq;             // 연승 유저
    public string nickName;         // 닉네임
    public int wins;                // 연승 횟수
    public string contentKo;        // 한국어 내용
    public string contentEn;        // 영어 내용

    public enum DISPLAY_NOTICE_TYPE
    {
        NOTICE, WINS
    }

    /// <summary>
    /// Every key is optional, and a missing key leaves the field at its default (0 or null).
    /// Because noticeType defaults to 0, an entry with no type key is handled as a notice. Numbers
    /// go through ToString and int.Parse, so a non-integer value throws.
    /// </summary>
    public DisplayNoticeInfo(LitJson.JsonData data)
    {
        if (data.Keys.Contains(Param.NOTICE_SEQ))
        {
            noticeSeq = int.Parse(data[Param.NOTICE_SEQ].ToString());
        }

        if (data.Keys.Contains(Param.NOTICE_TYPE))
        {
            noticeType = int.Parse(data[Param.NOTICE_TYPE].ToString());
        }

        // A type other than 0 or 1 reads none of the content fields.
        if (noticeType == (int)DISPLAY_NOTICE_TYPE.NOTICE)
        {
            if (data.Keys.Contains(Param.CONTENT))
            {
                contentKo = data[Param.CONTENT].ToString();
            }

            if (data.Keys.Contains(Param.CONTENT_EN))
            {
                contentEn = data[Param.CONTENT_EN].ToString();
            }
        }
        else if (noticeType == (int)DISPLAY_NOTICE_TYPE.WINS)
        {
            if (data.Keys.Contains(Param.ACCESS_TOKEN))
            {
                userSeq = int.Parse(data[Param.ACCESS_TOKEN].ToString());
            }

            if (data.Keys.Contains(Param.NICKNAME))
            {
                nickName = data[Param.NICKNAME].ToString();
            }

            if (data.Keys.Contains(Param.WIN_STREAK))
            {
                wins = int.Parse(data[Param.WIN_STREAK].ToString());
            }
        }
    }

    /// <summary>
    /// Returns an empty string for an unknown type. A notice returns only the Korean text, which is
    /// null if its key was absent. A win streak fills the localized template with the nickname as
    /// {0} and the win count as {1}.
    /// </summary>
    public string getPrintText()
    {
        string content = string.Empty;

        if (noticeType == (int)DISPLAY_NOTICE_TYPE.NOTICE)
        {
            content = contentKo;
        }
        else if (noticeType == (int)DISPLAY_NOTICE_TYPE.WINS)
        {
            content = string.Format(Localization.Instance.Get("lobby_diaplay_board_wins"), nickName, wins);
        }

        return content;
    }
}
