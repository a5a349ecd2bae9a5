// Part of the stand-in for the Unity engine: GameObject with its components, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _isAsset;
		internal bool _dontDestroy;

		public GameObject()
			: this("New Game Object")
		{
		}

		public GameObject(string name)
			: this(name, true)
		{
			_components.Add(new Transform { _gameObject = this });
			Register();
		}

		public GameObject(string name, params Type[] components)
			: this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool bare)
		{
			this.name = name;
			tag = "Untagged";
		}

		internal void Register()
		{
			Frame._gameObjects.Add(this);
		}

		/// <summary>
		/// Any string is accepted, whereas Unity throws when the tag has not been defined in the
		/// tag manager.
		/// </summary>
		public string tag { get; set; }
		/// <summary>
		/// Stored without any check, whereas Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)_components[0]; } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t._parent)
				{
					if (!t.gameObject._activeSelf)
					{
						return false;
					}
				}
				return !_destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf != value)
			{
				_activeSelf = value;
				Frame.Refresh(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
			{
				if (typeof(Component).IsAssignableFrom(require.m_Type0) && GetComponent(require.m_Type0) == null)
				{
					AddComponent(require.m_Type0);
				}
			}
			if (componentType == typeof(RectTransform))
			{
				if (transform is RectTransform existing)
				{
					return existing;
				}
				RectTransform rect = new RectTransform();
				rect.TakeOver(transform);
				_components[0] = rect;
				return rect;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c._gameObject = this;
			_components.Add(c);
			Frame.Refresh(this, c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
		}

		public Component GetComponent(string type)
		{
			return _components.FirstOrDefault(c => !c._destroyed && c.GetType().Name == type);
		}

		public T[] GetComponents<T>()
		{
			return _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Collect(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return Collect(type, false).Cast<Component>().ToArray();
		}

		private List<object> Collect(Type type, bool includeInactive)
		{
			List<object> found = new List<object>();
			CollectInto(found, type, includeInactive);
			return found;
		}

		private void CollectInto(List<object> found, Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			found.AddRange(_components.Where(c => !c._destroyed && type.IsInstanceOfType(c)));
			foreach (Transform child in transform._children.ToArray())
			{
				child.gameObject.CollectInto(found, type, includeInactive);
			}
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in _components.ToArray())
				{
					received |= c is MonoBehaviour && Frame.Send(c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Frame._gameObjects.ToArray())
			{
				if (go._isAsset || !go.activeInHierarchy)
				{
					continue;
				}
				if (name.Contains('/'))
				{
					string path = name.TrimStart('/');
					int slash = path.IndexOf('/');
					if (go.transform._parent == null && go.name == path.Substring(0, slash))
					{
						Transform found = go.transform.Find(path.Substring(slash + 1));
						if (found != null && found.gameObject.activeInHierarchy)
						{
							return found.gameObject;
						}
					}
				}
				else if (go.name == name)
				{
					return go;
				}
			}
			return null;
		}
	}
}
