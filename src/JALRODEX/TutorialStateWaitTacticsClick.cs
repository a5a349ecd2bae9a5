/*
 * Tutorial step that waits for the tactics button to be used. EnterState sets the TutorialStart
 * time scale, clears this step's flag, enables and shows the tactics button, locks the pad, and
 * places two bubbles, an arrow, two images and a clickable circle whose click goes to UIBattle's
 * tactics handler. OnUpdate changes state once BattleManager raises the WaitTacticsClick flag, or
 * at once if BattleManager is gone. ExitState restores the TutorialEnd time scale, unlocks the
 * pad, destroys the circle and removes the tutorial render.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// 「全員まとめて倒してみよう！」
	/// 「ターゲット変更ボタンを使ってみよう！」
	/// </summary>
	public class TutorialStateWaitTacticsClick : TutorialBase
	{
		private GameObject _circle;

		public TutorialStateWaitTacticsClick(TutorialController controller, TutorialStateInGamePlayer state) : base(controller, state)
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
				// Reset on entry so only a flag raised after this step starts can end it.
				BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitTacticsClick, false);
			}

			if (UIBattle.Instance != null)
			{
				// The tactics button is enabled and shown here, and ExitState does not hide it
				// again.
				UIBattle.Instance.SetTacticsButtonEnabel(true);
				UIBattle.Instance.ShowChangeTacticsButton();
			}

			// ゲーム画面をロック
			if (UIBattle.Instance != null)
			{
				UIBattle.Instance.Pad.SetLock(true);
			}

			TutorialRender.RenderIngame(UIBattle.Instance.TutorialBackground, 3);


			// 吹き出しの位置
			Vector2 pos1 = new Vector2(370f, -250f);
			Vector2 pos2 = new Vector2(1050f, -350f);
			Vector2 pos3 = new Vector2(370, -355);
			Vector2 pos4 = new Vector2(1050, -455);

			// 矢印の位置
			Vector2 arrow_pos1 = new Vector2(900, -640);

			// 画像位置
			Vector2 image_pos1 = new Vector2(440, -300);
			Vector2 image_pos2 = new Vector2(545, -380);
			Vector2 image_pos3 = new Vector2(440, -405);
			Vector2 image_pos4 = new Vector2(545, -485);

			Vector2 image_depos1 = new Vector2(700, -455);


			// Index 0 of p1Pos, p2Pos and textIds holds pos1, pos2 and 90000105; index 1 holds
			// pos3, pos4 and 90000107. In each pair the second point is 680 right of and 100 below
			// the first.
			Vector2[] p1Pos = new Vector2[] { pos1,  pos3};
			Vector2[] p2Pos = new Vector2[] { pos2,  pos4};
			// Here CreateArrow gets image_depos1 and arrow_pos1 as its two point sets.
			Vector2[] p3Pos = new Vector2[] { image_depos1 };
			Vector2[] p4Pos = new Vector2[] { arrow_pos1 };


			// The image pairs repeat the pattern with a 105 right and 80 down offset, and
			// imagePath is index-aligned with them.
			Vector2[] imagep1Pos = new Vector2[] { image_pos1, image_pos3 };
			Vector2[] imagep2Pos = new Vector2[] {image_pos2, image_pos4 };
			string[] imagePath = new string[] { "uibattle_btn_target_off", "uibattle_btn_target" };



			int[] textIds = new int[] { 90000105, 90000107 };

			
			// 吹き出し
			_controller.TutorialCommander.CreateDesc(p1Pos, p2Pos, textIds, TextAnchor.MiddleRight);


			// 矢印
			_controller.TutorialCommander.CreateArrow(p3Pos, p4Pos);
			

			// 画像
			_controller.TutorialCommander.CreateImage(imagep1Pos, imagep2Pos, imagePath);

			// ボタン位置
			GameObject parObj;
			if (TutorialRender.Instance != null) parObj = TutorialRender.Instance.transform.gameObject;
			else parObj = UIBattle.Instance.TutorialNormalAttackCirclePosition.gameObject;

			// ボタン(円)
			_circle = AppHelper.LoadResource("Prefabs/Tutorial/", "Circle") as GameObject;
			_circle = AppHelper.AddChild(parObj, _circle);
			_circle.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
			// With the top-left pivot, the 110x110 circle spans from (868, -607) to (978, -717) in
			// its parent's space.
			_circle.transform.localPosition = new Vector2(868, -607);
			_circle.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(110, 110);
			_circle.GetComponent<Button>().interactable = true;
			_circle.GetComponent<Button>().onClick.AddListener(OnClick);


			// scenario_btn_skip
			CreateSkipButton(new Vector2(100f, -50f), "scenario_btn_skip");
		}

		private void OnClick()
		{
			if (UIBattle.Instance != null)
			{
				// The click goes to UIBattle instead of a player's input controller; the step
				// still ends only on the WaitTacticsClick flag.
				UIBattle.Instance.OnChangeTacticsClicked();
			}
		}

		public override void OnUpdate()
		{
			if (BattleManager.Instance == null)
			{
				_controller.ChangeState();
				return;
			}
			if (BattleManager.Instance.GetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitTacticsClick))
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

			// DestroyImmediate removes the circle during this call instead of at the end of the
			// frame.
			UnityEngine.Object.DestroyImmediate(_circle);
			_circle = null;

			TutorialRender.Remove();
		}
	}
}
