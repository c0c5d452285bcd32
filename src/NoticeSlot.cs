/*
 * Shows one notice row in the list: the title, a hidden time label, at most one mark chosen by the
 * notice's markType, and a selection highlight that starts off. It keeps the NoticeInfo it was
 * given and passes it to the owner's delegate when the row is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class NoticeSlot : MonoBehaviour
{
    public Text textTitle;
    public Text textTime;
    public GameObject objectNew;
    public GameObject objectTime;
    public GameObject objectHot;
    public GameObject objectSelect;

    /// <summary>
    /// Read by NoticeController when it matches rows by noticeSeq and when it opens the selected
    /// notice.
    /// </summary>
    public NoticeInfo noticeInfo;

    public delegate void OnClickItemDelegate(NoticeInfo noticeInfo);
    public OnClickItemDelegate onClickDelegate;

    public void setInfoUI(NoticeInfo noticeInfo)
    {
        this.noticeInfo = noticeInfo;
        textTitle.text = noticeInfo.title;
        textTime.text = noticeInfo.getPrintTime();
        // The time text is filled in but then hidden.
        textTime.gameObject.SetActive(false);

        objectNew.SetActive(false);
        objectTime.SetActive(false);
        objectHot.SetActive(false);
        // markType is cast to NoticeInfo.MARK_TYPE, and each case turns on one mark after all
        // three are hidden. A value that matches no case shows no mark.
        switch ((NoticeInfo.MARK_TYPE)noticeInfo.markType)
        {
            case NoticeInfo.MARK_TYPE.NONE:
                break;
            case NoticeInfo.MARK_TYPE.NEW:
                objectNew.SetActive(true);
                break;
            case NoticeInfo.MARK_TYPE.HOT:
                objectHot.SetActive(true);
                break;
            case NoticeInfo.MARK_TYPE.TIME:
                objectTime.SetActive(true);
                break;
        }

        // Rows start unselected. NoticeController's setNotice turns the highlight on for the
        // chosen row.
        objectSelect.SetActive(false);
    }

    public void SetOnClickDelegate(OnClickItemDelegate onClickDelegate)
    {
        this.onClickDelegate = onClickDelegate;
    }

    public void OnClickItemClick()
    {
        // A row without a delegate ignores clicks.
        if (onClickDelegate != null)
        {
            onClickDelegate(noticeInfo);
        }
    }
}
