/*
 * A single act button on the world map that stores its act index and boss flag and shows its state
 * sprite, a "current" highlight and an achievement count. When clicked, it plays a sound and
 * reports its act index to UIActIconController. Awake caches the RectTransform that Initialize
 * positions, so Initialize must come after Awake. The button starts non-interactable until the
 * controller enables it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIActIcon : MonoBehaviour
    {
        private UIActIconController _uiActController;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _current;
        [SerializeField]
        private Image _state;
        [SerializeField]
        private Image _achievementMark;
        [SerializeField]
        private Text _achievementCount;

        /// <summary>
        /// Global act index from the act table, not the icon's position in the controller's list.
        /// </summary>
        private int _actIndex;
        private bool _isBoss;
        private bool _isCurrent;
        private StageDifficulty _difficulty;

        private RectTransform _rectTransform;

        public int ActIndex
        {
            get { return _actIndex; }
        }

        public bool IsBoss
        {
            get { return _isBoss; }
        }

        public RectTransform RectTransform
        {
            get { return _rectTransform; }
        }

        /// <summary>
        /// Places the icon, sets the state sprite and the count label, and leaves the button
        /// disabled with the highlight hidden. The current sprite is assigned here but stays hidden
        /// until ShowCurrent.
        /// </summary>
        public void Initialize(int actIndex, Sprite current, Sprite state, Vector2 position, bool isBoss, int achievementCount, int totalAchievementCount, Sprite achievementMarkSprite, UIActIconController uiActIconController)
        {
            _actIndex = actIndex;

            _current.sprite = current;

            _rectTransform.anchoredPosition = position;

            _state.sprite = state;
            // Resizes the image to the sprite's pixel size, because lock and state sprites can
            // differ in size.
            _state.SetNativeSize();

            _isBoss = isBoss;
            
            _uiActController = uiActIconController;

            _button.interactable = false;

            SetAchievementCount(achievementCount, totalAchievementCount);
            _achievementMark.sprite = achievementMarkSprite;

            HideCurrent();
        }

        public void ShowCurrent()
        {
            _current.enabled = true;
        }

        public void HideCurrent()
        {
            _current.enabled = false;
        }
        
        /// <summary>
        /// Example: 3 of 3 shows both numbers coloured; 2 of 3 shows "2/" followed by the coloured
        /// 3.
        /// </summary>
        public void SetAchievementCount(int achievementCount, int totalAchievementCount)
        {
            if (achievementCount == totalAchievementCount)
            {
                _achievementCount.text = "<color=#ffc000>" + achievementCount.ToString() + "</color>";
            }
            else
            {
                _achievementCount.text = achievementCount.ToString();
            }
            _achievementCount.text += "/<color=#ffc000>" + totalAchievementCount.ToString() + "</color>";
        }

        public void SetState(Sprite sprite)
        {
            _state.sprite = sprite;
            _state.SetNativeSize();
        }

        public void Enable()
        {
            _button.interactable = true;
        }

        public void Disable()
        {
            _button.interactable = false;
        }

        public void OnClicked()
        {
            // UIActIcon의 CancelEvents 제어 버튼 클릭 이벤트 제어가 되지 않아
            // 해당 클래스에서 SoundManager.Instance.PlaySound() 제어하도록 수정함.
            SoundManager.Instance.PlaySound(1, 9, 0.0f);

            // Passes the global act index; the controller converts it back to a list position.
            _uiActController.SelectCurrentAct(_actIndex);
        }

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
