/*
 * Plays the enemy's current attack or skill, reports which one was used to EnemyManager, and
 * returns to Wait once it stops playing. EnterState takes the index from Skills.CurrentAttack when
 * IsAttack is true and from Skills.Current otherwise. If PlaySkill fails, it goes straight to Wait
 * without sending anything or recording this state. ExitState clears the skill target and turns
 * both the attack and skill behaviours off.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// UseSkill State.
    /// </summary>
    public class EnemyStateUseSkill : StateBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        public EnemyStateUseSkill( Enemy enemy ) : base( enemy )
        {
        }

        /// <summary>
        /// Enter this State.
        /// </summary>
        public override void EnterState()
        {
            // IsCombat is set before the play attempt, so it stays true even when PlaySkill fails.
            _enemy.IsCombat = true;

            int nSkillIndex = 0;
            if ( _enemy.Skills.IsAttack == true )
            {
                nSkillIndex = _enemy.Skills.CurrentAttack.Index;
            }
            else
            {
                nSkillIndex = _enemy.Skills.Current.Index;
            }

            if ( _enemy.PlaySkill( nSkillIndex ) == false )
            {
                _enemy.setChangeState( EnemyState.Wait );
            }
            else
            {
                Player      player = _enemy.Target as Player;
                // The value stays -1 when the target is not a Player.
                int         playerSessID = -1;
                if ( player != null )
                {
                    playerSessID = player.Self.NetworkInfo.SessId;
                }
                if ( _enemy.Skills.IsAttack == true )
                {
                    // The second argument marks the kind: 0 for an attack and 1 for a skill, each
                    // sent with its own current index.
                    EnemyManager.Instance.SendEnemyUseSkill( _enemy.EnemyId, 0, _enemy.Skills.CurrentAttackIndex, _enemy.Transform, _enemy.SkillTargetPos, _enemy.SkillTargetRot, playerSessID );
                }
                else
                {
                    EnemyManager.Instance.SendEnemyUseSkill( _enemy.EnemyId, 1, _enemy.Skills.CurrentSkillIndex, _enemy.Transform, _enemy.SkillTargetPos, _enemy.SkillTargetRot, playerSessID );
                }

                _enemy.Skills.Activate( -1.0f );
                _enemy.SetCurrentState( this );

                if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial )
                {
                    // In tutorial mode, the middle boss playing skill index 1 raises the tutorial
                    // flag for WaitEnemyUseSkill.
                    if (_enemy.IsMiddleBoss && _enemy.currentSkillIndex == 1 )
                    {
                        BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitEnemyUseSkill, true);
                    }
                }
            }
        }

        /// <summary>
        /// Update this State.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            // 今使っているスキルが終わったなら次の状態に移行します.
            if ( _enemy.IsSkillPlaying == false )
            {
                _enemy.setChangeState( EnemyState.Wait );
            }
            else
            {
                // While the skill plays, the enemy keeps turning toward its target unless rotation
                // is locked or its EnemyType is 6.
                if ( _enemy.IsRotationLocked == false )
                {
                    if( _enemy.Definition.EnemyType != 6 )
                    {
                        _enemy.callLookTarget();
                    }
                }
            }
        }

        /// <summary>
        /// Leave this State.
        /// </summary>
        public override void ExitState()
        {
            _enemy.ClearSkillTarget();

            // Skill off
            _enemy.BehaviourAttackOff();
            _enemy.BehaviourSkillOff();
        }
    }
}
