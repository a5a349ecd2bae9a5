/*
 * Wraps a cool-down timer for the retreat control and pins its RectTransform to 100 by 100.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIRetreat : MonoBehaviour
    {
        private RectTransform _rectTransform = null;
        public UICoolTimer _coolTimer = null;


        public void SetRetreatTimer(float time)
        {
            _coolTimer.SetTimer(time);
        }

        public float GetLeftRetreatTime()
        {
            return _coolTimer.LeftTime;
        }

        public void OnClicked()
        {

        }

        // Use this for initialization
        void Start()
        {
            _rectTransform = GetComponent<RectTransform>();

        
        }
	
        // Update is called once per frame
        void Update()
        {
            // Reapplied every frame, so any other size set on it lasts at most one frame.
            _rectTransform.sizeDelta = new Vector2(100, 100);
        }
    }
}
