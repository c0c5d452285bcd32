/*
 * Shows a popup when the player's level equals a row's required level in the stage table,
 * announcing either a newly unlocked map or a newly unlocked stage. On first use CheckUnlock
 * parses the table into a dictionary keyed by required level, then fills the texts, activates that
 * map's background and plays the show animation. If the popup is already visible, a coroutine
 * hides it for 0.2 seconds and runs the check again. OnClickGo hands the row's map and stage to
 * Statics and calls RequestViewMap, so SetGameManager must be called first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using renrira;

public class UnlockMapStagePopup : MonoBehaviour {

    public GameObject go_stage;
    public Text txt_Title;
    public Text txt_mapName;
    public Text txt_stageLevel;
    public Text txt_stageName;

    public Animator anim_unlockAnim;

    /// <summary>
    /// Whether the popup is logically open; CheckVisible relies on it, and closing clears it before
    /// the hide animation finishes.
    /// </summary>
    [HideInInspector]
    public bool isOpen = false;
    /// <summary>
    /// Set before the read, so the table is parsed at most once per instance.
    /// </summary>
    bool isInit = false;
    GameManager gm;
    StageDBInfo info;
    int mapId;
    int level;

    /// <summary>
    /// One background per map, indexed by mapId - 1; the loop uses the array's actual length, so
    /// the Inspector may resize it.
    /// </summary>
    public GameObject[] go_mapBg = new GameObject[6];
    // 레벨 체크를 위한 dictionary
    Dictionary<int, StageDBInfo> stageDBInfoDic = new Dictionary<int, StageDBInfo>();

    //stage 정보 담을 클래스
    public class StageDBInfo
    {
        public int stageSeq;
        public int stageType;
        public int mapId;
        public int reqLevel;
        public int newMap;
    }

    //게임 매니저 셋 시키고
    public void SetGameManager(GameManager gm)
    {
        this.gm = gm;
    }

    //체크 언락 가보자
    public void CheckUnlock()
    {
        if(isInit == false)
        {
            isInit = true;
            ReadStageDBInfo();
        }


        //레벨을 유저 뎅니안에서 받아옴.
        int level = UserInfo.Instance().level;
        // Only a level equal to some row's reqLevel opens the popup; any other level returns
        // without changing anything.
        if(stageDBInfoDic.ContainsKey(level))
        {
            if(gameObject.activeSelf)
            {
                // IEnum_ReOpen plays the hide animation, deactivates the popup after 0.2 s and
                // calls CheckUnlock again, which then takes the inactive path and shows the
                // current level's row.
                StartCoroutine("IEnum_ReOpen");
                return;
            }

            // Kept in the field so OnClickGo can later read mapId and stageSeq.
            info = stageDBInfoDic[level];

            //언락 시킬 뉴 맵 있나 판단.
            if (info.newMap > 0) 
            {
                // A new-map row hides the stage block, so the level and stage-name texts are left
                // as they were.
                txt_Title.text = Localization.Instance.Get("slide_popup_new_map_unlack");
                go_stage.SetActive(false);
            }
            else
            {
                // Example: a row with reqLevel 15 and stageSeq 12 shows "Lv.15" and the localized
                // text for key stage_12.
                txt_Title.text = Localization.Instance.Get("slide_popup_new_stage_unlack");
                txt_stageLevel.text = string.Format("Lv.{0}", info.reqLevel);
                txt_stageName.text = Localization.Instance.Get(string.Format("stage_{0}", info.stageSeq));
                go_stage.SetActive(true);
            }

            //맵 하나하나 비교하고 적용 시켜 봅니다.
            for (int i = 0; i < go_mapBg.Length; i++)
            {
                // Example: mapId 3 activates go_mapBg[2] and hides the rest; a mapId of 0 or above
                // the array length hides every background.
                if(i == info.mapId-1)
                {
                    go_mapBg[i].SetActive(true);
                }
                else
                {
                    go_mapBg[i].SetActive(false);
                }
            }

            //맵정보 하나 가져와 보자.
            txt_mapName.text = Localization.Instance.Get(string.Format("common_map_{0}",info.mapId));
            gameObject.SetActive(true);
            anim_unlockAnim.Play("Ani_Unlocked_Stage_and_Map_Popup",0,0);

            isOpen = true;
        }
    }

    public void CheckUnlockTEST(int level)
    {
        if (isInit == false)
        {
            isInit = true;
            ReadStageDBInfo();
        }


        if (stageDBInfoDic.ContainsKey(level))
        {
            if (gameObject.activeSelf)
            {
                StartCoroutine("IEnum_ReOpen");
                return;
            }

            StageDBInfo info = stageDBInfoDic[level];
            print("mapId - "+mapId+", "+info.mapId);

            //언락 시킬 뉴 맵 있나 판단.
            if (info.newMap > 0)
            {
                txt_Title.text = Localization.Instance.Get("slide_popup_new_map_unlack");
                go_stage.SetActive(false);
            }
            else
            {
                txt_Title.text = Localization.Instance.Get("slide_popup_new_stage_unlack");
                txt_stageLevel.text = string.Format("Lv.{0}", info.reqLevel);
                txt_stageName.text = Localization.Instance.Get(string.Format("stage_{0}", info.stageSeq));
                go_stage.SetActive(true);
            }

            //맵 하나하나 비교하고 적용 시켜 봅니다.
            for (int i = 0; i < go_mapBg.Length; i++)
            {
                if (i == info.mapId - 1)
                {
                    go_mapBg[i].SetActive(true);
                }
                else
                {
                    go_mapBg[i].SetActive(false);
                }
            }

            //맵정보 하나 가져와 보자.
            txt_mapName.text = Localization.Instance.Get(string.Format("common_map_{0}", info.mapId));
            gameObject.SetActive(true);
            anim_unlockAnim.Play("Ani_Unlocked_Stage_and_Map_Popup", 0, 0);

            isOpen = true;
        }
    }

    public void OnClickClose()
    {
        anim_unlockAnim.Play("Ani_Unlocked_Stage_and_Map_Popup_Hide", 0, 0);
        // isOpen is cleared at once, so a CheckVisible call during the 0.2 s hide animation
        // deactivates the popup immediately.
        Invoke("EndClose", 0.2f);//0.2초 하고 닫고.
        isOpen = false;
    }

    public void OnClickGo()
    {
        isOpen = false;
        // Converts the one-based mapId to the zero-based index stored in Statics.loadMap, e.g.
        // mapId 2 becomes 1.
        Statics.loadMap = info.mapId - 1;
        Statics.loadStageSeq = info.stageSeq;
        gm.RequestViewMap(false);
    }

    public void EndClose()
    {
        isOpen = false;
        gameObject.SetActive(false);
    }

    void ReadStageDBInfo()
    {
        string Text = CommonUtils.ReadFile(ABPath.STAGEDB, false);
        if (Text != string.Empty)
        {
            // Splits on CRLF or LF and drops empty lines; row 0 is the header, so parsing starts
            // at index 1.
            string[] strArr = Text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

            for (int i = 1; i < strArr.Length; ++i)
            {
                string[] strArrData = strArr[i].Split('\t');
                // Strips a stray carriage return from the last column.
                strArrData[strArrData.Length - 1] = strArrData[strArrData.Length - 1].Trim('\r');
                if (strArrData.Length > 0)
                {
                    int n = 0;
                    StageDBInfo info = new StageDBInfo();
                    // Columns are read in fixed order: stageSeq, stageType, mapId, reqLevel,
                    // newMap, and int.Parse throws on a non-numeric cell. Example: the row 12, 1,
                    // 2, 15, 0 gives stageSeq 12, mapId 2, reqLevel 15 and newMap 0.
                    info.stageSeq = int.Parse(strArrData[n++]);
                    info.stageType = int.Parse(strArrData[n++]);
                    info.mapId = int.Parse(strArrData[n++]);
                    info.reqLevel = int.Parse(strArrData[n++]);
                    info.newMap = int.Parse(strArrData[n++]);

                    // Keyed by reqLevel, so each required level may appear in only one row;
                    // Dictionary.Add throws ArgumentException on a repeated key.
                    stageDBInfoDic.Add(info.reqLevel, info);
                }
            }
        }
    }

    IEnumerator IEnum_ReOpen()
    {
        anim_unlockAnim.Play("Ani_Unlocked_Stage_and_Map_Popup_Hide", 0, 0);
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
        CheckUnlock();
        yield return null;
    }

    public void CheckVisible(bool isVisible)
    {
        // Visibility follows isVisible only while the popup is logically open; otherwise the popup
        // is hidden regardless of isVisible.
        if(isOpen)
        {
            gameObject.SetActive(isVisible);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
