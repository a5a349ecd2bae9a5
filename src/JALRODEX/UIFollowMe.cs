/*
 * Button that cycles the player control type and shows an icon for the current one. Icons are
 * loaded per language in Start. OnButton advances the type in Sharing, tells BattleManager, then
 * redraws the icon from the new value. Once a boss exists, the button hides itself.
 */
using UnityEngine;
using JALRODEX;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIFollowMe : MonoBehaviour
    {
        [SerializeField]
        private Button _button = null;
        [SerializeField]
        private Sprite _autoMove = null;
        [SerializeField]
        private Sprite _manualMove = null;
        [SerializeField]
        private Sprite _autoSkill = null;

        private Sprite[] _playControlTypeIcons;

        private void Awake()
        {
            useGUILayout = false;
        }

		private void Start ()
        {
            LoadResources();
            SetButtonImage();
        }
	
	private void Update ()
        {
            if (CharActivities.Boss != null)
            {
                // Deactivating the object also stops further Update calls.
                gameObject.SetActive(false);
            }
        }

        public void OnButton()
        {
            Sharing.SwitchPlayControlTypeBaseOnCurrent();
            BattleManager.Instance.SwitchPlayControlType();
            SetButtonImage();
        }

        public void SetButtonImage()
        {
            Image followMeImage = CustomHelper.GetSafeComponent<Image>(gameObject);
            // The icon array is indexed by the control type value, so its order (follow, auto
            // move, auto skill) must match those values; LoadResources must have run first.
            followMeImage.sprite = _playControlTypeIcons[(int)Sharing.CurPlayControlType];
        }

        private void LoadResources()
        {
            // Loads only once; later calls keep the cached sprites.
            if (_playControlTypeIcons == null)
            {
                _playControlTypeIcons = new Sprite[3];
                string[] iconsName = new string[] { "uibattle_btn_follow_", "uibattle_btn_automove_", "uibattle_btn_autoskill_" };
                for (int i = 0; i< iconsName.Length; ++i)
                {
                    _playControlTypeIcons[i] = AssetBundleLoader.Instance.LoadSprite(iconsName[i] + LangSettings.GetShortName());
                }
            }
            
        }

		public void BlockFollowMe(bool setValue)
		{
			gameObject.GetComponent<Button>().interactable = setValue;
		}
    }
}
