/*
 * Runs a banner strip with two fixed banners and a horizontally scrolling circular carousel of the
 * rest, plus one indicator dot per carousel banner and a five-second auto-slide. Update does
 * nothing until Show sets _isInitialize. After that it ticks the slide timer, and the first time
 * BannerManager reports a finished download it calls Initialize. Initialize builds buttons from
 * banner orders 0 and 1 into the fixed slots, and from order 2 onward into the carousel with
 * matching dots. It then hands the carousel to UIScrollCircular with the drag callbacks. Dragging
 * pauses the timer and then resynchronises the index and dots, while each timer expiry forces the
 * carousel one step forward; button clicks are forwarded to BannerManager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIBanner : MonoBehaviour
    {
        /// <summary>
        /// The moveable width (360) is also the horizontal spacing of every button, so carousel
        /// button n sits at x = 360 * n.
        /// </summary>
        public static readonly Vector2 MoveableBannerSizeDelta = new Vector2(360.0f, 120.0f);
        public static readonly Vector2 FixedBannerSizeDelta = new Vector2(360.0f, 70.0f);

        List<Sprite> _sprite = new List<Sprite>();
        /// <summary>
        /// Banner orders below this value go to the fixed slots, and carousel position equals order
        /// minus this value.
        /// </summary>
        const int MoveableBannerStartIndex = 2;
        List<Image> _bannerPointList = new List<Image>();

        /// <summary>
        /// Makes Update call Initialize only on the first frame in which the download is reported
        /// done.
        /// </summary>
        bool _isFirst = true;

        const float AutoSlideBannerIntervalTime = 5.0f;

        [SerializeField]
        GameObject _uiBannerPointPrefab;
        [SerializeField]
        RectTransform _bannerPointRoot;

        [SerializeField]
        Sprite[] _bannerPointSprites;

        [SerializeField]
        GameObject _uiBannerButtonPrefab;
        [SerializeField]
        GameObject _webviewPrefab;
        
        [SerializeField]
        RectTransform _contentRoot;
        [SerializeField]
        RectTransform _fixedBanner1;
        [SerializeField]
        RectTransform _fixedBanner2;
        [SerializeField]
        RectTransform _scrollCenter;

        [SerializeField]
        RectTransform _contentsRoot;
        [SerializeField]
        UIScrollCircular _uiScrollCircular;

        [SerializeField]
        Image _touchCover;

        private BannerManager _bannerMan;
        private bool _didBannerCreate = false;

        private int _currentElementIndex = 0;
        private int _maxElementCount = 0;
        
    
        private bool _isInitialize = false;

        Vector2 _bannerPointOffset = new Vector2(30, 0);

        /// <summary>
        /// Ticked from Update only while _isInitialize is true; it is armed and given
        /// SlideBannerToNext as its expiry action in Initialize.
        /// </summary>
        Timer _autoSlideBannerTimer = new Timer();

        private bool _didBannerBlock = false;

        /// <summary>
        /// Stops the auto-slide so a timer expiry cannot force the carousel while the user is
        /// dragging.
        /// </summary>
        void OnBeginDrag()
        {                
            _didBannerBlock = true;
            _autoSlideBannerTimer.StopTimer();
        }

        /// <summary>
        /// Takes the banner UIScrollCircular settled on, lights its dot, and releases the forced
        /// positioning that SlideBannerToNext sets. It then stores that banner as the current
        /// index, so the next auto-slide continues from it, and restarts the full interval.
        /// </summary>
        void OnEndDrag()
        {
            
            ShowBannerPoint(_uiScrollCircular.CenterIndex);
            _uiScrollCircular.DoesPositionForce = false;
            _currentElementIndex = _uiScrollCircular.CenterIndex;
            ResetAudoSlideTimer();
        }

        /// <summary>
        /// Lights only the dot at index and clears all others; an index outside the dot range
        /// leaves every dot off.
        /// </summary>
        void ShowBannerPoint(int index)
        {
            for(int i=0; i < _bannerPointList.Count; i++)
            {
                if(i == index)
                {
                    TurnOnBannerPoint(i);
                }else
                {
                    TurnOffBannerPoint(i);
                }
            }

        }

        public void ResetAudoSlideTimer()
        {
            _didBannerBlock = false;
            _autoSlideBannerTimer.SetTimer(AutoSlideBannerIntervalTime);
        }

        public void OnUIBannerButtonClicked(string path)
        {
            _bannerMan.MoveIngameScene(path);
        }
        
        public void OnUIBannerButtonClickedForEventItem(string url)
        {
            _bannerMan.UpdateBannerStatusAndCreatePopupEvent(url);
         }

        public void OnUIBannerButtonClickedForEvnet()
        {
        }
        
        public void OnUIBannerButtonClickedForIAP(string url)
        {
            _bannerMan.CreateIAPPopupEvent(url);
        }
        
        public void OnUIBannerButtonClickedForAttendance(string url)
        {
            _bannerMan.CreateAttendance(url);
        }
        
        public void OnUIBannerButtonClickedForAdvertise(string url)
        {
            _bannerMan.CreateAdvertise(url);
        }

        /// <summary>
        /// Update stays idle until this runs, and OnDisable clears the flag again, so Show must be
        /// called after every Hide.
        /// </summary>
        public void Show()
        {
            this.gameObject.SetActive(true);
            _isInitialize = true;
        }
        public void Hide()
        {
            this.gameObject.SetActive(false);
        }
    
        /// <summary>
        /// Assumes the manager holds at least two banners, because orders 0 and 1 are always read
        /// for the fixed slots.
        /// </summary>
        public void Initialize()
        {    
            _bannerWebviewRoot = GameObject.Find("BannerWebViewRoot").GetComponent<RectTransform>();
            _bannerMan = BannerManager.Instance;

            // Each CreateBannerButton call appends to this list, so it is emptied before
            // rebuilding.
            _webViewList.Clear();
            if (!_bannerMan.DidDownload())
            {
                Hide();                
                return;
            }
                                   
            BannerInfo bannerInfo;

            bannerInfo = _bannerMan.GetBannerInfoWithOrder(0);
            CreateBannerButton(_fixedBanner1, bannerInfo.BannerSprite, _bannerMan.GetBannerFullURL(bannerInfo), FixedBannerSizeDelta, (BannerType)bannerInfo.BannerType, 0);
            
            bannerInfo = _bannerMan.GetBannerInfoWithOrder(1);
            CreateBannerButton(_fixedBanner2, bannerInfo.BannerSprite, _bannerMan.GetBannerFullURL(bannerInfo), FixedBannerSizeDelta, (BannerType)bannerInfo.BannerType, 0);

                                
            int currentIndex = 0;
            
            // Worked example with 5 banners: orders 2, 3 and 4 become buttons at x 0, 360 and 720
            // and dots 0, 1 and 2 at x 0, 30 and 60, with only dot 0 lit.
            for (int i = MoveableBannerStartIndex; i < _bannerMan.GetBannerCount(); ++i)
            {
                Debug.Log(i);
                bannerInfo = _bannerMan.GetBannerInfoWithOrder(i);
                Debug.Log(bannerInfo);
                CreateBannerButton(_contentRoot, bannerInfo.BannerSprite, _bannerMan.GetBannerFullURL(bannerInfo), MoveableBannerSizeDelta, (BannerType)bannerInfo.BannerType, currentIndex++);
                int pointIndex = i - MoveableBannerStartIndex;
                
                CreateBannerPoint(pointIndex);
                
                if( i == MoveableBannerStartIndex)
                {                    
                    TurnOnBannerPoint(pointIndex);
                }else
                {                    
                    TurnOffBannerPoint(pointIndex);
                }
            }
            
            _maxElementCount = _bannerMan.GetBannerCount() - MoveableBannerStartIndex;

            // Moves the dot row left by half its span so it is centred; three dots spanning 60
            // units shift by 30.
            _bannerPointRoot.localPosition -= GetCenterOffsetOfPoints();
                        
            // Passes the child count of _contentsRoot as the element count and the 360-unit button
            // width as the step between elements.
            _uiScrollCircular.Initialize(_contentsRoot.childCount, _contentsRoot, MoveableBannerSizeDelta.x, OnBeginDrag, OnEndDrag);
            _autoSlideBannerTimer.SetTimer(AutoSlideBannerIntervalTime);
            _autoSlideBannerTimer.SetTimeOverAction(this, SlideBannerToNext);
        }

        /// <summary>
        /// Keeps the current index in step with a UIScrollView's current screen.
        /// </summary>
        public void OnScroll(UIScrollView scrollView)
        {        
            _currentElementIndex = scrollView.currentScreen;
        }
                
        public void ShowTouchCover()
        {
            _touchCover.gameObject.SetActive(true);
        }

        public void HideTouchCover()
        {
            _touchCover.gameObject.SetActive(false);
        }

        /// <summary>
        /// Fixed banners pass index 0, so they are placed at x = 0 inside their own parent.
        /// </summary>
        void CreateBannerButton(RectTransform parent, Sprite sprite, string url, Vector2 sizeDelta, BannerType bannerType, int index = 0)
        {
            GameObject go = Instantiate(_uiBannerButtonPrefab) as GameObject;
            RectTransform rectTransform = go.GetComponent<RectTransform>();

            rectTransform.SetParent(parent);
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            // Overrides the position set two lines above, leaving only the horizontal offset for
            // index.
            rectTransform.anchoredPosition = new Vector2(MoveableBannerSizeDelta.x * index, 0.0f);

            Image image = go.GetComponent<Image>();
            // Without a sprite the image keeps its default sprite and is only tinted white.
            if (null == sprite)
            {
                image.color = Color.white;
            }
            else
            {
                image.sprite = sprite;
            }

            var comp = go.GetComponent<UIBannerButton>();
            // Stores what UIBannerButton.Initialize returns, so WebViewList holds the two fixed
            // banners first and then the carousel banners in order.
            _webViewList.Add(comp.Initialize(this, bannerType, sizeDelta, url, _webviewPrefab, _bannerWebviewRoot.gameObject));
        }

        //UI 배너버튼 옆에 전이되는 점만들기
        void CreateBannerPoint(int index)
        {
            GameObject go = Instantiate(_uiBannerPointPrefab) as GameObject;
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.SetParent(_bannerPointRoot);
            rectTransform.localPosition = new Vector2(_bannerPointOffset.x * index, 0.0f);
            rectTransform.localScale = Vector3.one;        
            
            _bannerPointList.Add(go.GetComponent<Image>());
        }

        void TurnOnBannerPoint(int index)
        {            
            // Sprite 1 is the lit dot and sprite 0 the unlit one, so _bannerPointSprites needs at
            // least two entries.
            _bannerPointList[index].sprite =  _bannerPointSprites[1];
        }

        void TurnOffBannerPoint(int index)
        {        
            _bannerPointList[index].sprite = _bannerPointSprites[0];
        }

        /// <summary>
        /// Returns half the x distance between the last and first dot; a single dot or an empty
        /// list yields zero.
        /// </summary>
        Vector3 GetCenterOffsetOfPoints()
        {
            if(null == _bannerPointList || _bannerPointList.Count == 0)
            {
                return Vector3.zero;
            }

            RectTransform rectTransform1 = _bannerPointList[_bannerPointList.Count-1].GetComponent<RectTransform>();
            RectTransform rectTransform2 = _bannerPointList[0].GetComponent<RectTransform>();

            return new Vector3((rectTransform1.localPosition.x - rectTransform2.localPosition.x) * 0.5f , 0.0f, 0.0f);
        }

        private void OnDisable()
        {
            _isInitialize = false;
        }

        void OnDestroy()
        {
            _isInitialize = false;
        }

        /// <summary>
        /// Ticks the timer before the lazy initialisation check, and only while shown.
        /// </summary>
        void Update()
        {
            if (false == _isInitialize)
            {
                return;
            }
            
            _autoSlideBannerTimer.Update();

            if (null != BannerManager.Instance && BannerManager.Instance.DidDownload() && _isFirst)
            {
                _isFirst = false;
                Initialize();
            }
            
            // Treats the carousel as built once its content root has a positive width; after that
            // _isFirst is kept false.
            if(_contentRoot.sizeDelta.x > 0)
            {
                _didBannerCreate = true;
            }

            if (null != BannerManager.Instance && BannerManager.Instance.DidDownload() && _didBannerCreate)
            {                
                _isFirst = false;
            }

        }

        /// <summary>
        /// Rearms the timer first, so auto-sliding continues even when there are no carousel
        /// banners and the method returns early.
        /// </summary>
        void SlideBannerToNext(object obj)
        {
            _autoSlideBannerTimer.SetTimer(AutoSlideBannerIntervalTime);
            
            _currentElementIndex++;

            int maxElementIndex = _bannerMan.GetBannerCount() - MoveableBannerStartIndex;

            // Wraps over the carousel banners only, because the first two are fixed. With 5
            // banners the divisor is 3, so index 2 goes to 3 and then back to 0. With exactly two
            // banners there is no carousel banner, so nothing slides.
            if (maxElementIndex <= 0)
            {
                return;
            }
            _currentElementIndex %= maxElementIndex;
            
            // Sets the force flag so UIScrollCircular moves to the new index; OnEndDrag clears
            // this flag after the next user drag.
            _uiScrollCircular.DoesPositionForce = true;
            _uiScrollCircular.ForeceCenterIndex = _currentElementIndex;
            
            ShowBannerPoint(_currentElementIndex);
        }
        
        RectTransform _bannerWebviewRoot;
        
        /// <summary>
        /// The property hands out this same list object, so callers see later additions and the
        /// Clear in Initialize.
        /// </summary>
        List<UIBannerWeb> _webViewList = new List<UIBannerWeb>();
        public List<UIBannerWeb> WebViewList { get { return _webViewList; } }
    }
}
