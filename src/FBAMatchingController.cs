using System.Collections;
using UnityEngine;
using LitJson;

/// <summary>
/// The matching screen between finding an opponent and the battle. It takes the search reply
/// (URL_SET_FBA_FIND_M): the opponent (TARGET_INFO, BUFF_LIST), their defending fish
/// (FBA_FISH_LIST), the fish options they share (COMMON_OPTION_LIST), the battle's HISTORY_SEQ and,
/// when paid with cash, the CASH left. It stores them where the game scene reads them, shows the
/// matching background with the player's character, and then loads the game scene for an FBA stage.
/// </summary>
public class FBAMatchingController : MonoBehaviour
{
    public const float MATCHING_TIME = 3f;

    [HideInInspector]
    public GameObject bg;
    [HideInInspector]
    public Transform tr_matchingBackplane;
    [HideInInspector]
    public Transform tr_characterRoot;

    FishBallAttackController fishBallAttackController;

    public void SetFishBallAttackController(FishBallAttackController fishBallAttackController)
    {
        this.fishBallAttackController = fishBallAttackController;
    }

    public void ShowFBAMatching(JsonData data, bool isCash)
    {
        if (isCash && data.Keys.Contains(Param.CASH))
        {
            UserInfo.Instance().cash = int.Parse(data[Param.CASH].ToString());
            TopHUDController.Instance.UpdateTopbarInfo();
        }

        UserInfo.Instance().searchHistorySeq = int.Parse(data[Param.HISTORY_SEQ].ToString());

        if (data.Keys.Contains(Param.COMMON_OPTION_LIST))
        {
            UserInfo.Instance().InitFBAFishCommonOptionList();
            JsonData optionList = data[Param.COMMON_OPTION_LIST];
            for (int i = 0; i < optionList.Count; i++)
            {
                ItemOption option = new ItemOption();
                option.setFishOption(optionList[i]);
                UserInfo.Instance().SetFBAFishCommonOption(option);
            }
        }

        FBADefUserInfo targetInfo = new FBADefUserInfo();
        targetInfo.SetRevengeUserInfo(data[Param.TARGET_INFO], data[Param.BUFF_LIST]);
        UserInfo.Instance().SetFBADefUserInfo(targetInfo);
        Statics.visitUserSeq = int.Parse(data[Param.TARGET_INFO][Param.USER_SEQ].ToString());

        UserInfo.Instance().InitFBAFishInfoList();
        JsonData fishList = data[Param.FBA_FISH_LIST];
        for (int i = 0; i < fishList.Count; i++)
        {
            UserInfo.Instance().SetFBAFishInfo(new FBAFishInfo(fishList[i]));
        }

        if (bg != null)
        {
            bg.SetActive(true);
        }
        if (tr_characterRoot != null && CharacterManager.Instance != null)
        {
            CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), tr_characterRoot, Vector3.zero, Vector3.zero, Vector3.one);
        }

        gameObject.SetActive(true);
        StartCoroutine(StartGameAfterMatching());
    }

    IEnumerator StartGameAfterMatching()
    {
        yield return new WaitForSeconds(MATCHING_TIME);
        StartGame();
    }

    /// <summary>
    /// Same stage set-up as a revenge battle (EnemyFisheryInfoManager.StartGame), but as a new
    /// attack: the background follows the local day of week.
    /// </summary>
    void StartGame()
    {
        Statics.isRevenge = false;
        Statics.stageInfo = new StageInfo(StageInfo.STAGE_TYPE.FBA, 1, 1);

        int bgIndex = 5;
        switch (System.DateTime.Now.DayOfWeek)
        {
            case System.DayOfWeek.Monday: bgIndex = 5; break;
            case System.DayOfWeek.Tuesday: bgIndex = 10; break;
            case System.DayOfWeek.Wednesday: bgIndex = 15; break;
            case System.DayOfWeek.Thursday: bgIndex = 20; break;
            case System.DayOfWeek.Friday: bgIndex = 25; break;
            case System.DayOfWeek.Saturday: bgIndex = 30; break;
            case System.DayOfWeek.Sunday: bgIndex = 20; break;
        }

        string[] fbaData = Statics.stageData.Split('/');
        Statics.stageData = string.Format("bg{0:000}", bgIndex) + "/" + fbaData[1] + "/" + fbaData[2] + "/" + fbaData[3];

        PlayerPrefs.SetString(preferenceInfo.CHECK_BOSS_RETRY, "NO");

        fishBallAttackController.ShowLoading(fishBallAttackController.transform.parent, SeceneInfo.SECENE_GAME);
    }
}
