// Part of the stand-in for the Unity engine: WWW and WWWForm over real HTTP, not blocking the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient Client = new HttpClient();
		internal static int _pending;
		private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		private volatile bool _isDone;
		private byte[] _bytes = new byte[0];
		private string _error;
		private Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();
		private Texture2D _texture;

		public WWW(string url)
			: this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form)
			: this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
			{
				if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
				{
					request.Content.Headers.Remove(header.Key);
					request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				else
				{
					request.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			Interlocked.Increment(ref _pending);
			Task.Run(() => Send(request));
		}

		private async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await Client.SendAsync(request, _cancel.Token))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync();
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
					{
						headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					}
					_responseHeaders = headers;
					if (!response.IsSuccessStatusCode)
					{
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				_error = e is OperationCanceledException ? "Request aborted" : e.GetBaseException().Message;
			}
			finally
			{
				Interlocked.Decrement(ref _pending);
				_isDone = true;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return _isDone; } }
		public float progress { get { return _isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !_isDone; } }
		public string error { get { return _isDone ? _error : null; } }
		public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }
		public string text { get { return _isDone ? Encoding.UTF8.GetString(_bytes) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return _isDone ? _responseHeaders : new Dictionary<string, string>(); } }

		public Texture2D texture
		{
			get
			{
				if (_texture == null)
				{
					_texture = Texture2D.Blank(bytes);
				}
				return _texture;
			}
		}

		public void Dispose()
		{
			_cancel.Cancel();
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			return System.Web.HttpUtility.UrlEncode(s, e);
		}

		public static string UnEscapeURL(string s)
		{
			return WebUtility.UrlDecode(s);
		}
	}

	public class WWWForm
	{
		private readonly StringBuilder _fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			_fields.Append(_fields.Length > 0 ? "&" : "").Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(_fields.ToString()); } }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
