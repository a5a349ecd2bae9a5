// Part of the stand-in for the Unity engine: the Transform and RectTransform hierarchy with real math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized]
		internal Transform _parent;
		[NonSerialized]
		internal List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		public Vector3 localPosition
		{
			get { return GetLocalPosition(); }
			set { SetLocalPosition(value); }
		}

		internal virtual Vector3 GetLocalPosition() { return _localPosition; }
		internal virtual void SetLocalPosition(Vector3 value) { _localPosition = value; }

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = Quaternion.Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localPosition + _localRotation * Vector3.Scale(_localScale, point);
			return _parent == null ? local : _parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = (_parent == null ? point : _parent.InverseTransformPoint(point)) - localPosition;
			p = Quaternion.Inverse(_localRotation) * p;
			return new Vector3(Divide(p.x, _localScale.x), Divide(p.y, _localScale.y), Divide(p.z, _localScale.z));
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				localRotation = _localRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void LookAt(Transform target, Vector3 worldUp = default(Vector3))
		{
			LookAt(target.position, worldUp == Vector3.zero ? Vector3.up : worldUp);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(dir, worldUp);
			}
		}

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null)
				{
					t = t._parent;
				}
				return t;
			}
		}

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= _children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return _children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return _children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == _parent)
			{
				return;
			}
			for (Transform t = parent; t != null; t = t._parent)
			{
				if (t == this)
				{
					return;
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			SetParentSilently(parent);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
				_localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
			}
			Frame.Refresh(gameObject);
		}

		internal void SetParentSilently(Transform parent)
		{
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
		}

		public void DetachChildren()
		{
			foreach (Transform child in _children.ToArray())
			{
				child.SetParent(null, true);
			}
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t._children.Find(c => c.gameObject.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		/// <summary>
		/// A root always reports 0 here, and SetSiblingIndex on a root does nothing. In Unity, a
		/// root gets its index among the scene's root objects and can be reordered among them.
		/// </summary>
		public int GetSiblingIndex()
		{
			return _parent == null ? 0 : _parent._children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (_parent != null)
			{
				_parent._children.Remove(this);
				_parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
			}
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		internal void TakeOver(Transform old)
		{
			_gameObject = old._gameObject;
			_localPosition = old._localPosition;
			_localRotation = old._localRotation;
			_localScale = old._localScale;
			_parent = old._parent;
			_children = old._children;
			if (_parent != null)
			{
				_parent._children[_parent._children.IndexOf(old)] = this;
			}
			foreach (Transform child in _children)
			{
				child._parent = this;
			}
			SetLocalPosition(old._localPosition);
			old._destroyed = true;
		}
	}

	public class RectTransform : Transform
	{
		private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 _pivot = new Vector2(0.5f, 0.5f);
		private Vector2 _anchoredPosition;
		private Vector2 _sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchorMin { get { return _anchorMin; } set { _anchorMin = value; } }
		public Vector2 anchorMax { get { return _anchorMax; } set { _anchorMax = value; } }
		public Vector2 pivot { get { return _pivot; } set { _pivot = value; } }
		public Vector2 anchoredPosition { get { return _anchoredPosition; } set { _anchoredPosition = value; } }
		public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }

		public Vector2 offsetMin
		{
			get { return _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				_sizeDelta -= offset;
				_anchoredPosition += Vector2.Scale(offset, Vector2.one - _pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				_sizeDelta += offset;
				_anchoredPosition += Vector2.Scale(offset, _pivot);
			}
		}

		private Vector2 ParentSize
		{
			get { return _parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height); }
		}

		public Rect rect
		{
			get
			{
				Vector2 size = _sizeDelta + Vector2.Scale(_anchorMax - _anchorMin, ParentSize);
				return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
			}
		}

		// The anchor reference point in the parent's space: anchoredPosition is the pivot's offset from it.
		private Vector2 AnchorReference
		{
			get
			{
				if (!(_parent is RectTransform p))
				{
					return Vector2.zero;
				}
				Rect parentRect = p.rect;
				Vector2 anchor = new Vector2(Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x), Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
				return new Vector2(parentRect.x, parentRect.y) + Vector2.Scale(anchor, parentRect.size);
			}
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 p = AnchorReference + _anchoredPosition;
			return new Vector3(p.x, p.y, _localPosition.z);
		}

		internal override void SetLocalPosition(Vector3 value)
		{
			_anchoredPosition = (Vector2)value - AnchorReference;
			_localPosition.z = value.z;
		}
	}
}
