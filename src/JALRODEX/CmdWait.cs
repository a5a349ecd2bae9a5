/*
 * Queued command that starts the controller's wait timer and finishes, so the commands queued
 * after it pause until the timer runs out.
 */
namespace JALRODEX
{
	internal class CmdWait : InputCommand
	{
		private float _waitTime;

		public CmdWait(float waitTime)
		{
			_waitTime = waitTime;
		}

		public override bool Execute()
		{
			SceneInputController.Instance.StartWaitTimer(_waitTime);
			return true;
		}
	}
}
