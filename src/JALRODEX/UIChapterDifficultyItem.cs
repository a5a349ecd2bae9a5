/*
 * Represents one entry of the difficulty drop-down: it keeps the difficulty and owner passed to
 * Initialize and forwards clicks to the owner's ChangeDifficulty after playing a touch sound.
 * EnableButton and DisableButton switch the button's interactable flag and the label color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIChapterDifficultyItem : MonoBehaviour
    {
        // ---------------
        // Public Field
        // ---------------
        public string Name
        {
            // Reads the label text, which Initialize sets to the given name.
            get { return _name.text; }
        }

        public StageDifficulty Difficulty
        {
            get { return _stageDifficulty; }
        }

        // ---------------
        // Private Field
        // ---------------

        [SerializeField]
        private Text _name;

        [SerializeField]
        private Button _button;

        private StageDifficulty _stageDifficulty;

        private UIChapterDifficulty _uiChapterDifficulty;

        private readonly Color EnableTextColor = Color.white;
        /// <summary>
        /// Both colors are white, so only the button's interactable state visibly changes.
        /// </summary>
        private readonly Color DisableTextColor = Color.white;

        public void Initialize(UIChapterDifficulty uiChapterDifficulty, string name, StageDifficulty difficulty)
        {
            _uiChapterDifficulty = uiChapterDifficulty;
            _name.text = name;
            _stageDifficulty = difficulty;
        }

        public void OnClicked()
        {
            SoundManager.Instance.PlaySound(SoundManager.AUDIOCLIPID.SOUND_TOUCH);
            // Initialize must have set the owner first, otherwise this call has no target.
            _uiChapterDifficulty.ChangeDifficulty(this);     
        }

        public void EnableButton()
        {
            _button.interactable = true;
            _name.color = EnableTextColor;
        }

        public void DisableButton()
        {
            _button.interactable = false;
            _name.color = DisableTextColor;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
