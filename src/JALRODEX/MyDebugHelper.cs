using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Log colouring and layout resets used while debugging the screens.
	/// </summary>
	public static class MyDebugHelper
	{
		/// <summary>
		/// The message wrapped in a rich-text colour tag for the console.
		/// </summary>
		public static string Colored(string message, DebugLogColorType color = DebugLogColorType.red)
		{
			return "<color=" + color + ">" + message + "</color>";
		}

		/// <summary>
		/// Puts a UI object at its parent's origin, unrotated; with resetScale, at scale one too
		/// (after a SetParent that kept its world scale).
		/// </summary>
		public static void Reset(RectTransform rectTransform, bool resetScale = false)
		{
			rectTransform.localPosition = Vector3.zero;
			rectTransform.localRotation = Quaternion.identity;
			if (resetScale)
			{
				rectTransform.localScale = Vector3.one;
			}
		}
	}
}
