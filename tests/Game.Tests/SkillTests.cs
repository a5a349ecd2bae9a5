using System;
using System.Linq;
using JALRODEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SkillTests
	{
		// The first hero, its target the first enemy, brought within its skill's reach.
		private static Player HeroBeside(Enemy enemy)
		{
			Player player = (Player)CharActivities.Players[0];
			enemy.Transform.position = player.Transform.position + new Vector3(1f, 0f, 0f);
			player.Target = enemy;
			return player;
		}

		[Fact]
		public void AHerosSkillPlaysItsAttackEventOnTheEnemy()
		{
			using (TestGame game = new TestGame())
			{
				CharacterTests.BootToBattle(game);
				Enemy enemy = (Enemy)CharActivities.Enemies[0];
				Player player = HeroBeside(enemy);
				player.UseSkill(UserBattleType.Skill, 0);
				player.ChangeState(PlayerState.UseSkill);
				Assert.True(player.IsSkillPlaying);

				// The skill's weight 2 is more than the enemy's hit points.
				Assert.True(game.RunUntil(() => enemy.IsDead, 3f), "hit points " + enemy.GetPureStatus(StatusType.Hitpoint));
				Assert.True(game.RunUntil(() => !player.IsSkillPlaying, 3f));
			}
		}


		[Fact]
		public void AStunTakesHoldForItsDurationThenEnds()
		{
			using (TestGame game = new TestGame())
			{
				CharacterTests.BootToBattle(game);
				Enemy enemy = (Enemy)CharActivities.Enemies[0];
				enemy.ChangeStatus(StatusChangerType.Stun, 0f, null, default(ChangeStatusParticleOffset), 1f, false, 0f, false);
				Assert.True(enemy.IsStatusChanged(StatusChangerType.Stun));
				Assert.False(enemy.CheckMoveEnableBase());
				Assert.Equal(EnemyState.Stunned, enemy.CurrentState);

				EngineHost.RunFor(0.5f);
				Assert.True(enemy.IsStatusChanged(StatusChangerType.Stun));
				Assert.True(game.RunUntil(() => !enemy.IsStatusChanged(StatusChangerType.Stun), 1f));
				Assert.True(enemy.CheckMoveEnableBase());
			}
		}

		// A stunned hero stays in its stun state with its input locked; its next state, once the stun is over, frees it.
		[Fact]
		public void AHerosStunLocksItsInputUntilItsNextState()
		{
			using (TestGame game = new TestGame())
			{
				CharacterTests.BootToBattle(game);
				Player player = (Player)CharActivities.Players[0];
				// The enemy far out of reach, so the battle runs on for the status bar below.
				CharActivities.Enemies[0].Transform.position = player.Transform.position + new Vector3(50f, 0f, 0f);
				player.ChangeStatus(StatusChangerType.Stun, 0f, null, default(ChangeStatusParticleOffset), 1f, false, 0f, false);
				Assert.Equal(PlayerState.Stunned, player.CurrentState);
				Assert.True(player.IsInputLocked);

				Assert.True(game.RunUntil(() => !player.IsStatusChanged(StatusChangerType.Stun), 10f));
				player.ChangeState(PlayerState.None);
				Assert.False(player.IsInputLocked);

				// Its status bar shows 7 icons, a persistent one too; more wait hidden and move up as icons go.
				UIPlayerStatusChangers bar = player.InputController.UIController.StatusChangers;
				Func<int> shown = () => Enumerable.Range(0, 7).Count(i => bar.transform.Find("_icons" + i).gameObject.activeSelf);
				Assert.Equal(0, shown());
				Buff(player, StatusChangerType.IncreaseAttack, 1f, true);
				EngineHost.RunFor(0.1f);
				Assert.Equal(1, shown());
				// Two buffs renewed before their first icons run out: those two icons expire together on a full bar.
				foreach (StatusChangerType type in new[] { StatusChangerType.IncreaseDefense, StatusChangerType.IncreaseCriticalProb })
					Buff(player, type, 0.5f, false);
				Buff(player, StatusChangerType.CurseImmunity, 10f, false);
				Buff(player, StatusChangerType.SlowImmunity, 10f, false);
				foreach (StatusChangerType type in new[] { StatusChangerType.IncreaseDefense, StatusChangerType.IncreaseCriticalProb })
					Buff(player, type, 10f, false);
				Buff(player, StatusChangerType.BleedImmunity, 0.25f, true);
				Buff(player, StatusChangerType.BurnImmunity, 10f, false);
				Assert.Equal(7, shown());
				float firstIconsOut = Time.time + 0.6f;
				Assert.True(game.RunUntil(() => Time.time > firstIconsOut, 10f));
				Assert.Equal(7, shown());
				// A hidden one moves up when an icon is taken off; one taken off while hidden frees no slot.
				Buff(player, StatusChangerType.PoisonImmunity, 1f, true);
				player.RemoveStatusChanger(StatusChangerType.CurseImmunity);
				Assert.Equal(7, shown());
				Buff(player, StatusChangerType.DeadlyPoisonImmunity, 10f, false);
				player.RemoveStatusChanger(StatusChangerType.DeadlyPoisonImmunity);
				player.ClearAllStatusChangers();
				Assert.Equal(0, shown());
				Buff(player, StatusChangerType.StunImmunity, 10f, false);
				Assert.Equal(1, shown());
			}
		}

		private static void Buff(Player player, StatusChangerType type, float duration, bool isPersistent)
		{
			player.ChangeStatus(type, 1f, null, default(ChangeStatusParticleOffset), duration, false, 0f, isPersistent);
		}

		[Fact]
		public void CoolTimeBlocksASecondUseUntilItRunsOut()
		{
			using (TestGame game = new TestGame())
			{
				CharacterTests.BootToBattle(game);
				// The enemy far out of reach, so it lives and the battle runs on.
				Enemy enemy = (Enemy)CharActivities.Enemies[0];
				Player player = HeroBeside(enemy);
				enemy.Transform.position = player.Transform.position + new Vector3(50f, 0f, 0f);
				player.UseSkill(UserBattleType.Skill, 0);
				player.ChangeState(PlayerState.UseSkill);
				Assert.False(player.IsSkillUsable(0));
				Assert.True(game.RunUntil(() => player.IsSkillUsable(0), player.GetSkillArray()[0].CoolTime + 1f));
				Assert.Equal(BattleState.Battle, BattleManager.Instance.State);
			}
		}
	}
}
