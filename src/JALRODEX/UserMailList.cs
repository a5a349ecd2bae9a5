using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// The mail box: Sharing.mailItems (as the server last sent them) turned into the list the mail screen shows.
	/// A mail the server marks taken or deleted (status 2) leaves the list; m_NewFlag tells whether one waits unclaimed.
	/// </summary>
	public class UserMailList
	{
		private const int StatusRemoved = 2;

		private static UserMailList _instance = new UserMailList();

		public static bool m_NewFlag = false;
		public static List<UserMailItem> m_aMails = new List<UserMailItem>();

		// Set by the mail reply handlers, read and cleared by MailItem's claim and delete loops.
		public bool IsSuccessGet = false;
		public bool IsFailedGet = false;

		public static UserMailList Instance
		{
			get { return _instance; }
		}

		public void Initialize()
		{
			m_aMails.Clear();
			m_NewFlag = false;
			IsSuccessGet = false;
			IsFailedGet = false;
		}

		public void SetServerInfo()
		{
			m_aMails.Clear();
			m_NewFlag = false;
			if (Sharing.mailItems == null)
			{
				return;
			}
			for (int i = 0; i < Sharing.mailItems.Count; i++)
			{
				ServerMailItem mail = Sharing.mailItems[i];
				if (mail.status == StatusRemoved)
				{
					continue;
				}
				m_aMails.Add(new UserMailItem(mail));
				if (mail.status == (int)MailStatus.Wait)
				{
					m_NewFlag = true;
				}
			}
		}

		/// <summary>
		/// Asks the server for the mail box again; OnMailList refills the list.
		/// </summary>
		public static bool GetMailList()
		{
			if (HttpManager.Instance == null || !HttpManager.Instance.IsLogin)
			{
				return false;
			}
			HttpManager.Instance.CallMailList();
			return true;
		}

		public static void CheckNewFlag()
		{
			m_NewFlag = m_aMails.Exists(mail => mail.Status == (int)MailStatus.Wait);
		}
	}
}
