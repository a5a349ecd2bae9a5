using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Development log lines, written with string.Format.
	/// </summary>
	public static class JALRODEXLog
	{
		public static void LogDevelop(string format, params object[] args)
		{
			Debug.Log(string.Format(format, args));
		}
	}
}
