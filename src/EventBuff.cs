/*
 * Shows the remaining count of a coin or exp bonus as an icon plus a text. SetEventBuffInfo stores
 * the type and refreshes at once, and UpdateBuff reads the count from UserInfo each time it runs.
 * The icon is greyed when the count is zero or less and lit otherwise. The text turns green when
 * the user's package grants the matching bonus.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventBuff : MonoBehaviour
{
	public Image		imagePotionIcon;
	public Text		    textBuffTime;

	private int			buffType;

	public void SetEventBuffInfo(int buffType)
	{
        this.buffType = buffType;
		UpdateBuff ();
	}

	public void UpdateBuff(bool isUse = false)
	{
        int buffCnt = 0;
        // A buffType of 0 reads the coin count; any other value reads the exp count.
        if (buffType == 0)
        {
            buffCnt = UserInfo.Instance().GetBonusCoinCnt();
        }
        else
        {
            buffCnt = UserInfo.Instance().GetBonusExpCnt();
        }

        if (buffCnt <= 0)
        {
            SetActiveBuff(false);
        }

        // With isUse true, a positive count leaves the icon and text unchanged, and a zero count
        // keeps the "-" that SetActiveBuff(false) wrote.
        if (!isUse)
        {
            if (buffCnt > 0)
            {
                SetActiveBuff(true, buffCnt);
            }

            // This also runs after SetActiveBuff(false), so an empty buff shows its count, for
            // example "0", in place of "-".
            textBuffTime.text = buffCnt.ToString();
        }
	}

    private void SetActiveBuff(bool isActive, int cnt = 0)
    {
        if (isActive)
        {
            imagePotionIcon.color = Color.white;
			bool isPackageBonus = false;
			// PackageSeq 100000 checks the coin bonus for type 0 and the exp bonus for type 1.
			// PackageSeq 100001 checks the exp bonus only, and any other package keeps white text.
			if (UserInfo.Instance ().PackageSeq == 100000) {
				if (buffType == 0) {
					isPackageBonus = UserInfo.Instance ().IsPackageCoinBonus ();
				} else if (buffType == 1) {
					isPackageBonus = UserInfo.Instance ().IsPackageExpBonus ();
				}
			} else if (UserInfo.Instance ().PackageSeq == 100001) {
				if (buffType == 1) {
					isPackageBonus = UserInfo.Instance ().IsPackageExpBonus ();
				}
			}
			if (isPackageBonus) {
				textBuffTime.color = new Color32 (83,255,0,255);
			} else {
				textBuffTime.color = Color.white;
			}
        }
        else
        {
            imagePotionIcon.color = new Color32(100, 100, 100, 200);
            textBuffTime.text = "-";
            textBuffTime.color = Color.white;
        }
    }
}
