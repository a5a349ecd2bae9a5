/*
 * Downloads the thumbnail of each server banner in Sharing.eventBanners and pairs it with its
 * ServerBanner in a BannerInfo. Once every banner has an entry, it sorts the shared banner array
 * by order and marks itself ready. UI code then looks banners up by order to get their sprite,
 * their type and a URL built according to that type. The '/'-separated path segments, read at
 * fixed positions, drive the follow-up: event-item, IAP, attendance or advertise popups, or a move
 * to an in-game scene. For event items, UpdateBannerStatusAndCreatePopupEvent asks the server and
 * ReceivedBannerStatus picks the popup; the static Confirm methods then close the popup stored by
 * SetCurrentConfirmingPopupEvent and show a result popup.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using System.Text;

namespace JALRODEX
{
	/// <summary>
	/// Pairs one ServerBanner with the sprite made from its thumbnail; Order, URL and BannerType
	/// read straight through to the banner's order, path and type fields, so Initialize must have
	/// run before they are used.
	/// </summary>
	public class BannerInfo
	{
		private ServerBanner _serverEvent;
		private Sprite _sprite;

		public BannerInfo()
		{
			//Do Nothing
		}

		public Sprite BannerSprite
		{
			get { return _sprite; }
		}

		public int Order
		{
			get { return _serverEvent.order; }
		}

		public string URL
		{
			get { return _serverEvent.path; }
		}

		public int BannerType
		{
			get { return _serverEvent.type; }
		}

		public void Initialize(ServerBanner serverEvent, Sprite sprite)
		{
			_serverEvent = serverEvent;
			_sprite = sprite;
		}
	}

	public class BannerManager : MonoBehaviour
	{
		/// <summary>
		/// Filled by the download coroutines in the order they finish, not in banner order.
		/// </summary>
		[SerializeField]
		List<BannerInfo> _bannerInfoList = new List<BannerInfo>();

		private const float TimeoutLimit = 3f;
		/// <summary>
		/// Set in Awake, so the most recently awakened BannerManager is the one returned by
		/// Instance.
		/// </summary>
		private static BannerManager _instance;

		/// <summary>
		/// Holds a TimeoutLimit (3) countdown: StartTimeoutTimer arms it, the caller must keep
		/// calling UpdateTimer to advance it, and IsTimerOver reports expiry; nothing in this class
		/// advances it on its own.
		/// </summary>
		private Timer _timeoutTimer = new Timer();

		/// <summary>
		/// Becomes true in Update once every banner has a BannerInfo; Start sets it to false.
		/// </summary>
		private bool _isReady;

        // 요청 이벤트.
        private static PopupEvent _currentPopupEvent; 
        private System.Action _updateBannerCallback;

		public static BannerManager Instance
		{
			get { return _instance; }
		}

		public void StartTimeoutTimer()
		{
			_timeoutTimer.SetTimer(TimeoutLimit);
		}

		public void UpdateTimer()
		{
			_timeoutTimer.Update();
		}

		public bool IsTimerOver()
		{
			return _timeoutTimer.IsTimeOver();
		}

		/// <summary>
		/// The index is a position in _bannerInfoList, whose order follows download completion; the
		/// order-based lookups below find a banner by its server order instead.
		/// </summary>
		public Sprite GetBannerSprite(int index)
		{
			return _bannerInfoList[index].BannerSprite;
		}

		/// <summary>
		/// Returns the first entry whose Order matches, or null when none does; with duplicate
		/// orders, the entry whose download finished first wins.
		/// </summary>
		public BannerInfo GetBannerInfoWithOrder(int order)
		{
			return _bannerInfoList.Find((b) => b.Order == order);
		}

		public Sprite GetBannerSpriteWithOrder(int order)
		{
			var banner = GetBannerInfoWithOrder(order);
			if(banner != null)
			{
				return banner.BannerSprite;
			}
			return null;
		}

		/// <summary>
		/// Web and InventoryWeb URLs get HttpManager.Instance.Ticket appended as a query parameter,
		/// e.g. path "p" becomes "p?ticket=" followed by that value; the in-game, IAP, event item,
		/// attendance and advertise types return the path as is, and any other value, including
		/// None, yields an empty string.
		/// </summary>
		public string GetBannerFullURL(BannerInfo bannerInfo)
		{
			switch ((BannerType)bannerInfo.BannerType)
			{
			case BannerType.Ingame:
			case BannerType.IAP:
			case BannerType.EventItem:
			case BannerType.EventAttendance:
				return bannerInfo.URL;
			case BannerType.Web:
				return bannerInfo.URL + "?ticket=" + HttpManager.Instance.Ticket;
			case BannerType.InventoryWeb:
				return bannerInfo.URL + "?ticket=" + HttpManager.Instance.Ticket;
            case BannerType.Advertise:
                return bannerInfo.URL;
			}

			return string.Empty;
		}

		/// <summary>
		/// Returns an empty string both for an unknown order and for a banner whose type
		/// GetBannerFullURL does not handle.
		/// </summary>
		public string GetBannerURLWithOrder(int order)
		{
			var banner = GetBannerInfoWithOrder(order);
			if(banner == null)
			{
				return string.Empty;
			}
			return GetBannerFullURL(banner);
		}

		/// <summary>
		/// BannerType.None stands for "no banner with this order"; otherwise the stored int is cast
		/// to the enum as is.
		/// </summary>
		public BannerType GetBannerTypeWithOrder(int order)
		{
			var banner = GetBannerInfoWithOrder(order);
			if(banner != null)
			{
                return (BannerType)banner.BannerType;
			}
			return BannerType.None;
		}

		public int GetBannerCount()
		{
			return _bannerInfoList.Count;
		}

        /// <summary>
        /// Finds the event popup whose Desc equals the banner serial (the same link
        /// CreatePopupEvent uses); only a PurchasePrice[0] of exactly 1 returns false, while any
        /// other value, or no matching popup, returns true.
        /// </summary>
        public static bool WasEventItemReceived(int bannerSrl)
        {
            var bannerPopup = Array.Find(Sharing.eventPopups, (e) => e.Desc == bannerSrl);

            if(bannerPopup != null)
            {
                // 한정상품 보급 처리 완료됨.
                if(bannerPopup.PurchasePrice[0] == -1f)
                {
                    return true;
                }
                // 한정상품 보급 처리 안됨.
                else if(bannerPopup.PurchasePrice[0] == 1f)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The URL must match a banner path exactly; when nothing matches, no indicator is shown
        /// and no request is sent.
        /// </summary>
        public void UpdateBannerStatusAndCreatePopupEvent(string url)
        {
            var banner = GetBannerData(url);
            if(banner != null)
            {
                // 서버 상태를 확인할 것이므로 받는 상태로 만든다.
                UIIndicator.Instance.Show(IndicatorState.Receiving);

                // 서버에 받았다는 요청을 보낸다.
                HttpManager.Instance.CallCheckBanner(banner.pkid);
            }
        }

        /// <summary>
        /// Time-over is checked first, so an expired event shows the time-over notice even if its
        /// item was already received; otherwise a received item gets a popup with the supply button
        /// disabled, and a pending one gets a normal popup.
        /// </summary>
        public void ReceivedBannerStatus(string bannerURL, bool isEventTimerOver, bool isEventItemReceived)
        {
            UIIndicator.Instance.Show(IndicatorState.Length); // Dim Panel 제거.

            var banner = GetBannerData(bannerURL);

            // 기간이 지났으면
            if(isEventTimerOver)
            {
                ConfirmEventTimeOver();
            }
            // 이미 지급받은 상태이면
            else if (isEventItemReceived)
            {
                // 지급 버튼을 비활성화한 팝업을 만든다.
                var popupEvent = CreatePopupEvent(bannerURL);
                // The popup may be null when no matching event popup exists; then there is no button to disable.
                if (popupEvent != null)
                {
                    popupEvent.DisableSupplyButton();
                }
            }
            else
            {
                CreatePopupEvent(bannerURL);
            }
        }

        /// <summary>
        /// Stored in a static field shared by all instances; ConfirmReceivedEventItem and
        /// ConfirmReceivedEventCharacter destroy it before showing their result popup.
        /// </summary>
        public static void SetCurrentConfirmingPopupEvent(PopupEvent popupEvent)
        {
            _currentPopupEvent = popupEvent;
        }

        /// <summary>
        /// Closes the stored popup if there is one, then shows a single-button common popup with
        /// table string 31010.
        /// </summary>
        public static void ConfirmReceivedEventItem()
        {
            if (null != _currentPopupEvent)
            {
                _currentPopupEvent.DestroyPopup();
            }

            PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
            CommonPopup.Instance.SetText(Tables.Instance.GetString(31010));
        }

        /// <summary>
        /// Updates the character's server status and checks its profile icon before it closes the
        /// stored popup and shows table string 26831.
        /// </summary>
        public static void ConfirmReceivedEventCharacter(int characterIndex, int characterIconIndex)
        {
            Players.SetPlayerServerStatus(characterIndex);
            UserGoodsInfo.CheckAddProfileIcon(characterIconIndex);

            if(null != _currentPopupEvent)
            {
                _currentPopupEvent.DestroyPopup();
            }

            PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
            CommonPopup.Instance.SetText(Tables.Instance.GetString(26831));
        }

        /// <summary>
        /// Shows the same single-button popup and table string 29997 as ConfirmEventTimeOver.
        /// </summary>
        public static void ConfirmReceivedItemBefore()
        {
            PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
            CommonPopup.Instance.SetText(Tables.Instance.GetString(29997));
        }

        public static void ConfirmEventTimeOver()
        {
            PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
            CommonPopup.Instance.SetText(Tables.Instance.GetString(29997));
        }

        /// <summary>
        /// string Table에서 불러오는 Wrapping 함수.
        /// </summary>
        private string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }

        /// <summary>
        /// Splits on '/': fewer than two segments, e.g. "abc", yields StringHelper.EmptyArray,
        /// while "a/b" yields ["a", "b"]; callers then index fixed segments of the result.
        /// </summary>
        private string[] GetSplitURL(string url)
        {
            // url split
            var splitURL = url.Split('/');
            if(splitURL.Length < 2)
            {
                return StringHelper.EmptyArray;
            }

            return splitURL;
        }

        /// <summary>
        /// Reads segments 3 and 4 as numbers and finds the banner by exact path; bannerSrl stays 0
        /// when there is no banner. It opens the shop popup of the event popup whose Desc equals
        /// that serial, or shows a generic OK popup and returns null when none matches.
        /// </summary>
        public PopupEvent CreatePopupEvent(string url)
        {
			var splitURL = GetSplitURL(url);

            var current = Convert.ToInt32(splitURL[3]);
            var max = Convert.ToInt32(splitURL[4]);

            int bannerSrl = 0;
            var banner = GetBannerData(url);
            if(banner != null)
            {
                bannerSrl = banner.pkid;
            }

            var bannerPopup = Array.Find(Sharing.eventPopups, (e) => e.Desc == bannerSrl);

            PopupEvent popupEvent = null;
            if (bannerPopup != null)
            {
                popupEvent = Sharing.ShopPopupEventWithEvent(bannerPopup, false);
            }
            else // OK 버튼 팝업 상자
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031), Tables.Instance.GetString(999051),
                    Tables.Instance.GetString(1000), string.Empty, string.Empty);
            }

            _updateBannerCallback = null;
            return popupEvent;
        }
        
		/// <summary>
		/// Segment 1 is parsed as an int and matched against each event popup's Index, not its
		/// Desc; the first match opens its shop popup and returns, otherwise the generic OK popup
		/// appears.
		/// </summary>
		public void CreateIAPPopupEvent(string url)
		{
			var splitURL = GetSplitURL(url);
			var iapSrl = Convert.ToInt32(splitURL[1]);

			var popups = Sharing.eventPopups;
			for (int i = 0; i < popups.Length; ++i)
			{
				if(popups[i].Index == iapSrl)
				{
					Sharing.ShopPopupEventWithEvent(popups[i], false);
					return;
				}
			}
			
			//NO PopupData
			PopupControl.Instance.CommonPopupCreation("CommonPopup",CommonPopup.CommonPopupState.SINGLE,null,null,null);
			CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031), Tables.Instance.GetString(999051)
				, Tables.Instance.GetString(1000), string.Empty,string.Empty);
			
		}

		/// <summary>
		/// Segment 1 is the background path; the Attendance popup is created before the controller
		/// hides toggles and sets that background.
		/// </summary>
		public void CreateAttendance(string url)
		{
			var splitURL = GetSplitURL(url);
			Debug.Log(url);
			Debug.Log(splitURL);

            string path = splitURL[1];
            PopupControl.Instance.PopupCreation("Attendance");
            LobbyManager.Instance.AttendanceController.HideInvisibleToggle();
            LobbyManager.Instance.AttendanceController.SetPopupBackground(path);
		}

        /// <summary>
        /// Segment 1 goes to AssetBundleLoader.LoadSprite, and the result becomes the background
        /// image of the newly created Advertise popup.
        /// </summary>
        public void CreateAdvertise(string url)
        {
            var splitURL = GetSplitURL(url);
            string path = splitURL[1];

            var popup = PopupControl.Instance.PopupCreation("Advertise").GetComponent<AdvertisePopup>();

            popup.backgroundImage.sprite = AssetBundleLoader.Instance.LoadSprite(path);
        }

		/// <summary>
		/// Segment 0 is the scene name and segment 1 the frame name; values copies every segment
		/// from index 1 on, so it starts with the frame name, e.g. "A/B/7" gives sceneName "A",
		/// frameName "B" and values ["B", "7"].
		/// </summary>
		public void MoveIngameScene(string path)
		{
			int startIndex = 1;

			var element = path.Split('/');
            MovingSceneInfo info; info = new MovingSceneInfo();

            info.sceneName = element[0];
            info.frameName = element[1];

			// "Mail" is the one scene that is not a main scene: its mainType is left unset, and it
			// opens the mail popup instead of running a scene command.
			bool isMainScene = IsMainScene(info.sceneName);

			if(isMainScene)
			{
				info.mainType = (MainScene)Enum.Parse(typeof(MainScene), info.sceneName);
			}

			info.frameType = (FrameType)Enum.Parse(typeof(FrameType), info.frameName);

            var valueCount = element.Length - startIndex;

            if(valueCount > 0)
            {
                info.values = new string[valueCount];

			    for (int i = 0; i < valueCount; ++i)
			    {
				    info.values[i] = element[startIndex + i];
			    }
            }

			if(isMainScene)
			{
				MakeSceneInputCommand(info);
			}
			else
			{
				//메일일때만
				if(info.sceneName.Equals("Mail"))
                {
                    LobbyManager.Instance.TopInfo.OpenMailPopup();
                }
			}
		}

		bool IsMainScene(string sceneName)
		{
			if (sceneName.Equals("Mail"))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Both overloads return null when no banner matches; the string overload needs an exact,
		/// case-sensitive path match.
		/// </summary>
		public static ServerBanner GetBannerData(int bannerSrl)
		{
			return Array.Find(Sharing.eventBanners, (b) => b.pkid == bannerSrl);
		}

		public static ServerBanner GetBannerData(string urlOrPath)
		{
			return Array.Find(Sharing.eventBanners, (b) => b.path.Equals(urlOrPath));
		}

		/// <summary>
		/// Copies the given data into the first stored banner with the same pkid; a pkid that is
		/// not in the array changes nothing.
		/// </summary>
		public static void UpdateBannerStatus(ServerBanner serverBanner)
		{
			for (int i = 0; i < Sharing.eventBanners.Length; ++i)
			{
				if (serverBanner.pkid == Sharing.eventBanners[i].pkid)
				{
					serverBanner.CopyTo(Sharing.eventBanners[i]);
					break;
				}
			}
		}

        /// <summary>
        /// Segments 3 and 4 of the banner path hold the current and max values, parsed with
        /// Convert.ToInt32.
        /// </summary>
        public static void GetBannerValue(int bannerSrl, out int curValue, out int maxValue)
        {
            var banner = GetBannerData(bannerSrl);

            var splitURL = banner.path.Split('/');

            curValue = Convert.ToInt32(splitURL[3]);
            maxValue = Convert.ToInt32(splitURL[4]);
        }

		/// <summary>
		/// Segment 2 picks the format: for a path like "x/y/level/3/10" the result is "LV. 3 / LV.
		/// 10", "login" gives "3 Days / 10 Days", and any other type gives an empty string.
		/// </summary>
		public static string GetBannerGaugeText(int bannerSrl)
		{
			var banner = GetBannerData(bannerSrl);

			var splitURL = banner.path.Split('/');

            var eventType = splitURL[2];
            var current = Convert.ToInt32(splitURL[3]);
            var max = Convert.ToInt32(splitURL[4]);

            switch (eventType)
            {
                case "level": return "LV. " + current + " / " + "LV. " + max;
                case "login": return current + " Days / " + max + " Days";
            }

            return string.Empty;
		}

		/// <summary>
		/// Downloading counts as done when the list has one entry per server banner; a null banner
		/// array means not done.
		/// </summary>
		public bool DidDownload()
		{
			if (_bannerInfoList == null || Sharing.eventBanners == null)
			{
				return false;
			}

			return _bannerInfoList.Count == Sharing.eventBanners.Length;
		}

		public bool IsReady()
		{
			return _isReady;
		}

		public void DownloadBannerImages()
		{
			DownloadBannerImagesInternal ();
		}

		/// <summary>
		/// Starts one coroutine per banner at the same time, so they can finish in any order; a
		/// null banner array starts nothing.
		/// </summary>
		private void DownloadBannerImagesInternal()
		{
			if (Sharing.eventBanners == null)
			{
				return;
			}

			for (int i = 0; i < Sharing.eventBanners.Length; ++i)
			{
				StartCoroutine (DownloadBannerImage (Sharing.eventBanners [i]));
			}
		}

		private IEnumerator DownloadBannerImage (ServerBanner serverEvent)
		{
			string thumbnailPath = serverEvent.thumbnail;
			
			var url = thumbnailPath;
			
			var www = new WWW(url);
			
			yield return www;

			Debug.Log( www.url);
				
			if (string.IsNullOrEmpty (www.error))
			{
				// The sprite takes the moveable banner height if the texture is at least that
				// tall, else the fixed height if it is tall enough, else 0. E.g. a texture 250
				// high, with a moveable height of 300 and a fixed height of 200, gives a sprite
				// 200 high.
				var textureHeight = www.texture.height;
				var spriteHeight = 0f;
				if(textureHeight >= UIBanner.MoveableBannerSizeDelta.y)
				{
					spriteHeight = UIBanner.MoveableBannerSizeDelta.y;
				}
				else if(textureHeight >= UIBanner.FixedBannerSizeDelta.y)
				{
					spriteHeight = UIBanner.FixedBannerSizeDelta.y;
				}
				else
				{
					spriteHeight = 0;
				}
				
				// The rect starts at the texture's bottom-left corner with the fixed banner width,
				// so any texture area beyond it is cut off.
				Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, UIBanner.FixedBannerSizeDelta.x, spriteHeight), new Vector2(0.5f, 0.5f));
				
				sprite.name = "BannerImage" + serverEvent.order.ToString ();
				
				var newBannerInfo = new BannerInfo();
                newBannerInfo.Initialize(serverEvent, sprite);
				_bannerInfoList.Add(newBannerInfo);
			}
			else
			{
				// A banner whose image failed is still listed, without a sprite (UIBanner keeps the
				// prefab's), so the counts meet and the banners show.
				var failedBannerInfo = new BannerInfo();
				failedBannerInfo.Initialize(serverEvent, null);
				_bannerInfoList.Add(failedBannerInfo);
			}
		}

		private void Awake()
		{
			// Keeps the manager and its downloaded sprites alive across scene loads.
			DontDestroyOnLoad(gameObject);
			_instance = this;
		}

		private void Start()
        {
            _isReady = false;
		}

		private void Update()
		{
			// Checked every frame; once the counts match, it re-sorts Sharing.eventBanners and
			// sets ready on every later frame too. The sort reorders the shared array, not
			// _bannerInfoList.
			if (DidDownload())
			{
				SortEventList();
				_isReady = true;
			}
		}

		private void SortEventList()
		{
			Array.Sort(Sharing.eventBanners, CompareEventByOrder);
		}

		/// <summary>
		/// Sorts ascending by order; Array.Sort is not stable, so banners with the same order may
		/// change places.
		/// </summary>
		private static int CompareEventByOrder( ServerBanner e1, ServerBanner e2)
		{
			if( e1.order < e2.order)
			{
				return -1;
			}
			else if( e1.order > e2.order)
			{
				return 1;
			}
			else 
			{
				return 0;
			}
		}

        private void MakeSceneInputCommand(MovingSceneInfo info)
        {
            // The listed main scenes are passed to LobbyManager; WorldMapChapter queues three
            // scene commands that run in the order they are added; any other mainType does
            // nothing.
            switch (info.mainType)
            {
                case MainScene.Mission:
				case MainScene.Costume:
				case MainScene.Shop:
                case MainScene.DailyDungeon:
                case MainScene.Affinity:
                case MainScene.WorldMap:
				case MainScene.TeamBattle:
				case MainScene.Pvp:
				case MainScene.Raid:
				case MainScene.Blacksmith:
                case MainScene.Friend:
				case MainScene.Quest:
                {
                    LobbyManager.Instance.MoveSceneWithInfo(info);
                    break;
                }
                case MainScene.WorldMapChapter:
                {
                    // chapter index 검색 후 해당 챕터로 튄다.
                    // 참조 CmdMoveToChapterCommand.
                    var sceneIndex = 111;
                    // values[0] is path segment 1, the same segment parsed as frameType, so here
                    // it carries the chapter number; Enum.Parse also accepts a numeric string.
                    var chapterIndex = Convert.ToInt32(info.values[0]);

                    SceneInputController.Instance.AddCommand(new CmdMoveToWorldMapChapter(sceneIndex, false));
                    SceneInputController.Instance.AddCommand(new CmdWaitForWorldMapOpen());
                    SceneInputController.Instance.AddCommand(new CmdMoveToChapterCommand(chapterIndex));
                    break;
                }
            }
        }
	}
}
