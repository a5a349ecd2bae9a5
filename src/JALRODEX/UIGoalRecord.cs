/*
 * Displays one goal line and switches it between two looks. ActiveGoal shows the "on" arrow
 * sprite, hides the strikethrough image and applies the active colour. DeactiveGoal does the
 * reverse with the "off" sprite, the strikethrough shown and the inactive colour. Initialize
 * always starts a row in the active state before setting its text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIGoalRecord : MonoBehaviour
    {
        [SerializeField] private Image _listMark = null;
        [SerializeField] private Text _goalContent = null;
        [SerializeField] private Image _goalContentStrikeThrough = null;
        [SerializeField] private Color _goalActiveColor = new Color(0.99f, 0.84f, 0.02f, 1);
        [SerializeField] private Color _goalDeactiveColor = new Color(0.44f, 0.42f, 0.44f, 1);

        /// <summary>
        /// Index 0 is the off arrow and index 1 the on arrow, as used by DeactiveListMark and
        /// ActiveListMark.
        /// </summary>
        private readonly string[] ListMarkSpriteNames = new string[]
        {
            "uibattle_teambattle_ingame_alerts_arrow_off", 
            "uibattle_teambattle_ingame_alerts_arrow_on"
        };

        public void Initialize(string goalContent)
        {
            ActiveGoal();
            _goalContent.text = goalContent;
        }
        
        public void ActiveGoal()
        {
            ActiveListMark();
            HideContentStrikeThrough();
            ChangeContentTextColor(_goalActiveColor);
        }

        public void DeactiveGoal()
        {
            DeactiveListMark();
            ShowContentStrikeThrough();
            ChangeContentTextColor(_goalDeactiveColor);
        }

        private void ActiveListMark()
        {
            // The sprite is loaded through AssetBundleLoader on every state change, not cached
            // here.
            _listMark.sprite = JALRODEX.AssetBundleLoader.Instance.LoadSprite(ListMarkSpriteNames[1]);
        }

        private void DeactiveListMark()
        {
            _listMark.sprite = JALRODEX.AssetBundleLoader.Instance.LoadSprite(ListMarkSpriteNames[0]);
        }

        public void ChangeContentTextColor(Color color)
        {
            _goalContent.color = color;
        }

        /// <summary>
        /// The strikethrough is a separate image whose GameObject is toggled, not a text style.
        /// </summary>
        private void ShowContentStrikeThrough()
        {
            _goalContentStrikeThrough.gameObject.SetActive(true);
        }

        private void HideContentStrikeThrough()
        {
            _goalContentStrikeThrough.gameObject.SetActive(false);
        }
        
        private void Start ()
        {
	
	    }
	
	    private void Update ()
        {
        
	    }
    }
}
