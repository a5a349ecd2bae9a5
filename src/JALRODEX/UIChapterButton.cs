/*
 * Runs one chapter entry in a chapter list. Set fills in the title and description, moves the
 * entry under the list's content with its local position and scale reset, remembers the owning
 * list and hides the result stars. ShowResultStars later shows them with a given sprite. OnButton
 * plays a sound, marks the entry selected and sends its chapter index back to the owning list, so
 * Set must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIChapterButton : MonoBehaviour
    {
        [SerializeField]
		private Button _button;

		[SerializeField]
        private Text _desc;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Image _stars;

        private int _chapterResultStarCount = 3;

		private RectTransform _transform;

		private int _chapterIndex;
        private UIChapterList _uiChapterList;

        private bool _bSelected;

        public bool IsSelected
        {
            get { return _bSelected; }
            set { _bSelected = value; }
        }

		public int ChapterIndex
		{
			get { return _chapterIndex; }
		}

        /// <summary>
        /// Caches the RectTransform here because Set moves the entry through _transform and needs
        /// it to be ready by then.
        /// </summary>
        void Awake()
		{
			useGUILayout = false;
			
			_transform = GetComponent<RectTransform>();
		}

		/// <summary>
		/// Drops the title's font and the list back-reference so the destroyed entry holds on to
		/// neither.
		/// </summary>
		void OnDestroy()
		{
			if (_title != null)
			{
				_title.font = null;
			}

			if (_uiChapterList != null)
			{
				_uiChapterList = null;
			}
		}

		public void Set(int chapterIndex, UIChapterList parent, string chapterTitle, string chapterDesc)
        {
            gameObject.SetActive(true);
			// The order of setting member variables is important for functional reasons. Don't change.
			_chapterIndex = chapterIndex;
			
            _title.text = chapterTitle;
            _desc.text = chapterDesc;

			_transform.SetParent(parent.ChapterListContent);	// Changing parent recalculates the transforms to keep same world values.
			_transform.localPosition = Vector3.zero;
			_transform.localScale = Vector3.one;
			
            _uiChapterList = parent;
            HideResultStars();
        }

        private void HideResultStars()
        {
            _stars.gameObject.SetActive(false);
        }

        public void ShowResultStars(Sprite sprite)
        {
            _stars.gameObject.SetActive(true);

            _stars.sprite = sprite;
        }

        /// <summary>
        /// Calls back into the list stored by Set; if Set never ran, _uiChapterList is null and
        /// this call throws.
        /// </summary>
        public void OnButton()
        {
			SoundManager.Instance.PlaySound(SndBinding.JALRODEX_SearchGo, 16);
			
            IsSelected = true;
            
            _uiChapterList.OnChapterButton(_chapterIndex);
        }
    }
}
