// Stands in for the Unity engine: UnityEngine.Networking.UnityWebRequest, sending for real through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] m_data = new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(m_data);
		public void Dispose() { }
	}
	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler : IDisposable
	{
		internal byte[] m_data;
		public byte[] data => m_data;
		public string contentType { get; set; }
		public void Dispose() { }
	}
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_data = data; }
	}

	public sealed class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest req) : base(null) { m_ready = () => req.isDone; }
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
		readonly List<KeyValuePair<string, string>> m_headers = new List<KeyValuePair<string, string>>();
		Task m_task;

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public string url { get; set; }
		public string method { get; set; }
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public long responseCode { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isDone => m_task != null && m_task.IsCompleted;
		public void SetRequestHeader(string name, string value) => m_headers.Add(new KeyValuePair<string, string>(name, value));

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url);
			if (uploadHandler?.data != null)
			{
				msg.Content = new ByteArrayContent(uploadHandler.data);
				if (uploadHandler.contentType != null) msg.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType);
			}
			foreach (KeyValuePair<string, string> h in m_headers)
				if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
				{
					msg.Content.Headers.Remove(h.Key);
					msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			m_task = Send(msg);
			return new UnityWebRequestAsyncOperation(this);
		}

		async Task Send(HttpRequestMessage msg)
		{
			using (System.Threading.CancellationTokenSource cts = timeout > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new System.Threading.CancellationTokenSource())
			{
				try
				{
					using (HttpResponseMessage resp = await s_client.SendAsync(msg, cts.Token).ConfigureAwait(false))
					{
						byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (downloadHandler != null) downloadHandler.m_data = body;
						responseCode = (long)resp.StatusCode;
					}
				}
				catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
				{
					isNetworkError = true;
				}
			}
		}

		public void Dispose() { downloadHandler?.Dispose(); uploadHandler?.Dispose(); }
	}
}
