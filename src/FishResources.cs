using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fish models by fish code. A model comes from the downloaded fish bundle when that bundle is
/// loaded, otherwise from Resources/Fish; each code is looked up once and kept, like JResources.
/// </summary>
public static class FishResources
{
	static Dictionary<string, Object> cache = new Dictionary<string, Object>();

	/// <summary>
	/// Returns null when neither source holds the code; a miss is not kept, so a later call after
	/// the bundle arrives can still find it.
	/// </summary>
	public static T Load<T>(string fishCode) where T : Object
	{
		string key = typeof(T).Name + "/" + fishCode.ToLower();
		Object obj;
		if (cache.TryGetValue(key, out obj))
		{
			return (T)obj;
		}

		T asset = null;
		if (AssetBundleManager.Instance.assetBundleDic.ContainsKey(ABPath.AB_FISH))
		{
			asset = AssetBundleManager.Instance.GetAsset<T>(ABPath.AB_FISH, fishCode.ToLower());
		}
		if (asset == null)
		{
			asset = Resources.Load<T>("Fish/" + fishCode);
		}
		if (asset != null)
		{
			cache[key] = asset;
		}
		return asset;
	}
}
