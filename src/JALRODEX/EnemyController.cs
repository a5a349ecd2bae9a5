/*
 * Drives an enemy's AI from table data: the constructor maps condition names to condition
 * factories and action names to Work handlers, and CreateTransitions turns each attack pattern row
 * into a Transition of conditions plus one action. Update either walks waypoints while the enemy
 * is in PreWait or JustActivated, or tests the transitions registered for the current state and
 * runs each passing one. CreateTransitions needs SetAttackAIInfo called first, since it returns
 * early while the attack info is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
// AI Condition들을 관리합니다.
public class EnemyController : EnemyInputController
{
    private TRPatternEnemyAttack	m_AttackAIInfo;
    private TRPatternEnemyMove		m_MoveAIInfo;
    /// <summary>
    /// Position in the move pattern's waypoint list; it is reset to 0 when a move pattern is loaded
    /// and advanced after each waypoint is issued.
    /// </summary>
    private int _currentWayPointIndex = 0;

    protected Dictionary<string,Work> m_WorkMap = new Dictionary<string, Work>();
    private Dictionary<string, Func<Condition>> _conditionCreatorMap = new Dictionary<string, Func<Condition>>();
    List<Transition> _transitionList = new List<Transition> ();
    /// <summary>
    /// Transitions grouped by the state in which they are tested; RegisterTransitionList files each
    /// one under Wait only, so attack transitions run only while the enemy waits.
    /// </summary>
    private Dictionary<EnemyState, List<Transition>> _transitionMap = new Dictionary<EnemyState, List<Transition>>();

    public EnemyController(Enemy enemy) : base(enemy)
    {
        _conditionCreatorMap.Add("CheckHPEnemy", HPCondition.Creator);
        _conditionCreatorMap.Add("ComputationInterval", DistanceCondition.Creator);
        _conditionCreatorMap.Add("AbnormalityState", StatusCondition.Creator);
        _conditionCreatorMap.Add("CheckHPPlayer", TargetHPCondition.Creator);
        _conditionCreatorMap.Add("RandomAction", RandomActionCondition.Creator);
        _conditionCreatorMap.Add("Movable", MovableCondition.Creator);

		// Handlers keyed by the ActionName of pattern action rows.
		m_WorkMap.Add ("RunAway", RunAway);
        m_WorkMap.Add("UseAttack", UseAttack);
        m_WorkMap.Add("ChangeSkill", ChangeSkill);
        m_WorkMap.Add("UseCurrentSkill", UseCurrentSkill);
        m_WorkMap.Add("UseAnotherSkill", UseAnotherSkill);

        m_WorkMap.Add("RunningWithDistance", RunningWithDistance);
        m_WorkMap.Add("RunningWithTime", RunningWithTime);
        m_WorkMap.Add("RunEscape", RunEscape);

        m_WorkMap.Add("DoSelectedRandomAction", DoSelectedRandomAction);
    }

    // attack AI 데이터 가져오기
    public void SetAttackAIInfo(int index)
    {
        if (index == 0)
        {
            return;
        }

        m_AttackAIInfo = Tables.Instance.GetPatternEnemyAttack(index);
    }

    // move AI 데이터 가져오기
    public void SetMoveAIInfo(int index)
    {
        if(index == 0)
        {
            return;
        }
        m_MoveAIInfo = Tables.Instance.GetPatternEnemyMove(index);
        _currentWayPointIndex = 0;
    }
    public void CreateTransitions()
    {
        // 공격 AI 리스트 작성
        if(m_AttackAIInfo == null)
        {
            return;
        }

        for (int i = 0; i < m_AttackAIInfo.Count; ++i)
        {
            CreateTransition (i);
        }
    }

    public void CreateTransition(int i)
    {
   
        // IsLoop is set inside the condition loop, so a row with zero conditions leaves it false
        // and yields a transition whose Test returns true until its action first succeeds.
        Transition transition = new Transition ();
        // Condition 을 만족하는 조건문을 생성
        for (int j = 0; j < m_AttackAIInfo.ConditionCount(i) ; ++j)
        {

            // Every condition of the row goes into one transition, and Transition.Test needs all
            // of them to pass.
            TRPatternCondition condition = Tables.Instance.GetPatternCondition (m_AttackAIInfo.ConditionIndex(i, j));
            transition.IsLoop = Convert.ToBoolean(m_AttackAIInfo.IsLoop(i));
            // Throws KeyNotFoundException if the row's ConditionName is not one of the six
            // registered names.
            Func<Condition> creator = _conditionCreatorMap[condition.ConditionName];

            Condition cond = creator.Invoke();
            cond.SetProperties (_enemy, condition.Values, condition.Predicate);
            transition.AddCondition (cond);
        }

        // Transition 의 액션을 람다 함수로 생성
        TRPatternAction patternAction = Tables.Instance.GetPatternAction(
            p => p.Index == m_AttackAIInfo.BehaviorIndex(i));
        // Throws KeyNotFoundException for an ActionName missing from m_WorkMap.
        Work transitionAction = m_WorkMap[patternAction.ActionName];

        // SetAction stores a placeholder 0 and then this float, which is why every handler reads
        // its parameter from array[1].
        transition.SetAction(transitionAction, (float)patternAction.Values[0]);

        _transitionList.Add (transition);

        RegisterTransitionList (transition);
    }

    private void RegisterTransitionList(Transition transition)
    {
        EnemyState[] targetStates = new EnemyState[] {
            EnemyState.Wait
        };


        for (int i = 0; i < targetStates.Length; i++)
        {
            

            if( !_transitionMap.ContainsKey(targetStates[i])) {
                _transitionMap.Add(targetStates[i], new List<Transition>());
            }
            _transitionMap[targetStates[i]].Add(transition);
        }
    }

    // 상태에 따라 이동 AI 또는 공격 AI 를 갱신
    public override void Update()
    {
        // owner 가 있을시, ownser 의 실행여부만 판단
        if (Sharing.IsMultiuser && !Sharing.IsMultiuserMasterToMe)
            return;

        // 객체들을 돌면서 AI 를 작성
        if ( _enemy.GetCurrentState() == EnemyState.PreWait || _enemy.GetCurrentState() == EnemyState.JustActivated)
            UpdateMoveInfo();
        else
            UpdateAttackInfo();
    }
    /// <summary>
    /// BehaviorPattern 1 goes through WaitJustPoint, 2 patrols only when the definition speed is
    /// above zero, and any other value does nothing.
    /// </summary>
    private void UpdateMoveInfo()
    {
        if(m_MoveAIInfo == null)
        {
            return;
        }
        // 순찰 하지 않는다.
        if( m_MoveAIInfo.BehaviorPattern == 1)
        {
            WaitJustPoint();
        }
        // 순 찰 시킨다
        else if (m_MoveAIInfo.BehaviorPattern == 2 )
        {
            if(_enemy.Definition.Speed > 0f )
                MoveAIWayPoint();
        }
    }
    private void UpdateAttackInfo()
    {
        // 공격 AI 리스트 작성
        if (m_AttackAIInfo == null)
        {
            return;
        }

        EnemyState current = _enemy.GetCurrentState();

        if(!_transitionMap.ContainsKey(current)) {
            return;
        }


        List<Transition> candidates = _transitionMap[current];

        for (int i = 0; i < candidates.Count; ++i)
        {
            if( candidates[i].Test()) {
                candidates[i].Action();
            }
        }
    }


    /// <summary>
    /// The enemy sleeps only when it uses a destination wait time, is not in combat and Time.time
    /// has reached DestWaitTime; otherwise it goes on to the next waypoint.
    /// </summary>
    public void WaitJustPoint()
    {
        bool bHasTime = false;
        if( _enemy.DoesUseDestWaitTime) {
            bHasTime  = !_enemy.IsCombat && Time.time >= _enemy.DestWaitTime;
        }

        if (bHasTime)
        {
            _enemy.setChangeState(EnemyState.Sleep);
        }
        else
        {
            MoveAIWayPoint();
        }
    }
    public void MoveAIWayPoint()
    {
        // 더이상 도착할 곳이 없을 시 원래 자리로 돌아가는 행동을 한다.
        if (_currentWayPointIndex > 3)
        {
            _enemy.setChangeState(EnemyState.Wait);
        }
        // A zero vector marks an empty waypoint slot, which ends patrol by switching to Wait.
        if (m_MoveAIInfo.WayPoint(_currentWayPointIndex) != Vector3.zero)
        {
            NavMeshHit hit;

            Vector3 waypoint = m_MoveAIInfo.WayPoint(_currentWayPointIndex);
            // NavMeshAgent.Raycast traces along the navmesh toward the waypoint without moving the
            // agent; hit.position is the point the trace reached, and that point becomes the run
            // target.
            _enemy.NavAgent.Raycast(waypoint, out hit);

            _enemy._run.SetWayPoint(hit.position, 0f);

            ++_currentWayPointIndex;
            _enemy.setChangeState(EnemyState.PreRun);
        }
        else
        {
            _enemy.setChangeState(EnemyState.Wait);
        }
    }
    // 도망 (미구현)
    public bool RunAway(ArrayList array)
    {
        return false;
    }

    // 움직이는 방식 거리기반 도망
    public bool RunningWithDistance(ArrayList array)
    {
        //이동거리 자리 파라미터 1
        float runValue = (float) array[1];
        Vector3 direction = Vector3.zero;

        if( null == _enemy.Target ) {
            return false;
        }

        // Direction points from the target to the enemy. Example: enemy at (0,0,0), target at
        // (3,0,4) and runValue 5 give destination (-3,0,-4).
        direction = (_enemy.Transform.position - _enemy.Target.Transform.position).normalized;

        Vector3 destination = direction * runValue + _enemy.Transform.position;

        NavMeshHit hit;
        // Raycast returns true when the trace is blocked; then headings at 120, 240 and 360
        // degrees from the enemy's forward are tried, and the first unblocked one's hit point is
        // used. If all three are blocked, the straight-away destination is kept.
        bool retPath = _enemy.NavAgent.Raycast(destination, out hit);


        //패스가 없다면 120도간격으로 돌며 갈수 있는 길 찾기
        if (retPath == true)
        {
            for (int i = 1; i <= 3; ++i)
            {
                Quaternion qRot = Quaternion.AngleAxis(i * 120.0f, Vector3.up);

                Vector3 vRot = qRot * _enemy.Transform.forward;

                Vector3 runDestination = vRot.normalized * runValue + _enemy.Transform.position;
                
                bool retRotPath = _enemy.NavAgent.Raycast(runDestination, out hit);

                if (retRotPath == false)
                {
                    destination = hit.position;
                    break;
                }
            }
        }

        _enemy._run.SetDestination(destination, 0.25f);
        _enemy.setChangeState(EnemyState.RunAway);
        return true;
    }
    // 움직이는 방식 시간기반 도망
    public bool RunningWithTime(ArrayList array)
    {
        //이동거리 시간 파라미터 1
        float runValue = (float)array[1];

        // Aims at a point 999999 units away along the flee direction rather than a table distance;
        // the rest works as in RunningWithDistance.
        float maxRunningDistance = 999999.0f;

        Vector3 direction = Vector3.zero;
        if (null == _enemy.Target)
        {
            return false;
        }

        direction = (_enemy.Transform.position - _enemy.Target.Transform.position).normalized;

        Vector3 destination = direction * maxRunningDistance + _enemy.Transform.position;

        NavMeshHit hit;
        bool retPath = _enemy.NavAgent.Raycast(destination, out hit);

        
        //패스가 없다면 120도간격으로 돌며 갈수 있는 길 찾기
        if(retPath == true)
        {
            for(int i = 1; i <= 3; ++i)
            {
                Quaternion qRot = Quaternion.AngleAxis(i * 120.0f, Vector3.up);

                Vector3 vRot = qRot * _enemy.Transform.forward;

                Vector3 runDestination = vRot.normalized * maxRunningDistance + _enemy.Transform.position;

                bool retRotPath = _enemy.NavAgent.Raycast(runDestination, out hit);

                if(retRotPath == false)
                {
                    destination = hit.position;
                    break;
                }
            }
        }

        _enemy._run.SetDestination(destination, 0.25f);
        _enemy.setChangeState(EnemyState.RunAway);
        return true;
    }

    // 도망가던 방향으계속 도망감 미구현
    public bool RunEscape(ArrayList array)
    {
        //이동거리 시간 파라미터 1
        float runValue = (float)array[1];
        return false;
    }

    /// <summary>
    /// Turns a 1-based table value into a 0-based index, mapping zero and negatives to 0: 3 gives
    /// 2, while 0 and -1 give 0.
    /// </summary>
    int GetAttackIndex(int value)
    {
        if (value <= 0)
        {
            return 0;
        }

        return value -1;
    }
    
    // 기본 공격 , 상태가 변경되지 않을 시 아무 동작 하지 않음
    public bool UseAttack(ArrayList array)
    {
        // Attack starts only from Wait; false also comes back when ChooseAttack rejects the index,
        // and then no behaviour is switched on.
        if( _enemy.GetCurrentState() != EnemyState.Wait )
            return false;
        // The parameter is boxed as a float by SetAction, so it is unboxed as float before the int
        // cast; unboxing it straight to int would throw InvalidCastException.
        if (!_enemy.ChooseAttack (GetAttackIndex((int)(float)array[1])))
            return false;

        _enemy.BehaviourAttackOn ();
        return true;
    }

	int GetSkillIndex(int value)
	{
		if (value <= 0) {
			return 0;
		}

		return value -1;
	}
    // 파라미터의 번호로 스킬 변경
    public bool ChangeSkill(ArrayList array)
    {
        // 파라미터를 이용해서 스킬 변경 
        float value1 = (float) array[1];

        int index = GetSkillIndex((int)value1);

        // currentSkillIndex keeps whatever GetValidSkillIndex returns even if ChooseSkill then
        // fails, and UseCurrentSkill uses that value later.
        _enemy.currentSkillIndex = _enemy.Skills.GetValidSkillIndex(index);

		if ( _enemy.ChooseSkill (_enemy.currentSkillIndex) ) {
			return true;
		}
			
		return false;
    }

    // 스킬 변경후 공격 , 상태가 변경되지 않을 시 아무 동작 하지 않음
    public bool UseCurrentSkill(ArrayList array)
    {
        if ( _enemy.GetCurrentState() != EnemyState.Wait )
            return false;
        if (!_enemy.ChooseSkill (_enemy.currentSkillIndex) )
            return false;

        _enemy.BehaviourSkillOn ();
        return true;
    }
    


    // 인덱스를 이용한 스킬 사용
    public bool UseAnotherSkill(ArrayList array)
    {
        // Unlike UseCurrentSkill, the index comes from the parameter and currentSkillIndex is left
        // untouched.
        if (_enemy.GetCurrentState() != EnemyState.Wait)
            return false;

        int index = GetSkillIndex((int)(float)array[1]);
        if ( !_enemy.ChooseSkill(index) ){
            return false;
        }

        _enemy.BehaviourSkillOn();
        return true;
    }

    // 결정된 개량적 인공지능 동작을 실행함
    public bool DoSelectedRandomAction(ArrayList array) {
        // Runs the action RandomActionCondition stored during Test. The handler's result is
        // ignored and true is always returned, so a non-looping transition is marked used even
        // when the handler did nothing.
        EnemyActionType type = _enemy.GetSelectedRandomAction();
        switch( type) {

            case EnemyActionType.Attack:
                UseAttack(array);
                break;

            case EnemyActionType.Skill:
                UseCurrentSkill(array);
                break;

            case EnemyActionType.FleeWithDistance:
                RunningWithDistance(array);
                break;

            case EnemyActionType.FleeWithTime:
                RunningWithTime(array);
                break;
        }

        return true;
    }
}
}
