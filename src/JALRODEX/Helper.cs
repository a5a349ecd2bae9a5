/*
 * Sends a message to the Unity console through Debug.Log.
 */
using UnityEngine;

namespace JALRODEX
{
	public static class Helper
	{
		public static void LOG(string message)
		{
			Debug.Log(message);
		}
	}
}
