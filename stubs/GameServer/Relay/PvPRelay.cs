// Stand-in for the game's real-time server, PvP part: TCP frames [UInt16 total length][UInt16 command][BSON body], little-endian,
// as TCPNetwork/TCPLobbyProtocol write them. Lobby: PvP join pairs two players (the reply names the one who waited, and whether
// it is ready), and the pair's countdown puts both into battle mode, where every frame is passed to the other player as it is.
// The countdown's room stays live while both stay connected: the battle itself goes over the socket relay under that room.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class PvPRelay
	{
		// TCPLobbyProtocol.Command
		private const ushort ReqPvPJoin = 5;
		private const ushort ReqPvPReady = 6;
		private const ushort ResPvPJoin = 23;
		private const ushort ResPvPReady = 24;
		private const ushort EvtPvPCountDown = 54;

		private class Peer
		{
			public TcpClient Client;
			public long SessId;
			public JToken Brief;
			public bool IsReady;
			public bool Battle;
			public long Room;
			public Peer Other;
		}

		private readonly object _lock = new object();
		private Peer _waiting;
		private long _lastRoom;
		private readonly HashSet<long> _liveRooms = new HashSet<long>();

		public bool IsLive(long room)
		{
			lock (_lock)
				return _liveRooms.Contains(room);
		}

		public async Task Serve(TcpClient client)
		{
			Peer peer = new Peer { Client = client };
			NetworkStream stream = client.GetStream();
			byte[] length = new byte[2];
			try
			{
				while (true)
				{
					await stream.ReadExactlyAsync(length);
					byte[] frame = new byte[BinaryPrimitives.ReadUInt16LittleEndian(length)];
					length.CopyTo(frame, 0);
					await stream.ReadExactlyAsync(frame, 2, frame.Length - 2);
					lock (_lock)
						Handle(peer, frame);
				}
			}
			catch (Exception)
			{
			}
			lock (_lock)
			{
				if (_waiting == peer)
					_waiting = null;
				_liveRooms.Remove(peer.Room);
				if (peer.Other != null)
				{
					peer.Other.Other = null;
					if (peer.Battle)
						peer.Other.Client.Close();
					else if (_waiting == null)
						_waiting = peer.Other;
				}
			}
			client.Close();
		}

		private void Handle(Peer peer, byte[] frame)
		{
			if (peer.Battle)
			{
				if (peer.Other != null)
					peer.Other.Client.GetStream().Write(frame);
				return;
			}

			ushort command = BinaryPrimitives.ReadUInt16LittleEndian(frame.AsSpan(2));
			if (command == ReqPvPJoin)
			{
				JObject join = JObject.Load(new BsonReader(new MemoryStream(frame, 4, frame.Length - 4)));
				peer.SessId = (long)join["uid"];
				peer.Brief = join["brief"];
				JObject data = new JObject { ["mySessId"] = peer.SessId };
				if (_waiting != null && _waiting != peer)
				{
					peer.Other = _waiting;
					_waiting.Other = peer;
					_waiting = null;
					data["user1"] = new JObject { ["sessId"] = peer.Other.SessId, ["brief"] = peer.Other.Brief, ["isReady"] = peer.Other.IsReady };
				}
				else
				{
					_waiting = peer;
				}
				Send(peer, ResPvPJoin, new JObject { ["data"] = data });
			}
			else if (command == ReqPvPReady)
			{
				peer.IsReady = true;
				JObject ready = new JObject { ["sessId"] = peer.SessId, ["isReady"] = true };
				Send(peer, ResPvPReady, ready);
				if (peer.Other != null)
					Send(peer.Other, ResPvPReady, ready);
			}
			else
			{
				return;
			}

			if (command == ReqPvPJoin && peer.Other != null)
			{
				peer.Room = peer.Other.Room = ++_lastRoom;
				_liveRooms.Add(peer.Room);
				JObject countDown = new JObject { ["sessId"] = peer.Room, ["player1"] = peer.Other.Brief, ["player1SessId"] = peer.Other.SessId, ["player2"] = peer.Brief, ["player2SessId"] = peer.SessId };
				Send(peer.Other, EvtPvPCountDown, countDown);
				Send(peer, EvtPvPCountDown, countDown);
				peer.Battle = peer.Other.Battle = true;
			}
		}

		private static void Send(Peer peer, ushort command, JObject body)
		{
			peer.Client.GetStream().Write(Frame(command, body));
		}

		// A frame: [UInt16 length][UInt16 command][the body in BSON], little-endian.
		public static byte[] Frame(ushort command, JObject body)
		{
			MemoryStream packet = new MemoryStream();
			packet.Write(new byte[4]);
			BsonWriter writer = new BsonWriter(packet);
			body.WriteTo(writer);
			writer.Flush();
			byte[] bytes = packet.ToArray();
			BinaryPrimitives.WriteUInt16LittleEndian(bytes, (ushort)bytes.Length);
			BinaryPrimitives.WriteUInt16LittleEndian(bytes.AsSpan(2), command);
			return bytes;
		}
	}
}
