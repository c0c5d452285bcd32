/*
 * Shows a sliding notice for each completed quest, one after another. A constructing instance
 * finds a Canvas ancestor, collects localized titles and event flags for finished quests, then
 * spawns the prefab and shows the first entry. Both instances share the same two lists. The
 * spawned popup's OnEndSlideAnim either destroys it or calls back into the constructor's EndShow
 * for the next entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class QuestCompleteSlidePopup : MonoBehaviour
{
	public delegate void OnEndAnim();

	public Animator anim_slide;
	public Text txt_description;

	public Image img_bg;

	Transform tr;
	GameObject go_popup;
	QuestCompleteSlidePopup script;

	List<string> questList = new List<string>();
	List<bool> isEventList = new List<bool>();

	bool isSetPopup = false;
	
	OnEndAnim onEndAnim;
	
	public QuestCompleteSlidePopup()
	{
	
	}

	public QuestCompleteSlidePopup(Transform transform, JsonData datas)
	{
		this.tr = transform;

		if(tr.GetComponent<Canvas>() == null)
		{
			Transform _tr1 = CheckTransform(tr);
			if(_tr1.GetComponent<Canvas>() != null)
			{
				tr = _tr1;
			}
			else
			{
				// Each pass climbs one level, so tr ends on the highest Canvas found; a root
				// returns itself, and with no Canvas tr stays as given.
				for(int i=0;i<10;++i)
				{
					_tr1 = CheckTransform(_tr1);
					if(_tr1.GetComponent<Canvas>() != null)
					{
						tr = _tr1;
					}
				}
			}
		}

		for(int i=0;i<datas.Count;++i)
		{
			JsonData data = datas[i];

			int _condCnt = int.Parse( data[Param.COND_CNT].ToString() );
			int _questCnt = int.Parse( data[Param.QUEST_CNT].ToString() );

			// An entry is complete when its quest count reaches its condition count: with a
			// condition of 3, a count of 3 is kept and a count of 2 is skipped.
			if(_condCnt <= _questCnt)
			{
				int _questSeq = int.Parse( data[Param.QUEST_SEQ].ToString() );

				string _missionTitle = "mission_" + _questSeq;
				string _text = Localization.Instance.Get(_missionTitle);

				questList.Add(_text);

				int _questType = int.Parse( data[Param.QUEST_TYPE].ToString() );
				if(_questType == MissionInfo.MISSION_TYPE.EVENT_MISSION.GetHashCode())
					isEventList.Add(true);
				else
					isEventList.Add(false);
			}
		}

		ShowPopup();
	}

	Transform CheckTransform(Transform tr)
	{
		if(tr.parent != null)
		{
			return tr.parent;
		}
		
		return tr;
	}
	
	public void SetList(List<string> list, List<bool> eventList)
	{
		this.questList = list;
		this.isEventList = eventList;
	}

	public void SetOnEndAnim(OnEndAnim onEndAnim)
	{
		this.onEndAnim = onEndAnim;
	}

	void ShowPopup()
	{
		if(questList.Count > 0)
		{
			go_popup = Instantiate( AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.QUESTCOMPLETESLIDEPOPUP) );
			go_popup.transform.parent = tr;

			go_popup.transform.localScale = new Vector3(1, 1, 1);

			RectTransform rt = go_popup.GetComponent<RectTransform>();
			rt.localPosition = new Vector3(0.0f, -430.0f, 0.0f);

			script = go_popup.GetComponent<QuestCompleteSlidePopup>();
			// The list references are handed over, not copies, so the RemoveAt calls below also
			// shrink the lists that the spawned popup checks.
			script.SetList(questList, isEventList);

			script.txt_description.text = string.Format(Localization.Instance.Get("slide_popup_mission_complete"), questList[0]);
			
			if(isEventList[0])
			{
				script.img_bg.color = new Color(0.74509805f, 0.019607844f, 0.9490196f, 0.9411765f);
			}
			else
			{
				script.img_bg.color = new Color(0.11764706f, 0.1764706f, 0.21568628f, 0.9411765f);
			}
			
			OnEndAnim newOnEndAnim = new OnEndAnim(() => {
													EndShow(script);
												});
			script.SetOnEndAnim(newOnEndAnim);
		
			// Removal follows display, so the lists hold only entries still waiting.
			questList.RemoveAt(0);
			isEventList.RemoveAt(0);
		}
	}


	/// <summary>
	/// Index 0 is read without a check, because OnEndSlideAnim calls this only when entries remain.
	/// </summary>
	public void EndShow(QuestCompleteSlidePopup sr)
	{
		sr.txt_description.text = string.Format(Localization.Instance.Get("slide_popup_mission_complete"), questList[0]);
		
		if(isEventList[0])
		{
			script.img_bg.color = new Color(0.74509805f, 0.019607844f, 0.9490196f, 0.9411765f);
		}
		else
		{
			script.img_bg.color = new Color(0.11764706f, 0.1764706f, 0.21568628f, 0.9411765f);
		}
		
		
		sr.anim_slide.Play("Daily_Mission_Complete_Popup", 0, 0.0f);
		
		questList.RemoveAt(0);
		isEventList.RemoveAt(0);
	}
	
	/// <summary>
	/// With two completed quests, the first slide's end shows the second entry and the second
	/// slide's end destroys the popup.
	/// </summary>
	public void OnEndSlideAnim()
	{
		if(questList.Count == 0)
		{
			Destroy(this.gameObject);
		}
		else
		{
			onEndAnim();
		}
	}
}
