/*
 * Per-enemy state machine: the constructor builds one instance of each state in an array indexed
 * by EnemyState. ChangeState swaps between them with exit and enter hooks, and Update forwards to
 * the running state. Telegrams go to the current state first and then to the global one.
 */
using System;
using UnityEngine;
namespace JALRODEX
{
    public class StateControllerEnemy
    {
        /// <summary>
        /// Holds exactly the 17 states created below, so each EnemyState used as an index must be
        /// between 0 and 16.
        /// </summary>
        StateBase[] _stateGroup = new StateBase[17];

        protected Enemy _enemy;
        public StateBase _currentState;
        public StateBase _globalState;

        public EnemyState _enemyState;
        public EnemyState _preState;

        bool isNewState = false;
        bool isUseStateController = false;
        public StateControllerEnemy(Enemy enemy)
        {
            _enemy = enemy;

            _stateGroup[(int)EnemyState.None] = new EnemyStateNone(enemy);
            _stateGroup[(int)EnemyState.PreWait] = new EnemyStatePreWait(enemy);
            _stateGroup[(int)EnemyState.Wait] = new EnemyStateWait(enemy);
            _stateGroup[(int)EnemyState.PreRun] = new EnemyStatePreRun(enemy);
            _stateGroup[(int)EnemyState.Run] = new EnemyStateRun(enemy);
            _stateGroup[(int)EnemyState.RunAway] = new EnemyStateRunAway(enemy);
            _stateGroup[(int)EnemyState.UseSkill] = new EnemyStateUseSkill(enemy);
            _stateGroup[(int)EnemyState.Pushed] = new EnemyStatePushed(enemy);
            _stateGroup[(int)EnemyState.Dead] = new EnemyStateDead(enemy);
            _stateGroup[(int)EnemyState.Sleep] = new EnemyStateSleep(enemy);
            _stateGroup[(int)EnemyState.JustActivated] = new EnemyStateJustActivated(enemy);
            _stateGroup[(int)EnemyState.Stunned] = new EnemyStateStunned(enemy);
            _stateGroup[(int)EnemyState.WayPoints] = new EnemyStateWayPoints(enemy); 
            _stateGroup[(int)EnemyState.Emit] = new EnemyStateEmit(enemy);
            _stateGroup[(int)EnemyState.Tutorial] = new EnemyStateTutorial(enemy);
            _stateGroup[(int)EnemyState.Stuck] = new EnemyStateStuck(enemy);
            _stateGroup[(int)EnemyState.Global] = new EnemyStateGlobal(enemy);
            

            _globalState = _stateGroup[(int)EnemyState.Global];
            isUseStateController = true;
        }

        /// <summary>
        /// Requires a current state, set by ChangeState or SetCurrentState; the global state is not
        /// updated here.
        /// </summary>
        public void Update()
        {
            _currentState.OnUpdate();
        }

        public StateBase GetEnemyState(EnemyState state)
        {
            CheckValidationForEnemyState(state);
            return _stateGroup[(int)state];
        }

        public EnemyState GetCurrentState()
        {
            return _enemyState;
        }

        /// <summary>
        /// Swaps the running state without calling ExitState or EnterState, and leaves _enemyState
        /// and _preState unchanged.
        /// </summary>
        public void SetCurrentState(StateBase temp)
        {
            _currentState = temp;
        }

        public void SetUseStateController(bool flag)
        {
            isUseStateController = flag;
        }	

        public void ChangeState(EnemyState newState)
        {
            if (_currentState != null)
            {
                _currentState.ExitState();
            }

            // For an undefined value the old state stays and its EnterState runs again, while
            // _enemyState still records the new value.
            if (CheckValidationForEnemyState(newState))
            {
                _currentState = _stateGroup[(int)newState];
            }
            // EnterState runs before the enum fields change, so during it GetCurrentState still
            // returns the previous state. For example, Wait to Run calls Wait.ExitState, then
            // Run.EnterState, then sets _preState to Wait and _enemyState to Run.
            _currentState.EnterState();
            _preState = _enemyState;
            _enemyState = newState;
        }



        bool CheckValidationForEnemyState(EnemyState state)
        {
            // Only values that match a declared EnemyState member pass; a cast such as
            // (EnemyState)99 fails.
            if (!Enum.IsDefined(typeof(EnemyState), state))
            {
                return false;
            }

            return true;
        }
        
        public bool OnHandleMessage(Telegram telegram)
        {
            if (_currentState != null)
            {
                if (_currentState.OnHandleMessage(telegram))
                {
                    return true;
                }
            }

            if (_globalState != null)
            {
                if (_globalState.OnHandleMessage(telegram))
                {
                    return true;
                }
            }

            return false;
        }    
    }
}
