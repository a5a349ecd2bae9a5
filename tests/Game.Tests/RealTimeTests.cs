using System;
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using JALRODEX;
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
				SocketP2PProtocol.SendPlayerDestChanged(Sharing.MyPlayerSelf.NetworkInfo.SessId, new Vector3(1f, 0f, 2f), 0.25f, 1);
				Assert.True(game.RunUntil(() => other.Received.TryDequeue(out packet) && (string)packet[0] == "InGame", 10f));
				Assert.Equal((int)SocketP2PProtocol.Command.PlayerDestChanged, (int)packet[1]["command"]);
				Assert.Equal(2f, (float)packet[1]["destPos"]["z"]);

				other.Emit("InGame", new JObject { ["command"] = (int)SocketP2PProtocol.Command.TeamBattlePrepare, ["sessId"] = 77 });
				Assert.True(game.RunUntil(() => Sharing.MultiuserParty[1].NetworkInfo.IsTeamBattlePrepare, 10f));
			}
		}

		// Boots to login, opens the team battle lobby, creates a room and lets a second member in.
		private static SocketMember BootIntoRoom(TestGame game)
		{
			game.Boot();
			Assert.True(game.RunUntil(() => HttpManager.Instance != null && HttpManager.Instance.IsLogin && SocketNetwork.Instance != null, 60f));
			// The other member's hero (2) as the lobby shows it: its first costume's unit.
			GameObject unit = new GameObject("Lobby_Yu01");
			Run.Scenes.Add<LobbyPlayer>(unit, "_weaponSlot", unit.AddComponent<WeaponSlot>());
			EngineHost.RegisterResource("Bundles/Units/Lobby_Costume/Yu01", unit);
			Make<PopupControl>();
			Make<UIIndicator>();
			Make<UIFadeInOut>();
			Make<UILobbyTeamBattle>().JoinRoom(0, StageIndex, true);
			Assert.True(game.RunUntil(() => UITeamBattleRoomPopup.Instance != null, 10f));

			SocketMember other = new SocketMember(new Uri(game.Url).Host);
			other.Emit("data", new JObject { ["command"] = 2, ["bCreate"] = false, ["roomId"] = SocketNetwork.RoomId, ["sessId"] = 77, ["nickName"] = "Other",
				["brief"] = new JObject { ["Index"] = 2, ["Level"] = 1 } });
			return other;
		}

		private static T Make<T>() where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			T component = go.AddComponent<T>();
			Run.Scenes.Fill(component);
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
	}
}
