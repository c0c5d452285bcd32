using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup for a boss stage on the map, opened by MapController in place of StagePopup. It shows the
/// stage and its hook cost; the start button starts the boss fishing through
/// MapController.GameStart.
/// </summary>
public class BossStagePopup : MonoBehaviour
{
	public Text txt_stageTitle;
	public Text txt_hookCost;

	private MapInfo mapInfo;
	private MapController mapController;

	public void ShowPopup(MapInfo mapInfo, MapController mapController)
	{
		this.mapInfo = mapInfo;
		this.mapController = mapController;

		txt_stageTitle.text = mapInfo.stageName;
		txt_hookCost.text = mapInfo.fishHookCost.ToString();

		if (SoundManager.ins != null)
		{
			SoundManager.ins.PlayCommonSingle(mapController.sound.clip_popupShow);
		}
		gameObject.SetActive(true);
	}

	public void OnClickStart()
	{
		if (SoundManager.ins != null)
		{
			SoundManager.ins.PlayCommonSingle(mapController.sound.clip_start);
		}

		// A new boss run is not a retry; the game reads this flag when the stage loads.
		PlayerPrefs.SetString(preferenceInfo.CHECK_BOSS_RETRY, "NO");
		mapController.GameStart(mapInfo);
	}

	public void OnClickClose()
	{
		if (SoundManager.ins != null)
		{
			SoundManager.ins.PlayCommonSingle(mapController.sound.clip_popupClose);
		}
		gameObject.SetActive(false);
	}
}
