/*
 * Waypoint patrol: entry sets the start point, and each update advances to the next path on
 * arrival. It then searches the awoken radius and calls callRun once a target is found.
 */
using UnityEngine;
/// <summary>
/// 적 유닛 움직이는 상태
/// </summary>
namespace JALRODEX
{
    public class EnemyStateWayPoints : StateBase
    {
        public EnemyStateWayPoints(Enemy enemy) : base(enemy) { }
        public override void EnterState()
        {
            _enemy.WayPoint.SetStartPoint(_enemy.NavAgent, _enemy.Transform);
            _enemy.SetCurrentState(this);
        }
        public override void OnUpdate()
        {
            // StateBase.OnUpdate is empty, so this call does nothing.
            base.OnUpdate();
            if (_enemy.WayPoint.IsArrived())
            {
                _enemy.WayPoint.MoveToNextPath(_enemy.NavAgent, _enemy.Transform);
            }

            this._enemy.callFindTargetWithAwokenRadius();
            if (null != this._enemy.Target)
            {
                this._enemy.callRun();
            }
        }

        public override void ExitState() 
        {

        }
    }
}
