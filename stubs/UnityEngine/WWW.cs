// Stand-in for Unity's WWW: posts for real through HttpClient.
namespace UnityEngine
{
	using System;
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Threading.Tasks;

	public sealed class WWW
	{
		private static readonly HttpClient m_client = new HttpClient();
		private readonly Task<string> m_answer;

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_answer = Post(url, postData, headers);
		}

		public bool isDone
		{
			get { return m_answer.IsCompleted; }
		}

		/// <summary>
		/// Empty on a 2xx answer, else the status or the exception's message; null until the answer is in.
		/// </summary>
		public string error
		{
			get { return m_answer.IsCompleted ? m_answer.Result : null; }
		}

		private static async Task<string> Post(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
				foreach (var header in headers)
				{
					if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
					{
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}

				using (var response = await m_client.SendAsync(request).ConfigureAwait(false))
				{
					return response.IsSuccessStatusCode ? string.Empty : (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				return e.Message;
			}
		}
	}
}
