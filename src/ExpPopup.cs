/*
 * Queues items and fish that gained experience and shows them one at a time in one shared popup
 * with an animated experience bar. Callers fill the queues with AddItem, AddFish and AddExp on the
 * lazily created Instance, then call ShowPopup with a transform so the popup is parented under a
 * nearby Canvas. Each display takes the first queued entry, fills the slot, name, count and bar,
 * then removes that entry. Each tap hides the popup and, after a short delay, shows the next
 * entry, items before fish, until both queues are empty and the close callback runs.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Purchasing;
using UnityEngine.Events;

public class ExpPopup : MonoBehaviour
{

	static GameObject go_popup = null;

	public Text txt_itemName;
	public Text txt_itemCount;
	public ItemSlot itemSlot;
	public Text txt_exp;
	public Image img_exp;

	/// <summary>
	/// Experience gained by a line or lure item; AddExp replaces it rather than adding to it, and
	/// SetItemInfo uses it as both the gain and the offset for the starting value.
	/// </summary>
	[HideInInspector] public int lineLureExp;

	Transform tr;
	/// <summary>
	/// Display queues keyed by invenSeq and myFishSeq; each display removes the entry it showed, so
	/// these counts decide whether a tap shows more or closes.
	/// </summary>
	Dictionary<int, ItemInfo> itemDic = new Dictionary<int, ItemInfo>();
	Dictionary<int, FishInfo> fishDic = new Dictionary<int, FishInfo>();
	OnTouch onTouch;
	OnClose onClose;

	static ExpPopup instance;
	public static ExpPopup Instance
	{
		get
		{
			// Built on first access from the asset bundle prefab, kept hidden until an entry is
			// shown, and kept across scene loads so later calls reuse it.
			if (instance == null)
			{
				go_popup = (Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.EXPPOPUP)));
				go_popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				instance = go_popup.GetComponent<ExpPopup>();
				go_popup.SetActive(false);

				DontDestroyOnLoad(go_popup);
			}
			return instance;
		}
	}

	/// <summary>
	/// Uses the given transform if it has a Canvas, else its parent if that has one, else the
	/// outermost Canvas found among up to ten further ancestors; if none is found, the given
	/// transform is kept.
	/// </summary>
	void SetTransform(Transform transform)
	{
		this.tr = transform;
		if (tr.GetComponent<Canvas>() == null)
		{
			Transform tmp = CheckTransform(tr);
			if (tmp.GetComponent<Canvas>() != null)
			{
				this.tr = tmp;
			}
			else
			{
				for (int i = 0; i < 10; i++)
				{
					tmp = CheckTransform(tmp);
					if (tmp.GetComponent<Canvas>() != null)
					{
						this.tr = tmp;
					}
				}
			}


		}
	}
	Transform CheckTransform(Transform tr)
	{
		if (tr.parent != null)
		{
			return tr.parent;
		}
		return tr;
	}


	void SetDic(Dictionary<int, ItemInfo> dic)
	{
		itemDic = dic;
	}

	void SetFishDic(Dictionary<int, FishInfo> dic)
	{
		fishDic = dic;
	}

	public void AddExp(int exp)
	{
		lineLureExp = exp;
	}

	/// <summary>
	/// An owned item is swapped for the user's own inventory object, so exp changes land on it. The
	/// first add stores getExpCount 1 with exp unchanged; later adds with the same invenSeq raise
	/// both by one, so three adds give getExpCount 3 and exp up by 2.
	/// </summary>
	public void AddItem(ItemInfo itemInfo)
	{
		ItemInfo item;
		if (UserInfo.Instance().isGetItem(itemInfo))
		{
			print("AddItem add2");
			item = UserInfo.Instance().getItems()[itemInfo.invenSeq];
		}
		else
		{
			print("AddItem new");
			item = itemInfo;
		}

		if (itemDic.ContainsKey(item.invenSeq))
		{
			itemDic[item.invenSeq].exp++;
			itemDic[item.invenSeq].getExpCount++;

		}
		else
		{
			item.getExpCount = 1;
			itemDic.Add(item.invenSeq, item);
		}
	}

	public void AddFish(FishInfo fishInfo)
	{
		if (fishDic.ContainsKey(fishInfo.myFishSeq))
		{
			fishDic[fishInfo.myFishSeq].exp++;
			fishDic[fishInfo.myFishSeq].getExpCount++;

		}
		else
		{
			fishInfo.getExpCount = 1;
			fishDic.Add(fishInfo.myFishSeq, fishInfo);
		}
	}

	public void SetOnTouch(OnTouch onTouch)
	{
		this.onTouch = onTouch;
	}

	/// <summary>
	/// With both queues empty nothing happens; otherwise the installed touch callback keeps showing
	/// items, then switches to fish once items run out.
	/// </summary>
	public void ShowPopup(Transform tr)
	{
		if (itemDic.Count > 0)
		{
			SetTransform(tr);
			go_popup.transform.parent = this.tr;
			go_popup.transform.localPosition = Vector3.zero;
			go_popup.transform.localScale = Vector3.one;

			SetItemInfo(instance);
			instance.SetOnTouch(() =>
			{
				if (itemDic.Count > 0)
				{
					SetItemInfo(instance);
				}
				else
				{
					SetFishInfo(instance);
				}
			});
		}
		else if (fishDic.Count > 0)
		{
			print("Show Popup");
			SetTransform(tr);
			go_popup.transform.parent = this.tr;
			go_popup.transform.localPosition = Vector3.zero;
			go_popup.transform.localScale = Vector3.one;

			SetFishInfo(instance);
			instance.SetOnTouch(() =>
			{
				SetFishInfo(instance);
			});
		}
	}

	/// <summary>
	/// Needs a non-empty queue, which ShowPopup and its callback check first. haveCount is the exp
	/// before this batch, e.g. exp 7 and getExpCount 3 start the bar at 4.
	/// </summary>
	public void SetItemInfo(ExpPopup script)
	{
		List<int> keyList = new List<int>(itemDic.Keys);
		script.SetDic(itemDic);
		bool isNewItem = itemDic[keyList[0]].invenSeq == 0 ? true : false;
		script.itemSlot.SetItemInfoUI(itemDic[keyList[0]], true, true, true, isNewItem, true, 0, true);
		script.txt_itemName.text = itemDic[keyList[0]].getPrintName();
		script.txt_itemCount.text = String.Format("x {0}", itemDic[keyList[0]].getExpCount);

		print("itemDic [keyList [0]].item.type : " + itemDic[keyList[0]].item.type);


		maxCount = itemDic[keyList[0]].item.GetNextUpExp();
		currentCount = itemDic[keyList[0]].exp;
		int getCount = itemDic[keyList[0]].getExpCount;

		bool isLineLure = false;
		bool isMaxLevel = false;
		if ((itemDic[keyList[0]].item.type == Item.ITEM_TYPE.LINE.GetHashCode() || itemDic[keyList[0]].item.type == Item.ITEM_TYPE.LURE.GetHashCode()))
		{
			haveCount = itemDic[keyList[0]].exp - lineLureExp;
			print(String.Format("exp : {0}, upgradeExp : {1}", itemDic[keyList[0]].exp, lineLureExp));
			countProgress = lineLureExp;
			getCount = lineLureExp;

			if (currentCount > maxCount)
			{
				isMaxLevel = true;
			}

			isLineLure = true;
		}
		else
		{
			haveCount = itemDic[keyList[0]].exp - itemDic[keyList[0]].getExpCount;
			countProgress = itemDic[keyList[0]].getExpCount;
		}

		txt_exp.text = string.Format("{0}/{1}", haveCount, maxCount);
		print(String.Format("haveCount : {0} / maxCount : {1} / currentCount : {2} / getCount : {3}", haveCount, maxCount, currentCount, getCount));
		nextPrintCount = haveCount;
		// Above the requirement plays full-bar passes, zero exp shows an empty bar, line or lure
		// at max level plays one full pass, and anything else plays a partial fill.
		if (haveCount > maxCount)
		{
			if (isLineLure)
			{
				SetLineLureMaxProgress(haveCount + getCount);
			}
			else
			{
				SetMaxProgress(itemDic[keyList[0]].getExpCount);
			}
		}
		else if (currentCount == 0)
		{
			txt_exp.text = string.Format("{0}/{1}", currentCount, maxCount);
			script.img_exp.fillAmount = 0;
		}
		else if (isMaxLevel)
		{
			SetLineLureMaxProgress(haveCount + getCount);
		}
		else
		{
			SetProgress(haveCount, getCount, maxCount);
		}

		itemDic.Remove(keyList[0]);

		go_popup.SetActive(true);
	}

	public void SetFishInfo(ExpPopup script)
	{
		List<int> keyList = new List<int>(fishDic.Keys);
		script.SetFishDic(fishDic);
		bool isNewItem = fishDic[keyList[0]].isNewInvenItem;
		script.itemSlot.SetFishInfoUI(fishDic[keyList[0]], true, true, true, isNewItem, false, true);

		script.txt_itemName.text = fishDic[keyList[0]].GetFishName();
		script.txt_itemCount.text = String.Format("x {0}", fishDic[keyList[0]].getExpCount);

		maxCount = fishDic[keyList[0]].GetNextUpExp();
		haveCount = fishDic[keyList[0]].exp - fishDic[keyList[0]].getExpCount;
		currentCount = fishDic[keyList[0]].exp;
		txt_exp.text = string.Format("{0}/{1}", haveCount, maxCount);

		int getCount = fishDic[keyList[0]].getExpCount;
		print(String.Format("haveCount : {0} / maxCount : {1} / currentCount : {2} / getCount : {3}", haveCount, maxCount, currentCount, getCount));
		countProgress = fishDic[keyList[0]].getExpCount;
		nextPrintCount = haveCount;
		if (haveCount > maxCount)
		{
			SetMaxProgress(fishDic[keyList[0]].getExpCount);
		}
		else if (currentCount == 0)
		{
			txt_exp.text = string.Format("{0}/{1}", currentCount, maxCount);
			script.img_exp.fillAmount = 0;
		}
		else
		{
			SetProgress(haveCount, getCount, maxCount);
		}

		fishDic.Remove(keyList[0]);

		go_popup.SetActive(true);
	}

	/// <summary>
	/// After 0.2 seconds the touch callback set by ShowPopup shows the next entry.
	/// </summary>
	public void OnClickTouch()
	{
		if (SoundManager.ins)
		{
			SoundManager.ins.PlaySound("FX_UI_BT_Ok");
		}

		if (itemDic.Count == 0 && fishDic.Count == 0)
		{
			if (onClose != null)
			{
				onClose();
			}
			gameObject.SetActive(false);
		}
		else
		{
			go_popup.SetActive(false);
			Invoke("DelayShow", 0.2f);
		}

	}

	void DelayShow()
	{
		onTouch();
	}


	/// <summary>
	/// countProgress is the gain still to animate, nextPrintCount the number shown before the slash
	/// when a pass ends.
	/// </summary>
	float startProgress;
	float endProgress;
	float speedProgress;
	int countProgress;
	int haveCount;
	int maxCount;
	int currentCount;
	int nextPrintCount;
	float DEFAULT_SPEED = 0.08f;
	/// <summary>
	/// With max 10, have 3 and getCount 2 fill from 0.3 to 0.5 and end on 5/10. If have + getCount
	/// exceeds max, the bar fills to 1 and countProgress drops by the max - have points used.
	/// </summary>
	void SetProgress(int have, int getCount, int max)
	{
		print("SetProgress");
		startProgress = (float)have / (float)max;
		speedProgress = DEFAULT_SPEED;
		if ((have + getCount) > max)
		{
			nextPrintCount++;
			countProgress -= (max - have);
			endProgress = 1;

		}
		else
		{
			nextPrintCount = have + getCount;
			countProgress = 0;
			endProgress = (float)(have + getCount) / (float)max;
		}

		img_exp.fillAmount = startProgress;
		isProgress = true;
	}

	void SetMaxProgress(int count)
	{
		print("SetMaxProgress");
		startProgress = 0;
		endProgress = 1;
		speedProgress = DEFAULT_SPEED;
		nextPrintCount++;
		countProgress--;
		img_exp.fillAmount = 0;
		isProgress = true;
	}

	/// <summary>
	/// countProgress -1 keeps RunPrgress from chaining further passes.
	/// </summary>
	void SetLineLureMaxProgress(int nextPrintCount)
	{
		print("SetMaxProgress");
		startProgress = 0;
		endProgress = 1;
		speedProgress = DEFAULT_SPEED;
		this.nextPrintCount = nextPrintCount;
		countProgress = -1;
		img_exp.fillAmount = 0;
		isProgress = true;
	}

	bool isProgress;
	private void Update()
	{
		if (isProgress)
		{
			RunPrgress();
		}
	}
	/// <summary>
	/// Adds 0.08 per frame, so a full bar takes about 13 frames. At endProgress the animation stops
	/// and shows nextPrintCount (negatives as 0) over maxCount; after a full pass, another pass
	/// starts while countProgress is positive.
	/// </summary>
	private void RunPrgress()
	{
		int text = 0;
		img_exp.fillAmount += speedProgress;
		if (img_exp.fillAmount >= endProgress)
		{
			isProgress = false;
			if ((int)endProgress == 1)
			{
				if (nextPrintCount < 0)
				{
					text = 0;
				}
				else
				{
					text = nextPrintCount;
				}
				txt_exp.text = string.Format("{0}/{1}", text, maxCount);

				if (countProgress > 0)
				{
					SetMaxProgress(countProgress);
				}
			}
			else
			{
				if (nextPrintCount < 0)
				{
					text = 0;
				}
				else
				{
					text = nextPrintCount;
				}
				txt_exp.text = string.Format("{0}/{1}", text, maxCount);
			}

		}
	}

	public delegate void OnTouch();

	public void SetOnClose(OnClose onClose)
	{
		this.onClose = onClose;
	}

	public delegate void OnClose();

}
