// Stand-in for the Adbrix analytics SDK: it only records the events it is given, in the log.
using UnityEngine;

namespace Adbrix
{
	public static class AdbrixSdk
	{
		public static void Retention(string activity, string subActivity)
		{
			Debug.Log("Adbrix: " + activity + " " + subActivity);
		}
	}
}
