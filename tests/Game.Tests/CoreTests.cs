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
		public void AddChildPutsAnInstanceOfThePrefabUnderItsParent()
		{
			TestEngine.Setup();
			GameObject prefab = new GameObject("Card");
			prefab.SetActive(false);
			new GameObject("Face").transform.SetParent(prefab.transform, false);
			prefab.transform.localPosition = new Vector3(5f, 0f, 0f);
			EngineHost.RegisterResource("Prefabs/UIs/Card", prefab);
			GameObject parent = new GameObject("List");
			parent.transform.position = new Vector3(1f, 2f, 3f);

			GameObject card = AppHelper.AddChild(parent, (GameObject)AppHelper.LoadResource("Prefabs/UIs/", "Card"));

			Assert.NotSame(prefab, card);
			Assert.Equal("Card", card.name);
			Assert.Same(parent.transform, card.transform.parent);
			Assert.Equal(new Vector3(1f, 2f, 3f), card.transform.position);
			Assert.NotNull(card.transform.Find("Face"));
		}

		[Fact]
		public void ServerCheckerFillsTheAddressesFromTheServersList()
		{
			using (TestGame game = new TestGame())
			{
				NetworkURLHolder.WebServerURL = string.Empty;
				new GameObject("HttpManager").AddComponent<HttpManager>();
				ServerChecker checker = Run.Scenes.Add<ServerChecker>(new GameObject("ServerChecker"), "_serverListURL", game.Url);

				checker.CallURLData("4");

				Assert.True(game.RunUntil(() => NetworkURLHolder.WebServerURL.Length > 0, 10f));
				Assert.StartsWith(game.Url, NetworkURLHolder.WebServerURL);
				Assert.StartsWith(game.Url, NetworkURLHolder.AssetBundleURL);
			}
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
		public void SoundFollowsTheOptionKeys()
		{
			TestEngine.Setup();
			PlayerPrefs.SetInt("se", 0);
			PlayerPrefs.SetFloat("bgmVolume", 0.25f);

			Assert.True(SoundManager.Instance.IsMutedSound(SoundType.SE));
			Assert.False(SoundManager.Instance.IsMutedSound(SoundType.BGM));
			Assert.Equal(0.25f, SoundManager.Instance.GetSoundVolume(SoundType.BGM));
			Assert.Equal(0.5f, SoundManager.Instance.GetSoundVolume(SoundType.VOICE));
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
