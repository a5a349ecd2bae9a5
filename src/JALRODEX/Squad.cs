/*
 * Manages a party of players in battle: their active input controllers, which member is selected,
 * the shared extra-skill gauge, the skill-range preview, and team-wide effects. AddPlayer must run
 * once per member before InitSelectedPlayerControllerToContorlType, because both rely on parallel
 * lists where index i refers to the same member, and AddPlayer is where the UI instance is cached.
 * Update runs once per frame. It executes queued commands, ticks each controller and member,
 * refreshes the gauge and range preview, and retries queued switches away from a dead selected
 * player. Team-mark effects share one cooldown and are sent over the socket in team battle and
 * PvP.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JALRODEX;

namespace JALRODEX
{	
	public class Squad
	{
		/// <summary>
		/// Gauge value at which the extra skill counts as full; AddExtraSkillValue clamps to it and
		/// GetExtraSkillRatio divides by it.
		/// </summary>
		const int ExtraSkillAvailableValue = 10000;
		const float RetreatCoolTime = 15.0f;
		const float RetreatTime = 3.0f;
		/// <summary>
		/// Number of remembered targets at which CheckHistoryLimit empties the history.
		/// </summary>
		const int HistoryLimitLength = 3;
		/// <summary>
		/// Cooldown in seconds shared by absolute defence, team heal and team silence: once one of
		/// them fires, all three are refused until the timer runs out.
		/// </summary>
		const float TeamMarkEffCoolTime = 30.0f;
		
		Player _leader = null;
		Player _selectedPlayer = null;
		/// <summary>
		/// Index into _members and into all three controller lists; SelectedPlayer is kept equal to
		/// _members[_selectedPlayerIndex] by the switch methods.
		/// </summary>
		int _selectedPlayerIndex = 0;
		/// <summary>
		/// Shared extra-skill gauge, from 0 up to ExtraSkillAvailableValue.
		/// </summary>
		int _extraSkillValue = 0;
		bool _didExtraSkillEffectShow = false;
		/// <summary>
		/// Set on every switch attempt and consumed by the next full-gauge frame, so the button
		/// effect gets its rotate flag once per switch.
		/// </summary>
		bool _didExtraSkillEffectRotate = false;
		
		UIBattle _uiBattle = null;
		
		/// <summary>
		/// Recently chosen enemies, emptied by CheckHistoryLimit when it reaches HistoryLimitLength
		/// entries.
		/// </summary>
		List<SkillUser> _targetHistory	= new List<SkillUser>();
		List<Player> _members 			= new List<Player>();
		/// <summary>
		/// Commands built from squad messages and executed in Update during battle; unfinished ones
		/// go back to the tail of the queue.
		/// </summary>
		Queue<Command> _commands 		= new Queue<Command>();
		Timer _teamMarkEffTimer			= new Timer();
		TargetingSystem _targetingSystem = new TargetingSystem();
		/// <summary>
		/// Each entry is one pending switch away from a dead selected player; the queued index
		/// itself is never read.
		/// </summary>
		Queue<int> _switchSkillControllerQueue = new Queue<int>();
		
		/// <summary>
		/// The controller currently driving each member, taken from either the AI list or the user
		/// list at the same index.
		/// </summary>
		List<InputController> _inputControllerList = new List<InputController>();	
		List<InputController> _aiInputControllerList = new List<InputController>();
		List<UserInputController> _userInputControllerList = new List<UserInputController>();
		
		/// <summary>
		/// Parameters of the skill-range preview stored by SetSkillRange and drawn by
		/// UpdatePreSkillRange while _bPreSkillRange is true.
		/// </summary>
		int	_preSkillRangeSkillIndex		= -1;
		SkillBoundsType _preSkillRangeType	= SkillBoundsType.Circle;
		Vector3 _preSkillRangeCenter = Vector3.zero;
		float _preSkillRangeRange			= 0.0f;
		Vector2 _preSkillRangeHarfSize		= Vector2.zero;
		bool _bPreSkillRange				= false;
		ParticleHelper _preSkillRangeParticle = null;
		string _preSkillRangeName			= string.Empty;
		
		/// <summary>
		/// Selected player's pose when the preview was last drawn; a change of either value causes
		/// the preview particle to be rebuilt.
		/// </summary>
		Quaternion _playerRotation = Quaternion.identity;
		Vector3 _playerPosition    = Vector3.zero;
		
		public Player Leader 
		{
			get{ return _leader; }
			set{ _leader = value; }
		}

		public Player SelectedPlayer
		{
			get{ return _selectedPlayer; }
			set{ _selectedPlayer = value; }
		}
		
		public int SelectedPlayerIndex
		{
			get { return _selectedPlayerIndex; }
		}

		public int ExtraSkillValue 
		{
			get { return _extraSkillValue; }
			set { _extraSkillValue = value; }
		}

		public List<Player> Members {
			get { return _members; }
		}

		/// <summary>
		/// Forwards attack button input to whichever controller, AI or user, is currently active
		/// for the selected member.
		/// </summary>
		public void SelectedPlayerAttackBtn()
		{
			_inputControllerList[_selectedPlayerIndex].OnClickAttackBtn();
		}
		
		public void SelectedPlayerAttackPressed()
		{
			_inputControllerList[_selectedPlayerIndex].OnPressAttackBtn();
		}
		
		public void PreViewSkillRangeStart(int buttonIndex)
		{
			_inputControllerList[_selectedPlayerIndex].PreViewSkillRangeStart(buttonIndex);	
		}
		
		public void PreViewSkillRangeEnd(int buttonIndex)
		{
			_inputControllerList[_selectedPlayerIndex].PreViewSkillRangeEnd(buttonIndex);
		}
		
		/// <summary>
		/// Appends the member and builds both an AI and a user controller bound to the same UI
		/// slot, so the two lists grow in step with _members. The AI controller becomes active by
		/// default. The UI slot number is the member's position: the first member gets slot 0, the
		/// second slot 1.
		/// </summary>
		public void AddPlayer(Player player)
		{
			_uiBattle = UIBattle.Instance;
			
			// Read the count before Add so it equals the new member's index.
			int uiIndex = _members.Count;
			_members.Add(player);
			_aiInputControllerList.Add(new InputController(player, this, _targetingSystem, _uiBattle.GetUIPlayerController(uiIndex, player.IsPvPEnemy())));
			_userInputControllerList.Add(new UserInputController(player, this, _targetingSystem, _uiBattle.GetUIPlayerController(uiIndex, player.IsPvPEnemy())));
			player.InputController = _aiInputControllerList[uiIndex];
			player.InputController.CallUISetHPGaugeMaximum(player.MaxHitpoint);
			_inputControllerList.Add(player.InputController);
			_inputControllerList[uiIndex].CallUILoad(player, uiIndex);
		}
		
		public void ChangePlayerInfoToPvPAI()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				_members[i].SetCharType(CharType.PvPEnemy);
			}
		}
		
		public void SetRigidbody()
		{
			if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.InfinityDungeon)
			{
				for(int i = 0; i < _members.Count; i++)
				{
					_members[i].SetRigidbody();
				}
			}
		}
		
		public void ClearRigidbody()
		{
			if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.InfinityDungeon)
			{
				for(int i = 0; i < _members.Count; i++)
				{
					_members[i].ClearRigidbody();
				}
			}
		}
		
		/// <summary>
		/// Chooses the selected member and leader, then picks a user or AI controller for that
		/// member only. In multiuser play it is the last member whose Self matches the local
		/// player; otherwise it is member 0. The user controller is used only in manual mode
		/// outside both PvP modes. Every other member keeps the AI controller set by AddPlayer.
		/// </summary>
		public void InitSelectedPlayerControllerToContorlType()
		{
			int selectedPlayerIndex = 0;
			if(Sharing.IsMultiuser)
			{
				for(int i = 0; i < _members.Count; i++)
				{
					if(_members[i].Self == Sharing.MyPlayerSelf)
					{
						selectedPlayerIndex = i;
					}		
				}	
			}
			
			Leader = _members[selectedPlayerIndex];
			SelectedPlayer = _members[selectedPlayerIndex];
			_selectedPlayerIndex = selectedPlayerIndex;
			
			if(Sharing.IsManualMode && !Sharing.IsPvPMode && !Sharing.IsPvPAIMode)
			{
				_members[selectedPlayerIndex].InputController = _userInputControllerList[selectedPlayerIndex];
				_inputControllerList[selectedPlayerIndex] = _userInputControllerList[selectedPlayerIndex];
			}
			else 
			{
				_members[selectedPlayerIndex].InputController = _aiInputControllerList[selectedPlayerIndex];
				_inputControllerList[selectedPlayerIndex] = _aiInputControllerList[selectedPlayerIndex];
			}

			_uiBattle.RegisterNormalAttackDownAction(SelectedPlayerAttackBtn);
			_uiBattle.RegisterNormalAttackPressedAction(SelectedPlayerAttackPressed);

			// Three skill buttons per member are wired to the preview handlers, which route to the
			// selected member's controller rather than to member i.
			for(int i = 0; i < _members.Count; i++)
			{
				for(int j = 0; j < 3; j++)
				{
					_inputControllerList[i].UIController.RegisterSkillButtonInTimeAction(j, PreViewSkillRangeStart);
					_inputControllerList[i].UIController.RegisterSkillButtonPressAfterAction(j, PreViewSkillRangeEnd);
				}
			}
			
			ShowSelectedPlayerHPGaugeText();
		}
		
		/// <summary>
		/// Only the selected member's controller is swapped. Every active controller is then told
		/// the new control type, so AI-driven members also react.
		/// </summary>
		public void SwitchPlayControlType()
		{
			if(Sharing.CurPlayControlType == PlayControlType.AutoSkill)
			{
				_inputControllerList[_selectedPlayerIndex] = _aiInputControllerList[_selectedPlayerIndex];
				_members[_selectedPlayerIndex].InputController = _aiInputControllerList[_selectedPlayerIndex];
			}
			else if (Sharing.CurPlayControlType == PlayControlType.Manual)
			{
				_inputControllerList[_selectedPlayerIndex] = (InputController)_userInputControllerList[_selectedPlayerIndex];
				_members[_selectedPlayerIndex].InputController = _userInputControllerList[_selectedPlayerIndex];
			}
			
			for(int i = 0; i < _inputControllerList.Count; i++)
			{
				_inputControllerList[i].SwitchPlayControlType(Sharing.CurPlayControlType);
			}
		}
		
		/// <summary>
		/// Members other than the selected one have their target cleared (null is passed). Then, in
		/// cooperative tactics they run to position; in every-attack tactics they stop, and if no
		/// skill is playing they return to the None state.
		/// </summary>
		public void SwitchTacticsType()
		{
			if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial && BattleManager.Instance != null)
			{
				BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitTacticsClick, true);
			}
			
			for(int i = 0; i < _inputControllerList.Count; i++)
			{
				if(i != _selectedPlayerIndex)
				{
					_inputControllerList[i].CheckTargetPresentAndLookAtTarget(null);
					
					if(Sharing.CurTacticsType == TacticsType.IsCooperative)
					{
						Members[i].MakePlayerRunToPosition();
					}
					
					if(Sharing.CurTacticsType == TacticsType.IsEveryAttack)
					{
						Members[i].Stop();
						
						if(!Members[i].IsSkillPlaying)
						{
							Members[i].ChangeState(PlayerState.None);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Makes every non-selected member look at the selected player's target; SelectedPlayer
		/// must be set first.
		/// </summary>
		public void SetTargetPartyPlayer()
		{
			for(int i = 0; i < _inputControllerList.Count; i++)
			{
				if(i != _selectedPlayerIndex)
				{
					_inputControllerList[i].CheckTargetPresentAndLookAtTarget(SelectedPlayer.Target);
				}
			}
		}
		
		/// <summary>
		/// Moves the selection one step in the touch direction. The UI carousel is moved first; if
		/// the member found is dead, the carousel is moved back and nothing else changes. The
		/// method requires at least one member because of the modulo.
		/// </summary>
		public void SwitchSelectedPlayer(TouchDirectionType type)
		{
			if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial)
			{
				BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitChangeSelectPlayer, true);
			}
			
			if(!_uiBattle.CanSwitchSelectedPlayer())
			{
				return;
			}
			
			Debug.Log("Switching Player");
			
			// Set even when the switch is refused later, so the next full-gauge frame still passes
			// the rotate flag.
			_didExtraSkillEffectRotate = true;
			int moveDirection = 0;
			if(type == TouchDirectionType.Down)
			{
				moveDirection = 5;
				_uiBattle.SwitchPlayerAndSkillControllerMoveBackward();
			}
		    else if(type == TouchDirectionType.Up)
			{
				moveDirection = 1;
				_uiBattle.SwitchPlayerAndSkillControllerMoveForward();
			}
			else return;
			
			// Up adds 1 and Down adds 5. With three members and index 0, Up gives 1 and Down gives
			// (0+5)%3 = 2, which is one step back.
			int nextValidPlayerIndex = (_selectedPlayerIndex + moveDirection) % _members.Count;

			if(_members[nextValidPlayerIndex].IsDead)
			{
				if(type == TouchDirectionType.Down)
				{
					_uiBattle.SwitchPlayerAndSkillControllerMoveForward();
				}
		    	else if(type == TouchDirectionType.Up)
				{
					_uiBattle.SwitchPlayerAndSkillControllerMoveBackward();
				}
				
				return;
			}
			
			int prevSelectedPlayerIndex = _selectedPlayerIndex;
			_selectedPlayerIndex = (_selectedPlayerIndex + moveDirection) % _members.Count;
			SelectedPlayer = _members[_selectedPlayerIndex];
			int curSelectedPlayerIndex = _selectedPlayerIndex;
			ShowSelectedPlayerHPGaugeText();
			SelectedPlayer.SetPlayerSelectorPivot(true);
			TargetingSystem.ChangeTargetUI(SelectedPlayer.Target);
			
			// The camera is reset to the game view using the camera type stored in player
			// preferences.
			int cameraType = PlayerPrefs.GetInt("CameraTypeIndex");
			OffsetFollowCamera.Instance.ChangeCameraInfoToMode(OFCameraType.GameView, cameraType);
			
			// In manual mode the user controller follows the selection: the previous member is
			// handed back to AI and the new one gets the user controller.
			if(Sharing.CurPlayControlType == PlayControlType.Manual)
			{
				_inputControllerList[prevSelectedPlayerIndex] = _aiInputControllerList[prevSelectedPlayerIndex];
				_members[prevSelectedPlayerIndex].InputController = _aiInputControllerList[prevSelectedPlayerIndex];
				_inputControllerList[curSelectedPlayerIndex] = (InputController)_userInputControllerList[curSelectedPlayerIndex];
				_members[curSelectedPlayerIndex].InputController = _userInputControllerList[curSelectedPlayerIndex];
			}

			_uiBattle.SwitchSelectedPlayer();
			SwitchLeaderPlayerMark();
		}
		
		public void SwitchSelectedPlayerHPGauge()
		{
			for(int i =0; i <_members.Count; i++)
			{
				if(_members[i].IsSelectedPlayer)
				{
					_members[i].SetHPGaugeSprite(true);
				}
				else
				{
					_members[i].SetHPGaugeSprite(false);
				}
			}
		}
		
		public void SwitchLeaderPlayerMark()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				if(_members[i].IsSelectedPlayer)
				{
					_members[i].SetPlayerSelectorPivot(true);
				}
			}		
		}
		
		public void HideLeaderPlayerMark()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				_members[i].HideLeaderMark();
			}		
		}
		
		/// <summary>
		/// Moves the selection away from the current member, trying the next index first and then
		/// the +5 index, the same steps as SwitchSelectedPlayer. It returns false if the UI lock is
		/// on, if the selected player has no allies left, or if both neighbours are dead. That lets
		/// UpdateSwitchPlayerQueue retry on a later frame.
		/// </summary>
		public bool SwitchSelectedPlayerToDead()
		{					
			//ui switch 시간에 의한 lock
			if(!_uiBattle.CanSwitchSelectedPlayer())
			{
				return false;
			}
			
			// Stops when the selected player's own forces list is empty.
			if(CharActivities.GetOurForces(_selectedPlayer).Count <= 0)
			{
				return false;
			}
			
			int prevPlayerCameraViewIndex = PlayerPrefs.GetInt("CameraTypeIndex");
			OffsetFollowCamera.Instance.ChangeCameraInfoToMode(OFCameraType.GameView, prevPlayerCameraViewIndex);
			
			int below_selected_index = 1;
			int upper_selected_index = 5;
			int next_selected_index = (_selectedPlayerIndex + below_selected_index)%(_members.Count);
			int prev_selected_index = (_selectedPlayerIndex + upper_selected_index)%(_members.Count);
			int tempCurPlayerIndex = _selectedPlayerIndex;
			
			//아래 캐릭터 시도
			if(!_members[next_selected_index].IsDead)
			{
				_selectedPlayerIndex = next_selected_index;
				_uiBattle.SwitchPlayerAndSkillControllerMoveForward();
			}
			//위로 캐릭터 시도
			else if(!_members[prev_selected_index].IsDead)
			{
				_selectedPlayerIndex = prev_selected_index;
				_uiBattle.SwitchPlayerAndSkillControllerMoveBackward();
			}
			else
			{
				return false;
			}
			
			SelectedPlayer = _members[_selectedPlayerIndex];
			int curSelectedPlayerIndex = _selectedPlayerIndex;
			
			ShowSelectedPlayerHPGaugeText();
			
			if(Sharing.CurPlayControlType == PlayControlType.Manual)
			{
				_inputControllerList[tempCurPlayerIndex] = _aiInputControllerList[tempCurPlayerIndex];
				_members[tempCurPlayerIndex].InputController = _aiInputControllerList[tempCurPlayerIndex];
				_inputControllerList[curSelectedPlayerIndex] = (InputController)_userInputControllerList[curSelectedPlayerIndex];
				_members[curSelectedPlayerIndex].InputController = _userInputControllerList[curSelectedPlayerIndex];
			}
			
			// The UI and leader mark are only refreshed when the newly selected member is on the
			// local side.
			if(!_selectedPlayer.IsPvPEnemy())
			{
				_uiBattle.SwitchSelectedPlayer();
				SwitchLeaderPlayerMark();
			}
			
			return true;
		}
		
		public void EnqueueSwitchSelectedPlayerCommand(int playerIndex)
		{
			_switchSkillControllerQueue.Enqueue(playerIndex);
		}
		
		public void ClearSwitchSelectedPlayerCommand()
		{
			_switchSkillControllerQueue.Clear();
		}
		
		//hp gauge text 처리
		public void ShowSelectedPlayerHPGaugeText()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				if(SelectedPlayer == _members[i])
				{
					_inputControllerList[i].UIController.ShowHPGaugeText();
				}
				else
				{
					_inputControllerList[i].UIController.HideHPGaugeText();
				}
			}
		}

		/// <summary>
		/// Finds the UI slot by searching the active controllers. A controller that is not
		/// currently active for its member matches no slot, and nothing shakes.
		/// </summary>
		public void StartPlayerControllerShake(InputController playerInputController)
		{
			for(int i = 0; i < _inputControllerList.Count; ++i)
			{
				if (playerInputController == _inputControllerList[i])
				{
					bool isPvPEnemy = playerInputController.Player.IsPvPEnemy();
					
					UIBattle.Instance.StartPlayerControllerShake(i, isPvPEnemy);
					UIBattle.Instance.StartPlayerControllerFlicker(i, isPvPEnemy);
					break;
				}
			}
		}
		
		public void OutSideDead(Player player)
		{
			player.ShowLeaderMark(false);
		}
		
		public void ResetLeader()
		{
			// Only member 0's own Leader reference is set; the other members' Leader values are
			// left as they are.
			_members[0].Leader = _members[0];
		}
		
		public int GetMemeberCount()
		{
			return _members.Count;
		}
		
		public bool IsSelectedPlayer(Player curPlayer)
		{
			return SelectedPlayer == curPlayer;
		}
		
		public bool IsEnemyInHistory(Enemy enemy)
		{
			return _targetHistory.Contains(enemy);
		}
		
		public void AddEnemyToHistory(Enemy enemy)
		{
			_targetHistory.Add(enemy);
		}
		
		/// <summary>
		/// Clears only when the count equals the limit exactly, so call it after each
		/// AddEnemyToHistory; a count that has already passed three is left alone here.
		/// </summary>
		public void CheckHistoryLimit()
		{
			if(_targetHistory.Count == HistoryLimitLength)
			{
				_targetHistory.Clear();
			}
		}
		
		public void AllPlayerStopSkillPlaying()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				if(_members[i].IsSkillPlaying)
				{
					_members[i].StopSkill();
					_members[i].ChangeState(PlayerState.None);
				}
			}
		}
		
		public void AllPlayerSetEnableHpBar(bool enable)
		{
			for(int i = 0; i < _members.Count; i++)
			{
				_members[i].EnableHPGauge(enable);
			}
		}
		
		/// <summary>
		/// True when no member is playing a skill; this is also true for an empty squad.
		/// </summary>
		public bool CheckSkillPlayingForAllPlayer()
		{
			bool didFinished = true;
			
			for(int i = 0; i < _members.Count; i++)
			{
				if(_members[i].IsSkillPlaying)
				{
					didFinished = false;
				}
			}
			
			return didFinished;
		}

		public SkillUser GetPlayerTarget()
		{
			return _targetingSystem.GetPlayerTarget(SelectedPlayer);
		}
		
		/// <summary>
		/// Starts every active controller, drops commands left from before, removes any range
		/// preview, and then applies leader and passive skills.
		/// </summary>
		public void StartBattle()
		{
			for(int i = 0; i < _inputControllerList.Count; i++)
			{
				_inputControllerList[i].StartBattle();
			}

			_commands.Clear();
			ClearPreSkillRangeParticle();
			ApplyPassiveSkills();
		}
		
		public void LookAtCenter()
		{
			for(int i = 0; i < _inputControllerList.Count; i++)
			{
				_inputControllerList[i].SetPlayerLookAtCenter();
			}
		}
		
		/// <summary>
		/// Only a member that is its own Leader and whose leader skill is available activates it;
		/// every member plays its passive skills.
		/// </summary>
		public void ApplyPassiveSkills()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				Player member = _members[i];
				
				if(member == member.Leader && member.IsLeaderSkillAvailable())
				{
					member.ActivateLeaderSkill();	
				}
				
				member.PlayPassiveSkills();
			}
		}
		
		public bool didFinishAllAction()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				Player member = _members[i];
				if(member.IsSkillPlaying)
				{
					return false;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Adds and clamps to the full value, for example 9500 + 800 = 10300, which becomes 10000.
		/// The value has no lower bound here.
		/// </summary>
		public void AddExtraSkillValue(int chargeValue)
		{			
			ExtraSkillValue += chargeValue;
			
			if(ExtraSkillValue > ExtraSkillAvailableValue)
			{
				ExtraSkillValue = ExtraSkillAvailableValue;
			}
		}
		
		/// <summary>
		/// In team battle the gauge is reset only when the user is the local player, so remote
		/// players' skills leave the shared gauge alone.
		/// </summary>
		public void ResetExtraSkillValue(Player user)
		{		
			if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle 
				&& user.Self != Sharing.MyPlayerSelf)
			{
				return;
			}

			ExtraSkillValue = 0;
		}
		
		//extra skill 
		public bool CanExtraSkillUse()
		{
			return (ExtraSkillValue >= ExtraSkillAvailableValue);
		}
		
		/// <summary>
		/// Fraction of a full gauge, for example 2500 / 10000 = 0.25; UpdateExtraSkill treats 1 or
		/// more as full.
		/// </summary>
		public float GetExtraSkillRatio()
		{
			return (float)ExtraSkillValue / (float)ExtraSkillAvailableValue;
		}
		
		public void SetSkillButtonInteractionAll(bool setValue)
		{
			for(int i = 0; i < _inputControllerList.Count; ++i)
			{
				_inputControllerList[i].CallUISkillButtonInteractionAll(setValue);
			}
		}
		
		/// <summary>
		/// Only stores the preview; UpdatePreSkillRange draws it on the following frames. The
		/// centre's height is fixed at 0.22 whatever y is passed.
		/// </summary>
		public void SetSkillRange(int skillIndex, SkillBoundsType type, string particleName, Vector3 center, float range, Vector2 harfSize, bool bAttackFloor)
		{
			_preSkillRangeSkillIndex = skillIndex;
			_preSkillRangeType = type;
			
			_preSkillRangeCenter = new Vector3(center.x, 0.22f, center.z);
			_preSkillRangeRange = range;
			_preSkillRangeHarfSize = harfSize;
			_bPreSkillRange = bAttackFloor;
			_preSkillRangeName = particleName;
		}
		
		/// <summary>
		/// Runs each frame. When the preview is on and the selected player has moved or turned, the
		/// stored pose is updated and the particle destroyed, so it is rebuilt in the same frame at
		/// the stored centre with the new rotation. If the pool has no particle of that name, it
		/// tries again next frame.
		/// </summary>
		void UpdatePreSkillRange()
		{
			if(_bPreSkillRange)
			{
				if(CheckChangedSeletedPlayerPosition())
				{
					SetSelectedPlayerPosition(false);
					ClearPreSkillRangeParticle();
				}
				
				if(_preSkillRangeParticle == null)
				{
					_preSkillRangeParticle = ParticlePool.Instance.Get(_preSkillRangeName);
					
					if(_preSkillRangeParticle == null)
					{
						return;
					}
					
					_inputControllerList[_selectedPlayerIndex].PreViewSkillRangeStart(_preSkillRangeSkillIndex);
					
					if(_preSkillRangeType == SkillBoundsType.Circle)
					{
						// The particle is scaled to four times the range (range 1.5 gives 6),
						// while the danger helper gets the plain range.
						_preSkillRangeParticle.ReSizeParticleToCircle(_preSkillRangeRange * 4);
						
						DangerHelper dangerhelper = _preSkillRangeParticle.gameObject.GetComponent<DangerHelper>();
						
						if(dangerhelper != null)
						{
							dangerhelper.SetSizeCircle(_preSkillRangeRange);
						}
					}
					else if(_preSkillRangeType == SkillBoundsType.Rectangle)
					{
						// A rectangle is oriented by the selected player's yaw, and the danger
						// helper by the full rotation.
						float playerY = SelectedPlayer.Transform.eulerAngles.y;
						_preSkillRangeParticle.ReSizeParticleToRact(_preSkillRangeHarfSize, playerY);
						
						DangerHelper dangerhelper = _preSkillRangeParticle.gameObject.GetComponent<DangerHelper>();
						
						if(dangerhelper != null)
						{
							dangerhelper.SetSizeRect(_preSkillRangeHarfSize, SelectedPlayer.Transform.rotation);
						}
					}
					
					if(_preSkillRangeParticle != null)
					{
						_preSkillRangeParticle.Emit(_preSkillRangeCenter, SelectedPlayer.Transform.rotation);
					}
				}
			}
			else
			{
				ClearPreSkillRangeParticle();
			}
		}
		
		public void ClearPreSkillRangeParticle()
		{
			if(_preSkillRangeParticle != null)
			{
				_preSkillRangeParticle.DestroyParticle(true); 
				_preSkillRangeParticle = null;
			}
		}
		
		/// <summary>
		/// Resets the stored preview so _bPreSkillRange is false, and the next UpdatePreSkillRange
		/// keeps it cleared.
		/// </summary>
		public void CancelPreSkillRangeParticle()
		{
			SetSkillRange(0, SkillBoundsType.Circle, string.Empty, Vector3.zero, 0.0f, Vector2.zero, false);
			
			if(_preSkillRangeParticle != null)
			{
				_preSkillRangeParticle.DestroyParticle(true);
				_preSkillRangeParticle = null;
			}
		}
		
		/// <summary>
		/// The stored pose starts as identity at the origin, so the first check returns true unless
		/// the player stands exactly there unrotated.
		/// </summary>
		bool CheckChangedSeletedPlayerPosition()
		{
			if(_playerRotation != SelectedPlayer.Transform.rotation || _playerPosition != SelectedPlayer.Transform.position)
			{
				return true;
			}
			
			return false;
		}
		
		void SetSelectedPlayerPosition(bool bInit)
		{
			if(bInit)
			{
				_playerRotation = Quaternion.identity;
				_playerPosition = Vector3.zero;
			}
			else
			{
				_playerRotation = SelectedPlayer.Transform.rotation;
				_playerPosition = SelectedPlayer.Transform.position;
			}
		}
		
		public ParticleHelper GetParticle(string name, IParticleOwner owner)
		{
			return ParticlePool.Instance.Get(name, owner);
		}
		
		/// <summary>
		/// Returns the CheckMoving result of the last member that is its own Leader, or the zero
		/// vector if no member is.
		/// </summary>
		public void CheckMoving(out Vector3 currentPlayerPos)
		{
			Vector3 player_pos = new Vector3(0, 0, 0);;

			for(int i = 0; i < _members.Count; i++)
			{
				if(_members[i] != _members[i].Leader)
				{
					continue;
				}
			
				player_pos = _members[i].CheckMoving();
			}
			
			currentPlayerPos = player_pos;
		}
		
		/// <summary>
		/// Returns the result of the last self-led member, or true if there is none.
		/// </summary>
		public bool CheckPlayingSkill()
		{
			bool result = true;
			
			for(int i = 0; i < _members.Count; i++)
			{
				if(_members[i] != _members[i].Leader)
				{
					continue;
				}
			
				result = _members[i].CheckPlayingSkill();
			}
			
			return result;
		}
		
		public void StopAllPlayerToTutorial()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				_members[i].StopAllPlayerToTutorial();
			}
		}
		
		/// <summary>
		/// Adds the amount and reports whether the gauge is now full.
		/// </summary>
		public bool SetFullGaugeExSkillToTutorial(int deltaValue)
		{
			bool result = false;
			
			AddExtraSkillValue(deltaValue);
			
			if(CanExtraSkillUse())
			{
				return true;
			}
		
			return result;
		}
		
		public void MakeRunToEnemyToTutorial()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				if(_members[i] != _members[i].Leader)
				{
					continue;
				}
				
				_members[i].MakePlayerRunToEnemy(10.0f);
			}
		}
		
		public bool CheckPlayerIsNoneToTutorial()
		{
			bool result = true;
		
			for(int i = 0; i < _members.Count; i++)
			{
				if(!_members[i].IsNoneState)
				{
					result = false;
					break;
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// With isSelf, one command goes back to the sender. Otherwise one command is queued for
		/// each living member that is not its own Leader, and the shared message's Receiver is set
		/// before each CreateCommand reads it.
		/// </summary>
		public void ReportMessage(Message message, bool isSelf = false)
		{
			if(isSelf == true)
			{
				message.Receiver = message.Sender;
				_commands.Enqueue(CreateCommand(message));
				return;
			}
			
			for(int i = 0;i < _members.Count; ++i)
			{
				//나랑 통신하는 놈은 리더야
				if(_members[i] == _members[i].Leader)
				{
					continue;
				}
				
				//나랑 통신하는 놈은 살아있는거겠지?
				if(_members[i].IsDead)
				{
					continue;
				}
				
				message.Receiver = _members[i].InputController;
				_commands.Enqueue(CreateCommand(message));
			}
		}
		
		/// <summary>
		/// Message types with no case give Command.NULL, which is queued like any other command.
		/// </summary>
		public static Command CreateCommand(Message message)
		{
			switch(message.Type)
			{	
				case SquadMessageType.LookAtCenter:
					return new SetPlayerLookAtCenter(message.Sender, message.Receiver);
				
				case SquadMessageType.AttackOrSkill:
					return new AttackOrSkill(message.Sender, message.Receiver);
			}
			
			return Command.NULL;
		}
		
		/// <summary>
		/// During battle each command queued at the start of the frame is executed once. Finished
		/// ones are dropped and unfinished ones move to the tail, so commands added during this
		/// pass wait until the next frame. The F3 and F4 keys switch the selection up and down.
		/// </summary>
		public void Update()
		{
			if(BattleManager.Instance.State == BattleState.Battle)
			{		
				// The count is taken before the loop so commands re-enqueued in the same pass are
				// not run twice.
				for(int i = _commands.Count, j = 0; j < i; j++)
				{
					Command command = _commands.Peek();
					bool didFinished = command.Execute();
					
					if(didFinished)
					{
						_commands.Dequeue();
					}
					else
					{
						_commands.Dequeue();
						_commands.Enqueue(command);
					}
				}

				UpdateExtraSkill();			
			}
			
			if(Input.GetKeyDown(KeyCode.F3))
			{
				SwitchSelectedPlayer(TouchDirectionType.Up);
			}
			
			if(Input.GetKeyDown(KeyCode.F4))
			{
				SwitchSelectedPlayer(TouchDirectionType.Down);
			}
			
			// Controllers and members are updated in pairs by index, relying on the lists having
			// equal length.
			for(int i = 0; i < _inputControllerList.Count; i++)
			{
				_inputControllerList[i].OnUpdate();
				_members[i].OnUpdate();
			}
			
			UpdateExtraSkill();			
			UpdatePreSkillRange();
			UpdateTargetHPGuage();
			UpdateTimer();
			UpdateSwitchPlayerQueue();
		}
		
		/// <summary>
		/// Tries the switch once per frame and removes one entry only when it succeeds, so a
		/// refused switch is retried.
		/// </summary>
		void UpdateSwitchPlayerQueue()
		{
			if(_switchSkillControllerQueue.Count > 0)
			{
				bool isComplete = SwitchSelectedPlayerToDead();
				
				if(isComplete)
				{
					_switchSkillControllerQueue.Dequeue();
				}
			}
		}
		
		void UpdateTimer()
		{
			_teamMarkEffTimer.Update();
		}
		
		void UpdateTargetHPGuage()
		{
			if(Sharing.IsMiddleBossStage)
			{
				if(CharActivities.GetMiddleBoss() != null)
				{
					UIBattle.Instance.ChangeTargetForTargetHPGauge(CharActivities.GetMiddleBoss());
				}
			}
		}
		
		/// <summary>
		/// Skipped for a squad that has a PvP enemy member. When full, it removes the block cover
		/// and shows the button and gauge effects; the rotate flag is passed once and then cleared.
		/// When not full, it covers the buttons and hides the effects.
		/// </summary>
		void UpdateExtraSkill()
		{
			if(IsPvPSquad())
			{
				return;
			}
			
			float rate = GetExtraSkillRatio();
			
			_uiBattle.SetExtraSkillGaugeRatio(rate);
			
			if(rate >= 1)
			{
				HideExtraSkillBlockCover();
				
				if(!_didExtraSkillEffectShow)
				{
					_didExtraSkillEffectShow = true;
				}
				
				ShowExtraSkillButtonEffect(true, _didExtraSkillEffectRotate);
				
				if(_didExtraSkillEffectRotate)
				{
					_didExtraSkillEffectRotate = false;
				}

				_uiBattle.ShowExtraGaugeEffect();
			}
			else
			{
				ShowExtraSkillBlockCover();
				HideExtraSkillButtonEffect();
				_uiBattle.HideExtraGaugeEffect();
				_didExtraSkillEffectShow = false;
			}
		}
		
		/// <summary>
		/// True if any non-null member is a PvP enemy.
		/// </summary>
		bool IsPvPSquad()
		{
			for(int i = 0; i < _members.Count; ++i)
			{
				if(null != _members[i]
				   && true == _members[i].IsPvPEnemy())
					return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Shows the effect on the selected member's slot and hides it on the others.
		/// </summary>
		void ShowExtraSkillButtonEffect(bool isFirst, bool didExtraSkillEffectRotate)
		{
			for(int i = 0; i < _members.Count; i++)
			{
				if(_members[i] == SelectedPlayer)
				{
					_inputControllerList[i].UIController.ShowExtraSkillButtonEffect(isFirst, _didExtraSkillEffectRotate);
				}
				else
				{
					_inputControllerList[i].UIController.HideExtraSkillButtonEffect();
				}
			}
		}
		
		/// <summary>
		/// Slots without a UI controller are skipped; the loop bound is the member count, so the
		/// controller list must be at least as long.
		/// </summary>
		void HideExtraSkillButtonEffect()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				if(_inputControllerList[i].UIController != null)
				{
					_inputControllerList[i].UIController.HideExtraSkillButtonEffect();
				}
			}
		}
		
		void ShowExtraSkillBlockCover()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				if(_inputControllerList[i].UIController != null)
				{
					_inputControllerList[i].UIController.ShowExtraSkillBlockCover();
				}
			}
		}
		
		void HideExtraSkillBlockCover()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				if(_inputControllerList[i].UIController != null)
				{
					_inputControllerList[i].UIController.HideExtraSkillBlockCover();
				}
			}
		}
		
		void ShowExtraSkillLockCover()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				if(_inputControllerList[i].UIController != null)
				{
					_inputControllerList[i].UIController.ShowExtraSkillBlockCover();
				}
			}
		}
		
		void HideExtraSkillLockCover()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				if(_inputControllerList[i].UIController != null)
				{
					_inputControllerList[i].UIController.HideExtraSkillBlockCover();
				}
			}
		}
		
		//boss
		public bool DidAllPlayerArrive()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				Player member = _members[i];
				
				if(!member.IsArrivedBossPosition)
				{
					return false;
				}
			}

			return true;
		}
		
		/// <summary>
		/// Adds each member back to its forces list without checking whether it is already there,
		/// then makes member 0 the leader.
		/// </summary>
		public void RestoreMembers()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				CharActivities.GetOurForces(_members[i]).Add(_members[i]);
			}

			CharActivities.Leader = _members[0];
		}

		public void RevivalAllMembers()
		{
			for(int i = 0; i < _members.Count; i++)
			{
				_members[i].Revival();
			}
			
			CharActivities.Leader = _members[0];
		}
		
		/// <summary>
		/// Matches members by the session id of the first party entry; it returns null when there
		/// is no match, which RestoreSelf, RevivalSelf and MakePlayerAllResist do not check.
		/// </summary>
		public Player FindSelfInMembers()
		{
			for(int i = 0; i < _members.Count; ++i)
			{
			    if(Sharing.Party[0].NetworkInfo.SessId == _members[i].Self.NetworkInfo.SessId)
				{
					return _members[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Looks a member up by network session id and returns null if none has it; RestoreOther
		/// and RevivalRemotePlayer use the result directly.
		/// </summary>
		public Player FindSelfInMembers(int sessId)
		{
			for(int i = 0; i < _members.Count; ++i)
			{
				if(_members[i].Self.NetworkInfo.SessId == sessId)
				{
					return _members[i];	
				}
			}
			
			return null;
		}
		
		public void RestoreSelf()
		{
			Player self = FindSelfInMembers();
			
			CharActivities.GetOurForces(self).Add(self);
		}
		
		public void RevivalSelf()
		{
			Player self = FindSelfInMembers();
			self.Revival();
		}
		
		public void MakePlayerAllResist(float resistDuration)
		{
			Player self = FindSelfInMembers();
			self.OnAbsoluteDefence(resistDuration);
		}
		
		public void RestoreOther(int sessId)
		{
			Player player = FindSelfInMembers(sessId);
			CharActivities.GetOurForces(player).Add(player);
		}
		
		public void RevivalRemotePlayer(int sessId, float resistDuration)
		{
			Player player = FindSelfInMembers(sessId);
			player.Revival();
			player.OnAbsoluteDefence(resistDuration);
		}
		
		/// <summary>
		/// Dead members and the selected member are skipped; every other member's cooldown is
		/// updated and its UI is given the shared global cooldown value.
		/// </summary>
		public void UpdateGlobalCoolTime(Player temp)
		{
			for(int i = 0;i < _members.Count;++i)
			{
				if (_members[i].IsDead == true || 
					_members[i] == SelectedPlayer)
				{
					continue;
				}
				_members[i].UpdateGlobalCoolTime();
				_inputControllerList[i].CallUISetGlobalCoolTime(Sharing.GlobalCoolTime);
			}
		}
		
		/// <summary>
		/// Shows the player selector, notifies each active controller, and shows the leader mark on
		/// the slot whose player is the leader.
		/// </summary>
		public void OnBossBattleStarted()
		{
			BattleManager.Instance.PlayerSelector.gameObject.SetActive(true);
			
			for(int i = 0; i < _inputControllerList.Count; i++)
			{
				_inputControllerList[i].OnBossBattleStarted();
				
				if(_inputControllerList[i].Player.IsLeader())
				{
					_inputControllerList[i].CallUIShowLeaderMark(true);
				}
			}
		}
		
		public void DidAllPlayerConfirmBoss()
		{
			for(int i = 0; i < _inputControllerList.Count; i++)
			{
				_inputControllerList[i].DidAllPlayerConfirmBoss();
			}
		}
		
		/// <summary>
		/// Only the triangle layout is built; every other type gives an empty array.
		/// </summary>
		public Vector3[] CreateFormation(Vector3 forward, Vector3 center, FormationType type)
		{
			switch(type)
			{
				case FormationType.Triangle:
					return CreateFormationTriangle(forward, center);	
			}
			
			return new Vector3[0];
		}
		
		/// <summary>
		/// The centre is moved 2 units along the normalised forward vector and becomes the first
		/// point. The other two are 2 units from it, at forward turned +120 and -120 degrees around
		/// the up axis. With forward (0,0,1) and centre at the origin, the points are (0,0,2),
		/// (1.73,0,1) and (-1.73,0,1).
		/// </summary>
		Vector3[] CreateFormationTriangle(Vector3 forward, Vector3 center)
		{
			Vector3[] formation = new Vector3[3];
			
			float define = 2.0f;
			
			forward.Normalize();
			center += forward * (define);

			formation[0] = center;
			
			Quaternion rot = Quaternion.AngleAxis(120.0f, Vector3.up);
			Vector3 dir = rot * forward;
			formation[1] = center + (rot * forward * (define));
			
			rot = Quaternion.AngleAxis(-120.0f, Vector3.up);
			dir = rot * forward;
			formation[2] = center + (rot * forward * (define));
			
			return formation;
		}
		
		/// <summary>
		/// Does nothing while the shared team-mark cooldown runs; otherwise it starts the 30 second
		/// cooldown. In team battle it applies only to the local player's own member, and only when
		/// the local player triggered it. In PvP it applies to every member when the trigger is not
		/// a PvP enemy. In other modes it applies to everyone. Network sends happen only in the
		/// first two cases.
		/// </summary>
		public void OnAbsoluteDefence(Player player, float duration)
		{
			if(_teamMarkEffTimer.LeftTime > 0)
			{
				return;
			}
			
			_teamMarkEffTimer.SetTimer(TeamMarkEffCoolTime);

			for(int i = 0; i < _members.Count; ++i)
			{
				if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
				{
					if(player.Self == Sharing.MyPlayerSelf && _members[i].Self == Sharing.MyPlayerSelf)
					{
						_members[i].OnAbsoluteDefence(duration);		

						SocketP2PProtocol.SendPlayerResist(_members[i].Self.NetworkInfo.SessId, duration, _members[i].Self.Definition.Index);
					}
				}
				else if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP)
				{
					if(player.IsPvPEnemy() == false)
					{
						_members[i].OnAbsoluteDefence(duration);				
						SocketP2PProtocol.SendPlayerResist(_members[i].Self.NetworkInfo.SessId, duration, _members[i].Self.Definition.Index);
					}
				}
				else
				{
					_members[i].OnAbsoluteDefence(duration);	
				}
			}
		}
		
		/// <summary>
		/// Follows the same mode rules and shared cooldown as OnAbsoluteDefence, and sends the
		/// member's current hitpoints together with the healed amount.
		/// </summary>
		public void OnHealToTeamMark(Player player, float change)
		{
			if(_teamMarkEffTimer.LeftTime > 0)
			{
				return;
			}
			
			_teamMarkEffTimer.SetTimer(TeamMarkEffCoolTime);
			
			for(int i = 0; i < _members.Count; ++i)
			{
				if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
				{
					if(player.Self == Sharing.MyPlayerSelf && _members[i].Self == Sharing.MyPlayerSelf)
					{
						_members[i].OnHealToTeamMark(player, change);
						SocketP2PProtocol.SendPlayerIncHP(_members[i].Self.NetworkInfo.SessId, player.Self.NetworkInfo.SessId, (int)_members[i].GetStatus(StatusType.Hitpoint), (int)change);
					}
				}
				else if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP)
				{
					if(player.IsPvPEnemy() == false)
					{
						_members[i].OnHealToTeamMark(player, change);
						SocketP2PProtocol.SendPlayerIncHP(_members[i].Self.NetworkInfo.SessId, player.Self.NetworkInfo.SessId, (int)_members[i].GetStatus(StatusType.Hitpoint), (int)change);
					}
				}
				else
				{
					_members[i].OnHealToTeamMark(player, change);
				}
			}
		}
		
		/// <summary>
		/// Uses the same mode rules as the other team-mark effects but neither checks nor starts
		/// the shared cooldown.
		/// </summary>
		public void OnIncreaseAttackToTeamMark(Player player, float duration, float change)
		{
			for(int i = 0; i < _members.Count; ++i)
			{
				if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
				{
					if(player.Self == Sharing.MyPlayerSelf && _members[i].Self == Sharing.MyPlayerSelf)
					{
						_members[i].OnIncreaseAttackToTeamMark(duration, change);
						SocketP2PProtocol.SendChangeStatus(false, _members[i].Self.NetworkInfo.SessId, StatusChangerType.IncreaseAttack, duration, change);
					}
				}
				else if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP)
				{
					if(player.IsPvPEnemy() == false)
					{
						_members[i].OnIncreaseAttackToTeamMark(duration, change);
						SocketP2PProtocol.SendChangeStatus(false, _members[i].Self.NetworkInfo.SessId, StatusChangerType.IncreaseAttack, duration, change);
					}
				}
				else
				{
					_members[i].OnIncreaseAttackToTeamMark(duration, change);
				}
			}
		}

		/// <summary>
		/// Targets the user's opposing forces instead of the squad, behind the shared cooldown.
		/// Team battle sends enemy ids and requires the user to be the local player; PvP sends the
		/// opposing players' session ids.
		/// </summary>
		public void OnChangeStatusSilenceToTeamMark(SkillUser user, float duration)
		{						
			if(_teamMarkEffTimer.LeftTime > 0)
			{
				return;
			}
			
			_teamMarkEffTimer.SetTimer(TeamMarkEffCoolTime);
			
			List<SkillUser> oppositiveForces = CharActivities.GetOppositiveForces(user);
			
			for(int i = 0; i < oppositiveForces.Count; ++i)
			{
				if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
				{
					if((user as Player).Self == Sharing.MyPlayerSelf)
					{
						oppositiveForces[i].OnChangeStatusSilenceToTeamMark(duration);
						SocketP2PProtocol.SendChangeStatus(true, (oppositiveForces[i] as Enemy).EnemyId, StatusChangerType.SilenceAffliction, duration, 0.0f);
					}
				}
				else if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP)
				{
					oppositiveForces[i].OnChangeStatusSilenceToTeamMark(duration);
					SocketP2PProtocol.SendChangeStatus(true, (oppositiveForces[i] as Player).Self.NetworkInfo.SessId, StatusChangerType.SilenceAffliction, duration, 0.0f);
				}
				else
				{
					oppositiveForces[i].OnChangeStatusSilenceToTeamMark(duration);
				}
			}
		}
		
		/// <summary>
		/// The bodies of these static send methods are empty, so calling them has no effect.
		/// </summary>
		public static void SendPlayerDestChanged( int sessId, Vector3 destPos, float sqrMagnitude, int playerIndex )
		{
		}
		public static void SendPlayerCurrentTransform( int sessId, Transform t )
		{    
		}
		public static void SendPlayerStop(int sessId, Transform t, int playerIndex)
		{
		}
		public static void SendPlayerTargetChanged( int sessId, int enemyIndex )
		{
		}
		public static void SendPlayerUseSkill( int sessId, bool bSkill, int index, Transform t, Vector3 skillTargetPos, Quaternion skillTargetRot, int playerSessId )
		{
		}
		public static void SendPlayerUseAverageFocusingSkill( int sessId, int index, Transform t, Vector3 focusPoint, int playerIndex )
		{
		}
		public static void SendPlayerIncHP( int sessId, int hp, int increase )
		{
		}
		public static void SendPlayerDecHP( int sessId, int hp, int decrease )
		{
		}
		public static void SendPlayerDamage( int sessId, bool bCritical, int hp, int decrease, int localCharacter, int remoteCharacter, int localIndex )
		{
		}
		public static void SendPlayerPushed(int sessId, Vector3 dir, int pushedType, float speed, float friction, int playerIndex )
		{
		}
		/// <summary>
		/// Forwards the death to the socket protocol only in team battle.
		/// </summary>
		public static void SendPlayerDead(int sessId, Vector3 dir, int pushedType, float speed, float friction, int playerIndex )
		{
			if(Sharing.GetCurrentGamePlayMode() != GamePlayMode.TeamBattle)
			{
				return;
			}
			
			SocketP2PProtocol.SendPlayerDead(sessId, dir, pushedType, speed, friction, playerIndex);
		}
		public static void SendPlayerResist(int sessId, float duration, int playerIndex)
		{
		}
		/// <summary>
		/// In team battle it sends the local player's damage, damage-taken and healing totals;
		/// other party entries are skipped.
		/// </summary>
		public static void SendPlayerBattleRecord()
		{
			if(Sharing.GetCurrentGamePlayMode() != GamePlayMode.TeamBattle)
			{
				return;
			}
			
			for(int i = 0; i < Sharing.MultiuserParty.Count; i++)
			{
				if(Sharing.MultiuserParty[i] != Sharing.MyPlayerSelf)
				{
					continue;
				}
				
				int sessId = Sharing.MultiuserParty[i].NetworkInfo.SessId;
				BattleStatisticsRecord record = BattleStatistics.Instance.GetRecord(sessId);
				
				SocketP2PProtocol.SendPlayerBattleRecord(sessId, record.TotalDamage, record.TotalAttackedDamage, record.TotalHeal);
			}
		}
		/// <summary>
		/// Sends the shared dead-enemy count, in team battle only.
		/// </summary>
		public static void SendPlayerDeadEnemyCount()
		{
			if(Sharing.GetCurrentGamePlayMode() != GamePlayMode.TeamBattle)
			{
				return;
			}		
			
			SocketP2PProtocol.SendPlayerDeadEnemyCount(Sharing.DeadEnemyCount);
		}
	}
}
