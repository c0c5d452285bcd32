// Part of the stand-in for Unity's web access (WWW, UnityWebRequest): the one shared HttpClient and the transfer
// both classes run. A transfer is a GET, or a POST when it has a body, over HTTP(S); a file:// address reads the
// file. It runs as a Task off the main thread; the caller polls IsDone.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	internal sealed class WebTransfer
	{
		static readonly HttpClient http = new HttpClient();

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Action<WebTransfer> onEnd;
		long received;
		long expected = -1;
		int ended;
		volatile bool done;

		// Set once, before onEnd runs and before IsDone turns true.
		public byte[] Data { get; private set; }
		// Null on success; an HTTP error status or a failure to connect or read gives a message.
		public string Error { get; private set; }
		public bool IsDone { get { return done; } }
		public long Received { get { return Interlocked.Read(ref received); } }
		public float Progress
		{
			get
			{
				if (done) return 1f;
				long total = Interlocked.Read(ref expected);
				return total > 0 ? Math.Min(1f, (float)Received / total) : 0f;
			}
		}

		// body null: GET. onEnd (may be null) runs once when the transfer ends, on whichever thread ends it.
		public WebTransfer(string url, HttpContent body, Action<WebTransfer> onEnd)
		{
			this.onEnd = onEnd;
			Task.Run(() => Run(url, body));
		}

		async Task Run(string url, HttpContent body)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					Finish(await File.ReadAllBytesAsync(url.Substring("file://".Length), cancel.Token), null);
					return;
				}
				using (var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = body })
				using (HttpResponseMessage response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
				{
					if (response.Content.Headers.ContentLength.HasValue)
						Interlocked.Exchange(ref expected, response.Content.Headers.ContentLength.Value);
					var content = new MemoryStream();
					var chunk = new byte[81920];
					using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
					{
						int n;
						while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
						{
							content.Write(chunk, 0, n);
							Interlocked.Add(ref received, n);
						}
					}
					Finish(content.ToArray(), response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				Finish(Array.Empty<byte>(), e is OperationCanceledException ? "Request aborted" : e.Message);
			}
		}

		// Stops a transfer that is still running; it ends at once with an error.
		public void Abort()
		{
			Finish(Array.Empty<byte>(), "Request aborted");
			cancel.Cancel();
		}

		void Finish(byte[] data, string error)
		{
			if (Interlocked.Exchange(ref ended, 1) == 1) return;
			Data = data;
			Error = error;
			Interlocked.Exchange(ref received, data.Length);
			if (onEnd != null) onEnd(this);
			done = true;
		}
	}
}
