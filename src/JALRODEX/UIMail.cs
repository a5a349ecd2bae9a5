using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// The mailbox popup. Tabs filter UserMailList.m_aMails (all, goods, items and draws); each mail is a MailItem
	/// row that claims or deletes itself. The buttons below claim every waiting mail or delete every read one of the
	/// tab. Opening asks the server for the list; its reply (OnMailList) opens the kept tab.
	/// </summary>
	public class UIMail : MonoBehaviour
	{
		public enum EnumTabs
		{
			All,
			Goods,
			Item,
			Max,
		}

		[SerializeField]
		private GameObject _mailItemPrefab;
		[SerializeField]
		private RectTransform _contentsRoot;
		// Indexed by EnumTabs: the selected tab's button is not interactable, a tab with waiting mail shows its mark.
		[SerializeField]
		private Button[] _tabButtons;
		[SerializeField]
		private GameObject[] _tabNewMarks;
		[SerializeField]
		private GameObject _emptyText;
		[SerializeField]
		private Sprite _getButtonSprite;
		[SerializeField]
		private Sprite _deleteButtonSprite;

		private static UIMail _instance;
		private EnumTabs _releaseTabs = EnumTabs.Max;
		private List<GameObject> _mailObjects = new List<GameObject>();

		public static UIMail Instance
		{
			get { return _instance; }
		}

		public EnumTabs ReleaseTabs
		{
			get { return _releaseTabs; }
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

		public void Activate(bool isActive)
		{
			gameObject.SetActive(isActive);
			if (!isActive)
				return;

			if (UserMailList.GetMailList())
				UIIndicator.Instance.Show(IndicatorState.Receiving);
		}

		public void OnClickTab(int tab)
		{
			_releaseTabs = (EnumTabs)tab;
			for (int i = 0; i < _tabButtons.Length; i++)
				_tabButtons[i].interactable = (i != tab);

			CreateMail(tab);
		}

		public void CreateMail(int tab)
		{
			ClearMail();

			List<UserMailItem> mails = UserMailList.m_aMails;
			for (int i = 0; i < mails.Count; i++)
			{
				if (!IsInTab(mails[i], (EnumTabs)tab))
					continue;

				GameObject go = AppHelper.AddChild(_contentsRoot.gameObject, _mailItemPrefab);
				go.GetComponent<MailItem>().SetItem(mails[i]);
				_mailObjects.Add(go);
			}

			_emptyText.SetActive(_mailObjects.Count == 0);
			ChcekTabsNewFlag();
		}

		private void ClearMail()
		{
			for (int i = 0; i < _mailObjects.Count; i++)
				Destroy(_mailObjects[i]);
			_mailObjects.Clear();
		}

		private static bool IsInTab(UserMailItem mail, EnumTabs tab)
		{
			switch (tab)
			{
				case EnumTabs.Goods:
					return mail.ResType != (int)CommonRewardType.Item && mail.ResType != (int)CommonRewardType.Gacha
						&& mail.ResType != (int)CommonRewardType.Systems;
				case EnumTabs.Item:
					return mail.ResType == (int)CommonRewardType.Item || mail.ResType == (int)CommonRewardType.Gacha;
			}
			return true;
		}

		/// <summary>
		/// Marks the tabs holding waiting mail; true when any mail waits.
		/// </summary>
		public static void ChcekTabsNewFlag()
		{
			for (int t = 0; t < (int)EnumTabs.Max; t++)
			{
				bool tabNew = false;
				for (int i = 0; i < UserMailList.m_aMails.Count; i++)
				{
					UserMailItem mail = UserMailList.m_aMails[i];
					if (mail.Status == (int)MailStatus.Wait && IsInTab(mail, (EnumTabs)t))
						tabNew = true;
				}
				if (_instance != null && t < _instance._tabNewMarks.Length)
					_instance._tabNewMarks[t].SetActive(tabNew);
			}
		}

		public Sprite GetMailItemButtonSprite(MailStatus status)
		{
			return status == MailStatus.Wait ? _getButtonSprite : _deleteButtonSprite;
		}

		/// <summary>
		/// Claims every waiting mail of the tab in one request; draws are left to their own row, as each opens Gotcha.
		/// </summary>
		public void OnClickGetAllBtn()
		{
			string srls = JoinServerIndexes(MailStatus.Wait);
			if (srls.Length == 0)
				return;

			HttpManager.Instance.CallGetAllMails(srls);
		}

		public void OnClickDeleteAllBtn()
		{
			string srls = JoinServerIndexes(MailStatus.Read);
			if (srls.Length == 0)
				return;

			HttpManager.Instance.CallDeleteAllMails(srls);
		}

		private string JoinServerIndexes(MailStatus status)
		{
			List<string> srls = new List<string>();
			for (int i = 0; i < UserMailList.m_aMails.Count; i++)
			{
				UserMailItem mail = UserMailList.m_aMails[i];
				if (mail.Status != (int)status || !IsInTab(mail, _releaseTabs) || (status == MailStatus.Wait && mail.ResType == (int)CommonRewardType.Gacha))
					continue;
				for (int j = 0; j < mail.ServerIndexList.Count; j++)
					srls.Add(mail.ServerIndexList[j].ToString());
			}
			return string.Join("/", srls.ToArray());
		}

		public void OnClickExitBtn()
		{
			SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.CloseWindow);
			Destroy(gameObject);
		}
	}
}
