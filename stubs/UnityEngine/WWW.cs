// Stand-in for the Unity engine's scripting API, written for running the game's scripts outside
// the engine. WWW: a real HTTP request run on a background task; a coroutine can yield it.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly CancellationTokenSource cancel = new CancellationTokenSource();
		private readonly object gate = new object();
		private volatile bool done;
		private string _error;
		private byte[] _bytes = new byte[0];
		private Dictionary<string, string> _headers = new Dictionary<string, string>();

		/// <summary>GET when postData is null, else POST of the bytes; the request starts at once.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Send(postData, headers));
		}

		private async Task Send(byte[] postData, Dictionary<string, string> headers)
		{
			string error = null;
			byte[] body = new byte[0];
			var received = new Dictionary<string, string>();
			try
			{
				using var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				foreach (KeyValuePair<string, string> h in headers ?? received)
					if (!string.Equals(h.Key, "Host", StringComparison.OrdinalIgnoreCase) && !request.Headers.TryAddWithoutValidation(h.Key, h.Value))
						request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value); // Content-Type and the like
				if (request.Content != null && request.Content.Headers.ContentType == null)
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				using HttpResponseMessage response = await client.SendAsync(request, cancel.Token);
				body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
				foreach (var h in response.Headers) received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				foreach (var h in response.Content.Headers) received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				if ((int)response.StatusCode >= 400) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				bool refused = e is SocketException || e.InnerException is SocketException
					|| (e as HttpRequestException)?.HttpRequestError == HttpRequestError.ConnectionError;
				error = refused ? "Couldn't connect to host" : e.Message;
			}
			lock (gate)
			{
				_error = error;
				_bytes = body;
				_headers = received;
			}
			done = true;
		}

		public string url { get; }
		public bool isDone => done;
		public float progress => done ? 1f : 0f;
		public float uploadProgress => done ? 1f : 0f;

		/// <summary>Null on success; "Couldn't connect to host", "&lt;code&gt; &lt;reason&gt;" or the failure's message.</summary>
		public string error { get { lock (gate) return _error; } }
		public byte[] bytes { get { lock (gate) return _bytes; } }
		public string text => Encoding.UTF8.GetString(bytes);
		public int bytesDownloaded => bytes.Length;
		/// <summary>Response and content headers, keys upper-cased; empty until done or on failure.</summary>
		public Dictionary<string, string> responseHeaders { get { lock (gate) return _headers; } }

		public Texture2D texture => MakeTexture();
		public Texture2D textureNonReadable => MakeTexture();
		public AssetBundle assetBundle => new AssetBundle();
		public AudioClip audioClip => new AudioClip();

		/// <summary>Size from a PNG body's IHDR chunk, else 8x8.</summary>
		private Texture2D MakeTexture()
		{
			byte[] b = bytes;
			if (b.Length < 24 || b[0] != 0x89 || Encoding.ASCII.GetString(b, 1, 3) != "PNG" || Encoding.ASCII.GetString(b, 12, 4) != "IHDR")
				return new Texture2D(8, 8);
			return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(20)));
		}

		public static string EscapeURL(string s) => s == null ? null : Uri.EscapeDataString(s);

		public void Dispose()
		{
			if (!done) cancel.Cancel();
		}
	}
}
