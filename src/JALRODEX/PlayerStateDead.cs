/*
 * Carries out the player's death. On entry it locks input, removes the player from its side's
 * forces, passes leadership to someone still alive, notifies the opposite side when no boss is
 * present, marks the player dead and plays the "dead" skill. Each update moves the body by any
 * remaining push velocity through the NavAgent. On the first frame that velocity is zero, it stops
 * navigation, tells the boss, decides whether the mission fails, and clears passive skills and
 * effects. ExitState is empty, so leaving this state undoes none of this.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateDead : StateBasePlayer
    {
        /// <summary>
        /// Set once the one-time stop work has run, so that work does not repeat on later updates
        /// while the push stays zero.
        /// </summary>
        bool DidPushFinish;

        public PlayerStateDead(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            _player.LockInput(true);
            _player.ShowLeaderMark(false);
            _player.OnClearAllStatusChangers();

            // The removal happens before the leader search below, so that search looks only at the
            // remaining members.
            CharActivities.GetOurForces(_player).Remove(_player as SkillUser);

            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
            {
                // In team battle the master role passes to the first party member who is alive and
                // is not this player; if none qualifies, the master is left unchanged.
                if (_player.Self == Sharing.MultiuserMaster)
                {
                    for (int index = 0; index < Sharing.MultiuserParty.Count; ++index)
                    {
                        // Change to alive player.
                        if (!Sharing.MultiuserParty[index].IsDead && Sharing.MultiuserParty[index] != _player.Self)
                        {
                            Sharing.MultiuserMaster = Sharing.MultiuserParty[index];
                            Sharing.MultiuserParty[index].Body.ShowLeaderMark(true);
                            break;
                        }
                    }
                }   // end if master
            }
            else
            {
                // Outside team battle, a dead leader hands off to the first remaining member of
                // its forces. Leader stays null if that list is empty or its first entry is not a
                // Player.
                if (_player.Leader == _player)
                {
                    _player.Leader = null;
                    if (CharActivities.GetOurForces(_player).Count > 0)
                    {
                        _player.Leader = CharActivities.GetOurForces(_player)[0] as Player;
                        if (_player.Leader != null)
                        {
                            _player.Leader.ShowLeaderMark(true);
                        }
                    }
                }
            }

            // The opposite-side notification and the PvP finish check run only when no boss is
            // present.
            if (!CharActivities.IsThereBoss())
            {
                List<SkillUser> players = CharActivities.GetOppositiveForces(_player);
                for (int index = 0; index < players.Count; index++)
                {
                    players[index].OnOtherSideDead(_player);
                }

                BattleManager.Instance.CheckPvPFinish();
            }

            _player.Target = null;
            _player.Self.IsDead = true;
            // The NavAgent is resumed so the push movement in OnUpdate can still move the body.
            _player.NavAgent.Resume();
            _player.StopSkill();

            _player.PlaySkill(_player.GetSkillIndex("dead"));
            _player.CallUIOnDead();

            DidPushFinish = false;
            _player.SetCurrentState(this);

            // Outside team battle, if the dead player was the selected one, a switch of selection
            // is queued using its definition index.
            if (_player.SelectedPlayer == _player && Sharing.GetCurrentGamePlayMode() != GamePlayMode.TeamBattle)
            {
                _player.Squad.EnqueueSwitchSelectedPlayerCommand(_player.Definition.Index);
            }
        }

        public override void OnUpdate()
        {
            var pushInfo = _player._pushInfo.GetVelocity();

            // A zero push velocity means the knockback is over; DidPushFinish makes this block run
            // only once.
            if (pushInfo == Vector3.zero && DidPushFinish == false)
            {
                _player.Stop();
                _player.NavAgent.Stop(true);

                _player.NavAgent.enabled = false;

                if (CharActivities.Boss != null)
                {
                    CharActivities.Boss.OnOtherSideDead(_player);
                }

                if (_player.IsPvPEnemy() == false)
                {
                    // In single-user play the mission fails only when no players remain and no
                    // boss is present, and PvP shows a loss result instead. In multiuser play,
                    // only the death of Party[0] fails the mission.
                    if (Sharing.IsMultiuser == false)
                    {
                        // Fail 
                        if (CharActivities.Players.Count == 0 && !CharActivities.IsThereBoss())
                        {
                            if (true == Sharing.IsPvPMode)
                            {
                                UIPvPResult.Instance.SetResult(false);
                            }
                            else
                            {
                                BattleManager.Instance.OnMissionFail();
                            }
                        }
                    }
                    else
                    {
                        if (_player.Self == Sharing.Party[0])
                        {
                            BattleManager.Instance.OnMissionFail();
                        }
                    }
                }

                _player.DeactivePassiveSkills();
                _player.ClearInfliction();
                _player.ClearImmunity();
                DidPushFinish = true;
            }
            else if (pushInfo != Vector3.zero)
            {
                _player.NavAgent.Move(pushInfo * Time.deltaTime);

                if (pushInfo != Vector3.zero)
                {
                    // The body turns to face against the push direction, lerping by ten times the
                    // real delta time each frame.
                    Quaternion rotation = Quaternion.LookRotation(-pushInfo, Vector3.up);
                    _player.Transform.rotation = Quaternion.Lerp(_player.Transform.rotation, rotation, TimeHelper.DeltaRealTime * 10);
                }
            }
        }

        public override void ExitState(PlayerState newState)
        {
        }
    }
}
