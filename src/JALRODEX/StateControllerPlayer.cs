/*
 * Runs a player's state machine. One object per PlayerState is built up front and stored by enum
 * value. ChangeState exits the current object, switches to the target and enters it, and Update
 * forwards to the current object's OnUpdate. _playerState caches the enum value that
 * GetCurrentState reports.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
    public class StateControllerPlayer
    {
        // player
        protected Player _player;
        /// <summary>
        /// Each slot is the PlayerState value cast to int, so the length must stay above the
        /// largest value stored here.
        /// </summary>
        private StateBasePlayer[] _stateGroup = new StateBasePlayer[14];
        private StateBasePlayer _currentState;

        private PlayerState _playerState;
        private bool isNewState;
        /// <summary>
        /// ChangeState and Update both do nothing while this is false; the constructor sets it to
        /// true.
        /// </summary>
        private bool isUseStateController;

        public StateControllerPlayer(Player player)
        {
            _player = player;

            _stateGroup[(int)PlayerState.None] = new PlayerStateNone(player, PlayerState.None);
            _stateGroup[(int)PlayerState.Run] = new PlayerStateRun(player, PlayerState.Run);
            _stateGroup[(int)PlayerState.RunCollision] = new PlayerStateRunCollision(player, PlayerState.RunCollision);
            _stateGroup[(int)PlayerState.Attack] = new PlayerStateAttack(player, PlayerState.Attack);
            _stateGroup[(int)PlayerState.AttackAfterWait] = new PlayerStateAttackAfterWait(player, PlayerState.AttackAfterWait);
            _stateGroup[(int)PlayerState.UseSkill] = new PlayerStateUseSkill(player, PlayerState.UseSkill);
            _stateGroup[(int)PlayerState.Pushed] = new PlayerStatePushed(player, PlayerState.Pushed);
            _stateGroup[(int)PlayerState.Dead] = new PlayerStateDead(player, PlayerState.Dead);
            _stateGroup[(int)PlayerState.Victory] = new PlayerStateVictory(player, PlayerState.Victory);
            _stateGroup[(int)PlayerState.WaitForBoss] = new PlayerStateWaitForBoss(player, PlayerState.WaitForBoss);
            _stateGroup[(int)PlayerState.WaitByManual] = new PlayerStateWaitByManual(player, PlayerState.WaitByManual);
            _stateGroup[(int)PlayerState.Stunned] = new PlayerStateStunned(player, PlayerState.Stunned);
            _stateGroup[(int)PlayerState.Revival] = new PlayerStateRevival(player, PlayerState.Revival);
			_stateGroup[(int)PlayerState.Tutorial] = new PlayerStateTutorial(player, PlayerState.Tutorial);

            isUseStateController = true;
        }

        /// <summary>
        /// Sets the state directly, without running ExitState or EnterState and without the
        /// dead-state guard; null maps to None.
        /// </summary>
        public void SetCurrentState(StateBasePlayer currentState)
        {
            _currentState = currentState;
            if (_currentState != null)
            {
                _playerState = _currentState._state;
            }
            else
            {
                _playerState = PlayerState.None;
            }
        }

        public StateBasePlayer GetPlayerState(PlayerState state)
        {
            CheckValidationForPlayerState(state);
            return _stateGroup[(int)state];
        }

        /// <summary>
        /// Enum.IsDefined is true only for a value that matches a declared PlayerState member, so
        /// an arbitrary int cast to PlayerState fails.
        /// </summary>
        private bool CheckValidationForPlayerState(PlayerState state)
        {
            if (!Enum.IsDefined(typeof(PlayerState), state))
            {
                return false;
            }
            return true;
        }

        public PlayerState GetCurrentState()
        {
            return _playerState;
        }

        public void ChangeState(PlayerState newState)
        {
            if (isUseStateController == false)
            {
                return;
            }
            // 죽으면 State를 만져주지 않게 할 것
            if (_playerState == PlayerState.Dead && newState != PlayerState.Revival)
            {
                return;
            }
            // The cached value changes before ExitState runs, so an exit hook that calls
            // GetCurrentState already sees the new state.
            _playerState = newState;
            
            if (_currentState != null)
            {
                // The outgoing state is told its successor, so its exit logic can depend on where
                // the player goes next.
                _currentState.ExitState(newState);
            }

            if (CheckValidationForPlayerState(newState))
            {
                _currentState = _stateGroup[(int)newState];
            }

            // There is no same-state check, so asking for the current state exits it and enters it
            // again.
            _currentState.EnterState();
        }

        public void Update()
        {
            if (isUseStateController && _currentState != null)
            {
                _currentState.OnUpdate();
            }
        }

        public string GetStateLog()
        {
            return string.Empty;
        }
    }
}
