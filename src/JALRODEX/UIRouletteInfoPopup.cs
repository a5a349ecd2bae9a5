/*
 * Info popup for the roulette. Show activates it and sets the font and texts for the current
 * language. Closing plays the cancel sound, clears UIAffinityTalk's isBlockCharacter flag and
 * hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIRouletteInfoPopup : MonoBehaviour
	{
        [SerializeField] Text _title;
        [SerializeField] Text _desc1;
        [SerializeField] Text _desc2;
        [SerializeField] Text _desc3;

        public void Show()
		{
			gameObject.SetActive (true);

            // Font and strings are reloaded on every Show, so a language change since the last
            // showing is picked up.
            SetFont();
            _title.text = GetStringFromTable(27203);
            _desc1.text = GetStringFromTable(27204) ;
            _desc2.text = GetStringFromTable(27205) ;
            _desc3.text = GetStringFromTable(27206) ;
		}

		public void Hide()
		{
            UIAffinityTalk.Instance.isBlockCharacter = false;
            gameObject.SetActive (false);
		}

		public void OnCloseButtonClicked()
		{
            SoundManager.Instance.PlaySound(1, (int)SoundManager.eEtc.Button_Cancel, 0);

            Hide ();
		}

        void SetFont()
        {
            Font font = ControlTower.Instance.GetFont(LangSettings.Current);
            _title.font = font;
            _desc1.font = font;
            _desc2.font = font;
            _desc3.font = font;
        }

        string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }

		void Start ()
		{
			
		}
		
		void Update ()
		{
		}
	}
}
