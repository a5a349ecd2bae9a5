// Part of the stand-in for the Unity engine: Input; no touches or keys unless the host gives them (a click is one
// finger's tap, as on a phone: the touch begins the frame the button goes down and ends the frame it comes up).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		F3 = 284,
		F4 = 285
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static readonly Dictionary<KeyCode, int> _keyFrames = new Dictionary<KeyCode, int>();
		internal static int _mouseDownFrame = -1;
		internal static int _mouseUpFrame = -1;

		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return Time.frameCount == _mouseDownFrame || Time.frameCount == _mouseUpFrame ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount)
			{
				throw new UnityException("Index out of bounds.");
			}
			return new Touch { fingerId = 0, position = mousePosition, phase = Time.frameCount == _mouseDownFrame ? TouchPhase.Began : TouchPhase.Ended };
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _keyFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && _mouseDownFrame == Time.frameCount;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && _mouseUpFrame == Time.frameCount;
		}
	}
}
