/*
 * Slides a lobby side menu between an open and a closed local position. Each click flips the open
 * state, swaps the arrow sprite and starts a half-second iTween move. Further clicks are ignored
 * until iTween calls MoveEndSlide. OnEnable snaps the menu to the position for its current state
 * without animating.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UILobbySlide : MonoBehaviour
    {
        [SerializeField] private GameObject _menuObj = null;
        [SerializeField] private Image _arrowImage = null;

        /// <summary>
        /// _isOpen survives disabling, so the menu reopens in its last state. _isClickBlock is true
        /// only while a slide is running.
        /// </summary>
        private bool _isOpen = false;
        private bool _isClickBlock = false;

        /// <summary>
        /// The two positions differ only in x: the closed one sits about 102 units further left.
        /// </summary>
        private readonly Vector3 openPos = new Vector3(-180f, 103.4f, 0f);
        private readonly Vector3 closePos = new Vector3(-282.39f, 103.4f, 0f);

        private void OnEnable()
        {
            if (_isOpen)
            {
                _menuObj.transform.localPosition = openPos;
            }
            else 
            {
                _menuObj.transform.localPosition = closePos;
            }

            // The block is cleared here so clicks work again after re-enabling, even if a running
            // slide's completion never arrived.
            _isClickBlock = false;
            SetArrowBtnImage();
        }

        private void SetSlide()
        {
            if (_isOpen)
            {
                Hashtable slide = new Hashtable();
                slide.Add("position", openPos);
                slide.Add("islocal", true);
                slide.Add("time", 0.5f);
                // iTween calls the method named by onComplete on this object when the move ends,
                // which clears the click block.
                slide.Add("onCompleteTarget", gameObject);
                slide.Add("onComplete", "MoveEndSlide");
                slide.Add("easetype", iTween.EaseType.easeOutQuad);
                iTween.MoveTo(_menuObj, slide);
            }
            else 
            {
                Hashtable slide = new Hashtable();
                slide.Add("position", closePos);
                slide.Add("islocal", true);
                slide.Add("time", 0.5f);
                slide.Add("onCompleteTarget", gameObject);
                slide.Add("onComplete", "MoveEndSlide");
                slide.Add("easetype", iTween.EaseType.easeOutQuad);
                iTween.MoveTo(_menuObj, slide);
            }
        }

        private void SetArrowBtnImage()
        {
            if(_isOpen)
            {
                _arrowImage.sprite = AssetBundleLoader.Instance.LoadSprite("Lobby_slide_btn_close");
            }
            else
            {
                _arrowImage.sprite = AssetBundleLoader.Instance.LoadSprite("Lobby_slide_btn_open");
            }
        }

        public void OnClickedSlideBtn()
        {
            if(_isClickBlock)
            {
                return;
            }
            // Blocking before flipping the state means a second click during the 0.5s tween cannot
            // start a competing move.
            _isClickBlock = true;
            _isOpen = !_isOpen;
            SetArrowBtnImage();
            SetSlide();
        }

        /// <summary>
        /// Public because iTween invokes it by name as the onComplete callback.
        /// </summary>
        public void MoveEndSlide()
        {
            _isClickBlock = false;
        }
    }
}
