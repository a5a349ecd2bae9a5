/*
 * Drives the game client through TestGame, booted to the tutorial, and checks how HttpManager
 * calls and the UIIndicator behave when the server refuses a request or can't be reached. Each
 * test pumps frames with RunUntil until its condition holds or the time limit in seconds runs out.
 * Then it asserts on client state: the gold, the items, the retry button and flags such as
 * Sharing.isSuccessSetDate.
 */
using System;
using System.IO;
using System.Linq;
using JALRODEX;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SessionTests
	{
		[Fact]
		public void ARefusedCallTakesItsHandlersErrorPath()
		{
			using (TestGame game = new TestGame())
			using (StringWriter errors = new StringWriter())
			{
				StartTests.BootToTutorial(game);
				TextWriter console = Console.Error;
				// Console.Error is redirected so anything printed while the refusal is handled is
				// captured. The finally puts it back before the empty check, even when an assert
				// throws.
				Console.SetError(errors);
				try
				{
					// An item the server has mounted can't be sold: the server refuses, the handler hides the indicator.
					Item mounted = Items.Instance.GetItemList(ItemType.Weapon, 0, true)[0];
					UIIndicator.Instance.Show(IndicatorState.Loading);
					HttpManager.Instance.CallSellItems(new[] { mounted.ServerIndex });

					// The indicator shown just before is hidden only by the handler, so waiting
					// for it to deactivate marks the refused call as handled.
					Assert.True(game.RunUntil(() => !UIIndicator.Instance.IsActivated, 10f));
					// A new user's 5000 gold and the first login day's reward.
				Assert.Equal(5000 + ServerTRDailyReward.Instance.DailyRewards[0].ResValue, UserGoodsInfo.Gold);
					// The item is still listed under the same server index, so the client kept it.
					Assert.Same(mounted, Items.Instance.FindByServerIndex(mounted.ServerIndex));
				}
				finally
				{
					Console.SetError(console);
				}
				// An empty capture means the refusal went down the error path without writing
				// anything to the error stream.
				Assert.Equal(string.Empty, errors.ToString());
			}
		}

		[Fact]
		public void ANetworkErrorWaitsForRetryAndResends()
		{
			using (TestGame game = new TestGame())
			{
				StartTests.BootToTutorial(game);
				// Stopping the server makes the next call fail with a network error instead of a
				// refusal.
				game.Server.StopAsync().GetAwaiter().GetResult();
				Sharing.isSuccessSetDate = false;

				HttpManager.Instance.CallGetDate();
				Assert.True(game.RunUntil(() => UIIndicator.Instance.transform.Find("btnRetry").gameObject.activeSelf, 10f));
				// Another second is pumped with a condition that never holds, showing that nothing
				// resends the call until retry is clicked.
				game.RunUntil(() => false, 1f);
				Assert.False(Sharing.isSuccessSetDate);

				WebApplication again = GameServer.StandInServer.Start(game.Url);
				try
				{
					UIIndicator.Instance.OnClickRetryRequest();
					Assert.True(game.RunUntil(() => Sharing.isSuccessSetDate, 10f));
				}
				finally
				{
					again.StopAsync().GetAwaiter().GetResult();
				}
			}
		}

		// A network error after an earlier load was hidden still offers retry, and a hide that comes in meanwhile keeps it.
		[Fact]
		public void ANetworkErrorKeepsItsRetryThroughAHide()
		{
			using (TestGame game = new TestGame())
			{
				StartTests.BootToTutorial(game);
				UIIndicator.Instance.Show(IndicatorState.Loading);
				UIIndicator.Instance.Hide();
				Assert.True(game.RunUntil(() => !UIIndicator.Instance.IsActivated, 5f));
				game.Server.StopAsync().GetAwaiter().GetResult();

				HttpManager.Instance.CallGetDate();
				GameObject retry = UIIndicator.Instance.transform.Find("btnRetry").gameObject;
				Assert.True(game.RunUntil(() => retry.activeSelf, 10f));
				// A hide that arrives while retry is offered should leave the indicator and its
				// retry button showing.
				UIIndicator.Instance.Hide();
				game.RunUntil(() => false, 1f);
				Assert.True(UIIndicator.Instance.IsActivated && retry.activeSelf);
			}
		}
	}
}
