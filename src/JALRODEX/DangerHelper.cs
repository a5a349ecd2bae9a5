using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Sizes a danger-area marker to a skill's bounds: a circle of a radius, or a rectangle of a half
	/// size turned with its user.
	/// </summary>
	public class DangerHelper : MonoBehaviour
	{
		public void SetSizeCircle(float radius)
		{
			transform.localScale = new Vector3(radius * 2f, 1f, radius * 2f);
		}

		public void SetSizeRect(Vector2 harfSize, Quaternion rotation)
		{
			transform.rotation = rotation;
			transform.localScale = new Vector3(harfSize.x * 2f, 1f, harfSize.y * 2f);
		}
	}
}
