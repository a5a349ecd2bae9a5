/*
 * Brings a dead player back. Entry unlocks input, resets status, stops skills and updates the UI
 * and HP gauge, using a PvP-specific bar for self or opponent, then restarts battle. If only one
 * multiuser party member is then alive, this player becomes the master and shows the leader mark.
 * The first update switches straight to None.
 */
using UnityEngine;

namespace JALRODEX
{
    public class PlayerStateRevival : StateBasePlayer
    {
        public PlayerStateRevival(Player player, PlayerState state)
            : base(player, state)
        {
        }

        public override void EnterState()
        {
            _player.LockInput(false);
            _player.OnResetStatus();
            _player.StopSkill();

            // Call UI On Revival
            _player.CallUIOnAlive();

            if (Sharing.IsPvPMode)
            {
                if (_player.IsPvPEnemy())
                {
                    // The opponent's gauge is snapped to full without animating.
                    _player.HpGauge.ImmediateRatio(1f);
                    _player.EnableHPGauge(true, PvPHPBarType.Opponent);
                }
                else
                {
                    _player.EnableHPGauge(true, PvPHPBarType.Self);
                }
            }

            _player.OnSetHPGauge();
            _player.StartBattle();

            int aliveCount = 0;
            _player.ShowLeaderMark(false);

            for (int index = 0; index < Sharing.MultiuserParty.Count; ++index)
            {
                // Count alive players.
                if (!Sharing.MultiuserParty[index].IsDead)
                {
                    aliveCount++;
                }
            }

            // With exactly one member not flagged dead, the master role moves to this player; with
            // zero or several, the master is left as it was and the leader mark stays hidden.
            if (1 == aliveCount)
            {
                Sharing.MultiuserMaster = _player.Self;
                _player.ShowLeaderMark(true);
            }

            _player.SetCurrentState(this);
        }

        public override void OnUpdate()
        {
            _player.ChangeState(PlayerState.None);
        }

        public override void ExitState(PlayerState newState)
        {
        }
    }
}
