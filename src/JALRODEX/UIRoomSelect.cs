/*
 * Every server call uses ChapterIndex, which combines the chosen difficulty with
 * UILobbyTeamBattle's current battle mode. The room list reply goes to CreateRoomList, which
 * rebuilds the buttons. A click selects a room and asks for its players, and GetRoomInfo shows
 * them. All ways of joining end in UILobbyTeamBattle.JoinRoom with a stage index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// The room list of the team battle lobby for the chosen mode and difficulty (GetRoomList). A room's players
	/// come with GetRoomInfo; a room is joined directly, by a friend's name (FindFriendRoom) or by its number
	/// (FindRoomNumber), or a new one is made. Instance is set only while the list is shown.
	/// </summary>
	public class UIRoomSelect : MonoBehaviour
	{
		/// <summary>
		/// A room whose last-read player list holds this many players cannot be joined from
		/// OnJoinButton.
		/// </summary>
		private const int MaxRoomPlayers = 3;

		[SerializeField]
		private GameObject _roomPrefab;
		[SerializeField]
		private RectTransform _roomsRoot;
		[SerializeField]
		private UIBattleRoomInfo _roomInfo;
		// Indexed by the zero-based difficulty.
		[SerializeField]
		private Button[] _difficultyButtons;
		[SerializeField]
		private InputField _friendNameInput;
		[SerializeField]
		private InputField _roomNumberInput;

		private static UIRoomSelect _instance;
		/// <summary>
		/// Kept across Activate calls, so reopening the list shows the last chosen difficulty.
		/// </summary>
		private int _difficulty;
		private List<UITeamBattleRoom> _rooms = new List<UITeamBattleRoom>();

		public UITeamBattleRoom SelectedRoom;

		public static UIRoomSelect Instance
		{
			get { return _instance; }
		}

		void OnEnable()
		{
			_instance = this;
		}

		void OnDisable()
		{
			if (_instance == this)
				_instance = null;
		}

		private int ChapterIndex
		{
			// This reads UILobbyTeamBattle.Instance, so that lobby must exist whenever a request
			// is made.
			get { return StageHelper.GetTeamBattleChapterIndexFromZero(_difficulty, (int)UILobbyTeamBattle.Instance.CurrentBattleMode); }
		}

		public void Activate()
		{
			OnDifficultyClicked(_difficulty);
		}

		public void OnDifficultyClicked(int difficulty)
		{
			_difficulty = difficulty;
			for (int i = 0; i < _difficultyButtons.Length; i++)
				_difficultyButtons[i].interactable = (i != difficulty);
			OnRefreshButton();
		}

		public void OnRefreshButton()
		{
			HttpManager.Instance.CallGetBattleRoomList(ChapterIndex);
		}

		public void CreateRoomList(BattleRoom[] rooms)
		{
			for (int i = 0; i < _rooms.Count; i++)
				Destroy(_rooms[i].gameObject);
			_rooms.Clear();
			// The selection is cleared because its room object was just destroyed.
			SelectedRoom = null;
			_roomInfo.ShowInfomation(false);

			for (int i = 0; i < rooms.Length; i++)
			{
				UITeamBattleRoom room = AppHelper.AddChild(_roomsRoot.gameObject, _roomPrefab).GetComponent<UITeamBattleRoom>();
				room.SetBattleRoom(rooms[i]);
				// room is declared inside the loop, so each listener gets its own room.
				room.GetComponent<Button>().onClick.AddListener(() => OnRoomClicked(room));
				_rooms.Add(room);
			}
		}

		private void OnRoomClicked(UITeamBattleRoom room)
		{
			for (int i = 0; i < _rooms.Count; i++)
				_rooms[i].HideSelectMark();
			room.ShowSelectMark();
			SelectedRoom = room;
			HttpManager.Instance.CallGetRoomInfo(ChapterIndex, room.GetRoomInfo().roomId);
		}

		public void GetRoomInfo(JoinPlayer[] players)
		{
			// A reply with no room selected, such as one arriving after the list was rebuilt, is
			// dropped.
			if (SelectedRoom == null)
				return;
			SelectedRoom.EditUserCount(players);
			_roomInfo.ShowSelectRoom(players);
		}

		public void OnJoinButton()
		{
			// Fullness is judged from the player list as last read for that room.
			if (SelectedRoom == null || SelectedRoom.GetRoomInfo().players.Length >= MaxRoomPlayers)
				return;

			BattleRoom room = SelectedRoom.GetRoomInfo();
			// The stage index comes from the room's own difficulty and mode, not from this
			// screen's.
			UILobbyTeamBattle.Instance.JoinRoom(room.roomId, StageHelper.GetTeamBattleStageIndexFromZero(room.difficulty, room.mode), false);
		}

		public void OnCreateButton()
		{
			// Uses room 0 and true, unlike the join paths, and builds the stage from the screen's
			// difficulty and mode.
			UILobbyTeamBattle.Instance.JoinRoom(0, StageHelper.GetTeamBattleStageIndexFromZero(_difficulty, (int)UILobbyTeamBattle.Instance.CurrentBattleMode), true);
		}

		public void OnSearchFriendButton()
		{
			if (!string.IsNullOrEmpty(_friendNameInput.text))
				HttpManager.Instance.CallFindFriendRoom(ChapterIndex, _friendNameInput.text);
		}

		public void OnSearchFriendEnd(long roomId, int stageIndex)
		{
			UILobbyTeamBattle.Instance.JoinRoom(roomId, stageIndex, false);
		}

		public void OnSearchRoomNumberButton()
		{
			long roomId;
			// Text that is not a number sends nothing and shows no message.
			if (long.TryParse(_roomNumberInput.text, out roomId))
				HttpManager.Instance.CallFindRoomID(ChapterIndex, roomId);
		}

		public void OnSearchRoomById(long roomId, int stageIndex)
		{
			UILobbyTeamBattle.Instance.JoinRoom(roomId, stageIndex, false);
		}
	}
}
