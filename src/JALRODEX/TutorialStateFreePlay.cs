/*
 * Free-play tutorial step: entering only makes it the controller's current state, and its update
 * and exit are empty, so it never advances itself.
 */
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// フリープレイ
	/// </summary>
	public class TutorialStateFreePlay : TutorialBase
	{
		public TutorialStateFreePlay(TutorialController controller,TutorialStateInGamePlayer state) : base(controller, state)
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
