/*
 * Shows a persistent system overlay that can display a message and block input. Awake keeps it
 * across scenes and publishes the instance. Start picks the font for the current language and
 * hides the overlay. Show either displays a message with an optional half-transparent backing or
 * hides everything, and with a positive duration it starts the Wait coroutine to hide it later.
 * InterruptInput shows only a fully transparent backing with no text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UISystem : MonoBehaviour
    {
        #region private field
        private static UISystem _instance;

        // serialized field
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Image _back;
        #endregion

        #region public method
        public static UISystem Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion

        #region unity event function
        void Awake()
        {
            useGUILayout = false;
            DontDestroyOnLoad(gameObject);
            _instance = this;
        }

        void Start()
        {
            if (ControlTower.Instance != null)
            {
                // The font index is the integer value of LangSettings.Current. When ControlTower
                // is missing, the serialized font is kept.
                _message.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
            }

            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            _instance = null;
        }
        #endregion

        #region public method
        /// <summary>
        /// With bShown false, only the whole object is deactivated. Example: Show(true, "x", true,
        /// 2f) shows a black backing at alpha 0.5 with the text, then hides it about 2 seconds
        /// later.
        /// </summary>
        public void Show(bool bShown, string message, bool bInterrupedInput, float duration)
        {
            if (bShown)
            {
                if (bInterrupedInput)
                {
                    // The colour is set only when input is interrupted; otherwise the backing is
                    // deactivated anyway.
                    _back.color = new Color(0, 0, 0, 0.5f);
                }
                _back.gameObject.SetActive(bInterrupedInput);
                if (string.IsNullOrEmpty(message))
                {
                    _message.gameObject.SetActive(false);
                }
                else
                {
                    _message.text = message;
                    _message.gameObject.SetActive(true);
                }
            }
            gameObject.SetActive(bShown);
            if (duration > 0.0f)
            {
                StartCoroutine(Wait(duration));
            }
        }

        /// <summary>
        /// Passes duration 0, so the overlay stays until it is hidden explicitly.
        /// </summary>
        public void Show(bool bShown, string message, bool bInterrupedInput = false)
        {
            Show(bShown, message, bInterrupedInput, 0.0f);
        }

        public void InterruptInput(bool bInterrupted)
        {
            if (bInterrupted)
            {
                // Alpha 0 leaves the backing active but invisible, and the message is hidden.
                _back.color = new Color(0, 0, 0, 0);
                _back.gameObject.SetActive(true);
                _message.gameObject.SetActive(false);
            }
            gameObject.SetActive(bInterrupted);
        }
        #endregion

        #region private method
        IEnumerator Wait(float duration)
        {
            // Time.time is scaled game time, so a changed Time.timeScale changes how long the wait
            // lasts in real time.
            float destTime = Time.time + duration;
            while (Time.time < destTime)
            {
                yield return null;
            }
            gameObject.SetActive(false);
        }
        #endregion
    }
}
