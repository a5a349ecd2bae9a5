/*
 * Shows one event notice. Init loads the fixed event-title sprite from the asset bundle and fills
 * both description lines. The other methods only switch the icon, arrow or description objects on
 * or off. Init changes no visibility, so a caller such as the lobby decides separately which
 * description lines show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIEventAlarm : MonoBehaviour
    {
        [SerializeField] private Image _eventIcon = null;
        [SerializeField] private Image _arrow = null;
        [SerializeField] private Text _eventDesc1 = null;
        [SerializeField] private Text _eventDesc2 = null;

        public void Init(string desc1, string desc2)
        {
            _eventIcon.sprite = AssetBundleLoader.Instance.LoadSprite("Lobby_event_title");
            _eventDesc1.text = desc1;
            _eventDesc2.text = desc2;
        }

        public void ShowEventIcon()
        {
            _eventIcon.gameObject.SetActive(true);
        }
        public void HideEventIcon()
        {
            _eventIcon.gameObject.SetActive(false);
        }
        public void ShowArrow()
        {
            _arrow.gameObject.SetActive(true);
        }
        public void HideArrow()
        {
            _arrow.gameObject.SetActive(false);
        }
        public void SetEventDescVisibility(bool desc1, bool desc2)
        {
            _eventDesc1.gameObject.SetActive(desc1);
            _eventDesc2.gameObject.SetActive(desc2);
        }
    }
}
