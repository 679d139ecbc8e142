// Stand-in for the Unity engine API: WWW as a real HTTP client (HTTP_PROXY honoured) and WWWForm multipart bodies.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		volatile bool done;
		byte[] data;
		string err;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			// The proxy setting is read when the request is made, not when its task gets a thread.
			string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY") ?? Environment.GetEnvironmentVariable("http_proxy");
			Task.Run(() => Fetch(url, postData, headers, proxy));
		}

		async Task Fetch(string url, byte[] post, Hashtable headers, string proxy)
		{
			try
			{
				using (HttpClient client = new HttpClient(proxy == null ? new HttpClientHandler() : new HttpClientHandler { Proxy = new WebProxy(proxy) }))
				using (HttpRequestMessage req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					if (post != null) req.Content = new ByteArrayContent(post);
					if (headers != null)
						foreach (DictionaryEntry h in headers)
							if (!req.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value) && req.Content != null)
								req.Content.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
					using (HttpResponseMessage res = await client.SendAsync(req))
					{
						data = await res.Content.ReadAsByteArrayAsync();
						if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
			}
			catch (Exception e) { err = e.Message; }
			done = true;
		}

		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress is 0 until the whole exchange ends and then 1, without the intermediate values
		/// Unity's WWW reports during an upload.
		/// </summary>
		public float uploadProgress { get { return done ? 1 : 0; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
		}
	}

	public sealed class WWWForm
	{
		readonly string boundary = "----" + Guid.NewGuid().ToString("N");
		readonly MemoryStream body = new MemoryStream();

		void Part(string disposition, string type, byte[] content)
		{
			byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Type: " + type + "\r\nContent-Disposition: form-data; " + disposition + "\r\n\r\n");
			body.Write(head, 0, head.Length);
			body.Write(content, 0, content.Length);
			body.Write(new byte[] { 13, 10 }, 0, 2);
		}

		public void AddField(string fieldName, string value) { Part("name=\"" + fieldName + "\"", "text/plain; charset=\"utf-8\"", Encoding.UTF8.GetBytes(value ?? "")); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType = null)
		{
			Part("name=\"" + fieldName + "\"; filename=\"" + (fileName ?? "file.dat") + "\"", mimeType ?? "application/octet-stream", contents);
		}

		public Hashtable headers { get { return new Hashtable { { "Content-Type", "multipart/form-data; boundary=" + boundary } }; } }
		public byte[] data
		{
			get
			{
				MemoryStream m = new MemoryStream();
				body.WriteTo(m);
				byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
				m.Write(end, 0, end.Length);
				return m.ToArray();
			}
		}
	}
}
