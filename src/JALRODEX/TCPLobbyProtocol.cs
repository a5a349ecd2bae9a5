/*
 * Builds lobby packets and sends them over TCPNetwork. Each Send method fills a request object,
 * and BuildPacket serializes it with BsonHelper behind a length-and-command header before passing
 * the bytes to TCPNetwork.Instance.Send. The nested classes are the message bodies, and the
 * Command enum holds the numbers written into the header. Ready must run before SendReqJoin,
 * SendReqTeamJoin or SendCharChanged, because those write into the static _reqJoin and
 * _reqTeamJoin objects it creates. Cleanup nulls all three cached requests, while SendReqPvPJoin
 * builds a fresh request on each call.
 */
using UnityEngine;
using System;

namespace JALRODEX
{
	public static class TCPLobbyProtocol
	{
        /// <summary>
        /// Body of a join request. SendReqJoin sets every field: srl and nickName come from
        /// UserGoodsInfo, and level and playerIndex are copied from the player info it is given.
        /// </summary>
        public class ReqJoin
        {
            public int chapterId;
            public int stageId;
            public bool isCreate;
            public long srl;
            public string nickName;
            public int level;
            public int playerIndex;
            public NetworkPlayerInfo brief;
        };

        public class ReqRoomOut
        {
            public int chapterId;
            public int stageId;
            public bool isCreate;
            public long srl;
            public string nickName;
            public int level;
            public int playerIndex;
            public NetworkPlayerInfo brief;
        };

        /// <summary>
        /// Carries ReqJoin's fields plus roomId, and SendReqTeamJoin sets all nine of them.
        /// </summary>
        public class ReqTeamJoin
        {
            public long roomId;
            public int chapterId;
            public int stageId;
            public bool isCreate;
            public long srl;
            public string nickName;
            public int level;
            public int playerIndex;
            public NetworkPlayerInfo brief;
        }

        /// <summary>
        /// SendReqPvPJoin sets every field except season, which keeps its default of 0. uid
        /// receives the srl argument, and locale is read from Sharing.Locale.
        /// </summary>
        public class ReqPvPJoin
        {
            public long uid;
            public int rank;
            public int season;
            public int rankPoint;
            public bool isMatch;
            public NetworkPlayerInfo brief;
            public LocaleCode locale;
        }

        /// <summary>
        /// Response body holding a data block and a fail block. Data names two users by session id,
        /// together with mySessId, the room id and the chapter and stage indexes.
        /// </summary>
        public class ResJoin
        {
            public class UserInfo
            {
                public int sessId;
                public NetworkPlayerInfo brief;
                public string nickName;
                public bool isReady;
            };

            public class Data
            {
                public UserInfo user1;
                public UserInfo user2;
                public int mySessId;
                public long roomId;
                public int chapterIndex;
                public int stageIndex;
            };

            public Data data;
            public FailMsg fail;
        };

        public class FailMsg
        {
            public int type;
        }

        public class ResPvPJoin
        {
            public class UserInfo
            {
                public int sessId;
                public NetworkPlayerInfo brief;
                public bool isReady;
            };

            public class Data
            {
                public UserInfo user1;
                public UserInfo user2;
                public int mySessId;
            };

            public Data data;
            public object fail;
        }

        public class EvtJoin
        {
            public int sessId;
            public NetworkPlayerInfo brief;
        };

        public class EvtPvPJoin
        {
            public int sessId;
            public NetworkPlayerInfo brief;
        };

        public class EvtReady
        {
            public int sessId;
            public bool isReady;
        };


        public class EvtPvPReady
        {
            public int sessId;
            public bool isReady;
        };

        public class EvtPvPCountDown
        {
            public int sessId;
            public NetworkPlayerInfo player1;
            public int player1SessId;
            public NetworkPlayerInfo player2;
            public int player2SessId;
        };

