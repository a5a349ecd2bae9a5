/*
 * Holds pi as a float constant for single-precision math.
 */
namespace JALRODEX
{
	public static class MathHelper
	{
		public const float PI = (float)System.Math.PI;
	}
}
