/*
 * Short state for a blocked run. Entry nudges the player forward by one frame's distance and plays
 * the run clip. Each update returns to None once the battle UI's fixed pad is no longer being
 * moved; exit does nothing.
 */
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateRunCollision : StateBasePlayer
    {
        public PlayerStateRunCollision(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            _player.Transform.Translate(Vector3.forward * Time.deltaTime);
            _player.Animator.Play("run", 0.3f, PlayMode.StopAll);

            _player.SetCurrentState(this);
        }

        public override void OnUpdate()
        {
            UIFixedPad fixedPad = UIBattle.Instance.Pad;

            if (fixedPad.IsPadMoved() == false)
            {
                _player.ChangeState(PlayerState.None);
            }
        }

        public override void ExitState(PlayerState newState)
        {
        }
    }
}
