/*
 * Exit confirmation: confirming quits the application, and closing hides the popup and may reopen
 * the login permission check.
 */
using UnityEngine;

public class ExitPopup : MonoBehaviour
{
	private LoginController loginController;

	public void SetLoginController(LoginController loginController)
	{
		this.loginController = loginController;
	}

	public void ShowExitPopup()
	{
		base.gameObject.SetActive(true);
	}

	public void OnClickConfirm()
	{
		Application.Quit();
	}

	public void OnClickClose()
	{
		base.gameObject.SetActive(false);
		// Without a login controller set, closing only hides the popup.
		if (loginController != null && loginController.isPermissionCheck)
		{
			loginController.ShowPermissionCheckPopup();
		}
	}
}
