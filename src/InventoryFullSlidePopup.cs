using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slide-in notice that an item or fish did not fit: either its experience was turned into coins
/// (OVER_EXP, with the coins), or it went to the temporary inventory (TEMP_INVEN). Built with new
/// like QuestCompleteSlidePopup: the instance spawns the slide popup prefab under the nearest
/// Canvas, and the prefab's own component removes it when its slide animation ends.
/// </summary>
public class InventoryFullSlidePopup : MonoBehaviour
{
	public enum SLIDE_POPUP
	{
		OVER_EXP,
		TEMP_INVEN,
	}

	public Animator anim_slide;
	public Text txt_description;

	public InventoryFullSlidePopup()
	{
	}

	public InventoryFullSlidePopup(Transform transform, SLIDE_POPUP type, int reward)
	{
		// The popup goes under the nearest Canvas at or above the given transform, or under the
		// transform itself when there is none.
		Transform tr = transform;
		while (tr.GetComponent<Canvas>() == null && tr.parent != null)
		{
			tr = tr.parent;
		}
		if (tr.GetComponent<Canvas>() == null)
		{
			tr = transform;
		}

		GameObject go_popup = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.SLIDE_POPUP));
		go_popup.transform.parent = tr;
		go_popup.transform.localScale = new Vector3(1, 1, 1);

		// Same start spot as the quest slide popup.
		RectTransform rt = go_popup.GetComponent<RectTransform>();
		rt.localPosition = new Vector3(0.0f, -430.0f, 0.0f);

		InventoryFullSlidePopup script = go_popup.GetComponent<InventoryFullSlidePopup>();
		switch (type)
		{
			case SLIDE_POPUP.OVER_EXP:
				script.txt_description.text = string.Format(Localization.Instance.Get("slide_popup_over_exp"), reward.ToString("N0"));
				break;
			case SLIDE_POPUP.TEMP_INVEN:
				script.txt_description.text = Localization.Instance.Get("slide_popup_temp_inven");
				break;
		}
	}

	/// <summary>
	/// Called at the end of the slide animation.
	/// </summary>
	public void OnEndSlideAnim()
	{
		Destroy(this.gameObject);
	}
}
