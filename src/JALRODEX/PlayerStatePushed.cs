/*
 * Knockback state. Entry locks input, stops the current skill, plays the "slide" skill and
 * disables all skill buttons. While the push velocity is non-zero, the NavAgent moves the player
 * and the body turns away from the push. Once the velocity is zero and the slide skill has ended,
 * the player returns to None with buttons re-enabled, or, in a boss fight, runs back to its
 * assigned boss position. Exit unlocks input.
 */
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStatePushed : StateBasePlayer
    {
        public PlayerStatePushed(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            _player.LockInput(true);
            _player.NavAgent.Resume();

            _player.StopSkill();
            _player.PlaySkill(_player.GetSkillIndex("slide"));
            _player.CallUISkillButtonInteractionAll(false);
            _player.SetCurrentState(this);
        }

        public override void OnUpdate()
        {
            var pushInfo = _player._pushInfo.GetVelocity();

            if (pushInfo == Vector3.zero)
            {
                if (_player.IsSkillPlaying == false)
                {
                    if (!CharActivities.IsThereBoss())
                    {
                        _player.CallUISkillButtonInteractionAll(true);
                        _player.ChangeState(PlayerState.None);
                    }
                    else if (CharActivities.IsThereBoss())
                    {
                        // Boss positions are indexed by OriginalPartyIndex. Skill buttons stay
                        // disabled here and are re-enabled by the Run state when the player
                        // arrives.
                        _player.Run(RunState.ToBossPosition, null, CharActivities.Boss.PlayerPositions[_player.OriginalPartyIndex], 0.09f);
                    }
                }
            }
            else
            {
                _player.NavAgent.Move(pushInfo * Time.deltaTime);
                if (pushInfo != Vector3.zero)
                {
                    Quaternion rotation = Quaternion.LookRotation(-pushInfo, Vector3.up);
                    _player.Transform.rotation = Quaternion.Lerp(_player.Transform.rotation, rotation, TimeHelper.DeltaRealTime * 10);
                }
            }
        }

        public override void ExitState(PlayerState newState)
        {
            _player.LockInput(false);
        }
    }
}
