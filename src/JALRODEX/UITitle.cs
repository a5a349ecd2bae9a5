using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The "Title" scene's screen: until the terms are agreed (PlayerPrefs "IsAgreement" 2) it shows the
	/// agreement popup of the language (Korean has its own); when the server knows a newer version it
	/// shows the update popup, whose button opens the store and quits.
	/// </summary>
	public class UITitle : MonoBehaviour
	{
		static UITitle _instance;

		[SerializeField]
		UIAgreementPopup _agreementPopup = null;
		[SerializeField]
		UIAgreementKRPopup _agreementKRPopup = null;
		[SerializeField]
		GameObject _newVersionPopup = null;

		public bool IsAgreement;

		public static UITitle Instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
			IsAgreement = PlayerPrefs.GetInt("IsAgreement", 0) == 2;
		}

		void Start()
		{
			if (IsAgreement)
				return;

			if (LangSettings.Current == LangSettings.Lang.Korean)
				_agreementKRPopup.Activate();
			else
				_agreementPopup.Activate();
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void CreateNewVersionPopup()
		{
			_newVersionPopup.SetActive(true);
		}

		public void OnClickUpdate()
		{
#if UNITY_IPHONE
			Application.OpenURL(NetworkURLHolder.AppStoreURL);
#elif UNITY_ONESTORE
			Application.OpenURL(NetworkURLHolder.OneStoreURL);
#else
			Application.OpenURL(NetworkURLHolder.GoogleStoreURL);
#endif
			AppHelper.Quit();
		}
	}
}
