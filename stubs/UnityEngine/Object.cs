// Part of the stand-in for the Unity engine: Object with Unity's null semantics, Instantiate, Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized]
		internal bool _destroyed;
		private string _name;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o._destroyed;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj)
			{
				Frame._destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			Frame.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Here a child object marks its root as kept. Unity, given an object that is not a
			// root, only logs a warning and keeps nothing.
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go)
			{
				go.transform.root.gameObject._dontDestroy = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Frame._gameObjects.ToArray())
			{
				if (!go.activeInHierarchy || go._isAsset)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				found.AddRange(go._components.Where(type.IsInstanceOfType));
			}
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, false, null);
		}

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			return Clone(original, parent, worldPositionStays, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, null, true, new KeyValuePair<Vector3, Quaternion>(position, rotation));
		}

		private static Object Clone(Object original, Transform parent, bool worldPositionStays, KeyValuePair<Vector3, Quaternion>? place)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// Anything that is neither a GameObject nor a component is copied shallowly here,
				// so its lists and other reference fields stay shared with the original. Unity
				// copies such objects through serialization.
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(source, map);
			foreach (KeyValuePair<object, object> pair in map.ToArray())
			{
				if (pair.Key is Component component)
				{
					CopyFields(component, pair.Value, component.GetType(), map);
				}
			}
			root.name = source.name + "(Clone)";
			Transform t = root.transform;
			Transform from = source.transform;
			if (parent != null)
			{
				t.SetParentSilently(parent);
				if (worldPositionStays)
				{
					t.position = from.position;
					t.rotation = from.rotation;
				}
			}
			else if (from.parent != null && !source._isAsset)
			{
				t.localPosition = from.position;
				t.localRotation = from.rotation;
			}
			if (place.HasValue)
			{
				t.position = place.Value.Key;
				t.rotation = place.Value.Value;
			}
			Frame.Refresh(root);
			return (Object)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy._activeSelf = source._activeSelf;
			map[source] = copy;
			foreach (Component c in source._components)
			{
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc._gameObject = copy;
				copy._components.Add(cc);
				map[c] = cc;
			}
			copy.Register();
			foreach (Transform child in source.transform._children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform._parent = copy.transform;
				copy.transform._children.Add(childCopy.transform);
			}
			return copy;
		}

		// Copies what Unity would serialize: public or [SerializeField] fields of the game's types, every field of
		// the engine's own types but the [NonSerialized] links; references into the copied tree point at the copies.
		private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly && !engine || !engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || typeof(Delegate).IsAssignableFrom(f.FieldType) && !engine)
					{
						continue;
					}
					object value = CopyValue(f.GetValue(from), map, 0, engine);
					if (value != Skip)
					{
						f.SetValue(to, value);
					}
				}
			}
		}

		private static readonly object Skip = new object();

		private static object CopyValue(object value, Dictionary<object, object> map, int depth, bool engine)
		{
			// A listener on an object of the copied tree (an inspector-set call) calls the copy.
			if (value is Delegate call && call.Target is Object target && map.TryGetValue(target, out object callee))
			{
				return Delegate.CreateDelegate(call.GetType(), callee, call.Method);
			}
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Delegate)
			{
				return value;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out object copy) ? copy : o;
			}
			if (depth > 10)
			{
				return Skip;
			}
			Type type = value.GetType();
			if (value is Array array)
			{
				Array result = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object item = CopyValue(array.GetValue(i), map, depth + 1, engine);
					result.SetValue(item == Skip ? null : item, i);
				}
				return result;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList result = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object copy = CopyValue(item, map, depth + 1, engine);
					result.Add(copy == Skip ? null : copy);
				}
				return result;
			}
			if (type.IsValueType)
			{
				return value;
			}
			if (!engine && !type.IsSerializable)
			{
				return Skip;
			}
			object clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsNotSerialized)
					{
						object item = CopyValue(f.GetValue(value), map, depth + 1, engine);
						if (item != Skip)
						{
							f.SetValue(clone, item);
						}
					}
				}
			}
			return clone;
		}
	}
}
