using System.Linq;
using System.Net.Http;
using System.Reflection;
using JALRODEX;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The lobby of a returning user (LobbyTests.BootReturning), and what the B screens' tests share.
	internal static class Lobby
	{
		public static TestGame Boot()
		{
			TestGame game = new TestGame();
			LobbyTests.BootReturning(game);
			return game;
		}

		// The text of a result card's label.
		public static string Label(UIResultPlayer card, string name)
		{
			return card.GetComponentsInChildren<UnityEngine.UI.Text>(true).Single(text => text.name == name).text;
		}

		// Runs frames until the lobby has moved to the screen T and its fade is done.
		public static T Wait<T>(TestGame game) where T : Component
		{
			T screen = null;
			Assert.True(game.RunUntil(() => (screen = Object.FindObjectOfType<T>()) != null && !UIFadeInOut.Instance.IsFading, 10f));
			return screen;
		}

		// A call of another device's user straight to the stand-in server; answers its "data".
		public static JToken Api(TestGame game, string path)
		{
			using (HttpClient client = new HttpClient())
				return JObject.Parse(client.GetStringAsync(game.Url + "/api/" + path).GetAwaiter().GetResult())["data"];
		}

		// The game's device logged in again: the server's own view of the user (its goods, quests and affinity quests).
		public static JToken ServerLogin(TestGame game)
		{
			return Api(game, "pub/login/" + SystemInfo.deviceUniqueIdentifier + "4/4");
		}

		// The mailbox opened and every waiting mail claimed from its button; the client's goods then equal the server's (a
		// second login of the game's device answers them, so a test's last step).
		public static void ClaimTheMail(TestGame game)
		{
			LobbyManager.Instance.TopInfo.OpenMailPopup();
			Assert.True(game.RunUntil(() => Object.FindObjectOfType<MailItem>() != null, 10f));
			UIMail.Instance.OnClickGetAllBtn();
			Assert.True(game.RunUntil(() => UserMailList.m_aMails.All(m => m.Status != (int)MailStatus.Wait), 10f));
			JToken user = ServerLogin(game)["user"];
			Assert.Equal(new[] { (long)user["gold"], (long)user["crystal"], (long)user["stagePotion"], (long)user["affinityPotion"], (long)user["honorPoint"] },
				new[] { UserGoodsInfo.Gold, UserGoodsInfo.Crystal, UserGoodsInfo.StagePotion, UserGoodsInfo.AffinityPotion, UserGoodsInfo.HonorPoint });
		}

		// Another device's user, logged in: (ticket, nickname).
		public static (string, string) OtherUser(TestGame game, string deviceId)
		{
			JToken login = Api(game, "pub/login/" + deviceId + "4/4");
			return ((string)login["ticket"], (string)login["user"]["name"]);
		}

		// The tab of the shop opened, its cards made once the server's shop is in; ordered as the rows' OrderNumber.
		public static UIShopContent[] ShopCards(TestGame game, ShopCategory tab)
		{
			LobbyManager.Instance.ShopMove((int)tab);
			UIShop shop = Wait<UIShop>(game);
			Assert.True(game.RunUntil(() => shop.GetComponentInChildren<UIShopContent>() != null, 10f));
			return shop.GetComponentsInChildren<UIShopContent>();
		}

		// A tap on the main lobby: the lobby's own touch handling selects it, as on a device, and the draw's box touch
		// (Gotcha.ProcessTouch) starts from the finger selected last.
		public static void TapTheLobby()
		{
			EngineHost.Click(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
			EngineHost.RunFrames(3);
		}

		// Once the draw's movie has dropped its box, taps it where it stands on the screen; it opens.
		public static void TapTheBox(TestGame game)
		{
			GachaBoxInfoHook box = null;
			Assert.True(game.RunUntil(() => Object.FindObjectOfType<Gotcha>() is Gotcha gotcha && gotcha.DoesEndMovie && (box = Object.FindObjectOfType<GachaBoxInfoHook>()) != null, 20f));
			EngineHost.Click(OffsetFollowCamera.Instance.Camera.WorldToScreenPoint(box.transform.position));
			EngineHost.RunFrames(3);
			Assert.True(box._boxInfo.IsOpened);
		}

		// A draw from the gacha tab's card: the movie drops its box, a tap opens it, OK goes back to the shop.
		public static void Draw(TestGame game, UIShopContent card)
		{
			card.ClickedBuyBtn();
			TapTheBox(game);
			EngineHost.RunFor(2f);
			Object.FindObjectOfType<Gotcha>().OnOkButton();
			Assert.True(game.RunUntil(() => Sharing.FrameTop() == FrameType.Shop && Object.FindObjectOfType<UIShopContent>() != null, 10f));
		}

		public static int ItemCount()
		{
			return Enumerable.Range(0, (int)ItemType.Max).Sum(t => Items.Instance.GetList((ItemType)t).Count);
		}
	}

	public class LobbyBTests
	{
		// A friend's honor (claimed from the mail) buys the honor goods; then too little honor is refused by the shop's own check, which says why.
		[Fact]
		public void HonorGoodsAreBoughtWithAFriendsHonor()
		{
			using (TestGame game = Lobby.Boot())
			{
				JToken friend = Lobby.Api(game, "pub/login/honorfriend4/4");
				Lobby.Api(game, "outgame/friendApply/t/" + friend["ticket"] + "/" + UserGoodsInfo.ServerIndex);
				Lobby.Api(game, "outgame/friendAccept/t/" + HttpManager.Instance.Ticket + "/" + friend["user"]["srl"]);
				Lobby.Api(game, "outgame/friendSendHonor/t/" + friend["ticket"] + "/" + UserGoodsInfo.ServerIndex);
				LobbyManager.Instance.TopInfo.OpenMailPopup();
				MailItem honor = null;
				Assert.True(game.RunUntil(() => (honor = Object.FindObjectsOfType<MailItem>().FirstOrDefault(m => UserMailList.m_aMails.Any(u => u.ServerIndex == m.index && u.ResType == (int)CommonRewardType.HonorPoint))) != null, 10f));
				honor.OnClickGetBnt();
				Assert.True(game.RunUntil(() => UserGoodsInfo.HonorPoint == 10, 10f));
				int potions = UserGoodsInfo.StagePotion;

				Lobby.ShopCards(game, ShopCategory.Honor)[0].ClickedBuyBtn();
				CommonPopup.Instance.SecondBtnClicked();
				Assert.True(game.RunUntil(() => UserGoodsInfo.HonorPoint == 0 && UserGoodsInfo.StagePotion == potions + 5, 10f));
				CommonPopup.Instance.OKBtnClicked();

				UIShopContent again = null;
				Assert.True(game.RunUntil(() => (again = Object.FindObjectOfType<UIShopContent>()) != null, 10f));
				again.ClickedBuyBtn();
				string reason = Tables.Instance.GetString(26109);
				Assert.NotEqual(TRString.NoStringData, reason);
				Assert.Contains(CommonPopup.Instance.GetComponentsInChildren<Text>(true), text => text.text == reason);
				Assert.Equal(0, UserGoodsInfo.HonorPoint);
			}
		}

		// The mail's gold is claimed; opened again, the mail is read and the delete button takes it off the server and the list.
		[Fact]
		public void MailGoldIsClaimedThenTheReadMailDeleted()
		{
			using (TestGame game = Lobby.Boot())
			{
				// Today's attendance reward (the attendance banner's popup) goes to the mailbox.
				Assert.True(game.RunUntil(() => BannerManager.Instance.IsReady(), 20f));
				LobbyManager.Instance.LobbyMain.Banner.OnUIBannerButtonClickedForAttendance(BannerManager.Instance.GetBannerURLWithOrder(1));
				Assert.True(game.RunUntil(() => PopupControl.Instance.GetComponentsInChildren<UIAttendanceRecord>().Length > 0, 5f));
				PopupControl.Instance.GetComponentsInChildren<UIAttendanceRecord>()[0].OnReceivingButtonClicked();
				Assert.True(game.RunUntil(() => Sharing.AttendanceEventData.days[0].isRewarded == 1, 10f));
				long gold = UserGoodsInfo.Gold;
				LobbyManager.Instance.TopInfo.OpenMailPopup();
				MailItem mail = null;
				Assert.True(game.RunUntil(() => (mail = Object.FindObjectOfType<MailItem>()) != null, 10f));
				long srl = mail.index;

				mail.OnClickGetBnt();

				Assert.True(game.RunUntil(() => UserGoodsInfo.Gold == gold + 1000, 10f));
				UIMail.Instance.OnClickExitBtn();
				EngineHost.RunFrames(1);
				LobbyManager.Instance.TopInfo.OpenMailPopup();
				Assert.True(game.RunUntil(() => UserMailList.m_aMails.Any(m => m.ServerIndex == srl && m.Status == (int)MailStatus.Read) && Object.FindObjectOfType<MailItem>() != null, 10f));
				UIMail.Instance.OnClickDeleteAllBtn();
				Assert.True(game.RunUntil(() => !Object.FindObjectsOfType<MailItem>().Any(m => m.index == srl), 10f));
				Assert.DoesNotContain("\"srl\": " + srl + ",", Lobby.Api(game, "mailBox/GetMailList/t/" + HttpManager.Instance.Ticket).ToString());

				// The welcome gift is claimed too; while the screen shows it read, another device deletes it: deleting all
				// is refused, and the screen hears of the refusal.
				Lobby.Api(game, "banner/getReward/t/" + HttpManager.Instance.Ticket + "/4");
				UIMail.Instance.OnClickExitBtn();
				EngineHost.RunFrames(1);
				LobbyManager.Instance.TopInfo.OpenMailPopup();
				Assert.True(game.RunUntil(() => UserMailList.m_aMails.Any(m => m.Status == (int)MailStatus.Wait) && Object.FindObjectOfType<MailItem>() != null, 10f));
				UIMail.Instance.OnClickGetAllBtn();
				Assert.True(game.RunUntil(() => UserMailList.m_aMails.All(m => m.Status != (int)MailStatus.Wait), 10f));
				UIMail.Instance.OnClickExitBtn();
				EngineHost.RunFrames(1);
				LobbyManager.Instance.TopInfo.OpenMailPopup();
				Assert.True(game.RunUntil(() => (mail = Object.FindObjectOfType<MailItem>()) != null && UserMailList.m_aMails.Any(m => m.ServerIndex == mail.index && m.Status == (int)MailStatus.Read), 10f));
				Lobby.Api(game, "mailBox/DeleteMail/t/" + HttpManager.Instance.Ticket + "/" + mail.index);
				UIMail.Instance.OnClickDeleteAllBtn();
				Assert.True(game.RunUntil(() => UserMailList.Instance.IsFailedGet && !UIIndicator.Instance.IsActivated, 10f));
			}
		}
	
		[Fact]
		public void FriendRequestIsSentAnotherAcceptedThenRemoved()
		{
			using (TestGame game = Lobby.Boot())
			{
				(string askedTicket, string askedName) = Lobby.OtherUser(game, "asked");
				(string askingTicket, string askingName) = Lobby.OtherUser(game, "asking");
				Lobby.Api(game, "outgame/friendApply/t/" + askingTicket + "/" + UserGoodsInfo.ServerIndex);
				LobbyManager.Instance.FriendMove();
				UIFriends friends = Lobby.Wait<UIFriends>(game);

				friends.OnClickTab((int)UIFriends.UIFriendType.Random);
				FriendItem asked = null;
				Assert.True(game.RunUntil(() => (asked = Object.FindObjectsOfType<FriendItem>().FirstOrDefault(f => f.PlayerName.text == askedName)) != null, 10f));
				asked.ClickedFriendRequest();
				Assert.True(game.RunUntil(() => Lobby.Api(game, "outgame/friendRequestList/t/" + askedTicket).ToString().Contains(UserGoodsInfo.Nickname), 10f));

				friends.OnClickTab((int)UIFriends.UIFriendType.Request);
				FriendItem asking = null;
				Assert.True(game.RunUntil(() => (asking = Object.FindObjectsOfType<FriendItem>().FirstOrDefault(f => f.PlayerName.text == askingName)) != null, 10f));
				asking.ClickedFriendAccept();
				Assert.True(game.RunUntil(() => Friends.Instance.GetFriendsCount == 1, 10f));
				Assert.Contains(UserGoodsInfo.Nickname, Lobby.Api(game, "outgame/friendList/t/" + askingTicket).ToString());

				// The friend's remove button asks with the String table's own question; yes removes the friend.
				friends.OnClickTab((int)UIFriends.UIFriendType.Friend);
				Assert.True(game.RunUntil(() => (asking = Object.FindObjectsOfType<FriendItem>().FirstOrDefault(f => f.PlayerName.text == askingName)) != null, 10f));
				asking.ClickedFriendRemove();
				Assert.Contains(CommonPopup.Instance.GetComponentsInChildren<Text>(true), text => text.text == "Remove this friend?");
				CommonPopup.Instance.SecondBtnClicked();
				Assert.True(game.RunUntil(() => Friends.Instance.GetFriendsCount == 0, 10f));
				Assert.DoesNotContain(UserGoodsInfo.Nickname, Lobby.Api(game, "outgame/friendList/t/" + askingTicket).ToString());
			}
		}

		// After a draw, the draw mission's reward is claimed from its button; the stage mission, not played, has its button off.
		// Its level-up's gold and potions come as mail, claimed to the server's goods.
		[Fact]
		public void MissionRewardIsClaimed()
		{
			using (TestGame game = Lobby.Boot())
			{
				Lobby.TapTheLobby();
				Lobby.Draw(game, Lobby.ShopCards(game, ShopCategory.Gacha)[0]);
				LobbyManager.Instance.MissionMove();
				Lobby.Wait<UIMission>(game);
				UIMissionRecord[] records = null;
				Assert.True(game.RunUntil(() => (records = Object.FindObjectsOfType<UIMissionRecord>()).Length == 2, 10f));
				System.Func<int, Button> button = index => (Button)typeof(UIMissionRecord).GetField("_button", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(records.First(r => r.MissionIndex == index));
				Assert.False(button(1).interactable);
				Assert.True(button(2).interactable);
				Assert.False(MissionManager.Instance.DidMissionClear(2));

				button(2).onClick.Invoke();

				Assert.True(game.RunUntil(() => TogoMailPopup.Instance != null && MissionManager.Instance.DidMissionClear(2), 10f));
				JToken mails = Lobby.Api(game, "mailBox/GetMailList/t/" + HttpManager.Instance.Ticket);
				Assert.Contains(mails, m => (string)m["title"] == "Mission");
				Assert.Contains(mails, m => (string)m["title"] == "Level up" && (int)m["resType"] == (int)CommonRewardType.Gold && (int)m["resValue"] == 1000);
				Assert.Contains(mails, m => (string)m["title"] == "Level up" && (int)m["resType"] == (int)CommonRewardType.StagePotion && (int)m["resValue"] == 5);
				// The level-up's OK; then each back press closes one popup: the lobby's offer (an event popup), then the mail's.
				UIUserLevelUp.Instance.OnOkButton();
				Assert.True(game.RunUntil(() => !UIIndicator.Instance.IsActivated, 10f));
				foreach (System.Func<bool> closed in new System.Func<bool>[] { () => PopupControl.Instance.GetComponentInChildren<PopupEvent>(true) == null, () => TogoMailPopup.Instance == null })
				{
					EngineHost.PressKey(KeyCode.Escape);
					EngineHost.RunFrames(2);
					Assert.True(closed());
				}
				Lobby.ClaimTheMail(game);
			}
		}

		// Quest 1 is claimed for an adventure started; quest 2 (three adventures) keeps its one.
		[Fact]
		public void QuestRewardIsClaimed()
		{
			using (TestGame game = Lobby.Boot())
			{
				// Quest 1 counts adventures started: one is started from its screen.
				LobbyManager.Instance.AdventureMove();
				Assert.True(game.RunUntil(() => LobbyManager.Instance.Adventure != null && LobbyManager.Instance.Adventure.GetComponentInChildren<UIAdventureItem>() != null, 10f));
				LobbyManager.Instance.Adventure.GetComponentInChildren<UIAdventureItem>().OnButtonClicked();
				AdventurePopup.Instance.OnOkButtonClicked();
				Assert.True(game.RunUntil(() => AdventureManager.Instance.AdventureItems[0].Status == AdventureItemStatus.Progress, 10f));
				LobbyManager.Instance.QuestMove();
				UIQuest quest = Lobby.Wait<UIQuest>(game);
				UIQuestRecord record = null;
				Assert.True(game.RunUntil(() => (record = Object.FindObjectsOfType<UIQuestRecord>().FirstOrDefault(r => r.QuestIndex == 1)) != null, 10f));

				quest.OnQuestRecordClicked(record);
				Assert.True(record.DidQuestClear());
				quest.OnRewardClicked();

				Assert.True(game.RunUntil(() => TogoMailPopup.Instance != null && QuestManager.Instance.DidQuestRewardReceive(1), 10f));
				Assert.Contains(Lobby.Api(game, "mailBox/GetMailList/t/" + HttpManager.Instance.Ticket), m => (string)m["title"] == "Quest" && (int)m["resType"] == 0 && (int)m["resValue"] == 1000);
				Assert.Equal(1, QuestManager.Instance.GetQuestDataFromUser(2).userValue);
			}
		}
	

		// A name too long is refused and costs nothing; a good one then takes its crystals.
		[Fact]
		public void NicknameIsChangedForCrystals()
		{
			using (TestGame game = Lobby.Boot())
			{
				long crystal = UserGoodsInfo.Crystal;
				LobbyManager.Instance.TopInfo.OnProfileButton();
				ProfilePopup.Instance.OnClickChangeNickName();
				UINickNameChangePopup popup = UINickNameChangePopup.Instance;
				Assert.False(popup.transform.Find("_failedNotice").gameObject.activeSelf);
				InputField input = popup.GetComponentInChildren<InputField>();
				input.text = "ANameFarTooLong";
				popup.OnClickOk();
				Assert.True(game.RunUntil(() => !UIIndicator.Instance.IsActivated, 10f));

				input.text = "Renamed";
				popup.OnClickOk();

				Assert.True(game.RunUntil(() => UserGoodsInfo.Nickname == "Renamed", 10f));
				Assert.Equal(crystal - 100, UserGoodsInfo.Crystal);
			}
		}
	

		// A coupon of the server's mails its reward once; a second use and an unknown number are refused, each with its own
		// text, the popup staying open for another number.
		[Fact]
		public void ACouponMailsItsRewardOnceAndRefusalsAreExplained()
		{
			using (TestGame game = Lobby.Boot())
			{
				foreach ((string number, int text) in new[] { ("WELCOME", 31010), ("WELCOME", 32215), ("NOSUCHCOUPON", 32213) })
				{
					if (LobbyManager.Instance.CouponPopup == null)
					{
						LobbyManager.Instance.TopInfo.OnOptionButton();
						Lobby.Wait<UIOptionManager>(game).OnClickCoupon();
					}
					UICouponPopup coupon = LobbyManager.Instance.CouponPopup;
					coupon.GetComponentInChildren<InputField>().text = number;
					coupon.OnOkButton();

					string said = Tables.Instance.GetString(text);
					Assert.True(game.RunUntil(() => CommonPopup.Instance != null && CommonPopup.Instance.GetComponentsInChildren<Text>().Any(t => t.text == said), 10f));
					CommonPopup.Instance.OKBtnClicked();
					EngineHost.RunFrames(2);
				}
				Assert.Single(Lobby.Api(game, "mailBox/GetMailList/t/" + HttpManager.Instance.Ticket), m => (string)m["title"] == "Coupon" && (int)m["resValue"] == 100);
			}
		}

		// The first mark is upgraded a level (for its gold) and mounted; the next upgrade, past the team level, is
		// refused by the popup before any call.
		[Fact]
		public void TeamMarkIsUpgradedAndMountedThenStopsAtTheTeamLevel()
		{
			using (TestGame game = Lobby.Boot())
			{
				long gold = UserGoodsInfo.Gold;
				LobbyManager.Instance.MoveTeamMarkPopup();
				UITeamMarkNew marks = LobbyManager.Instance.TeamMark;
				EngineHost.RunFrames(1);
				marks.OnTeamMarkIconClicked((int)TeamMarkType.Mark2);

				marks.OnUpgradeButtonClicked();
				Assert.True(game.RunUntil(() => UserGoodsInfo.GetTeamMarkIndex(1) == 11, 10f));
				Assert.Equal(gold - 1000, UserGoodsInfo.Gold);
				marks.OnMountButtonClicked();
				Assert.True(game.RunUntil(() => UserGoodsInfo.GetMountedTeamMarkIndex() == 11, 10f));

				marks.OnUpgradeButtonClicked();
				Assert.Contains(CommonPopup.Instance.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == Tables.Instance.GetString(27031));
				Assert.Equal(11, UserGoodsInfo.GetTeamMarkIndex(1));
			}
		}
	

		// PvP opens on the season, the rank table and the current ranking; a match nobody joins falls back to the AI,
		// is fought on the PvP stage to its result, and the server's honor points come back to the result screen; from 0 rank
		// points the result shows the change made (a loss keeps 0, no -10) and the points in Bronze's band, "n / 999". The
		// user, placed 7th behind six who won a match, is shown its tier's image on the match card.
		[Fact]
		public void PvPOpensWithRankingsAndPlaysTheAIToItsResult()
		{
			using (TestGame game = new TestGame())
			{
				for (int i = 0; i < 6; ++i)
				{
					string ticket = Lobby.OtherUser(game, "winner" + i).Item1;
					Lobby.Api(game, "pvp/finishPvP/t/" + ticket + "/1/" + Lobby.Api(game, "pvp/preparePvP/t/" + ticket)["roomId"]);
				}
				LobbyTests.BootReturning(game);
				LobbyManager.Instance.PvpMove();
				UIPvP pvp = Lobby.Wait<UIPvP>(game);
				Assert.True(game.RunUntil(() => Sharing.SeasonInfoData != null && pvp.GetComponentInChildren<UIRankingUser>() != null, 10f));
				Assert.Equal(7, Sharing.SeasonInfoData.userInfo.ranking);
				int honor = UserGoodsInfo.HonorPoint;

				pvp.OnStartPvP();

				Assert.True(game.RunUntil(() => Object.FindObjectsOfType<Image>().Any(i => i.sprite != null && i.sprite.texture.name == "pvp_rank_bronze"), 15f));
				Assert.True(game.RunUntil(() => Sharing.IsPvPAIMode && Sharing.PvPUserInfo != null, 15f));
				Assert.True(game.RunUntil(() => UIPvPResult.Instance != null && UIPvPResult.Instance.gameObject.activeInHierarchy, 120f));
				Assert.True(UserGoodsInfo.HonorPoint > honor);
				Text[] texts = UIPvPResult.Instance.GetComponentsInChildren<Text>(true);
				// From 0 points: a win shows its gain, a loss the 0 it keeps; either way inside Bronze's band.
				int points = UserGoodsInfo.RankPoint;
				Assert.Contains(texts, t => t.text == (points > 0 ? "0(+" + points + ")" : "0(0)"));
				Assert.Contains(texts, t => t.text == points + " / 999");
				UIPvPResult.Instance.OnGoToLobby();
				Assert.True(game.RunUntil(() => Application.loadedLevelName == "lobby", 20f));
			}
		}
	

		// The season reward waits (the mark shows) and goes to the mailbox once; a second claim is told it was received.
		[Fact]
		public void SeasonRewardGoesToTheMailboxOnce()
		{
			using (TestGame game = Lobby.Boot())
			{
				LobbyManager.Instance.PvpMove();
				UIPvP pvp = Lobby.Wait<UIPvP>(game);
				Assert.True(game.RunUntil(() => Sharing.SeasonInfoData != null && pvp.UIRankingMatch.SeasonNewRewardMark.activeSelf, 10f));

				pvp.UIRankingMatch.OnClickSeasonReward();
				Assert.True(game.RunUntil(() => TogoMailPopup.Instance != null, 10f));
				Assert.False(pvp.UIRankingMatch.SeasonNewRewardMark.activeSelf);
				Assert.Contains("Season reward", Lobby.Api(game, "mailBox/GetMailList/t/" + HttpManager.Instance.Ticket).ToString());

				pvp.UIRankingMatch.OnClickSeasonReward();
				Assert.True(game.RunUntil(() => CommonPopup.Instance != null && !UIIndicator.Instance.IsActivated, 10f));
				Assert.Contains(CommonPopup.Instance.GetComponentsInChildren<Text>(true), text => text.text == Tables.Instance.GetString(28036));
			}
		}


		// The eleven-draw gives eleven items for its price; its button opens them all at once.
		[Fact]
		public void ElevenDrawGivesElevenItems()
		{
			using (TestGame game = Lobby.Boot())
			{
				Lobby.TapTheLobby();
				UIShopContent eleven = Lobby.ShopCards(game, ShopCategory.Gacha)[2];
				long crystal = UserGoodsInfo.Crystal;
				int items = Lobby.ItemCount();

				eleven.ClickedBuyBtn();

				Assert.True(game.RunUntil(() => Lobby.ItemCount() == items + 11 && Object.FindObjectOfType<Gotcha>().DoesEndMovie, 20f));
				Assert.Equal(crystal - 90, UserGoodsInfo.Crystal);
				Gotcha gotcha = Object.FindObjectOfType<Gotcha>();
				gotcha.OnOkButton();
				Assert.True(game.RunUntil(() => gotcha.IsAllOfGachaBoxOpened(11), 20f));
			}
		}

		// The free draw costs nothing; back in the shop its card counts down to the next one, and a draw before then is
		// no longer free: the shop charges its price.
		[Fact]
		public void FreeDrawThenItsTimerRunsAndTheNextIsPaid()
		{
			using (TestGame game = Lobby.Boot())
			{
				Lobby.TapTheLobby();
				long gold = UserGoodsInfo.Gold;
				int items = Lobby.ItemCount();
				// The game's clock a second behind the server's, as a slow answer to its date call leaves it: the free card of a
				// user who never drew free shows free as the shop's data arrives, and draws free.
				TimeHelper.SetSyncTime(TimeHelper.Now.AddSeconds(-1));
				UIShopContent card = Lobby.ShopCards(game, ShopCategory.Gacha)[1];
				Assert.Equal(Tables.Instance.GetString(26171), card.ResValue.text);
				Assert.False(card.FreeGachaDisableObj.activeSelf);

				Lobby.Draw(game, card);
				TimeHelper.SetSyncTime(TimeHelper.Now.AddSeconds(1));

				Assert.Equal(items + 1, Lobby.ItemCount());
				Assert.Equal(gold, UserGoodsInfo.Gold);
				UIShopContent free = null;
				Assert.True(game.RunUntil(() => (free = Object.FindObjectsOfType<UIShopContent>().ElementAtOrDefault(1)) != null, 10f));
				EngineHost.RunFrames(2);
				Assert.True(free.FreeGachaDisableObj.activeSelf);
				Assert.Equal("00d 23h 59m", free.FreeLimitTime.text);

				free.ClickedBuyBtn();

				Assert.True(game.RunUntil(() => Lobby.ItemCount() == items + 2, 20f));
				Assert.Equal(gold - 1000, UserGoodsInfo.Gold);
			}
		}
	}
}
