/*
 * Shows a web page inside a notice panel. OnActive reveals the parent object, creates a web view
 * under Rect_Notice and loads the given URL, leaving a bar one eighth of the screen height at the
 * bottom. Click_Close destroys the view and hides the panel. The page-loaded callback stops the
 * handheld activity indicator that StartActivityIndicator starts.
 */
using System;
using System.Collections;
using UnityEngine;

namespace JALRODEX
{
    public class UINotice : MonoBehaviour
    {
        #region ATTRIBUTE
        
        public string StrURL = string.Empty;

        public RectTransform Rect_Notice;

        public WebViewObject _webViewObject;

        public GameObject parent;

        public RectTransform BarImage;
        
        private static Action<string> aga = null;
        #endregion

        #region UNITY_MESSAGE-----------------------------------------------
        
        void Awake()
        {
        }
        void Start()
        {

        }
        #endregion

        public void OnActive(string url)
        {
            parent.SetActive(true);
            StrURL = url;
            // The view is built only while none exists, so a repeat call before Click_Close just
            // re-shows the panel and stores the URL.
            if (_webViewObject == null)
            {
                _webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
                _webViewObject.Init(msg =>
                {
                    return;
                },
                false, null, ld: msg => HideIndicator());
                _webViewObject.transform.SetParent(Rect_Notice, false);
                gameObject.SetActive(true);
                // The bottom margin and the bar height match: on a 1920-pixel-tall screen both are
                // 240.
                _webViewObject.SetMargins(0, 0, 0, Screen.height / 8);
                BarImage.sizeDelta = new Vector2(Screen.width * 2, Screen.height / 8);
                _webViewObject.LoadURL(StrURL);
                _webViewObject.SetVisibility(true);
            }
        }       
       

        public void Click_Close()
        {
            Destroy(_webViewObject);
            // Clearing the reference lets the next OnActive build a fresh view.
            _webViewObject = null;
            parent.SetActive(false);
        }


        IEnumerator StartActivityIndicator()
        {
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
            Handheld.StartActivityIndicator();
            yield return new WaitForSeconds(0.00f);
        }

        private void ShowIndicator()
        {
            StartCoroutine(StartActivityIndicator());
        }

        private void HideIndicator()
        {
            Handheld.StopActivityIndicator();
        }

        public void LoadURLWithIndicator(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // This expects a web view already made by OnActive.
            StartCoroutine(StartActivityIndicator());
            _webViewObject.LoadURL(url);
        }

    }
}
