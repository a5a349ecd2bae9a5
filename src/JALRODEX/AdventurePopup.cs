using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The adventure screen's yes/no popup (start, quick completion, reward): OK runs the request it was
	/// given; Cancel (also the back key, through PopupControl) closes it.
	/// </summary>
	public class AdventurePopup : MonoBehaviour
	{
		static AdventurePopup _instance;

		[SerializeField]
		Text _title = null;
		[SerializeField]
		Text _desc = null;

		Action _onOk;

		public static AdventurePopup Instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Activate(string title, string desc, Action onOk)
		{
			_title.text = title;
			_desc.text = desc;
			_onOk = onOk;
		}

		public void OnOkButtonClicked()
		{
			Destroy(gameObject);
			if (_onOk != null)
				_onOk();
		}

		public void OnCancleButtonClicked()
		{
			Destroy(gameObject);
		}
	}
}
