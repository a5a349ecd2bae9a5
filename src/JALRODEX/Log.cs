using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Error log lines for states that should never happen, written with string.Format.
	/// </summary>
	public static class Log
	{
		public static void Critical(string format, params object[] args)
		{
			Debug.LogError(string.Format(format, args));
		}
	}
}
