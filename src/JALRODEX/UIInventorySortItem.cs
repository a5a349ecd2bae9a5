/*
 * Binds one sort button: it keeps an index and a label, and on click passes that index to the
 * callback given to SetInitialize.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIInventorySortItem : MonoBehaviour
    {

        #region Serialized Fields
        [SerializeField]
        Text            _btnText;
        #endregion

        #region Private Fields
        private int     _index;
        private OnButtonDelegate   OnEvent;
        #endregion





        #region Public method
        public void SetInitialize(int index, string btnText, OnButtonDelegate onEventCallback)
        {
            _index = index;
            _btnText.text = btnText;

            OnEvent = onEventCallback; 
        }
        /// <summary>
        /// Does nothing until SetInitialize has supplied a callback, because OnEvent starts out
        /// null.
        /// </summary>
        public void OnClickBtn()
        {
            if(OnEvent != null)
            {
                OnEvent(_index);
            }
        }
        /// <summary>
        /// Changes only the label, leaving the index and callback untouched; UIInventorySortBtn
        /// uses it to add the order arrows.
        /// </summary>
        public void SetText(string btnText)
        {
            _btnText.text = btnText;
        }
        #endregion



        #region Unity event method
        void Start () {
        
        }
    
        // Update is called once per frame
        void Update () {
        
        }
     #endregion
}
}
