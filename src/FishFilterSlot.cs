/*
 * Drives one row of a fish grade sort list. SetFishFilterSlot stores the sort direction, hides the
 * check mark and shows the localized label: DOWN shows the highest-grade text and UP the
 * lowest-grade text. A click passes the stored type to the registered delegate, and the owner
 * calls SetCheck to mark the chosen row.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishFilterSlot : MonoBehaviour {

	public enum FILTER_TYPE : int
	{
		FILTER_TYPE_DOWN = 0,
		FILTER_TYPE_UP,
	}

	public delegate void onClickFishFilterDelegate(FILTER_TYPE type);

	public Text textFilterName;
	public Image imageCheck;

	public onClickFishFilterDelegate onClickFilterDelegate;

	[HideInInspector]
	public FILTER_TYPE type;

	public void SetFishFilterSlot(FILTER_TYPE type) {
		this.type = type;

		imageCheck.gameObject.SetActive(false);

		switch (type) {
		case FILTER_TYPE.FILTER_TYPE_DOWN:
			textFilterName.text = Localization.Instance.Get("fishtank_grade_highest");
			break;
		case FILTER_TYPE.FILTER_TYPE_UP:
			textFilterName.text = Localization.Instance.Get("fishtank_grade_lowest");
			break;
		}
	}

	public void setOnClickDelegateFishFilter(onClickFishFilterDelegate onClickFilterDelegate) {
		this.onClickFilterDelegate = onClickFilterDelegate;
	}

	public void onClickFilterClick() {
		// With no delegate registered, a click does nothing.
		if (onClickFilterDelegate != null) {
			onClickFilterDelegate(type);
		}
	}

	public void SetCheck(bool isCheck) {
		imageCheck.gameObject.SetActive(isCheck);
	}
}
