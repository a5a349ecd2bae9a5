// Stand-in for SocketIO for Unity's SocketIOComponent: named events with JSON data over a WebSocket (ClientWebSocket) to url.
// Framing: each event is one text message holding a JSON array, ["name", data], or ["name"] when it carries no data.
// Both directions use it. Handlers registered with On run on the engine's main thread (EngineHost.Post), and the
// component raises "open", "close" and "error" itself. Emits made before the socket opens wait for it; emits made
// while no connection is open or being opened are dropped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SocketIO
{
	public class SocketIOComponent : MonoBehaviour
	{
		public string url = string.Empty;
		public bool autoConnect;

		private readonly Dictionary<string, List<Action<SocketIOEvent>>> _handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
		private readonly object _lock = new object();
		private ClientWebSocket _socket;
		private CancellationTokenSource _cancel;
		private Task _sendChain;
		private volatile bool _connected;

		public bool IsConnected
		{
			get { return _connected; }
		}

		private void Start()
		{
			if (autoConnect)
				Connect();
		}

		private void OnDestroy()
		{
			Close();
		}

		public void On(string name, Action<SocketIOEvent> callback)
		{
			List<Action<SocketIOEvent>> list;
			if (!_handlers.TryGetValue(name, out list))
			{
				list = new List<Action<SocketIOEvent>>();
				_handlers[name] = list;
			}
			list.Add(callback);
		}

		public void Connect()
		{
			Close();
			ClientWebSocket socket = new ClientWebSocket();
			CancellationTokenSource cancel = new CancellationTokenSource();
			lock (_lock)
			{
				_socket = socket;
				_cancel = cancel;
				_sendChain = Run(socket, cancel.Token);
			}
		}

		public void Close()
		{
			lock (_lock)
			{
				if (_socket == null)
					return;
				ClientWebSocket socket = _socket;
				_socket = null;
				_sendChain = null;
				_cancel.Cancel();
				_connected = false;
				socket.Abort();
				socket.Dispose();
			}
			Raise("close", null);
		}

		public void Emit(string name)
		{
			Send(new JArray(name));
		}

		public void Emit(string name, JSONObject data)
		{
			Send(data == null ? new JArray(name) : new JArray(name, data.Token.DeepClone()));
		}

		private void Send(JArray frame)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(frame.ToString(Formatting.None));
			lock (_lock)
			{
				if (_sendChain == null)
					return;
				ClientWebSocket socket = _socket;
				CancellationToken token = _cancel.Token;
				_sendChain = _sendChain.ContinueWith(previous => socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, token), TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();
			}
		}

		// Opens the socket, then reads events on a background task; the returned task ends when the socket is open.
		private async Task Run(ClientWebSocket socket, CancellationToken token)
		{
			try
			{
				await socket.ConnectAsync(new Uri(url), token);
			}
			catch (Exception e)
			{
				Fail(socket, e);
				throw;
			}
			_connected = true;
			Raise("open", null);
			_ = Task.Run(() => Receive(socket, token));
		}

		private async Task Receive(ClientWebSocket socket, CancellationToken token)
		{
			byte[] buffer = new byte[8192];
			try
			{
				while (true)
				{
					MemoryStream message = new MemoryStream();
					WebSocketReceiveResult result;
					do
					{
						result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
						message.Write(buffer, 0, result.Count);
					}
					while (!result.EndOfMessage);

					if (result.MessageType == WebSocketMessageType.Close)
						break;
					JArray frame = JArray.Parse(Encoding.UTF8.GetString(message.ToArray()));
					Raise((string)frame[0], frame.Count > 1 ? JSONObject.FromToken(frame[1]) : null);
				}
				EngineHost.Post(() => { if (_socket == socket) Close(); });
			}
			catch (Exception e)
			{
				Fail(socket, e);
			}
		}

		private void Fail(ClientWebSocket socket, Exception e)
		{
			if (socket != _socket)
				return;
			Raise("error", new JSONObject(new JObject(new JProperty("message", e.Message)).ToString()));
			EngineHost.Post(() => { if (_socket == socket) Close(); });
		}

		private void Raise(string name, JSONObject data)
		{
			EngineHost.Post(() =>
			{
				List<Action<SocketIOEvent>> list;
				if (!_handlers.TryGetValue(name, out list))
					return;
				SocketIOEvent e = new SocketIOEvent(name, data);
				foreach (Action<SocketIOEvent> handler in list.ToArray())
					handler(e);
			});
		}
	}
}
