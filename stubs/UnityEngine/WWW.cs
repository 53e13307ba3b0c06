// Part of the stand-in for the Unity engine (headless): WWW (file:// reads the file, http:// goes through
// HttpClient and the http_proxy setting) and AssetBundle (a zip archive whose entries are text assets).
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly string mUrl;
		readonly CancellationTokenSource mCancel = new CancellationTokenSource();
		volatile bool mDone;
		volatile float mProgress;
		byte[] mBytes;
		string mError;
		AssetBundle mAssetBundle;

		public WWW(string url) : this(url, null) { }

		/// <summary>Starts the download at once; postData makes it a POST.</summary>
		public WWW(string url, byte[] postData)
		{
			mUrl = url;
			Task.Run(() => Download(postData));
		}

		public string url { get { return mUrl; } }
		public bool isDone { get { return mDone; } }
		public float progress { get { return mProgress; } }
		public string error { get { return mDone ? mError : null; } }
		public byte[] bytes { get { return mDone && mBytes != null ? mBytes : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		/// <summary>Nothing is drawn, so the image is a blank texture.</summary>
		public Texture2D texture { get { return new Texture2D(0, 0); } }

		public AssetBundle assetBundle
		{
			get
			{
				if (mAssetBundle == null && mDone && mError == null)
				{
					mAssetBundle = new AssetBundle(mBytes);
				}
				return mAssetBundle;
			}
		}

		/// <summary>No cache is kept: the bundle is downloaded every time.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

		public void Dispose() { mCancel.Cancel(); }

		async Task Download(byte[] postData)
		{
			try
			{
				if (mUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || mUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					await DownloadHttp(postData);
				}
				else
				{
					mBytes = File.ReadAllBytes(LocalPath(mUrl));
				}
			}
			catch (Exception e)
			{
				mError = e is HttpRequestException h && h.StatusCode != null ? (int)h.StatusCode + " " + h.StatusCode : e.Message;
			}
			mProgress = 1f;
			mDone = true;
		}

		static string LocalPath(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				return Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri.LocalPath : url.Substring("file://".Length);
			}
			return url;
		}

		async Task DownloadHttp(byte[] postData)
		{
			string proxy = Environment.GetEnvironmentVariable(mUrl.StartsWith("https", StringComparison.OrdinalIgnoreCase) ? "https_proxy" : "http_proxy")
				?? Environment.GetEnvironmentVariable(mUrl.StartsWith("https", StringComparison.OrdinalIgnoreCase) ? "HTTPS_PROXY" : "HTTP_PROXY");
			var handler = new HttpClientHandler();
			if (!string.IsNullOrEmpty(proxy))
			{
				handler.Proxy = new WebProxy(proxy.Contains("://") ? proxy : "http://" + proxy);
				handler.UseProxy = true;
			}
			using (var client = new HttpClient(handler))
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, mUrl);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, mCancel.Token))
				{
					response.EnsureSuccessStatusCode();
					long total = response.Content.Headers.ContentLength ?? 0;
					var data = new MemoryStream();
					using (Stream stream = await response.Content.ReadAsStreamAsync(mCancel.Token))
					{
						byte[] buffer = new byte[16384];
						int read;
						while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, mCancel.Token)) > 0)
						{
							data.Write(buffer, 0, read);
							mProgress = total > 0 ? Math.Min(0.99f, (float)data.Length / total) : 0.5f;
						}
					}
					mBytes = data.ToArray();
				}
			}
		}
	}

	/// <summary>A zip archive; Load(name) gives the entry called name (any extension) as a TextAsset.</summary>
	public class AssetBundle : Object
	{
		ZipArchive mArchive;

		internal AssetBundle(byte[] bytes) { mArchive = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read); }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		/// <summary>
		/// The type argument is ignored here: a matching entry always comes back as a TextAsset.
		/// Unity gives only an asset of the requested type.
		/// </summary>
		public Object Load(string name, Type type)
		{
			if (mArchive == null)
			{
				return null;
			}
			foreach (ZipArchiveEntry entry in mArchive.Entries)
			{
				string full = entry.FullName;
				string bare = full.Contains(".") ? full.Substring(0, full.LastIndexOf('.')) : full;
				if (full == name || bare == name || Path.GetFileNameWithoutExtension(full) == name)
				{
					using (Stream s = entry.Open())
					{
						var data = new MemoryStream();
						s.CopyTo(data);
						return new TextAsset(data.ToArray()) { name = name };
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The argument is ignored here, so assets already loaded stay usable. In Unity, passing
		/// true also destroys them.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			mArchive?.Dispose();
			mArchive = null;
		}
	}
}
