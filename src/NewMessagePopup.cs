using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Question dialog kept in a screen (the friend list's). showDialog fills and shows it; its OK and
/// Cancel buttons only report the choice to the delegate passed with it, and the caller hides the
/// dialog with Invisible.
/// </summary>
public class NewMessagePopup : MonoBehaviour
{
	public enum POPUP_TYPE
	{
		OK_OR_CANCEL,
	}

	/// <summary>
	/// OK is 0: the friend list tests the choice as an int.
	/// </summary>
	public enum RESULT_TYPE
	{
		OK = 0,
		CANCEL = 1,
	}

	public delegate void OnDialogSelect(RESULT_TYPE resultType);

	public Text txtTitle;
	public Text txtContent;
	public GameObject go_ok;
	public GameObject go_cancel;

	private OnDialogSelect onDialogSelect;

	public void showDialog(POPUP_TYPE type, string content, OnDialogSelect onDialogSelect, string title)
	{
		this.onDialogSelect = onDialogSelect;

		if (SoundManager.ins)
		{
			SoundManager.ins.PlaySound("FX_UI_Pop_Open");
		}

		// An empty title keeps the title the dialog already has.
		if (title.Length > 0)
		{
			txtTitle.text = title;
		}
		txtContent.text = content;

		switch (type)
		{
			case POPUP_TYPE.OK_OR_CANCEL:
				go_ok.SetActive(true);
				go_cancel.SetActive(true);
				break;
		}

		gameObject.SetActive(true);
	}

	public void Invisible()
	{
		gameObject.SetActive(false);
	}

	public void OnClickOK()
	{
		if (SoundManager.ins)
		{
			SoundManager.ins.PlaySound("FX_UI_BT_Ok");
		}
		onDialogSelect(RESULT_TYPE.OK);
	}

	public void OnClickCancel()
	{
		if (SoundManager.ins)
		{
			SoundManager.ins.PlaySound("FX_UI_BT_Cancel");
		}
		onDialogSelect(RESULT_TYPE.CANCEL);
	}
}
