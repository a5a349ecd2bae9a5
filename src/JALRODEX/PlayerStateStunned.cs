/*
 * Stun state: entry stops movement, plays idle with all other clips stopped and locks input.
 * Nothing runs per frame, so leaving this state is never triggered from here; exit unlocks input.
 */
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateStunned : StateBasePlayer
    {
        public PlayerStateStunned(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            _player.Stop();
            _player.Animator.Play("idle", 0.3f, PlayMode.StopAll);
            _player.LockInput(true);

            _player.SetCurrentState(this);
        }

        public override void OnUpdate()
        {
        }

        public override void ExitState(PlayerState newState)
        {
            _player.LockInput(false);
        }
    }
}
