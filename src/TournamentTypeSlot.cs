/*
 * Shows one tournament entry in a list and runs its countdown. SetTournamentType stores the info,
 * shows the button and ribbon for its state, picks a background by type and writes the round, time
 * and qualify texts. It then starts the timer if the grandparent object is active, and OnEnable
 * starts it the same way whenever the slot becomes enabled. StartTimer works out the seconds left
 * until endDate for a running league, or until startDate for an upcoming one, and runs CheckTimer.
 * CheckTimer rewrites the time text once a second; at zero it moves the state forward and starts
 * again. Clicks are passed out through two delegates that the owner registers.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TournamentTypeSlot : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
{
    public delegate void OnClickTournamentButton(int type, TournamentTypeInfo tournamentTypeInfo);
    public delegate void OnClickTournamentSlot(TournamentTypeInfo tournamentTypeInfo);

    [HideInInspector]
    public TournamentTypeInfo tournamentTypeInfo;

    [System.Serializable]
    public class TournamentState
    {
        public GameObject go_Button;
        public GameObject go_Ribbon;
    }

    public Image img_bg;
    public GameObject go_On;

    public Text txt_TournamentCount;
    public Text txt_TournamentTime;
    public Text txt_TournamentQualify;

    private int remainTime;

    /// <summary>
    /// Index 0 is the running state, 1 the upcoming state and 2 the ended state, as picked in
    /// SetSate. SetSate touches every entry, so all of them must be assigned in the Inspector.
    /// </summary>
    public TournamentState[] tournamentState = new TournamentState[3];
    /// <summary>
    /// Looked up with tournamentType minus 1, so types 1 to 3 use entries 0 to 2.
    /// </summary>
    public Sprite[] sprite_Bg = new Sprite[3];

    public OnClickTournamentButton OnClickTournamentButtonDelegate;
    public OnClickTournamentSlot onClickTournamentSlotDelegate;

    public void SetTournamentType(TournamentTypeInfo tournamentTypeInfo, Sprite[] trophy = null)
    {
        this.tournamentTypeInfo = tournamentTypeInfo;

        SetSate(tournamentTypeInfo.tournamentState);

        SetBg(tournamentTypeInfo.tournamentType);

        txt_TournamentCount.text = string.Format("{0}{1}", tournamentTypeInfo.tournamentCount, Localization.Instance.Get("tournament_round"));
        txt_TournamentTime.text = tournamentTypeInfo.tournamentTime;
        txt_TournamentQualify.text = tournamentTypeInfo.textTournamentQualify;

        // Needs a grandparent transform. Ended leagues (state 0) get no timer, and while the
        // grandparent is inactive the timer is left for OnEnable to start.
        if( transform.parent.parent.gameObject.activeSelf && tournamentTypeInfo.tournamentState != 0 )
        {
            StartTimer();
        }
    }

    /// <summary>
    /// Any state other than 0 or 1, such as 2 or 3, shows entry 1. go_On is shown only while the
    /// league is running.
    /// </summary>
    void SetSate(int state)
    {
        for (int i = 0; i < tournamentState.Length; i++)
        {
            tournamentState[i].go_Button.SetActive(false);
            tournamentState[i].go_Ribbon.SetActive(false);
        }

        if (state == 0)
        {
            tournamentState[2].go_Button.SetActive(true);
            tournamentState[2].go_Ribbon.SetActive(true);
        }
        else if (state == 1)
        {
            tournamentState[0].go_Button.SetActive(true);
            tournamentState[0].go_Ribbon.SetActive(true);
        }
        else
        {
            tournamentState[1].go_Button.SetActive(true);
            tournamentState[1].go_Ribbon.SetActive(true);
        }

        if (state == 1)
        {
            go_On.SetActive(true);
        }
        else
        {
            go_On.SetActive(false);
        }
    }

    void SetBg(int type)
    {
        img_bg.sprite = sprite_Bg[type - 1];
    }

    /// <summary>
    /// The type passed in is forwarded only for states other than 0 and 1. A running league always
    /// reports 1 and an ended one 0.
    /// </summary>
    public void OnClickButton(int type)
    {
        if ( tournamentTypeInfo.tournamentState == 1 )
        {
            type = 1;
        }
        else if ( tournamentTypeInfo.tournamentState == 0 )
        {
            type = 0;
        }

        if (OnClickTournamentButtonDelegate != null)
            OnClickTournamentButtonDelegate(type, tournamentTypeInfo);
    }

    public void SetDelegate(OnClickTournamentButton buttonDelegate)
    {
        this.OnClickTournamentButtonDelegate = buttonDelegate;
    }

    public void SetSlotDelegate(OnClickTournamentSlot slotDelegate)
    {
        this.onClickTournamentSlotDelegate = slotDelegate;
    }

    //BASE EVENT

    public void OnPointerEnter(PointerEventData evd)
    {

    }

    public void OnPointerExit(PointerEventData evd)
    {

    }

    public void OnPointerClick(PointerEventData evd)
    {
        if (onClickTournamentSlotDelegate != null)
        {
            onClickTournamentSlotDelegate(this.tournamentTypeInfo);
        }
    }

    public void OnPointerDown(PointerEventData evd)
    {

    }

    public void OnPointerUp(PointerEventData evd)
    {

    }

    public void OnSelect(BaseEventData evd)
    {

    }

    void OnEnable()
    {

        if (transform.parent != null)
        {
            print("onenable - " + transform.parent.gameObject.activeSelf);
            // StartTimer reads tournamentTypeInfo inside a try block whose catch ignores the
            // exception. An enable before SetTournamentType therefore returns without starting a
            // timer.
            if (transform.parent.parent.gameObject.activeSelf)
            {
                StartTimer();
            }
        }
    }

    public void StartTimer()
    {
        try
        {
            if (tournamentTypeInfo.tournamentState == 1)
            {
                // The local clock is compared with endDate, which was built from server text
                // without a time zone, so both are treated as local times. For example, an end 90
                // minutes ahead gives remainTime 5400.
                TimeSpan time = tournamentTypeInfo.endDate - DateTime.UtcNow.ToLocalTime();
                remainTime = (int)time.TotalSeconds;

                // Stopping by name first keeps a single countdown when StartTimer is called again
                // from OnEnable, SetTournamentType or ChangeTournamentState. Stopping by string
                // only affects coroutines that were started by the same string.
                StopCoroutine("CheckTimer");
                StartCoroutine("CheckTimer");
            }
            else if (tournamentTypeInfo.tournamentState == 2 || tournamentTypeInfo.tournamentState == 3)
            {
                TimeSpan time = tournamentTypeInfo.startDate - DateTime.UtcNow.ToLocalTime();
                remainTime = (int)time.TotalSeconds;

                StopCoroutine("CheckTimer");
                StartCoroutine("CheckTimer");
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// With remainTime at 0 or below, nothing is shown or changed. Otherwise, 3725 seconds shows as
    /// 01:02:05: 3725/60/60 = 1 hour, 3725/60 = 62, and 62 % 60 = 2 minutes, 3725 % 60 = 5 seconds.
    /// </summary>
    IEnumerator CheckTimer()
    {
        if (remainTime > 0)
        {
            int timeGap = 1;
            int hour = 0;
            int mins = 0;
            int sec = 0;

            while (remainTime >= 0)
            {
                hour = (remainTime / 60) / 60;
                mins = (remainTime / 60) % 60;
                sec = (remainTime) % 60;

                string timeText = string.Empty;
                if(tournamentTypeInfo.tournamentState == 1)
                {
                    timeText = Localization.Instance.Get("tournament_remain_time");
                }
                else if(tournamentTypeInfo.tournamentState == 2 || tournamentTypeInfo.tournamentState == 3)
                {
                    timeText = Localization.Instance.Get("tournament_start_time");
                }

                txt_TournamentTime.text = string.Format("{0} {1}:{2}:{3}", timeText, hour.ToString("D2"), mins.ToString("D2"), sec.ToString("D2"));
                // Each pass takes one second off instead of reading the clock again.
                // WaitForSeconds also follows Time.timeScale.
                yield return new WaitForSeconds(timeGap);

                remainTime -= timeGap;

                // The loop always ends through this break once the count reaches zero, before the
                // while condition could end it.
                if (remainTime <= 0)
                {
                    ChangeTournamentState();
                    break;
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// An upcoming league (2 or 3) becomes running, and a running one becomes ended. The restarted
    /// timer then counts down to endDate for a league that has just started. For an ended league
    /// StartTimer does nothing, so the end message stays.
    /// </summary>
    void ChangeTournamentState()
    {
        if (tournamentTypeInfo.tournamentState == 1)
        {
            tournamentTypeInfo.tournamentState = 0;
        }
        else if (tournamentTypeInfo.tournamentState == 2 || tournamentTypeInfo.tournamentState == 3)
        {
            tournamentTypeInfo.tournamentState = 1;
        }

        if (tournamentTypeInfo.tournamentState == 0)
        {
            txt_TournamentTime.text = Localization.Instance.Get("tournament_end_message");
        }
        SetSate(tournamentTypeInfo.tournamentState);
        StartTimer();
    }
}
