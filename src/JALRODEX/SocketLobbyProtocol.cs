/*
 * Builds and sends lobby requests to the socket server, and defines the reply shapes that
 * SocketLobbyAnalyzer deserializes. Each Send method fills a JSONObject with a numeric command
 * from Command plus its own fields. It then hands the object to SocketNetwork.Instance.Emit under
 * the default event name, and Emit clears the object after sending. Room-scoped requests read the
 * static RoomId, ChapterId and socketId that OnResJoin stores, so a ready request belongs after a
 * successful join.
 */
namespace JALRODEX
{
	using Newtonsoft.Json;
	using SocketIO;

	public class SocketLobbyProtocol : SocketNetwork
	{
		/// <summary>
		/// Members are sent as their int values, so renumbering one changes the code the server
		/// receives. The codes are grouped in ranges: 1 to 7, 21 to 25, 41 to 44, 97 to 99, and 200
		/// and 201.
		/// </summary>
		public enum Command
		{
			ReqHeartBeat = 1,
			ReqJoin = 2,
			ReqReady = 3,
			ReqShare = 4,
			ReqTeamJoin = 7,
			ResJoin = 21,
			ResReady = 22,
			ResTeamJoin = 25,
			EvtJoin = 41,
			EvtReady = 42,
			EvtStart = 43,
			EvtOut = 44,
			ReqOver = 97,
			ReqOut = 98,
			EvtShare = 99,
			ReqHelp = 200,
			ReqUser = 201,
		}

		public class FailMsg
		{
			public int type;
		}

		/// <summary>
		/// A reply carries either data or fail; OnResJoin checks fail first and reads data only
		/// when fail is null.
		/// </summary>
		public class ResJoin
		{
			public Data data;
			public FailMsg fail;

			public class UserInfo
			{
				public int sessId;
				public NetworkPlayerInfo brief;
				public string nickName;
				public bool isReady;
			}

			public class Data
			{
				public UserInfo user1;
				public UserInfo user2;
				public int mySessId;
				/// <summary> 방에 참가하면 갖게 되는 방 번호 </summary>
				public long roomId;
				public int chapterIndex;
				public int stageIndex;

				public string socketId;
			}
		}

		public class ResHelp
		{
			public Data data;
			public FailMsg fail;

			public class Data
			{
				public string nickname;
				public long roomId;
				public int mode;
				public int stageIndex;
			}
		}

		public class ResUser
		{
			public Data data;
			public FailMsg fail;

			public class Data
			{
				private bool isIngame;
			}
		}

		/// <summary>
		/// @brief	Send Join message to server
		/// </summary>
		public static bool SendReqJoin(long userSrl, string userNickName, bool isTeamBattleSurviveMode, int chapterId, int stageId, bool bCreate, NetworkPlayerInfo networkPlayerInfo)
		{
			// networkPlayerInfo is dereferenced at once for Level and Index, and the whole object
			// is later serialized into brief through Json.NET.
			int userLevel = networkPlayerInfo.Level;
			int playerIndex = networkPlayerInfo.Index;
			
			JSONObject jsonSend = new JSONObject();
			jsonSend.AddField("command", (int)Command.ReqJoin);
			jsonSend.AddField("chapterId", chapterId);
			jsonSend.AddField("stageId", stageId);
			jsonSend.AddField("bCreate", bCreate);
			// When creating a room, this sends whatever RoomId currently holds, which is 0 after
			// ResetRoomId.
			jsonSend.AddField("roomId", RoomId);
			jsonSend.AddField("srl", userSrl);
			jsonSend.AddField("sessId", userSrl);//방에서 플레이어를 구분하는값
			jsonSend.AddField("brief", SerializeObjectToJson(networkPlayerInfo));
			// EscapeURL percent-encodes the nickname's UTF-8 bytes, so a non-ASCII name reaches
			// the server as escaped ASCII.
			jsonSend.AddField("nickName", UnityEngine.WWW.EscapeURL(userNickName, System.Text.Encoding.UTF8));//닉네임을 한글입력해도 된다.
			jsonSend.AddField("level", userLevel);
			jsonSend.AddField("playerIndex", playerIndex);
			
			// The analytics category comes from the two flags. For example, bCreate false with
			// survival mode true logs TeamBattleSurvivalJoin with a label such as "1001:3" (srl,
			// colon, playerIndex).
			if (bCreate)
			{
				if (isTeamBattleSurviveMode)
				{
					AdbrixManager.Log(AdbrixCategory.TeamBattleSurvivalCreate, userSrl + ":" + playerIndex);
				}
				else
				{
					AdbrixManager.Log(AdbrixCategory.TeamBattleBossBattleCreate, userSrl + ":" + playerIndex);
				}
			}
			else
			{
				if (isTeamBattleSurviveMode)
				{
					AdbrixManager.Log(AdbrixCategory.TeamBattleSurvivalJoin, userSrl + ":" + playerIndex);
				}
				else
				{
					AdbrixManager.Log(AdbrixCategory.TeamBattleBossBattleJoin, userSrl + ":" + playerIndex);
				}
			}
			
			// This runs before Emit because Emit clears jsonSend; calling ToString afterward would
			// give an emptied object's text. OnResJoin completes this request on success.
			NetManager.Add(NetManager.NetRequestType.Socket, jsonSend.ToString(), NetManager.NetRequestSubType.ReqOpenBattleRoomPopup, string.Empty);

			Instance.Emit(jsonSend);

			// Always returns true; the outcome only arrives later through OnResJoin.
			return true;
		}

