/*
 * Maps numeric type codes to inspector-assigned sprites. GetIcon takes 1 to 4 for stage kinds and
 * GetRewardIcon takes 1 or 2 for reward kinds; any other code returns null.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageTypeIcon : MonoBehaviour
{
	public Sprite expIcon;
	public Sprite coinIcon;
	public Sprite bossIcon;
	public Sprite secretIcon;
	
	public Sprite rewardCoin;
	public Sprite rewardCash;
	
	public Sprite GetIcon(int type)
	{
		Sprite result = null;
		switch(type)
		{
		case 1:
			result = expIcon;
			break;
		case 2:
			result = coinIcon;
			break;
		case 3:
			result = bossIcon;
			break;
		case 4:
			result = secretIcon;
			break;
		}
		return result;
	}
	
	public Sprite GetRewardIcon(int type)
	{
		Sprite result = null;
		switch(type)
		{
		case 1:
			result = rewardCoin;
			break;
		case 2:
			result = rewardCash;
			break;
		}
		return result;
	}
}
