/*
 * Popup for a raid's appearance. Awake sets the language-specific title, table texts and fonts,
 * and hides the buttons until Show is called. A button press records a scene parameter and fades
 * back to the lobby.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
namespace JALRODEX
{
    public class UIRaidAppear : MonoBehaviour
    {
        [SerializeField]
        private Image _title;
        [SerializeField]
        private Image _titleBack;
        [SerializeField]
        private Text[] _texts;
        [SerializeField]
        private GameObject[] _buttons;
        // Use this for initialization
        void Awake()
        {
            _title.sprite = AssetBundleLoader.Instance.LoadSprite("raid_text_Appear_" + LangSettings.GetShortName());
            _title.SetNativeSize();
            // For cn the title background is hidden and the title is moved to (-75, -30).
            if (LangSettings.GetShortName().Equals("cn"))
            {
                _titleBack.enabled = false;
                _title.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-75, -30);
            }
            _texts[0].text = Tables.Instance.GetString(1000);
            _texts[1].text = Tables.Instance.GetString(27069);

            SetFont();
            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].SetActive(false);
            }
        }

        void SetFont()
        {
            Font font =
                ControlTower.Instance.GetFont(LangSettings.Current);
            for (int i = 0; i < _texts.Length; ++i)
            {
                _texts[i].font = font;
            }
        }

        public void Show()
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].SetActive(true);
            }
        }
        /// <summary>
        /// An index other than the two listed types leaves Sharing.SceneParameter unchanged but
        /// still returns to the lobby.
        /// </summary>
        public void OnButton(int index)
        {
            switch ((RaidAppearButtonType)index)
            {
                case RaidAppearButtonType.StartRaid:
                    Sharing.SceneParameter = 101;
                    break;
                case RaidAppearButtonType.Ok:
                    {
                        Sharing.SceneParameter = 102;
                        break;
                    }
            }
            StartCoroutine(GoToLobby());
        }
        /// <summary>
        /// Waits frame by frame until the 0.3 s fade-out finishes, then sets the time scale back to
        /// 1 before leaving, so the lobby does not keep a changed time scale.
        /// </summary>
        IEnumerator GoToLobby()
        {
            UIFadeInOut.Instance.FadeOut(0.3f);
            while (!UIFadeInOut.Instance.IsFadeOut) yield return null;
            TimeHelper.SetTimeScaleImmediately(1.0f);
            BattleManager.Instance.GoToLobby();
        }

    }

}
