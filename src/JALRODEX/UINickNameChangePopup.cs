/*
 * Sends the trimmed nickname to the server. On success, it updates UserGoodsInfo and the lobby's
 * top bar, then destroys the popup. On failure, it shows a notice and keeps the popup open for
 * another try. The static Instance is set in Awake and cleared in OnDestroy only while it still
 * points to this popup, so an older popup cannot clear a newer one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// "NickNameChangePopup" (from ProfilePopup): a new nickname for crystals through CallChangeNickName.
	/// </summary>
	public class UINickNameChangePopup : MonoBehaviour
	{
		[SerializeField]
		private InputField _input;
		[SerializeField]
		private GameObject _failedNotice;

		private static UINickNameChangePopup _instance;

		public static UINickNameChangePopup Instance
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
				_instance = null;
		}

		public void OnClickOk()
		{
			string nickName = _input.text.Trim();
			// An empty or unchanged name sends nothing and gives no feedback.
			if (nickName.Length == 0 || nickName == UserGoodsInfo.Nickname)
				return;

			// The notice from an earlier failure is hidden before each new attempt.
			_failedNotice.SetActive(false);
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallChangeNickName(nickName);
		}

		public void SuccessChangeNickName(string nickName, long crystal)
		{
			UserGoodsInfo.Nickname = nickName;
			// The crystal count from the server replaces the local one; no price is subtracted
			// here.
			UserGoodsInfo.Crystal = crystal;
			LobbyManager.Instance.TopInfo.Team.SetNickName(nickName);
			LobbyManager.Instance.TopInfo.SetCounters();
			UIIndicator.Instance.Hide();
			Destroy(gameObject);
		}

		public void FailedSetNickName(int type)
		{
			UIIndicator.Instance.Hide();
			_failedNotice.SetActive(true);
		}

		public void OnClickCancel()
		{
			Destroy(gameObject);
		}
	}
}
