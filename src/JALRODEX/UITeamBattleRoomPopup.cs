using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace JALRODEX
{
	/// <summary>
	/// "TeamBattleRoomPopup": the room the player sits in. Its slots show Sharing.MultiuserParty (slot 1 the master);
	/// the lobby socket's events add, remove and ready players and start the battle. Ready sends ReqReady, invite
	/// sends ReqHelp, exit sends ReqOut (whose own OnEvtOut closes the room).
	/// </summary>
	public class UITeamBattleRoomPopup : MonoBehaviour
	{
		[SerializeField]
		private Text _roomNumber;
		[SerializeField]
		private Text _stageName;
		[SerializeField]
		private UIBattleRoomPlayer[] _slots;

		private static UITeamBattleRoomPopup _instance;
		private long _roomId;
		private int _stageIndex;
		private bool _isStarting;

		public static UITeamBattleRoomPopup Instance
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

		public void Activate(long roomId, int chapterIndex, int stageIndex)
		{
			_roomId = roomId;
			_stageIndex = stageIndex;
			Sharing.MultiRoomNo = roomId;
			StageHelper.SetTeamBattleStageIndex(stageIndex);

			_roomNumber.text = "No. " + roomId;
			_stageName.text = UILobbyTeamBattle.GetDifficultyString(StageHelper.GetTeamBattleDifficulty(stageIndex));
			gameObject.SetActive(true);
			ShowSlots();
			UIIndicator.Instance.Hide();
		}

		/// <summary>
		/// The socket refused the seat: type 0 is a socket server error, 1 a room whose master has gone.
		/// </summary>
		public static void OnResJoinFailed(int type)
		{
			UIIndicator.Instance.Hide();
			PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
			CommonPopup.Instance.SetText(Tables.Instance.GetString(26010));
		}

		/// <summary>
		/// Builds a party member from a socket player brief; null when the player cannot be loaded.
		/// </summary>
		public static PlayerInfo CreateMember(NetworkPlayerInfo brief, int sessId, string nickName)
		{
			brief.Set(sessId, nickName);
			PlayerInfo player = PlayerInfo.CreateFromNetworkInfo(brief);
			if (player == null || !player.LoadLobbyResources() || !player.CreateLobbyBody())
				return null;
			return player;
		}

		private void ShowSlots()
		{
			for (int i = 0; i < _slots.Length; i++)
				_slots[i].Show(i < Sharing.MultiuserParty.Count ? Sharing.MultiuserParty[i] : null);
		}

		private PlayerInfo FindMember(long sessId)
		{
			for (int i = 0; i < Sharing.MultiuserParty.Count; i++)
			{
				if (Sharing.MultiuserParty[i].NetworkInfo.SessId == sessId)
					return Sharing.MultiuserParty[i];
			}
			return null;
		}

		public void OnEvtJoin(SocketLobbyAnalyzer.EvtJoin.Data data)
		{
			if (FindMember(data.sessId) != null)
				return;

			PlayerInfo player = CreateMember(data.brief, data.sessId, data.brief.Nickname);
			if (player == null)
				return;
			Sharing.MultiuserParty.Add(player);
			player.LobbyBody.Transform.position = LobbyManager.PlayerPositions[Sharing.MultiuserParty.Count - 1];
			ShowSlots();
		}

		/// <summary>
		/// The local player leaving closes the room; another leaving frees its slot (the next one becomes master).
		/// </summary>
		public void OnEvtOut(long sessId)
		{
			if (sessId == UserGoodsInfo.ServerIndex || (Sharing.MyPlayerSelf.NetworkInfo != null && sessId == Sharing.MyPlayerSelf.NetworkInfo.SessId))
			{
				CloseRoom();
				return;
			}

			PlayerInfo player = FindMember(sessId);
			if (player == null)
				return;
			player.DestroyLobbyBody();
			Sharing.MultiuserParty.Remove(player);
			if (Sharing.MultiuserParty.Count > 0)
				Sharing.MultiuserMaster = Sharing.MultiuserParty[0];
			ShowSlots();
		}

		public void OnEvtReady(long sessId, bool isReady)
		{
			PlayerInfo player = FindMember(sessId);
			if (player == null)
				return;
			player.IsReady = isReady;
			int index = Sharing.MultiuserParty.IndexOf(player);
			if (index < _slots.Length)
				_slots[index].SetReady(isReady);
		}

		public void OnEvtShareCharacterChanged(NetworkPlayerInfo people)
		{
			PlayerInfo player = FindMember(people.SessId);
			if (player == null)
				return;
			player.NetworkInfo = people;
			ShowSlots();
		}

		public void OnEvtStart()
		{
			if (_isStarting)
				return;
			_isStarting = true;
			StartCoroutine(StartBattle());
		}

		private IEnumerator StartBattle()
		{
			TRStage stage = Tables.Instance.GetStage(_stageIndex);
			if (stage == null)
			{
				AppHelper.Quit("Could not find TRStage: " + _stageIndex);
				yield break;
			}

			Sharing.IsMultiuser = true;
			Sharing.IsFieldBattleMode = true;
			UIFadeInOut.Instance.FadeOut(0.3f);
			while (!UIFadeInOut.Instance.IsFadeOut)
				yield return null;
			AssetBundleLoader.Instance.LoadLevel(stage.Scene);
		}

		public void OnReadyButton()
		{
			SocketLobbyProtocol.SendReqReady(UserGoodsInfo.ServerIndex);
		}

		public void OnInviteButton()
		{
			SocketLobbyProtocol.SendReqHelp(UserGoodsInfo.Nickname, _roomId, StageHelper.GetTeamBattleMode(_stageIndex), _stageIndex);
		}

		public void OnExitButton()
		{
			SocketLobbyProtocol.SendOut(UserGoodsInfo.ServerIndex);
		}

		/// <summary>
		/// Back to the room list: the other players' lobby bodies go, the party is emptied.
		/// </summary>
		private void CloseRoom()
		{
			for (int i = 0; i < Sharing.MultiuserParty.Count; i++)
			{
				if (Sharing.MultiuserParty[i] != Sharing.MyPlayerSelf)
					Sharing.MultiuserParty[i].DestroyLobbyBody();
			}
			Sharing.MultiuserParty.Clear();
			SocketNetwork.ResetRoomId();
			if (UILobbyTeamBattle.Instance != null)
				UILobbyTeamBattle.Instance.StopBanTimer();
			Destroy(gameObject);
		}
	}
}
