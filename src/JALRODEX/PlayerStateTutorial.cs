/*
 * Tutorial hold state: it plays idle with a 0.3 cross-fade and registers itself as current. Update
 * and exit are empty, so the player stays here until the state is changed from outside.
 */
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateTutorial : StateBasePlayer
    {
        public PlayerStateTutorial(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            _player.Animator.Play("idle", 0.3f);
            _player.SetCurrentState(this);
        }

        public override void OnUpdate()
        {
        }

        public override void ExitState(PlayerState newState)
        {
        }
    }
}
