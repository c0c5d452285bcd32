/*
 * Drives the loading screen: it picks a random localized tip, sets the message for patching or
 * plain loading, and switches scenes. Three named scenes load at once through their ABPath
 * constants. Any other name goes through the LobbyLoading coroutine, which shows go_Loading and
 * updates a fill bar and a percentage each frame until the load finishes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

#pragma warning disable

public class Loading : MonoBehaviour {
    public GameObject go_Loading;
    public Image img_Loading;
    public Text txt_Loading;
    public Text txt_patch;
    public Text txt_help;

    public void SetDataLoadText()
    {
        List<string> strList = new List<string>();
        // The tips string is split on '|' and empty pieces are dropped, so "a||b|" yields two
        // tips, each prefixed with the bracketed lobby_tip label.
        string[] texts = Localization.Instance.Get("lobby_diaplay_board_tips").Split('|');
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i].Length > 0)
            {
                strList.Add("[" + Localization.Instance.Get("lobby_tip") + "] " + texts[i]);
            }
        }

        // Random.Range with int bounds excludes the upper bound, so the index stays inside
        // strList.
        int randomValue = UnityEngine.Random.Range(0, strList.Count);

        txt_help.text = strList[randomValue];
    }


    public void SetLoadingType(bool isPatch)
    {
        // Patch mode shows txt_patch and normal mode hides it; both overwrite whatever tip
        // txt_help held.
        if (isPatch)
        {
            txt_patch.gameObject.SetActive(true);
            txt_help.text = Localization.Instance.Get("loading_file_update");
        }
        else
        {
            txt_help.text = Localization.Instance.Get("loading_tip") + Localization.Instance.Get("loading_tip_message_1");
            txt_patch.gameObject.SetActive(false);
        }
    }

    public void LoadingScene(string sceneName) {
        // The lobby, game and lobby-select scenes load synchronously from ABPath; every other name
        // loads asynchronously behind the progress bar.
        if (sceneName.Equals(SeceneInfo.SECENE_LOBBY)) {
            string[] scenes = AssetBundleManager.Instance.GetAssetBundle(ABPath.AB_SCENE).GetAllScenePaths();
            UnityEngine.SceneManagement.SceneManager.LoadScene(ABPath.LOBBY_SCENE);
        }else if(sceneName.Equals(SeceneInfo.SECENE_GAME)) {
            string[] scenes = AssetBundleManager.Instance.GetAssetBundle(ABPath.AB_SCENE).GetAllScenePaths();
            UnityEngine.SceneManagement.SceneManager.LoadScene(ABPath.GAME_SCENE);
        }else if(sceneName.Equals(SeceneInfo.SECENE_LOBBY_SELECT)) {
            string[] scenes = AssetBundleManager.Instance.GetAssetBundle(ABPath.AB_SCENE).GetAllScenePaths();
            UnityEngine.SceneManagement.SceneManager.LoadScene(ABPath.LOBBY_SELECT_SCENE);
        } else {
            StartCoroutine("LobbyLoading", sceneName);
        }
    }

    private IEnumerator LobbyLoading(string sceneName) {
        print("LobbyLoading : " + sceneName);
        AsyncOperation async = Application.LoadLevelAsync(sceneName);
        go_Loading.SetActive(true);

        img_Loading.fillAmount = 0f;

        while (!async.isDone) {
            // Dividing by 0.99 scales progress up slightly; at progress 0.5 the bar fills to about
            // 0.505 while the text reads "50.0%".
            img_Loading.fillAmount = async.progress / 0.99f;
            txt_Loading.text = (async.progress * 100).ToString("N1") + "%";
            // Yielding a value that is not a yield instruction resumes the loop on the next frame.
            yield return true;
        }
    }

    IEnumerator PatchDownLoad()
    {
        yield return null;
    }
}
