// Stand-in for the game's real-time server: team battle rooms on a Socket.IO-style WebSocket (SocketRelay) and PvP over TCP (PvPRelay).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
	public class Relay
	{
		// The game's SocketNetwork.Port and TCPNetwork.PvPPort; the host is the address list's realtime_server_url.
		public const int SocketPort = 3000;
		public const int PvPPort = 4000;

		public readonly SocketRelay TeamRooms;
		private readonly TcpListener _socketListener;
		private readonly TcpListener _pvpListener;

		private Relay(IPAddress address)
		{
			PvPRelay pvp = new PvPRelay();
			TeamRooms = new SocketRelay(pvp);
			_socketListener = Listen(new IPEndPoint(address, SocketPort), TeamRooms.Serve);
			_pvpListener = Listen(new IPEndPoint(address, PvPPort), pvp.Serve);
		}

		// Listens on the host's first IPv4 address, as the game's NetworkManager connects to it.
		public static Relay Start(string host)
		{
			return new Relay(Array.Find(Dns.GetHostAddresses(host), a => a.AddressFamily == AddressFamily.InterNetwork));
		}

		public void Stop()
		{
			_socketListener.Stop();
			_pvpListener.Stop();
		}

		private static TcpListener Listen(IPEndPoint endPoint, Func<TcpClient, Task> serve)
		{
			TcpListener listener = new TcpListener(endPoint);
			listener.Start();
			Task.Run(async () =>
			{
				while (true)
				{
					TcpClient client;
					try
					{
						client = await listener.AcceptTcpClientAsync();
					}
					catch (Exception)
					{
						return;
					}
					client.NoDelay = true;
					_ = Task.Run(() => serve(client));
				}
			});
			return listener;
		}
	}
}
