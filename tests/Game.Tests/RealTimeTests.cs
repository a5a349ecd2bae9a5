using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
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

		// Two players meet in PvP: the other one (a user of the server) waits on the relay with what its game sends, the
		// lobby's start button pairs them, the ready answer names that user, and the battle runs over the socket under
		// the match's room: the other one's hits and ours cross, and our win reaches the server.
		[Fact]
		public void PvPAgainstAnotherPlayerPlaysToItsResult()
		{
			using (TestGame game = Lobby.Boot())
			using (PvPPeer other = new PvPPeer(new Uri(game.Url).Host))
			using (SocketMember otherSocket = new SocketMember(new Uri(game.Url).Host))
			{
				long otherSrl = (long)Lobby.Api(game, "pub/login/other-player4/4")["user"]["srl"];
				PlayerInfo otherHero = Sharing.Party[1];
				otherHero.SetNetworkInfo();
				other.Send((ushort)TCPLobbyProtocol.Command.ReqPvPJoin, new TCPLobbyProtocol.ReqPvPJoin { uid = otherSrl, brief = otherHero.NetworkInfo, locale = Sharing.Locale });
				other.Send((ushort)TCPLobbyProtocol.Command.ReqPvPReady, null);
				LobbyManager.Instance.PvpMove();
				UIPvP pvp = Lobby.Wait<UIPvP>(game);
				Assert.True(game.RunUntil(() => Sharing.SeasonInfoData != null, 10f));
				int honor = UserGoodsInfo.HonorPoint;

				pvp.OnStartPvP();

				// Paired: the other one stands in the lobby with the weapon its hero wears; the ready answer is no AI.
				Assert.True(game.RunUntil(() => Sharing.remoteSessId == otherSrl && Sharing.PvPUserInfo != null, 10f));
				Assert.Equal(otherHero.GetItem(ItemType.Weapon).Definition.Index, Sharing.MultiuserParty.Single(p => p != Sharing.Party[0]).GetItem(ItemType.Weapon).Definition.Index);
				Assert.False(Sharing.IsPvPAIMode);
				JObject room = new JObject { ["roomId"] = SocketNetwork.RoomId };

				// In battle the other game's heartbeat, then its answer to our start.
				Assert.True(game.RunUntil(() => BattleManager.Instance != null, 20f));
				otherSocket.Emit("InGame", new JObject(room) { ["command"] = (int)SocketP2PProtocol.Command.HeartBeat });
				Assert.True(game.RunUntil(() => otherSocket.Has(SocketP2PProtocol.Command.Start), 30f));
				otherSocket.Emit("InGame", new JObject(room) { ["command"] = (int)SocketP2PProtocol.Command.ReadyToPvPStart });
				Assert.True(game.RunUntil(() => BattleManager.Instance.State == BattleState.Battle, 20f));
				Assert.False(Sharing.IsPvPAIMode);

				Player hero = (Player)CharActivities.Players[0];
				otherSocket.Emit("InGame", new JObject(room) { ["command"] = (int)SocketP2PProtocol.Command.PlayerDamage, ["sessId"] = Sharing.roomSessId, ["bCritical"] = false,
					["hp"] = 100, ["decrease"] = 50, ["localCharacter"] = hero.Definition.Index, ["remoteCharacter"] = otherHero.Definition.Index, ["localIndex"] = otherSrl });
				Assert.True(game.RunUntil(() => hero.GetPureStatus(StatusType.Hitpoint) == 100f, 10f));

				Assert.True(game.RunUntil(() => UIPvPResult.Instance != null && UIPvPResult.Instance.gameObject.activeInHierarchy, 120f));
				Assert.Equal(BattleState.Victory, BattleManager.Instance.State);
				Assert.True(otherSocket.Has(SocketP2PProtocol.Command.PlayerDamage));
				Assert.True(UserGoodsInfo.HonorPoint > honor);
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

			// Whether an InGame packet of the command has come.
			public bool Has(SocketP2PProtocol.Command command)
			{
				return Received.Any(packet => (string)packet[0] == "InGame" && (int)packet[1]["command"] == (int)command);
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

			// A lobby frame as TCPLobbyProtocol builds it: the game's request object in BSON.
			public void Send(ushort command, object body)
			{
				BsonHelper.Ready();
				byte[] bson = body == null ? new byte[0] : BsonHelper.Serialize(body);
				byte[] frame = new byte[TCPProtocol.HEADER_LENGTH + bson.Length];
				BitConverterEx.GetBytes(frame, 0, (ushort)frame.Length);
				BitConverterEx.GetBytes(frame, 2, command);
				bson.CopyTo(frame, TCPProtocol.HEADER_LENGTH);
				Write(frame);
			}

			public void Write(byte[] bytes)
			{
				_client.GetStream().Write(bytes);
			}

			public void Dispose()
			{
				_client.Close();
			}
		}
	}
}
