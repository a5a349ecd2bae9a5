using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The start's server steps (title scene): asks the address list for this version's addresses,
	/// fills NetworkURLHolder, asks the web server for its status, then downloads the tables and
	/// opens the scene that holds ControlTower. Both addresses it starts from are inspector values.
	/// </summary>
	public class ServerChecker : MonoBehaviour
	{
		private static ServerChecker _instance;

		// Base address of the address list; GET <base>/url?version=V answers a NetworkUrl. Set by
		// the scene (the start), never written in the code.
		public string _serverListURL = string.Empty;

		// The scene that holds ControlTower.
		public string _nextLevelName = string.Empty;

		public static ServerChecker Instance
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

		public void CallURLData(string version)
		{
			StartCoroutine(RequestURLData(version));
		}

		/// <summary>
		/// The server is open: tables next, then the login scene.
		/// </summary>
		public void SuccessServer()
		{
			AssetBundleLoader.Instance.DownloadTables(() => AssetBundleLoader.Instance.LoadLevel(_nextLevelName));
		}

		/// <summary>
		/// The server is under maintenance from start to end: the popup says so and closing it quits.
		/// </summary>
		public void DeniedServer(string start, string end)
		{
			ShowPopup(start + " ~ " + end, AppHelper.Quit);
		}

		private IEnumerator RequestURLData(string version)
		{
			WWW www = new WWW(_serverListURL.TrimEnd('/') + "/url?version=" + WWW.EscapeURL(version));
			yield return www;

			NetworkUrl urls = string.IsNullOrEmpty(www.error) ? JsonConvert.DeserializeObject<NetworkUrl>(www.text) : null;
			if (urls == null)
			{
				// The popup's button asks again.
				ShowPopup(www.error, () =>
				{
					CommonPopup.Instance.DestroyPopup();
					CallURLData(version);
				});
				yield break;
			}

			NetworkURLHolder.WebServerURL = urls.web_server_url;
			NetworkURLHolder.AssetBundleURL = urls.asset_bundle_url;
			NetworkURLHolder.RealTimeServerURL = urls.realtime_server_url;
			NetworkURLHolder.GoogleStoreURL = urls.google_store_url;
			NetworkURLHolder.OneStoreURL = urls.one_store_url;
			NetworkURLHolder.AppStoreURL = urls.app_store_url;

			HttpManager.Instance.CallServerStatus(version);
		}

		private void ShowPopup(string text, System.Action onOK)
		{
			PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, onOK);
			CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), text, Tables.Instance.GetString(1000));
		}
	}
}
