// Part of the stand-in for the Unity engine: the frame loop (messages, coroutines, Invoke, destroys, scene loads).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal readonly string _methodName;
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		private object _wait;
		private float _resumeAt;
		private int _frame;
		internal bool _done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			_owner = owner;
			_routine = routine;
			_methodName = methodName;
			_stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (_wait is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame || Time.frameCount <= _frame)
			{
				return false;
			}
			if (_wait is WaitForSeconds)
			{
				return Time.time >= _resumeAt;
			}
			// Any other yielded value, an AsyncOperation included, resumes on the next frame,
			// whereas Unity holds the coroutine until the operation has finished.
			return !(_wait is Coroutine inner) || inner._done;
		}

		internal void Advance()
		{
			while (!_done)
			{
				if (_stack.Count == 0)
				{
					_done = true;
					return;
				}
				IEnumerator top = _stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					_done = true;
					return;
				}
				if (!moved)
				{
					_stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					_stack.Push(nested);
					continue;
				}
				_wait = current;
				_frame = Time.frameCount;
				if (current is WaitForSeconds seconds)
				{
					_resumeAt = Time.time + seconds._seconds;
				}
				return;
			}
		}
	}

	internal static class Frame
	{
		internal sealed class Invocation
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Due;
		}

		internal static readonly List<GameObject> _gameObjects = new List<GameObject>();
		internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> _invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly ConcurrentQueue<Action> _posts = new ConcurrentQueue<Action>();
		internal static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		internal static string _pendingScene;
		internal static string _loadedScene = "";
		internal static bool _quit;
		private static int _building;
		private static GameObject _assetHolder;

		internal static void Reset()
		{
			// OnDestroy may make new objects (a singleton asked for on the way out): those go too.
			for (int pass = 0; pass < 8 && _gameObjects.Exists(go => !go._destroyed); pass++)
			{
				foreach (GameObject go in _gameObjects.ToArray())
				{
					if (go.transform._parent == null && !go._destroyed)
					{
						DestroyNow(go);
					}
				}
			}
			_gameObjects.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_destroyQueue.Clear();
			_posts.Clear();
			_scenes.Clear();
			_pendingScene = null;
			_loadedScene = "";
			_quit = false;
			_building = 0;
			_assetHolder = null;
			Input._keyFrames.Clear();
			Input._mouseDownFrame = Input._mouseUpFrame = -1;
		}

		internal static void Step(float step)
		{
			while (_posts.TryDequeue(out Action action))
			{
				Guard(action);
			}
			Time._unscaledDeltaTime = step;
			Time._realtime += step;
			Time._deltaTime = step * Time.timeScale;
			Time._time += Time._deltaTime;
			Time._frameCount++;
			if (Time._frameCount == 1)
			{
				Broadcast("OnApplicationFocus", true, false);
			}
			foreach (MonoBehaviour b in Live())
			{
				if (b._enabledState && !b._started && !b._destroyed)
				{
					b._started = true;
					Send(b, "Start", null);
				}
			}
			// Each frame only Update and LateUpdate are broadcast, plus OnApplicationFocus on the
			// first frame. FixedUpdate and OnGUI, which Unity also calls, are never sent.
			Broadcast("Update");
			foreach (GameObject go in _gameObjects.ToArray())
			{
				if (!go._destroyed && !go._isAsset && go.activeInHierarchy)
				{
					foreach (ITicked t in go._components.OfType<ITicked>().ToArray())
					{
						if (!(t is Behaviour b) || b._enabledState)
						{
							t.Tick(Time.deltaTime);
						}
					}
				}
			}
			foreach (Invocation i in _invokes.ToArray())
			{
				if (!i.Owner)
				{
					_invokes.Remove(i);
				}
				else if (Time.time >= i.Due && _invokes.Contains(i))
				{
					_invokes.Remove(i);
					Send(i.Owner, i.Method, null);
				}
			}
			RunCoroutines(false);
			Broadcast("LateUpdate");
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> pair in _destroyQueue.ToArray())
			{
				if (Time.time >= pair.Value)
				{
					_destroyQueue.Remove(pair);
					DestroyNow(pair.Key);
				}
			}
			_gameObjects.RemoveAll(go => go._destroyed);
			if (_pendingScene != null)
			{
				string scene = _pendingScene;
				_pendingScene = null;
				LoadScene(scene);
			}
		}

		private static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in _gameObjects.ToArray())
			{
				if (!go._destroyed && !go._isAsset)
				{
					list.AddRange(go._components.OfType<MonoBehaviour>());
				}
			}
			return list;
		}

		internal static void Broadcast(string message, object arg = null, bool startedOnly = true)
		{
			foreach (MonoBehaviour b in Live())
			{
				if (b._enabledState && (b._started || !startedOnly) && !b._destroyed)
				{
					Send(b, message, arg);
				}
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (!c._done && c.Ready(endOfFrame))
				{
					c.Advance();
				}
			}
			_coroutines.RemoveAll(c => c._done);
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in _coroutines)
			{
				if (match(c))
				{
					c._done = true;
				}
			}
		}

		internal static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (!_methods.TryGetValue((type, name), out MethodInfo found))
			{
				for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
				}
				_methods[(type, name)] = found;
			}
			return found;
		}

		// Calls a message by name as Unity does (any visibility); a returned IEnumerator runs as a coroutine.
		internal static bool Send(Component target, string name, object arg)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null)
			{
				return false;
			}
			ParameterInfo[] parameters = method.GetParameters();
			try
			{
				object result = method.Invoke(target, parameters.Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator routine && target is MonoBehaviour mb && mb._gameObject.activeInHierarchy)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		// Brings the components of an object (and its children) in line with its activation: Awake, OnEnable, OnDisable.
		internal static void Refresh(GameObject go, Component only = null)
		{
			if (_building > 0 || go._destroyed)
			{
				return;
			}
			foreach (Component c in only != null ? new[] { only } : go._components.ToArray())
			{
				if (!c._awoken && go.activeInHierarchy && !c._destroyed)
				{
					c._awoken = true;
					Send(c, "Awake", null);
				}
				if (!(c is Behaviour b) || b._destroyed)
				{
					continue;
				}
				bool want = go.activeInHierarchy && b.enabled && !b._destroyed;
				if (want && !b._enabledState)
				{
					b._enabledState = true;
					Send(b, "OnEnable", null);
				}
				else if (!want && b._enabledState)
				{
					b._enabledState = false;
					Send(b, "OnDisable", null);
				}
				if (!go.activeInHierarchy && b is MonoBehaviour mb)
				{
					StopCoroutines(r => r._owner == mb);
				}
			}
			if (only == null)
			{
				foreach (Transform child in go.transform._children.ToArray())
				{
					Refresh(child.gameObject);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			if (obj is GameObject go)
			{
				List<GameObject> all = new List<GameObject>();
				Collect(go, all);
				foreach (Behaviour b in all.SelectMany(g => g._components).OfType<Behaviour>().ToArray())
				{
					if (b._enabledState)
					{
						b._enabledState = false;
						Send(b, "OnDisable", null);
					}
				}
				foreach (Component c in all.SelectMany(g => g._components).ToArray())
				{
					DestroyComponent(c);
				}
				foreach (GameObject g in all)
				{
					g._destroyed = true;
				}
				go.transform.SetParentSilently(null);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b && b._enabledState)
				{
					b._enabledState = false;
					Send(b, "OnDisable", null);
				}
				DestroyComponent(c);
				c._gameObject._components.Remove(c);
			}
			else
			{
				obj._destroyed = true;
			}
		}

		private static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform._children)
			{
				Collect(child.gameObject, all);
			}
		}

		private static void DestroyComponent(Component c)
		{
			if (c._awoken && !c._destroyed)
			{
				Send(c, "OnDestroy", null);
			}
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(r => r._owner == mb);
				_invokes.RemoveAll(i => i.Owner == mb);
			}
			c._destroyed = true;
		}

		internal static void LoadScene(string name)
		{
			if (!_scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in _gameObjects.ToArray())
			{
				if (!go._destroyed && go.transform._parent == null && !go._dontDestroy && !go._isAsset)
				{
					DestroyNow(go);
				}
			}
			_gameObjects.RemoveAll(go => go._destroyed);
			_loadedScene = name;
			Time._levelLoadTime = Time.time;
			Build(build);
		}

		// Runs the host's builder as Unity loads a scene: every object first, then Awake and OnEnable.
		internal static void Build(Action build)
		{
			_building++;
			try
			{
				Guard(build);
			}
			finally
			{
				_building--;
			}
			foreach (GameObject go in _gameObjects.ToArray())
			{
				if (!go._destroyed && go.transform._parent == null)
				{
					Refresh(go);
				}
			}
		}

		// A prefab is kept under an inactive holder: out of the scene, never Awakened; Instantiate yields an active copy.
		internal static void AddAsset(GameObject prefab)
		{
			if (_assetHolder == null)
			{
				_assetHolder = new GameObject("[Assets]");
				_assetHolder._activeSelf = false;
				_assetHolder._dontDestroy = true;
				_assetHolder._isAsset = true;
			}
			prefab.transform.SetParentSilently(_assetHolder.transform);
			prefab._activeSelf = true;
			List<GameObject> all = new List<GameObject>();
			Collect(prefab, all);
			foreach (GameObject go in all)
			{
				go._isAsset = true;
			}
		}
	}
}
