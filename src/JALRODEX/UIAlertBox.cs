using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// A confirm box inside a screen: shows a message, and its confirm button calls back the one
	/// that showed it (with the box as sender). The caller hides it.
	/// </summary>
	public class UIAlertBox : MonoBehaviour
	{
		[SerializeField]
		private Text _message;

		private OnSimpleMessageDelegate _onConfirm;

		public void ShowWithCallback(string message, OnSimpleMessageDelegate onConfirm)
		{
			_message.text = message;
			_onConfirm = onConfirm;
			gameObject.SetActive(true);
		}

		public void OnConfirmButton()
		{
			if (_onConfirm != null)
			{
				_onConfirm(this);
			}
		}

		public void OnCancelButton()
		{
			gameObject.SetActive(false);
		}
	}
}
