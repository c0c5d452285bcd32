/*
 * Shows one reward tier from a tournament's reward list. It colors the rank label, writes a single
 * rank, a rank range or a top-percent label, and fills the coin and cash columns with amounts and
 * item icons. Both icons and both texts are cleared first. A slot reused for a tier with no coin
 * or cash therefore shows those columns empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentRewardSlotNew : MonoBehaviour
{
    public Text rank;
    public Text rewardCoin;
    public Text rewardCash;
    public Image coinIcon;
    public Image cashIcon;
    readonly Color MY_INFO_COLOR = new Color(26f/255f, 1f, 141f/255f);
    readonly Color TOP_RANK_1_COLOR = new Color(255f / 255f, 192f / 255f, 0f / 255f);
    readonly Color TOP_RANK_2_COLOR = new Color(255f / 255f, 255f / 255f, 255f / 255f);
    readonly Color TOP_RANK_3_COLOR = new Color(221f/255f, 132f/255f, 37f/255f);
    readonly Color DEFAULT_RANKER_COLOR = new Color(134f/255f, 147f/255f, 173f/255f);

    public void SetRewardInfo(TournamentTypeInfo.RewardInfo tournamentRewardInfo, bool isMy = false)
    {
        if (isMy)
        {
            rank.color = MY_INFO_COLOR;
        }
        else
        {
            // The color depends on minRank alone, so a range that starts at 1 gets the first-place
            // color whatever its maxRank is.
            if (tournamentRewardInfo.minRank == 1)
            {
                rank.color = TOP_RANK_1_COLOR;
            }
            else if (tournamentRewardInfo.minRank == 2)
            {
                rank.color = TOP_RANK_2_COLOR;
            }
            else if (tournamentRewardInfo.minRank == 3)
            {
                rank.color = TOP_RANK_3_COLOR;
            }
            else
            {
                rank.color = DEFAULT_RANKER_COLOR;
            }
        }

        // A minRank of 0 marks a percent tier. Ranks 1 to 3 show one number plus the rank suffix.
        // From 4 up the range is shown: minRank 4 and maxRank 10 give 4, the suffix, a tilde, 10
        // and the suffix again.
        if (tournamentRewardInfo.minRank != 0)
        {
            if (tournamentRewardInfo.minRank < 4)
            {
                rank.text = tournamentRewardInfo.minRank.ToString() + Localization.Instance.Get("common_rank");
            }
            else
            {
                rank.text = string.Format("{0}{1} ~ {2}{3}", tournamentRewardInfo.minRank, Localization.Instance.Get("common_rank"), tournamentRewardInfo.maxRank, Localization.Instance.Get("common_rank"));
            }
        }
        else
        {
            // Percent tiers show maxPercent after the localized label, for example the label, a
            // space, then "30%".
            rank.text = string.Format("{0} {1}%", Localization.Instance.Get("common_high_rank_percent"), tournamentRewardInfo.maxPercent);
        }

        coinIcon.enabled = false;
        cashIcon.enabled = false;

        rewardCoin.text = string.Empty;
        rewardCash.text = string.Empty;

        // "N0" adds group separators and no decimals, so 12000 shows as 12,000 in an English
        // culture. Each icon is fetched from the item database by a fixed item id with
        // getIconSprite(1).
        if (tournamentRewardInfo.coin > 0)
        {
            rewardCoin.text = tournamentRewardInfo.coin.ToString("N0");
            coinIcon.sprite = ItemDatabase.Instance.GetAllItemDictionary()[1001].getIconSprite(1);
            coinIcon.enabled = true;
        }
        if (tournamentRewardInfo.cash > 0)
        {
            rewardCash.text = tournamentRewardInfo.cash.ToString("N0");
            cashIcon.sprite = ItemDatabase.Instance.GetAllItemDictionary()[1003].getIconSprite(1);
            cashIcon.enabled = true;
        }
        // Emerald uses the same text and icon as cash and is checked after it. When both are
        // positive, the emerald amount and icon are the ones left on screen.
        if(tournamentRewardInfo.emerald > 0)
        {
            rewardCash.text = tournamentRewardInfo.emerald.ToString("N0");
            cashIcon.sprite = ItemDatabase.Instance.GetAllItemDictionary()[1002].getIconSprite(1);
            cashIcon.enabled = true;
        }
    }
}
