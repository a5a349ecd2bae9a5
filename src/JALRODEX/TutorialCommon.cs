namespace JALRODEX
{
	/// <summary>
	/// What a tutorial step hands to the event it enters or leaves (TutorialManager.ActivateEvent).
	/// </summary>
	public class TutorialCommon
	{
	}
}
