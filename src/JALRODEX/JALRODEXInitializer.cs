/*
 * On Start, copies the inspector-set version, server environment, language and currency into
 * shared settings, then loads the local string table. The language is set before that load. If the
 * load fails, AppHelper.Quit is called. Finally, the client version is sent to ServerChecker to
 * request URL data.
 */
using UnityEngine;

namespace JALRODEX
{
	public class JALRODEXInitializer : MonoBehaviour
	{
		[SerializeField]
		private CurrencyInfo _currentCurrency;

		[SerializeField]
		private ServerEnvironment _currentEnvironment;

        [SerializeField]
        private string ClientVersion = string.Empty;

		[SerializeField]
		private LangSettings.Lang _currentLanguage = LangSettings.Lang.Chinese;

		private void Start()
		{
            // GameSettings.Version and the CallURLData argument both come from this same inspector
            // field.
            GameSettings.Version = ClientVersion;

			InitServerEnvironment();
            InitLangguage();
            InitStringTable();
			InitCountry();

			ServerChecker.Instance.CallURLData(ClientVersion);
		}

		private void InitStringTable()
		{
            if (Tables.Instance.InitializeLocalStringTable() == false)
            {
                AppHelper.Quit();
                return;
            }
		}

		private void InitServerEnvironment()
		{
			Sharing.Environment = _currentEnvironment;
			Debug.Log(Sharing.Environment);
		}

		private void InitCountry()
		{
			Sharing.Currency = _currentCurrency;
		}

		private void InitLangguage()
		{
			LangSettings.Current = _currentLanguage;
			LangSettings.Save();
		}
	}

} // end namespace JALRODEX
