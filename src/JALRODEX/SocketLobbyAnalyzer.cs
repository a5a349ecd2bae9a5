/*
 * Handlers for Socket.IO events from the team battle lobby server. Each one turns the event
 * payload into text, deserializes it with Json.NET into a nested message class, and passes the
 * fields to the lobby or room popup UI. OnResJoin answers SendReqJoin. On success it records the
 * socket id, chapter and room in SocketNetwork's static state, which later ready, out and over
 * requests read. SocketNetwork.Awake binds these handlers to event names.
 */
namespace JALRODEX
{
	using Newtonsoft.Json;
	using SocketIO;

	public class SocketLobbyAnalyzer : SocketNetwork
	{
		public static void OnResJoin(SocketIOEvent e)
		{
			UnityEngine.Debug.Log("OnResJoin");

			var sReceive = e.data.ToString();
			SocketLobbyProtocol.ResJoin res = JsonConvert.DeserializeObject<SocketLobbyProtocol.ResJoin>(sReceive);

			// The reply is treated as a failure when it carries a "fail" object.
			if (res.fail != null)
			{
				// {"fail":{"type":1}}
				// type  0 : soket server 와의 통신 에러
				//       1 : room master가 없는 상태에서 유입 됨.
				UnityEngine.Debug.Log("fail");
				// On this path res.data is never read, and the pending ReqOpenBattleRoomPopup
				// request is not completed here.
				UITeamBattleRoomPopup.OnResJoinFailed(res.fail.type);
				//방들어갈수 없음
			}
			else
			{
				// Completes the request that SendReqJoin registered with NetManager.Add under this
				// same subtype.
				NetManager.CompleteReq(string.Empty, NetManager.NetRequestSubType.ReqOpenBattleRoomPopup);
				// The state is stored before the UI call, so anything that reads RoomId, ChapterId
				// or socketId inside OnResJoinNew already sees the new room.
				SocketNetwork.socketId = res.data.socketId;
				SetChapterId(res.data.chapterIndex);
				SetRoomId(res.data.roomId);

				UILobbyTeamBattle.OnResJoinNew(res.data.roomId, res.data.chapterIndex, res.data.stageIndex, res.data);
			}
		}

		public static void OnResHelp(SocketIOEvent e)
		{
			UnityEngine.Debug.Log("OnResHelp!");
			
			var sReceive = e.data.ToString();
			SocketLobbyProtocol.ResHelp res = JsonConvert.DeserializeObject<SocketLobbyProtocol.ResHelp>(sReceive);
			UnityEngine.Debug.Log(e.data.ToString());

			// The int mode is cast to BattleMode without a range check, so an unknown number
			// passes through as an unnamed enum value.
			TeamBattleManager.CreateTeamBattleNotice(res.data.nickname, (BattleMode)res.data.mode, res.data.roomId, res.data.stageIndex);
		}

		public static void OnResUser(SocketIOEvent e)
		{
			UnityEngine.Debug.Log("OnResUser()");
			
			var sReceive = e.data.ToString();
			SocketLobbyProtocol.ResUser res = JsonConvert.DeserializeObject<SocketLobbyProtocol.ResUser>(sReceive);
			UnityEngine.Debug.Log(e.data.ToString());
		}

		/// <summary>
		/// Payload shape {"data":{"sessId":n}}; OnEvtOver reads its payload through this same
		/// class.
		/// </summary>
		public class EvtOut
		{
			public Data data;

			public class Data
			{
				public int sessId;
			}
		}

		public class EvtJoin
		{
			public Data data;

			public class Data
			{
				public int sessId;
				public NetworkPlayerInfo brief;
			}
		}

		public class EvtReady
		{
			public Data data;

			public class Data
			{
				public int sessId;
				public bool isReady;
			}
		}
		
		public static void OnEvtStart(SocketIOEvent e)
		{
			// The ban timer is stopped before the popup reacts; OnEvtReady does the same first.
			UILobbyTeamBattle.Instance.StopBanTimer();
			
			UITeamBattleRoomPopup.Instance.OnEvtStart();
		}

		public static void OnEvtOut(SocketIOEvent e)	// 사용자가 나가기 눌렀을때
		{
			UnityEngine.Debug.Log(e);
			
			var sReceive = e.data.ToString();
			EvtOut res = JsonConvert.DeserializeObject<EvtOut>(sReceive);

			UITeamBattleRoomPopup.Instance.OnEvtOut(res.data.sessId);
		}

		public static void OnEvtOver(SocketIOEvent e)
		{
			UnityEngine.Debug.Log(e);
			
			var sReceive = e.data.ToString();
			EvtOut res = JsonConvert.DeserializeObject<EvtOut>(sReceive);

		}

		public static void OnEvtJoin(SocketIOEvent e)	// 사용자가 방으로 들어올때
		{
			UnityEngine.Debug.Log("OnEvtJoin");

			UnityEngine.Debug.Log(e.data.ToString());
			var sReceive = e.data.ToString();
			EvtJoin res = JsonConvert.DeserializeObject<EvtJoin>(sReceive);
			
			// This log dereferences brief, so brief must be present in the payload; the log runs
			// before the popup is told of the join.
			UnityEngine.Debug.Log(res.data.brief.WeaponIndex);
			
			UITeamBattleRoomPopup.Instance.OnEvtJoin(res.data);
		}

		public static void OnEvtReady(SocketIOEvent e)	// 사용자가 대전 준비 눌렀을때
		{
			UILobbyTeamBattle.Instance.StopBanTimer();

			UnityEngine.Debug.Log("OnEvtReady ");
			
			UnityEngine.Debug.Log(e.data.ToString());
			var sReceive = e.data.ToString();
			EvtReady res = JsonConvert.DeserializeObject<EvtReady>(sReceive);

			UITeamBattleRoomPopup.Instance.OnEvtReady(res.data.sessId, res.data.isReady);
		}
	}
}
