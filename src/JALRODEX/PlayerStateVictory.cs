/*
 * Celebration state. Entry clears status changers, starts a 1.5 s timer with OnVictoryTimeOver as
 * its time-over action, and plays the victory sound. Updates tick the timer. After the timer
 * expires and the "victory" clip is no longer playing, they clear passive skills and effects, set
 * DidFinishCelebrate and return to None.
 */
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateVictory : StateBasePlayer
    {
        public PlayerStateVictory(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            _player.DidFinishCelebrate = false;
            _player.OnClearAllStatusChangers();

            _player._victoryWaitTimer.SetTimer(1.5f);
            _player._victoryWaitTimer.SetTimeOverAction(this, _player.OnVictoryTimeOver);

            _player.SetCurrentState(this);

            _player.OnSoundPlay(PlayerSoundType.Victory);
        }

        public override void OnUpdate()
        {
            _player._victoryWaitTimer.Update();
            // Both gates must pass, so the celebration lasts at least 1.5 s and also until the
            // "victory" clip has finished.
            if (false == _player._victoryWaitTimer.IsTimeOver())
            {
                return;
            }

            if (true == _player.Animator.IsPlaying("victory"))
            {
                return;
            }

            _player.DeactivePassiveSkills();
            _player.ClearInfliction();
            _player.ClearImmunity();

            _player.DidFinishCelebrate = true;
            _player.ChangeState(PlayerState.None);
        }

        public override void ExitState(PlayerState newState)
        {
        }
    }
}
