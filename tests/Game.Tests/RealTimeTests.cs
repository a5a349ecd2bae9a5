using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using JALRODEX;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Team battle over the lobby socket and PvP over TCP, the game's client against the stand-in relay; the other
	// member of a room is a plain socket speaking the relay's framing.
	public class RealTimeTests
	{
		private const int StageIndex = 41010001;

		[Fact]
		public void TeamBattleRoomSeesTheOtherMemberJoinGetReadyAndStart()
		{
			using (TestGame game = new TestGame())
			using (SocketMember other = BootIntoRoom(game))
			{
				Assert.True(game.RunUntil(() => Sharing.MultiuserParty.Count == 2, 10f));
				PlayerInfo member = Sharing.MultiuserParty[1];
				Assert.Equal(77, member.NetworkInfo.SessId);
				Assert.Equal(2, member.Definition.Index);

				other.Emit("data", new JObject { ["command"] = 3 });
				Assert.True(game.RunUntil(() => member.IsReady, 10f));
				UITeamBattleRoomPopup.Instance.OnReadyButton();
				Assert.True(game.RunUntil(() => Sharing.IsFieldBattleMode, 10f));
			}
		}

		[Fact]
		public void BattlePacketsCrossTheRoomBothWays()
		{
			using (TestGame game = new TestGame())
			using (SocketMember other = BootIntoRoom(game))
			{
				Assert.True(game.RunUntil(() => Sharing.MultiuserParty.Count == 2, 10f));
				JArray packet = null;
				SocketP2PProtocol.SendPlayerDestChanged(Sharing.MultiuserParty[0].NetworkInfo.SessId, new Vector3(1f, 0f, 2f), 0.25f, 1);
				Assert.True(game.RunUntil(() => other.Received.TryDequeue(out packet) && (string)packet[0] == "InGame", 10f));
				Assert.Equal((int)SocketP2PProtocol.Command.PlayerDestChanged, (int)packet[1]["command"]);
				Assert.Equal(2f, (float)packet[1]["destPos"]["z"]);

				other.Emit("InGame", new JObject { ["command"] = (int)SocketP2PProtocol.Command.TeamBattlePrepare, ["sessId"] = 77 });
				Assert.True(game.RunUntil(() => Sharing.MultiuserParty[1].NetworkInfo.IsTeamBattlePrepare, 10f));
			}
		}

		[Fact]
		public void PvPPairsTwoPlayersThenBattleMessagesCrossBothWays()
		{
			using (TestGame game = new TestGame())
			using (PvPPeer other = new PvPPeer(new Uri(game.Url).Host))
			{
				BootToLogin(game);
				// The one who waits: joins, is answered, gets ready.
				other.Send((ushort)TCPLobbyProtocol.Command.ReqPvPJoin, new JObject { ["uid"] = 77L, ["brief"] = new JObject { ["Index"] = 2, ["Level"] = 1 } });
				other.Send((ushort)TCPLobbyProtocol.Command.ReqPvPReady, null);
				Assert.Equal((ushort)TCPLobbyProtocol.Command.ResPvPJoin, other.ReadCommand());
				Assert.Equal((ushort)TCPLobbyProtocol.Command.ResPvPReady, other.ReadCommand());

				// The lobby's PvP screen, as the lobby holds it: matching starts from its start button.
				GameObject lobby = new GameObject("LobbyManager");
				lobby.SetActive(false);
				Run.Scenes.Add<LobbyManager>(lobby, "_topInfo", Make<UITopInfo>()).enabled = false;
				lobby.SetActive(true);
				UIPvP pvp = Make<UIPvP>("_completedMatching", Make<UIMatchingResult>("SearchingPlayer", new GameObject("SearchingPlayer").AddComponent<UnityEngine.UI.Image>().gameObject).gameObject);
				LobbyManager.Instance.PvP = pvp;
				pvp._myPlayerSelf = Sharing.Party[0];
				Sharing.OnMultiuserBattleFinished(); // as the lobby's start does
				Sharing.SeasonInfoData = new SeasonInfoData { season = new Season { start = "2000-01-01", end = "2999-01-01" } };
				pvp.OnStartPvP();

				Assert.True(game.RunUntil(() => Sharing.remoteSessId == 77, 10f));
				Assert.True(Sharing.MultiuserParty[0].IsReady);
				Assert.False(Sharing.IsPvPAIMode);
				Assert.Equal((ushort)TCPLobbyProtocol.Command.EvtPvPCountDown, other.ReadCommand());

				// Battle mode: fixed-size binary messages, passed on as they are.
				TCPP2PProtocol.SendPlayerDestChanged(1, new Vector3(1f, 0f, 2f), 0.25f, 2);
				Assert.True(game.RunUntil(() => other.Available >= 28, 10f));
				byte[] dest = other.Read(28);
				Assert.Equal((int)TCPP2PProtocol.Command.PlayerDestChanged, BitConverter.ToUInt16(dest, 2));
				Assert.Equal(2f, BitConverter.ToSingle(dest, 16));

				other.Write(new byte[] { 8, 0, (byte)TCPP2PProtocol.Command.ReadyToStart, 0, 77, 0, 0, 0 });
				Assert.True(game.RunUntil(() => TCPP2PAnalyzer.Buffer[0] == 8 && BitConverter.ToInt32(TCPP2PAnalyzer.Buffer, 4) == 77, 10f));
			}
		}

		[Fact]
		public void APacketSplitAcrossReadsAndTheRingsEndIsPutBackTogether()
		{
			RecvCirBuf buffer = new RecvCirBuf();
			buffer.Initialize(16, 2);
			byte[] first = Packet(10);
			byte[] second = Packet(12);
			byte[] read = new byte[16];

			Receive(buffer, first, 0, first.Length);
			Receive(buffer, second, 0, 3);
			Assert.Equal(10, buffer.ReadCompleteData(read));
			Assert.Equal(0, buffer.ReadCompleteData(read));
			Receive(buffer, second, 3, second.Length - 3);
			Assert.Equal(12, buffer.ReadCompleteData(read));
			Assert.Equal(second, read[..12]);
		}

		private static byte[] Packet(int length)
		{
			byte[] packet = new byte[length];
			for (int i = 4; i < length; i++)
				packet[i] = (byte)(length + i);
			BitConverterEx.GetBytes(packet, 0, (ushort)length);
			BitConverterEx.GetBytes(packet, 2, (ushort)SocketP2PProtocol.Command.HeartBeat);
			return packet;
		}

		// What NetworkManager.Recv does with each socket read: into the free space from GetOffset, as much as fits.
		private static void Receive(RecvCirBuf buffer, byte[] bytes, int offset, int count)
		{
			while (count > 0)
			{
				int at = buffer.GetOffset();
				int size = Math.Min(count, buffer.LeftSpace);
				Array.Copy(bytes, offset, buffer.Buffer, at, size);
				buffer.OnReceiveCompleted(size);
				offset += size;
				count -= size;
			}
		}

		private static void BootToLogin(TestGame game)
		{
			// Until the login scene's last step: the new player's tutorial party (the socket is up by then).
			PlayerInfo[] before = Sharing.TutorialParty;
			game.Boot();
			Assert.True(game.RunUntil(() => Sharing.TutorialParty != before && SocketNetwork.Instance != null, 60f));
			// The other player's hero (2) as the lobby shows it: its first costume's unit.
			GameObject unit = new GameObject("Lobby_Yu01");
			Run.Scenes.Add<LobbyPlayer>(unit, "_weaponSlot", unit.AddComponent<WeaponSlot>());
			EngineHost.RegisterResource("Bundles/Units/Lobby_Costume/Yu01", unit);
		}

		// Boots to login, opens the team battle lobby, creates a room and lets a second member in.
		private static SocketMember BootIntoRoom(TestGame game)
		{
			BootToLogin(game);
			Make<PopupControl>();
			Make<UIFadeInOut>();
			Make<UILobbyTeamBattle>().JoinRoom(0, StageIndex, true);
			Assert.True(game.RunUntil(() => UITeamBattleRoomPopup.Instance != null, 10f));

			SocketMember other = new SocketMember(new Uri(game.Url).Host);
			other.Emit("data", new JObject { ["command"] = 2, ["bCreate"] = false, ["roomId"] = SocketNetwork.RoomId, ["sessId"] = 77, ["nickName"] = "Other",
				["brief"] = new JObject { ["Index"] = 2, ["Level"] = 1 } });
			return other;
		}

		// A scene object holding the component with its inspector's values (name, value pairs), as the scene would.
		private static T Make<T>(params object[] fields) where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			T component = Run.Scenes.Add<T>(go, fields);
			go.SetActive(true);
			return component;
		}

		// Another room member: one WebSocket text message ["name", data] per event, as the relay frames them.
		private sealed class SocketMember : IDisposable
		{
			private readonly ClientWebSocket _socket = new ClientWebSocket();
			public readonly ConcurrentQueue<JArray> Received = new ConcurrentQueue<JArray>();

			public SocketMember(string host)
			{
				_socket.ConnectAsync(new Uri("ws://" + host + ":" + SocketNetwork.Port + "/socket.io/"), CancellationToken.None).Wait();
				ThreadPool.QueueUserWorkItem(_ => Receive());
			}

			public void Emit(string name, JObject data)
			{
				_socket.SendAsync(Encoding.UTF8.GetBytes(new JArray(name, data).ToString()), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
			}

			private void Receive()
			{
				byte[] buffer = new byte[8192];
				try
				{
					while (true)
					{
						WebSocketReceiveResult result = _socket.ReceiveAsync(buffer, CancellationToken.None).Result;
						if (result.MessageType == WebSocketMessageType.Close)
							return;
						Received.Enqueue(JArray.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count)));
					}
				}
				catch (Exception)
				{
				}
			}

			public void Dispose()
			{
				_socket.Abort();
			}
		}

		// The other PvP player: frames [UInt16 length][UInt16 command][body], little-endian, lobby bodies in BSON.
		private sealed class PvPPeer : IDisposable
		{
			private readonly TcpClient _client;

			public PvPPeer(string host)
			{
				_client = new TcpClient(host, TCPNetwork.PvPPort) { ReceiveTimeout = 10000 };
			}

			public int Available
			{
				get { return _client.Available; }
			}

			public void Send(ushort command, JObject body)
			{
				MemoryStream bson = new MemoryStream();
				body?.WriteTo(new BsonWriter(bson));
				byte[] frame = new byte[TCPProtocol.HEADER_LENGTH + bson.Length];
				BitConverterEx.GetBytes(frame, 0, (ushort)frame.Length);
				BitConverterEx.GetBytes(frame, 2, command);
				bson.ToArray().CopyTo(frame, TCPProtocol.HEADER_LENGTH);
				Write(frame);
			}

			public void Write(byte[] bytes)
			{
				_client.GetStream().Write(bytes);
			}

			public byte[] Read(int count)
			{
				byte[] bytes = new byte[count];
				_client.GetStream().ReadExactly(bytes);
				return bytes;
			}

			// Reads one lobby frame; its command.
			public ushort ReadCommand()
			{
				byte[] header = Read(TCPProtocol.HEADER_LENGTH);
				Read(BitConverter.ToUInt16(header, 0) - header.Length);
				return BitConverter.ToUInt16(header, 2);
			}

			public void Dispose()
			{
				_client.Close();
			}
		}
	}
}
