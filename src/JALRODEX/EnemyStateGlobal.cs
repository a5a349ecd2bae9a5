/*
 * Turns incoming telegrams into state changes on the owning enemy and has no per-frame behaviour
 * of its own. OnHandleMessage switches on the telegram type. For data-carrying telegrams it first
 * applies the data, such as a destination, transform, skill or knockdown, and then requests the
 * new state through setChangeState. Every listed type returns true, including the ones that do
 * nothing; only unlisted types return false.
 */
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// Global State.
    /// </summary>
    public class EnemyStateGlobal : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStateGlobal( Enemy enemy ) : base( enemy )
        {
        }

        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
        }

        /// <summary>
        /// Leave this State.
        /// </summary>
        public override void ExitState()
        {
        }

        /// <summary>
        /// メッセージを処理する
        /// </summary>
        /// <param name="telegram">メッセージ.</param>
        /// <returns><c>true</c> メッセージを処理した.<c>false</c> 未処理.</returns>
        public override bool OnHandleMessage( Telegram telegram )
        {
            // Several unrelated triggers (OtherSideDead, StatusChangeCompleted, LureAggro,
            // Revival, AttackInNotSkillPlaying, SeeTarget and EnemyStop) all lead into Wait.
            switch ( telegram.type )
            {
                case TelegramType.JustActivated:
                    _enemy.setChangeState( EnemyState.JustActivated );
                    return true;
                    
                case TelegramType.WayPoints:
                    _enemy.setChangeState( EnemyState.WayPoints );
                    return true;

                case TelegramType.Pushed:
                    _enemy.setChangeState( EnemyState.Pushed );
                    return true;
                    
                case TelegramType.Stunned:
                    _enemy.setChangeState( EnemyState.Stunned );
                    return true;

                case TelegramType.OtherSideDead:
                    _enemy.setChangeState( EnemyState.Wait );
                    return true;
                        
                case TelegramType.StatusChangeCompleted:
                    _enemy.setChangeState( EnemyState.Wait );
                    return true;
                    
                case TelegramType.LureAggro:
                    _enemy.setChangeState( EnemyState.Wait );
                    return true;

                case TelegramType.Revival:
                    _enemy.setChangeState( EnemyState.Wait );
                    return true;

                case TelegramType.Dead:
                    _enemy.setChangeState( EnemyState.Dead );
                    return true;

                case TelegramType.AttackInNotSkillPlaying:
                    _enemy.setChangeState( EnemyState.Wait );
                    return true;

                case TelegramType.Tutorial:
                    // Blocks re-entering Tutorial and pulling a dead enemy out of Dead; the
                    // telegram still counts as handled when nothing changes.
                    if( _enemy.CurrentState != EnemyState.Tutorial && _enemy.CurrentState != EnemyState.Dead )
                    {
                        _enemy.setChangeState( EnemyState.Tutorial );
                    }
                    return true;

                case TelegramType.SeeTarget:
                    _enemy.setChangeState( EnemyState.Wait );
                    return true;

                case TelegramType.MultiuserLeaderChanged:
                    // Only where Player.IsMultiuserLeader is true does this reset the enemy to
                    // Wait; elsewhere the telegram is consumed with no effect.
                    if( Player.IsMultiuserLeader == true )
                    {
                        _enemy.setChangeState( EnemyState.Wait );
                    }
                    return true;

                // EnemySpawned, EnemyTargetChanged, EnemyIncHP, EnemyDecHP and EnemyDamage return
                // true with no action, so they are reported handled but change nothing.
                case TelegramType.EnemySpawned:
                    return true;
                
                // Enemy相手に操作
                case TelegramType.EnemyDestChanged:
                    // The cast assumes an EnemyDestChanged telegram is an
                    // EnemyDestChangedTelegram, and any other runtime type throws
                    // InvalidCastException. The destination is stored on _run before Run is
                    // entered because Run's EnterState reads it back from _run.Destination.
                    EnemyDestChangedTelegram    changeDestData = ( EnemyDestChangedTelegram )telegram;
                    _enemy._run.SetDestination( changeDestData.destPos, 0.25f );
                    _enemy.setChangeState( EnemyState.Run );
                    return true;

                case TelegramType.EnemyStop:
                    EnemyStopTelegram   stopData = ( EnemyStopTelegram )telegram;
                    // The sender's transform is applied before the switch to Wait, so the enemy
                    // stands where the sender reported it.
                    _enemy.SetTransformInfo( stopData.transformInfo );
                    _enemy.setChangeState( EnemyState.Wait );
                    return true;

                case TelegramType.EnemyTargetChanged:
                    return true;

                case TelegramType.EnemyUseSkill:
                    EnemyUseSkillTelegram   useSkillData = ( EnemyUseSkillTelegram )telegram;
                    // UseSkill is entered only when EnemyUseSkill returns true; on false the enemy
                    // keeps its current state, but the telegram is still reported handled.
                    if( _enemy.EnemyUseSkill( useSkillData.index, useSkillData.transformInfo, useSkillData.isAttack, useSkillData.skillTargetPos, useSkillData.skillTargetRot, useSkillData.playerSessID ) == true )
                    {
                        _enemy.callLookTarget();
                        _enemy.setChangeState( EnemyState.UseSkill );
                    }
                    return true;

                case TelegramType.EnemyIncHP:
                    return true;
                    
                case TelegramType.EnemyDecHP:
                    return true;

                case TelegramType.EnemyDamage:
                    return true;

                case TelegramType.EnemyKnockdown:
                    EnemyKnockdownTelegram knockdownData = ( EnemyKnockdownTelegram )telegram;
                    // Pushed is entered only if EnemyKnockdown accepts the given direction, type,
                    // speed and friction.
                    if( _enemy.EnemyKnockdown( knockdownData.dir, knockdownData.pushedType, knockdownData.speed, knockdownData.friction ) == true )
                    {
                        _enemy.setChangeState( EnemyState.Pushed );
                    }
                    return true;

                case TelegramType.EnemyDead:
                    _enemy.setChangeState( EnemyState.Dead );
                    return true;

                case TelegramType.InstantaneousDeath:
                    // CancelInvoke drops any pending Invoke calls on this enemy before it switches
                    // to Dead. The following DeleteAllDelayedEnemy call acts on the EnemyManager,
                    // not only on this enemy.
                    _enemy.CancelInvoke();
                    _enemy.setChangeState( EnemyState.Dead );
                    EnemyManager.Instance.DeleteAllDelayedEnemy();
                    return true;
            }

            // False tells the caller this telegram type was not handled here.
            return false;
        }
    }
}
