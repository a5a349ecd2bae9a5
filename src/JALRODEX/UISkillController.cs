/*
 * Drives the player's three skill buttons and lays them out on a circle around a centre point.
 * Button events and cooldown calls are forwarded by index to each UISkillButton, and index 2 is
 * enabled separately as the extra-skill button. InitPosition sets the base angles and
 * _rotationTimer, and Update places each button from the timer's current value plus fixed gaps,
 * but only while _doesMoveUpdate is set; InitUpdate forces one such pass. The extra-skill flags
 * connect ShowExtraSkillEffect, the finish callback of the Out animation and Update, and the lock
 * cover stops the effect from starting.
 */
using System;
using UnityEngine;
using JALRODEX;

namespace JALRODEX
{
	[System.Serializable]
	public class UISkillController
	{
		private const int MaxSkillCount = 3;
		
		private const float RotationRadius = 170f;

		[SerializeField] private UISkillButton[] Buttons;

		//파이어볼 벨로져 궁극기
		[SerializeField] private GameObject _extraSkillEffectIn;
		[SerializeField] private GameObject _extraSkillEffectOut;
		[SerializeField] private GameObject _extraSkillBlockCover;
		[SerializeField] private GameObject _extraSkillLockCover;

		// 확장되는 위치를 얻어오기 위한 타이머
		private Timer2 _rotationTimer = new Timer2();

		/// <summary>
		/// When false, UpdateSkillControllerPosition returns early, so the buttons keep their last
		/// placement while the timer still advances.
		/// </summary>
		private bool _doesMoveUpdate;
		/// <summary>
		/// Lets the Out effect play once; HideExtraSkillEffect sets it back to true.
		/// </summary>
		private bool _isFirstExtraSkillEffect = true;
		/// <summary>
		/// Asks Update to switch the In effect on; it is set by the rotation branch of
		/// ShowExtraSkillEffect and by the Out finish callback.
		/// </summary>
		private bool _doesExtraSkillEffectInShow;
		private bool _bExtraSkillLocked;
		private UIPlayerController _uiPlayerController;

		/// <summary>
		/// Base angle of each button, rebuilt by InitPosition as a running sum of _skillButtonGap
		/// that starts at t.
		/// </summary>
		public float[] _skillButtonParameter = new float[3] { 0f, Mathf.PI * 0.5f, Mathf.PI };
		/// <summary>
		/// Angular gap between neighbouring buttons; it is static, so every instance shares it.
		/// </summary>
		static public float[] _skillButtonGap = new float[3] {0.9250245f, 0.6981317f, 0.9599311f};
		/// <summary>
		/// Fixed angles that InitPosition uses as a rotation start or end; only element 0 of this
		/// array and of the next one is read.
		/// </summary>
		private float[] _skillButtonAnglePosition = new float[3] { 1.4660766f, 2.3911011f, 3.1415927f };
		private float[] _skillButtonAnglePosition2 = new float[3] { 7.749262f, 8.674287f, 9.424778f };
		/// <summary>
		/// Circle positions indexed by placement slot, not by button; Update maps the slots to
		/// buttons.
		/// </summary>
		private Vector2[] _skillButtonPosition = new Vector2[3];

		#region RegisterButtonEvent

		public void RegisterButtonAction(int buttonIndex, Action<int> buttonDown, Action<int> buttonPressed, Action<int> buttonClicked)
		{
			Buttons[buttonIndex].RegisterButtonDownAction(buttonDown);
			Buttons[buttonIndex].RegisterButtonPressedAction(buttonPressed);
			Buttons[buttonIndex].RegisterButtonClickedAction(buttonClicked);
		}

		public void UnregisterButtonAction(int buttonIndex, Action<int> buttonDown, Action<int> buttonPressed, Action<int> buttonClicked)
		{
			Buttons[buttonIndex].UnregisterButtonDownAction(buttonDown);
			Buttons[buttonIndex].UnregisterButtonPressedAction(buttonPressed);
			Buttons[buttonIndex].UnregisterButtonClickedAction(buttonClicked);
		}

