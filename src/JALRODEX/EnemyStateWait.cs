/*
 * Idle behaviour for one enemy: on entry it plays the idle animation and, for emitters, restarts
 * the emit cooldown. Each update an emitter counts that cooldown down and switches to emitting.
 * Any other enemy attacks, chases its target or starts wandering. Messages can force a run, a
 * skill use or an immediate death; anything else returns false so the controller can pass it on.
 */
using UnityEngine;
/// <summary>
/// 적 유닛 대기 상태
/// </summary>
namespace JALRODEX
{
    public class EnemyStateWait : StateBase
    {
        public EnemyStateWait(Enemy enemy) : base(enemy) { }
        public override void EnterState()
        {
            _enemy.Animator.Play("idle", 0.15F, PlayMode.StopSameLayer);
            if (_enemy.IsEmitter)
            {
                // Restarting here means an emitter waits a full EmitCoolTime each time it returns
                // to idle.
                _enemy.EmitCoolTimer.SetTimer(_enemy.EmitCoolTime);
            }
            _enemy.SetCurrentState(this);
        }
        public override void OnUpdate()
        {
            if (_enemy.IsEmitter)
            {
                _enemy.EmitCoolTimer.Update();
                // With the cooldown over but the spawn check false, the enemy stays idle and
                // retries every update.
                if (_enemy.EmitCoolTimer.IsTimeOver() && _enemy.DoesNumberOfSpawnedEnemyRemainWithMax())
                {
                    _enemy.setChangeState(EnemyState.Emit);
                }
            }
            else 
            {
                if (_enemy.DoesSubUpdateLock)
                    return;
                if(null != _enemy.Target )
                {
                    if (_enemy.IsBehaviorOn(EnemyBehaviour.Attack) || _enemy.IsBehaviorOn(EnemyBehaviour.Skill))
                    {
                        if (_enemy.IsTargetInAwokenRadius(_enemy.Target))
                        {
                            bool canUseSomething = false;
                            float sqrDistance = 0.0f;
                            // Attack wins: with the Attack flag on, CanUseSkill is never tried
                            // even if Skill is also on. Both branches lead to UseSkill after
                            // facing the target.
                            if (_enemy.IsBehaviorOn(EnemyBehaviour.Attack))
                            {
                                if (_enemy.CanUseAttack(out sqrDistance))
                                {
                                    _enemy.callLookTarget();
                                    _enemy.setChangeState(EnemyState.UseSkill);
                                    canUseSomething = true;
                                }
                            }
                            else if (_enemy.IsBehaviorOn(EnemyBehaviour.Skill))
                            {
                                if (_enemy.CanUseSkill(out sqrDistance))
                                {
                                    _enemy.callLookTarget();
                                    _enemy.setChangeState(EnemyState.UseSkill);
                                    canUseSomething = true;
                                }
                            }

                            // If nothing is usable, the chase stops at the squared distance
                            // written out by CanUseAttack or CanUseSkill; at zero nav speed the
                            // enemy simply stays idle.
                            if (!canUseSomething)
                            {
                                if (_enemy.NavAgent.speed > 0)
                                {
                                    _enemy.RunState = RunState.Pursuit;
                                    _enemy._run.SetDestination(_enemy.Target.Transform.position, sqrDistance);
                                    _enemy.callRun();
                                }
                            }
                        }
                        else
                        {
                            if (_enemy.NavAgent.speed > 0)
                            {
                                _enemy.RunState = RunState.Pursuit;
                                float squareDistance = 0.0f;
                                // Outside the awoken radius the stop range is 1.5 times both
                                // sizes, then squared like the value passed at the other call:
                                // MaxCollisionSize 1 and target radius 0.5 give 2.25, so 5.0625.
                                squareDistance = _enemy.MaxCollisionSize * 1.5f + _enemy.Target.NavAgent.radius * 1.5f;
                                squareDistance *= squareDistance;
                                _enemy._run.SetDestination(_enemy.Target.Transform.position, squareDistance);
                                _enemy.callRun();
                            }
                        }
                    }
                }
                else if(_enemy.CheckMoveEnableBase())
                {
                    // Reached with no target and movement allowed; wandering starts when the wait
                    // timer is inactive or has run out, otherwise the enemy keeps idling. A target
                    // with neither Attack nor Skill on also leaves it idle.
                    if (_enemy.WanderWaitTimer.IsActive)
                    {
                        if (_enemy.WanderWaitTimer.IsTimeOver())
                        {
                            _enemy.RunState = RunState.Wander;
                            _enemy.setChangeState(EnemyState.Run);
                        }
                    }
                    else 
                    {
                        _enemy.RunState = RunState.Wander;
                        _enemy.setChangeState(EnemyState.Run);
                    }
                }
            }
        }
        public override void ExitState() 
        {
        }
        public override bool OnHandleMessage(Telegram telegram)
        {
            switch (telegram.type)
            {
                case TelegramType.Run:
                    {
                        _enemy.setChangeState(EnemyState.Run);
                        return true;
                    }

                case TelegramType.UseSkill:
                    {
                        // A UseSkill message also turns the enemy toward its target first, as the
                        // update path does.
                        _enemy.callLookTarget();
                        _enemy.setChangeState(EnemyState.UseSkill);
                        return true;
                    }

                case TelegramType.InstantaneousDeath:
                    {
                        // CancelInvoke runs before the switch to Dead; afterwards every delayed
                        // enemy held by EnemyManager is deleted.
                        _enemy.CancelInvoke();

                        _enemy.setChangeState(EnemyState.Dead);
                        EnemyManager.Instance.DeleteAllDelayedEnemy();
                        return true;
                    }
            }
            return false;
        }
    }
}
