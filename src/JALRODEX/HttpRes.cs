namespace JALRODEX
{
	/// <summary>
	/// Result codes the server sends in a refused reply's data.type, by API.
	/// </summary>
	public static class HttpRes
	{
		public enum RESULT_COUPON
		{
			VALUE_NOT_VALID,
			COUPON_EXPIRATION,
			COUPON_DOUBLE_RECEIVE,
			COUPON_NOT_RETRY,
		}
	}
}
