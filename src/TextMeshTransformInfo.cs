/*
 * Holds one timed change for a text mesh: its kind, when it starts, how long it lasts, and a
 * vector, colour or flag value.
 */
using UnityEngine;

public struct TextMeshTransformInfo
{
	public ImageTransformType Type;
	public float ActiveTime;
	public Vector3 Vector3Value;
	public Color ColorValue;
	public bool BoolValue;
    public float Duration;

	public TextMeshTransformInfo(int frame, ImageTransformType type, Vector3 vector3Value, Color colorValue, bool boolValue, int duration)
	{
		Type = type;
		// Frames become seconds at 24 per second, so frame 36 starts at 1.5 s and a duration of 12
		// lasts 0.5 s.
		ActiveTime = frame / 24.0f;
		Vector3Value = vector3Value;
		ColorValue = colorValue;
		BoolValue = boolValue;
        Duration = duration / 24.0f;
    }

	/// <summary>
	/// The shorter constructors fill in the values they don't take with Vector3.zero, Color.white
	/// or false.
	/// </summary>
	public TextMeshTransformInfo(int frame, ImageTransformType type, Vector3 vector3Value, int duration)
		: this(frame, type, vector3Value, Color.white, false, duration)
	{ }

	public TextMeshTransformInfo(int frame, ImageTransformType type, Color colorValue, int duration)
		: this(frame, type, Vector3.zero, colorValue, false, duration)
	{ }

	public TextMeshTransformInfo(int frame, ImageTransformType type, bool boolValue, int duration)
		: this(frame, type, Vector3.zero, Color.white, boolValue, duration)
	{ }
}