		public void RegisterButtonPressAfterAction(int buttonIndex, Action<int> action)
		{
			Buttons[buttonIndex].RegisterButtonPressAfterAction(action);
		}

		public void UnregisterButtonPressAfterAction(int buttonIndex, Action<int> action)
		{
			Buttons[buttonIndex].UnregisterButtonPressAfterAction(action);
		}

		public void SetButtonPressAfterEventTime(int buttonIndex, float time)
		{
			Buttons[buttonIndex].SetButtonPressAfterEventTime(time);
		}

		public void RegisterButtonInTimeAction(int buttonIndex, Action<int> action)
		{
			Buttons[buttonIndex].RegisterButtonInTimeAction(action);
		}

		public void UnregisterButtonInTimeAction(int buttonIndex, Action<int> action)
		{
			Buttons[buttonIndex].UnregisterButtonInTimeAction(action);
		}

		#endregion
		public bool IsFirstExtraSkillEffect { get { return _isFirstExtraSkillEffect; } }
		public bool IsExtraSkillLocked { get { return _bExtraSkillLocked; } }

		public void Show(bool bEnabled)
		{
			for (int i = 0; i < Buttons.Length; i++)
			{
				Buttons[i].gameObject.SetActive(bEnabled);
			}

			// The finish action is registered again on each Show call; when the Out animation
			// ends, it switches the In effect on.
			UISpriteAnimation extraSkillUIAni = _extraSkillEffectOut.GetComponent<UISpriteAnimation>();
			if (null != extraSkillUIAni)
			{
				extraSkillUIAni.SetFinishAction(OnExtraSkillEffectOutFinshed);
			}
			
			// All buttons share one parent, and Update also moves that parent to the battle UI's
			// skill controller centre.
			Buttons[0].transform.parent.gameObject.SetActive(bEnabled);
		}

		public void OnAlive(Color color)
		{
			for (int i = 0; i < Buttons.Length; i++)
			{
				Buttons[i].OnAlive(color);
			}
		}

		public void OnDead(Color color)
		{
			for (int i = 0; i < Buttons.Length; i++)
			{
				Buttons[i].OnDead(color);
			}
		}

		public void BlockSkillButton(bool isInteractable)
		{
			for (int i = 0; i < Buttons.Length; i++)
			{
				if (true == isInteractable)
				{
					Buttons[i].UnlockButton();
				}
				else
				{
					Buttons[i].LockButton();
				}

				// Colours are refreshed after the lock state changes so that they match it.
				Buttons[i].ChangeButtonColor();
				Buttons[i].ChnageIconColor(isInteractable);
			}
		}

