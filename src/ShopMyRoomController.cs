/*
 * Keeps a row of tabs matched to one selected index and reports each change of index to a
 * registered callback, passing the old and the new index.
 */
using UnityEngine;

public class ShopMyRoomController : MonoBehaviour 
{
	public delegate void OnClickShopMyRoomButtonDelegate(int before, int current);
	public OnClickShopMyRoomButtonDelegate buttonDelegate;

	/// <summary>
	/// Starts at -1, so the first click on any tab counts as a change and reports -1 as the
	/// previous value.
	/// </summary>
	int currentType = -1;
	public GameObject[] tabOnList = new GameObject[3];
	public GameObject[] tabOffList = new GameObject[3];

	public void SetDelegate(OnClickShopMyRoomButtonDelegate buttonDelegate)
	{
		this.buttonDelegate = buttonDelegate;
	}

	/// <summary>
	/// Stores the index without touching the tabs, so a later click on that same index is ignored.
	/// </summary>
	public void SetCurrentType(int type)
	{
		currentType = type;
	}

	public void SetType(int type)
	{
		currentType = type;
		// Only the tab whose index equals type is switched on; an index outside the array turns
		// every tab off.
		for (int i = 0; i < tabOnList.Length; ++i)
		{
			if (type == i)
			{
				tabOnList[i].SetActive(true);
			}
			else
			{
				tabOnList[i].SetActive(false);
			}
		}
	}

	public void OnClickButton(int type)
	{
		if (type != currentType)
		{
			if (SoundManager.ins != null)
			{
				SoundManager.ins.PlaySound("FX_UI_BT_Tap");
			}

            // The delegate is called without a null check, so SetDelegate must run before any tab
            // change. It receives the old index because SetType runs only afterwards.
            buttonDelegate(currentType, type);

            SetType(type);
		}
	}
}
