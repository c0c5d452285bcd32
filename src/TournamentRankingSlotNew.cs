/*
 * Draws a ranking row that shows a badge by rank. Ranks 1–3 each switch on their own grade object,
 * and every other rank switches on the fourth one. The value text is formatted as a size when
 * tournamentType is 1 and as a plain number otherwise. setUINullData resets the row to show no
 * badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentRankingSlotNew : MonoBehaviour
{
    public Text textRank;
    public Image imageProfile;
    public Text textLevel;
    public Text textName;
    public Text textCount;

    /// <summary>
    /// Indexes 0–2 are the first-, second- and third-place badges, and index 3 is the generic
    /// badge. The switch below needs at least four elements.
    /// </summary>
    public GameObject[] go_Grade = new GameObject[4];

    public void SetRankingInfo(TournamentRankingInfo tournamentInfo)
    {
        // All badges are hidden first, so a reused row never keeps the badge from an earlier rank.
        for (int i = 0; i < go_Grade.Length; ++i)
        {
            go_Grade[i].SetActive(false);
        }

        textRank.enabled = false;

        switch (tournamentInfo.rank)
        {
            case 1:
                {
                    go_Grade[0].SetActive(true);
                }
                break;

            case 2:
                {
                    go_Grade[1].SetActive(true);
                }
                break;

            case 3:
                {
                    go_Grade[2].SetActive(true);
                }
                break;

            // Any rank other than 1–3 lands here, including 0 and negative values.
            default:
                {
                    go_Grade[3].SetActive(true);
                    textRank.text = tournamentInfo.rank + "위";
                }
                break;
        }

        textLevel.text = "Lv." + tournamentInfo.level;
        textName.text = tournamentInfo.nickname;

        string valueStr;
        if (tournamentInfo.tournamentType == 1)
        {
            // The float value is cast to int, which truncates it, before FishInfo formats it as a
            // size.
            valueStr = FishInfo.ParseSizeStringToInteger((int)tournamentInfo.value);
        }
        else
        {
            valueStr = tournamentInfo.value.ToString("N0");
        }
        textCount.text = valueStr + tournamentInfo.unit;
    }

    /// <summary>
    /// Hides every badge and the rank text without touching level, name or count, so those keep
    /// their last values.
    /// </summary>
    public void setUINullData()
    {
        for (int i = 0; i < go_Grade.Length; ++i)
        {
            go_Grade[i].SetActive(false);
        }

        textRank.enabled = false;
    }
}
