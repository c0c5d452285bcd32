/*
 * Shows one row of a reward table. The rank label takes the player's color for the player's own
 * row, and otherwise a color picked by top-three position. Its text shows either a top-N position
 * or a localized percent bracket, and the reward text is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentRewardSlot : MonoBehaviour
{
    public Text rank;
    public Text reward;
    readonly Color MY_INFO_COLOR = new Color(26f/255f, 1f, 141f/255f);
    readonly Color TOP_RANK_1_COLOR = new Color(1f, 121f/255f, 19f/255f);
    readonly Color TOP_RANK_2_COLOR = new Color(1f, 200f/255f, 131f/255f);
    readonly Color TOP_RANK_3_COLOR = new Color(1f, 200f/255f, 131f/255f);
    readonly Color DEFAULT_RANKER_COLOR = new Color(1f, 1f, 1f);

    public void SetRewardInfo(TournamentRewardInfo tournamentRewardInfo, bool isMy)
    {
        if(isMy)
        {
            rank.color = MY_INFO_COLOR;
            reward.color = MY_INFO_COLOR;
        }
        else
        {
            // For other players' rows only the rank text is recolored. Ranks 2 and 3 use identical
            // color values.
            if(tournamentRewardInfo.rankRange == 1)
            {
                rank.color = TOP_RANK_1_COLOR;
            }
            else if(tournamentRewardInfo.rankRange == 2)
            {
                rank.color = TOP_RANK_2_COLOR;
            }
            else if(tournamentRewardInfo.rankRange == 3)
            {
                rank.color = TOP_RANK_3_COLOR;
            }
            else
            {
                rank.color = DEFAULT_RANKER_COLOR;
            }
        }

        // A rankRange of 0 marks a percentage row. For example, rankPercent 10 fills argument {0}
        // of the localized pattern, while rankRange 5 shows "Top5".
        if(tournamentRewardInfo.rankRange != 0)
        {
            rank.text = "Top" + tournamentRewardInfo.rankRange;
        }
        else
        {
            rank.text = string.Format(Localization.Instance.Get("common_high_rank_percent_d"), tournamentRewardInfo.rankPercent);
        }

        reward.text = string.Empty;
    }
}
