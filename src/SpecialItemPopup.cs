/*
 * Shows a special item popup with a title, item image, description and a backlight animation,
 * closed by a single touch. Create instantiates the prefab under a parent and hides it; ShowDialog
 * fills the text, stores the callback and shows it. A touch reports TOUCH to the callback, and
 * Close plays a sound and destroys the popup.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Purchasing;
using UnityEngine.Events;

public class SpecialItemPopup : MonoBehaviour
{
	public Animator anim_backlight;
	public Text txt_title;
	public Image img_item;
	public Text txt_description;
	public GameObject go_touchEventImg;

	bool isTodayVisible;
	OnDialogSelect onDialogSelect;

	public static SpecialItemPopup Create(Transform transform)
	{
		GameObject go = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.SPECIALITEMPOPUP));
		go.transform.parent = transform;
		go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		RectTransform rt = go.GetComponent<RectTransform>();
		rt.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		SpecialItemPopup popup = go.GetComponent<SpecialItemPopup>();
		popup.go_touchEventImg.SetActive(false);
		popup.gameObject.SetActive(false);

		return popup;
	}

	public void SetItemInfo(int itemSeq)
	{
		if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemSeq))
		{
			img_item.sprite = ItemDatabase.Instance.GetAllItemDictionary()[itemSeq].getIconSprite(1);
		}
	}

	public void SetItemSprite(Sprite sprite)
	{
		img_item.sprite = sprite;
	}

	/// <summary>
	/// An empty title leaves the prefab's title text unchanged.
	/// </summary>
	public void ShowDialog(string content, OnDialogSelect onDialogSelect, string title = "")
	{
		this.onDialogSelect = onDialogSelect;
		this.isTodayVisible = isTodayVisible;

		if (SoundManager.ins)
		{
			SoundManager.ins.PlaySound("FX_UI_Pop_Open");
		}

		if (title.Length > 0)
		{
			txt_title.text = title;
		}
		txt_description.text = content;

		go_touchEventImg.SetActive(true);

		gameObject.SetActive(true);
		// Played after SetActive(true) so the animator runs on an active object.
		anim_backlight.Play("Back_light_effect");
	}

	public void Close()
	{
		if (SoundManager.ins)
		{
			SoundManager.ins.PlaySound("FX_UI_Pop_Closed");
		}
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// Reports TOUCH without closing; Close must be called separately.
	/// </summary>
	public void OnClickTouch()
	{
		if (SoundManager.ins)
		{
			SoundManager.ins.PlaySound("FX_UI_BT_Ok");
		}
		onDialogSelect(RESULT_TYPE.TOUCH);
	}

	public enum RESULT_TYPE
	{
		TOUCH
	}

	public delegate void OnDialogSelect(RESULT_TYPE resultType);

}
