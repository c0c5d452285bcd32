/*
 * Downloads asset bundles, saves them under ABPath.ASSETBUNDLE_DIRECTORY, loads them into
 * assetBundleDic and hands out assets by bundle and asset name. AssetDownload starts the chain.
 * VersionManager reads the stored app and asset versions and then calls VersionLoad, which asks
 * the server for the version list. Depending on the reply, DownLoadAssetBundle fetches changed
 * bundles and then starts FileLoadAssetBundle, or FileLoadAssetBundle runs directly. The last step
 * instantiates the sound and character manager prefabs and calls the callback given to
 * AssetDownload, while the coroutines null-check every use of the optional Loading panel that
 * shows progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Firebase.Messaging;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AssetBundleManager : MonoBehaviour
{

	/// <summary>
	/// Called with no arguments when FileLoadAssetBundle or LoadAssetFromLocalDisk has loaded its
	/// bundles and instantiated the sound and character prefabs.
	/// </summary>
	public delegate void OnDownLoadFinish();
	/// <summary>
	/// Receives the bundle that FileLoadSingleAssetBundle opened from disk.
	/// </summary>
	public delegate void OnLoadFinish(AssetBundle bundle);

	/// <summary>
	/// Loaded bundles keyed by name: FileLoadAssetBundle uses each ABInfo.dataName, and the test
	/// path uses manifest names with "_1" removed. Keys are checked before loading so a name is not
	/// added twice, and GetAsset and GetAssetBundle throw KeyNotFoundException for a name not yet
	/// added.
	/// </summary>
	public Dictionary<string, AssetBundle> assetBundleDic =
		new Dictionary<string, AssetBundle>();

	bool isLoad = false;




	static AssetBundleManager instance = null;

	/// <summary>
	/// When the cached instance is missing or destroyed, looks for one in the scene. If there is
	/// none, it creates a GameObject with the component, builds its VersionManager and keeps it
	/// across scene loads. A manager found in the scene gets no VersionManager here; AssetDownload
	/// creates one when it is missing.
	/// </summary>
	public static AssetBundleManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType<AssetBundleManager>() as AssetBundleManager;
				if (instance == null)
				{
					GameObject container = new GameObject();
					container.name = "AssetBundleManager";
					instance = container.AddComponent<AssetBundleManager>();
					instance.LoadVersion();
					DontDestroyOnLoad(instance);
				}
			}
			return instance;
		}
	}

	VersionManager versionManager;
	LoginController loginController;
	Loading loadingPatch;



	/// <summary>
	/// Creates a fresh VersionManager and registers VersionLoad, which that manager calls once both
	/// ReadAppVersion and ReadAssetData have run; an earlier manager and its bundle list are
	/// dropped.
	/// </summary>
	void LoadVersion()
	{
		versionManager = new VersionManager();
		versionManager.SetVersionLoadDelegate(VersionLoad);
	}

	public void SetLoginController(LoginController loginController)
	{
		this.loginController = loginController;
	}

	/// <summary>
	/// The panel is used by every coroutine here for progress; SetLoadingType(true) is called on it
	/// at once, so the argument must not be null.
	/// </summary>
	public void SetLoadingPatch(Loading loadingPatch)
	{
		this.loadingPatch = loadingPatch;
		this.loadingPatch.SetLoadingType(true);
	}

	/// <summary>
	/// Registered with VersionManager in LoadVersion; runs the server version check.
	/// </summary>
	public void VersionLoad()
	{
		requestCheckVersion();
	}

	/// <summary>
	/// Stored by AssetDownload and read at the end of the loading coroutines; a second
	/// AssetDownload call before they finish replaces it.
	/// </summary>
	OnDownLoadFinish onDownLoadFinish;

	/// <summary>
	/// Both reads are needed because VersionManager waits for both before calling VersionLoad. The
	/// callback may be null, in which case the chain ends after the prefabs are instantiated.
	/// </summary>
	public void AssetDownload(OnDownLoadFinish onDownLoadFinish = null)
	{
		this.onDownLoadFinish = onDownLoadFinish;

		if (versionManager == null)
		{
			LoadVersion();
			versionManager.ReadAppVersion();
			versionManager.ReadAssetData();
		}
		else
		{
			versionManager.ReadAppVersion();
			versionManager.ReadAssetData();
		}
	}


	// TEST 패치
	public string[] assetBundleNames;

	/// <summary>
	/// Test patch path: fetches the manifest bundle from ABPath.URI_ANDROID unless it is cached,
	/// then downloads every bundle the manifest lists from ABPath.TEST_PATH into
	/// ASSETBUNDLE_DIRECTORY as name + ".unity3d", and finally starts LoadAssetFromLocalDisk. Names
	/// already in assetBundleDic are skipped, and a failed download is only logged before the loop
	/// moves on.
	/// </summary>
	IEnumerator SaveAssetBundleOnDisk()
	{
		if (loadingPatch != null)
		{
			loadingPatch.gameObject.SetActive(true);
		}

		if (!assetBundleDic.ContainsKey(ABPath.AB_ANDROID))
		{
			using (UnityWebRequest uwr = UnityWebRequest.GetAssetBundle(ABPath.URI_ANDROID))
			{
				// Yielding the send operation waits for the whole request, since no progress is
				// shown for the manifest.
				yield return uwr.Send();

				if (uwr.isError)
				{
					Debug.Log(uwr.error);
				}
				else
				{
					assetBundleDic.Add(ABPath.AB_ANDROID, DownloadHandlerAssetBundle.GetContent(uwr));
				}
			}
		}

		// Throws if the manifest request failed, because the key was then never added.
		AssetBundleManifest assetBundleManifest = assetBundleDic[ABPath.AB_ANDROID].LoadAsset<AssetBundleManifest>("AssetBundleManifest");
		string[] assetBundleNames = assetBundleManifest.GetAllAssetBundles();
		for (int i = 0; i < assetBundleNames.Length; i++)
		{
			print(i + " : " + assetBundleNames[i]);
		}
		ABPath.AB_VERSION = "_03";
		int patchCount = assetBundleNames.Length;
		// ??개의 패치 파일
		if (!Directory.Exists(ABPath.ASSETBUNDLE_DIRECTORY))
		{
			Directory.CreateDirectory(ABPath.ASSETBUNDLE_DIRECTORY);
		}
		for (int i = 0; i < patchCount; i++)
		{
			if (loadingPatch != null)
			{
				// The counter shows finished files: with 14 bundles the third shows "2/14" while
				// it downloads and "3/14" after.
				loadingPatch.txt_patch.text = string.Format("{0}/{1}", i, patchCount);
			}
			if (loadingPatch != null)
			{
				loadingPatch.img_Loading.fillAmount = 0;
			}
			if (loadingPatch != null)
			{
				loadingPatch.txt_Loading.text = "0 %";
			}

			if (!assetBundleDic.ContainsKey(assetBundleNames[i]))
			{
				using (UnityWebRequest uwr = UnityWebRequest.Get(ABPath.TEST_PATH + assetBundleNames[i]))
				{
					// Send is not yielded so the loop below can poll isDone once per frame and
					// update the bar; a progress of 0.456 shows as "45.6 %".
					uwr.Send();

					while (!uwr.isDone)
					{
						if (loadingPatch != null)
						{
							loadingPatch.img_Loading.fillAmount = uwr.downloadProgress;
						}
						if (loadingPatch != null)
						{
							loadingPatch.txt_Loading.text = string.Format("{0} %", (uwr.downloadProgress * 100f).ToString("F1"));
						}
						yield return null;
					}

					if (uwr.isError)
					{
						Debug.Log(uwr.error);
					}
					else
					{
						// FileMode.Create overwrites a file of the same name left from an earlier
						// run.
						FileStream fileStream = new FileStream(ABPath.ASSETBUNDLE_DIRECTORY + "/" + assetBundleNames[i] + ".unity3d", FileMode.Create);
						fileStream.Write(uwr.downloadHandler.data, 0, (int)uwr.downloadedBytes);
						fileStream.Close();
					}
				}
			}

			if (loadingPatch != null)
			{
				loadingPatch.txt_patch.text = string.Format("{0}/{1}", i + 1, patchCount);
			}
			if (loadingPatch != null)
			{
				loadingPatch.txt_Loading.text = "100 %";
			}
			if (loadingPatch != null)
			{
				loadingPatch.img_Loading.fillAmount = 1;
			}
		}
		if (loadingPatch != null)
		{
			loadingPatch.gameObject.SetActive(false);
		}
		// Runs after the panel is hidden; LoadAssetFromLocalDisk shows it again in data-load mode.
		StartCoroutine("LoadAssetFromLocalDisk");
	}

	/// <summary>
	/// Opens each bundle listed in the manifest from ASSETBUNDLE_DIRECTORY with LoadFromFileAsync.
	/// It then instantiates the sound and character manager prefabs and calls onDownLoadFinish, as
	/// FileLoadAssetBundle does. The manifest fetch is repeated here and is skipped when the bundle
	/// is already cached.
	/// </summary>
	IEnumerator LoadAssetFromLocalDisk()
	{
		if (!assetBundleDic.ContainsKey(ABPath.AB_ANDROID))
		{
			using (UnityWebRequest uwr = UnityWebRequest.GetAssetBundle(ABPath.URI_ANDROID))
			{
				yield return uwr.Send();

				if (uwr.isError)
				{
					Debug.Log(uwr.error);
				}
				else
				{
					assetBundleDic.Add(ABPath.AB_ANDROID, DownloadHandlerAssetBundle.GetContent(uwr));
				}
			}
		}

		AssetBundleManifest assetBundleManifest = assetBundleDic[ABPath.AB_ANDROID].LoadAsset<AssetBundleManifest>("AssetBundleManifest");
		string[] assetBundleNames = assetBundleManifest.GetAllAssetBundles();
		int patchCount = assetBundleNames.Length;

		if (loadingPatch != null)
		{
			loadingPatch.SetDataLoadText();
			loadingPatch.gameObject.SetActive(true);
		}
		if (loadingPatch != null)
		{
			loadingPatch.txt_patch.gameObject.SetActive(false);
		}
		if (loadingPatch != null)
		{
			loadingPatch.txt_Loading.gameObject.SetActive(false);
		}
		float progress = 0;

		for (int i = 0; i < patchCount; i++)
		{
			if (loadingPatch != null)
			{
				loadingPatch.img_Loading.fillAmount = 0;
			}
			// Removes every "_1" in the key, so "sky_1" is opened as "sky_1.unity3d", the name it was
			// saved under, and stored under the key "sky".
			string fileName = assetBundleNames[i];
			assetBundleNames[i] = assetBundleNames[i].Replace("_1", string.Empty);
			if (!assetBundleDic.ContainsKey(assetBundleNames[i]))
			{
				print("Path.Combine : " +
					Path.Combine(ABPath.ASSETBUNDLE_DIRECTORY + "/", fileName + ".unity3d"));
				AssetBundleCreateRequest req =
					AssetBundle.LoadFromFileAsync(
						Path.Combine(ABPath.ASSETBUNDLE_DIRECTORY + "/", fileName + ".unity3d"));

				// progress is a running total across bundles: each loaded bundle adds close to 1
				// and the bar shows the total over patchCount. With 10 bundles and the fourth half
				// loaded it is about 3.5 / 10 = 0.35. A bundle already in assetBundleDic adds
				// nothing.
				float lastProgress = progress;

				while (!req.isDone)
				{
					progress = lastProgress + req.progress;
					if (loadingPatch != null)
					{
						loadingPatch.img_Loading.fillAmount = progress / patchCount;
					}
					yield return null;
				}

				assetBundleDic.Add(assetBundleNames[i], req.assetBundle);
			}
			if (loadingPatch != null)
			{
				loadingPatch.img_Loading.fillAmount = 1;
			}
		}
		
		if (loadingPatch != null)
		{
			loadingPatch.gameObject.SetActive(false);
		}

		// AB_SOUND and AB_CHARACTER must be keys by now; a missing one throws here, and
		// onDownLoadFinish is then not called.
		Instantiate<GameObject>(Instance.GetAsset<GameObject>(ABPath.AB_SOUND, ABPath.SOUND));
		Instantiate<GameObject>(Instance.GetAsset<GameObject>(ABPath.AB_CHARACTER, ABPath.CHARACTER_MANAGER));

		if (onDownLoadFinish != null)
		{
			onDownLoadFinish();
		}
	}

	public AssetBundle GetAssetBundle(string name)
	{
		return assetBundleDic[name];
	}

	/// <summary>
	/// Loads the named asset from an already loaded bundle; bundleName must be a key of
	/// assetBundleDic, as the indexer throws otherwise.
	/// </summary>
	public T GetAsset<T>(string bundleName, string assetName) where T : Object
	{
		return assetBundleDic[bundleName].LoadAsset<T>(assetName);
	}




	/// <summary>
	/// Downloads every dataSeq in VersionManager.DownList from its ABInfo.PATH and writes it to
	/// ABInfo.FILE_PATH. It then records versions, saves them with WriteAssetData and starts
	/// FileLoadAssetBundle. It must run after SetAssetVersionList, which fills DownList and
	/// DicABInfo.
	/// </summary>
	IEnumerator DownLoadAssetBundle()
	{
		if (loadingPatch != null)
		{
			loadingPatch.gameObject.SetActive(true);
		}

		int patchCount = Instance.versionManager.DownList.Count;

		for (int i = 0; i < patchCount; i++)
		{
			if (loadingPatch != null)
			{
				loadingPatch.txt_patch.text = string.Format("{0}/{1}", i, patchCount);
			}
			if (loadingPatch != null)
			{
				loadingPatch.img_Loading.fillAmount = 0;
			}
			if (loadingPatch != null)
			{
				loadingPatch.txt_Loading.text = "0 %";
			}

			int type = Instance.versionManager.DownList[i];
			VersionManager.ABInfo info = Instance.versionManager.DicABInfo[type];
			print("PATH : " + info.PATH);

			using (UnityWebRequest uwr = UnityWebRequest.Get(info.PATH))
			{
				uwr.Send();

				while (!uwr.isDone)
				{
					if (loadingPatch != null)
					{
						loadingPatch.img_Loading.fillAmount = uwr.downloadProgress;
					}
					if (loadingPatch != null)
					{
						loadingPatch.txt_Loading.text = string.Format("{0} %", (uwr.downloadProgress * 100f).ToString("F1"));
					}
					yield return null;
				}

				if (uwr.isError)
				{
					Debug.Log(uwr.error);
				}
				else
				{
					// FILE_PATH throws for a dataName with a directory part or equal to "..",
					// before anything is written.
					FileStream fileStream = new FileStream(info.FILE_PATH, FileMode.Create);
					fileStream.Write(uwr.downloadHandler.data, 0, (int)uwr.downloadedBytes);
					fileStream.Close();
					// Clearing the flag marks the entry as current so the loop below records its
					// version; on a request error it stays set.
					info.isDownLoad = false;
				}
			}

			if (loadingPatch != null)
			{
				loadingPatch.txt_patch.text = string.Format("{0}/{1}", i + 1, patchCount);
			}
			if (loadingPatch != null)
			{
				loadingPatch.txt_Loading.text = "100 %";
			}
			if (loadingPatch != null)
			{
				loadingPatch.img_Loading.fillAmount = 1;
			}
		}

		if (loadingPatch != null)
		{
			loadingPatch.gameObject.SetActive(false);
		}

		// The version of every entry in DicABInfo is recorded except a download that failed above,
		// which keeps its old version and is downloaded again at the next start.
		List<int> keyList = new List<int>(Instance.versionManager.DicABInfo.Keys);

		int cnt = keyList.Count;

		for (int i = 0; i < cnt; i++)
		{
			VersionManager.ABInfo info = Instance.versionManager.DicABInfo[keyList[i]];
			if (!info.isDownLoad)
				Instance.versionManager.SetVersion(info.dataSeq, info.index);
		}

		Instance.versionManager.WriteAssetData();

		StartCoroutine("FileLoadAssetBundle");
	}

	/// <summary>
	/// Opens every bundle in DicABInfo from its FILE_PATH into assetBundleDic under its dataName,
	/// whether or not it was just downloaded. It then instantiates the sound and character manager
	/// prefabs and calls onDownLoadFinish.
	/// </summary>
	IEnumerator FileLoadAssetBundle()
	{
		if (loadingPatch != null)
		{
			loadingPatch.SetDataLoadText();
			loadingPatch.gameObject.SetActive(true);
			loadingPatch.txt_patch.gameObject.SetActive(false);
			loadingPatch.txt_Loading.gameObject.SetActive(false);
		}
		float progress = 0;

		List<int> keyList = new List<int>(Instance.versionManager.DicABInfo.Keys);

		int patchCount = keyList.Count;
		print("patchCount : " + patchCount);

		for (int i = 0; i < patchCount; i++)
		{
			// Types 13 and 14, which VersionManager's GetAssetName maps to help and fishery, are
			// not opened here; LoadAsset is the only shown way to open them.
			if (keyList[i] == 13 || keyList[i] == 14)
			{
				print("HELP, FISHERY SKIP");
				continue;
			}

			if (loadingPatch != null)
			{
				loadingPatch.img_Loading.fillAmount = 0;
			}
			VersionManager.ABInfo info = Instance.versionManager.DicABInfo[keyList[i]];
			if (!assetBundleDic.ContainsKey(info.dataName))
			{
				AssetBundleCreateRequest req =
					AssetBundle.LoadFromFileAsync(info.FILE_PATH);

				
				// As in LoadAssetFromLocalDisk, progress is a running total over all bundles;
				// patchCount here also counts the skipped types 13 and 14, which add nothing to
				// it.
				float lastProgress = progress;

				while (!req.isDone)
				{
					progress = lastProgress + req.progress;
					if (loadingPatch != null)
					{
						loadingPatch.img_Loading.fillAmount = progress / patchCount;
					}
					yield return null;
				}
				
				assetBundleDic.Add(info.dataName, req.assetBundle);
			}
			if (loadingPatch != null)
			{
				loadingPatch.img_Loading.fillAmount = 1;
			}		
		}
		if (loadingPatch != null)
		{
			loadingPatch.gameObject.SetActive(false);
		}
		Instantiate<GameObject>(Instance.GetAsset<GameObject>(ABPath.AB_SOUND, ABPath.SOUND));
		Instantiate<GameObject>(Instance.GetAsset<GameObject>(ABPath.AB_CHARACTER, ABPath.CHARACTER_MANAGER));


		if (onDownLoadFinish != null)
		{
			onDownLoadFinish();
		}
	}

	/// <summary>
	/// Downloads one bundle from info.PATH, saves it as dataName + ".unity3d" in
	/// ASSETBUNDLE_DIRECTORY and loads it from the received bytes into assetBundleDic; a request
	/// error is only logged.
	/// </summary>
	IEnumerator SingleDownLoadAssetBundle(VersionManager.ABInfo info)
	{
		string filePath = info.PATH;

		using (UnityWebRequest uwr = UnityWebRequest.Get(filePath))
		{
			uwr.Send();

			while (!uwr.isDone)
			{
				if (loadingPatch != null)
				{
					loadingPatch.img_Loading.fillAmount = uwr.downloadProgress;
				}
				if (loadingPatch != null)
				{
					loadingPatch.txt_Loading.text = string.Format("{0} %", (uwr.downloadProgress * 100f).ToString("F1"));
				}
				yield return null;
			}

			if (uwr.isError)
			{
				Debug.Log(uwr.error);
			}
			else
			{
				// Checked before the name becomes part of a path; a failing name stops the
				// coroutine without writing or loading anything.
				if (!IsPlainFileName(info.dataName))
				{
					Debug.Log("Invalid asset bundle name: " + info.dataName);
					yield break;
				}
				FileStream fileStream = new FileStream(ABPath.ASSETBUNDLE_DIRECTORY + "/" + info.dataName + ".unity3d", FileMode.Create);
				fileStream.Write(uwr.downloadHandler.data, 0, (int)uwr.downloadedBytes);
				fileStream.Close();

				// Loads from the bytes already in memory, not from the file just written; Add
				// throws if dataName is already a key.
				AssetBundle bundle = AssetBundle.LoadFromMemory(uwr.downloadHandler.data);
				assetBundleDic.Add(info.dataName, bundle);
			}
		}
	}

	/// <summary>
	/// True only when name has no directory part, since Path.GetFileName then returns it unchanged,
	/// and is not ".."; "sky" passes, "x/sky" does not.
	/// </summary>
	private static bool IsPlainFileName(string name)
	{
		return name == Path.GetFileName(name) && name != "..";
	}

	OnLoadFinish onLoadFinish;

	/// <summary>
	/// The callback goes into a shared field, so a second call before the first load ends replaces
	/// it and both results reach the later callback.
	/// </summary>
	public void LoadAsset(int type, OnLoadFinish onLoadFinish)
	{
		this.onLoadFinish = onLoadFinish;
		StartCoroutine(FileLoadSingleAssetBundle(type));
	}

	/// <summary>
	/// Opens the bundle for type from its FILE_PATH and passes it to onLoadFinish without adding it
	/// to assetBundleDic. When dataName is already a key, nothing is loaded and the callback is not
	/// called. The type must be a key of DicABInfo.
	/// </summary>
	IEnumerator FileLoadSingleAssetBundle(int type)
	{
		
		VersionManager.ABInfo info = Instance.versionManager.DicABInfo[type];

		if (!assetBundleDic.ContainsKey(info.dataName))
		{
			AssetBundleCreateRequest req =
				AssetBundle.LoadFromFileAsync(info.FILE_PATH);

			while (!req.isDone)
			{
				yield return null;
			}		

			if (onLoadFinish != null)
			{
				onLoadFinish(req.assetBundle);
			}
		}
	}
	


	/// <summary>
	/// Sends the device type, plus the stored app version when one was read, to URL_CHECK_VERSION.
	/// The reply decides between the maintenance notice, the update notice, or saving the new
	/// versions and starting the download or load coroutine.
	/// </summary>
	void requestCheckVersion()
	{
		Dictionary<string, string> dicParam = new Dictionary<string, string>();
		dicParam.Add(Param.APP_TYPE, UserInfo.Instance().deviceType);
		print("versionManager.AppVersion: " + versionManager.AppVersion);
		if (versionManager.AppVersion.Length > 0)
		{
			dicParam.Add(Param.APP_VERSION, versionManager.AppVersion);
		}
		// The request is given the login controller's transform when one is set, otherwise this
		// object's.
		Transform trans = this.transform;
		if (loginController != null)
		{
			trans = loginController.transform;
		}
		ServerRequest loader =
			new ServerRequest(this, trans);

		loader.OnDone = delegate (WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				// 데이터 파싱
				JsonData data = JsonMapper.ToObject(www.text.Trim());

				int iStatus = -1;
				int.TryParse(data[Param.STATUS].ToString(), out iStatus);

				// Only status 0 is acted on; -1 and any other value end the handler with no
				// further step.
				switch (iStatus)
				{
					case -1:
						break;
					case 0:
						// Server status "0" shows the notice with END_DATE in UTC as yyyy-MM-dd
						// HH:mm and stops there.
						if (data[Param.SERVER_STATUS].ToString().Equals("0"))
						{
							System.DateTime dateTime = CommonUtils.DateTime(data[Param.END_DATE].ToString());
							loginController.noticePopup.SetText(string.Format(Localization.Instance.Get("login_server_check"),
																		dateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm")));
							loginController.noticePopup.ShowNoticePopup(false);
						}
						else
						{
							JsonData highestData = data[Param.HIGHEST_VERSION];
							// An IS_NEED_UPDATE of "1" stops with the update notice; a missing key
							// counts as no update needed.
							if (highestData.Keys.Contains(Param.IS_NEED_UPDATE) &&
								highestData[Param.IS_NEED_UPDATE].ToString().Equals("1"))
							{
								loginController.noticePopup.SetText(Localization.Instance.Get("login_new_version"));
								loginController.noticePopup.ShowNoticePopup(true);
							}
							else
							{
								// SetAssetVersionList must run before IsDownLoad because it fills
								// DownList.
								versionManager.WriteAppVersion(highestData);
								versionManager.SetAssetVersionList(data[Param.DATA_LIST]);

								if (versionManager.IsDownLoad())
								{
									StartCoroutine("DownLoadAssetBundle");
								}
								else
								{
									StartCoroutine("FileLoadAssetBundle");
								}
							}
						}
						break;
				}

			}
		};
		loader.GET(NetworkData.URL_CHECK_VERSION, dicParam, 0);
	}
}
