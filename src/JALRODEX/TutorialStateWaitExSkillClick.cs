/*
 * Tutorial step that waits for the extra skill to be used. EnterState sets the TutorialStart time
 * scale, clears this step's flag, unlocks the extra-skill button on every UI player controller,
 * locks the pad, and places the background, one bubble, one arrow and a clickable circle that
 * sends skill input 2 to the selected local player. OnUpdate changes state once BattleManager
 * raises the WaitExSkillClick flag. ExitState restores the time scale, unlocks the pad, destroys
 * the circle and removes the tutorial render.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// 「スーパースキルを使ってみよう！」
	/// </summary>
	public class TutorialStateWaitExSkillClick : TutorialBase
	{
		private GameObject _circle;

		public TutorialStateWaitExSkillClick(TutorialController controller, TutorialStateInGamePlayer state) : base(controller, state)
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
				// Cleared on entry so an earlier true value cannot end the step on its first
				// update.
				BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitExSkillClick, false);
			}

			// Runs from index 0 to GetUIPlayerControllerCount() - 1, enabling each extra-skill
			// button and hiding its lock cover; ExitState does not lock them again.
			for (int i = 0; i < UIBattle.Instance.GetUIPlayerControllerCount(); i++)
			{
				UIBattle.Instance.GetUIPlayerController(i, false).SetExtraSkillButtonEnable(true);
				UIBattle.Instance.GetUIPlayerController(i, false).HideExtraSkillLockCover();
			}

			// ゲーム画面をロック
			if (UIBattle.Instance != null)
			{
				UIBattle.Instance.Pad.SetLock(true);
			}

			TutorialRender.RenderIngame(UIBattle.Instance.TutorialBackground, 5);


			// 吹き出しの位置
			Vector2 pos1 = new Vector2(600f, -200f);
			Vector2 pos2 = new Vector2(1000f, -300f);
			Vector2 pos3 = new Vector2(1000f, -300f);
			Vector2 depos1 = new Vector2(1165f, -425f);


			Vector2[] p1Pos = new Vector2[] { pos1 };
			Vector2[] p2Pos = new Vector2[] { pos2 };
			Vector2[] p3Pos = new Vector2[] { pos3 };
			Vector2[] dePos = new Vector2[] { depos1 };


			int[] textIds = new int[] { 90000109 };

			// 吹き出し
			_controller.TutorialCommander.CreateDesc(p1Pos, p2Pos, textIds, TextAnchor.MiddleCenter);
			
			// 矢印
			_controller.TutorialCommander.CreateArrow(p3Pos, dePos);


			// ボタン位置
			GameObject parObj;
			// The circle is parented to the tutorial render object when it exists, otherwise to
			// the battle UI's attack-circle anchor.
			if (TutorialRender.Instance != null) parObj = TutorialRender.Instance.transform.gameObject;
			else parObj = UIBattle.Instance.TutorialNormalAttackCirclePosition.gameObject;

			// ボタン(円)
			_circle = AppHelper.LoadResource("Prefabs/Tutorial/", "Circle") as GameObject;
			_circle = AppHelper.AddChild(parObj, _circle);
			_circle.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
			// With the top-left pivot, the 150x150 circle's corner sits at (1122, -373) and the
			// circle reaches (1272, -523) in its parent's space.
			_circle.transform.localPosition = new Vector2(1122, -373);
			_circle.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(150, 150);
			_circle.GetComponent<Button>().interactable = true;
			_circle.GetComponent<Button>().onClick.AddListener(OnClick);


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
			if (BattleManager.Instance.GetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitExSkillClick))
			{
				_controller.ChangeState();
			}
		}

		private void OnClick()
		{
			if (BattleManager.Instance != null)
			{
				// The click only triggers the skill input; advancing still waits for BattleManager
				// to raise the WaitExSkillClick flag.
				BattleManager.Instance.GetSelectedLocalPlayer().InputController.OnSkillButton(2);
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

			// DestroyImmediate removes the circle within this call instead of at the end of the
			// frame.
			UnityEngine.Object.DestroyImmediate(_circle);
			_circle = null;

			TutorialRender.Remove();
		}
	}
}
