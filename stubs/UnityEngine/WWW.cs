// Stand-in for Unity's UnityEngine.WWW: a real HTTP request (HttpClient), started when created; a coroutine yielding it resumes once the answer came.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task request;
		byte[] answer;

		public string error { get; private set; }
		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return answer == null ? "" : Encoding.UTF8.GetString(answer); } }
		// No image decoding: a blank texture.
		public Texture2D texture { get { return new Texture2D(); } }

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) {
				message.Content = new ByteArrayContent(postData);
				message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null) {
				foreach (KeyValuePair<string, string> h in headers) {
					if (message.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) {
						message.Content.Headers.Remove(h.Key);
						message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					} else {
						message.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
			}
			request = Send(message);
		}

		async Task Send(HttpRequestMessage message)
		{
			try {
				using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false)) {
					answer = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		internal void Wait() { request.Wait(); }

		/// <summary>
		/// Empty here, so the request runs on and nothing is freed, whereas Unity's Dispose stops
		/// an unfinished download.
		/// </summary>
		public void Dispose() { }
	}
}
