/*
 * Downloads asset bundles through the WWW cache and either instantiates named assets from them or
 * keeps whole bundles for later lookup. A lazily created singleton component hosts the coroutines.
 * LoadObjects records each instantiated copy in objDic and the final copy in lastObj, which
 * ClearAll and GetLastObj then read. DownLoadAssetBundle stores bundles in a static map keyed by
 * URL plus version; GetAssetBundle reads that map and UnLoad releases entries from it. Each loader
 * waits for Caching.ready before requesting a download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleManager_old : MonoBehaviour
{
    public static AssetBundleManager_old Instance
    {
        get
        {
            // An existing component in the scene is reused before a new GameObject is created.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(AssetBundleManager_old)) as AssetBundleManager_old;
                if (!instance)
                {
                    GameObject obj = new GameObject();
                    obj.name = "AssetBundleManager_old";
                    instance = obj.AddComponent(typeof(AssetBundleManager_old)) as AssetBundleManager_old;
                    // Only a newly created instance is marked to survive scene loads; one found in
                    // the scene keeps its own lifetime.
                    DontDestroyOnLoad(instance);
                }
            }
            return instance;
        }
    }
    
    public void ClearAll(bool destroy = true)
    {
        // With destroy false, only the dictionary is emptied: the instantiated objects stay in the
        // scene and lastObj is kept.
        if (destroy)
        {
            foreach (var obj in objDic.Values)
            {
                Destroy(obj);
            }
            if (lastObj != null)
            {
                Destroy(lastObj);
                lastObj = null;
            }
        }
        
        objDic.Clear();
    }
    
    /// <summary>
    /// Returns null when nothing has finished loading, or when lastObj is not a T.
    /// </summary>
    public T GetLastObj<T>() where T : UnityEngine.Object
    {
        if (lastObj == null)
        {
            return default(T);
        }
        return lastObj as T;
    }

    public delegate void OnBundleLoad(AssetBundle bundle);
    public IEnumerator LoadBundle(string url, int version, OnBundleLoad onLoad)
    {
        while (!Caching.ready)
            yield return null;

        using (var www = WWW.LoadFromCacheOrDownload(url, version))
        {
            // Wait for download to complete
            yield return www;
            
            var bundle = www.assetBundle;

            onLoad(bundle);
            
            // Unload(false) frees the bundle but keeps assets already loaded from it, so objects
            // the callback used remain valid.
            bundle.Unload(false);
        }
    }

    public delegate void OnObjLoad(UnityEngine.Object loaded_obj);
    public delegate void OnLoadFinish();
    public IEnumerator LoadObjects<T>(string url, int version, OnObjLoad onLoad, OnLoadFinish onFinished, params string[] objNames) where T : UnityEngine.Object
    {
        while (!Caching.ready)
            yield return null;

        UnityEngine.Object last_obj = null;

        using (var www = WWW.LoadFromCacheOrDownload(url, version))
        {
            // Wait for download to complete
            yield return www;

            AssetBundle bundle = www.assetBundle;

            // With no names given, the bundle's mainAsset is instantiated and is not stored in
            // objDic.
            if (objNames.Length < 1)
            {
                last_obj = Instantiate(bundle.mainAsset);
                if (onLoad != null)
                {
                    onLoad(last_obj);
                }
            }
            else
            {
                foreach (var obj_name in objNames)
                {
                    AssetBundleRequest request = bundle.LoadAssetAsync<T>(obj_name);

                    yield return request;

                    last_obj = Instantiate(request.asset);

                    // A repeated name overwrites the earlier entry, and the previous instance
                    // stays in the scene untracked.
                    objDic[obj_name] = last_obj;

                    if (onLoad != null)
                    {
                        onLoad(last_obj);
                    }
                }
            }

            bundle.Unload(false);
        }

        if (onFinished != null)
        {
            onFinished();
        }

        // lastObj is set only after onFinished runs, so calling GetLastObj inside that callback
        // still returns the previous load's object.
        lastObj = last_obj;
    }

    public Dictionary<string, UnityEngine.Object> objDic = new Dictionary<string, UnityEngine.Object>();

    UnityEngine.Object lastObj = null;


    

    private static Dictionary<string, AssetBundleRef> bundelRefDic = new Dictionary<string, AssetBundleRef>();
    private static AssetBundleManager_old instance;
    public static AssetBundle GetAssetBundle(string szUrl, int nVersion = 0)
    {
        // The key is the URL text followed by the version digits, so "a.bundle" with version 12
        // gives "a.bundle12".
        string szKeyName = szUrl + nVersion.ToString();
        AssetBundleRef abRef;
        if (bundelRefDic.TryGetValue(szKeyName, out abRef))
            return abRef.m_pBundle;

        return null;
    }

    public void StartDownLoadAssetBundle(string szUrl, int nVersion = 0)
    {
        StartCoroutine(DownLoadAssetBundle(szUrl, nVersion));
    }
    public Dictionary<string, UnityEngine.AssetBundle> assetBundleDic = new Dictionary<string, UnityEngine.AssetBundle>();
    public IEnumerator DownLoadAssetBundle(string szUrl, int nVersion = 0)
    {
        string szKeyName = szUrl + nVersion.ToString();
        // A key that is already stored ends the coroutine after one frame without downloading
        // again.
        if (bundelRefDic.ContainsKey(szKeyName))
        {
            yield return null;
            yield break;
        }
        while (!Caching.ready)
            yield return null;

        using (var www = WWW.LoadFromCacheOrDownload(szUrl, nVersion))
        {
            yield return www;
            // An error throws inside the coroutine, which stops it before anything is stored.
            if (www.error != null)
                throw new Exception("WWW downalod:" + www.error);

			print("progress - " + www.progress);

            AssetBundleRef abRef = new AssetBundleRef(szUrl, nVersion);
            abRef.m_pBundle = www.assetBundle;
            bundelRefDic.Add(szKeyName, abRef);
        }
    }

    /// <summary>
    /// An unknown key does nothing; flagAllObjects true also destroys objects loaded from the
    /// bundle.
    /// </summary>
    public void UnLoad(string szUrl, int nVersion = 0, bool flagAllObjects = false)
    {
        string szKeyName = szUrl + nVersion.ToString();
        AssetBundleRef abRef;
        if (bundelRefDic.TryGetValue(szKeyName, out abRef))
        {
            abRef.m_pBundle.Unload(flagAllObjects);
            abRef.m_pBundle = null;
            bundelRefDic.Remove(szKeyName);
        }
    }

    private class AssetBundleRef
    {
        public AssetBundle m_pBundle;
        public int m_nVersion;
        public string m_szUrl;
        public AssetBundleRef(string szUrl, int nVersion)
        {
            m_szUrl = szUrl;
            m_nVersion = nVersion;
        }
    }
}
