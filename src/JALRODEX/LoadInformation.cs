/*
 * Counts loads done out of a total; GetRatio returns a percent, so 3 of 4 gives 75.
 */
using UnityEngine;

namespace JALRODEX
{
	public struct LoadInformation
	{
		public int			LoadCount;
		public int			TotalLoad;

		public float GetRatio()
		{
			return (float)LoadCount / (float)TotalLoad * 100f;
		}
	}

}
