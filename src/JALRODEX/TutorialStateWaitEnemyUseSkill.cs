/*
 * Tutorial step with no UI that waits until BattleManager sets the WaitEnemyUseSkill flag and then
 * changes state, or advances at once if BattleManager no longer exists.
 */
namespace JALRODEX
{
	/// <summary>
	/// エネミーがスキルを使う
	/// </summary>
	public class TutorialStateWaitEnemyUseSkill : TutorialBase
	{
		public TutorialStateWaitEnemyUseSkill(TutorialController controller, TutorialStateInGamePlayer state) : base(controller, state)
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
				// Resetting the flag first means only a flag set after entry ends this step.
				BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitEnemyUseSkill, false);
			}
		}

		public override void OnUpdate()
		{
			if (BattleManager.Instance == null)
			{
				_controller.ChangeState();
				return;
			}
			if (BattleManager.Instance.GetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitEnemyUseSkill))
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
