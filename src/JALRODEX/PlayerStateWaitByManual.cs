/*
 * A state whose entry, update and exit are all empty. Entering it does not call SetCurrentState,
 * play an animation or lock input, so the player keeps whatever it had before.
 */
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateWaitByManual : StateBasePlayer
    {
        public PlayerStateWaitByManual(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
        }

        public override void OnUpdate()
        {
        }

        public override void ExitState(PlayerState newState)
        {
        }
    }
}