		/// <summary>
		/// These values are written to header bytes 2-3. Requests run 1-8 (ReqHeartBeat to
		/// ReqRoomOut), responses 21-25, lobby events 41-44 and PvP events 51-54, and EvtShare is
		/// 99. Inserting a member inside a run shifts every later value in that run.
		/// </summary>
		public enum Command
		{
            ReqHeartBeat = 1,
            ReqJoin,
            ReqReady,
            ReqShare,
            ReqPvPJoin,
            ReqPvPReady,
            ReqTeamJoin,
            ReqRoomOut,
            ResJoin = 21,
            ResReady,
            ResPvPJoin,
            ResPvPReady,
            ResTeamJoin,
            EvtJoin = 41,
            EvtReady,
            EvtStart,
            EvtOut,
            EvtPvPJoin = 51,
            EvtPvPReady,
            EvtPvPStart,
            EvtPvPCountDown,
            EvtShare = 99,
		}

        /// <summary>
        /// SendReqJoin and SendReqTeamJoin overwrite every field of these reused objects before
        /// serializing, so no value from an earlier call reaches the next packet.
        /// </summary>
        private static ReqJoin _reqJoin;
        private static ReqTeamJoin _reqTeamJoin;
        private static ReqPvPJoin _reqPvPJoin;

        /// <summary>
        /// Lays out bytes 0-1 as the total length and bytes 2-3 as the command, then byte 4 as
        /// shareCommand for EvtShare only, followed by the BSON body. With a 30-byte body, a
        /// ReqJoin packet is 34 bytes with the body at offset 4, and an EvtShare packet is 35 bytes
        /// with the body at 5. A null value gives a header-only packet, such as the 4-byte
        /// heartbeat. For other commands shareCommand is ignored.
        /// </summary>
        private static byte[] BuildPacket(ushort command, object value, byte shareCommand)
		{
			byte[] serialized = (value == null) ? null : BsonHelper.Serialize(value);
            int packetHeaderSize = (command == (ushort)Command.EvtShare) ? 5 : 4;
            // The length field counts the header as well as the body.
            ushort packetSize = (ushort)((serialized == null) ? packetHeaderSize : serialized.Length + packetHeaderSize);
            byte[] packet = new byte[packetSize];
            if (packet == null)
                return null;
			
			BitConverterEx.GetBytes(packet, 0, packetSize);
			BitConverterEx.GetBytes(packet, 2, command);
            if (packetHeaderSize == 5)
                packet[4] = shareCommand;

			if (serialized != null)
				Buffer.BlockCopy(serialized, 0, packet, packetHeaderSize, serialized.Length);

			return packet;
		}

        /// <summary>
        /// TCPNetwork.Awake calls this and quits the app when it returns false.
        /// </summary>
        public static bool Ready()
        {
            _reqJoin = new ReqJoin();
            _reqTeamJoin = new ReqTeamJoin();

            if (_reqJoin == null)
                return false;

            if (_reqTeamJoin == null)
                return false;

            return true;
        }

        /// <summary>
        /// After this, the join, team-join and share sends need Ready again, since they write into
        /// the objects nulled here.
        /// </summary>
        public static void Cleanup()
        {
            _reqPvPJoin = null;
            _reqTeamJoin = null;
            _reqJoin = null;
        }

        /// <summary>
        /// Header-only packet. TCPNetwork.Update sends it every 10 seconds in lobby mode and
        /// disconnects when this returns false.
        /// </summary>
        public static bool SendReqHeartBeat()
        {
			byte[] packet = BuildPacket((ushort)Command.ReqHeartBeat, null, 0);
			if (packet == null)
				return false;
			
			TCPNetwork.Instance.Send(packet, packet.Length);
			packet = null;

			return true;
		}

