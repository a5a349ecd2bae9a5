/*
 * Shows the team-battle play timer, where SetTime writes seconds as minutes and seconds and
 * ChangeTimerState switches the icon, frame and text colours between the normal and bonus looks.
 * The look is chosen by casting the state to int and indexing two-entry sprite-name and colour
 * arrays, so only values 0 and 1 are in range. Awake builds the colour arrays from the inspector
 * values, so it must run before ChangeTimerState. Start applies the current language font and
 * table strings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UITeamBattlePlayTimer : MonoBehaviour
    {
        #region Ienspector
        [SerializeField]
        private Image _timeIcon;
        [SerializeField]
        private Image _frame;
        [SerializeField]
        private Text _timeTitle;
        [SerializeField]
        private Text _time;
        #endregion

        #region TimerValue
        private Color[] _timeColors;
        [SerializeField]
        private Color _normalTimeColor = new Color32(0xFF, 0xFF, 0xFF, 0xFF);
        [SerializeField]
        private Color _bonusTimeColor = new Color32(0xFA, 0x6C, 0x0C, 0xFF);

        private Color[] _timeTitleColors;
        [SerializeField]
        private Color _normalTitleColor = new Color32(0x3B, 0xDB, 0xEB, 0xFF);
        [SerializeField]
        private Color _bonusTitleColor = new Color32(0xFE, 0xAA, 0x02, 0xFF);
        #endregion

        private readonly string[] TimeIconSpriteNames = new string[]{ "uibattle_teambattle_ingame_time_icon_blue", "uibattle_teambattle_ingame_time_icon_orange"};
        private readonly string[] FrameSpriteNames = new string[] { "uibattle_teambattle_ingame_time_base", "uibattle_teambattle_ingame_kill_base" };
        #region MonoBehaviour
        private void Awake()
        {
            // Built at runtime from the serialized fields so inspector overrides are used, with
            // index 0 for normal and index 1 for bonus.
            _timeColors = new Color[]{_normalTimeColor, _bonusTimeColor};
            _timeTitleColors = new Color[]{_normalTitleColor, _bonusTitleColor};
        }

        private void Start()
        {
            SetFont();
            // Both labels get table text until the first SetTime call overwrites _time.
            _timeTitle.text = Tables.Instance.GetString(31030);
            _time.text = Tables.Instance.GetString(31031);
        }

        private void Update()
        {

        }
        #endregion

        public void SetTime(int time)
        {
            _time.text = GetText(time);
        }
        
        /// <summary>
        /// Integer division and remainder split seconds, for example 125 gives 2 and 5, so the text
        /// is "02:05"; minutes past 99 print with more digits.
        /// </summary>
        public static string GetText(int currentTime)
        {
            return string.Format("{0:00}:{1:00}", currentTime / 60, currentTime % 60);
        }

        public void ChangeTimerState(UITeamBattlePlayTimerState state)
        {
            _timeIcon.sprite = GetTimeIconSprite(state);
            _frame.sprite = GetFrameSprite(state);

            _time.color = GetTimeColor(state);
            _timeTitle.color = GetTimeTitleColor(state);

            switch (state)
            {
                case UITeamBattlePlayTimerState.Normal:
                {

                } break;
                case UITeamBattlePlayTimerState.Bonus:
                {

                } break;
            }
        }

        /// <summary>
        /// Loads through AssetBundleLoader on every state change, with no cache kept here.
        /// </summary>
        private Sprite GetTimeIconSprite(UITeamBattlePlayTimerState state)
        {
            return AssetBundleLoader.Instance.LoadSprite(TimeIconSpriteNames[(int)state]);
        }
        private Sprite GetFrameSprite(UITeamBattlePlayTimerState state)
        {
            return AssetBundleLoader.Instance.LoadSprite(FrameSpriteNames[(int)state]);
        }
        private Color GetTimeColor(UITeamBattlePlayTimerState state)
        {
            return _timeColors[(int)state];
        }
        private Color GetTimeTitleColor(UITeamBattlePlayTimerState state)
        {
            return _timeTitleColors[(int)state];
        }
        private void SetFont()
        {
            Font font = ControlTower.Instance.GetFont(LangSettings.Current); 
            _timeTitle.font = font;
            _time.font = font;
        }
    }
}
