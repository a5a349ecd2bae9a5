/*
 * Shows a button as locked or unlocked according to UnlockManager. OnEnable, or StartUnlockButton
 * when called directly, caches the Button and runs ConfirmLock. When the check passes, ConfirmLock
 * enables the button and hides the lock image. When it fails, ConfirmLock disables the button and
 * shows a lock image, creating it from a prefab the first time it is needed. Clicking that lock
 * image opens a popup with the unlock level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UnlockButton : MonoBehaviour
    {
        #region public field
        /// <summary>
        /// Its string hash is the key sent to UnlockManager. An empty value makes OnEnable skip
        /// lock handling entirely.
        /// </summary>
        public string ButtonIndex;

        /// <summary>
        /// Scales the base lock size of 128 by 152. Example: a LockSize of 0.5 gives 64 by 76.
        /// </summary>
        public float LockSize;
        public float LockXPos;
        public float LockYPos;

        #endregion

        #region private field
        private Button thisButton;

        private readonly int originLockWidth = 128;
        private readonly int originLockHeight = 152;
        #endregion

        #region inspector field
        public GameObject LockImage;
        #endregion

        #region unity event function
        void OnEnable()
        {
            /* 자물쇠가 필요없는 버튼이면 함수 종료. */
            if (string.IsNullOrEmpty(ButtonIndex))
            {
                return;
            }

            thisButton = this.gameObject.GetComponent<Button>();
            ConfirmLock();
        }
        #endregion

        #region public method
        /// <summary>
        /// Runs the same lookup as OnEnable, but without the empty ButtonIndex check.
        /// </summary>
        public void StartUnlockButton()
        {
            thisButton = this.gameObject.GetComponent<Button>();
            ConfirmLock();
        }
        #endregion

        #region private method
        void ConfirmLock()
        {
            // Without an UnlockManager, the button's current state is left unchanged.
            if (UnlockManager.Instance == null)
            {
                return;
            }

            // The same hash is used again in CreateUnlockPopup, so the popup's level matches this
            // check.
            bool CheckResult = UnlockManager.Instance.CheckUnlock(ButtonIndex.GetHashCode());

            // UnlockManager Table정보에서 ButtonIndex에 해당하는 버튼  잠김/해제 보여줌
            // 잠김여부 = unlock_lv, hero_lv 비교
            if (CheckResult)
            {
                // 버튼 = 해제 & 자물쇠 컴포넌트 비활성화
                if (LockImage != null)
                {
                    LockImage.gameObject.SetActive(false);
                }
                // Toggling Button.enabled stops clicks without hiding the button.
                thisButton.enabled = true;
            }
            else
            {
                // 버튼 = 잠김 & 자물쇠 컴포넌트 활성화
                if (LockImage == null)
                {
                    // Created once per button. Later locked checks reuse the same child, so the
                    // size, position and click listener are set only here.
                    GameObject LockPrefab = AppHelper.LoadResource("Prefabs/Unlock/", "LockImage") as GameObject;
                    LockImage = AppHelper.AddChild(this.gameObject, LockPrefab);
                    LockImage.GetComponent<RectTransform>().sizeDelta = new Vector2(originLockWidth * LockSize, originLockHeight * LockSize);
                    LockImage.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        CreateUnlockPopup();
                    });

                    LockImage.transform.localPosition = new Vector3(LockXPos, LockYPos, 0);

                }
                LockImage.gameObject.SetActive(true);


                // The disabled Button no longer reacts to clicks, while the lock image child keeps
                // its own listener that opens the popup.
                thisButton.enabled = false;
            }
        }

        public void CreateUnlockPopup()
        {
            // The popup text uses fixed string ids, and the unlock level for this button's hash is
            // inserted into string 29999 with string.Format.
            PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
            // 잠김내용 버튼 눌렀을 때 팝업으로 보여주기. 연결된 컨텐츠 이름, 해방 조건 (Title, DescText,CancelText)
            CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031),
                string.Format(Tables.Instance.GetString(29999), UnlockManager.Instance.GetUnlockLevel(ButtonIndex.GetHashCode())), Tables.Instance.GetString(27028), string.Empty, string.Empty);
        }

        #endregion
    }
}
