// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): a GET whose body lands in its download handler.
// Real HTTP through the shared HttpClient; a file:// address reads the file. Send() starts the transfer as a Task
// and returns an AsyncOperation that is marked done when the transfer ends. An HTTP error status counts as an
// error here, like a failure to connect.
using System;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		readonly string uri;
		WebTransfer transfer;
		AsyncOperation operation;

		UnityWebRequest(string uri, DownloadHandler handler)
		{
			this.uri = uri;
			downloadHandler = handler;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, new DownloadHandler());
		}

		public static UnityWebRequest GetAssetBundle(string uri)
		{
			return new UnityWebRequest(uri, new DownloadHandlerAssetBundle());
		}

		public DownloadHandler downloadHandler { get; set; }

		// Starts the request once; a second call returns the same operation.
		public AsyncOperation Send()
		{
			if (operation != null) return operation;
			AsyncOperation op = operation = new AsyncOperation();
			transfer = new WebTransfer(uri, null, t =>
			{
				DownloadHandler handler = downloadHandler;
				if (handler != null) handler.data = t.Data;
				op.progress = 1f;
				op.isDone = true;
			});
			return op;
		}

		public bool isDone { get { return transfer != null && transfer.IsDone; } }
		public string error { get { return transfer == null ? null : transfer.Error; } }
		public bool isError { get { return error != null; } }
		public float downloadProgress { get { return transfer == null ? 0f : transfer.Progress; } }
		public ulong downloadedBytes { get { return transfer == null ? 0UL : (ulong)transfer.Received; } }

		// Aborts the request if it is still running.
		public void Dispose()
		{
			if (transfer != null) transfer.Abort();
		}
	}
}
