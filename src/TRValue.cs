/// <summary>
/// Holds only TR_MINMAX, which names index 0 MIN and index 1 MAX.
/// </summary>
public static class TRValue
{
	public enum TR_MINMAX
	{
		MIN = 0,
		MAX = 1,
	}
}
