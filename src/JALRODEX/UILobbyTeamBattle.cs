using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The team battle lobby ("TeamBattle" scene): first the mode (boss or survival), then the room list of that
	/// mode (UIRoomSelect, frame TeamBattleRoom). Joining goes over the lobby socket (SendReqJoin); the answer
	/// (OnResJoinNew) builds the party and opens UITeamBattleRoomPopup. While the player sits in a room a ban timer
	/// runs: a room where nobody gets ready or starts within BanTime seconds is left.
	/// </summary>
	public class UILobbyTeamBattle : MonoBehaviour
	{
		public enum SceneState
		{
			ModeSelect,
			RoomSelect,
		}

		private const float BanTime = 60f;
		// Grade names, indexed by the one-based grade less one.
		private static readonly int[] DifficultyStringIndex = new int[] { 27058, 27059, 27060 };

		[SerializeField]
		private GameObject _modeSelectRoot;
		[SerializeField]
		private UIRoomSelect _roomSelect;

		private static UILobbyTeamBattle _instance;
		private Timer _banTimer = new Timer();

		public BattleMode CurrentBattleMode;
		public SceneState CurrentSceneState;

		public static UILobbyTeamBattle Instance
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

		void Update()
		{
			_banTimer.Update();
		}

		public static string GetDifficultyString(int grade)
		{
			return Tables.Instance.GetString(DifficultyStringIndex[grade - 1]);
		}

		public void Activate()
		{
			CurrentSceneState = SceneState.ModeSelect;
			gameObject.SetActive(true);
			ShowCurentScene();
		}

		public void ShowCurentScene()
		{
			_modeSelectRoot.SetActive(CurrentSceneState == SceneState.ModeSelect);
			_roomSelect.gameObject.SetActive(CurrentSceneState == SceneState.RoomSelect);
		}

		/// <summary>
		/// Mode button: the value of BattleMode (1 boss, 2 survival).
		/// </summary>
		public void ModeBtnClicked(int mode)
		{
			CurrentBattleMode = (BattleMode)mode;
			CurrentSceneState = SceneState.RoomSelect;
			Sharing.FramePush(FrameType.TeamBattleRoom);
			ShowCurentScene();
			UIRoomSelect.Instance.Activate();
			LobbyManager.Instance.TopInfo.SetFrameTitle();
		}

		public void JoinRoomByInvitation(long roomId, int stageIndex)
		{
			JoinRoom(roomId, stageIndex, false);
		}

		/// <summary>
		/// Asks the lobby socket for a seat in the room (or a new room when isCreate); the chapter is the stage's.
		/// </summary>
		public void JoinRoom(long roomId, int stageIndex, bool isCreate)
		{
			SocketNetwork.SetRoomId(roomId);
			PlayerInfo self = Sharing.MyPlayerSelf;
			self.SetNetworkInfo();
			SocketLobbyProtocol.SendReqJoin(UserGoodsInfo.ServerIndex, UserGoodsInfo.Nickname, StageHelper.GetTeamBattleMode(stageIndex) == 2,
				stageIndex / 10000, stageIndex, isCreate, self.NetworkInfo);
		}

		/// <summary>
		/// The join answer: the players already in the room come first (the first is the room's master), then the
		/// local player; each stands on its lobby spot.
		/// </summary>
		public static void OnResJoinNew(long roomId, int chapterIndex, int stageIndex, SocketLobbyProtocol.ResJoin.Data data)
		{
			Sharing.MultiuserParty.Clear();
			AddMember(data.user1);
			AddMember(data.user2);

			PlayerInfo self = Sharing.MyPlayerSelf;
			self.SetNetworkInfo(data.mySessId, UserGoodsInfo.Nickname);
			self.IsReady = false;
			Sharing.MultiuserParty.Add(self);
			Sharing.MultiuserMaster = Sharing.MultiuserParty[0];
			Sharing.IsMultiuser = true;

			if (UITeamBattleRoomPopup.Instance == null)
				PopupControl.Instance.PopupCreation("TeamBattleRoomPopup");
			UITeamBattleRoomPopup.Instance.Activate(roomId, chapterIndex, stageIndex);

			if (_instance != null)
				_instance.StartBanTimer();
		}

		private static void AddMember(SocketLobbyProtocol.ResJoin.UserInfo user)
		{
			if (user == null)
				return;

			PlayerInfo player = UITeamBattleRoomPopup.CreateMember(user.brief, user.sessId, user.nickName);
			if (player == null)
				return;
			player.IsReady = user.isReady;
			Sharing.MultiuserParty.Add(player);
			player.LobbyBody.Transform.position = LobbyManager.PlayerPositions[Sharing.MultiuserParty.Count];
		}

		private void StartBanTimer()
		{
			_banTimer.SetTimer(BanTime);
			_banTimer.SetTimeOverAction(this, OnBanTimeOver);
		}

		public void StopBanTimer()
		{
			_banTimer.StopTimer();
		}

		private void OnBanTimeOver(object sender)
		{
			if (UITeamBattleRoomPopup.Instance != null)
				UITeamBattleRoomPopup.Instance.OnExitButton();
		}

		public int GetCurrentSelectRoomDifficulty()
		{
			return _roomSelect.SelectedRoom.GetRoomDifficulty();
		}

		public int GetCurrentSelectRoomBatteMode()
		{
			return (int)_roomSelect.SelectedRoom.GetRoomBattleMode();
		}

		public long GetCurrentSelectRoomId()
		{
			return _roomSelect.SelectedRoom.GetRoomInfo().roomId;
		}
	}
}
