using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fishery's daily reward corner: the reward box, shown while today's reward is still to be
/// taken (AquariumInfo.isBoxReward), and the minutes the fishery has been watched
/// (AquariumInfo.viewMin), which go on counting while the fishery is open.
/// </summary>
public class FisheryRewardManager : MonoBehaviour
{
	public GameObject go_rewardBox;
	public Text txt_viewMin;

	/// <summary>
	/// Called each time the fishery is set up; the watch counter restarts from the server's value.
	/// </summary>
	public void Init()
	{
		UpdateUI(true);
	}

	/// <summary>
	/// isRestart restarts the watch counter from the current viewMin, as after buying a new area,
	/// which sets viewMin back to 0.
	/// </summary>
	public void UpdateUI(bool isRestart)
	{
		AquariumInfo aquariumInfo = UserInfo.Instance().getAquariumInfo();
		if (aquariumInfo == null)
		{
			return;
		}

		go_rewardBox.SetActive(aquariumInfo.isBoxReward);
		txt_viewMin.text = aquariumInfo.viewMin.ToString();

		if (isRestart && gameObject.activeInHierarchy)
		{
			StopCoroutine("CountViewTime");
			StartCoroutine("CountViewTime");
		}
	}

	IEnumerator CountViewTime()
	{
		while (true)
		{
			yield return new WaitForSeconds(60f);

			AquariumInfo aquariumInfo = UserInfo.Instance().getAquariumInfo();
			if (aquariumInfo == null)
			{
				yield break;
			}
			aquariumInfo.viewMin++;
			txt_viewMin.text = aquariumInfo.viewMin.ToString();
		}
	}
}
