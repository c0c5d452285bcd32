/*
 * Runs a help popup where each top-level entry shows a content object and each sub-entry shows one
 * page. A guide finger hint is hidden on any tab click and shown again only for certain entry and
 * sub-entry pairs. Open does not select an entry, so the earlier selection stays in place. Close
 * runs the registered close callback once, clears it and hides the popup.
 */
using UnityEngine;
using System;

public class HelpPopupControllerNew : MonoBehaviour {
	[Serializable]
	public class HelpInfo{
		public GameObject buttonHighLight;
		public GameObject goInfo;
		public HelpSubInfo[] helpSubInfoList;
	}
	
	[Serializable]
	public class HelpSubInfo{
		public GameObject buttonHighLight;
		public GameObject page;
	}
	
	public Transform tr_close;
	public HelpInfo[] helpInfoList;
	
	private HelpSubInfo currentHelpSubInfo;
	private HelpInfo currentHelpInfo;
	
	private int infoIndex;
	
	public GameObject guideFinger;
	
	public delegate void CloseDelegate();
	private CloseDelegate closeDelegate;
	
	void Update()
	{
		// Update runs only while the popup is active, so Backspace or Escape closes it only while
		// it is shown.
		if(Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown (KeyCode.Escape))
		{
			Close ();
		}
	}
	public void Open(){
		guideFinger.SetActive (true);
		
		this.gameObject.SetActive(true);
	}
	
	public void Close()
	{
		if(closeDelegate != null)
		{
			closeDelegate ();
			// Because the callback is cleared, a second Close without a new SetCloseDelegate hides
			// the popup without calling it again.
			closeDelegate = null;
		}
			
		this.gameObject.SetActive(false);
	}
	
	public void OnClick_ChangeHelp(int helpIndex){
		if (guideFinger.activeSelf) {
						guideFinger.SetActive (false);
				}
		changeHelp(helpIndex);
		
	}
	
	public void OnClick_ChangeHelpSub(int helpSubIndex){
		if (guideFinger.activeSelf) {
						guideFinger.SetActive (false);
				}
		changeHelpSub (helpSubIndex);
	}
	
	
	public void changeHelp(int index){
		if(currentHelpInfo != null)
		{
			currentHelpInfo.buttonHighLight.SetActive(false);
			currentHelpInfo.goInfo.SetActive (false);
		}else{
			if(currentHelpInfo == helpInfoList[index])
			{
				return;
			}
		}

		// Stored so that changeHelpSub can decide on the guide finger from the pair of indices.
		infoIndex = index;
		currentHelpInfo = helpInfoList[index];
		
		currentHelpInfo.buttonHighLight.SetActive(true);
		currentHelpInfo.goInfo.SetActive (true);

		changeHelpSub(0);
	}
	
	public void changeHelpSub(int index){
		if(currentHelpSubInfo != null)
		{
			currentHelpSubInfo.buttonHighLight.SetActive(false);
			currentHelpSubInfo.page.SetActive(false);
		}else{
			if(currentHelpSubInfo == currentHelpInfo.helpSubInfoList[index])
			{
				return;
			}
		}
		
		currentHelpSubInfo = currentHelpInfo.helpSubInfoList[index];
		currentHelpSubInfo.buttonHighLight.SetActive(true);
		currentHelpSubInfo.page.SetActive(true);
		
		if(currentHelpSubInfo.page.GetComponent<HorizontalScroll>() != null)
		{
			currentHelpSubInfo.page.GetComponent<HorizontalScroll>().InitPosition();
		}

		// The finger reappears for the entry and sub-entry pairs (0,1), (0,2), (1,2), (2,0) and
		// (3,3). When changeHelp calls this with sub-entry 0, it shows the finger only for entry
		// 2.
		switch(infoIndex)
		{
		case 0:
			if(index == 1 || index == 2)
			{
				guideFinger.SetActive (true);
			}
			break;
		case 1:
			if(index == 2)
			{
				guideFinger.SetActive (true);
			}
			break;
		case 2:
			if(index == 0)
			{
				guideFinger.SetActive (true);
			}
			break;
		case 3:
			if(index == 3)
			{
				guideFinger.SetActive (true);
			}
			break;
		}
	}
	
	
	public void SetCloseDelegate(CloseDelegate closeDelegate)
	{
		this.closeDelegate = closeDelegate;
	}
}
