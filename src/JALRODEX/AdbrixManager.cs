using Adbrix;

namespace JALRODEX
{
	/// <summary>
	/// Sends one analytics event a call: the category's name as the activity and the value as its detail.
	/// </summary>
	public static class AdbrixManager
	{
		public static void Log(AdbrixCategory category, string value)
		{
			AdbrixSdk.Retention(category.ToString(), value);
		}
	}
}
