// Stand-in for SocketIO for Unity's SocketIOEvent: an event's name and its JSON data (null when it came without data).
namespace SocketIO
{
	public class SocketIOEvent
	{
		public string name;
		public JSONObject data;

		public SocketIOEvent(string name, JSONObject data)
		{
			this.name = name;
			this.data = data;
		}
	}
}
