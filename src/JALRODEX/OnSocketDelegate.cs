using SocketIO;

namespace JALRODEX
{
	/// <summary>
	/// Handler of one Socket.IO event or in-game packet.
	/// </summary>
	public delegate void OnSocketDelegate(SocketIOEvent e);
}
