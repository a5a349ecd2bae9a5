using System.Linq;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class CoreTests
	{
		[Fact]
		public void PopupOpenedByNameShowsItsTextAndRunsTheCallbackOnOK()
		{
			TestEngine.Setup();
			Run.Scenes.Register(string.Empty);
			Run.Scenes.Add<PopupControl>(new GameObject("PopupControl"));
			bool yes = false;

			PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, () => yes = true);
			CommonPopup.Instance.SetTextToType("Shop", "Buy it?", "Yes", "No");

			Assert.Contains("Buy it?", CommonPopup.Instance.GetComponentsInChildren<Text>(true).Select(t => t.text));
			Assert.Equal(PopupControl.Instance.POPUP_ROUTE.transform, CommonPopup.Instance.transform.parent);
			CommonPopup.Instance.OKBtnClicked();
			Assert.True(yes);
		}

		[Fact]
		public void UnlockManagerAnswersFromTheUnlockTable()
		{
			using (TestGame game = new TestGame())
			{
				StartTests.BootToTutorial(game);
				AppHelper.CreateFromResources("Prefabs/Unlock/", "UnlockManager");

				UserGoodsInfo.TeamLevel = 9;
				Assert.Equal(10, UnlockManager.Instance.GetUnlockLevelByIndex(6));
				Assert.False(UnlockManager.Instance.CheckUnlock("PvP".GetHashCode()));
				UserGoodsInfo.TeamLevel = 10;
				Assert.True(UnlockManager.Instance.CheckUnlock("PvP".GetHashCode()));
				Assert.True(UnlockManager.Instance.CheckUnlock("NoSuchButton".GetHashCode()));
			}
		}

		[Fact]
		public void AStagePotionBelowTheMaxIsRefilledWhenItsTimeRunsOut()
		{
			using (TestGame game = new TestGame())
			{
				StartTests.BootToTutorial(game);
				AppHelper.CreateFromResources("Prefabs/Data/", "RealTimeManager");
				int max = UserGoodsInfo.StagePotionMaxCount;

				RealTimeManager.Instance.SetAllPotionsTime(max, 0, max, 0, max - 1, 2);
				game.RunUntil(() => false, 1f);
				Assert.Equal(max - 1, UserGoodsInfo.StagePotion);

				Assert.True(game.RunUntil(() => UserGoodsInfo.StagePotion >= max, 5f));
			}
		}
	}
}
