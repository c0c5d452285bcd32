/*
 * Holds the game's session-wide state in static fields, so the values survive Unity scene loads,
 * and routes every scene change. LoadScene, GameLoadScene, LoadSceneAysnc and SetServerData each
 * record the current scene in beforeSceneName and the target in nextSceneName. They also keep one
 * extra history slot, before2SceneName, so that back navigation can step out of a chain of post
 * and shop scenes; LoadBeforeScene uses up that history. The loaders differ in whether they spawn
 * a loading prefab under a given panel and whether they load through "0_loading", after which
 * LoadingManager.Start loads nextSceneName. serverDataDictionary passes a JSON payload to a scene
 * by name, and progressObject is a single shared slot for a progress overlay.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

using LitJson;


public static class Statics
{

    public static bool isNetworkGame = false;

    /// <summary>
    /// Horizontal scale factor against a 1280-pixel-wide layout, recomputed on every read; a
    /// 1920-wide screen gives 1.5 and a 640-wide screen gives 0.5.
    /// </summary>
    public static float widthRatio
    {
        get
        {
            return Screen.width / 1280f;
        }
    }

    public static int userGold = 1000;
    /// <summary>
    /// Default costume entries kept as raw strings; this class does not parse them.
    /// </summary>
    public static string[] costumeDatas = {
            "myCharacter1/FC_P01_000/01,02,03",
            "myCharacter1/PC_P02_001/girl_01",
        };


    /// <summary>
    /// Costume keys are readonly so they can't be reassigned at runtime; the same keys also appear
    /// inside the costumeDatas entries.
    /// </summary>
    public static readonly string COSTUME_MAN = "FC_P01_000";
    public static readonly string COSTUME_WOMAN = "PC_P02_001";

    public static string userId;						// 사용자 id
    public static string userNick;

    /// <summary>
    /// beforeSceneName and before2SceneName form a two-deep back history; before2SceneName is
    /// filled only when moving between two scenes that isDonBackScene accepts, and only
    /// LoadBeforeScene clears it.
    /// </summary>
    public static string beforeSceneName;				// 이전 Scene 명
    public static string before2SceneName;
    /// <summary>
    /// Target of the pending load; LoadingManager.Start loads this name, and the back-history
    /// checks treat it as the scene now being shown.
    /// </summary>
    public static string nextSceneName;					// 다음 Scene 명
    public static string stageData = "bg001/f101n12a*3*2`03`05/01/03";			// 물고기 낚시터 스테이지 정보

    public static string myFishData = "01`ft01`2`05`0.7/01`ft01`1`01`0.6";				// 물고기 낚시터에 출현할 자신의 물고기 데이터 정보 { 캐릭터 정보/물고기 키값, 물고기 오른팔장비, 물고기 한손장비, 캐릭터 위치, 캐릭터 Scale }

    public static StageInfo stageInfo;					// 물고기 낚시터 스테이지 객체 정보

    public static int loadSceneType = 0;				// 타이틀에서 아래 아이콘으로 선택한 화면 번호. 
    public static int loadSceneTypeSub = 0;

    public static int loadSceneShopType = 0;
    public static List<int> loadSceneNewItemList = new List<int>();

    public static int loadMap = 0;

    public static int loadStageSeq = 0;
    public static DateTime weatherStartTime;										// 날씨시작시간.
    public static int startWeatherType;

    public static int visitUserSeq;

    public static bool isFishing = false;						// 낚시중인지 구분.

    public static bool isRevenge;

    public static string battleData = string.Empty;

    private static float ratio = 0f;

    /// <summary>
    /// Four separate lists, one per stage number in their names, created empty once and kept for
    /// the whole session because the class is static.
    /// </summary>
    public static List<int> stage1CatchFishList = new List<int>();
    public static List<int> stage2CatchFishList = new List<int>();
    public static List<int> stage3CatchFishList = new List<int>();
    public static List<int> stage4CatchFishList = new List<int>();



    /// <summary>
    /// tutorial_state starts at STATE_01, the enum's zero value, and GetTutorialState returns
    /// whatever it holds.
    /// </summary>
    public enum TUTORIAL_STATE
    {
        STATE_01,
        STATE_02,
        STATE_03
    }

    private static TUTORIAL_STATE tutorial_state;
    /// <summary>
    /// Per-scene JSON payloads keyed by scene name; storing again under the same name replaces the
    /// earlier payload.
    /// </summary>
    private static Dictionary<string, JsonData> serverDataDictionary = new Dictionary<string, JsonData>();

    /// <summary>
    /// Loads the "0_loading" scene instead of sceneName itself; the real target travels in
    /// nextSceneName.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
        // Moving from one post/shop scene to another keeps the last scene outside that group in
        // before2SceneName. Example: lobby to shop sets beforeSceneName to lobby; shop to post
        // then finds both in the group and lobby outside it, so before2SceneName becomes lobby and
        // beforeSceneName becomes shop.
        if (isDonBackScene(sceneName) && nextSceneName != null && isDonBackScene(nextSceneName))//뒤로가기 구현{
        {
            if (!isDonBackScene(beforeSceneName))
            {
                before2SceneName = beforeSceneName;
            }
        }
        // Order matters: the check above must read the old beforeSceneName and nextSceneName
        // before these lines overwrite them.
        beforeSceneName = Application.loadedLevelName;
        nextSceneName = sceneName;
        Application.LoadLevelAsync("0_loading");
    }

    /// <summary>
    /// Spawns the loading prefab under panel at its origin with unit scale, then loads through
    /// "0_loading" like LoadScene(string).
    /// </summary>
    public static void GameLoadScene(string sceneName, Transform panel)
    {
        GameObject loadingObject = GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING_));
        loadingObject.transform.parent = panel;
        loadingObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        RectTransform rt = loadingObject.GetComponent<RectTransform>();
        rt.localPosition = new Vector3(0, 0, 0);
        if (isDonBackScene(sceneName) && nextSceneName != null && isDonBackScene(nextSceneName))//뒤로가기 구현{
        {
            if (!isDonBackScene(beforeSceneName))
            {
                before2SceneName = beforeSceneName;
            }
        }
        beforeSceneName = Application.loadedLevelName;
        nextSceneName = sceneName;
        Application.LoadLevelAsync("0_loading");
    }

    /// <summary>
    /// Unlike LoadScene(string), this loads sceneName directly and skips "0_loading".
    /// </summary>
    public static void LoadScene(string sceneName, Transform panel)
    {
        GameObject loadingObject = GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING_));
        loadingObject.transform.parent = panel;
        loadingObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        RectTransform rt = loadingObject.GetComponent<RectTransform>();

        // In the "10_fish_book" scene the prefab is pushed to z -140; in any other scene it sits
        // at the panel's origin.
        if (Application.loadedLevelName.Equals("10_fish_book"))
        {
            rt.localPosition = new Vector3(0, 0, -140f);
        }
        else
        {
            rt.localPosition = new Vector3(0, 0, 0);
        }
        if (isDonBackScene(sceneName) && nextSceneName != null && isDonBackScene(nextSceneName))//뒤로가기 구현{
        {
            if (!isDonBackScene(beforeSceneName))
            {
                before2SceneName = beforeSceneName;
            }
        }
        beforeSceneName = Application.loadedLevelName;
        nextSceneName = sceneName;
        Application.LoadLevelAsync(nextSceneName);
    }

    /// <summary>
    /// Same as LoadScene(sceneName, panel), but returns the AsyncOperation so the caller can poll
    /// progress or hold activation.
    /// </summary>
    public static AsyncOperation LoadSceneAysnc(string sceneName, Transform panel)
    {
        GameObject loadingObject = GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING_));
        loadingObject.transform.parent = panel;
        loadingObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        RectTransform rt = loadingObject.GetComponent<RectTransform>();

        if (Application.loadedLevelName.Equals("10_fish_book"))
        {
            rt.localPosition = new Vector3(0, 0, -140f);
        }
        else
        {
            rt.localPosition = new Vector3(0, 0, 0);
        }
        if (isDonBackScene(sceneName) && nextSceneName != null && isDonBackScene(nextSceneName))//뒤로가기 구현{
        {
            if (!isDonBackScene(beforeSceneName))
            {
                before2SceneName = beforeSceneName;
            }
        }
        beforeSceneName = Application.loadedLevelName;
        nextSceneName = sceneName;
        AsyncOperation async = Application.LoadLevelAsync(nextSceneName);
        return async;
    }

    /// <summary>
    /// Steps back using the history fields, not the current scene name, and loads the result
    /// directly.
    /// </summary>
    public static void LoadBeforeScene(Transform panel)
    {
        // The prefab is named "loading_" below, so a second call while it is still under panel
        // returns early instead of popping the history twice.
        if (panel.Find("loading_"))
        {
            return;
        }
        GameObject loadingObject = GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING_));
        loadingObject.name = "loading_";
        loadingObject.transform.parent = panel;
        loadingObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        RectTransform rt = loadingObject.GetComponent<RectTransform>();
        rt.localPosition = new Vector3(0, 0, 0);

        // With no recorded history, back goes to the lobby scene.
        if (beforeSceneName == null)
        {
            nextSceneName = SeceneInfo.SECENE_LOBBY;
        }
        else
        {
            // Continuing the shop/post example: nextSceneName is post, beforeSceneName is shop and
            // before2SceneName is lobby, so this loads shop, makes lobby the new beforeSceneName
            // and empties before2SceneName. A second back from shop then takes the else branch and
            // returns to lobby.
            if (isDonBackScene(nextSceneName) && isDonBackScene(beforeSceneName) && before2SceneName != null)//뒤로가기 구현{
            {
                nextSceneName = beforeSceneName;
                beforeSceneName = before2SceneName;
                before2SceneName = null;
            }
            else
            {
                nextSceneName = beforeSceneName;
            }
        }
        Application.LoadLevelAsync(nextSceneName);
    }

    /// <summary>
    /// True only for the post and shop scenes. sceneName must be non-null, since Equals is called
    /// on it.
    /// </summary>
    private static bool isDonBackScene(string sceneName)
    {
        if (sceneName.Equals(SeceneInfo.SECENE_POST) ||
            sceneName.Equals(SeceneInfo.SECENE_SHOP))
            return true;

        return false;
    }
    /// <summary>
    /// Single shared slot for the progress overlay; only ShowProgress and StopProgress destroy what
    /// it holds.
    /// </summary>
    static GameObject progressObject;

    public static void ShowOldProgress(Transform panel)
    {
        progressObject = GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING_));
        progressObject.transform.parent = panel;
        progressObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        RectTransform rt = progressObject.GetComponent<RectTransform>();
        rt.localPosition = new Vector3(0, 0, 0f);
    }

    /// <summary>
    /// Removes any overlay still held in the slot before spawning a new one, so the slot tracks
    /// only the newest overlay.
    /// </summary>
    public static void ShowProgress(Transform panel)
    {
        if (progressObject != null)
        {
            // DestroyImmediate removes the object within this frame, and Unity's null comparison
            // then treats the field as null.
            GameObject.DestroyImmediate(progressObject);
        }
        progressObject = GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING_));
        progressObject.transform.parent = panel;
        progressObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        RectTransform rt = progressObject.GetComponent<RectTransform>();
        rt.localPosition = new Vector3(0, 0, 0f);
    }

    /// <summary>
    /// The caller supplies scale and local position, instead of unit scale at the origin.
    /// </summary>
    public static void ShowProgressSize(Transform panel, Vector3 scale, Vector3 pos)
    {
        progressObject = GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING_));
        progressObject.transform.parent = panel;
        progressObject.transform.localScale = scale;
        RectTransform rt = progressObject.GetComponent<RectTransform>();
        rt.localPosition = pos;
    }

    /// <summary>
    /// Does nothing when no overlay is held or the held one is already destroyed.
    /// </summary>
    public static void StopProgress()
    {
        if (progressObject != null)
        {
            GameObject.DestroyImmediate(progressObject);
        }
    }

    /// <summary>
    /// Stores the payload only; unlike SetServerData, it leaves the scene history alone and loads
    /// nothing.
    /// </summary>
    public static void SetServerDataOnly(string sceneName, JsonData data)
    {
        if (serverDataDictionary.ContainsKey(sceneName))
        {
            serverDataDictionary[sceneName] = data;
        }
        else
        {
            serverDataDictionary.Add(sceneName, data);
        }
    }

    /// <summary>
    /// Stores the payload, updates the back history the same way the loaders do, and loads
    /// sceneName directly unless isSceneLoad is false, in which case only the data and history
    /// change.
    /// </summary>
    public static void SetServerData(string sceneName, JsonData data, bool isSceneLoad = true)
    {
        if (serverDataDictionary.ContainsKey(sceneName))
        {
            serverDataDictionary[sceneName] = data;
        }
        else
        {
            serverDataDictionary.Add(sceneName, data);
        }
        if (isDonBackScene(sceneName) && nextSceneName != null && isDonBackScene(nextSceneName))//뒤로가기 구현{
        {
            if (!isDonBackScene(beforeSceneName))
            {
                before2SceneName = beforeSceneName;
            }
        }
        beforeSceneName = Application.loadedLevelName;
        nextSceneName = sceneName;
        if (isSceneLoad)
        {
            Application.LoadLevelAsync(nextSceneName);
        }

    }

    /// <summary>
    /// Returns null for a scene with no stored payload; reading leaves the payload in the
    /// dictionary.
    /// </summary>
    public static JsonData GetServerData(string sceneName)
    {
        if (serverDataDictionary.ContainsKey(sceneName))
        {
            return serverDataDictionary[sceneName];
        }
        return null;
    }

    public static void SetTutorialState()
    {
    }

    public static TUTORIAL_STATE GetTutorialState()
    {
        return tutorial_state;
    }

    /// <summary>
    /// Set only through SetTutorialMode and read only through IsTutorial.
    /// </summary>
    static bool isTutorial = false;
    public static void SetTutorialMode(bool isTuto)
    {
        isTutorial = isTuto;
    }

    public static bool IsTutorial()
    {
        return isTutorial;
    }


    public static bool isBossEnd = false;
    public static bool isFBA = false;


    /// <summary>
    /// Replaces each material's shader with the one Shader.Find returns for the same name, across
    /// skinned meshes, meshes, particle renderers, sprites and UI Images under tr. Inactive
    /// children are included because of the true argument. Reading a renderer's materials gives
    /// per-renderer instances, so the shared material assets are not changed.
    /// </summary>
    public static void SetEditorShader(Transform tr)
    {


        SkinnedMeshRenderer[] skinTrs = tr.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for (int i = 0; i < skinTrs.Length; i++)
        {
            if (skinTrs[i].materials != null)
            {
                for (int m = 0; m < skinTrs[i].materials.Length; m++)
                {
                    skinTrs[i].materials[m].shader = Shader.Find(skinTrs[i].materials[m].shader.name);
                }
            }
        }

        MeshRenderer[] meshSkin = tr.GetComponentsInChildren<MeshRenderer>(true);
        for (int i = 0; i < meshSkin.Length; i++)
        {
            if (meshSkin[i].materials != null)
            {
                for (int m = 0; m < meshSkin[i].materials.Length; m++)
                {
                    meshSkin[i].materials[m].shader = Shader.Find(meshSkin[i].materials[m].shader.name);
                }
            }
        }

        ParticleSystem[] psSkin = tr.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < psSkin.Length; i++)
        {
            // Particle materials live on the ParticleSystemRenderer of the same object, not on the
            // ParticleSystem itself.
            ParticleSystemRenderer psSystersRenderer = psSkin[i].GetComponent<ParticleSystemRenderer>();
            if (psSystersRenderer.materials != null)
            {
                for (int m = 0; m < psSystersRenderer.materials.Length; m++)
                {
                    psSystersRenderer.materials[m].shader = Shader.Find(psSystersRenderer.materials[m].shader.name);
                }
            }
        }

        SpriteRenderer[] spriteSkin = tr.GetComponentsInChildren<SpriteRenderer>(true);
        for (int i = 0; i < spriteSkin.Length; i++)
        {
            if (spriteSkin[i].materials != null)
            {
                for (int m = 0; m < spriteSkin[i].materials.Length; m++)
                {
                    spriteSkin[i].materials[m].shader = Shader.Find(spriteSkin[i].materials[m].shader.name);
                }
            }
        }

        UnityEngine.UI.Image[] imageSkin = tr.GetComponentsInChildren<UnityEngine.UI.Image>(true);
        for (int i = 0; i < imageSkin.Length; i++)
        {
            // An Image exposes one material rather than an array, so only that single material is
            // updated.
            if (imageSkin[i].material != null)
            {
                imageSkin[i].material.shader = Shader.Find(imageSkin[i].material.shader.name);
            }
        }

    }
}
