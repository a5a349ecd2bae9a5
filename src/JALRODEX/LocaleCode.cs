namespace JALRODEX
{
	/// <summary>
	/// The service region sent to the servers by name; tw and hk are the saved "Locale" values 0 and 1.
	/// </summary>
	public enum LocaleCode
	{
		tw = 0,
		hk = 1,
		kr = 2,
	}
}
