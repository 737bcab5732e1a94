// Stands in for the Unity engine: UnityEngine.Networking.UnityWebRequest, sending for real through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] m_data = new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(m_data);
	}
	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler
	{
		internal byte[] m_data;
		public byte[] data => m_data;
	}
	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_data = data; }
	}

	public class UnityWebRequest
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
		readonly List<KeyValuePair<string, string>> m_headers = new List<KeyValuePair<string, string>>();
		Task m_task;

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public long responseCode { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isDone => m_task != null && m_task.IsCompleted;
		public void SetRequestHeader(string name, string value) => m_headers.Add(new KeyValuePair<string, string>(name, value));

		/// <summary>
		/// Returns nothing here, while Unity's returns an async operation that can be yielded on;
		/// callers can only poll isDone.
		/// </summary>
		public void SendWebRequest()
		{
			HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url);
			if (uploadHandler?.data != null) msg.Content = new ByteArrayContent(uploadHandler.data);
			foreach (KeyValuePair<string, string> h in m_headers)
				if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
				{
					msg.Content.Headers.Remove(h.Key);
					msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			m_task = Send(msg);
		}

		async Task Send(HttpRequestMessage msg)
		{
			try
			{
				using (HttpResponseMessage resp = await s_client.SendAsync(msg).ConfigureAwait(false))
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
}
