/*
 * Shows one main-category button in the help screen. Its sprite is swapped between on and off
 * states, its label comes from the string table, and it carries an index that callers set and read
 * back through ItemIndex.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIHelpMainItem : MonoBehaviour
    {
        [SerializeField] private Image ButtonImage;
        [SerializeField] private Text ButtonText;

        private int _itemIndex;
        private bool _bSelected;

        public int ItemIndex { get { return _itemIndex; } }

        /// <summary>
        /// The index starts at -1 until SetIndex is called, and the button starts in the off
        /// sprite.
        /// </summary>
        private void Awake() {
            _bSelected = false;
            _itemIndex = -1;

            ButtonImage.sprite = AssetBundleLoader.Instance.LoadSprite("help_category_main_off");
        }

        /// <summary>
        /// The selected state is shown only by swapping between the on and off sprites.
        /// </summary>
        public void SetSelectedItem(bool selected) {
            if (selected) {
                _bSelected = true;
                ButtonImage.sprite = AssetBundleLoader.Instance.LoadSprite("help_category_main_on");
            } else {
                _bSelected = false;
                ButtonImage.sprite = AssetBundleLoader.Instance.LoadSprite("help_category_main_off");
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
