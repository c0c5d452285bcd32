/*
 * Picks the scene skybox material from an asset bundle and applies it. The choice is a time of day
 * plus a roll of roughly 60/40 for clear or cloudy. The chosen key is kept so that object colours,
 * the ocean material and wave settings can be derived to match it. SetSkybox, SetTutorialSkyBox or
 * TestSky must run before GetObjectColor, GetOceanMaterial or SetOceanData, because those read the
 * stored key and clear flag. Every third call to UpdateSkybox advances the time of day, reloads
 * the sky and then fires the registered delegate.
 */
using UnityEngine;

public class SkyboxScript : MonoBehaviour {

    public enum SKYBOX_TYPE {
        NORMAL = 0,
        BOSS,
        DIALY,
    }

    /// <summary>
    /// Values start at 1 so that SetSkybox's Random.Range(1, 5), whose integer upper bound is
    /// exclusive, maps directly onto 1..4, which is MORNING through NIGHT.
    /// </summary>
    enum SKYBOX_TIME {
        MORNING = 1,
        NOON,
        EVENING,
        NIGHT,
    }

    /// <summary>
    /// These tints are returned by GetObjectColor, one per sky key, with suffix 1 for clear and 2
    /// for cloudy; the EVENING time maps to SUNSET_* and NIGHT maps to EVENING_*.
    /// </summary>
    public static readonly Color MORNING_1 = new Color(1, 236f / 255, 216f / 255, 1);
    public static readonly Color MORNING_2 = new Color(156f / 255, 156f / 255, 156f / 255, 1);
    public static readonly Color NOON_1 = new Color(1, 1, 1, 1);
    public static readonly Color NOON_2 = new Color(120f / 255, 134f / 255, 159f / 255, 1);
    public static readonly Color SUNSET_1 = new Color(208f / 255, 164f / 255, 124f / 255, 1);
    public static readonly Color SUNSET_2 = new Color(218f / 255, 143f / 255, 64f / 255, 1);
    public static readonly Color EVENING_1 = new Color(96f / 255, 155f / 255, 197f / 255, 1);
    public static readonly Color EVENING_2 = new Color(112f / 255, 176f / 255, 221f / 255, 1);
    public static readonly Color BOSS_1 = new Color(65f / 255, 87f / 255, 103f / 255, 1);
    public static readonly Color BOSS_2 = new Color(68f / 255, 57f / 255, 54f / 255, 1);

    // bool 값 string으로  01 clear 02 cloudy
    string morningClear = "01_morning_1";
    string morningCloudy = "01_morning_2";
    string noonClear = "02_noon_1";
    string noonCloudy = "02_noon_2";
    string eveningClear = "03_sunset_1";
    string eveningCloudy = "03_sunset_2";
    string nightClear = "04_evening_1";
    string nightCloudy = "04_evening_2";
    string bossClear = "05_boss_1";
    string bossCloudy = "05_boss_2";

    SKYBOX_TYPE type;
    SKYBOX_TIME time;

    int currentTime = 0;
    /// <summary>
    /// Counts calls to UpdateSkybox and is reset to 0 by Init and each time it reaches 3.
    /// </summary>
    int gameCount = 0;
    /// <summary>
    /// This key is also the ocean bundle key in GetOceanMaterial; it stays null until a sky has
    /// been set, and GetObjectColor would throw on it before then.
    /// </summary>
    string currentSky;

    public delegate void OnChangeSky();
    OnChangeSky onChangeSky;

    /// <summary>
    /// SetOceanData copies this clear-weather set onto an Ocean when isCurrentClear is true, and
    /// the cloudy set below otherwise.
    /// </summary>
    float clearOceneWaveScale = 0.31f;
    float clearOceneWaveInterval = 3.35f;
    float clearOceneWaveSpeed = 0.24f;

    float cloudyOceneWaveScale = 0.4f;
    float cloudyOceneWaveInterval = 4.0f;
    float cloudyOceneWaveSpeed = 0.5f;

    bool isCurrentClear;
    public Material ocean;
    private int testCount = 0;

    private bool isShader;

    /// <summary>
    /// Only the counter is reset; type, time and the current sky are kept, so UpdateSkybox goes on
    /// cycling from the current time.
    /// </summary>
    public void Init() {
        currentTime = 0;
        gameCount = 0;
    }

    public void SetChangeSkyDelegate(OnChangeSky onChangeSky) {
        print("SetChangeSkyDelegate");
        this.onChangeSky = onChangeSky;
    }

    public void SetSkybox(SKYBOX_TYPE type) {
        print("SetSkybox : " + type);
        this.type = type;

        // Only NORMAL rolls a new time of day; BOSS keeps the previous time, which ChangeSkybox
        // does not use for boss keys.
        if (type == SKYBOX_TYPE.NORMAL) {           
            int rand = UnityEngine.Random.Range(1, 5);
            time = (SKYBOX_TIME)rand;
        }

        ChangeSkybox();
    }

    public void UpdateSkybox() {
        gameCount++;

        if (gameCount == 3) {
            gameCount = 0;

            // The time cycles MORNING, NOON, EVENING, NIGHT and back; starting from NOON, calls 1
            // and 2 do nothing and call 3 switches to EVENING.
            if (time == SKYBOX_TIME.MORNING) {
                time = SKYBOX_TIME.NOON;

            } else if (time == SKYBOX_TIME.NOON) {
                time = SKYBOX_TIME.EVENING;

            } else if (time == SKYBOX_TIME.EVENING) {
                time = SKYBOX_TIME.NIGHT;

            } else if (time == SKYBOX_TIME.NIGHT) {
                time = SKYBOX_TIME.MORNING;
            }
            // The sky changes before the delegate runs, so listeners that query colour, ocean
            // material or wave data already see the new key and clear flag.
            ChangeSkybox();
            // delegate
            if (onChangeSky != null) {
                onChangeSky();
            }
        }
    }

