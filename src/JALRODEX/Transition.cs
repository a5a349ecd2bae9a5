using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace JALRODEX
{
    // 메모 트랜지션 한개는 조건문 한개다.
    public class Transition
    {
        private bool _isLoop;
        /// <summary>
        /// Set once the work has returned true, and never cleared, so a non-looping transition
        /// fires only once for the life of the object.
        /// </summary>
        private bool _bUsedWork;
        /// <summary>
        /// Unused flag.
        /// </summary>
        private bool _bUsingWork;

        // 실행 함수
        private Work _action	;
        // 실행함수에 필요한 파라미터
        private ArrayList ActionParams = new ArrayList();
        // 해당 조건이 요구하는 상태
        private EnemyState _targetState;
        // 한개의 트랜지션은 복수 의 조건문을 가진다.
        private List<Condition> _conditions = new List<Condition>();


        public Transition()
        { 

        }

        public bool IsLoop
        {
            get
            {
               return _isLoop; 
            }

            set
            {
                _isLoop = value;
            }
        }

        public bool IsUsed
        {
            get
            {
                return _bUsedWork; 
            }
        }

        public EnemyState TargetState
        {
            get
            {
                return _targetState; 
            }

            set
            {
                _targetState = value; 
            }
        }

        // 실행 방식을 바인딩
        public void SetAction(Work work, float value)
        {
            // ActionParams grows each time this is called. Works read index 1, so only the value
            // from the first call is used.
            _action = work;
            ActionParams.Add(0);
            ActionParams.Add(value);
        }

        // 조건문을 리스트에 추가
        public void AddCondition(Condition condition )
        {
            _conditions.Add(condition);
        }

        // 돌면서 만족여부를 판단한다.
        public bool Test()
        {
            // 루프 하지 않을경우 실행 한 번실행 안하게 block
            if (IsLoop == false)
            {
                if (IsUsed == true)
                    return false;
            }

            // test all condition :: 하나라도 거짓이면 false
            bool test = true;
            // Every condition runs even after one has failed, because each condition has side
            // effects such as target search and random picks.
            for ( int i = 0; i < _conditions.Count; i++)
            {
                test &= _conditions[i].Test();
            }
            return test;
        }

        // 실행 방식을 한 번 실행
        public bool Action()
        {
            if (_action != null)
            {
                // A work that returns false leaves the transition unused, so a non-looping rule
                // tries again on the next frame.
                if (_action.Invoke(ActionParams)) // 실행 함수를 한번 실행 후 플래그를 키고 끔
                {
                    _bUsedWork = true;
                    return true;
                }
            }
            return false;
        }
    }

}
