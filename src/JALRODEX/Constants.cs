/*
 * Holds shared math constants, such as the degrees-to-radians factor.
 */
using UnityEngine;

namespace JALRODEX
{
	public static class Constants
	{
		public const float DegreesToRadians = Mathf.PI / 180f;
	}
}