		public static bool SendOut(long userSrl)
		{
			UnityEngine.Debug.Log("RoomID : " + RoomId);
			
			JSONObject jsonSend = new JSONObject();
			jsonSend.AddField("command", (int)Command.ReqOut);
			jsonSend.AddField("roomId", RoomId);
			// Right after sending, the local popup is updated with this player's srl without
			// waiting for an event, and RoomId is left unchanged here.
			Instance.Emit(jsonSend);
			
			// 바로 혼자 나갔으니 처리해줘야함
			UITeamBattleRoomPopup.Instance.OnEvtOut(userSrl);

			return true;
		}

		public static bool SendOver()
		{
			JSONObject json = new JSONObject();

			json.AddField("command", (int)Command.ReqOver);
			json.AddField("roomId", RoomId);
			UnityEngine.Debug.Log("SendOver : " + json.ToString());
			Instance.Emit(json);

			// 여기서 직접 바로 처리할 필요는 없다... 왜냐하면 상대방은 나가면 그만이고 나는 finish 연출을 스킵하기때문에.

			return true;
		}

		public static bool SendReqReady(long userSrl)
		{
			JSONObject jsonSend = new JSONObject();
			jsonSend.AddField("command", (int)Command.ReqReady);
			jsonSend.AddField("roomId", RoomId);
			jsonSend.AddField("sessId", userSrl);//방에서 플레이어를 구분하는값
			// socketId and ChapterId come from the last successful OnResJoin; before one, they are
			// an empty string and 0.
			jsonSend.AddField("socketId", socketId);
			jsonSend.AddField("chapterId", ChapterId);
			Instance.Emit(jsonSend);

			return true;
		}

		public static bool SendReqHelp(string nickname, long roomId, int mode, int stageIndex)
		{
			JSONObject jsonSend = new JSONObject();
			jsonSend.AddField("command", (int)Command.ReqHelp);
			jsonSend.AddField("nickname", nickname);
			// This uses the roomId argument rather than the static RoomId; ResHelp.Data on the
			// receiving side uses the same four key names.
			jsonSend.AddField("roomId", roomId);
			jsonSend.AddField("mode", mode);
			jsonSend.AddField("stageIndex", stageIndex);
			Instance.Emit(jsonSend);

			return true;
		}

		// 로비, 아군 공유 대전에서 호출되어짐.
		public static bool SendReqUser(bool isIngame)
		{
			JSONObject jsonSend = new JSONObject();
			jsonSend.AddField("command", (int)Command.ReqUser);
			jsonSend.AddField("isIngame", isIngame);
			Instance.Emit(jsonSend);
			
			return true;
		}
	}
}
