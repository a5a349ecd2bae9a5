using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JALRODEX;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Team battle and PvP between two players, the game's client against the stand-in relay from the lobby; the other
	// player is a plain socket sending what its game sends, in the relay's framing.
	public class RealTimeTests
	{
		private const int StageIndex = 41010001;

		// Another player's room, as its game made it, is listed on the team battle screen, picked and joined with the list's
		// join button: the room shows that player with the weapon its hero wears; left with its exit, it is found by its
		// number and joined again.
		[Fact]
		public void TeamRoomIsListedPickedJoinedLeftAndFoundByNumber()
		{
			using (TestGame game = Lobby.Boot())
			using (SocketMember other = new SocketMember(new Uri(game.Url).Host))
			{
				PlayerInfo otherHero = Sharing.Party[1];
				other.Emit("data", Join(OtherSrl(game), otherHero, true, 0));
				Assert.True(game.RunUntil(() => other.Received.Any(packet => (string)packet[0] == "OnResJoin"), 10f));

				LobbyManager.Instance.TeamBattleMove(true);
				Lobby.Wait<UILobbyTeamBattle>(game).ModeBtnClicked((int)BattleMode.Boss);
				UITeamBattleRoom row = null;
				Assert.True(game.RunUntil(() => (row = UIRoomSelect.Instance.GetComponentsInChildren<UITeamBattleRoom>().FirstOrDefault(r => r.GetRoomInfo() != null)) != null, 10f));
				Assert.Equal("Other", row.GetRoomInfo().players.Single().nickName);
				row.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				UIRoomSelect.Instance.OnJoinButton();

				Assert.True(game.RunUntil(() => UITeamBattleRoomPopup.Instance != null && Sharing.MultiuserParty.Count == 2, 10f));
				Assert.Equal(otherHero.GetItem(ItemType.Weapon).Definition.Index, Sharing.MultiuserMaster.GetItem(ItemType.Weapon).Definition.Index);

				UITeamBattleRoomPopup.Instance.OnExitButton();
				Assert.True(game.RunUntil(() => UITeamBattleRoomPopup.Instance == null && Sharing.MultiuserParty.Count == 0, 10f));
				UIRoomSelect.Instance.GetComponentsInChildren<UnityEngine.UI.InputField>(true).Single(input => input.name == "_roomNumberInput").text = row.GetRoomInfo().roomId.ToString();
				UIRoomSelect.Instance.OnSearchRoomNumberButton();
				Assert.True(game.RunUntil(() => UITeamBattleRoomPopup.Instance != null && Sharing.MultiuserParty.Count == 2, 10f));
			}
		}

		// A room whose master's nickname holds the word "fail" is found by its number and joined all the same.
		[Fact]
		public void RoomOfAPlayerWhoseNicknameHoldsFailIsJoined()
		{
			using (TestGame game = Lobby.Boot())
			using (SocketMember other = new SocketMember(new Uri(game.Url).Host))
			{
				JObject join = Join(OtherSrl(game), Sharing.Party[1], true, 0);
				join["nickName"] = "Nofail";
				other.Emit("data", join);
				JArray reply = null;
				Assert.True(game.RunUntil(() => (reply = other.Received.FirstOrDefault(packet => (string)packet[0] == "OnResJoin")) != null, 10f));

				LobbyManager.Instance.TeamBattleMove(true);
				Lobby.Wait<UILobbyTeamBattle>(game).ModeBtnClicked((int)BattleMode.Boss);
				UIRoomSelect.Instance.GetComponentsInChildren<UnityEngine.UI.InputField>(true).Single(input => input.name == "_roomNumberInput").text = (string)reply[1]["data"]["roomId"];
				UIRoomSelect.Instance.OnSearchRoomNumberButton();
				Assert.True(game.RunUntil(() => UITeamBattleRoomPopup.Instance != null && Sharing.MultiuserParty.Count == 2, 10f));
			}
		}

		// A team battle of two from the lobby: our room, the other player joins (with a hero whose index is no member's
		// session id) and both get ready; in battle the other game's start messages, an emoji to it, the other's emojis
		// over its hero (the second once the first is done), our hero's fall (sent to the room) and revive, the other's
		// revive, the other's hero's attacks, the boss mode's kill goal beaten and the other's hero's fall, to the result,
		// each member's card showing the damage that member's game counted (as on the other's cards), and its reward mail.
		[Fact]
		public void TeamBattleOfTwoPlaysToItsRewardInTheMailbox()
		{
			using (TestGame game = Lobby.Boot())
			using (SocketMember other = new SocketMember(new Uri(game.Url).Host))
			{
				long otherSrl = OtherSrl(game);
				LobbyManager.Instance.TeamBattleMove(true);
				Lobby.Wait<UILobbyTeamBattle>(game).ModeBtnClicked((int)BattleMode.Boss);
				UIRoomSelect.Instance.OnCreateButton();
				Assert.True(game.RunUntil(() => UITeamBattleRoomPopup.Instance != null, 10f));
				other.Emit("data", Join(otherSrl, Sharing.Party[2], false, SocketNetwork.RoomId));
				Assert.True(game.RunUntil(() => Sharing.MultiuserParty.Count == 2, 10f));
				other.Emit("data", new JObject { ["command"] = (int)SocketLobbyProtocol.Command.ReqReady, ["roomId"] = SocketNetwork.RoomId, ["sessId"] = otherSrl });
				UITeamBattleRoomPopup.Instance.OnReadyButton();

				JObject room = new JObject { ["roomId"] = SocketNetwork.RoomId, ["sessId"] = otherSrl };
				Assert.True(game.RunUntil(() => other.Has(SocketP2PProtocol.Command.ReadyToStart), 30f));
				other.Emit("InGame", new JObject(room) { ["command"] = (int)SocketP2PProtocol.Command.ReadyToStart });
				Assert.True(game.RunUntil(() => other.Has(SocketP2PProtocol.Command.TeamBattlePrepare), 20f));
				other.Emit("InGame", new JObject(room) { ["command"] = (int)SocketP2PProtocol.Command.TeamBattlePrepare });
				Assert.True(game.RunUntil(() => BattleManager.Instance.State == BattleState.Battle, 20f));
				// The nest's slimes come out at points around it, not all at one.
				Dictionary<Enemy, Vector3> cameOut = new Dictionary<Enemy, Vector3>();
				Assert.True(game.RunUntil(() =>
				{
					foreach (Enemy slime in CharActivities.Enemies.OfType<Enemy>().Where(e => !e.IsIgnoreTargetting && !cameOut.ContainsKey(e)))
						cameOut[slime] = slime.transform.position;
					return cameOut.Count >= 3;
				}, 20f));
				Assert.Contains(cameOut.Values, at => Vector3.Distance(at, cameOut.Values.First()) > 1f);
				UnityEngine.Object.FindObjectOfType<UIEmoji>().OnClickEmojiBox();
				UIEmojiButton[] emojis = UnityEngine.Object.FindObjectsOfType<UIEmojiButton>();
				Assert.Equal(8, emojis.Length);
				emojis[0].OnClick();
				Assert.True(game.RunUntil(() => other.Has(SocketP2PProtocol.Command.Emoji), 10f));
				Player otherHero = BattleManager.Instance.FindPlayerBySessId((int)otherSrl);
				GameObject otherEmoji = otherHero.transform.Find("Emoji/_emoji").gameObject;
				for (int i = 0; i < 2; i++)
				{
					Assert.True(game.RunUntil(() => !otherEmoji.activeSelf, 10f));
					other.Emit("InGame", new JObject(room) { ["command"] = (int)SocketP2PProtocol.Command.Emoji, ["playerSessId"] = otherSrl, ["emojiType"] = (int)EmojiUIType.Hi });
					Assert.True(game.RunUntil(() => otherEmoji.activeSelf, 10f));
					Assert.Equal("Emoji_hi", otherEmoji.GetComponent<SpriteRenderer>().sprite.name);
				}

				// Our hero, left alone to the slimes, falls, and the room hears it: the fail popup fills both members' cards and
				// the play time. Its revive brings our hero back under a 5-second shield whose icon drains; the other's game
				// revives its hero, which never fell here: each member's hero is listed once.
				Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UITeamBattleResult>() != null, 60f));
				JObject fall = other.InGame(SocketP2PProtocol.Command.PlayerDead).Single();
				Assert.Equal(Sharing.MyPlayerSelf.NetworkInfo.SessId, (int)fall["sessId"]);
				UITeamBattleResult fail = UnityEngine.Object.FindObjectOfType<UITeamBattleResult>();
				Assert.Equal(Sharing.MultiuserParty.Select(member => member.NetworkInfo.Nickname), fail.ResultPlayer.Take(2).Select(card => Lobby.Label(card, "_name")));
				Assert.NotEqual("", fail.PlayTime.text);
				fail.RevivalClicked();
				Assert.True(game.RunUntil(() => BattleManager.Instance.State == BattleState.Battle, 10f));
				Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Image>().Any(cover => cover.name.StartsWith("_covers") && cover.fillAmount < 1f), 5f));
				other.Emit("InGame", new JObject(room) { ["command"] = (int)SocketP2PProtocol.Command.PlayerRevival, ["sessId"] = otherSrl, ["resistDuration"] = 5f });
				// The other game's kills so far (the room's count), then ours beat the boss mode's goal.
				other.Emit("InGame", new JObject(room) { ["command"] = (int)SocketP2PProtocol.Command.PlayerDeadEnemyCount, ["deadEnemyCount"] = 45 });
				Assert.True(game.RunUntil(() => Sharing.DeadEnemyCount >= 45, 10f));
				Assert.All(Sharing.MultiuserParty, member => Assert.Single(CharActivities.Players, hero => ((Player)hero).Self == member));
				float attackAt = 0f;
				Assert.True(game.RunUntil(() =>
				{
					if (Time.time >= attackAt)
					{
						attackAt = Time.time + 0.5f;
						Attack(other, room);
					}
					return other.Has(SocketP2PProtocol.Command.WaveCleared);
				}, 120f));
				// Our record went just before our wave clear. The other's hero then falls, here too with no hit points left, and
				// stays down, so our finish doesn't wait for its wave clear.
				List<JArray> sent = other.Received.Where(packet => (string)packet[0] == "InGame").ToList();
				Assert.Equal((int)SocketP2PProtocol.Command.PlayerBattleRecord, (int)sent[sent.FindIndex(packet => (int)packet[1]["command"] == (int)SocketP2PProtocol.Command.WaveCleared) - 1][1]["command"]);
				other.Emit("InGame", new JObject(fall) { ["roomId"] = SocketNetwork.RoomId, ["sessId"] = otherSrl, ["playerIndex"] = Sharing.Party[2].Definition.Index });
				Assert.True(game.RunUntil(() => otherHero.CurrentState == PlayerState.Dead, 10f));
				Assert.Equal(0f, otherHero.GetPureStatus(StatusType.Hitpoint));
				other.Emit("InGame", new JObject(room) { ["command"] = (int)SocketP2PProtocol.Command.PlayerBattleRecord, ["userIndex"] = otherSrl, ["totalDamage"] = 4403,
					["totalAttackedDamage"] = 0, ["totalHeal"] = 0 });
				Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UITeamBattleResult>() != null, 30f));
				Assert.Equal(BattleState.Victory, BattleManager.Instance.State);
				// Each member's card shows the damage its own game counted: ours what our game told the other of its hits and
				// sent it as our last record, the other's the record it sent.
				string[] dealt = UnityEngine.Object.FindObjectOfType<UITeamBattleResult>().ResultPlayer.Take(2).Select(card => Lobby.Label(card, "_recordValue0")).ToArray();
				int mine = Sharing.MultiuserParty.IndexOf(Sharing.MyPlayerSelf);
				Assert.Equal(other.InGame(SocketP2PProtocol.Command.EnemyDamage).Where(packet => (int)packet["userIndex"] == Sharing.MyPlayerSelf.NetworkInfo.SessId)
					.Sum(packet => (int)packet["decrease"]).ToString(), dealt[mine]);
				Assert.Equal(dealt[mine], (string)other.InGame(SocketP2PProtocol.Command.PlayerBattleRecord).Last()["totalDamage"]);
				Assert.Equal("4403", dealt[1 - mine]);
				Assert.Contains("Team battle", Lobby.Api(game, "mailBox/GetMailList/t/" + HttpManager.Instance.Ticket).ToString());
			}
		}

		// The other game's hero attacks a live enemy where that enemy stands, as that game sends its attack.
		private static void Attack(SocketMember other, JObject room)
		{
			Enemy enemy = CharActivities.Enemies.OfType<Enemy>().FirstOrDefault(e => e.GetPureStatus(StatusType.Hitpoint) > 0f && !e.IsIgnoreTargetting);
			if (enemy == null)
				return;
			JObject at = new JObject { ["x"] = enemy.transform.position.x, ["y"] = 0f, ["z"] = enemy.transform.position.z };
			other.Emit("InGame", new JObject(room) { ["command"] = (int)SocketP2PProtocol.Command.PlayerUseSkill, ["bSkill"] = false, ["index"] = 0, ["t"] = at, ["skillTargetPos"] = at,
				["skillTargetRot"] = new JObject { ["x"] = 0f, ["y"] = 0f, ["z"] = 0f, ["w"] = 1f }, ["targetEnemyIndex"] = enemy.EnemyId, ["playerIndex"] = Sharing.Party[2].Definition.Index });
		}

		// The other player of a room: a user of the server.
		private static long OtherSrl(TestGame game)
		{
			return (long)Lobby.Api(game, "pub/login/other-player4/4")["user"]["srl"];
		}

		// The join request SocketLobbyProtocol.SendReqJoin makes for the hero, into a new room or the given one.
		private static JObject Join(long srl, PlayerInfo hero, bool create, long roomId)
		{
			hero.SetNetworkInfo();
			return new JObject { ["command"] = (int)SocketLobbyProtocol.Command.ReqJoin, ["chapterId"] = StageIndex / 10000, ["stageId"] = StageIndex, ["bCreate"] = create, ["roomId"] = roomId,
				["srl"] = srl, ["sessId"] = srl, ["brief"] = JObject.FromObject(hero.NetworkInfo), ["nickName"] = "Other", ["level"] = hero.Level, ["playerIndex"] = hero.Definition.Index };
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

		// The relay's join reply reaches the PvP screen in two reads, after enough traffic that it crosses the end of the
		// game's receive ring (NetworkManager's 4096 bytes): NetworkManager.Recv and the ring put it back together. The
		// test answers on the PvP port in the relay's place, at an address of its own that the real-time address points at.
		[Fact]
		public void AJoinReplySplitAcrossReadsAndTheRingsEndReachesThePvPScreen()
		{
			using (TestGame game = Lobby.Boot())
			{
				long otherSrl = OtherSrl(game);
				PlayerInfo otherHero = Sharing.Party[1];
				otherHero.SetNetworkInfo();
				Func<bool> paired = () => Sharing.MultiuserParty.Any(p => p.NetworkInfo != null && p.NetworkInfo.SessId == otherSrl);
				TcpListener relay = new TcpListener(IPAddress.Parse("127.0.1." + System.Random.Shared.Next(2, 250)), TCPNetwork.PvPPort);
				relay.Start();
				try
				{
					NetworkURLHolder.RealTimeServerURL = ((IPEndPoint)relay.LocalEndpoint).Address.ToString();
					LobbyManager.Instance.PvpMove();
					UIPvP pvp = Lobby.Wait<UIPvP>(game);
					Assert.True(game.RunUntil(() => Sharing.SeasonInfoData != null, 10f));
					pvp.OnStartPvP();
					Task<TcpClient> accepted = relay.AcceptTcpClientAsync();
					Assert.True(game.RunUntil(() => accepted.IsCompleted, 10f));
					using (TcpClient client = accepted.Result)
					{
						// The game's join request comes first, as the relay reads it.
						NetworkStream stream = client.GetStream();
						byte[] request = new byte[TCPProtocol.HEADER_LENGTH];
						Task reading = stream.ReadExactlyAsync(request).AsTask();
						Assert.True(game.RunUntil(() => reading.IsCompleted, 10f));
						Assert.Equal((int)TCPLobbyProtocol.Command.ReqPvPJoin, BitConverterEx.ToUInt16(request, 2));
						byte[] ready = Frame((ushort)TCPLobbyProtocol.Command.ResPvPReady, new TCPLobbyProtocol.EvtPvPReady { sessId = (int)otherSrl, isReady = true });
						byte[] join = Frame((ushort)TCPLobbyProtocol.Command.ResPvPJoin, new TCPLobbyProtocol.ResPvPJoin { data = new TCPLobbyProtocol.ResPvPJoin.Data
						{
							mySessId = (int)UserGoodsInfo.ServerIndex,
							user1 = new TCPLobbyProtocol.ResPvPJoin.UserInfo { sessId = (int)otherSrl, brief = otherHero.NetworkInfo },
						} });
						for (int sent = 0; sent + ready.Length <= 4096 - join.Length / 2; sent += ready.Length)
							stream.Write(ready);
						stream.Write(join, 0, join.Length / 2);
						EngineHost.RunFor(0.5f);
						Assert.False(paired());

						stream.Write(join, join.Length / 2, join.Length - join.Length / 2);
						Assert.True(game.RunUntil(paired, 10f));
						Assert.Equal(otherHero.GetItem(ItemType.Weapon).Definition.Index, Sharing.MultiuserParty.Single(p => p.NetworkInfo.SessId == otherSrl).GetItem(ItemType.Weapon).Definition.Index);
					}
				}
				finally
				{
					relay.Stop();
				}
			}
		}

		// The PvP server can't be reached: the refused connect ends on its own thread without taking the game down, and
		// the game learns of it on its next frames, unconnected.
		[Fact]
		public void ARefusedPvPConnectIsReportedUnconnected()
		{
			TestEngine.Setup();
			NetworkURLHolder.RealTimeServerURL = "127.0.1." + System.Random.Shared.Next(2, 250);
			TCPNetwork network = new GameObject("TCPNetwork").AddComponent<TCPNetwork>();
			try
			{
				bool completed = false;
				network.Port = TCPNetwork.PvPPort;
				network.OnConnectingCompletedCallback = () => completed = true;
				Assert.True(network.Connect());
				Assert.True(EngineHost.RunUntil(() => completed, 10f));
				Assert.False(network.Send(new byte[4], 4));
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(network.gameObject);
			}
		}

		// A lobby frame as the relay frames it.
		private static byte[] Frame(ushort command, object body)
		{
			return GameServer.PvPRelay.Frame(command, body == null ? new JObject() : JObject.FromObject(body));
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

			// The data of each InGame packet of the command that has come.
			public IEnumerable<JObject> InGame(SocketP2PProtocol.Command command)
			{
				return Received.Where(packet => (string)packet[0] == "InGame" && (int)packet[1]["command"] == (int)command).Select(packet => (JObject)packet[1]);
			}

			// Whether an InGame packet of the command has come.
			public bool Has(SocketP2PProtocol.Command command)
			{
				return InGame(command).Any();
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

			// The game's request object, framed as TCPLobbyProtocol frames it.
			public void Send(ushort command, object body)
			{
				_client.GetStream().Write(Frame(command, body));
			}

			public void Dispose()
			{
				_client.Close();
			}
		}
	}
}
