using System.Linq;
using JALRODEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CharacterTests
	{
		// The tutorial stage's battle, booted as the start plays it: its scenario and lesson skipped by their own Skip
		// buttons.
		public static void BootToBattle(TestGame game)
		{
			game.Boot();
			Assert.True(LobbyEntryTests.RunSkippingScenarios(game, () => BattleManager.Instance != null && BattleManager.Instance.State == BattleState.Battle, 60f));
			SkipTheLesson(game);
		}

		internal static void SkipTheLesson(TestGame game)
		{
			GameObject skip = null;
			Assert.True(game.RunUntil(() => (skip = GameObject.Find("SkipButton")) != null, 30f));
			skip.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}

		// The least damage and the most the rule gives a hit between a hero and an enemy (no attribute
		// value, no item options): attack x weight, within the error either way, through the defence curve.
		public static void DamageBounds(SkillUser user, SkillUser target, float weight, out int min, out int max)
		{
			float attack = user.GetStatus(StatusType.Attack) * weight;
			float curve = 800f / (800f + target.GetStatus(StatusType.Defense) / 10f);
			min = Mathf.Max(1, (int)(curve * attack * 0.9f));
			max = Mathf.Max(1, (int)(curve * attack * 1.1f));
		}

		[Fact]
		public void APlayerRunsToADestinationThroughItsStateMachineAndStopsThere()
		{
			using (TestGame game = new TestGame())
			{
				BootToBattle(game);
				Player player = (Player)CharActivities.Players[0];
				Vector3 destination = player.Transform.position + new Vector3(2f, 0f, 0f);
				player.Run(RunState.Manual, null, destination, 0.01f);
				Assert.Equal(PlayerState.Run, player.CurrentState);

				Assert.True(game.RunUntil(() => player.CurrentState != PlayerState.Run, 5f), "state " + player.CurrentState);
				Assert.True((player.Transform.position - destination).sqrMagnitude <= 0.01f, "at " + player.Transform.position + " not " + destination);
			}
		}

		[Fact]
		public void AHitThroughOnAttackedTakesTheFormulasDamageAndAnEnemyDiesAtZero()
		{
			using (TestGame game = new TestGame())
			{
				BootToBattle(game);
				Player player = (Player)CharActivities.Players[0];
				Enemy enemy = (Enemy)CharActivities.Enemies[0];
				int min, max;
				SEPAttack attack = Attack(enemy);
				DamageBounds(enemy, player, attack.Definition.AttackWeight, out min, out max);
				float hitpoint = player.GetPureStatus(StatusType.Hitpoint);
				int damage = player.OnAttacked(enemy, attack, false);
				Assert.InRange(damage, min, max);
				Assert.Equal(hitpoint - damage, player.GetPureStatus(StatusType.Hitpoint));

				// A critical roll makes the same hit (same error roll) 1.3 times as hard, as SEPAttack passes it on.
				UnityEngine.Random.seed = 7;
				int normal = player.OnAttacked(enemy, attack, false);
				UnityEngine.Random.seed = 7;
				int critical = player.OnAttacked(enemy, attack, true);
				Assert.InRange(critical, (int)(normal * 1.3f) - 1, (int)(normal * 1.3f) + 1);

				// The hero's hit is more than the enemy's hit points: it dies and goes to its Dead state.
				attack = Attack(player);
				DamageBounds(player, enemy, attack.Definition.AttackWeight, out min, out max);
				Assert.InRange(enemy.OnAttacked(player, attack, false), min, max);
				Assert.Equal(0f, enemy.GetPureStatus(StatusType.Hitpoint));
				Assert.True(game.RunUntil(() => enemy.CurrentState == EnemyState.Dead, 2f), "state " + enemy.CurrentState);
			}
		}

		public static SEPAttack Attack(SkillUser user)
		{
			return user.Skills.GetFirstAttack().Definition.CreatePlayers().OfType<SEPAttack>().First();
		}

	}
}
