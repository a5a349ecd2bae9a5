/*
 * Shows a rank's sprite, name and point text in one cell. Initialize copies its arguments into the
 * inspector-assigned references.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIRankCellInfo : MonoBehaviour
    {
        [SerializeField]
        private Image _rankImage;

        [SerializeField]
        private Text _rankName;

        [SerializeField]
        private Text _rankPoint;

        /// <summary>
        /// The point is passed in already formatted as a string.
        /// </summary>
        public void Initialize(Sprite rankImage, string rankName, string rankPoint)
        {
            _rankImage.sprite = rankImage;
            _rankName.text = rankName;
            _rankPoint.text = rankPoint;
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
