namespace JALRODEX
{
	/// <summary>
	/// One status changer an item gives: the chance it fires and its strength. A value type, so an array of it needs no filling.
	/// </summary>
	public struct StatusChangerInfo
	{
		public float Probability;
		public float Weight;
	}
}
