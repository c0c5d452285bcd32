/*
 * Sends the user to the Android app-details settings screen and, when the app resumes after that,
 * hides itself and asks the LoginController to check permissions again. Show stores an optional
 * callback and clears the confirm flag, Confirm sets the flag before opening settings, and
 * OnApplicationPause acts on the next resume only while that flag is set and the popup is still
 * active. SetLoginController must be called before that resume, since the resume path calls the
 * controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class PermissionCheckPopup : MonoBehaviour
{
	System.Action callback = null;

	LoginController loginController = null;

	/// <summary>
	/// Set only by Confirm, so resuming from any other pause does not trigger a permission check.
	/// </summary>
	bool isCheckAppPermission = false;

	public void SetLoginController(LoginController loginController)
	{
		this.loginController = loginController;
	}

	/// <summary>
	/// 퍼미션체크 팝업
	/// </summary>
	/// <param name="callback">팝업 종료후 callback 1회호출</param>
	public void Show(System.Action callback = null)
	{
		this.callback = callback;
		this.isCheckAppPermission = false;

		gameObject.SetActive(true);
	}

	public void Hide()
	{
		if (callback != null)
		{
			callback();
			// Cleared after running so a later Hide cannot invoke the same callback again.
			callback = null;
		}

		gameObject.SetActive(false);
	}

	public void OnClickConfirm()
	{
		this.isCheckAppPermission = true;

		ShowAndroidSetting();
	}

	public void OnClickCancle()
	{
		this.isCheckAppPermission = false;

		if (callback != null)
			callback();
		
		gameObject.SetActive(false);
	}

	public void OnApplicationPause(bool pauseStatus)
	{
		// pauseStatus false means the app has resumed; the activeSelf check stops the block from
		// running again once the popup has been hidden.
		if (this.isCheckAppPermission == true
			&& pauseStatus == false
			&& gameObject.activeSelf)
		{
			gameObject.SetActive(false);

			loginController.CheckPermissions();
		}
	}

	void ShowAndroidSetting()
	{
		try
		{
			using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					string packageName = activity.Call<string>("getPackageName");

					using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
					{
						// Builds a package:<name> URI, which the app-details settings action uses
						// to pick which app's settings page to show.
						using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
						{
							using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
							{
								intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
								intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);

								activity.Call("startActivity", intentObject);
							}
						}
					}
				}
			}
		}
		catch (System.Exception e)
		{
			// Any failure from the Java bridge is only logged, leaving the popup open with the
			// confirm flag set.
			Debug.LogException(e);
		}
	}
}
