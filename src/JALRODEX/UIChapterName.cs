/*
 * Shows a chapter's number and name with a frame and a lock icon; Init sets the text and places
 * and scales the lock sprite, while ShowLocker and HideLocker toggle its visibility.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIChapterName : MonoBehaviour
    {
        [SerializeField]
        private Text _chapterNumber;

        [SerializeField]
        private Text _chapterName;

        [SerializeField]
        private Image _frame;

        [SerializeField]
        private Image _locker;

        [SerializeField]
        private float _lockerScale;

        public void Init(int chapterNumber, string chapterName, Sprite lockerSprite, Vector2 lockerOffset)
        {
            _chapterNumber.text = chapterNumber.ToString();
            _chapterName.text = chapterName;
            _locker.sprite = lockerSprite;
            // Uniform x and y scale from _lockerScale; the two-argument constructor leaves z at 0.
            _locker.GetComponent<RectTransform>().localScale = new Vector3(_lockerScale, _lockerScale);
            // The offset places the lock relative to its anchors.
            _locker.GetComponent<RectTransform>().anchoredPosition = lockerOffset;
        }

        public void SetFrameSprite(Sprite frame)
        {
            _frame.sprite = frame;
        }

        public void ShowLocker()
        {
            _locker.gameObject.SetActive(true);
        }

        public void HideLocker()
        {
            _locker.gameObject.SetActive(false);
        }

    }
}
