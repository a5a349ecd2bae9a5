using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The shared message popup (prefab "CommonPopup", made by PopupControl.CommonPopupCreation). It
	/// shows a title, a text and one (SINGLE) or two (DOUBLE) buttons; button n runs action n, and a
	/// button without an action closes the popup. Instance is the popup made last.
	/// </summary>
	public class CommonPopup : MonoBehaviour
	{
		public enum CommonPopupState
		{
			SINGLE,
			DOUBLE,
		}

		private static CommonPopup _instance;

		[SerializeField]
		private Text _titleText;

		[SerializeField]
		private Text _descText;

		// The button groups of each state.
		[SerializeField]
		private GameObject _singleButtons;

		[SerializeField]
		private GameObject _doubleButtons;

		// The texts of the first, second and third buttons; each state shows its own labels.
		[SerializeField]
		private Text[] _singleButtonTexts;

		[SerializeField]
		private Text[] _doubleButtonTexts;

		private CommonPopupState _state;
		private Action[] _actions = new Action[3];

		public static CommonPopup Instance
		{
			get { return _instance; }
		}

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		public void SetMethod(CommonPopupState state, Action firstAction = null, Action secondAction = null, Action thirdAction = null)
		{
			_state = state;
			_actions = new Action[] { firstAction, secondAction, thirdAction };

			if (_singleButtons != null)
			{
				_singleButtons.SetActive(state == CommonPopupState.SINGLE);
			}
			if (_doubleButtons != null)
			{
				_doubleButtons.SetActive(state == CommonPopupState.DOUBLE);
			}
		}

		public void SetText(string text)
		{
			_descText.text = text;
		}

		/// <summary>
		/// The text, with the first button running callBack.
		/// </summary>
		public void SetTextWithCallBack(string text, Action callBack)
		{
			SetText(text);
			_actions[0] = callBack;
		}

		/// <summary>
		/// Title, text and the button labels; an empty label leaves the prefab's own.
		/// </summary>
		public void SetTextToType(string title, string desc, string firstButton, string secondButton = "", string thirdButton = "")
		{
			_titleText.text = title;
			_descText.text = desc;

			Text[] buttonTexts = (_state == CommonPopupState.SINGLE) ? _singleButtonTexts : _doubleButtonTexts;
			string[] labels = { firstButton, secondButton, thirdButton };
			for (int i = 0; i < labels.Length && i < buttonTexts.Length; ++i)
			{
				if (!string.IsNullOrEmpty(labels[i]) && buttonTexts[i] != null)
				{
					buttonTexts[i].text = labels[i];
				}
			}
		}

		/// <summary>
		/// The first button (OK in a SINGLE popup); also what the back key presses.
		/// </summary>
		public void OKBtnClicked()
		{
			RunAction(0);
		}

		public void SecondBtnClicked()
		{
			RunAction(1);
		}

		public void DestroyPopup()
		{
			if (_instance == this)
			{
				_instance = null;
			}

			Destroy(gameObject);
		}

		private void RunAction(int index)
		{
			SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ButtonClick);

			if (_actions[index] != null)
			{
				_actions[index]();
			}
			else
			{
				DestroyPopup();
			}
		}
	}
}
