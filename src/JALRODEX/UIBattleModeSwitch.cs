/*
 * Shows the battle play-control mode on a UI button and lets the user toggle it. A click goes
 * through OnValueChanged, which advances the shared mode in Sharing, notifies BattleManager and
 * then redraws. Start and SetBattleMode redraw without changing the mode. Icons load once into a
 * cached array and are picked by the current mode. A non-interactable button shows a fixed locked
 * sprite and hides the check mark.
 */
using UnityEngine;
using UnityEngine.UI;


namespace JALRODEX
{
    public class UIBattleModeSwitch : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _image;
        [SerializeField] private Image _checkMark;
        /// <summary>
        /// Filled on first use by LoadResources and indexed by the int value of
        /// Sharing.CurPlayControlType, so that value must stay within 0..2.
        /// </summary>
        private Sprite[] _playControlTypeIcons = null;

        public void OnValueChanged()
        {
            Sharing.SwitchPlayControlTypeBaseOnCurrent();
            BattleManager.Instance.SwitchPlayControlType();

            if (Sharing.IsAutoSkill)
                _checkMark.gameObject.SetActive(true);
            else
                _checkMark.gameObject.SetActive(false);

            // The redraw runs after the switch, so the icon shows the new mode.
            SetButtonImage();
        }

        public void SetBattleMode()
        {
            SetButtonImage();
        }

        private void SetButtonImage()
        {
            // Covers calls such as SetButtonEnable that can arrive before Start has loaded the
            // icons.
            if (_playControlTypeIcons == null)
                LoadResources();

            if (_button.interactable == true)
            {
                _image.sprite = _playControlTypeIcons[(int)Sharing.CurPlayControlType];

                if (Sharing.IsAutoSkill)
                    _checkMark.gameObject.SetActive(true);
                else
                    _checkMark.gameObject.SetActive(false);
            }
            else
            {
                _image.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_automode_locked");
                _checkMark.gameObject.SetActive(false);
            }
        }

        public void SetButtonEnable(bool enable)
        {
            _button.interactable = enable;
            if (enable == false)
            {
                _image.sprite = AssetBundleLoader.Instance.LoadSprite("uibattle_automode_locked");
            }
            else
            {
                SetButtonImage();
            }
        }

        private void LoadResources()
        {
            if (_playControlTypeIcons == null)
            {
                _playControlTypeIcons = new Sprite[3];
                // Indices 0 and 1 share the off icon, and only index 2 shows the on icon.
                string[] spriteNames = new string[3] { "uibattle_automode_off",
                                                       "uibattle_automode_off",
                                                       "uibattle_automode_on"};

                for (int i = 0; i < 3; ++i)
                {
                    _playControlTypeIcons[i] = AssetBundleLoader.Instance.LoadSprite(spriteNames[i]);
                }
            }
        }

        private void Awake()
        {
            // Skips Unity's OnGUI layout pass for this component.
            useGUILayout = false;
        }

        private void Start()
        {
            LoadResources();

            SetBattleMode();
        }
    }
}
