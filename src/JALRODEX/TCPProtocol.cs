namespace JALRODEX
{
	/// <summary>
	/// Framing shared by the TCP protocols: [UInt16 total length][UInt16 command], then the body.
	/// </summary>
	public static class TCPProtocol
	{
		public const int HEADER_LENGTH = 4;
	}
}
