/*
 * Fills one raid ranking row with a character icon, rank, name and damage texts, and applies the
 * shared font. It also builds a three-entry table of top and bottom gradient colours. Initialzie
 * must run before SetGradientColor, because the colour arrays hold default values until
 * InitializeRankColor fills them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIRaidRankInfo : MonoBehaviour
    {
        [SerializeField]
        private Image _background;

        [SerializeField]
        private Sprite[] _backgrounds;

        [SerializeField]
        private Image _rank;

        [SerializeField]
        private Image _characterImage;

        [SerializeField]
        private Text _userName;

        [SerializeField]
        private Text _rankText;

        [SerializeField]
        private UiEffect.GradientColor _gradientColor;

        [SerializeField]
        private Text _damageTitle;

        [SerializeField]
        private Text _damage;

        /// <summary>
        /// Parallel arrays indexed by rank 0 to 2; entry i of each is the top and the bottom colour
        /// of that rank's gradient.
        /// </summary>
        private Color[] _rankStartColor = new Color[3];
        private Color[] _rankEndColor = new Color[3];

        public void Initialzie(Sprite characterIcon, string rank, string userName, string damageTitle, string userDamage)
        {
            _characterImage.sprite = characterIcon;
            _rankText.text = rank;
            _userName.text = userName;
            _damageTitle.text = damageTitle;
            _damage.text = userDamage;
            SetFont();
            InitializeRankColor();
        }

        public void SetBackground(RaidRankInfoBackground type)
        {
        }

        /// <summary>
        /// Only ranks 0, 1 and 2 are valid; any other value falls outside the three-entry arrays
        /// and throws.
        /// </summary>
        public void SetGradientColor(int rank)
        {
            _gradientColor.colorTop= _rankStartColor[rank];
            _gradientColor.colorBottom = _rankEndColor[rank];
        }

        public void InitializeRankColor()
        {
            _rankStartColor[0] = GetColor(255, 233, 73);
            _rankStartColor[1] = GetColor(255, 203, 84);
            _rankStartColor[2] = GetColor(194, 255, 255);

            _rankEndColor[0] = GetColor(255, 0, 0);
            _rankEndColor[1] = GetColor(255, 211, 86);
            _rankEndColor[2] = GetColor(98, 172, 231);
        }

        Color GetColor(int r, int g, int b)
        {
            // Scales 0–255 channel values to Unity's 0–1 range (the factor is 1/255), so 255
            // becomes 1 and 98 about 0.384. Alpha is left at 1.
            return new Color(r * 0.003921569f, g * 0.003921569f, b * 0.003921569f);
        }

        void SetFont()
        {
            _userName.font = ControlTower.Instance.GetFont(0);
            _rankText.font = ControlTower.Instance.GetFont(0);
            _damageTitle.font = ControlTower.Instance.GetFont(0);
            _damage.font = ControlTower.Instance.GetFont(0);
        }
    }
}
