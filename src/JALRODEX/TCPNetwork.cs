/*
 * Runs the game's TCP connection as a Unity component. Awake readies BsonHelper and the lobby and
 * P2P protocol and analyzer statics, quitting the app if a checked step fails, and only then
 * publishes the singleton. Received frames go to the lobby analyzer until its Analyze returns
 * false, and after that to the P2P analyzer. Lobby mode also drives a heartbeat every 10 seconds.
 */
using UnityEngine;
using System;

namespace JALRODEX
{
	public class TCPNetwork : NetworkManager
	{
		public const int PvPPort = 4000;

		private static TCPNetwork _instance;
		private bool _bLobby;
		private float _pingDestTime;
        private OnWhateverDelegate OnConnectingCompleted;

		public TCPNetwork()
		{
		}

		public static TCPNetwork Instance
		{
			get
			{
				return _instance;
			}
		}

		public OnWhateverDelegate OnConnectingCompletedCallback
		{
			set
			{
				OnConnectingCompleted = value;
			}
		}

		protected new void Awake()
		{
			base.Awake();

			if (!BsonHelper.Ready())
			{
				AppHelper.Quit();
				return;
			}

			TCPP2PProtocol.Ready();
			if (!TCPP2PAnalyzer.Ready(4096))
			{
				AppHelper.Quit();
				return;
			}

			if (!TCPLobbyProtocol.Ready())
			{
				AppHelper.Quit();
				return;
			}

			if (!TCPLobbyAnalyzer.Ready(4096))
			{
				AppHelper.Quit();
				return;
			}
			
			_instance = this;

			_instance.HostName = NetworkURLHolder.RealTimeServerURL;
            Debug.Log(_instance.HostName);

			OpenLog();
		}

		/// <summary>
		/// Uses real time, so the heartbeat interval ignores Time.timeScale. The next ping is
		/// rescheduled even after a failed send.
		/// </summary>
		protected new void Update()
		{
			if (_socket != null && _socket.Connected && _bLobby && Time.realtimeSinceStartup >= _pingDestTime)
			{
				if (!TCPLobbyProtocol.SendReqHeartBeat())
				{
					Disconnect(true);
					OnUnnaturalDisconnected();
				}
				
				SetPingDestTime();
			}
			
			base.Update();
		}

		protected new void OnDestroy()
		{
			base.OnDestroy();
			
			// Tears down in the reverse order of Awake, with BsonHelper last.
			TCPLobbyAnalyzer.Cleanup();
			TCPLobbyProtocol.Cleanup();
			TCPP2PAnalyzer.Cleanup();
			TCPP2PProtocol.Cleanup();
			BsonHelper.Cleanup();
			
			CloseLog();
			
			_instance = null;
		}

		private void SetPingDestTime()
		{
			_pingDestTime = Time.realtimeSinceStartup + 10.0f;
		}

		/// <summary>
		/// Every new connection starts in lobby mode.
		/// </summary>
		protected override void OnConnected()
		{
			_bLobby = true;

			SetPingDestTime();

            if (OnConnectingCompleted != null)
                OnConnectingCompleted();
        }

        protected override void OnUnnaturalDisconnected()
        {
            if (BattleManager.Instance != null)
                BattleManager.Instance.OnUnnaturalDisconnect(Sharing.MyPlayerSelf.NetworkInfo.SessId);
        }

        protected override void OnReceived()
		{
			// The target buffer is chosen again for each frame. A later frame in the same batch as
			// the one that ends lobby mode therefore already goes to the P2P analyzer.
			while (_recvBuf.ReadCompleteData(_bLobby ? TCPLobbyAnalyzer.Buffer : TCPP2PAnalyzer.Buffer) > 0)
			{
				if (_bLobby)
                    _bLobby = TCPLobbyAnalyzer.Analyze();
				else
					TCPP2PAnalyzer.Analyze();
			}
		}
	}
}
