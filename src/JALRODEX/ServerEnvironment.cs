namespace JALRODEX
{
	/// <summary>
	/// The server environment a build targets, set on JALRODEXInitializer in the inspector.
	/// </summary>
	public enum ServerEnvironment
	{
	}
}
