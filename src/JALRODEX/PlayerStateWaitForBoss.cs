/*
 * Entering this state staggers a player's start against a boss: it arms _bossWaitTimer with a
 * delay taken from the player's position in CharActivities.Players, and OnUpdate only ticks that
 * timer.
 */
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// ボス戦開始待機(ボスと戦闘で、一定時間待機してから行動開始する。)
	/// </summary>
	public class PlayerStateWaitForBoss : StateBasePlayer
	{
		public PlayerStateWaitForBoss(Player player, PlayerState state) : base(player, state)
		{
		}

		public override void EnterState()
		{
			float waitTime = 0.0f;
			for (int i = 0; i < CharActivities.Players.Count; i++)
			{
				if (CharActivities.Players[i] == _player)
				{
					// Index 2 gives 0.2; a player not found in the list keeps 0.
					waitTime = i * 0.1f;
					break;
				}
			}

			_player._bossWaitTimer.SetTimer(waitTime);

			_player.SetCurrentState(this);
		}

		public override void OnUpdate()
		{
			_player._bossWaitTimer.Update();
		}

		/// <summary>
		/// ステート処理を終了する
		/// </summary>
		public override void ExitState(PlayerState newState)
		{
		}
	}
}
