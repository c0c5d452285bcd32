/*
 * Hides the Android navigation and status bars in sticky immersive mode and reapplies the setting
 * later. Start makes the object persistent and calls DisableNavUI, which on Android caches the
 * activity, window and decor view in static fields. Run and OnApplicationFocus reuse the cached
 * view; on other platforms nothing is cached, so those calls do nothing.
 */
using UnityEngine;

public class SoftNaviManager : MonoBehaviour
{
    #region Variables

    public delegate void RunPtr();
    private static AndroidJavaObject activityInstance;
    private static AndroidJavaObject windowInstance;
    private static AndroidJavaObject viewInstance;

    private const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 0x00000002;
    private const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 0x00000100;
    private const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 0x00000200;
    private const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 0x00000400;
    private const int SYSTEM_UI_FLAG_IMMERSIVE = 0x00000800;
    private const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 0x00001000;
    private const int SYSTEM_UI_FLAG_FULLSCREEN = 0x00000004;

    private bool paused;
    #endregion

    #region Unity Synchronised

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        DisableNavUI();
    }
    #endregion

    public static void Run()
    {
        if (viewInstance != null)
        {
            // 5894 is the OR of IMMERSIVE_STICKY, LAYOUT_FULLSCREEN, LAYOUT_HIDE_NAVIGATION,
            // LAYOUT_STABLE, FULLSCREEN and HIDE_NAVIGATION: 0x1000 + 0x400 + 0x200 + 0x100 + 0x4
            // + 0x2.
            viewInstance.Call("setSystemUiVisibility", 5894);
        }
    }

    public static void DisableNavUI()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        using (var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            activityInstance = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            windowInstance = activityInstance.Call<AndroidJavaObject>("getWindow");
            viewInstance = windowInstance.Call<AndroidJavaObject>("getDecorView");
            var runnable = new AndroidJavaRunnable(SoftNaviManager.Run);

            // Android view changes belong on the UI thread, so Run is posted there through
            // runOnUiThread.
            activityInstance.Call("runOnUiThread", runnable);
            viewInstance.Call("setSystemUiVisibility", 5894);
        }
    }

    void OnApplicationPause(bool pausedState)
    {
        paused = pausedState;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Reapplies the flags each time the app regains focus, provided DisableNavUI has cached a
        // view.
        if (viewInstance != null && hasFocus)
        {
            activityInstance.Call("runOnUiThread", new AndroidJavaRunnable(SoftNaviManager.Run));
        }
    }
}
