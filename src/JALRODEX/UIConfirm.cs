/*
 * Confirmation popup for selling items. It loads localized OK and Cancel button images once,
 * starts hidden, and when shown reports the player's choice through a callback before hiding
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIConfirm : MonoBehaviour
	{
		[SerializeField] private Text _message;
		[SerializeField] private Image[] _buttonTexts;

		private OnButtonDelegate OnButton;

		void Awake()
		{
			string[] names = new string[] { "Ok", "Cancel" };
			for (int i = 0; i < _buttonTexts.Length; i++)
			{
				// names holds two entries, so at most two button images can be filled. A sprite
				// missing for the current language quits the app.
				_buttonTexts[i].sprite = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.HeroTexts, names[i] + "_" + LangSettings.GetShortName());
				if (_buttonTexts[i].sprite == null)
				{
					AppHelper.Quit();
					return;
				}
			}
			gameObject.SetActive(false);
		}

		void OnDestroy()
		{
			for (int i = 0; i < _buttonTexts.Length; i++)
			{
				_buttonTexts[i].sprite = null;
			}
		}




		public void ShowSelling(int itemCount, int totalPrice, OnButtonDelegate onButtonCallback)
		{
            // 팔래?
            string message = Tables.Instance.GetString(30122);
            message += " " + itemCount + Tables.Instance.GetString(30123) + "\n";
            // N0 adds group separators and no decimals, so 12345 shows as 12,345 in an English
            // culture; the rich text tag tints it yellow.
            message += "<color=#FFFF00FF>" + totalPrice.ToString("N0") + "</color>" + Tables.Instance.GetString(30124);
            _message.text = message;

			OnButton = onButtonCallback;
			gameObject.SetActive(true);
		}

		public void OnOkButton()
		{
			if (OnButton != null)
			{
				// 0 means OK; OnCancelButton passes 1.
				OnButton.Invoke(0);
			}
			gameObject.SetActive(false);
		}

		public void OnCancelButton()
		{
			if (OnButton != null)
			{
				OnButton.Invoke(1);
			}
			gameObject.SetActive(false);
		}
	}
}
