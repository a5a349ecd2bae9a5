using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// The friends screen. Each tab asks the server for one list (own friends, requests received, requests sent,
	/// suggestions, or a search by name); every list reply comes back through CreateFriendList and is shown as
	/// FriendItem rows of the open tab's type. A row waiting for the server's answer to accept or remove is kept
	/// pending until AddWaitFriend / DeleteWaitFriend.
	/// </summary>
	public class UIFriends : MonoBehaviour
	{
		/// <summary>
		/// Indexes FriendItem.TypeButton and the tab buttons.
		/// </summary>
		public enum UIFriendType
		{
			Friend,
			Request,
			Wait,
			Random,
			Find,
		}

		[SerializeField]
		private GameObject _friendItemPrefab;
		[SerializeField]
		private RectTransform _contentsRoot;
		[SerializeField]
		private Button[] _tabButtons;
		[SerializeField]
		private Text _friendCount;
		// The search field and its button, shown on the find tab only.
		[SerializeField]
		private GameObject _findRoot;
		[SerializeField]
		private InputField _findInput;

		private static UIFriends _instance;
		private UIFriendType _currentType = UIFriendType.Friend;
		private List<GameObject> _rows = new List<GameObject>();
		private ServerFriend _waitFriend;
		private GameObject _waitRow;

		public static UIFriends Instance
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
			gameObject.SetActive(true);
			OnClickTab((int)_currentType);
		}

		public void OnClickTab(int tab)
		{
			_currentType = (UIFriendType)tab;
			for (int i = 0; i < _tabButtons.Length; i++)
				_tabButtons[i].interactable = (i != tab);
			_findRoot.SetActive(_currentType == UIFriendType.Find);
			ClearRows();
			ShowFriendCount();

			switch (_currentType)
			{
				case UIFriendType.Friend:
					HttpManager.Instance.CallMyFriendList();
					break;
				case UIFriendType.Request:
					HttpManager.Instance.CallFriendRequestList();
					break;
				case UIFriendType.Wait:
					HttpManager.Instance.CallFriendWaitList();
					break;
				case UIFriendType.Random:
					HttpManager.Instance.CallFriendRandomList();
					break;
			}
		}

		public void OnClickFind()
		{
			if (string.IsNullOrEmpty(_findInput.text))
				return;

			ClearRows();
			HttpManager.Instance.CallFriendFind(_findInput.text);
		}

		/// <summary>
		/// Own friends also refresh Friends, so the count and the limit checks see the server's list.
		/// </summary>
		public void CreateFriendList(ServerMyFriend[] friends)
		{
			ServerFriend[] list = new ServerFriend[friends.Length];
			for (int i = 0; i < friends.Length; i++)
			{
				ServerMyFriend f = friends[i];
				list[i] = ToServerFriend(f.srl, f.level, f.playerIndex, f.name, f.lastdate, f.online, f.profileIconIndex);
			}
			Friends.Instance.SetServerLoginFriends(list);
			CreateFriendList(list);

			// A friend already given honor today has the gift button off.
			for (int i = 0; i < friends.Length; i++)
				_rows[i].GetComponent<FriendItem>().FriendButtons[(int)FriendItem.FriendButtonType.Gift].interactable = (friends[i].gift == 0);
		}

		public void CreateFriendList(ServerFriend[] friends)
		{
			ClearRows();
			for (int i = 0; i < friends.Length; i++)
				AddRow(friends[i]);
			ShowFriendCount();
		}

		public void CreateFindFriend(ServerFindFriend found)
		{
			ClearRows();
			FriendItem row = AddRow(ToServerFriend(found.srl, found.level, found.playerIndex, found.name, found.lastdate, found.online, found.profileIconIndex));
			row.FriendButtons[(int)FriendItem.FriendButtonType.Request].interactable = (found.isFriend == 0);
		}

		private FriendItem AddRow(ServerFriend friend)
		{
			GameObject go = AppHelper.AddChild(_contentsRoot.gameObject, _friendItemPrefab);
			FriendItem row = go.GetComponent<FriendItem>();
			row.Init(friend, _currentType);
			_rows.Add(go);
			return row;
		}

		private static ServerFriend ToServerFriend(long srl, int level, int playerIndex, string name, string lastdate, int online, int profileIconIndex)
		{
			ServerFriend friend = new ServerFriend();
			friend.srl = srl;
			friend.level = level;
			friend.playerIndex = playerIndex;
			friend.name = name;
			friend.lastdate = lastdate;
			friend.online = online;
			friend.profileIconIndex = profileIconIndex;
			return friend;
		}

		private void ClearRows()
		{
			for (int i = 0; i < _rows.Count; i++)
				Destroy(_rows[i]);
			_rows.Clear();
		}

		private void ShowFriendCount()
		{
			_friendCount.text = Friends.Instance.GetFriendsCount + "/" + Friends.FRIENDSMAXCOUNT;
		}

		/// <summary>
		/// An accepted request: the row leaves the list once the server agrees (AddWaitFriend).
		/// </summary>
		public void AddForWait(ServerFriend friend, GameObject row)
		{
			_waitFriend = friend;
			_waitRow = row;
		}

		public void AddWaitFriend()
		{
			Friends.Instance.AddServerFriend(_waitFriend);
			DeleteFriendList(_waitRow);
			ShowFriendCount();
		}

		/// <summary>
		/// A removed friend: the row leaves the list once the server agrees (DeleteWaitFriend).
		/// </summary>
		public void DeleteForWait(ServerFriend friend, GameObject row)
		{
			_waitFriend = friend;
			_waitRow = row;
		}

		public void DeleteWaitFriend()
		{
			Friends.Instance.DeleteServerFriend(_waitFriend);
			DeleteFriendList(_waitRow);
			ShowFriendCount();
		}

		public void DeleteFriendList(GameObject row)
		{
			_rows.Remove(row);
			Destroy(row);
		}
	}
}
