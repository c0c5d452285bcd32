/*
 * Shows a message popup; in app-update mode the confirm button opens the app's store page,
 * otherwise confirming does nothing here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Purchasing;

public class NoticePopup : MonoBehaviour
{

	public Text txt_msg;

	bool isAppUpdate = false;

	public void SetText(string msg)
	{
		txt_msg.text = msg;
	}

	public void ShowNoticePopup(bool isAppUpdate = false)
	{
		this.isAppUpdate = isAppUpdate;

		gameObject.SetActive(true);
	}

	public void OnClickConfirm()
	{
		if (isAppUpdate)
		{
			string marketUrl = "market://details?id=com.example.fishing";

			Application.OpenURL(marketUrl);
		}

	}

}
