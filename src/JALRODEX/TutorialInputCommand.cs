namespace JALRODEX
{
	/// <summary>
	/// A queued lobby tutorial step (CmdCheck, CmdAffinityThdam): TutorialInputController runs it
	/// each frame until Execute reports it done.
	/// </summary>
	public class TutorialInputCommand : InputCommand
	{
	}
}
