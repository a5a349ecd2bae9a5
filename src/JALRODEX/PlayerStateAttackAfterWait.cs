/*
 * Handles the pause after an attack. It plays the matching "attack_N_end" clip, and during the
 * first half of that clip's length a chosen next attack switches back to Attack. When the clip
 * stops, the state returns to None. If no end clip exists for the current index, the state is
 * flagged as empty and the first update goes to None. Input stays locked and the attack index is
 * kept only when the exit leads back to Attack.
 */
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateAttackAfterWait : StateBasePlayer
    {
        #region Members
        private int animIndex;
        private string animName;

        private float _currAnimationTime;
        private float _maxAnimationTime;
        private bool _bEmptyAnim;
        #endregion

        #region Functions
        public PlayerStateAttackAfterWait(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            _player.NextAttackInputEnable = true;

            // Play Anim.
            animIndex = _player.CurrentAttackIndex + 1;
            // The clip name uses CurrentAttackIndex + 1, so index 0 gives "attack_1_end".
            animName = "attack_" + animIndex + "_end";

            _bEmptyAnim = false;
            if (_player.Animator.CheckAnimToName(animName) == false)
            {
                _bEmptyAnim = true;
                // This early return skips LockInput and SetCurrentState, so the empty branch in
                // OnUpdate is all that runs afterwards.
                return;
            }

            _player.Animator.PlayNoCrossFade(animName);

            _currAnimationTime = 0f;
            _maxAnimationTime = _player.Animator.GetClipTime(animName);
            // Only the first half of the clip accepts a chained attack; for example, a 0.8 s clip
            // gives a 0.4 s window.
            _maxAnimationTime /= 2f;
            _player.Animator.Play("idle");
            _player.LockInput(true);

            _player.SetCurrentState(this);
        }

        public override void OnUpdate()
        {
            if (_bEmptyAnim == true)
            {
                // Update manual target.
                if (_player.ManualTarget != null)
                {
                    _player.Target = _player.ManualTarget;
                    _player.ManualTarget = null;
                }

                _player.ChangeState(PlayerState.None);
                return;
            }

            if (_player.Animator.IsPlaying(animName) == true)
            {
                _currAnimationTime += Time.deltaTime;
                // After the window closes, a chosen attack is not acted on, and the state just
                // waits for the clip to end.
                if (_currAnimationTime < _maxAnimationTime)
                {
                    if (_player.InputController.ChooseNextAttack() == true)
                    {
                        _player.InputController.CheckTargetPresentAndLookAtTarget(_player.Target);
                        _player.ChangeState(PlayerState.Attack);
                    }
                }
            }
            else
            {
                // Update manual target.
                if (_player.ManualTarget != null)
                {
                    _player.Target = _player.ManualTarget;
                    _player.ManualTarget = null;
                }

                _player.ChangeState(PlayerState.None);
            }
        }

        public override void ExitState(PlayerState newState)
        {
            // Returning to Attack keeps input locked and the attack index intact, so the combo
            // continues; any other exit unlocks input and clears the index.
            if (newState != PlayerState.Attack)
            {
                _player.LockInput(false);
                _player.Skills.ClearAttackIndex();
            }
        }
        #endregion
    }
}
