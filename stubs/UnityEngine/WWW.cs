// Stand-in for the Unity engine's WWW (not the real engine): http(s) GET on a background task (a coroutine yielding it gets the answer the next frame), any other URL read as a local file at once.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		byte[] m_Bytes = Array.Empty<byte>();
		string m_Error;
		volatile bool m_Done;
		Task m_Request;

		public WWW(string url)
		{
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				m_Request = Task.Run(async () =>
				{
					try
					{
						using var response = await s_Http.GetAsync(url);
						m_Bytes = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
					catch (Exception e) { m_Error = e.Message; }
					finally { m_Done = true; }
				});
				return;
			}
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
			try { m_Bytes = File.ReadAllBytes(path); }
			catch (Exception e) { m_Error = "Couldn't open file " + path + ": " + e.Message; }
			m_Done = true;
		}

		// A coroutine that yields this waits here, so the answer comes the next frame whatever the real latency.
		internal void WaitDone() => m_Request?.Wait();

		public bool isDone => m_Done;
		public string error => m_Done ? m_Error : null;
		public byte[] bytes => m_Done ? m_Bytes : Array.Empty<byte>();
		public string text => m_Done ? new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF') : "";

		// Lets go of the downloaded bytes.
		public void Dispose() => m_Bytes = Array.Empty<byte>();
	}
}
