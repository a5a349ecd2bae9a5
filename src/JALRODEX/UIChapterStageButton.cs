/*
 * Displays one selectable stage entry in a chapter stage list and passes clicks back to that list.
 * Set binds the entry to a stage index and its owning UIChapterStageList, fills its texts, resets
 * its placement and hides the result stars. ShowResultStars later reveals the stars with a given
 * sprite. OnButton depends on Set having run, because it reports the stored index to the stored
 * list.
 */
namespace JALRODEX
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UIChapterStageButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Text _stageDesc;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Image _stars;
        private RectTransform _transform;
        private int _stageIndex;
        private UIChapterStageList _uiChapterStageList;
        private bool _bSelected;

        public bool IsSelected
        {
            get { return _bSelected; }
            set { _bSelected = value; }
        }

        public int StageNum
        {
            get { return _stageIndex; }
        }

        void Awake()
        {
            useGUILayout = false;
            // Cached here because Set and SetParent move the entry through this RectTransform.
            _transform = GetComponent<RectTransform>();
        }

        void OnDestroy()
        {
            _title.font = null;
            _button.image.sprite = null;

            _uiChapterStageList = null;
        }

        /// <summary>
        /// 동적리스트에 넘길 파라미터를 세팅한다.
        /// </summary>
        /// <param name="stageIndex"></param>
        /// <param name="uiChapterStageList"></param>
        /// <param name="stageTitle"></param>
        /// <param name="stageDesc"></param>
        public void Set(int stageIndex, UIChapterStageList uiChapterStageList, string stageTitle, string stageDesc)
        {
            // Activating first makes Unity run Awake on an object that was never active, so
            // _transform is cached before it is used below.
            gameObject.SetActive(true);
            _title.text = stageTitle;
            _stageDesc.text = stageDesc;
            // Zero position and unit scale give every entry the same starting placement, whatever
            // it held before.
            _transform.localPosition = Vector3.zero;
            _transform.localScale = Vector3.one;

            _uiChapterStageList = uiChapterStageList;
            _stageIndex = stageIndex;

            HideResultStars();
        }

        public void SetParent(RectTransform rectTransform)
        {
            _transform.SetParent(rectTransform);
        }

        public void ShowResultStars(Sprite sprite)
        {
            _stars.gameObject.SetActive(true);
            _stars.sprite = sprite;
        }

        private void HideResultStars()
        {
            _stars.gameObject.SetActive(false);
        }

        public void OnButton()
        {
            SoundManager.Instance.PlaySound(SoundType.SOUND, (int)SoundID.Touch_Small, 0);
            IsSelected = true;
            _uiChapterStageList.OnStageButton(_stageIndex);
        }
    }
}
