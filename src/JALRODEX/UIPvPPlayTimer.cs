/*
 * Shows elapsed PvP play time as mm:ss, starting at 00:00; callers push the time in through
 * SetPlayTime.
 */
using UnityEngine;
using UnityEngine.UI;
namespace JALRODEX
{
    public class UIPvPPlayTimer : MonoBehaviour
    {
        [SerializeField]
        private Text _time;

        void Awake()
        {
            useGUILayout = false;
        }

        // Use this for initialization
        void Start()
        {
            _time.text = GetText(0);
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SetPlayTime(float playTime)
        {
            // The cast drops the fraction: 125.9 s becomes 125, shown as 02:05.
            _time.text = GetText((int)playTime);
        }
        public string GetText(int currentTime)
        {
            return string.Format("{0:00}:{1:00}", (currentTime / 60), (currentTime % 60));
        }
    }

}
