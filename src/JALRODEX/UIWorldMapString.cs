using UnityEngine;

namespace JALRODEX
{
	public class UIWorldMapString
	{
	#region Const Fields
		/// <summary>
		/// These are compile-time constants, so their values are copied into any code that uses
		/// them.
		/// </summary>
		public const int GoldBonus = 600001;
		public const int ExpBonus = 600002;
	#endregion
	} // end of UIWorldMapString
} // end of namespace JALRODEX
