/*
 * Shows battle play time in a UI text, which is rewritten only when the reported value changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIPlayTimer : MonoBehaviour
    {
        [SerializeField] private Text _time;

        private int _prevTime;

        void Awake()
        {
            useGUILayout = false;
        }

        private void Start()
        {
            _time.text = "00:00";
        }

        void Update()
        {
        }

        public void SetPlayTime(int newTime)
        {
            // Since _prevTime starts at 0, a first call with 0 keeps the "00:00" set in Start.
            if (_prevTime != newTime)
            {
                _time.text = BattleManager.GetPlayTime(newTime);
                _prevTime = newTime;
            }
        }
    }
}
