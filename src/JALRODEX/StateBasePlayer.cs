/*
 * Base for one player state: it holds the player and the state value it stands for, with empty
 * enter, update and exit hooks that subclasses override.
 */
using UnityEngine;

namespace JALRODEX
{
    public class StateBasePlayer
    {
        public Player _player;
        public PlayerState _state;

        public StateBasePlayer(Player player, PlayerState state)
        {
            _player = player;
            _state = state;
        }

        public virtual void EnterState() { }
        public virtual void OnUpdate() { }
        public virtual void ExitState(PlayerState newState) { }
    }
}
