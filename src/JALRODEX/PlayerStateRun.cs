/*
 * Moves the player toward _player._run.Destination and, each frame, dispatches on RunState to a
 * handler that decides when the run ends and which way to face. Entry and exit bracket a
 * slow-status counter. They also send the destination and the stop over the P2P socket, for the
 * local player in multiuser or the player's own side in PvP. Animation and NavAgent speed are
 * halved while Slow is active. Handlers end the run through ChangeState; unless the new state is
 * Run, ExitState then stops the player and resets RunState to None.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateRun : StateBasePlayer
    {
        public PlayerStateRun(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            // This increment is undone by OnDecStatusChangerSlowAdded in ExitState.
            _player.OnIncStatusChangerSlowAdded();

            if (Sharing.IsMultiuser && _player.IsLocalPlayer)
            {
                // In multiuser play only the local player sends its destination; in PvP only the
                // player's own side does.
                SocketP2PProtocol.SendPlayerDestChanged(_player.Self.NetworkInfo.SessId, _player._run.Destination, _player._run.SqrStoppingDistance, _player.Self.Definition.Index);
            }
            else if (Sharing.IsPvPMode && !_player.IsPvPEnemy())
            {
                SocketP2PProtocol.SendPlayerDestChanged(_player.Self.NetworkInfo.SessId, _player._run.Destination, _player._run.SqrStoppingDistance, _player.Self.Definition.Index);
            }

            var isSlowStatusChanged = _player.OnIsStatusChanged(StatusChangerType.Slow);
            _player.Animator.Play("run", 0.3f, PlayMode.StopAll);
            // Slow halves both clip speed and NavAgent speed; for example, a definition Speed of 4
            // becomes 2.
            _player.Animator.SetSpeed("run", isSlowStatusChanged ? 0.5f : 1f);
            _player.NavAgent.speed = _player.Self.Definition.Speed * (isSlowStatusChanged ? 0.5f : 1f);
            _player.SetDestination(_player._run.Destination);
            _player._run.SetRetargetingTime(-1f);
            _player.SetCurrentState(this);
        }

        public override void OnUpdate()
        {
            _player.UpdateRunTarget();

            // Even after this ChangeState to None, the switch below still runs this frame, and a
            // handler may call ChangeState again.
            if (_player.InputController.CheckMoveEnable() == false)
            {
                _player.ChangeState(PlayerState.None);
            }

            // Arrival is tested against the current position once, before the dispatch, and passed
            // to each handler that uses it.
            var arrived = _player._run.IsArrived(_player.Transform.position);

            switch (_player.RunState)
            {
                case RunState.ToEnemy:
                    RunStateToEnemy(_player, arrived);
                    break;
                case RunState.ToBossPosition:
                    RunStateToBossPosition(_player, arrived);
                    break;
                case RunState.ToSelectedPlayer:
                    RunStateToSelectedPlayer(_player, arrived);
                    break;
                case RunState.Manual:
                    RunStateManual(_player, arrived);
                    break;
                // This case only lerps rotation and never checks arrival, so the run is not ended
                // from here.
                case RunState.NetworkSyncronization:
                    RunStateNetworkSyncronization(_player);
                    break;
                case RunState.ToFormation:
                    RunStateFormation(_player, arrived);
                    break;
                case RunState.RunAway:
                    RunStateRunAway(_player, arrived);
                    break;
                case RunState.ToPortal:
                    RunStateToPortal(_player, arrived);
                    break;
                default:
                    break;
            }
        }

        public override void ExitState(PlayerState newState)
        {
            _player.OnDecStatusChangerSlowAdded();

            // A Run-to-Run transition skips the stop message, Stop and the RunState reset. Moving
            // to UseSkill skips only the network stop message.
            if (newState != PlayerState.Run)
            {
                if (Sharing.IsMultiuser && _player.IsLocalPlayer)
                {
                    if (newState != PlayerState.UseSkill)
                    {
                        SocketP2PProtocol.SendPlayerStop(_player.Self.NetworkInfo.SessId, _player._transform, _player.Self.Definition.Index);
                    }
                }
                else if (Sharing.IsPvPMode && !_player.IsPvPEnemy())
                {
                    if (newState != PlayerState.UseSkill)
                    {
                        SocketP2PProtocol.SendPlayerStop(_player.Self.NetworkInfo.SessId, _player.Transform, _player.Self.Definition.Index);
                    }
                }

                _player.Stop();
                _player.RunState = RunState.None;
            }

        }

        /// <summary>
        /// Goes to None when the target is gone or reached. Otherwise it calls Run toward the
        /// target's transform every frame, with the stored stopping distance, so a moving enemy is
        /// followed.
        /// </summary>
        public void RunStateToEnemy(Player player, bool isArrived)
        {
            if (player.IsTargetAbsent == true)
            {
                player.ChangeState(PlayerState.None);
            }
            else
            {
                if (isArrived)
                {
                    player.ChangeState(PlayerState.None);
                }
                else
                {
                    _player.Run(RunState.ToEnemy, _player.Target.Transform, Vector3.zero, _player._run.SqrStoppingDistance);
                }
            }


            player.RotationLerp();
        }

        /// <summary>
        /// On arrival, skill buttons are re-enabled and the state returns to None. If the boss is
        /// sleeping or appearing, the arrival is also flagged and reported, over the network in
        /// multiuser play or directly to the boss otherwise.
        /// </summary>
        public void RunStateToBossPosition(Player player, bool isArrived)
        {
            if (isArrived)
            {
                player.CallUISkillButtonInteractionAll(true);

                if (CharActivities.Boss.IsSleeping || CharActivities.Boss.IsAppear)
                {
                    player.IsArrivedBossPosition = true;

                    if (Sharing.IsMultiuser)
                    {
                        SocketP2PProtocol.SendBossPositionArrived(player.Self.NetworkInfo.SessId);
                    }
                    else
                    {
                        CharActivities.Boss.OnPlayerArrived();
                    }

                    player.ChangeState(PlayerState.None);
                }
                else
                {
                    player.CallUISkillButtonInteractionAll(true);
                    player.ChangeState(PlayerState.None);
                }
            }
            player.RotationLerp();
        }

        public void RunStateToSelectedPlayer(Player player, bool isArrived)
        {
            // With no tactics type selected, following the selected player is abandoned at once.
            if(TacticsType.None == Sharing.CurTacticsType)
            {
                player.ChangeState(PlayerState.None);
                return;
            }
            
            // MakePlayerRunToPosition is called only when this player has arrived and the selected
            // player is neither running manually nor in RunCollision; otherwise the destination is
            // sent again.
            if (isArrived && player.SelectedPlayer != null && player.SelectedPlayer.RunState != RunState.Manual && player.SelectedPlayer.CurrentState != PlayerState.RunCollision)
            {
                player.MakePlayerRunToPosition();
            }
            else
            {
                player.SendPlayerDestChanged();
            }

            if (player.SelectedPlayer != null)
            {
                // The body turns toward the selected player, unless both stand at the same
                // position, where LookRotation would get a zero vector.
                Vector3 direction = player.SelectedPlayer.Transform.position - player.Transform.position;
                if (direction != Vector3.zero)
                {
                    Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
                    player.Transform.rotation = Quaternion.Lerp(player.Transform.rotation, rotation, Time.deltaTime * 10f);
                }
            }

            player.RotationLerp();
        }

        /// <summary>
        /// On arrival, a player that is not the selected one turns to match the selected player's
        /// facing, by looking at its own position plus that forward vector. While still running, it
        /// faces the destination directly.
        /// </summary>
        public void RunStateManual(Player player, bool isArrived)
        {
            if (isArrived)
            {
                if (!player.IsSelectedPlayer)
                {
                    player.Transform.LookAt(player.SelectedPlayer.Transform.forward + player.Transform.position);
                }

                player.ChangeState(PlayerState.None);
            }
            else
            {
                player.Transform.LookAt(player._run.Destination);
            }


            player.RotationLerp();
        }

        public void RunStateNetworkSyncronization(Player player)
        {
            player.RotationLerp();
        }

        /// <summary>
        /// On arrival the state goes to None and then straight to Victory, with the rotation set to
        /// FormationForward in between when that vector is non-zero.
        /// </summary>
        public void RunStateFormation(Player player, bool isArrived)
        {
            if (isArrived)
            {
                player.ChangeState(PlayerState.None);

                Vector3 forward = player.FormationForward;
                if (forward != Vector3.zero)
                {
                    player.Transform.rotation = Quaternion.LookRotation(forward);
                }

                // play victory.
                player.ChangeState(PlayerState.Victory);
            }
            else
            {   // formation moving, and cancel logic.
                player.SendPlayerDestChanged();
            }

            if (!isArrived)
            {
                Vector3 direction = player._run.Destination - player.Transform.position;
                if (direction != Vector3.zero)
                {
                    Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
                    player.Transform.rotation = rotation;
                }
            }

        }

        /// <summary>
        /// Arrival starts the run-away timer on the input controller before the player goes idle;
        /// while running, the destination is re-sent and the body snaps to face it.
        /// </summary>
        public void RunStateRunAway(Player player, bool isArrived)
        {
            if (isArrived)
            {
                player.InputController.SetRunAwayTimer();
                player.ChangeState(PlayerState.None);
            }
            else
            {
                player.SendPlayerDestChanged();
            }


            if (!isArrived)
            {
                Vector3 direction = player._run.Destination - player.Transform.position;
                if (direction != Vector3.zero)
                {
                    Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
                    player.Transform.rotation = rotation;
                }
            }
        }

        /// <summary>
        /// A run to the portal ends early when TargetingSystem finds a target: the target is set
        /// and the player goes to None. Otherwise the body snaps to face the destination.
        /// </summary>
        public void RunStateToPortal(Player player, bool isArrived)
        {
            if (isArrived)
            {
                player.ChangeState(PlayerState.None);
            }
            else
            {
                #region FindTargetDo
                SkillUser target;
                if (TargetingSystem.FindTargetInNormal(_player, out target))
                {
                    _player.SetTarget(target, false);
                    _player.ChangeState(PlayerState.None);
                    return;
                }
                #endregion

                Vector3 direction = player._run.Destination - player.Transform.position;
                if (direction != Vector3.zero)
                {
                    Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
                    player.Transform.rotation = rotation;
                }
            }
        }
    }
}
