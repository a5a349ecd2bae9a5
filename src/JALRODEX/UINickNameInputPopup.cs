using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The first nickname, asked during the nickname tutorial: OK sends CallSetNickName; the reply either completes
	/// (the tutorial goes on and removes the popup) or shows the popup's failure notice.
	/// </summary>
	public class UINickNameInputPopup : MonoBehaviour
	{
		[SerializeField]
		private InputField _input;
		[SerializeField]
		private GameObject _failedNotice;

		private static UINickNameInputPopup _instance;

		public static UINickNameInputPopup Instance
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
			if (nickName.Length == 0)
				return;

			_failedNotice.SetActive(false);
			HttpManager.Instance.CallSetNickName(nickName);
		}

		public void CompleteSetNickName(string nickName)
		{
			// The nickname tutorial step closes the popup as it moves on.
			if (TutorialManager.Instance != null)
				TutorialManager.OnClickedBlockBtn();
			else
				Destroy(gameObject);
		}

		/// <summary>
		/// Any failure (name taken, not allowed) shows the same notice; the player may try another name.
		/// </summary>
		public void FailedSetNickName(int type)
		{
			_failedNotice.SetActive(true);
		}
	}
}
