/*
 * Displays one option row of the team mark popup. Initialize applies the language font and sets
 * the level text, the max-level message and the two columns. The Show and Hide methods swap
 * sprites and visible parts between the normal, dark and max-level looks. The arrays hold the base
 * column at index 0 and the additional column at index 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UITeamMarkRecord : MonoBehaviour
    {
        [SerializeField] private Text _level;

        [SerializeField] private GameObject[] _abilities;
        [SerializeField] private Text[] _mode;
        [SerializeField] private Text[] _modeDesc;
        
        [SerializeField] private Image _baseModeFrameImage;
        [SerializeField] private Image _additionalModeFrameImage;

        [SerializeField] private RectTransform _titleFrame;
        [SerializeField] private Image _titleFrameImage;
        [SerializeField] private RectTransform _baseModeRoot;
        [SerializeField] private RectTransform _additionalModeRoot;
        [SerializeField] private Text _maxLevelDesc;

        [SerializeField] private Image _frameBackground;
        [SerializeField] private Sprite _characterInfoFrame;
        [SerializeField] private Sprite _reinforceText;

        public void Initialize(string level, string mode1, string modeDesc1, string mode2, string modeDesc2)
        {
            SetFont();

            _level.text = "Lv " + level;
            // The max-level text is filled on every Initialize, even for rows that never show it.
            _maxLevelDesc.text = Tables.Instance.GetString(1000010);

            SetModeText(mode1, modeDesc1, mode2, modeDesc2);
        }

        public void SetModeText(string mode1, string modeDesc1, string mode2, string modeDesc2)
        {
            // _mode and _modeDesc each need at least two entries.
            _mode[0].text = mode1;
            _mode[1].text = mode2;

            _modeDesc[0].text = modeDesc1;
            _modeDesc[1].text = modeDesc2;
        }

        /// <summary>
        /// Shows the first count entries of _abilities; a count of 0 hides them all, and a count at
        /// or above the length shows them all.
        /// </summary>
        public void ShowModeList(int count)
        {
            for (int i = 0; i < _abilities.Length; i++)
            {
                if (i < count)
                {
                    _abilities[i].SetActive(true);
                }
                else
                {
                    _abilities[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides the title and both columns and shows only the max-level message, the opposite of
        /// HideMaxLevel.
        /// </summary>
        public void ShowMaxLevel()
        {
            _titleFrame.gameObject.SetActive(false);
            _baseModeRoot.gameObject.SetActive(false);
            _additionalModeRoot.gameObject.SetActive(false);
            _maxLevelDesc.gameObject.SetActive(true);
            _frameBackground.sprite = AssetBundleLoader.Instance.LoadSprite("teammark_info_frame_dark");
        }

        public void HideMaxLevel()
        {
            _titleFrame.gameObject.SetActive(true);
            _baseModeRoot.gameObject.SetActive(true);
            _additionalModeRoot.gameObject.SetActive(true);
            _maxLevelDesc.gameObject.SetActive(false);
            // This background overrides the one ShowNormalMode sets, so a row given ShowNormalMode
            // and then HideMaxLevel ends with _characterInfoFrame.
            _frameBackground.sprite = _characterInfoFrame;
        }

        public void ShowDarkMode()
        {
            _titleFrameImage.sprite = AssetBundleLoader.Instance.LoadSprite("teammark_info_subtitle_dark");
            _baseModeFrameImage.sprite = AssetBundleLoader.Instance.LoadSprite("teammark_panel_reinforce_text_dark");
            _additionalModeFrameImage.sprite = AssetBundleLoader.Instance.LoadSprite("teammark_panel_reinforce_text_dark");
            _frameBackground.sprite = _characterInfoFrame;
        }

        public void ShowNormalMode()
        {
            _titleFrameImage.sprite = AssetBundleLoader.Instance.LoadSprite("teammark_info_subtitle_normal");
            _baseModeFrameImage.sprite = _reinforceText;
            _additionalModeFrameImage.sprite = _reinforceText;
            _frameBackground.sprite = AssetBundleLoader.Instance.LoadSprite("teammark_info_frame_dark");
        }

        private void SetFont()
        {
            Font newFont = ControlTower.Instance.GetFont(LangSettings.Current);

            _level.font = newFont;

            // _modeDesc is indexed with the same i, so it must be at least as long as _mode.
            for (int i = 0; i < _mode.Length; i++)
            {
                _mode[i].font = newFont;
                _modeDesc[i].font = newFont;
            }

            _maxLevelDesc.font = newFont;
        }
    }
}