        /// <summary>
        /// Returns true once the packet is handed to Send; nothing here waits for the ResJoin
        /// reply.
        /// </summary>
        public static bool SendReqJoin(int chapterId, int stageId, bool bCreate, NetworkPlayerInfo networkPlayerInfo)
		{
			_reqJoin.chapterId = chapterId;
			_reqJoin.stageId = stageId;
			_reqJoin.isCreate = bCreate;
			_reqJoin.brief = networkPlayerInfo;
		    _reqJoin.srl = UserGoodsInfo.ServerIndex;
		    _reqJoin.nickName = UserGoodsInfo.Nickname;
		    _reqJoin.level = networkPlayerInfo.Level;
		    _reqJoin.playerIndex = networkPlayerInfo.Index;

			byte[] packet = BuildPacket((ushort)Command.ReqJoin, _reqJoin, 0);
			if (packet == null)
				return false;
			
			TCPNetwork.Instance.Send(packet, packet.Length);
			packet = null;
			
			return true;
		}

        public static bool SendReqTeamJoin(long roomId, int chapterId, int stageId, bool bCreate, NetworkPlayerInfo networkPlayerInfo)
        {
            _reqTeamJoin.roomId = roomId;
            _reqTeamJoin.chapterId = chapterId;
            _reqTeamJoin.stageId = stageId;
            _reqTeamJoin.isCreate = bCreate;
            _reqTeamJoin.brief = networkPlayerInfo;
            _reqTeamJoin.srl = UserGoodsInfo.ServerIndex;
            _reqTeamJoin.nickName = UserGoodsInfo.Nickname;
            _reqTeamJoin.level = networkPlayerInfo.Level;
            _reqTeamJoin.playerIndex = networkPlayerInfo.Index;

            byte[] packet = BuildPacket((ushort)Command.ReqTeamJoin, _reqTeamJoin, 0);
            if (packet == null)
                return false;

            TCPNetwork.Instance.Send(packet, packet.Length);
            packet = null;

            return true;
        }

        /// <summary>
        /// Unlike the other join sends, this allocates a new request on each call, so it does not
        /// depend on Ready.
        /// </summary>
        public static bool SendReqPvPJoin(long srl, int rank, int rankPoint, bool bMatching, NetworkPlayerInfo networkPlayerInfo)
        {
            _reqPvPJoin = new ReqPvPJoin();

            _reqPvPJoin.uid = srl;
            _reqPvPJoin.rank = rank;
            _reqPvPJoin.rankPoint = rankPoint;
            _reqPvPJoin.isMatch = bMatching;
            _reqPvPJoin.brief = networkPlayerInfo;
            _reqPvPJoin.locale = Sharing.Locale;

            byte[] packet = BuildPacket((ushort)Command.ReqPvPJoin, _reqPvPJoin, 0);
            if (packet == null)
                return false;

            TCPNetwork.Instance.Send(packet, packet.Length);
            packet = null;

            return true;
        }

        /// <summary>
        /// ReqReady and ReqPvPReady have no body, so the command number alone is the message.
        /// </summary>
        public static bool SendReqReady()
        {
            byte[] packet = BuildPacket((ushort)Command.ReqReady, null, 0);
            if (packet == null)
                return false;

            TCPNetwork.Instance.Send(packet, packet.Length);
            packet = null;

            return true;
        }

        public static bool SendReqPvPReady()
        {
            byte[] packet = BuildPacket((ushort)Command.ReqPvPReady, null, 0);
            if (packet == null)
                return false;

            TCPNetwork.Instance.Send(packet, packet.Length);
            packet = null;

            return true;
        }

        /// <summary>
        /// Stores the new brief in _reqJoin, then sends only that brief as the body under EvtShare
        /// with share byte 0, which gives a 5-byte header.
        /// </summary>
        public static bool SendCharChanged(NetworkPlayerInfo networkPlayerInfo)
        {
            _reqJoin.brief = networkPlayerInfo;

            byte[] packet = BuildPacket((ushort)Command.EvtShare, _reqJoin.brief, 0);
            if (packet == null)
                return false;

            TCPNetwork.Instance.Send(packet, packet.Length);
            packet = null;

            return true;
        }
	}
}
