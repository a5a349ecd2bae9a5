/*
 * Persistent singleton that holds team battle invitation notices, two five-second invitation
 * timers ticked every frame, and party helpers. Invitations come in through
 * CreateTeamBattleNotice, which drops them unless the player pref flag is 1.
 * AddTeamBattleInvitation then builds the notice text from a string table entry plus a difficulty
 * label and stores it at the head of the notice list. Readers take the head with GetNoticeData and
 * remove it with PopNoticeData or ClearNoticeData.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// Notice payload; room id and stage index default to 0 when they are left out.
	/// </summary>
	public class TeamBattleNoticeData
	{
		public BattleMode battleMode;
		public string NoticeText;
		public string Nickname;
		public int StageIndex;
		public long RoomId;

		public TeamBattleNoticeData(string nickname, string text, BattleMode battleMode, long roomId = 0, int stageIndex = 0)
		{
			this.battleMode = battleMode;
			NoticeText = text;
			Nickname = nickname;
			StageIndex = stageIndex;
			RoomId = roomId;
		}
	}

	public class TeamBattleManager : MonoBehaviour
	{
		private static TeamBattleManager _instance = null;

		public struct Prefs
		{
			public const string TeamBattleInvitation = "teambattleInvitation";
		}

		public struct NetworkErrorCode
		{
			public const int FullWaitingRoom = 2;
			public const int AlreadyStartedRoom = 3;
			public const int NotExistRoom = 400;
		}

		/// <summary>
		/// Party size that IsPartyFull compares the party count against.
		/// </summary>
		public const int MaxPartyMember = 3;
		/// <summary>
		/// Seconds given to SetTimer when the invitation timer is started.
		/// </summary>
		public const float TeamBattleInvitationLimitTime = 5f;
		public const float TeamBattleInvitationNoticeLimitTime = 5f;

		/// <summary>
		/// Pending notices, with the current one at index 0. AddTeamBattleInvitation overwrites
		/// index 0 when the list is not empty, while AddTeamBattleInvitationOld appends.
		/// </summary>
		private List<TeamBattleNoticeData> _noticeList = new List<TeamBattleNoticeData>();
		private Timer _teamBattleInvitationTimer = new Timer();
		private Timer _teamBattleInvitationNoticeTimer = new Timer();

		public static TeamBattleManager Instance
		{
			get { return _instance; }
		}

		// Use this for initialization
		void Awake()
		{
			DontDestroyOnLoad(this.gameObject);
			_instance = this;
		}

		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			// Both timers are advanced only here, once per frame.
			_teamBattleInvitationTimer.Update();
			_teamBattleInvitationNoticeTimer.Update();
		}

		/// <summary>
		/// Appends a notice only for Boss or Survival; any other mode adds nothing. The text is the
		/// mode's table string followed by the difficulty label taken from the stage index.
		/// </summary>
		public void AddTeamBattleInvitationOld(string nickname, BattleMode type, long roomId, int stageIndex)
		{
			Debug.Log("AddTeamBattleInvitation():" + stageIndex);
			int difficulty = StageHelper.GetTeamBattleDifficulty(stageIndex);
			switch (type)
			{
				case BattleMode.Boss:
					{
						string text = GetStringFromTable(27051) + UILobbyTeamBattle.GetDifficultyString(difficulty);
						TeamBattleNoticeData data = new TeamBattleNoticeData(nickname, text, type, roomId, stageIndex);
						_noticeList.Add(data);
						break;
					}

				case BattleMode.Survival:
					{
						string text = GetStringFromTable(27052) + UILobbyTeamBattle.GetDifficultyString(difficulty);
						TeamBattleNoticeData data = new TeamBattleNoticeData(nickname, text, type, roomId, stageIndex);
						_noticeList.Add(data);
						break;
					}
			}
		}

		/// <summary>
		/// Does nothing while the lobby already has a team battle notice. An empty list gets the
		/// notice added; otherwise index 0 is overwritten, so one pending invitation replaced by a
		/// newer one still gives a count of 1. Any mode other than Boss uses the second text key.
		/// </summary>
		public void AddTeamBattleInvitation(string nickname, BattleMode type, long roomId, int stageIndex)
		{
			if (LobbyManager.Instance.TeamBattleNotice != null)
				return;

			int difficulty = StageHelper.GetTeamBattleDifficulty(stageIndex);
			// The text key depends on the battle mode.
			string text = GetStringFromTable(type == BattleMode.Boss ? 27051 : 27052) + UILobbyTeamBattle.GetDifficultyString(difficulty);
			if (_noticeList.Count == 0)
			{
				TeamBattleNoticeData data = new TeamBattleNoticeData(nickname, text, type, roomId, stageIndex);
				_noticeList.Add(data);
			}
			else
			{
				TeamBattleNoticeData data = new TeamBattleNoticeData(nickname, text, type, roomId, stageIndex);
				_noticeList[0] = data;
			}
		}

		/// <summary>
		/// Returns the head notice without removing it, or null when the list is empty.
		/// </summary>
		public TeamBattleNoticeData GetNoticeData()
		{
			if (_noticeList == null)
				return null;
			if (_noticeList.Count == 0)
				return null;
			return _noticeList[0];
		}

		/// <summary>
		/// Removes the head notice; an empty list is left as it is.
		/// </summary>
		public void PopNoticeData()
		{
			if (_noticeList == null)
				return;
			if (_noticeList.Count == 0)
				return;
			_noticeList.RemoveAt(0);
		}

		public void ClearNoticeData()
		{
			if (_noticeList == null)
				return;
			if (_noticeList.Count == 0)
				return;
			_noticeList.Clear();
		}

		public int GetNoticeCount()
		{
			if (_noticeList == null)
				return 0;
			return _noticeList.Count;
		}

		public bool DoesNoticeRemain()
		{
			if (_noticeList == null)
				return false;
			return _noticeList.Count > 0;
		}

		/// <summary>
		/// Arms the invitation timer for TeamBattleInvitationLimitTime seconds with action as its
		/// time-over callback. The timer counts only through this manager's Update.
		/// </summary>
		public void StartTeamBattleInvitationTimer(System.Action<object> action)
		{
			_teamBattleInvitationTimer.SetTimer(TeamBattleInvitationLimitTime);
			_teamBattleInvitationTimer.SetTimeOverAction(this, action);
		}

		public void StopTeamBattleInvitationTimer()
		{
			_teamBattleInvitationTimer.StopTimer();
		}

		public bool IsTeamBattleInvitationTimer()
		{
			return _teamBattleInvitationTimer.IsActive;
		}

		/// <summary>
		/// Arms the notice timer for TeamBattleInvitationNoticeLimitTime seconds with action as its
		/// time-over callback.
		/// </summary>
		public void StartTeamBattleInvitationNoticeTimer(System.Action<object> action)
		{
			_teamBattleInvitationNoticeTimer.SetTimer(TeamBattleInvitationNoticeLimitTime);
			_teamBattleInvitationNoticeTimer.SetTimeOverAction(this, action);
		}

		public void StopTeamBattleInvitationNoticeTimer()
		{
			_teamBattleInvitationNoticeTimer.StopTimer();
		}

		public float GetInvitationLeftTime()
		{
			return _teamBattleInvitationTimer.LeftTime;
		}

		/// <summary>
		/// Static entry point that drops the invitation when notices are not enabled, and otherwise
		/// forwards it to AddTeamBattleInvitation. Instance must already be set by Awake.
		/// </summary>
		public static void CreateTeamBattleNotice(string nickname, BattleMode battleMode, long roomId, int stageIndex)
		{
			if (Instance.IsInvitationNoticeVisible() == false)
				return;
			Instance.AddTeamBattleInvitation(nickname, battleMode, roomId, stageIndex);
		}

		/// <summary>
		/// Stores the setting as 1 or 0 under the invitation pref key, which
		/// IsInvitationNoticeVisible reads back.
		/// </summary>
		public static void SetInvitationNoticeVisible(bool isVisible)
		{
			int flag = 0;
			if (isVisible)
				flag = 1;
			else
				flag = 0;

			PlayerPrefs.SetInt(Prefs.TeamBattleInvitation, flag);
		}

		/// <summary>
		/// Only a stored 1 counts as visible. The default of 0 keeps notices off until
		/// SetInvitationNoticeVisible(true) is called.
		/// </summary>
		public bool IsInvitationNoticeVisible()
		{
			if (PlayerPrefs.GetInt(Prefs.TeamBattleInvitation, 0) == 1)
				return true;
			return false;
		}

		/// <summary>
		/// True only when the party holds exactly MaxPartyMember entries, for example 3 of 3.
		/// </summary>
		public static bool IsPartyFull()
		{
			return Sharing.MultiuserParty.Count == MaxPartyMember;
		}

		/// <summary>
		/// Treats the first party member as master by comparing its session id with
		/// UserGoodsInfo.ServerIndex. A null or empty party gives false.
		/// </summary>
		public static bool IsMaster()
		{
			if (Sharing.MultiuserParty == null)
				return false;
			if (Sharing.MultiuserParty.Count == 0)
				return false;
			return Sharing.MultiuserParty[0].NetworkInfo.SessId == UserGoodsInfo.ServerIndex;
		}

		/// <summary>
		/// Reads a string from the shared Tables instance by index.
		/// </summary>
		private string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}
	}
}
