/*
 * Moves the enemy toward _run.Destination in a mode chosen by RunState: Pursuit of Target, Wander
 * on a random range and timer, or a plain move under None. EnterState adds the Slow changer and
 * announces the destination, and it starts the animation and path only when the NavAgent is
 * enabled with positive speed. ExitState removes the Slow changer, sends a stop and resets
 * RunState to None, so RunState must be set again before each entry. OnUpdate falls back to Wait
 * on arrival, on timeout or when the target is lost, and Wander switches itself to Pursuit when a
 * target enters the awoken radius.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// Run State.
    /// </summary>
    public class EnemyStateRun : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStateRun( Enemy enemy ) : base( enemy )
        {
        }

        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
            _enemy.AddStatusChangerSlowAdded();

            EnemyManager.Instance.SendEnemyDestChanged( _enemy.EnemyId, _enemy._run.Destination );

            if ( _enemy.IsCombat == false )
            {
                if ( _enemy.DoesUseDestWaitTime == true )
                {
                    // Outside combat, DestWaitTime is set 1 to 1.5 seconds ahead when the wait is
                    // used, or cleared to 0 when it is not; in combat it is left unchanged.
                    _enemy.DestWaitTime = Time.time + UnityEngine.Random.Range( 1.0f, 1.5f );
                }
                else
                {
                    _enemy.DestWaitTime = 0.0f;
                }
            }

            // These early returns also skip SetCurrentState, the animation and the path setup.
            if ( _enemy.NavAgent.enabled == false )
            {
                return;
            }
            if ( _enemy.NavAgent.speed <= 0.0f )
            {
                return;
            }

            _enemy.Animator.Play( "run", 0.15f, PlayMode.StopAll );

            _enemy.ApplySlowStatusToSpeed("run");

            switch ( _enemy.RunState )
            {
                case RunState.Wander:
                    _enemy.SetRandomWanderRange();
                    _enemy.SetRandomWanderTimer( _enemy.WanderTimeMin, _enemy.WanderTimeMax );
                    break;

                default:
                    break;
            }

            _enemy.SetDestination( _enemy._run.Destination );
            _enemy._run.SetRetargetingTime( -1.0f );
            _enemy.SetCurrentState( this );
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            // The switch below still runs in the same frame after this request, so later branches
            // may issue another setChangeState.
            if ( _enemy.CheckMoveEnableBase() == false )
            {
                _enemy.setChangeState( EnemyState.Wait );
            }

            switch ( _enemy.RunState )
            {
                case RunState.Pursuit:
                    if ( _enemy.Target == null )
                    {
                        _enemy.setChangeState( EnemyState.Wait );
                    }

                    else if ( _enemy._run.IsArrived2( _enemy.Transform.position ) == true )
                    {
                        _enemy.setChangeState( EnemyState.Wait );
                    }

                    else
                    {
                        // Switch to another player when approaching them.
                        SkillUser   skillUser;
                        // While pursuing, any target found in the awoken radius replaces the
                        // current one and keeps the existing squared stopping distance.
                        if ( _enemy.IsTargetInAwokenRadius( out skillUser ) == true )
                        {
                            _enemy.Target = skillUser;
                            _enemy._run.SetTarget( _enemy.Target.Transform, _enemy._run.SqrStoppingDistance );
                            _enemy.SetDestination( _enemy._run.Destination );
                        }
                    }
                    break;

                case RunState.Wander:
                    // Wander timer check
                    if ( _enemy.WanderTimer.IsTimeOver() == true )
                    {
                        _enemy.SetRandomWanderWaitTimer( _enemy.WanderWaitTimeMin, _enemy.WanderWaitTimeMax );
                        _enemy.setChangeState( EnemyState.Wait );
                    }

                    // Arrival check
                    else if ( _enemy._run.IsArrived2( _enemy.Transform.position ) == true )
                    {
                        _enemy.SetRandomWanderWaitTimer( _enemy.WanderWaitTimeMin, _enemy.WanderWaitTimeMax );
                        _enemy.setChangeState( EnemyState.Wait );
                    }

                    // This check runs even after a Wait request above, so a target found in the
                    // same frame still switches RunState to Pursuit.
                    SkillUser	skillUserWander;
                    if ( _enemy.IsTargetInAwokenRadius( out skillUserWander ) == true )
                    {
                        _enemy.Target = skillUserWander;
                        _enemy.RunState = RunState.Pursuit;
                        float	offset = 0.0f;						// Calculate the distance with the target
                        // The stopping distance is squared to match SqrStoppingDistance. For
                        // example, MaxCollisionSize 1 and a target radius of 0.5 give (1.5 +
                        // 0.75)² = 5.0625.
                        offset = _enemy.MaxCollisionSize * 1.5f + _enemy.Target.NavAgent.radius * 1.5f;
                        offset *= offset;

                        _enemy._run.SetTarget( _enemy.Target.Transform, offset );
                        _enemy.SetDestination( _enemy._run.Destination );

                        // Here the broadcast uses the target's current position rather than
                        // _run.Destination.
                        EnemyManager.Instance.SendEnemyDestChanged( _enemy.EnemyId, _enemy.Target.Transform.position );
                    }
                    else
                    {
                        _enemy.SetDestination( _enemy._run.Destination );
                    }
                    break;

                case RunState.None:
                default:
                    // Arrival check
                    if ( _enemy._run.IsArrived2( _enemy.Transform.position ) == true )
                    {
                        _enemy.setChangeState( EnemyState.Wait );
                    }
                    break;
            }

            _enemy.RotationLerp();
        }

        /// <summary>
        /// Leave this State.
        /// </summary>
        public override void ExitState()
        {
            _enemy.RemoveStatusChangerSlowAdded();

            // A stop is sent and the agent halted only when its speed is positive, mirroring the
            // speed check in EnterState.
            if ( _enemy.NavAgent.speed > 0.0f )
            {
                EnemyManager.Instance.SendEnemyStop( _enemy.EnemyId, _enemy.Transform );
                _enemy.Stop();
            }
            _enemy.RunState = RunState.None;
        }

        /// <summary>
        /// Message handling.
        /// </summary>
        /// <param name="telegram">Message.</param>
        /// <returns><c>true</c>, if message was handled, <c>false</c> otherwise.</returns>
        public override bool OnHandleMessage( Telegram telegram )
        {
            switch ( telegram.type )
            {
                // Being attacked while no skill is playing interrupts running in favour of Wait;
                // every other telegram returns false.
                case TelegramType.AttackInNotSkillPlaying:
                    _enemy.setChangeState( EnemyState.Wait );
                    return true;
            }

            return false;
        }
    }
}
