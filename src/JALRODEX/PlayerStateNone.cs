/*
 * Idle resting state: entering cross-fades to "idle" over 0.3, and nothing runs per frame or on
 * exit. Unlike most of the other states, it does not call SetCurrentState.
 */
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateNone : StateBasePlayer
    {
        public PlayerStateNone(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            _player.Animator.Play("idle", 0.3f);
        }

        public override void OnUpdate()
        {
        }

        public override void ExitState(PlayerState newState)
        {
        }
    }
}
