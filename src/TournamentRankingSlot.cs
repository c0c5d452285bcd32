/*
 * Draws one row of a tournament ranking list from a TournamentRankingInfo. It first picks a text
 * colour: the player's own row, the top three or everyone else. Then it fills the text fields,
 * falling back to dash placeholders if filling them throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentRankingSlot : MonoBehaviour {

    public Text rank;
    public Image profile;
    public Text level;
    public Text userName;
    public Text size;
    public Image outLineMy;

    /// <summary>
    /// These are RGB colours written as 0–255 values divided by 255. The three-argument Color
    /// constructor leaves alpha at 1.
    /// </summary>
    private Color MY_INFO_COLOR = new Color(26.0f / 255.0f, 255.0f / 255.0f, 141.0f / 255.0f);
    private Color TOP_RANKER_COLOR = new Color(251.0f / 255.0f, 1.0f, 0.0f, 1.0f);
    private Color DEFAULT_RANKER_COLOR = new Color(1.0f, 1.0f, 1.0f);

    public delegate void onClickItemDelegate(int missionSeq);
    public onClickItemDelegate onClickDelegate;

    public void SetRankingInfo(TournamentRankingInfo tournamentInfo , bool isMy)
    {
        // The player's own row takes priority, so it gets the highlight colour and outline even
        // when its rank is 1–3.
        if(isMy)
        {
          rank.color = MY_INFO_COLOR;
          level.color = MY_INFO_COLOR;
          userName.color = MY_INFO_COLOR;
          size.color = MY_INFO_COLOR;
          outLineMy.gameObject.SetActive(true);
        }
        else
        {
            // Any rank at or below 3 counts as a top ranker, including 0 from an entry that had no
            // rank key.
            if(tournamentInfo.rank <= 3)
            {
                rank.color = TOP_RANKER_COLOR;
                level.color = TOP_RANKER_COLOR;
                userName.color = TOP_RANKER_COLOR;
                size.color = TOP_RANKER_COLOR;
            }
            else
            {
                rank.color = DEFAULT_RANKER_COLOR;
                level.color = DEFAULT_RANKER_COLOR;
                userName.color = DEFAULT_RANKER_COLOR;
                size.color = DEFAULT_RANKER_COLOR;
            }
            outLineMy.gameObject.SetActive(false);
        }


        try
        {
            rank.text = tournamentInfo.rank + string.Empty;
            profile.sprite = TopHUDController.Instance.defaultUser.GetSprite();
            level.text = "lv." + tournamentInfo.level;
            userName.text = tournamentInfo.nickname;
            // "n0" rounds to a whole number with group separators. For example, 1234.6 with unit
            // "cm" shows as "1,235cm" in a culture that uses comma separators.
            size.text = tournamentInfo.value.ToString("n0") + tournamentInfo.unit;
        }
        catch (System.Exception)
        {
            // The profile sprite is set again here because the exception may have been thrown
            // before the sprite line ran.
            rank.text = "-";
            profile.sprite = TopHUDController.Instance.defaultUser.GetSprite();
            level.text = "--";
            userName.text = "----";
            size.text = "---";
        }
    }
}
