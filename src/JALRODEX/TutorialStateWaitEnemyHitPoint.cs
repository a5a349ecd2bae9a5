/*
 * Tutorial step with no UI that waits for BattleManager to raise the WaitEnemyHitPoint flag, then
 * asks the controller to change state; it also advances at once when BattleManager is gone.
 */
namespace JALRODEX
{
	/// <summary>
	/// 一定値の体力を下回ると終了扱いにするトラップ
	/// </summary>
	public class TutorialStateWaitEnemyHitPoint : TutorialBase
	{
		public TutorialStateWaitEnemyHitPoint(TutorialController controller, TutorialStateInGamePlayer state) : base(controller, state)
		{
		}

		/// <summary>
		/// ステート処理を開始する
		/// </summary>
		public override void EnterState()
		{
			_controller.SetCurrentState(this);

			if (BattleManager.Instance != null)
			{
				// Clearing the flag on entry stops a leftover true value from ending the step on
				// its first update.
				BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitEnemyHitPoint, false);
			}
		}

		public override void OnUpdate()
		{
			if (BattleManager.Instance == null)
			{
				_controller.ChangeState();
				return;
			}
			if (BattleManager.Instance.GetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitEnemyHitPoint))
			{
				_controller.ChangeState();
			}
		}

		/// <summary>
		/// ステート処理を終了する
		/// </summary>
		public override void ExitState()
		{
		}
	}
}
