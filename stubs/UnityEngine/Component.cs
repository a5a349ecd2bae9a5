// Part of the stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized]
		internal GameObject _gameObject;
		[NonSerialized]
		internal bool _awoken;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }

		public override string name
		{
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public string tag
		{
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;
		[NonSerialized]
		internal bool _enabledState;
		[NonSerialized]
		internal bool _started;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					if (_gameObject != null)
					{
						Frame.Refresh(_gameObject, this);
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Only stored. Nothing in this stub reads it, and OnGUI is never sent, whereas in Unity
		/// false skips the layout pass for OnGUI.
		/// </summary>
		public bool useGUILayout { get; set; } = true;
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Frame.FindMethod(GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
			return StartCoroutine((IEnumerator)method.Invoke(this, args), methodName);
		}

		private Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (!_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine, methodName);
			Frame._coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Frame.StopCoroutines(c => c._owner == this && c._routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Frame.StopCoroutines(c => c == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Frame.StopCoroutines(c => c._owner == this && c._methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Frame.StopCoroutines(c => c._owner == this);
		}

		public void Invoke(string methodName, float time)
		{
			Frame._invokes.Add(new Frame.Invocation { Owner = this, Method = methodName, Due = Time.time + time });
		}

		public void CancelInvoke()
		{
			Frame._invokes.RemoveAll(i => i.Owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			Frame._invokes.RemoveAll(i => i.Owner == this && i.Method == methodName);
		}
	}
}
