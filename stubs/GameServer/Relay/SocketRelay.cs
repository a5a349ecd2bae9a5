// Stand-in for the game's real-time server, team battle part: each event is one WebSocket text message ["name", data] (the
// SocketIO stand-in's framing) at /socket.io. Lobby commands arrive on "data" and are answered as SocketLobbyAnalyzer reads
// them; "InGame" packets go to the other members of the sender's room, or, from a player in no room, to the other player of
// the live PvP match the packet's roomId names (at most two); "heartbeat" needs no answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class SocketRelay
	{
		// TeamBattleManager.MaxPartyMember; join failures as the game's popups read them.
		private const int MaxMembers = 3;
		private const int NoRoom = 1;
		private const int FullRoom = 2;
		private const int StartedRoom = 3;

		private class Member
		{
			public WebSocket Socket;
			public Task Sending = Task.CompletedTask;
			public string Id;
			public long SessId;
			public string Nickname;
			public JObject Brief;
			public bool IsReady;
			public bool InGame;
			public Room Room;
			public List<Member> Battle;
		}

		private class Room
		{
			public long Id;
			public int ChapterIndex;
			public int StageIndex;
			public bool Started;
			public List<Member> Members = new List<Member>();
		}

		private readonly Dictionary<long, Room> _rooms = new Dictionary<long, Room>();
		private readonly Dictionary<long, List<Member>> _battles = new Dictionary<long, List<Member>>();
		private readonly PvPRelay _pvp;
		private readonly List<Member> _members = new List<Member>();
		private long _lastSocketId;
		private long _lastRoomId;

		public SocketRelay(PvPRelay pvp)
		{
			_pvp = pvp;
		}

		public async Task Serve(TcpClient client)
		{
			using (client)
			{
				NetworkStream stream = client.GetStream();
				StringBuilder request = new StringBuilder();
				byte[] one = new byte[1];
				while (!request.ToString().EndsWith("\r\n\r\n") && await stream.ReadAsync(one) == 1)
					request.Append((char)one[0]);
				Match key = Regex.Match(request.ToString(), @"Sec-WebSocket-Key:\s*(\S+)", RegexOptions.IgnoreCase);
				if (!request.ToString().StartsWith("GET /socket.io") || !key.Success)
					return;
				string accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key.Groups[1].Value + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
				await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n"));

				Member member = new Member { Socket = WebSocket.CreateFromStream(stream, true, null, TimeSpan.FromSeconds(30)) };
				lock (_rooms)
				{
					member.Id = (++_lastSocketId).ToString();
					_members.Add(member);
				}
				try
				{
					byte[] buffer = new byte[8192];
					MemoryStream message = new MemoryStream();
					while (true)
					{
						WebSocketReceiveResult result = await member.Socket.ReceiveAsync(buffer, CancellationToken.None);
						if (result.MessageType == WebSocketMessageType.Close)
							break;
						message.Write(buffer, 0, result.Count);
						if (!result.EndOfMessage)
							continue;
						JArray frame = JArray.Parse(Encoding.UTF8.GetString(message.ToArray()));
						message.SetLength(0);
						lock (_rooms)
							Handle(member, (string)frame[0], frame.Count > 1 ? frame[1] as JObject : null);
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					lock (_rooms)
					{
						_members.Remove(member);
						member.Battle?.Remove(member);
						if (member.Room != null)
							Leave(member, member.Room.Started ? "OnUnnaturalDisconnect" : "OnEvtOut");
					}
				}
			}
		}

		private void Handle(Member member, string name, JObject data)
		{
			List<Member> room = name != "InGame" ? null : member.Room != null ? member.Room.Members : PvPBattle(member, (long?)data?["roomId"] ?? 0);
			if (room != null)
			{
				foreach (Member other in room)
				{
					if (other != member)
						Emit(other, "InGame", data);
				}
			}
			if (name != "data")
				return;

			switch ((int)data["command"])
			{
			case 2: // ReqJoin
			case 7: // ReqTeamJoin
				Join(member, data);
				break;
			case 3: // ReqReady
				Ready(member);
				break;
			case 97: // ReqOver
				Leave(member, "OnEvtOver");
				break;
			case 98: // ReqOut
				Leave(member, "OnEvtOut");
				break;
			case 200: // ReqHelp: the invitation goes to everyone in the lobby
				data.Remove("command");
				foreach (Member other in _members)
				{
					if (other.Room == null && !other.InGame)
						Emit(other, "OnResHelp", new JObject { ["data"] = data });
				}
				break;
			case 201: // ReqUser
				member.InGame = (bool)data["isIngame"];
				Emit(member, "OnResUser", JToken.FromObject(new { data = new { isIngame = member.InGame } }));
				break;
			}
		}

		private void Join(Member member, JObject data)
		{
			if (member.Room != null)
				Leave(member, "OnEvtOut");

			Room room = null;
			bool create = (bool)data["bCreate"];
			int fail = create ? 0 : !_rooms.TryGetValue((long)data["roomId"], out room) ? NoRoom : room.Started ? StartedRoom : room.Members.Count >= MaxMembers ? FullRoom : 0;
			if (fail != 0)
			{
				Emit(member, "OnResJoin", JToken.FromObject(new { fail = new { type = fail } }));
				return;
			}
			if (create)
			{
				room = new Room { Id = ++_lastRoomId, ChapterIndex = (int)data["chapterId"], StageIndex = (int)data["stageId"] };
				_rooms[room.Id] = room;
			}

			member.SessId = (long)data["sessId"];
			member.Nickname = WebUtility.UrlDecode((string)data["nickName"]);
			member.Brief = (JObject)data["brief"];
			member.Brief["SessId"] = member.SessId;
			member.Brief["Nickname"] = member.Nickname;
			member.IsReady = false;
			member.Room = room;

			JObject res = new JObject { ["mySessId"] = member.SessId, ["roomId"] = room.Id, ["chapterIndex"] = room.ChapterIndex, ["stageIndex"] = room.StageIndex, ["socketId"] = member.Id };
			for (int i = 0; i < room.Members.Count; i++)
			{
				Member other = room.Members[i];
				res["user" + (i + 1)] = JToken.FromObject(new { sessId = other.SessId, brief = other.Brief, nickName = other.Nickname, isReady = other.IsReady });
				Emit(other, "OnEvtJoin", JToken.FromObject(new { data = new { sessId = member.SessId, brief = member.Brief } }));
			}
			room.Members.Add(member);
			Emit(member, "OnResJoin", new JObject { ["data"] = res });
		}

		// The sockets of a live PvP match's two players, the sender joining it; null for a match that is over.
		private List<Member> PvPBattle(Member member, long roomId)
		{
			if (!_pvp.IsLive(roomId))
			{
				_battles.Remove(roomId);
				return null;
			}
			if (!_battles.TryGetValue(roomId, out List<Member> battle))
				_battles[roomId] = battle = new List<Member>();
			if (!battle.Contains(member))
			{
				if (battle.Count == 2)
					return null;
				member.Battle?.Remove(member);
				member.Battle = battle;
				battle.Add(member);
			}
			return battle;
		}

		// Ready toggles; the room starts once it holds two or more members, all ready.
		private void Ready(Member member)
		{
			Room room = member.Room;
			if (room == null || room.Started)
				return;
			member.IsReady = !member.IsReady;
			foreach (Member other in room.Members)
				Emit(other, "OnEvtReady", JToken.FromObject(new { data = new { sessId = member.SessId, isReady = member.IsReady } }));
			if (room.Members.Count < 2 || !room.Members.TrueForAll(other => other.IsReady))
				return;
			room.Started = true;
			foreach (Member other in room.Members)
				Emit(other, "OnEvtStart", null);
		}

		// OnUnnaturalDisconnect carries sessId at the top, the lobby events inside "data".
		private void Leave(Member member, string name)
		{
			Room room = member.Room;
			if (room == null)
				return;
			room.Members.Remove(member);
			member.Room = null;
			if (room.Members.Count == 0)
				_rooms.Remove(room.Id);
			JObject sessId = new JObject { ["sessId"] = member.SessId };
			foreach (Member other in room.Members)
				Emit(other, name, name == "OnUnnaturalDisconnect" ? sessId : new JObject { ["data"] = sessId });
		}

		// Sends one after another on the member's socket; the caller holds the lock.
		private static void Emit(Member member, string name, JToken data)
		{
			byte[] bytes = Encoding.UTF8.GetBytes((data == null ? new JArray(name) : new JArray(name, data)).ToString(Formatting.None));
			WebSocket socket = member.Socket;
			member.Sending = member.Sending.ContinueWith(_ => socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
		}
	}
}
