namespace JALRODEX
{
	/// <summary>
	/// The affinity talk's tutorial step: its row's events (EnterThdam ...) run the same enter,
	/// touch and exit cycle as CmdCheck.
	/// </summary>
	public class CmdAffinityThdam : CmdCheck
	{
		public CmdAffinityThdam(TRTutorial row) : base(row)
		{
		}
	}
}
