// Stand-in for the Adbrix analytics SDK: it only records the events it is given.
using System.Collections.Generic;

namespace Adbrix
{
	public static class AdbrixSdk
	{
		public static readonly List<KeyValuePair<string, string>> Events = new List<KeyValuePair<string, string>>();

		public static void Retention(string activity, string subActivity)
		{
			lock (Events)
				Events.Add(new KeyValuePair<string, string>(activity, subActivity));
		}
	}
}
