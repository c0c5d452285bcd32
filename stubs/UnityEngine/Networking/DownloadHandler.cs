// Stand-in for Unity's DownloadHandler and DownloadHandlerAssetBundle (UnityEngine.Networking): keep the body a
// UnityWebRequest received; GetContent turns it into an AssetBundle (the stand-in's bundle format).
namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		// The received bytes; null until the request has ended.
		public byte[] data { get; internal set; }
	}

	public class DownloadHandlerAssetBundle : DownloadHandler
	{
		// The bundle in the request's body, or null when the request failed or has not ended. Works on the body of
		// a plain Get as well.
		public static AssetBundle GetContent(UnityWebRequest www)
		{
			DownloadHandler handler = www.downloadHandler;
			if (www.isError || handler == null || handler.data == null) return null;
			return AssetBundle.FromBytes(handler.data);
		}
	}
}
