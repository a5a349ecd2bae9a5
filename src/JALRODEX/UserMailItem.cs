using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// One mail as the mail box shows it, built from the server's ServerMailItem. ServerIndexList holds the
	/// server serials a claim or delete goes through, Count of them still to send.
	/// </summary>
	public class UserMailItem
	{
		public long ServerIndex;
		public List<long> ServerIndexList = new List<long>();
		public int Count;
		public string Title;
		public string Message;
		public int ResType;
		public int ResValue;
		public int MailType;
		public int Status;
		public string EndDate;

		public UserMailItem(ServerMailItem mail)
		{
			ServerIndex = mail.srl;
			ServerIndexList.Add(mail.srl);
			Count = ServerIndexList.Count;
			Title = mail.title;
			Message = mail.message;
			ResType = mail.resType;
			ResValue = mail.resValue;
			MailType = mail.mailType;
			Status = mail.status;
			EndDate = mail.endDate;
		}
	}
}
