using System.Collections.Generic;
using UnityEngine;

public static class JResources
{
    //캐시 오브젝트를 더 사용하지 않을 때 삭제
    public static void ClearCache()
    {
        // Dropping the cache's references first lets UnloadUnusedAssets free those assets.
        resourceCache.Clear();
		Resources.UnloadUnusedAssets();
    }

    //캐시 오브젝트를 불러들인다.
    public static T Load<T>(string path) where T : Object
    {
        // A failed load caches null, and the key holds T and the path, so a path and type
        // return their first result until ClearCache.
        string key = typeof(T).FullName + "|" + path;
        if (!resourceCache.ContainsKey(key))
        {
            resourceCache[key] = Resources.Load<T>(path);
        }

        Object obj = null;
        resourceCache.TryGetValue(key, out obj);
        return (T)obj;
    }

    //캐시 오브젝트 정보를 담고 있는 딕셔너리
    static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();
}
