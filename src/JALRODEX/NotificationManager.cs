using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Local (potion refill) and push notification switches, kept from the option popup's PlayerPrefs
	/// "localNotification" and "pushNotification". This platform has no notification service, so nothing is
	/// scheduled; the choices are only kept and logged.
	/// </summary>
	public static class NotificationManager
	{
		private static bool _local;
		private static bool _push;

		public static void Init()
		{
			_local = PlayerPrefs.GetInt("localNotification") == 1;
			_push = PlayerPrefs.GetInt("pushNotification") == 1;
		}

		public static void SwitchLocalNotificationStatus(bool on)
		{
			_local = on;
		}

		public static void SwitchPushNotificationStatus(bool on)
		{
			_push = on;
		}

		// Called as the game quits, when the potion refill notification would be scheduled.
		public static void CheckPotionNotification()
		{
			Debug.Log("NotificationManager: local " + _local + ", push " + _push + "; no notification service here");
		}
	}
}
