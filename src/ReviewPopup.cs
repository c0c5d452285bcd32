/*
 * Both buttons save 1 under the review key and hide the popup rather than destroying it; only one
 * opens the store.
 */
using UnityEngine;

public class ReviewPopup : MonoBehaviour 
{
	
	public void OnClickGoStore()
	{
		Application.OpenURL("market://details?id=velderio.com.fishing");
		
		PlayerPrefs.SetInt(preferenceInfo.REVIEW, 1);
		
		this.gameObject.SetActive(false);
	}
	
	public void OnClickCancle()
	{
		PlayerPrefs.SetInt(preferenceInfo.REVIEW, 1);
		this.gameObject.SetActive(false);
	}
}
