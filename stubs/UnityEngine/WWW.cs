// Part of the stand-in for the Unity engine: WWW over real HTTP, not blocking the frame; WWWForm, which no call fills.
using System;
using System.Collections.Generic;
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
		private Texture2D _texture;

		public WWW(string url)
			: this(url, null, null)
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
		public override bool keepWaiting { get { return !_isDone; } }
		public string error { get { return _isDone ? _error : null; } }
		public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }
		public string text { get { return _isDone ? Encoding.UTF8.GetString(_bytes) : ""; } }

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

	/// <summary>
	/// WWWForm is an empty class here, with no AddField, data or headers, unlike Unity's form
	/// class, which builds the body and headers of a POST request.
	/// </summary>
	public class WWWForm
	{
	}
}
