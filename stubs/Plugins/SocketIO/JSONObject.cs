// Stand-in for JSONObject (the JSON class shipped with SocketIO for Unity): a JSON value kept as a Newtonsoft.Json JToken.
// Numbers with no fraction print without one ("5", not "5.0"), so int.Parse of a field's ToString works.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	private JToken _token;

	public JSONObject()
	{
		_token = new JObject();
	}

	public JSONObject(string json)
	{
		_token = JToken.Parse(json);
		JContainer container = _token as JContainer;
		foreach (JToken token in container != null ? container.DescendantsAndSelf() : new[] { _token })
		{
			JValue value = token as JValue;
			if (value != null && value.Type == JTokenType.Float)
				value.Value = Number(value.Value<double>()).Value;
		}
	}

	private JSONObject(JToken token)
	{
		_token = token;
	}

	public static JSONObject Create(string json)
	{
		return new JSONObject(json);
	}

	public float n
	{
		get { return _token.Value<float>(); }
	}

	public float f
	{
		get { return _token.Value<float>(); }
	}

	public bool b
	{
		get { return _token.Value<bool>(); }
	}

	public void AddField(string name, bool value)
	{
		Add(name, new JValue(value));
	}

	public void AddField(string name, int value)
	{
		Add(name, new JValue(value));
	}

	public void AddField(string name, long value)
	{
		Add(name, new JValue(value));
	}

	public void AddField(string name, float value)
	{
		Add(name, Math.Floor(value) == value ? Number(value) : new JValue(value));
	}

	public void AddField(string name, string value)
	{
		Add(name, new JValue(value));
	}

	public void AddField(string name, JSONObject value)
	{
		Add(name, value == null ? JValue.CreateNull() : value._token.DeepClone());
	}

	// The field's value, or null when this is no object or has no such field.
	public JSONObject GetField(string name)
	{
		JObject obj = _token as JObject;
		JToken value;
		if (obj == null || !obj.TryGetValue(name, out value))
			return null;
		return new JSONObject(value);
	}

	public void Clear()
	{
		_token = new JObject();
	}

	public override string ToString()
	{
		return _token.ToString(Formatting.None);
	}

	internal JToken Token
	{
		get { return _token; }
	}

	internal static JSONObject FromToken(JToken token)
	{
		return new JSONObject(token);
	}

	private void Add(string name, JToken value)
	{
		if (!(_token is JObject))
			_token = new JObject();
		((JObject)_token)[name] = value;
	}

	private static JValue Number(double value)
	{
		if (Math.Floor(value) == value && Math.Abs(value) < 9e15)
			return new JValue((long)value);
		return new JValue(value);
	}
}
