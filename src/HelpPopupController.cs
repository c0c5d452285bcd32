/*
 * Shows a two-level help popup. Choosing a top-level entry from helpInfoList highlights its button
 * and rebuilds one page icon per sub-entry; choosing a sub-entry highlights its button and shows
 * only the first of its pages. Open activates the popup and selects entry 0, which in turn selects
 * sub-entry 0. changeHelp must run before changeHelpSub, which indexes into the current entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HelpPopupController : MonoBehaviour {
	[Serializable]
	public class HelpInfo{
		public GameObject buttonHighLight;
		public HelpSubInfo[] helpSubInfoList;
	}
	
	[Serializable]
	public class HelpSubInfo{
		public GameObject buttonHighLight;
		public GameObject[] pageList;
	}
	
	public HelpInfo[] helpInfoList;
	
	
	private HelpSubInfo currentHelpSubInfo;
	private HelpInfo currentHelpInfo;
	
	public GameObject pageIconGrid;
	public NoticePageIconSlot PageIconSlotPrefab;
	List<NoticePageIconSlot> iconNoticeList = new List<NoticePageIconSlot>();
	
	private GameObject guideFinger;

	public void Open(){
		this.gameObject.SetActive(true);
		changeHelp(0);
	}
	
	public void Close()
	{
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// guideFinger is never assigned in this class, so these handlers skip it while it is
	/// unset.
	/// </summary>
	public void OnClick_ChangeHelp(int helpIndex){
		changeHelp(helpIndex);
		
		if(guideFinger != null && guideFinger.activeSelf){
			guideFinger.SetActive(false);
		}
	}
	
	public void OnClick_ChangeHelpSub(int helpSubIndex){
		changeHelpSub(helpSubIndex);
		
		if(guideFinger != null && guideFinger.activeSelf){
			guideFinger.SetActive(false);
		}
	}
	
	
	
	public void changeHelp(int index){
		if(currentHelpInfo != null)
		{
			currentHelpInfo.buttonHighLight.SetActive(false);
		}else{
			// With nothing selected yet, the comparison is against null, so it returns early only
			// when the list entry at index is itself null.
			if(currentHelpInfo == helpInfoList[index])
			{
				return;
			}
		}
		
		currentHelpInfo = helpInfoList[index];
		
		currentHelpInfo.buttonHighLight.SetActive(true);
		
		// Unity's Destroy takes effect at the end of the frame, so childCount stays fixed while
		// this loop walks the old icons.
		for(int i=0; i<pageIconGrid.transform.childCount; i++){
			Destroy(pageIconGrid.transform.GetChild(i).gameObject);
		}
		for(int i=0; i<currentHelpInfo.helpSubInfoList.Length; i++){
			addPage();
		}
		
		changeHelpSub(0);
	}
	
	public void changeHelpSub(int index){
		
		if(currentHelpSubInfo != null)
		{
			currentHelpSubInfo.buttonHighLight.SetActive(false);
			for(int i=0; i<currentHelpSubInfo.pageList.Length; i++)
			{
				currentHelpSubInfo.pageList[i].SetActive(false);
			}
		}else{
			if(currentHelpSubInfo == currentHelpInfo.helpSubInfoList[index])
			{
				return;
			}
		}
		
		currentHelpSubInfo = currentHelpInfo.helpSubInfoList[index];
		currentHelpSubInfo.buttonHighLight.SetActive(true);
		
		for(int i=0; i<currentHelpSubInfo.pageList.Length; i++)
		{
			currentHelpSubInfo.pageList[i].SetActive(false);
		}
		
		// Requires a non-empty pageList; index 0 throws otherwise.
		currentHelpSubInfo.pageList[0].SetActive(true);
	}
	
	private void SetNoticeImage(int index){
		for(int i=0; i<this.iconNoticeList.Count; i++)
		{
			if(i == index)
			{
				this.iconNoticeList[i].iconSelect.SetActive(true);
			}else{
				this.iconNoticeList[i].iconSelect.SetActive(false);
			}
		}
	}
	
	private void addPage(){
		// Copies the prefab's iconBg object and looks up NoticePageIconSlot on the copy; the as
		// cast stores null in the list if that component is missing.
		GameObject lrInstance = (GameObject)Instantiate(PageIconSlotPrefab.iconBg.gameObject);
		lrInstance.transform.parent = pageIconGrid.transform;
		lrInstance.SetActive(true);
		
		NoticePageIconSlot data = lrInstance.GetComponent("NoticePageIconSlot") as NoticePageIconSlot;
		iconNoticeList.Add(data);
	}
}
