/*
 * Singleton MonoBehaviour that owns the Socket.IO connection for lobby and in-game traffic. Awake
 * takes the SocketIOComponent from the object named "SocketNetwork(Clone)", binds event names to
 * the analyzer handlers, starts a heartbeat coroutine and keeps the object alive across scenes.
 * The room id, chapter id and socket id are static and shared with the protocol and analyzer
 * classes. They are set after a join, and DisConnect resets the room and chapter ids, but not
 * socketId. Helper methods convert vectors, quaternions and transforms to and from JSONObject
 * through Json.NET.
 */
using UnityEngine;
using SocketIO;
using Newtonsoft.Json;
using System.Collections;
using JALRODEX;

public class SocketNetwork : MonoBehaviour
{
	public const int Port = 3000;

	private static SocketNetwork _instance;
	private SocketIOComponent io;

	public static SocketNetwork Instance { get { return _instance; } }
	public static bool isForeground = true;
	
	private static long roomId = 0;
	public static long RoomId 
	{ 
		get { return roomId; } 
	}

	public static void ResetRoomId()
	{
		roomId = 0;
	}

	public static void SetRoomId(long newRoomId)
	{
		roomId = newRoomId;

	}

	private static int chapterId = 0;
	public static int ChapterId
	{ 
		get { return chapterId; } 
	}
	
	public static void ResetChapterId()
	{
		chapterId = 0;
	}
	
	public static void SetChapterId(int newChapterId)
	{
		chapterId = newChapterId;
		
	}
	
	public static string socketId = string.Empty;

	void Awake()
	{
		// GameObject.Find matches this exact name; if no such object exists, it returns null and
		// the GetComponent call below throws before any handler is bound.
		var go = GameObject.Find("SocketNetwork(Clone)");

		_instance = this;
		_instance.io = go.GetComponent<SocketIOComponent>();

		_instance.io.On("OnResJoin", SocketLobbyAnalyzer.OnResJoin);
		_instance.io.On("OnEvtReady", SocketLobbyAnalyzer.OnEvtReady);
		_instance.io.On("OnEvtStart", SocketLobbyAnalyzer.OnEvtStart);
		_instance.io.On("OnEvtOut", SocketLobbyAnalyzer.OnEvtOut);
		_instance.io.On("OnEvtJoin", SocketLobbyAnalyzer.OnEvtJoin);
		_instance.io.On("OnResHelp", SocketLobbyAnalyzer.OnResHelp);
		_instance.io.On("InGame", SocketP2PAnalyzer.OnPacket);

		StartCoroutine("SendHeartBeat");

		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// DisConnect runs first and zeroes RoomId and ChapterId, so after a reconnect the client holds
	/// no room, while socketId keeps its old value.
	/// </summary>
	public void Reconnect()
	{
		DisConnect();
		Connect();
	}
	
	public void Connect()
	{
		if (!_instance.io.IsConnected)
		{
			_instance.io.Connect();
		}
	}

	System.Collections.IEnumerator SendHeartBeat()
	{
		// Emits "heartbeat" every 2 seconds. Once isForeground turns false the loop exits, and
		// nothing in this class starts it again.
		while (_instance.io != null && isForeground)
		{
			_instance.io.Emit("heartbeat");
			yield return new WaitForSeconds(2.0f);
		}
	}

	public void DisConnect()
	{
		UnityEngine.Debug.Log("DisConnect !!");

		_instance.io.Close();
		ResetRoomId();
		ResetChapterId();
	}

	void OnDestroy()
	{
		UnityEngine.Debug.Log("Socket Network OnDestroy");

		if (_instance.io.IsConnected)
		{
			DisConnect();
		}
	}
	
	public void Emit(JSONObject json, string name = "data")
	{
		// Only the "InGame" event gets the current roomId appended here; lobby requests add roomId
		// themselves.
		if (name == "InGame")
		{
			json.AddField("roomId", roomId);
		}

		io.Emit(name, json);

		// Clearing empties the caller's object, so a JSONObject cannot be resent and its text must
		// be read before this call.
		json.Clear();
	}
	
	public static JSONObject SerializeObjectToJson(object obj)
	{
		string packet = JsonConvert.SerializeObject(obj);
		JSONObject json = new JSONObject(packet);

		return json;
	}
	
	public class P2PVector3
	{
		public float x;
		public float y;
		public float z;
		
		public P2PVector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public P2PVector3(Vector3 vector)
		{
			x = vector.x;
			y = vector.y;
			z = vector.z;
		}
		
		public Vector3 Convert()
		{
			return new Vector3(x, y, z);
		}
	}
	
	public static JSONObject SerializeVector3ToJsonString(Vector3 vector)
	{
		string packet = JsonConvert.SerializeObject(new P2PVector3(vector));
		JSONObject json = new JSONObject(packet);
		
		return json;
	}

	public static JSONObject SerializeTransformToJsonString(Transform t)
	{
		// 트랜스폼 버퍼도 보정 값이 들어가야 하기 때문에 해주고...
		Vector3 vec3 = t.position;
		// Height is dropped, and the y slot carries the yaw instead. For example, position (4, 2,
		// 7) with yaw 90 is sent as x 4, y 90, z 7.
		vec3.y = t.eulerAngles.y;
		
		string packet = JsonConvert.SerializeObject(new P2PVector3(vec3));
		JSONObject json = new JSONObject(packet);
		
		return json;
	}
	
	public class P2PQuaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;
		
		public P2PQuaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
		
		public P2PQuaternion(Quaternion quaternion)
		{
			x = quaternion.x;
			y = quaternion.y;
			z = quaternion.z;
			w = quaternion.w;
		}
		
		public Quaternion Convert()
		{
			return new Quaternion(x, y, z, w);
		}
	}
	
	public static JSONObject SerializeQuaternionToJsonString(Quaternion quater)
	{
		string packet = JsonConvert.SerializeObject(new P2PQuaternion(quater));
		JSONObject json = new JSONObject(packet);
		
		return json;
	}

	/// <summary>
	/// Reverses SerializeVector3ToJsonString by reading x, y and z as floats; for data from
	/// SerializeTransformToJsonString, the y read back is the yaw, not the height.
	/// </summary>
	public static Vector3 DeSerializeJsonToVector3(JSONObject json)
	{
		return new Vector3(json.GetField("x").f, json.GetField("y").f, json.GetField("z").f);
	}

	public static Quaternion DeSerializeJsonToQuaterion(JSONObject json)
	{
		return new Quaternion(json.GetField("x").f, json.GetField("y").f, json.GetField("z").f, json.GetField("w").f);
	}
}