		public bool Init(UIPlayerController uiPlayerController, int playerIndex, Player player, bool isNotMySelfInTeamBattleMode)
		{
			_uiPlayerController = uiPlayerController;

			for (int i = 0; i < Buttons.Length; i++)
			{
				int skillIndex = i;

				// The last button is loaded for every player, while the other buttons are hidden
				// instead of loaded when isNotMySelfInTeamBattleMode is set. The method returns
				// false on the first load that fails and leaves the later buttons untouched.
				if ((Buttons.Length - 1) == i)
				{
					if (false == Buttons[i].Load(this, playerIndex, skillIndex, player.Self.GetSkillIcon(skillIndex), skillIndex))
					{
						return false;
					}
				}
				else
				{
					if (true == isNotMySelfInTeamBattleMode)
					{
						Buttons[i].gameObject.SetActive(false);
					}
					else
					{
						if (false == Buttons[i].Load(this, playerIndex, skillIndex, player.Self.GetSkillIcon(skillIndex), skillIndex))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		public void OnUseSkill(int buttonIndex, float coolTime)
		{
			Buttons[buttonIndex].OnUseSkill(coolTime);
		}
		
		public void OnGlobalCoolTime(float coolTime)
		{
			for (int i = 0; i < Buttons.Length; i++)
			{
				// A global cooldown starts the same cooldown on every button.
				Buttons[i].OnUseSkill(coolTime);
			}
		}
		
		public void MoveButton(int buttonIndex, bool isAppear, bool isNotLederInTeamBattleMode)
		{
			Buttons[buttonIndex].Move(isAppear, isNotLederInTeamBattleMode);
		}
		
		public void EnableButton(bool isAppear)
		{
			for (int i = 0; i < Buttons.Length; i++)
			{
				// Index 2 is the extra-skill button, which only EnableExtraButton toggles.
				if (i == 2)
				{
					continue;
				}
				
				Buttons[i].Enable(isAppear);
			}
		}

		public void EnableExtraButton(bool isAppear)
		{
			for (int i = 0; i < Buttons.Length; i++)
			{
				if (i != 2)
				{
					continue;
				}
				
				Buttons[i].Enable(isAppear);
			}
		}

		public void OnCoolTimeOverButton(int buttonIndex)
		{
			Buttons[buttonIndex].UnlockButton();
		}
		
		public void UpdateTimer(int buttonIndex, float coolTime)
		{
			Buttons[buttonIndex].UpdateTimer();
		}

		public void EnableMoveUpdate()
		{
			_doesMoveUpdate = true;
		}
		
		public void DisableMoveUpdate()
		{
			_doesMoveUpdate = false;
		}
		
		private void UpdateSkillControllerPosition(int index)
		{
			if (false == _doesMoveUpdate)
			{
				return;
			}

			// Worked example: with the timer at r, slot 0 sits at r, slot 1 at r + 0.9250245 and
			// slot 2 at r + 1.6231562 radians, and each angle becomes (cos, sin) scaled by 170.
			float radian = _rotationTimer.CurrentValue;

			if (index == 1)
			{
				radian += _skillButtonGap[0];
			}
			else if (index == 2)
			{
				radian += _skillButtonGap[0] + _skillButtonGap[1];
			}

			Vector3 position = new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0.0f);
			position *= RotationRadius;

			_skillButtonPosition[index].Set(position.x, position.y);
		}

		// delta가 양수 로테이션의 방향 반대
		public void InitPosition(float t, float delta, float time, bool newTarget = false)
		{
			// The parameters become t, t + 0.9250245 and t + 1.6231562; the third is the value
			// GetLastParameter returns.
			_skillButtonParameter[0] = t;

			for (int i = 1; i < MaxSkillCount; ++i)
			{
				_skillButtonParameter[i] = _skillButtonParameter[i - 1] + _skillButtonGap[i - 1];
			}

			// For a new target, the range starts at the fixed angle and the full gap sum of
			// 2.5830873 is added when delta is positive and subtracted otherwise. Without a new
			// target, the range runs from t to one of the two fixed angles, chosen by the sign of
			// delta.
			if (newTarget == true)
			{
				if (delta > 0.0f)
				{
					_rotationTimer.SetTimer(_skillButtonAnglePosition[0], _skillButtonAnglePosition[0] + GetFirstGap(), time);
				}
				else
				{
					_rotationTimer.SetTimer(_skillButtonAnglePosition[0], _skillButtonAnglePosition[0] - GetFirstGap(), time);
				}
			}
			else
			{
				if (delta > 0.0f)
				{
					_rotationTimer.SetTimer(_skillButtonParameter[0],
					                        _skillButtonAnglePosition2[0], time);
				}
				else
				{
					_rotationTimer.SetTimer(_skillButtonParameter[0],
					                        _skillButtonAnglePosition[0], time);
				}
			}

			// Runs one immediate pass so the buttons take their new positions even while per-frame
			// movement is off.
			InitUpdate();
		}

		public float GetFirstGap()
		{
			float first = 0f;

			// Sum of the three gaps: 0.9250245 + 0.6981317 + 0.9599311 = 2.5830873.
			for (int i = 0; i < MaxSkillCount; ++i)
			{
				first += _skillButtonGap[i];
			}

			return first;
		}

		public float GetLastParameter()
		{
			return _skillButtonParameter[2];
		}

		public RectTransform GetSkillButtonRect(int skillIndex)
		{
			return Buttons[skillIndex].RectTransform;
		}

		public void InitUpdate()
		{
			EnableMoveUpdate();
			Update();
			DisableMoveUpdate();
		}

		public void Update()
		{
			// The timer advances on every call, even while positions are frozen.
			_rotationTimer.Update();

			if (null == Buttons[0].RectTransform)
			{
				return;
			}

			// Slot-to-button mapping: slot 0 positions Buttons[2], slot 1 positions Buttons[0],
			// and slot 2 positions Buttons[1].
			RectTransform[] rectTransforms = new [] {
				Buttons[2].RectTransform,
				Buttons[0].RectTransform,
				Buttons[1].RectTransform};
            
			if (null != Buttons[0].RectTransform)
			{
				Buttons[0].RectTransform.parent.GetComponent<RectTransform>().anchoredPosition = UIBattle.Instance.SkillControllerCenter.anchoredPosition;
			}
          
			for (int i = 0; i < 3; i++)
			{
				if (null == Buttons[i].RectTransform)
				{
					continue;
				}
				
				UpdateSkillControllerPosition(i);
				
				if (null == rectTransforms[i])
				{
					continue;
				}

				rectTransforms[i].anchoredPosition = _skillButtonPosition[i];
			}
     
			// 궁극기가 나중에 들어옴
			if (true == _doesExtraSkillEffectInShow
			    && false == _extraSkillEffectIn.gameObject.activeSelf)
			{
				// Turns the In effect on during the first Update after the flag is set.
				_extraSkillEffectIn.gameObject.SetActive(true);
			}
		}

		public void ShowExtraSkillEffect(bool isMain, bool didExtraSkillEffectRotate)
		{
			// Extra 스킬이 잠긴 연출이 있는 경우 먼저 확인.
			if (true == _bExtraSkillLocked)
			{
				return;
			}

			if (null == _extraSkillEffectIn || null == _extraSkillEffectOut)
			{
				return;
			}

			// With isMain and no rotation, the first call plays the Out effect, whose finish later
			// shows the In effect, and clears the first flag so the Out effect plays only once
			// until HideExtraSkillEffect. With rotation, the call goes straight to the In effect
			// and leaves the flag set.
			if (true == _isFirstExtraSkillEffect
			    && false == didExtraSkillEffectRotate
			    && true == isMain)
			{
				_extraSkillEffectOut.gameObject.SetActive(true);
				_isFirstExtraSkillEffect = false;
			}
			else if (true == _isFirstExtraSkillEffect
			         && true == didExtraSkillEffectRotate
			         && true == isMain)
			{
				_doesExtraSkillEffectInShow = true;
			}
		}

		public void HideExtraSkillEffect()
		{
			if (null == _extraSkillEffectIn || null == _extraSkillEffectOut)
			{
				return;
			}

			_extraSkillEffectIn.gameObject.SetActive(false);
			_extraSkillEffectOut.gameObject.SetActive(false);

			_doesExtraSkillEffectInShow = false;
			// Re-arms the one-time Out effect.
			_isFirstExtraSkillEffect = true;
		}

		public void OnExtraSkillEffectOutFinshed()
		{
			_doesExtraSkillEffectInShow = true;

			if (_doesExtraSkillEffectInShow)
			{
				_extraSkillEffectIn.gameObject.SetActive(true);
			}
		}

		public void ShowExtraSkillBlockCover()
		{
			_extraSkillBlockCover.gameObject.SetActive(true);
		}

		public void HideExtraSkillBlockCover()
		{
			_extraSkillBlockCover.gameObject.SetActive(false);
		}

		public void ShowExtraSkillLockCover()
		{
			// While this is set, ShowExtraSkillEffect returns at once.
			_bExtraSkillLocked = true;
			_extraSkillLockCover.gameObject.SetActive(true);
		}

		public void HideExtraSkillLockCover()
		{
			_bExtraSkillLocked = false;
			_extraSkillLockCover.gameObject.SetActive(false);
		}
	}
}
