// Stand-in for the Unity 4 engine: a GET or POST over HTTP (HttpWebRequest, which honours the
// http_proxy setting) or a file:// read, done in the background; a coroutine waits for it.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		volatile bool done;
		byte[] data;
		string failure;
		AssetBundle bundle;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			this.url = url;
			new Thread(() => Fetch(postData)) { IsBackground = true }.Start();
		}

		void Fetch(byte[] postData)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					data = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Timeout = 10000;
				if (postData != null)
				{
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					using (Stream body = request.GetRequestStream())
					{
						body.Write(postData, 0, postData.Length);
					}
				}
				using (WebResponse response = request.GetResponse())
				using (MemoryStream memory = new MemoryStream())
				{
					response.GetResponseStream().CopyTo(memory);
					data = memory.ToArray();
				}
			}
			catch (WebException e)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				failure = response != null ? (int)response.StatusCode + " " + response.StatusDescription : e.Message;
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			finally
			{
				done = true;
			}
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return done; }
		}

		public string error
		{
			get { return done ? failure : null; }
		}

		public byte[] bytes
		{
			get { return data ?? new byte[0]; }
		}

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}

		public AssetBundle assetBundle
		{
			get { return bundle ?? (bundle = data == null ? null : new AssetBundle(data)); }
		}

		/// <summary>
		/// Dispose does nothing in this stub, while Unity's aborts a download still running and
		/// frees it.
		/// </summary>
		public void Dispose()
		{
		}

		public static string UnEscapeURL(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
