namespace JALRODEX
{
	/// <summary>
	/// A lobby tutorial step from one Tutorial row: enters it through the row's EnterFunc event,
	/// waits for the player's tap on what the step shows (TutorialManager.OnClickedBlockBtn), then
	/// leaves through its ExitFunc event.
	/// </summary>
	public class CmdCheck : TutorialInputCommand
	{
		private TRTutorial _row;
		private bool _bEntered;

		public CmdCheck(TRTutorial row)
		{
			_row = row;
		}

		public override bool Execute()
		{
			if (!_bEntered)
			{
				_bEntered = true;
				TutorialManager.Instance.isCheckFlag = false;
				Activate(_row.EnterFunc);
				return false;
			}

			if (!TutorialManager.Instance.isCheckFlag)
				return false;

			TutorialManager.Instance.isCheckFlag = false;
			Activate(_row.ExitFunc);
			return true;
		}

		private void Activate(string eventName)
		{
			if (!string.IsNullOrEmpty(eventName))
				TutorialManager.Instance.ActivateEvent(eventName, new TutorialInfo(_row));
		}
	}
}
