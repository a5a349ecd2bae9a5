/*
 * Holds a persistent message box: Start keeps it across scene loads, hides it and publishes it as
 * Instance, Show fills the button and body text from the string table and makes it visible, and
 * OnButton hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIMessageBox : MonoBehaviour
    {
        #region private
        // private static field
        
        private static UIMessageBox _instance;

        // serialized fields
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Text _buttonOk;
        #endregion

        #region public

        // public static method
        public static UIMessageBox Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion

        // Unity event function
        void Start()
        {
            useGUILayout = false;
            DontDestroyOnLoad(gameObject);
            gameObject.SetActive(false);

            // Set in Start rather than Awake, so Instance is null until this object's first frame
            // has begun.
            _instance = this;
        }

        // Use this for destroying
        void OnDestroy()
        {
            _buttonOk = null;

            // Clearing the static reference means callers after destruction get null instead of a
            // destroyed component.
            _instance = null;
        }

        // Button event function
        public void OnButton()
        {
            gameObject.SetActive(false);
        }

        public void Show(string message)
        {
            // Both labels come from fixed string table ids, 1000 for the button and 31019 for the
            // body.
            _buttonOk.text = Tables.Instance.GetString(1000);
                        _message.text = Tables.Instance.GetString(31019);    // 잘못된 접근입니다. 게임을 재시작 합니다.
            gameObject.SetActive(true);
        }
    }
}
