// Stand-in for iTween (tweening plugin): Move/Rotate/Scale/Value/Shake tweens run as a component on the target over the engine's frames.
// Keys are read case-insensitively: time (default 1), delay, easetype (EaseType or its name, default easeOutExpo),
// islocal, name, position/rotation/scale/amount (a Vector3, or x/y/z), from/to (float or int; int sends ints),
// onupdate (+ onupdatetarget), oncomplete (+ oncompletetarget, oncompleteparams). Callbacks go by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInSine,
		easeOutSine,
		easeOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuint,
		easeInOutQuint,
		easeInExpo,
		easeOutExpo,
		easeInOutCirc,
		easeOutBack,
		easeInOutBack
	}

	private enum Kind
	{
		Move,
		Rotate,
		Scale,
		Value,
		ShakePosition,
		ShakeScale
	}

	private static readonly System.Random _random = new System.Random();

	private Kind _kind;
	private Hashtable _args;
	private float _time;
	private float _delay;
	private EaseType _ease;
	private bool _isLocal;
	private string _name;
	private bool _started;
	private bool _done;
	private float _elapsed;
	private Vector3 _from;
	private Vector3 _to;
	private float _fromValue;
	private float _toValue;
	private bool _intValue;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		// A trailing key with no value is dropped silently here, unlike iTween, which logs an
		// error and returns null when Hash gets an odd number of arguments.
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ShakePosition);
	}

	public static void ShakeScale(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ShakeScale);
	}

	public static void Stop(GameObject target)
	{
		StopWhere(target, tween => true);
	}

	public static void StopByName(GameObject target, string name)
	{
		StopWhere(target, tween => tween._name == name);
	}

	private static void StopWhere(GameObject target, Func<iTween, bool> match)
	{
		if (target == null)
			return;
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (!tween._done && match(tween))
			{
				tween._done = true;
				Destroy(tween);
			}
		}
	}

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null)
			return;
		// A new move, rotation or scale replaces the one still running on the same object.
		if (kind != Kind.Value)
			StopWhere(target, tween => tween._kind == kind);

		Hashtable lowered = new Hashtable();
		foreach (DictionaryEntry entry in args)
			lowered[entry.Key.ToString().ToLowerInvariant()] = entry.Value;

		iTween tween = target.AddComponent<iTween>();
		tween._kind = kind;
		tween._args = lowered;
		// Only the keys listed in the file's header are read, so speed, looptype, onstart and
		// ignoretimescale, which iTween honours, have no effect in this stub.
		tween._time = lowered.Contains("time") ? Convert.ToSingle(lowered["time"]) : 1f;
		tween._delay = lowered.Contains("delay") ? Convert.ToSingle(lowered["delay"]) : 0f;
		tween._isLocal = lowered.Contains("islocal") && (bool)lowered["islocal"];
		tween._name = lowered["name"] as string;
		tween._ease = EaseType.easeOutExpo;
		object ease = lowered["easetype"];
		if (ease is EaseType)
			tween._ease = (EaseType)ease;
		else if (ease is string)
			tween._ease = (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true);
	}

	private void Update()
	{
		if (_done)
			return;
		if (_delay > 0f)
		{
			_delay -= Time.deltaTime;
			return;
		}
		if (!_started)
			Begin();

		_elapsed += Time.deltaTime;
		float t = _time <= 0f ? 1f : Math.Min(1f, _elapsed / _time);
		Apply(t);
		if (t >= 1f)
			Finish();
	}

	private void Begin()
	{
		_started = true;
		switch (_kind)
		{
		case Kind.Move:
			_from = _isLocal ? transform.localPosition : transform.position;
			_to = ReadVector("position", _from);
			break;
		case Kind.Rotate:
			_from = _isLocal ? transform.localEulerAngles : transform.eulerAngles;
			_to = ReadVector("rotation", _from);
			// Turn the short way round on each axis.
			_to = new Vector3(_from.x + DeltaAngle(_from.x, _to.x), _from.y + DeltaAngle(_from.y, _to.y), _from.z + DeltaAngle(_from.z, _to.z));
			break;
		case Kind.Scale:
			_from = transform.localScale;
			_to = ReadVector("scale", _from);
			break;
		case Kind.Value:
			// Only numbers are tweened here, unlike iTween's ValueTo, which also animates Vector3,
			// Color and Rect values.
			_intValue = _args["from"] is int;
			_fromValue = Convert.ToSingle(_args["from"]);
			_toValue = Convert.ToSingle(_args["to"]);
			break;
		case Kind.ShakePosition:
			_from = _isLocal ? transform.localPosition : transform.position;
			_to = ReadVector("amount", Vector3.zero);
			break;
		case Kind.ShakeScale:
			_from = transform.localScale;
			_to = ReadVector("amount", Vector3.zero);
			break;
		}
	}

	// The Vector3 under key (or a Transform's position), with any of "x", "y", "z" replacing its parts.
	private Vector3 ReadVector(string key, Vector3 current)
	{
		Vector3 result = current;
		object value = _args[key];
		if (value is Vector3)
			result = (Vector3)value;
		else if (value is Transform)
			result = ((Transform)value).position;
		if (_args.Contains("x"))
			result.x = Convert.ToSingle(_args["x"]);
		if (_args.Contains("y"))
			result.y = Convert.ToSingle(_args["y"]);
		if (_args.Contains("z"))
			result.z = Convert.ToSingle(_args["z"]);
		return result;
	}

	private void Apply(float t)
	{
		float e = Ease(_ease, t);
		switch (_kind)
		{
		case Kind.Move:
			SetPosition(_from + (_to - _from) * e);
			break;
		case Kind.Rotate:
			if (_isLocal)
				transform.localRotation = Quaternion.Euler(_from + (_to - _from) * e);
			else
				transform.rotation = Quaternion.Euler(_from + (_to - _from) * e);
			break;
		case Kind.Scale:
			transform.localScale = _from + (_to - _from) * e;
			break;
		case Kind.Value:
			float value = _fromValue + (_toValue - _fromValue) * e;
			object target = _args.Contains("onupdatetarget") ? _args["onupdatetarget"] : gameObject;
			if (_args["onupdate"] is string)
				((GameObject)target).SendMessage((string)_args["onupdate"], _intValue ? (object)(int)Math.Round(value) : value, SendMessageOptions.DontRequireReceiver);
			break;
		case Kind.ShakePosition:
			SetPosition(t >= 1f ? _from : _from + Shake(1f - t));
			break;
		case Kind.ShakeScale:
			transform.localScale = t >= 1f ? _from : _from + Shake(1f - t);
			break;
		}
	}

	private void SetPosition(Vector3 position)
	{
		if (_isLocal)
			transform.localPosition = position;
		else
			transform.position = position;
	}

	// A random offset within the shake amount, shrinking as the tween runs out.
	private Vector3 Shake(float left)
	{
		return new Vector3(Spread(_to.x) * left, Spread(_to.y) * left, Spread(_to.z) * left);
	}

	private static float Spread(float amount)
	{
		return (float)(_random.NextDouble() * 2.0 - 1.0) * amount;
	}

	// The step from one angle to another the short way round, in -180..180.
	private static float DeltaAngle(float from, float to)
	{
		float delta = (to - from) % 360f;
		if (delta > 180f)
			delta -= 360f;
		else if (delta < -180f)
			delta += 360f;
		return delta;
	}

	private void Finish()
	{
		_done = true;
		Destroy(this);
		if (_args["oncomplete"] is string)
		{
			GameObject target = _args.Contains("oncompletetarget") ? (GameObject)_args["oncompletetarget"] : gameObject;
			target.SendMessage((string)_args["oncomplete"], _args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	private static float Ease(EaseType ease, float t)
	{
		const float back = 1.70158f;
		const float backInOut = back * 1.525f;
		switch (ease)
		{
		case EaseType.easeInSine:
			return 1f - (float)Math.Cos(t * Math.PI / 2);
		case EaseType.easeOutSine:
			return (float)Math.Sin(t * Math.PI / 2);
		case EaseType.easeOutQuad:
			return 1f - (1f - t) * (1f - t);
		case EaseType.easeInCubic:
			return t * t * t;
		case EaseType.easeOutCubic:
			return 1f - (float)Math.Pow(1f - t, 3);
		case EaseType.easeInOutCubic:
			return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
		case EaseType.easeInQuart:
			return t * t * t * t;
		case EaseType.easeOutQuint:
			return 1f - (float)Math.Pow(1f - t, 5);
		case EaseType.easeInOutQuint:
			return t < 0.5f ? 16f * (float)Math.Pow(t, 5) : 1f - (float)Math.Pow(2f - 2f * t, 5) / 2f;
		case EaseType.easeInExpo:
			return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
		case EaseType.easeOutExpo:
			return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		case EaseType.easeInOutCirc:
			return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f : ((float)Math.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
		case EaseType.easeOutBack:
			return 1f + (back + 1f) * (float)Math.Pow(t - 1f, 3) + back * (t - 1f) * (t - 1f);
		case EaseType.easeInOutBack:
			return t < 0.5f
				? 4f * t * t * ((backInOut + 1f) * 2f * t - backInOut) / 2f
				: ((2f * t - 2f) * (2f * t - 2f) * ((backInOut + 1f) * (2f * t - 2f) + backInOut) + 2f) / 2f;
		default:
			return t;
		}
	}
}
