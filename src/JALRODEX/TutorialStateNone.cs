/*
 * Idle tutorial step: entering only registers it as the controller's current state, and its empty
 * update and exit neither draw nor advance anything.
 */
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// なにもしない
	/// </summary>
	public class TutorialStateNone : TutorialBase
	{
		public TutorialStateNone(TutorialController controller, TutorialStateInGamePlayer state) : base(controller, state)
		{
		}

		/// <summary>
		/// ステート処理を開始する
		/// </summary>
		public override void EnterState()
		{
			_controller.SetCurrentState(this);
		}

		public override void OnUpdate()
		{
		}

		/// <summary>
		/// ステート処理を終了する
		/// </summary>
		public override void ExitState()
		{
		}
	}
}
