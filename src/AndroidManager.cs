/*
 * Bridges Unity code to the current Android activity. Awake fetches the activity from UnityPlayer,
 * AndroidCall invokes Java methods on it, and the protected handlers take string results coming
 * back. For the push ID, a callback is stored, the activity is asked for the ID, and UpdatePushId
 * later passes the returned string to that callback.
 */
using System;
using UnityEngine;

public class AndroidManager : MonoBehaviour
{
    private static AndroidManager _instance;

    private AndroidJavaObject curActivity;
    private AndroidJavaClass firstPluginJc;

    public readonly int BOARD_GET_ROD = 1;
    public readonly int BOARD_GET_BATTLE_FISH = 3;

    public delegate void OnAndroidDelegate(string result);
    public OnAndroidDelegate onAndroidDelegate;
	
	public AndroidManager()
	{
	}

    /// <summary>
    /// Lazily creates a GameObject holding this component; AddComponent runs Awake at once, so
    /// curActivity is set before the instance is returned.
    /// </summary>
    public static AndroidManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameObject("AndroidManager").AddComponent<AndroidManager>();
        }
        return _instance;
    }
    void Awake()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// Depends on Awake having run, since curActivity is only assigned there.
    /// </summary>
    public void AndroidCall(string method, params object[] args)
    {
        curActivity.Call(method, args);
        Debug.Log("AndroidCall p : " + method);
    }

    public void AndroidCall(string method)
    {
        curActivity.Call(method);
        Debug.Log("AndroidCall: " + method);
    }

    protected void AndroidLog(string androidLog)
    {
        Debug.Log(androidLog);
    }

    /// <summary>
    /// The message is slash-separated with the type code first; for example "1/abc/7" is
    /// BOARD_GET_ROD with nick "abc" and rod id 7, loaded from Resources path Rods/7. Parse and
    /// index errors are caught and printed, not thrown.
    /// </summary>
    protected void ShowBoardMessage(string message)
    {
        try
        {
            Debug.Log("message : " + message);
            string[] parm = message.Split('/');
            int type = int.Parse(parm[0]);

            if (type == this.BOARD_GET_ROD)
            {
                string nick = parm[1];
                int id = int.Parse(parm[2]);
                print("BOARD_GET_ROD : " + nick + "/" + id);
                var item = Resources.Load<Item>("Rods/" + id);
                if (item != null)
                {
                    var str = String.Format(Localization.Instance.Get("lobby_alarm_chat_temp"), nick, item.getPrintName());
                }
            }
            else if (type == this.BOARD_GET_BATTLE_FISH)
            {
                string nick = parm[1];
                string fishId = parm[2];
                print("BOARD_GET_BATTLE_FISH : " + nick + "/" + fishId);
                if (fishId.Length > 0)
                {
                    var str = String.Format(Localization.Instance.Get("lobby_alarm_chat_temp"), nick, String.Format("fish_{0}", fishId));
                }
            }
        }
        catch (Exception e)
        {
            print("ShowBoardMessage error : " + e.Message);
        }
    }

    protected void UpdatePushId(string pushId)
    {
        Debug.Log("UpdatePushId:" + pushId);
        // Invokes whatever callback setOnAndroidDelegate stored last.
        onAndroidDelegate(pushId);
    }

    public void updateAndoridPushID(OnAndroidDelegate onAndroidDelegate)
    {
        // The callback is stored before the Java call so it is in place when the ID comes back
        // through UpdatePushId.
        setOnAndroidDelegate(onAndroidDelegate);
        AndroidCall("getPushID");
    }

    public void setOnAndroidDelegate(OnAndroidDelegate onAndroidDelegate)
    {
        this.onAndroidDelegate = onAndroidDelegate;
    }
}
