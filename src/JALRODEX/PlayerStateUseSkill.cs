/*
 * Plays the player's currently selected active skill. On a successful PlaySkill it starts the
 * cooldown, updates the skill button UI, adds charge to the extra skill meter, locks input and
 * starts a wait timer. Each update waits for the skill to stop, then re-enables buttons for
 * skills, applies any manual target and returns to None. Exit clears the skill target, resets the
 * follow camera for the selected player, unlocks input, and stops a still-playing skill unless the
 * player is moving into Attack.
 */
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateUseSkill : StateBasePlayer
    {
        /// <summary>
        /// Slot 2 is the one whose use resets the extra skill value instead of adding to it; slots
        /// 0 and 1 add Skill1Charge and Skill2Charge below.
        /// </summary>
        private const int extraSkillIndex = 2;


        public PlayerStateUseSkill(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            if (_player.PlaySkill(_player._skills.Current.Index))
            {
                if (_player._skills.CurrentSkillIndex == extraSkillIndex)
                    _player.ResetExtraSkillValue();

                SkillInfo info = _player._skills.Current;
                // The same cooldown from GetCoolTimeToSkillOptioin is passed both to the skill
                // activation and to the button UI, so the two show the same timing.
                _player._skills.Activate(_player.GetCoolTimeToSkillOptioin());

                _player.CallUISkillButtonOnUseSkill(_player._skills.CurrentSkillIndex, _player.GetCoolTimeToSkillOptioin());

                if (_player.IsSelectedPlayer) _player.SetExtraSkill();

                if (_player.CurrentSkillIndex == 0)
                {
                    _player.AddExtraSkillValue(_player.Definition.Skill1Charge);
                }
                else if (_player.CurrentSkillIndex == 1)
                {
                    _player.AddExtraSkillValue(_player.Definition.Skill2Charge);
                }

                _player.LockInput(true);

                // Call rangeEnd function.
                _player.InputController.PreViewSkillRangeEnd(_player.CurrentSkillIndex);

                _player.OnSendStateUseSkill();

                _player.SetUseSkillWaitTimer();
            }

            // The state is registered as current even when PlaySkill failed and none of the setup
            // above ran.
            _player.SetCurrentState(this);
        }

        public override void OnUpdate()
        {
            if (_player.IsSkillPlaying == false)
            {
                // Enable InputController
                if (_player._skills.IsSkill) _player.CallUISkillButtonInteractionAll(true);

                // Update manual target.
                if (_player.ManualTarget != null)
                {
                    _player.Target = _player.ManualTarget;
                    _player.ManualTarget = null;
                    _player.OnLookTarget();
                }

                _player.ChangeState(PlayerState.None);
            }
        }

        public override void ExitState(PlayerState newState)
        {
            _player.ClearSkillTarget();

            if (_player == BattleManager.Instance.GetSelectedPlayer())
            {
                OffsetFollowCamera.Instance.ClearInitOffset();
            }

            _player.LockInput(false);

            if (newState != PlayerState.Attack)
            {
                if (_player.IsSkillPlaying == true)
                {
                    _player.StopSkill();
                }
            }
        }
    }
}
