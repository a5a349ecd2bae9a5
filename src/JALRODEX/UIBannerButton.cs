/*
 * Each banner button routes a tap by its banner type. Web types open the UIBannerWeb page created
 * in Initialize and raise the banner's touch cover. Every other handled type passes the stored URL
 * or path to a matching handler on the owning UIBanner. Initialize must run before OnClicked,
 * since it sets the type, the owner and, for web types, the page.
 */
using UnityEngine;

namespace JALRODEX
{
	public class UIBannerButton : MonoBehaviour
	{
        private UIBannerWeb _uiBannerWeb = null;

        private RectTransform _rectTransform = null;
		public RectTransform RectTransform { get { return _rectTransform; } }

        private BannerType _bannerType;

		private string _urlOrPath;

        private UIBanner _uiBanner;

        /// <summary>
        /// Instantiates the web view prefab under parent, centred and at unit scale, then hides it
        /// so it appears only when the banner is tapped. The returned UIBannerWeb is the first one
        /// found among the prefab's children, so the prefab must contain at least one.
        /// </summary>
        public UIBannerWeb Initialize(UIBanner uiBanner, BannerType bannerType, Vector2 sizeDelta, string url, GameObject webviewPrefab, GameObject parent)
        {
            _uiBanner = uiBanner;

            _bannerType = bannerType;

			GameObject webViewObject = (GameObject)Instantiate(webviewPrefab);
			RectTransform rectTransform = webViewObject.GetComponent<RectTransform>();

			rectTransform.SetParent(parent.GetComponent<RectTransform>());
			rectTransform.anchoredPosition = Vector2.zero;
            // This sizes the button's own RectTransform, cached in Awake, not the instantiated
            // view.
            RectTransform.sizeDelta = sizeDelta;
            _urlOrPath = url;
            _uiBannerWeb = webViewObject.GetComponentsInChildren<UIBannerWeb>()[0];
            _uiBannerWeb.SetURL(_urlOrPath);
            _uiBannerWeb.SetParent(webViewObject);
            rectTransform.localScale = Vector3.one;
            webViewObject.SetActive(false);
            return _uiBannerWeb;
        }

        public void OnClicked()
        {
            switch (_bannerType)
            {
                case BannerType.Web:
                    _uiBannerWeb.OnClicked();
                    _uiBanner.ShowTouchCover();
                    break;
                case BannerType.InventoryWeb:
                    _uiBannerWeb.OnClicked(BannerType.InventoryWeb);
                    _uiBanner.ShowTouchCover();
                    break;
                case BannerType.Ingame:
                   _uiBanner.OnUIBannerButtonClicked(_urlOrPath);
                    break;
                case BannerType.IAP:
					_uiBanner.OnUIBannerButtonClickedForIAP(_urlOrPath);
                    break;
                case BannerType.EventItem:
                    _uiBanner.OnUIBannerButtonClickedForEventItem(_urlOrPath);
                    break;
                case BannerType.EventAttendance:
                    _uiBanner.OnUIBannerButtonClickedForAttendance(_urlOrPath);
                    break;
                case BannerType.Advertise:
                    _uiBanner.OnUIBannerButtonClickedForAdvertise(_urlOrPath);
                    break;
                default:
                    break;
            }
        }

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }
    }
}
