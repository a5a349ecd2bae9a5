/*
 * Tutorial step that waits for the player to change the selected character. EnterState sets the
 * TutorialStart time scale, clears this step's flag, locks the pad, places an arrow prefab on the
 * battle UI's change-player anchor, and draws the background, one bubble and one arrow. No click
 * handler is attached, so OnUpdate simply polls BattleManager for the WaitChangeSelectPlayer flag
 * and changes state once it is set. ExitState restores the time scale, unlocks the pad and
 * destroys the arrow.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// 「キャラクターを変更してみよう！」
	/// </summary>
	public class TutorialStateWaitChangeSelectPlayer : TutorialBase
	{
		private GameObject _arrow;

		public TutorialStateWaitChangeSelectPlayer(TutorialController controller, TutorialStateInGamePlayer state) : base(controller, state)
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
				BattleManager.Instance.SetTimeScaleType(TimeScaleType.TutorialStart);
				// Cleared on entry so an earlier true value cannot make the first update advance.
				BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitChangeSelectPlayer, false);
			}

			// ゲーム画面をロック
			if (UIBattle.Instance != null)
			{
				UIBattle.Instance.Pad.SetLock(true);
			}

			//矢印
			_arrow = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Tutorial/Arrow")) as GameObject;
			// Parenting to the anchor and zeroing localPosition puts the arrow exactly on that
			// anchor.
			_arrow.gameObject.GetComponent<RectTransform>().SetParent(UIBattle.Instance.TutorialChangeSelectPlayerArrowPosition);
			_arrow.gameObject.GetComponent<RectTransform>().localPosition = Vector2.zero;

			TutorialRender.RenderIngame(UIBattle.Instance.TutorialBackground, 2);


			// 吹き出しの位置
			Vector2 pos1 = new Vector2(500f, -500f);
			Vector2 pos2 = new Vector2(900f, -600f);
			Vector2 pos3 = new Vector2(900f, -550f);
			Vector2 depos1 = new Vector2(1070f, -585);
			

			// Single-entry arrays: one bubble point pair, one arrow pair and one text id.
			Vector2[] p1Pos = new Vector2[] { pos1 };
			Vector2[] p2Pos = new Vector2[] { pos2 };
			Vector2[] p3Pos = new Vector2[] { pos3 };
			Vector2[] dePos = new Vector2[] { depos1 };


			int[] textIds = new int[] { 90000104 };

			// 吹き出し
			_controller.TutorialCommander.CreateDesc(p1Pos, p2Pos, textIds, TextAnchor.MiddleCenter);
			
			// 矢印
			_controller.TutorialCommander.CreateArrow(p3Pos, dePos);
			
			// scenario_btn_skip
			CreateSkipButton(new Vector2(100f, -50f), "scenario_btn_skip");

		}

		public override void OnUpdate()
		{
			if (BattleManager.Instance == null)
			{
				_controller.ChangeState();
				return;
			}
			if (BattleManager.Instance.GetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitChangeSelectPlayer))
			{
				_controller.ChangeState();
			}
		}

		/// <summary>
		/// ステート処理を終了する
		/// </summary>
		public override void ExitState()
		{
			if (BattleManager.Instance != null)
			{
				BattleManager.Instance.SetTimeScaleType(TimeScaleType.TutorialEnd);
			}

			// ゲーム画面のロック解除
			if (UIBattle.Instance != null)
			{
				UIBattle.Instance.Pad.SetLock(false);
			}

			// The Resources arrow is the only object this state instantiates itself and the only
			// one it destroys here.
			UnityEngine.Object.DestroyImmediate(_arrow);
			_arrow = null;

			TutorialRender.Remove();
		}
	}
}
