/*
 * Shows a banner's URL in a native web view when opened and removes it on close. OnClicked records
 * the banner type and calls OnActive, which shows the parent panel and builds the WebViewObject
 * only when none exists. Click_Close destroys it and clears the field, so the next open builds a
 * fresh one. For inventory banners the item list is requested on both open and close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIBannerWeb : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _contentRoot = null;

		private WebViewObject _webViewObject = null;

		private string _bannerURL = string.Empty;

		private BannerType type = new BannerType ();

		public RectTransform BarImage;
		[SerializeField]
		private GameObject parent;
		[SerializeField]
		private Image _bar;
        public GameObject Parent { get { return parent; } }

		void Awake ()
		{
		}

		void Start ()
		{
		}

		public void OnActive (string url)
		{
			parent.SetActive (true);
			_bannerURL = url;

			// An existing view is kept as is, so a second open before closing neither reloads nor
			// loads the new URL, though _bannerURL is updated.
			if (_webViewObject == null)
			{
				_webViewObject = new GameObject ("WebViewObject").AddComponent<WebViewObject>();

				_webViewObject.Init (
					(msg) => {
						return;
					},
					false,
					null,
					ld: (msg) => HideIndicator ());

				_webViewObject.gameObject.transform.SetParent (_contentRoot, false);
				gameObject.SetActive (true);

				// The bottom eighth of the screen is left for the bar; at a screen height of 1920
				// pixels, both the margin and the bar height are 240.
				_webViewObject.SetMargins (0, 0, 0, Screen.height / 8);
				BarImage.sizeDelta = new Vector2 (Screen.width * 2, Screen.height / 8);
				Debug.Log (_bar.GetComponent<RectTransform> ().localPosition);
				_webViewObject.LoadURL (_bannerURL);
				_webViewObject.SetVisibility (true);
			}
		}

		public void SetURL(string url)
		{
			_bannerURL = url;
		}

        public void SetParent(GameObject parent)
        {
            this.parent = parent;
        }

        public void SetContentRect(RectTransform content)
		{
			_contentRoot = content;
		}

		public void OnClicked(BannerType _type = BannerType.Web)
		{
			type = _type;
			OnActive (_bannerURL);

			if (type == BannerType.InventoryWeb)
			{
				HttpManager.Instance.CallGetItemList ();
			}
		}

		/// <summary>
		/// type keeps the value from the last OnClicked, so the refresh here matches how the page
		/// was opened.
		/// </summary>
		public void Click_Close()
		{
			if (type == BannerType.InventoryWeb)
			{
				HttpManager.Instance.CallGetItemList ();
			}

			Destroy (_webViewObject);
			_webViewObject = null;

            parent.SetActive(false);

			LobbyManager.Instance.LobbyMain.Banner.HideTouchCover ();
        }

		IEnumerator StartActivityIndicator()
		{
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
			Handheld.StartActivityIndicator();
			yield return new WaitForSeconds(0f);
		}

		void ShowIndicator()
		{
			StartCoroutine(StartActivityIndicator());
		}

		void HideIndicator()
		{
			Handheld.StopActivityIndicator();
		}

		/// <summary>
		/// Needs a view already created by OnActive; null or empty URLs are ignored before the
		/// indicator starts.
		/// </summary>
		public void LoadURLWithIndicator(string url)
		{
			if (string.IsNullOrEmpty(url))
				return;
			
			StartCoroutine(StartActivityIndicator());
			_webViewObject.LoadURL(url);
		}
	}
}