    public void ChangeSkybox() {
        print("change sky box");

        float rand = UnityEngine.Random.Range(0f, 100f);
        // The float range is 0 to 100, so the test below gives about a 60 percent chance of clear
        // and 40 percent of cloudy.
        bool isClear = rand < 60 ? true : false;

        print("rannum : " + rand + ", isClear : " + isClear + ", type : " + type + ", time : "+time);
        Material mat = null;
        string matKey = string.Empty;
        if(type == SKYBOX_TYPE.NORMAL) {
            switch (time) {
                case SKYBOX_TIME.MORNING:
                    if (isClear) {
                    matKey = morningClear;
                    } else {
                    matKey = morningCloudy;
                    }
                    break;
                case SKYBOX_TIME.NOON:
                    if (isClear) {
                    matKey = noonClear;
                    } else {
                    matKey = noonCloudy;
                }
                    break;
                case SKYBOX_TIME.EVENING:
                    if (isClear) {
                    matKey = eveningClear;
                    } else {
                    matKey = eveningCloudy;
                    }
                    break;
                case SKYBOX_TIME.NIGHT:
                    if (isClear) {
                    matKey = nightClear;
                    } else {
                    matKey = nightCloudy;
                    }
                    break;
            }

        } else if (type == SKYBOX_TYPE.BOSS) {
            if (isClear) {
                matKey = bossClear;
            } else {
                matKey = bossCloudy;
            }
        }
        currentSky = matKey;
        isCurrentClear = isClear;

        mat = AssetBundleManager.Instance.GetAsset<Material>(ABPath.AB_SKY, matKey);
        RenderSettings.skybox = mat;
    }

    /// <summary>
    /// Forces the clear morning sky without changing type, time or the counter.
    /// </summary>
    public void SetTutorialSkyBox() {
        Material mat = null;

        mat = AssetBundleManager.Instance.GetAsset<Material>(ABPath.AB_SKY, morningClear);
        RenderSettings.skybox = mat;

        currentSky = morningClear;
        isCurrentClear = true;
    }

    /// <summary>
    /// Maps the current key back to its tint; a key that matches none of the listed ones falls back
    /// to MORNING_1.
    /// </summary>
    public Color GetObjectColor() {
        if (currentSky.Equals(morningClear)) {
            return MORNING_1;

        } else if (currentSky.Equals(morningCloudy)) {
            return MORNING_2;

        } else if (currentSky.Equals(noonClear)) {
            return NOON_1;

        } else if (currentSky.Equals(noonCloudy)) {
            return NOON_2;

        } else if (currentSky.Equals(eveningClear)) {
            return SUNSET_1;

        } else if (currentSky.Equals(eveningCloudy)) {
            return SUNSET_2;

        } else if (currentSky.Equals(nightClear)) {
            return EVENING_1;

        } else if (currentSky.Equals(nightCloudy)) {
            return EVENING_2;

        } else if (currentSky.Equals(bossClear)) {
            return BOSS_1;

        } else if (currentSky.Equals(bossCloudy)) {
            return BOSS_2;
        }
        return MORNING_1;
    }

    /// <summary>
    /// Looks up the ocean bundle using the same key as the current sky material.
    /// </summary>
    public Material GetOceanMaterial() {
        Material mat = null;
        mat = AssetBundleManager.Instance.GetAsset<Material>(ABPath.AB_OCEAN, currentSky);

        return mat;
    }

    public void SetOceanData(Ocean ocean) {
        if (isCurrentClear) {
            ocean.mainWaveScale = clearOceneWaveScale;
            ocean.mainWaveIntervalFactor = clearOceneWaveInterval;
            ocean.mainWaveSpeed = clearOceneWaveSpeed;
        } else {
            ocean.mainWaveScale = cloudyOceneWaveScale;
            ocean.mainWaveIntervalFactor = cloudyOceneWaveInterval;
            ocean.mainWaveSpeed = cloudyOceneWaveSpeed;
        }
    }

   

    /// <summary>
    /// Steps through all ten sky keys on successive calls; odd counts are the cloudy keys, so
    /// testCount 3 loads noonCloudy with isCurrentClear false and moves on to 4, and after 9 it
    /// wraps to 0.
    /// </summary>
    public void TestSky() {
        Material mat = null;
        string matKey = string.Empty;

        if (testCount == 0) {
            matKey = morningClear;
        } else if (testCount == 1) {
            matKey = morningCloudy;
        } else if (testCount == 2) {
            matKey = noonClear;
        } else if (testCount == 3) {
            matKey = noonCloudy;
        } else if (testCount == 4) {
            matKey = eveningClear;
        } else if (testCount == 5) {
            matKey = eveningCloudy;
        } else if (testCount == 6) {
            matKey = nightClear;
        } else if (testCount == 7) {
            matKey = nightCloudy;
        } else if (testCount == 8) {
            matKey = bossClear;
        } else if (testCount == 9) {
            matKey = bossCloudy;
        }

        currentSky = matKey;
        bool isClear = true;

        isCurrentClear = isClear;
        if (testCount > 0 && testCount % 2 == 1) {
            isCurrentClear = false;
        }

        testCount++;
        if (testCount > 9) {
            testCount = 0;
        }

        mat = AssetBundleManager.Instance.GetAsset<Material>(ABPath.AB_SKY, matKey);
        RenderSettings.skybox = mat;
    }

    public Material GetOcean() {
        if (!isShader) {
            isShader = true;
        }

        return ocean;
    }
}
