/*
 * Runs one step of a normal-attack combo in the player state machine. Entering plays the current
 * attack skill. Each update times the animation to decide when input for the next attack may be
 * accepted. Once the skill stops playing, the state re-enters Attack or moves to AttackAfterWait,
 * depending on ChooseNextAttack. Input is locked on entry and unlocked on exit, and the skill is
 * stopped only when leaving for a state other than Attack or AttackAfterWait.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateAttack : StateBasePlayer
    {
        private float _animTime;
        private float _currentAnimTime;
        private float _nextAttackEnableStartTime;
        private bool _bNextAnimPlay;

        public PlayerStateAttack(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            // A CurrentAttackIndex of -1 means no attack is queued, so reserved skills are cleared
            // and the player drops to None without registering this state as current.
            if (_player.CurrentAttackIndex == -1)
            {
                _player._skills.ClearReserved();
                _player.ChangeState(PlayerState.None);
                return;
            }

            // If PlaySkill fails, the timers keep their previous values, but the state is still
            // registered as current below.
            if (_player.PlaySkill(_player._skills.CurrentAttack.Index))
            {
                _player._skills.Activate();

                SkillInfo info = _player._skills.CurrentAttack;

                _animTime = 0f;
                _currentAnimTime = 0f;
                _nextAttackEnableStartTime = 0f;
                _bNextAnimPlay = false;
                _player.ClearNextAttackFlag();
                _player.NextAttackInputEnable = false;

                _player.AddExtraSkillValue(_player.Definition.AttackCharge);
                _player.LockInput(true);
                _player.OnSendStateUseSkill();
            }

            _player.SetCurrentState(this);
        }

        public override void OnUpdate()
        {
            // _animTime is zero until the first update after entry, so that update only reads the
            // animation length and the elapsed-time count starts on the next one. For example, a
            // 1.0 s clip gives a window start of 0.3 s.
            if (_animTime == 0f)
            {
                _animTime = _player.Animator.AnimationTime;
                _nextAttackEnableStartTime = _animTime * 0.3f;
            }
            else
            {
                _currentAnimTime += Time.deltaTime;
                if (_currentAnimTime > _nextAttackEnableStartTime)
                {
                    _player.NextAttackInputEnable = true;
                }
                else
                {
                    // Before the window opens, any next-attack flag set by input is cleared every
                    // frame, so early taps are discarded.
                    _player.ClearNextAttackFlag();
                }
            }

            if (_player.IsSkillPlaying == false)
            {
                // Update manual target.
                if (_player.ManualTarget != null)
                {
                    _player.Target = _player.ManualTarget;
                    _player.ManualTarget = null;
                }

                _player.OnLookTarget();

                // Choosing Attack again relies on the state machine calling EnterState anew, which
                // resets the timers and plays the next attack in the chain.
                if (_player.InputController.ChooseNextAttack() == true)
                {
                    _player.InputController.CheckTargetPresentAndLookAtTarget(_player.Target);
                    _player.ChangeState(PlayerState.Attack);
                }
                else
                {
                    _player.ChangeState(PlayerState.AttackAfterWait);
                }
            }
        }

        public override void ExitState(PlayerState newState)
        {
            _player.ClearSkillTarget();
            _player.LockInput(false);

            // Moving to Attack or AttackAfterWait leaves the skill playing; any other target state
            // stops it.
            if (newState != PlayerState.Attack && newState != PlayerState.AttackAfterWait)
            {
                if (_player.IsSkillPlaying == true)
                {
                    _player.StopSkill();
                }
            }
        }
    }
}
