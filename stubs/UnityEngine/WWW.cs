// Stands in for UnityEngine.WWW and WWWForm: a real HTTP GET/POST (or a file:// read) on a background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		static readonly List<WWW> pending = new List<WWW>();

		string address;
		Task task;
		byte[] data;
		string err;
		Texture2D tex;
		AssetBundle bundle;

		public WWW(string url) : this(url, (byte[])null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			address = url;
			task = Task.Run(() => Fetch(url, postData, headers));
			lock (pending)
			{
				pending.Add(this);
			}
		}

		void Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(url.Substring(7));
					data = File.ReadAllBytes(path);
					return;
				}
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					ByteArrayContent content = new ByteArrayContent(postData);
					content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					req.Content = content;
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
						{
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				HttpResponseMessage res = client.Send(req);
				data = res.Content.ReadAsByteArrayAsync().Result;
				if (!res.IsSuccessStatusCode)
				{
					err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				err = e.InnerException != null ? e.InnerException.Message : e.Message;
				data = new byte[0];
			}
		}

		internal static void WaitPending()
		{
			WWW[] list;
			lock (pending)
			{
				list = pending.ToArray();
				pending.Clear();
			}
			foreach (WWW w in list)
			{
				w.task.Wait(TimeSpan.FromSeconds(30));
			}
		}

		public string url
		{
			get { return address; }
		}

		public bool isDone
		{
			get { return task.IsCompleted; }
		}

		public float progress
		{
			// Only 0 or 1 here, where Unity reports fractional download progress.
			get { return task.IsCompleted ? 1f : 0f; }
		}

		public string error
		{
			get { return task.IsCompleted ? err : null; }
		}

		public byte[] bytes
		{
			get
			{
				task.Wait();
				return data ?? new byte[0];
			}
		}

		public string text
		{
			get
			{
				byte[] b = bytes;
				return Encoding.UTF8.GetString(b);
			}
		}

		public Texture2D texture
		{
			get
			{
				if (tex == null)
				{
					tex = new Texture2D(2, 2);
					tex.LoadImage(bytes);
				}
				return tex;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null)
				{
					bundle = new AssetBundle(bytes);
				}
				return bundle;
			}
		}

		/// <summary>
		/// Empty here, while Unity's Dispose also stops a download that is still running.
		/// </summary>
		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s ?? "").Replace("%20", "+");
		}

	}

	public class WWWForm
	{
		StringBuilder body = new StringBuilder();

		public Dictionary<string, string> headers = new Dictionary<string, string>();

		public WWWForm()
		{
			headers["Content-Type"] = "application/x-www-form-urlencoded";
		}

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0)
			{
				body.Append('&');
			}
			body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(body.ToString()); }
		}
	}
}
