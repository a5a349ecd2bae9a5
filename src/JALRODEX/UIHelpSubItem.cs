/*
 * Shows one sub-category button in the help screen. It works like the main-category button but
 * uses its own sprites and also greys the label when the button is not selected. The index stays
 * -1 until SetIndex stores a value for ItemIndex.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIHelpSubItem : MonoBehaviour
    {
        [SerializeField] private Image ButtonImage;
        [SerializeField] private Text ButtonText;

        private int _itemIndex;
        private bool _bSelected;

        /// <summary>
        /// When the button is on, the label is drawn in white; when it is off, it is drawn in light
        /// grey 180, both fully opaque.
        /// </summary>
        private Color32 _enableFontColor = new Color32(255, 255, 255, 255);
        private Color32 _disableFontColor = new Color32(180, 180, 180, 255);

        public int ItemIndex { get { return _itemIndex; } }

        private void Awake() {
            _bSelected = false;
            _itemIndex = -1;

            ButtonImage.sprite = AssetBundleLoader.Instance.LoadSprite("help_category_sub_off");
        }

        /// <summary>
        /// The sprite and the label colour change together, so the label is bright only while the
        /// button is selected.
        /// </summary>
        public void SetSelectedItem(bool selected) {
            if (selected) {
                _bSelected = true;
                ButtonImage.sprite = AssetBundleLoader.Instance.LoadSprite("help_category_sub_on");
                ButtonText.color = _enableFontColor;
            } else {
                _bSelected = false;
                ButtonImage.sprite = AssetBundleLoader.Instance.LoadSprite("help_category_sub_off");
                ButtonText.color = _disableFontColor;
            }
        }

        public void SetText(int stringIndex) {
            ButtonText.text = Tables.Instance.GetString(stringIndex);
        }

        public void SetIndex(int index) {
            _itemIndex = index;
        }
    }
}
