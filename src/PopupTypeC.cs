/*
 * Builds a general dialog from a prefab with a title, an image, a description, currency amounts,
 * OK/Cancel or touch buttons and an optional "hide for today" toggle. Create instantiates it under
 * a parent with every optional part hidden; callers then set the image or goods and call
 * ShowDialog, which shows only the parts the chosen types ask for. Button clicks report a
 * RESULT_TYPE to the stored callback without closing the popup, so close must be called
 * separately; it destroys the popup and may record the date.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Purchasing;
using UnityEngine.Events;

public class PopupTypeC : MonoBehaviour
{

	public Text txt_title;
	public Image img_item;
	public Text txt_description;
	public GameObject go_todayInvisible;
	public Toggle toggle_todayInvisible;
	public GameObject go_ok;
	public GameObject go_cancel;
	public GameObject go_touch;
	public GameObject go_touchEventImg;

	public GameObject go_coin;
	public GameObject go_emerald;
	public GameObject go_coral;
	public GameObject go_hook;

	public Text txt_coin;
	public Text txt_emerald;
	public Text txt_coral;
	public Text txt_hook;

	bool isTodayVisible;
	string pupupId;
	OnDialogSelect onDialogSelect;

	/// <summary>
	/// Hides every optional part and the popup itself, so nothing shows until ShowDialog chooses
	/// what to show.
	/// </summary>
	public static PopupTypeC Create(Transform transform)
	{
		GameObject go = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.POPUPTYPEC));
		go.transform.parent = transform;
		go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		RectTransform rt = go.GetComponent<RectTransform>();
		rt.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		PopupTypeC popup = go.GetComponent<PopupTypeC>();
		popup.img_item.gameObject.SetActive(false);
		popup.go_todayInvisible.SetActive(false);
		popup.go_ok.SetActive(false);
		popup.go_cancel.SetActive(false);
		popup.go_touch.SetActive(false);
		popup.go_touchEventImg.SetActive(false);
		popup.gameObject.SetActive(false);

		return popup;
	}

	public void SetItemInfo(int itemSeq)
	{
		if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemSeq))
		{
			img_item.sprite = ItemDatabase.Instance.GetAllItemDictionary()[itemSeq].getIconSprite(1);
			print("img_item.sprite - " + img_item.sprite.name);
		}
	}

	public void SetItemSprite(Sprite sprite)
	{
		print("sprite - " + sprite.name);

		// Post images get 364x364; all others get 200x200, set only when the width isn't already
		// 200.
		if (isPostImageSizeup)
		{
			img_item.rectTransform.sizeDelta = new Vector2(364, 364);
		} else if (img_item.rectTransform.sizeDelta.x != 200)
		{
			img_item.rectTransform.sizeDelta = new Vector2(200, 200);
		}

		img_item.sprite = sprite;
	}

	public void SetSpriteSize(Vector2 size, Vector3 scale)
	{
		img_item.rectTransform.sizeDelta = size;
		img_item.rectTransform.localScale = scale;
	}

	bool isPostImageSizeup;
	public void SetPostImageSizeUp()
	{
		isPostImageSizeup = true;
	}

	public void SetPreserveAspect()
	{
		img_item.preserveAspect = true;
	}

	/// <summary>
	/// Stores the callback, the popup id and the toggle choice that close needs later.
	/// </summary>
	public void ShowDialog(POPUP_TYPE type, POPUP_BTN_TYPE btnType, string content, OnDialogSelect onDialogSelect, string pupupId = "", bool isTodayVisible = false, string title = "")
	{
		this.onDialogSelect = onDialogSelect;
		this.isTodayVisible = isTodayVisible;
		this.pupupId = pupupId;

		if (SoundManager.ins)
		{
			SoundManager.ins.PlaySound("FX_UI_Pop_Open");
		}

		// A given title turns UILocalize off so the text isn't replaced; an empty title leaves the
		// localized title in charge.
		UILocalize uiLocalize = (UILocalize)txt_title.GetComponent(typeof(UILocalize));
		if(title.Length > 0)
		{
			uiLocalize.enabled = false;
			txt_title.text = title;

		}
		else
		{
			uiLocalize.enabled = true;
		}
		txt_description.text = content;

		img_item.gameObject.SetActive(true);
		// ITEM keeps whatever sprite was set earlier; TEXT_ONLY loads the alert icon from the
		// image bundle.
		switch (type)
		{
			case POPUP_TYPE.ITEM:
				img_item.gameObject.SetActive(true);
				break;
			case POPUP_TYPE.TEXT_ONLY:
				img_item.sprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "ic_alert_001");

				img_item.gameObject.SetActive(true);
				break;
		}

		switch (btnType)
		{
			case POPUP_BTN_TYPE.OK_OR_CANCEL:
				go_ok.SetActive(true);
				go_cancel.SetActive(true);
				break;
			case POPUP_BTN_TYPE.TOUCH:
				go_touch.SetActive(true);
				go_touchEventImg.SetActive(true);
				break;

		}

		go_todayInvisible.SetActive(isTodayVisible);

		gameObject.SetActive(true);
	}

	public void close()
	{
		// Writes today's date as yyyyMMdd under pupupId only when the toggle was offered and is
		// on.
		if (isTodayVisible && toggle_todayInvisible.isOn)
		{
			PlayerPrefs.SetString(pupupId, DateTime.Now.ToString("yyyyMMdd"));
		}

		if (SoundManager.ins)
		{
			SoundManager.ins.PlaySound("FX_UI_Pop_Closed");
		}
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// Only positive amounts are shown, formatted with group separators for the current culture
	/// (12345 becomes 12,345 in English cultures); zero or negative hides that currency.
	/// </summary>
	public void SetGoods(int coin = 0, int emerald = 0, int coral = 0, int hook = 0)
	{
		if (coin > 0)
		{
			txt_coin.text = coin.ToString("n0");
			go_coin.SetActive(true);
		}
		else
		{
			go_coin.SetActive(false);
		}

		if (emerald > 0)
		{
			txt_emerald.text = emerald.ToString("n0");
			go_emerald.SetActive(true);
		}
		else
		{
			go_emerald.SetActive(false);
		}

		if (coral > 0)
		{
			txt_coral.text = coral.ToString("n0");
			go_coral.SetActive(true);
		}
		else
		{
			go_coral.SetActive(false);
		}

		if (hook > 0)
		{
			txt_hook.text = hook.ToString("n0");
			go_hook.SetActive(true);
		}
		else
		{
			go_hook.SetActive(false);
		}
	}

	/// <summary>
	/// Reports OK to the callback.
	/// </summary>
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

	public void OnClickTouch()
	{
		if (SoundManager.ins)
		{
			SoundManager.ins.PlaySound("FX_UI_BT_Ok");
		}
		onDialogSelect(RESULT_TYPE.TOUCH);
	}

	public enum POPUP_TYPE
	{
		ITEM,
		TEXT_ONLY
	}

	public enum POPUP_BTN_TYPE
	{
		OK_OR_CANCEL,
		TOUCH
	}

	public enum RESULT_TYPE
	{
		OK,
		CANCEL,
		TOUCH
	}

	public delegate void OnDialogSelect(RESULT_TYPE resultType);

}
