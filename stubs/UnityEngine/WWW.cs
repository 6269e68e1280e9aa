// Stand-in for the Unity engine's WWW: starts a real HTTP GET at once through HttpClient, which takes the
// standard http_proxy setting, and reports its progress, body and error as Unity does.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		private byte[] body = new byte[0];
		private long received;
		private long length;
		private volatile bool done;

		public WWW(string url)
		{
			Task.Run(() => Get(url));
		}

		public bool isDone => done;

		public float progress => done ? 1f : length > 0 ? (float)Interlocked.Read(ref received) / length : 0f;

		public byte[] bytes => body;

		public string text => Encoding.UTF8.GetString(body);

		public string error { get; private set; }

		private async Task Get(string url)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
				{
					if (!response.IsSuccessStatusCode)
					{
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
						return;
					}
					length = response.Content.Headers.ContentLength ?? 0;
					Stream stream = await response.Content.ReadAsStreamAsync();
					MemoryStream memory = new MemoryStream();
					byte[] buffer = new byte[65536];
					int count;
					while ((count = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
					{
						memory.Write(buffer, 0, count);
						Interlocked.Add(ref received, count);
					}
					body = memory.ToArray();
				}
			}
			catch (Exception ex)
			{
				error = ex.Message;
			}
			finally
			{
				done = true;
			}
		}
	}
}
