/*
 * Handles a rate prompt's buttons; rating or declining stores "N" under the show flag, while later
 * only closes the prompt.
 */
using UnityEngine;

public class RatePopupController : MonoBehaviour
{
	public RatePopupController()
	{ }
	
	
	public void OnRateButtonClick()
	{
		// The store page opens through the market URL scheme before the flag is saved.
		Application.OpenURL("market://details?id=com.velderio.colorcure");
		
		PlayerPrefs.SetString(preferenceInfo.PREFER_RATE_POPUP_SHOW  , "N");		// Already Rated
		
		Destroy(this.gameObject);
	}
	
	public void OnLaterButtonClick()		// 리뷰는 나중에
	{
		Destroy(this.gameObject);
	}
	
	public void OnDoNotShowButtonClick()		// 리뷰 거부
	{
		PlayerPrefs.SetString(preferenceInfo.PREFER_RATE_POPUP_SHOW  , "N");		// Already Rated
		
		Destroy(this.gameObject);
	}
	
}
