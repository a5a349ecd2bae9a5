/*
 * Manages a drop-down for picking a stage difficulty: Initialize builds three item buttons from a
 * prefab, and each click on the current-difficulty button rebuilds the list and tweens the list
 * panel open or closed. A click on an item comes back through ChangeDifficulty, which asks the
 * world map for permission, then updates the shown name and sprite and tells the world map. Start
 * must run before the first toggle, since it fills the tween settings that both moves use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace JALRODEX
{
    public class UIChapterDifficulty : MonoBehaviour
    {

        // ---------------
        // Private Field
        // ---------------

        [SerializeField]
        private UIWorldMap _uiWorldMap;

        [SerializeField]
        private Text _currentDifficultyName;

        [SerializeField]
        private Image _itemImage;

        [SerializeField]
        private RectTransform _difficultyContents;

        [SerializeField]
        private GameObject _difficultyItemPrefab;

        [SerializeField]
        private Sprite[] _itemSprites;

        private const int DifficultyCount = 3;

        [SerializeField]
        private Vector3 openTargetPosition;

        [SerializeField]
        private Vector3 closeTargetPosition;

        private Vector2 _closePosition;

        /// <summary>
        /// Display names indexed 0 to 2; index i belongs to StageDifficulty value i+1.
        /// </summary>
        private string[] _difficultyName = new string[DifficultyCount];

        /// <summary>
        /// Filled by Initialize and indexed directly by CreateDifficultyList, so it must hold three
        /// items before the list is opened.
        /// </summary>
        private List<UIChapterDifficultyItem> _difficultyItems = new List<UIChapterDifficultyItem>();

        /// <summary>
        /// iTween argument tables filled once in Start and reused for every open or close move.
        /// </summary>
        private Hashtable openDifficultyListHashtable = new Hashtable();
        private Hashtable closeDifficultyListHashtable = new Hashtable();

        public void Initialize()
        {
            // Destroys items from an earlier call so repeated initialization never leaves more
            // than three.
            Clear();

            _difficultyName[0] = "Easy";
            _difficultyName[1] = "Normal";
            _difficultyName[2] = "Hard";

            for (int i = 0; i < DifficultyCount; ++i)
            {
                //프리펩을 인스턴스
                GameObject itemObject = Instantiate(_difficultyItemPrefab) as GameObject;
                RectTransform newItemTransform = itemObject.GetComponent<RectTransform>();
                newItemTransform.localScale = Vector3.one;

                UIChapterDifficultyItem newItem = CustomHelper.GetSafeComponent<UIChapterDifficultyItem>(itemObject);
                // Difficulty values are 1-based: i = 0 gives (StageDifficulty)1 with the name
                // Easy.
                newItem.Initialize(this, _difficultyName[i], (StageDifficulty)(i+1));
                // Items start disabled and without a parent; CreateDifficultyList later attaches
                // and enables them.
                newItem.DisableButton();
                _difficultyItems.Add(newItem);
            }
        }

        public void Clear()
        {
            for (int i = 0; i < _difficultyItems.Count; ++i)
            {
                // DestroyImmediate removes the objects at once, before the list is refilled in the
                // same frame.
                DestroyImmediate(_difficultyItems[i].gameObject);
            }

            _difficultyItems.Clear();
        }

        // 디폴트 버튼 클릭시 비활성화되는거 방지
        public void EnableDifficultyBasedOnCurrent()
        {
            for (int i = 0; i < _difficultyItems.Count; ++i)
            {
                // Enables every item's button, including one detached as the current difficulty.
                _difficultyItems[i].EnableButton();
            }
        }

        // 리스트를 만들때마다 호출됨..
        private void CreateDifficultyList()
        {
            // Holds i+1, the 1-based value compared against Sharing.CurrentDifficulty.
            int currentDifficultyNumberBasedOnZero = 0;
            for (int i = 0; i < DifficultyCount; ++i)
            {
                currentDifficultyNumberBasedOnZero = i + 1;

                //생성된 인스턴스의 트랜스폼
                RectTransform itemTransform = _difficultyItems[i].GetComponent<RectTransform>();

                // The current difficulty is hidden and detached so only the other two appear in
                // the panel; with current value 2, the items for values 1 and 3 are shown.
                if (currentDifficultyNumberBasedOnZero == Sharing.CurrentDifficulty)
                {
                    _difficultyItems[i].DisableButton();
                    _difficultyItems[i].gameObject.SetActive(false);
                    itemTransform.SetParent(null);
                }
                else
                {
                    itemTransform.SetParent(_difficultyContents);
                    // Reparenting can change the scale, so it is reset to one each time.
                    itemTransform.localScale = Vector3.one;
                    _difficultyItems[i].EnableButton();
                    _difficultyItems[i].gameObject.SetActive(true);
                }
            }
        }

        private void InitializeDifficultyAnimation()
        {
            // Hashtable.Add throws on a duplicate key, so this method must run only once per
            // component.
            openDifficultyListHashtable.Add("position", openTargetPosition);
            openDifficultyListHashtable.Add("islocal", true);
            openDifficultyListHashtable.Add("time", 0.1f);
            openDifficultyListHashtable.Add("easetype", iTween.EaseType.easeInOutCirc);

            closeDifficultyListHashtable.Add("position", closeTargetPosition);
            closeDifficultyListHashtable.Add("islocal", true);
            closeDifficultyListHashtable.Add("time", 0.1f);
            closeDifficultyListHashtable.Add("easetype", iTween.EaseType.easeInOutCirc);
        }

        // 난이도 드랍 리스트를 여는 버튼
        public void OnCurrentDifficultyButtonClicked()
        {
            CreateDifficultyList();
            SoundManager.Instance.PlaySound(SoundManager.AUDIOCLIPID.SOUND_TOUCH);
            float buttonToContentGap = 5f;
            // With openTargetPosition.y = 100 the threshold is 105; a panel at y 110 moves to the
            // open target, one at y 50 moves to the close target.
            float currentPos = openTargetPosition.y + buttonToContentGap;
            if(_difficultyContents.anchoredPosition.y >= currentPos)
            {
                iTween.MoveTo(_difficultyContents.gameObject, openDifficultyListHashtable);
            }
            else
            {
                iTween.MoveTo(_difficultyContents.gameObject, closeDifficultyListHashtable);
            }  
        }

        public void CloseDifficultyList()
        {
            // Snaps to the close target without a tween; the z component is dropped.
            _closePosition = new Vector2(closeTargetPosition.x, closeTargetPosition.y);
            _difficultyContents.anchoredPosition = _closePosition;
        }

        public void ChangeDifficulty(UIChapterDifficultyItem difficultyItem)
        {
            // 난이도 변경 가능 여부 체크
            if(_uiWorldMap.CanChangeDifficulty(difficultyItem) == false)
            {
                // Popup title, body and button text come from string table entries.
                string name = Tables.Instance.GetString(1003);
                string description = Tables.Instance.GetString(1000);
                string button = Tables.Instance.GetString(20101);
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, ClosePopup);
                CommonPopup.Instance.SetTextToType(name, button, description);
                // On refusal the difficulty stays unchanged and nothing else is updated.
                return;
            }

            ChangeDifficulty(difficultyItem.Difficulty);  
            _uiWorldMap.ChangeDifficulty(difficultyItem);
            // Rebuilds the list so the new current item is removed, then toggles the panel by its
            // position, playing the touch sound again.
            OnCurrentDifficultyButtonClicked();
        }

        private void ClosePopup()
        {
            // Callback passed to CommonPopupCreation to dismiss the single-button popup.
            CommonPopup.Instance.DestroyPopup();
        }

        public void EnableCurrentDifficultyItem()
        {
            for (int i = 0; i < _difficultyItems.Count; ++i)
            {
                _difficultyItems[i].EnableButton();
            }
        }

        public void DisableCurrentDifficultyItem()
        {
            for (int i = 0; i < _difficultyItems.Count; ++i)
            {
                _difficultyItems[i].DisableButton();
            }
        }

        public void ChangeDifficulty(StageDifficulty difficulty)
        {
            // The label uses the enum name, not the _difficultyName strings.
            _currentDifficultyName.text = difficulty.ToString();
            _itemImage.sprite = GetDifficultySprite(difficulty);
        }

        private Sprite GetDifficultySprite(StageDifficulty difficulty)
        {
            // Maps the 1-based difficulty to a 0-based sprite index: value 3 reads
            // _itemSprites[2], so the array needs one sprite per difficulty in order.
            return _itemSprites[(int)difficulty - 1]; ;
        }

        // Use this for initialization
        void Start()
        {
            // Prepares the tween tables that OnCurrentDifficultyButtonClicked passes to iTween.
            InitializeDifficultyAnimation();
        }

        // Update is called once per frame
        void Update()
        {

        }
    }


}
