/*
 * Tutorial step that waits for a normal attack. EnterState sets the TutorialStart time scale,
 * clears this step's flag, locks the pad, renders the tutorial background, and places bubbles,
 * arrows and a clickable circle whose click goes to the selected local player's attack input.
 * OnUpdate polls BattleManager for the WaitAttackClick flag and asks the controller to change
 * state once it is set. ExitState undoes the entry: it sets the TutorialEnd time scale, unlocks
 * the pad, destroys the circle and removes the tutorial render.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// 「通常攻撃してみよう！」
	/// </summary>
	public class TutorialStateWaitAttackClick : TutorialBase
	{
		private GameObject _circle;

		public TutorialStateWaitAttackClick(TutorialController controller,TutorialStateInGamePlayer state) : base(controller, state)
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
				// The flag is reset before polling starts, so a true value left from earlier
				// cannot end this step on its first update.
				BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitAttackClick, false);
			}

			// ゲーム画面をロック
			if (UIBattle.Instance != null)
			{
				UIBattle.Instance.Pad.SetLock(true);
			}


			TutorialRender.RenderIngame(UIBattle.Instance.TutorialBackground, 1);


			// 吹き出しの位置
			Vector2 pos1 = new Vector2(45f, -270f);
			Vector2 pos2 = new Vector2(345f, -370f);
			Vector2 pos3 = new Vector2(195f, -370f);
			Vector2 depos1 = new Vector2(150f, -500f);

			// 矢印の位置
			Vector2 arrow_pos1 = new Vector2(500f, -300f);
			Vector2 arrow_pos2 = new Vector2(800f, -400f);
			Vector2 arrow_pos3 = new Vector2(650f, -400f);
			Vector2 arrow_depos1 = new Vector2(950f, -530f);

			// アイコンの位置
			Vector2 icon_pos1 = new Vector2(580f, -70f);
			Vector2 icon_pos2 = new Vector2(880f, -170f);
			Vector2 icon_pos3 = new Vector2(880f, -100f);
			Vector2 icon_depos1 = new Vector2(1000f, -60f);


			// Each array takes the same-numbered point from the bubble, arrow and icon groups, so
			// all four hold three points in that order, matching the three text ids.
			Vector2[] p1Pos = new Vector2[] { pos1, arrow_pos1, icon_pos1 };
			Vector2[] p2Pos = new Vector2[] { pos2, arrow_pos2, icon_pos2 };
			Vector2[] p3Pos = new Vector2[] { pos3, arrow_pos3, icon_pos3 };
			Vector2[] dePos = new Vector2[] { depos1, arrow_depos1, icon_depos1 };

			int[] textIds = new int[] { 90000101, 90000103, 90000102 };


			// 吹き出し
			_controller.TutorialCommander.CreateDesc(p1Pos, p2Pos, textIds, TextAnchor.MiddleCenter);


			// 矢印
			_controller.TutorialCommander.CreateArrow(p3Pos, dePos);


			// ボタン位置
			GameObject parObj;
			// The circle goes under the tutorial render object when one exists, otherwise under
			// the battle UI's attack-circle anchor.
			if (TutorialRender.Instance != null) parObj = TutorialRender.Instance.transform.gameObject;
			else parObj = UIBattle.Instance.TutorialNormalAttackCirclePosition.gameObject;

			// ボタン(円)
			_circle = AppHelper.LoadResource("Prefabs/Tutorial/", "Circle") as GameObject;
			_circle = AppHelper.AddChild(parObj, _circle);
			// With a top-left pivot, localPosition (1076, -526) is the circle's top-left corner,
			// so the 180x180 circle reaches (1256, -706) in its parent's space.
			_circle.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
			_circle.transform.localPosition = new Vector2(1076, -526);
			_circle.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(180, 180);
			_circle.GetComponent<Button>().interactable = true;
			// _circle now holds what AddChild returned, and that is the object ExitState destroys
			// along with this listener.
			_circle.GetComponent<Button>().onClick.AddListener(OnClick);

			// scenario_btn_skip
			CreateSkipButton(new Vector2(100f, -50f), "scenario_btn_skip");
		}

		public override void OnUpdate()
		{
			if (BattleManager.Instance == null)
			{
				// Without BattleManager the flag can never be read, so the step advances instead
				// of waiting forever.
				_controller.ChangeState();
				return;
			}
			if (BattleManager.Instance.GetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitAttackClick))
			{
				_controller.ChangeState();
			}
		}

		private void OnClick()
		{
			if (BattleManager.Instance != null)
			{
				// The click only feeds the attack input; this step still ends when BattleManager
				// raises the WaitAttackClick flag, not on the click itself.
				BattleManager.Instance.GetSelectedLocalPlayer().InputController.OnClickAttackBtn();
			}
		}

		/// <summary>
		/// ステート処理を終了する
		/// </summary>
		public override void ExitState()
		{
			if (BattleManager.Instance != null)
			{
				// Pairs with the TutorialStart time scale set on entry.
				BattleManager.Instance.SetTimeScaleType(TimeScaleType.TutorialEnd);
			}

			// ゲーム画面のロック解除
			if (UIBattle.Instance != null)
			{
				UIBattle.Instance.Pad.SetLock(false);
			}

			// DestroyImmediate removes the circle during this call instead of at the end of the
			// frame, as Destroy would.
			UnityEngine.Object.DestroyImmediate(_circle);
			_circle = null;

			TutorialRender.Remove();
		}
	}
}
