// Stand-in for Unity's legacy WWW class: one download (a GET, or a POST of a WWWForm) that a coroutine can
// yield on. Real HTTP through the shared HttpClient; a file:// address reads the file. The transfer runs as a
// Task, isDone turns true when it ends, and nothing here waits on the main thread: before then text and bytes
// are empty and error is null.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly WebTransfer transfer;
		Texture2D loadedTexture;
		AssetBundle loadedBundle;

		public WWW(string url)
		{
			this.url = url;
			transfer = new WebTransfer(url, null, null);
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			transfer = new WebTransfer(url, form.CreateContent(), null);
		}

		// Downloads the bundle; the stand-in keeps no bundle cache, so the version is not used.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public string url { get; private set; }
		public bool isDone { get { return transfer.IsDone; } }
		public float progress { get { return transfer.Progress; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return isDone ? transfer.Error : null; } }
		public byte[] bytes { get { return isDone ? transfer.Data : Array.Empty<byte>(); } }

		// The body as UTF-8 text (a byte order mark is dropped).
		public string text
		{
			get
			{
				byte[] data = bytes;
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public Texture2D texture
		{
			get
			{
				if (!isDone) return null;
				if (loadedTexture == null) loadedTexture = Texture2D.FromBytes(bytes);
				return loadedTexture;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || error != null) return null;
				if (loadedBundle == null) loadedBundle = AssetBundle.FromBytes(bytes);
				return loadedBundle;
			}
		}

		// Aborts the download if it is still running.
		public void Dispose()
		{
			transfer.Abort();
		}
	}
}
