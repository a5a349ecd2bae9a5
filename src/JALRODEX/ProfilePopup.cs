/*
 * Shows every profile icon row of the table as a cell, marks which ones the user owns, and tracks
 * one selected owned icon. Activate builds the cells and preselects the mounted icon.
 * SelectProfile always updates the description, but changes the preview and highlight only for
 * owned icons. OnClickOk either closes at once or starts the mount request. The static Instance
 * refers to this popup from Awake until this object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// "ProfilePopup": every profile icon of the table, the owned ones selectable. OK mounts the selected icon
	/// (CallMountProfileIcon; the reply closes the popup through OnClickCancel); a locked icon only shows how it is
	/// won. The nickname button opens the nickname change popup.
	/// </summary>
	public class ProfilePopup : MonoBehaviour
	{
		[SerializeField]
		private GameObject _iconPrefab;
		[SerializeField]
		private RectTransform _iconsRoot;
		[SerializeField]
		private Image _selectedIcon;
		[SerializeField]
		private Text _description;
		[SerializeField]
		private Text _nickname;

		/// <summary>
		/// Set in Awake. OnDestroy clears it only when it still points here, so destroying an older
		/// popup never unregisters a newer one.
		/// </summary>
		private static ProfilePopup _instance;
		private List<UIProfileIconPrefab> _icons = new List<UIProfileIconPrefab>();
		private TRProfileIcon _selected;

		public static ProfilePopup Instance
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

		public void Activate()
		{
			_nickname.text = UserGoodsInfo.Nickname;
			Table table = Tables.Instance[TableType.ProfileIcon];
			for (int i = 0; i < table.Length; i++)
			{
				TRProfileIcon icon = Tables.Instance.GetProfileIconRow(i);
				UIProfileIconPrefab cell = AppHelper.AddChild(_iconsRoot.gameObject, _iconPrefab).GetComponent<UIProfileIconPrefab>();
				// A cell is unlocked when the user's owned list holds the row's Index.
				cell.SetProfilePrefab(icon, UserGoodsInfo.ProfileIcons.Contains(icon.Index));
				_icons.Add(cell);

				// Preselects the mounted icon, so the preview and description open on it.
				if (icon.Index == UserGoodsInfo.MntProfileIcon)
					SelectProfile(icon);
			}
			gameObject.SetActive(true);
		}

		public void SelectProfile(TRProfileIcon icon)
		{
			_description.text = Tables.Instance.GetString(icon.Desc);
			// A locked icon stops here. Its description shows, but _selected, the preview and the
			// highlight keep the last owned choice, so OK never mounts a locked icon.
			if (!UserGoodsInfo.ProfileIcons.Contains(icon.Index))
				return;

			_selected = icon;
			_selectedIcon.sprite = AssetBundleLoader.Instance.LoadSprite(icon.Path);
			for (int i = 0; i < _icons.Count; i++)
				_icons[i].SetSelected(_icons[i].ProfileIndex == icon.Index);
		}

		public void OnClickOk()
		{
			// If nothing is selected, or the mounted icon is chosen again, the popup closes
			// without sending a request.
			if (_selected == null || _selected.Index == UserGoodsInfo.MntProfileIcon)
			{
				OnClickCancel();
				return;
			}

			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallMountProfileIcon(_selected.Index);
		}

		public void OnClickCancel()
		{
			Destroy(gameObject);
		}

		public void OnClickChangeNickName()
		{
			PopupControl.Instance.PopupCreation("NickNameChangePopup");
		}
	}
}
