/*
 * Drives one battle character per instance from player input and automatic battle logic. Each
 * frame, while the battle state is Battle, OnUpdate runs a touch step and then an input step, each
 * picked by the mode flags on Sharing. The touch step moves the selected character with the fixed
 * pad relative to the camera's yaw, switches the selected character by a vertical swipe, and picks
 * targets by tapping. The input step finds a target, chooses a skill or attack, and then attacks,
 * closes in, or backs away when a ranged weapon lets the target get too close. The attack-button
 * flags are shared with combo chaining and cleared after each attack, and a run-away countdown is
 * refilled while running and drained by frame time otherwise.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class InputController
	{
		//---------------------------------------------------------------------
		protected struct TouchInfo
		{
			bool		_bTouchFound;
			Vector2		_prevPosition;
			
			public bool		IsTouchFound { set { _bTouchFound = value; }
												get { return _bTouchFound; } }
			public Vector2	PrevPosition { set { _prevPosition = value; }
												get { return _prevPosition; } }
		};
		/// <summary>
		/// Bit mask with only the "Unit" layer set, so the tap raycast in SelectTargetWithTouch
		/// only hits colliders on that layer.
		/// </summary>
		public static readonly int TargetingLayerMask = 1 << LayerMask.NameToLayer("Unit");

		/// <summary>
		/// Fraction of the squared skill range used by IsCheckDistanceToEnmey; with range 10 the
		/// limit is 100 * 0.4 = 40, so run-away starts when the target is closer than about 6.32.
		/// </summary>
		private const float _runAwaryCondition = 0.4f;
		//	キャラクター変更スワイプの距離
		private float _sqrMoveDistance = 50.0f;
		/// <summary>
		/// Seconds the run-away countdown is refilled to by SetRunAwayTimer whenever the character
		/// is running.
		/// </summary>
		private float _runAwayDealyTime = 15.0f;
		/// <summary>
		/// Starting countdown, so at the start the first run-away can happen after 4 seconds of
		/// drain rather than 15.
		/// </summary>
		private float _curRunAwayTime = 4.0f;

		protected Player					_player;
		protected Squad						_squad;
		protected PlayControlType			_curPlayControlType;
		protected TouchInfo					_touchInfo;

		protected UIPlayerController		_uiController;	// このPlayerからUIの更新UI上からの入力を受ける窓口
		
		//	入力されたボタン記録用
		public		bool		isAttackClicked;						//	連続攻撃ボタンタッチ
		public		bool		isAttackBtnPressed;					//	長押しの時にPressedになっているか

		/// <summary>
		/// -1 means no swipe is in progress; 1 means the press began inside the change-player area
		/// and the release should be measured.
		/// </summary>
		private	int					_touchSelector = -1;						//	タッチ中の識別子（マウスイベント用）
		/// <summary>
		/// Screen position of the press that started the swipe, kept until release.
		/// </summary>
		private	Vector2				_touchSelectedPos = Vector2.zero;			//	キャラクター変更移動用
		
		/// <summary>
		/// Reused arc shape for finding a target when previewing targeted skill areas; its angle,
		/// bounds and radius are set again before each search.
		/// </summary>
		SkillBoundsArc				_findTargetRange = new SkillBoundsArc();
		List<SkillUser>				_targetList = new List<SkillUser>();
		//---------------------------------------------------------------------
		public InputController(Player player,
								Squad squad, 
								TargetingSystem targetingSystem,
								UIPlayerController uiController )
		{
			_player = player;
			_squad = squad;
			this._uiController = uiController;
		}

		//---------------------------------------------------------------------
		public Player			Player 					{ get { return _player; } }
		public Squad			Squad 					{ get { return _squad; } }
		/// <summary>
		/// Can be replaced or left null; every CallUI helper below checks for null, so the
		/// character still plays without a UI panel.
		/// </summary>
		public UIPlayerController		UIController 		{ get { return _uiController; }
																set { _uiController = value; } }
		//---------------------------------------------------------------------
		public void StartBattle()
		{
			_player.StartBattle();
			// Drops any swipe left from before the battle and clears shared touch data, so an old
			// tap is not taken as a target on the first frame.
			_touchSelector = -1;
			_touchInfo.PrevPosition = new Vector3( 1280, 0 );
			TouchHelper.Instance.Clear();

			//  PvPモード以外の時は操作ボタンを押せるように
			if( !Sharing.IsPvPMode )
				CallUISkillButtonInteractionAll( true );

			// With a boss present the character first runs to its party-indexed boss position;
			// UpdateInputInRaidMode does nothing while RunState is ToBossPosition.
			if (CharActivities.IsThereBoss())
				_player.Run(RunState.ToBossPosition, null, CharActivities.Boss.PlayerPositions[_player.OriginalPartyIndex], 0.09f);
		}
		
		public void SwitchPlayControlType( PlayControlType curPlayControlType )
		{
			_curPlayControlType = curPlayControlType;
		}
				
		/// <summary>
		/// Swipe detection for switching the selected character; a press inside the change area
		/// arms it and the release decides. Returns true only on the release of an armed swipe,
		/// even one too short to switch, and UpdateTouchInStageMode uses that to skip tap targeting
		/// that frame.
		/// </summary>
		protected virtual bool ChangeSelectCharacter()
		{
			//	移動の開始を検出
			if( Input.GetMouseButtonDown( 0 ) )
			{
				Vector2	mousePosition = Input.mousePosition;
				if( UIBattle.Instance.IsPointInCheackAreaChangePlayer( mousePosition ) )
				{
					_touchSelector = 1;
					_touchSelectedPos = mousePosition;
				}
			}
			
			//	移動の終了を検出
			if( Input.GetMouseButtonUp( 0 ) && _touchSelector != -1)
			{
				Vector2				mousePosition = Input.mousePosition;
				TouchDirectionType	stype = TouchDirectionType.Up;
				// Positive means the finger moved up the screen; e.g. press at y=300 and release
				// at y=220 gives -80, which becomes 80 with direction Down, and 80 >= 50 switches
				// the character.
				float				dist = mousePosition.y - _touchSelectedPos.y;
				if( dist < 0 )
				{
					dist *= -1;
					stype = TouchDirectionType.Down;
				}
				if( dist >= _sqrMoveDistance )
					Squad.SwitchSelectedPlayer( stype );
				_touchSelector = -1;
				_touchSelectedPos = Vector2.zero;
				return true;			//	タッチ終了で値を返すように

			}
			else if( Input.GetMouseButtonUp( 0 ) )	//	変更エリア外でタッチが終了した場合
			{
				_touchSelector = -1;
				_touchSelectedPos = Vector2.zero;
				return false;
			}
			return false;
		}

		public virtual void			OnUpdate()
		{
			// The touch step runs before the input step so that a manual run started from the pad
			// this frame is seen by the input step's RunState and state checks.
			if( BattleManager.Instance.State == BattleState.Battle )
            {
				UpdateTouchByMode();
				UpdateInputByMode();
			}
		}

		public void			UpdateTouchByMode()
		{
			// PvP flags are checked first, so they take priority when raid or multiuser flags are
			// also set; the input step below uses the same order.
			if( Sharing.IsPvPMode || Sharing.IsPvPAIMode )
				UpdateTouchInPvPMode();
			else if( Sharing.IsRaidBattle )
				UpdateTouchInRaidMode();
			else if( Sharing.IsMultiuser )
				UpdateTouchTeamBattleMode();
			else
				UpdateTouchInStageMode();
		}

		/// <summary>
		/// In PvP the touch step only allows swipe character switching; there is no pad movement or
		/// tap targeting.
		/// </summary>
		public virtual void			UpdateTouchInPvPMode()
		{
			if( !Sharing.IsPvPAIMode && !Sharing.IsPvPMode )
				return;

			bool		isSelectedPlayer = Squad.IsSelectedPlayer( _player );

			if( isSelectedPlayer )
			{
				ChangeSelectCharacter();
			}
		}
		
		public virtual void			UpdateTouchInRaidMode()
		{
			if( !Sharing.IsRaidBattle )
				return;

			bool		isSelectedPlayer = Squad.IsSelectedPlayer( _player );

			if( isSelectedPlayer )
			{
				ChangeSelectCharacter();
			}
		}

		/// <summary>
		/// Team battle: the selected character moves with the pad and taps pick targets, but no
		/// swipe switching happens here.
		/// </summary>
		public virtual void			UpdateTouchTeamBattleMode()
		{
			if( !Sharing.IsMultiuser )
				return;

			bool		selected = Squad.IsSelectedPlayer( _player );
			
			if( selected )
			{	//	選択されたプレイヤーのみパッドで操作

				//	パッドの入力チェック

				UIFixedPad		pad = UIBattle.Instance.Pad;

				// Movement needs both a moved pad and CheckMoveEnableByTouch, which still allows
				// AttackAfterWait even when input is locked.
				if( pad.IsPadMoved() && CheckMoveEnableByTouch())
				{
					//	常時移動可能　キー応答のみ　0.25秒
					
					if( _player.CurrentState == PlayerState.AttackAfterWait &&
						(isAttackClicked || isAttackBtnPressed ) )
					{
						Vector3	playerDir = pad.Dir;
						// Turns the pad's 2D vector into the world XZ plane using only the
						// camera's yaw; with yaw 90, a pad pointing up (0,1) becomes world
						// (1,0,0).
						Quaternion	rotation = Quaternion.Euler( 0, OffsetFollowCamera.Instance.Transform.eulerAngles.y, 0 );
						playerDir = rotation * new Vector3( playerDir.x, 0, playerDir.y );

						_player.Transform.LookAt( _player.Transform.position + playerDir );
					}
					else
					{
						Quaternion	rotation = Quaternion.Euler( 0, OffsetFollowCamera.Instance.Transform.eulerAngles.y, 0 );
						Vector3	playerDir = pad.Dir;
						playerDir = rotation * new Vector3( playerDir.x, 0, playerDir.y );

						Vector3		direction = playerDir;

						// Checks that a point one pad vector ahead can be reached before starting
						// a short manual run to it.
						if( this._player.CheckMovePosition( this._player.Transform, this._player.Transform.position + playerDir ) )
						{
							_player.Run( RunState.Manual, null, _player.Transform.position + playerDir, 0.25f );

							// Moving by hand drops the automatic target when the player allows
							// target changes, so a new one is found after the run.
							if( _player.CheckChangeTargetEnableBase() )
								_player.SetTarget( null );
						}
						else
						{
							// When the move is blocked, the character still faces the pad
							// direction and switches to RunCollision, which the team input step
							// treats like manual running.
							_player.Transform.LookAt( _player.Transform.position + playerDir );

							//  壁にあたって実際に動いていないのでRunCollisionにして（この時トゥクトゥク発生）
							_player.ChangeState( PlayerState.RunCollision );
						}
					}
				}

				SelectTargetWithTouch();
			}
		}

		/// <summary>
		/// Stage mode: the selected character moves like in team battle and also takes swipes; a
		/// non-selected character may follow the selected one.
		/// </summary>
		public virtual	void		UpdateTouchInStageMode()
		{
			if( Sharing.IsPvPMode || Sharing.IsMultiuser || Sharing.IsRaidBattle )
				return;

			bool		isSelectedPlayer = Squad.IsSelectedPlayer( _player );
            if (isSelectedPlayer)
            {	//	選択されたプレイヤーのみパッドで操作

                //	パッドの入力チェック

                UIFixedPad pad = UIBattle.Instance.Pad;

                if (pad.IsPadMoved() && CheckMoveEnableByTouch())
                {
                    //	常時移動可能　キー応答のみ　0.25秒

                    if (_player.CurrentState == PlayerState.AttackAfterWait &&
                        (isAttackClicked || isAttackBtnPressed))
                    {
                        Vector3 playerDir = pad.Dir;
                        Quaternion rotation = Quaternion.Euler(0, OffsetFollowCamera.Instance.Transform.eulerAngles.y, 0);
                        playerDir = rotation * new Vector3(playerDir.x, 0, playerDir.y);

                        _player.Transform.LookAt(_player.Transform.position + playerDir);
                    }
                    else
                    {
                        Quaternion rotation = Quaternion.Euler(0, OffsetFollowCamera.Instance.Transform.eulerAngles.y, 0);
                        Vector3 playerDir = pad.Dir;
                        playerDir = rotation * new Vector3(playerDir.x, 0, playerDir.y);

                        Vector3 direction = playerDir;

                        if (this._player.CheckMovePosition(this._player.Transform, this._player.Transform.position + playerDir))
                        {
                            _player.Run(RunState.Manual, null, _player.Transform.position + playerDir, 0.25f);

                            if (_player.CheckChangeTargetEnableBase())
                                _player.SetTarget(null);
                        }
                        else
                        {
                            _player.Transform.LookAt(_player.Transform.position + playerDir);

                            //  壁にあたって実際に動いていないのでRunCollisionにして（この時トゥクトゥク発生）
                            _player.ChangeState(PlayerState.RunCollision);
                        }
                    }
                }

                // A swipe release this frame takes priority over tap targeting, so lifting the
                // finger after a swipe does not also pick a target.
                if (!ChangeSelectCharacter())
                {
                    SelectTargetWithTouch();
                }
            }
            else
            {
                UIFixedPad pad = UIBattle.Instance.Pad;

                // In cooperative play, others follow the selected character only while it is being
                // run by hand with the pad.
                if (Sharing.IsCooperative && pad.IsPadMoved() && Squad.SelectedPlayer.IsManualRun)
                {
                    if (_player.CheckChangeTargetEnableBase())
                        _player.SetTarget(null);

                    _player.MakePlayerRunToSelectedPlayer(Squad.SelectedPlayer);
                }
            }
        }

        public void					UpdateInputByMode()
		{
			if( Sharing.IsPvPMode || Sharing.IsPvPAIMode )
				UpdateInputInPvPMode();
			else if( Sharing.IsRaidBattle )
				UpdateInputInRaidMode();
			else if( Sharing.IsMultiuser )
				UpdateInputTeamBattleMode();
			else
				UpdateInputInStageMode();
		}

		/// <summary>
		/// Team battle input for the selected character only; it does nothing while running by hand
		/// or in RunCollision, so pad movement is not overridden.
		/// </summary>
		public virtual void			UpdateInputTeamBattleMode()
		{
			if( !Sharing.IsMultiuser )
				return;

			float		range = 0;
			bool		selected = Squad.IsSelectedPlayer( _player );
			bool		stateCheck = ( _player.RunState == RunState.Manual ||
									_player.CurrentState == PlayerState.RunCollision );

			if( stateCheck )
				return;

			if( _player.IsInputLocked )
				return;

			if( selected )
			{	//	選択されたプレイヤーのみ操作
				//	ターゲット索敵
				SkillUser		target = _player.Target;

				float			dist = 0;
				// Target priority is the current target, then the manual target, then a search;
				// without any target nothing happens this frame.
				if( target == null )
				{
					target = _player.ManualTarget;

					if( target == null )
					{
						if( !TargetingSystem.FindTargetInNormal( _player, out target ) )
							return;
					}
				}
			
				_player.SetTarget( target );
				_player.SetChangeTargetUI();

				UserBattleType	stype = UserBattleType.None;
				int				sindex = -1;
				//	攻撃、またはスキルに分岐
				if( SelectAttackOrSkill( out stype, out sindex ) == true )
				{

					// On failure the out distance is passed to MakePlayerRunToEnemy so the run
					// toward the target uses the value the range check measured.
					if( _player.IsTargetInAttackRange( out dist, stype, sindex ) )
					{
						if( CheckAttackEnable() )
							UseSkill( stype, sindex );
					}
					else if( CheckMoveEnable() )
					{
						_player.MakePlayerRunToEnemy( dist );
					}
				}
			}
		}
		
		/// <summary>
		/// Raid input: waits while running to the boss position and while the boss sleeps, appears
		/// or is dead, then attacks without any range check.
		/// </summary>
		public virtual void			UpdateInputInRaidMode()
		{
			if( !Sharing.IsRaidBattle )
				return;

			float		range = 0;
			bool		selected = Squad.IsSelectedPlayer( _player );

			if( _player.IsInputLocked )
				return;

			if( _player.RunState == RunState.ToBossPosition )
				return;

			if( CharActivities.Boss.IsSleeping || CharActivities.Boss.IsAppear )
				return;

			if( !CharActivities.IsBossAlive() )
				return;

			//	ターゲット索敵
			SkillUser		target = _player.Target;

			if( target == null )
				target = _player.ManualTarget;

			// With no target of its own the boss becomes the target.
			if( target == null )
            {
				if( CharActivities.IsBossAlive() )
					target = CharActivities.Boss;
				else
					return;
            }

			_player.SetTarget( target );

			if( target != null && CheckAttackEnable() )
				AttackOrSkillBasedOnCurrent();
		}

		/// <summary>
		/// Only runs with IsPvPMode set, so the IsPvPAIMode branch inside is reached only when both
		/// flags are set.
		/// </summary>
		public virtual void			UpdateInputInPvPMode()
		{
			if( !Sharing.IsPvPMode )
				return;

			RunAwayTimerUpdate();

			bool		runState = _player.CurrentState == PlayerState.Run;
			// While running, the countdown is refilled and nothing else is done, so backing away
			// can happen at most once per 15 seconds of non-running time.
			if( runState )
			{
				SetRunAwayTimer();
				return;
			}

			if( _player.IsInputLocked )
				return;

			float		range = 0;
			bool		selected = Squad.IsSelectedPlayer( _player );

			if( Sharing.IsPvPAIMode )
			{
				//	自キャラのみ当たり判定＋特殊効果チェック対象のため
				if( _player.IsPvPEnemy() )
				{
					//	ターゲットが無ければ取得（トグル操作で解除出来ない）
					SkillUser		target = _player.Target;

					if( target == null )
					{
						if( TargetingSystem.FindTargetInPvP( _player, out target ) )
							_player.SetTarget( target );
						else
							return;
					}

					UserBattleType	stype = UserBattleType.None;
					int				sindex = -1;
					//	攻撃、またはスキルを選択
					if( SelectAttackOrSkill( out stype, out sindex ) == true )
					{
						// Order of choices: back away if due and moving is allowed, else attack
						// when in range, else run toward the target.
						if( CheckRunAway( stype, sindex ) && CheckMoveEnable() )
						{
							Vector3				arrivedPosition = GetRunAwayArrivePosition( stype, sindex );
							_player.MakePlayerRunAway( arrivedPosition );
						}
						else if( _player.IsTargetInAttackRange( out range, stype, sindex ) )
						{
							if( CheckAttackEnable() )
								UseSkill( stype, sindex );
						}
						else if( CheckMoveEnable() )
							_player.MakePlayerRunToEnemy( range );
					}
				}
				else
				{
					//	ターゲットが無ければ取得（トグル操作で解除出来ない）
					SkillUser		target = _player.Target;

					//	Teamメンバーは自キャラがターゲットを承認してから
					//	Leaderがいない場合は自キャラの情報をコピー
					if( target == null && !_player.IsSelectedPlayer )
					{
						target = Squad.SelectedPlayer.Target;

						if( target == null )
							return;

						_player.SetTarget( target );
					}
					else if( target == null )
					{
						target = _player.ManualTarget;
						
						//	FindTargetInPvPへ処理を移動
						if( TargetingSystem.FindTargetInPvP( _player, out target ) )
						{
							_player.SetTarget( target );

							//	追加情報　自キャラをTargetにしたらLeaderのターゲットを変更
							if( _player.IsSelectedPlayer )
								this.Squad.SetTargetPartyPlayer();
						}
						else
							return;
					}
					
					// The hit effect and target UI are only updated for the selected character.
					if( selected )
					{
						SetAttakedEffectShow();
						_player.SetChangeTargetUI();
					}
					
					UserBattleType	stype = UserBattleType.None;
					int				sindex = -1;
					//	攻撃、またはスキルを選択
					if( SelectAttackOrSkill( out stype, out sindex ) == true )
					{
						// Unlike the AI branch, once backing away is due no attack or approach
						// happens this frame, even if moving is not allowed.
						if( CheckRunAway( stype, sindex ) )
						{
							if( CheckMoveEnable() )
							{
								Vector3				arrivedPosition = GetRunAwayArrivePosition( stype, sindex );
								_player.MakePlayerRunAway( arrivedPosition );
							}
						}
						else if( _player.IsTargetInAttackRange( out range, stype, sindex ) )
						{
							if( CheckAttackEnable() )
								UseSkill( stype, sindex );
						}
						else if( CheckMoveEnable() )
						{
							_player.MakePlayerRunToEnemy( range );
						}
					}
				}
			}
			else
			{
				//	プレイヤーがここに来る場合Enemyか？のチェック
				if( _player.IsPvPEnemy() )
					return;

				float		range2 = 0;
				//	自分のみだが、トグルによてこまめにリセットされてるので
				RunAwayTimerUpdate();

				//	ターゲットが無ければ取得（トグル操作で解除出来ない）
				SkillUser		target = _player.Target;

				//	Teamメンバーは自キャラがターゲットを承認してから
				//	Leaderがいない場合は自キャラの情報をコピー
				if( target == null && !_player.IsSelectedPlayer )
				{
					target = Squad.SelectedPlayer.Target;

					if( target == null )
						return;

					_player.SetTarget( target );
				}
				else if( target == null )
				{
					if( target == null )
						target = _player.ManualTarget;
					
					//	FindTargetInPvPへ処理を移動
					if( TargetingSystem.FindTargetInPvP( _player, out target ) )
					{
						_player.SetTarget( target );

						//	追加情報　自キャラをTargetにしたらLeaderのターゲットを変更
						if( _player.IsSelectedPlayer )
							this.Squad.SetTargetPartyPlayer();
					}
					else
						return;
				}
				
				if( selected )
				{
					SetAttakedEffectShow();
					_player.SetChangeTargetUI();
				}
				
				UserBattleType	stype = UserBattleType.None;
				int				sindex = -1;
				//	攻撃、またはスキルを選択
				if( SelectAttackOrSkill( out stype, out sindex ) == true )
				{
					if( CheckRunAway( stype, sindex ) && CheckMoveEnable() )
					{
						Vector3				arrivedPosition = GetRunAwayArrivePosition( stype, sindex );
						_player.MakePlayerRunAway( arrivedPosition );
					}
					else if( _player.IsTargetInAttackRange( out range2, stype, sindex ) )
					{
						if( CheckAttackEnable() )
							UseSkill( stype, sindex );
					}
					else if( CheckMoveEnable() )
					{
						_player.MakePlayerRunToEnemy( range2 );
					}
				}
			}
		}
		
		/// <summary>
		/// Stage input; running or blocked running refills the run-away countdown and skips the
		/// frame, as in PvP.
		/// </summary>
		public virtual void			UpdateInputInStageMode()
		{
			if( Sharing.IsPvPMode || Sharing.IsPvPAIMode || Sharing.IsMultiuser || Sharing.IsRaidBattle )
				return;
			
			//	移動中なら逃走タイマーをリセットして何もしない
			bool		runState = ( _player.CurrentState == PlayerState.Run || _player.CurrentState == PlayerState.RunCollision );

			if( runState )
			{
				SetRunAwayTimer();
				return;
			}

			RunAwayTimerUpdate();

			if( _player.IsInputLocked )
				return;

			//	ターゲット索敵
			SkillUser		target = _player.Target;

			//	協力クエストの場合はターゲットも情報を含めて
			if( Sharing.IsCooperative && target == null && !_player.IsSelectedPlayer )
			{
				target = Squad.SelectedPlayer.Target;

				if( target == null )
					return;

				_player.SetTarget( target );
			}
			else if( target == null )
			{
				if( target == null )
					target = _player.ManualTarget;

				// If no enemy is found, an infinity dungeon sends the character toward the portal;
				// otherwise it simply waits.
				if( TargetingSystem.FindTargetInNormal( _player, out target ) )
				{
					_player.SetTarget( target );

					//	協力クエストの場合はSET
					if( Sharing.IsCooperative && _player.IsSelectedPlayer )
						this.Squad.SetTargetPartyPlayer();
				}
				else
				{
					//	ターゲットが無くなり、無限ダンジョンだったらポータルへ進む
					if( Sharing.GetCurrentGamePlayMode() == GamePlayMode.InfinityDungeon )
					{
						if( BattleManager.Instance != null )
							_player.MakePlayerRunToPortal( BattleManager.Instance.GetInfinityPortalPos() );

						return;
					}

					return;
				}
			}
			else if( target.GetStatus( StatusType.Hitpoint ) <= 0 )
				_player.SetTarget( null );

			SetAttakedEffectShow();
			_player.SetChangeTargetUI();

			float			dist = 0;
			bool			selected = _player.IsSelectedPlayer;

			// Only the selected character can back away from a close target; the others only
			// attack or close in.
			if( selected )
			{
				UserBattleType	stype = UserBattleType.None;
				int				sindex = -1;
				//	攻撃、またはスキルに分岐
				if( SelectAttackOrSkill( out stype, out sindex ) == true )
				{
					if( CheckRunAway( stype, sindex ) && CheckMoveEnable() )
					{
						Vector3				arrivedPosition = GetRunAwayArrivePosition( stype, sindex );
						_player.MakePlayerRunAway( arrivedPosition );
					}
					else if( _player.IsTargetInAttackRange( out dist, stype, sindex ) )
					{
						if( CheckAttackEnable() )
							UseSkill( stype, sindex );
					}
					else if( CheckMoveEnable() )
					{
						_player.MakePlayerRunToEnemy( dist );
					}
				}
			}
			else
			{
				UserBattleType	stype = UserBattleType.None;
				int				sindex = -1;
				//	攻撃、またはスキルに分岐
				if( SelectAttackOrSkill( out stype, out sindex ) == true )
				{
					if( _player.IsTargetInAttackRange( out dist, stype, sindex ) )
					{
						if( CheckAttackEnable() )
							UseSkill( stype, sindex );
					}
					else if( CheckMoveEnable() )
					{
						_player.MakePlayerRunToEnemy( dist );
					}
				}
			}
		}
		
		/// <summary>
		/// Makes the given unit the target and faces it. When that leaves no target, a new one is
		/// searched for in individual mode, or outside it only for the selected character. The
		/// selected own-side character also updates the target UI and, in cooperative play, shares
		/// the target with the squad.
		/// </summary>
		public void					CheckTargetPresentAndLookAtTarget( SkillUser unit )
		{
			// Does nothing at all when target changes are not allowed, not even turning.
			if (!_player.CheckChangeTargetEnableBase())
				return;
			
			SkillUser		curTarget = unit;

			_player.SetTarget( unit );
			if( _player.Target == null )
			{
				if( Sharing.IsIndividual )
				{
					if( TargetingSystem.FindTargetInNormal( _player, out curTarget ) )
					{
						_player.SetTarget( curTarget );
                    }
                }
                else if (_player.IsSelectedPlayer)
				{
					if( TargetingSystem.FindTargetInNormal( _player, out curTarget ) )
					{
						_player.SetTarget( curTarget );
                       
                    }
                }
			}

			_player.OnLookTarget();

			if( _player.IsSelectedPlayer && !_player.IsPvPEnemy() )
			{
				_player.SetChangeTargetUI();

				if( Sharing.IsCooperative )
					Squad.SetTargetPartyPlayer();
			}
		}
		
		/// <summary>
		/// Backing away needs all three: the countdown has ended, a ranged weapon is held, and the
		/// target is inside the close limit of the chosen skill or attack.
		/// </summary>
		public bool					CheckRunAway( UserBattleType type, int index )
		{
			if( IsCheckRunAwayTime() && IsCheckWeaponTypeToRunAway() && IsCheckDistanceToEnmey( type, index ) )
				return ( true );

			return ( false );
		}
		
		public void					SetRunAwayTimer()
		{
			_curRunAwayTime = _runAwayDealyTime;
		}
		
		public void					RunAwayTimerUpdate()
		{
			_curRunAwayTime -= Time.deltaTime;
		}
		
		/// <summary>
		/// Clamps the countdown at zero, so a long idle time reads as zero, not a large negative
		/// value; at 60 frames per second a full 15-second refill ends after about 900 non-running
		/// frames.
		/// </summary>
		public bool					IsCheckRunAwayTime()
		{
			if( _curRunAwayTime <= 0 )
				_curRunAwayTime = 0;

			if( _curRunAwayTime == 0 )
				return ( true );

			return ( false );
		}
		
		public bool					IsCheckWeaponTypeToRunAway()
		{
			// Only Gun, MagicGun, Staff and Broom count as weapons that back away.
			if( _player.Self.GetCurrentWeaponType() == WeaponType.Gun || 
				_player.Self.GetCurrentWeaponType() == WeaponType.MagicGun ||
				_player.Self.GetCurrentWeaponType() == WeaponType.Staff ||
				_player.Self.GetCurrentWeaponType() == WeaponType.Broom)
				return ( true );

			return ( false );
		}
		
		public bool					IsCheckDistanceToEnmey( UserBattleType type, int index )
		{
			SkillUser	target = _player.Target;

			if( target == null )
				return ( false );

			// Squared distance and squared range are compared so no square root is needed.
			float		dist = ( _player.Transform.position - target.Transform.position ).sqrMagnitude;
			float		AttackArea = _player.Skills.GetSkillOrAttackToTypeToIndex( type,  index ).Range;
			AttackArea *= AttackArea;

			if( AttackArea * _runAwaryCondition > dist )
				return ( true );

			return ( false );
		}
		
		/// <summary>
		/// Finds where to back away to: along the line from target to character, a distance of
		/// range plus current distance beyond the character. With range 10 and the target 4 away,
		/// the point is 14 past the character, so 18 from the target. Returns the character's own
		/// position when there is no target.
		/// </summary>
		public Vector3				GetRunAwayArrivePosition( UserBattleType type, int index )
		{
			SkillUser	target = _player.Target;

			if( target == null )
				return ( _player.Transform.position );
			
			Vector3		normal = ( _player.Transform.position - target.Transform.position ).normalized;
			float		AttackArea = _player.Skills.GetSkillOrAttackToTypeToIndex( type, index ).Range;
			float		targetRadius = target.NavAgent.radius;

			float		length = AttackArea + ( _player.Transform.position - target.Transform.position ).magnitude;
			
			Vector3		prevCalc = normal * length + _player.Transform.position;

			NavMeshHit	hit;
			// NavMeshAgent.Raycast is true when the straight path from the agent to the point is
			// blocked on the NavMesh, so only a blocked path starts the search below.
			bool		navmeshRay = 
				_player.NavAgent.Raycast( prevCalc, out hit );

			if( navmeshRay )
			{
				// Search turns around the character's forward direction in 10 degree steps,
				// starting at 100 degrees and wrapping from 350 back to 10, keeping the length.
				int			js = 0;
				int			rotationStep = 9;

				while( true )
				{
					++ js;
					++rotationStep;

					if( rotationStep >= 36 )
						rotationStep = 1;

					Quaternion	quat = Quaternion.AngleAxis( rotationStep * 10, Vector3.up );
					
					Vector3		vec = quat * _player.Transform.forward;
					Vector3		calc = vec.normalized * length + _player.Transform.position;

					NavMeshHit	hit2;
					bool		calcRaycast = _player.NavAgent.Raycast( calc, out hit2 );
					if( !calcRaycast )
					{
						prevCalc = calc;
						break;
					}
					else if( js > 36 )
					{
						prevCalc = _player.Transform.position;
						break;
					}
				}
			}

			return ( prevCalc );
		}

		/// <summary>
		/// Only chooses, without using anything: reports the skill or attack to use and its index.
		/// A reserved skill or attack is reported as it is; otherwise a skill is tried, then attack
		/// 0. Returns false only when skills give nothing and attacking is forbidden.
		/// </summary>
		public bool					SelectAttackOrSkill( out UserBattleType type, out int index )
		{
			type = UserBattleType.None;
			index = -1;

			PlayerState	playerState = PlayerState.Attack;

			if( !_player.SkillsReserved )
			{
				//	Skillの使用可能チェックを上から入れ替える
				bool	did = false;
				// When skills are forbidden, no skill slot is checked and only the attack fallback
				// remains.
				if( _player.DidForbidUseSkill() )
					did = false;
				else if( _player.IsStatusEffect() )
				{
					// With a status effect, skill slot 0 is tried first; otherwise slot 1 comes
					// first.
					did = SelectSkill1WhenUsable( out type, out index );

					if( !did )
						did = SelectSkill2WhenUsable( out type, out index );
				}
				else
				{
					did = SelectSkill2WhenUsable( out type, out index );

					if( !did )
						did = SelectSkill1WhenUsable( out type, out index );
				}
				
				if( !did && !_player.DidForbidAttack() )
				{
					type = UserBattleType.Attack;
					index = 0;
					return ( true );
				}

				return ( did );
			}
			else
			{
				type = _player.IsAttack ? UserBattleType.Attack : UserBattleType.Skill;

				if( type == UserBattleType.Attack )
					index = _player.CurrentAttackIndex;
				else
					index = _player.CurrentSkillIndex;

				return ( true );
			}
		}
		
		/// <summary>
		/// Used by raid input: starts a skill or attack if none is reserved, faces the target, and
		/// enters the matching state.
		/// </summary>
		public void					AttackOrSkillBasedOnCurrent()
		{
			PlayerState	playerState = PlayerState.Attack;

			if( !_player.SkillsReserved )
				ChooseAISkill();

			playerState = _player.IsAttackOrSkill();

			CheckTargetPresentAndLookAtTarget( _player.Target );

			_player.ChangeState( playerState );

			ClearNextAttackFlag();
		}

		private void				ChooseAISkill()
		{
			ChooseAISkillDetail();
		}
		
		/// <summary>
		/// Same priority as SelectAttackOrSkill, but it uses the skill at once; returns true only
		/// when a skill was used, so the attack fallback still returns false.
		/// </summary>
		public bool					ChooseAISkillDetail()
		{
			bool	did = false;

			//	Skillの使用可能チェックを上から入れ替える
			if( _player.DidForbidUseSkill() )
				did = false;
			else if( _player.IsStatusEffect() )
			{
				did = ChooseSkill1WhenUsable();

				if( !did )
					did = ChooseSkill2WhenUsable();
			}
			else
			{
				did = ChooseSkill2WhenUsable();

				if( !did )
					did = ChooseSkill1WhenUsable();
			}

			if( !did && !_player.DidForbidAttack() )
				_player.UseSkill( UserBattleType.Attack, 0 );

			return ( did );
		}

		private bool			ChooseExtraSkill()
		{
			_player.UseSkill( UserBattleType.Skill, 2 );
			return ( true );
		}

		private bool			ChooseSkill1WhenUsable()
		{
			if( _player.IsSkillUsable( 0 ) )
			{
				Player.UseSkill( UserBattleType.Skill, 0 );

				return ( true );
			}

			return ( false );
		}

		private bool			ChooseSkill2WhenUsable()
		{
			if( _player.IsSkillUsable( 1 ) )
			{
				_player.UseSkill( UserBattleType.Skill, 1 );
		
				return ( true );
			}
			
			return ( false );
		}
		
		private bool			SelectSkill1WhenUsable( out UserBattleType type, out int index )
		{
			type = UserBattleType.None;
			index = -1;
			if( _player.IsSkillUsable( 0 ) )
			{
				type = UserBattleType.Skill;
				index = 0;
				return ( true );
			}

			return ( false );
		}

		private bool			SelectSkill2WhenUsable( out UserBattleType type, out int index )
		{
			type = UserBattleType.None;
			index = -1;
			if( _player.IsSkillUsable( 1 ) )
			{
				type = UserBattleType.Skill;
				index = 1;
				return ( true );
			}
			
			return ( false );
		}

		/// <summary>
		/// Does nothing when BattleManager's time scale check fails; a reserved skill or attack is
		/// not issued again, but the state is still set from the player.
		/// </summary>
		private void				UseSkill( UserBattleType type, int index )
		{
			if( BattleManager.Instance != null && !BattleManager.Instance.CheckTimeScale() )
				return;

			PlayerState	playerState = PlayerState.Attack;

			if( !_player.SkillsReserved )
				_player.UseSkill( type, index );

			playerState = _player.IsAttackOrSkill();

			CheckTargetPresentAndLookAtTarget( _player.Target );
			
			_player.ChangeState( playerState );

			ClearNextAttackFlag();
		}
		
		/// <summary>
		/// Shows the area of the skill's floor attack for the pressed button; skills without such
		/// an effect show nothing.
		/// </summary>
		public virtual void			PreViewSkillRangeStart( int inputIndex )
		{
			SkillBounds			skillbounds;
			float				offsetArea = 0;
			Vector2				harfSize;
			Vector3				playerCenter, center;
			SkillUser			target;
			string				particleName;
			
			if( !CalcSkillRange( inputIndex, out skillbounds, out offsetArea, out harfSize, out playerCenter, out center, out target, out particleName ) )
				return;

			Squad.SetSkillRange( inputIndex, skillbounds.Type, particleName, 
										center, offsetArea, harfSize, true );
		}

		public virtual void			PreViewSkillRangeEnd( int skillIndex )
		{
			// Hides the preview; the button index is not used.
			Squad.SetSkillRange( 0, SkillBoundsType.Circle, string.Empty, Vector3.zero, 0f, Vector2.zero, false );
		}
		
		/// <summary>
		/// Looks up the skill behind a button index and takes the first SEPAttackFloor in its list.
		/// Fills the circle radius or the rectangle's half size and the bounds offset.
		/// Non-targeting areas are centred on the character, and a circle is shifted by the offset
		/// turned into the character's local frame. Targeting areas are centred on a target in a
		/// 100 degree arc, or at the skill range straight ahead. Returns false when there is no
		/// floor effect.
		/// </summary>
		private bool				CalcSkillRange( int inputIndex,
													out SkillBounds skillbounds, out float radius, 
													out Vector2 harfSize, out Vector3 Offset, 
													out Vector3 center, out SkillUser target, out string particleName )
		{
			skillbounds = null;
			radius = 0;
			Offset = Vector3.zero;
			harfSize = Vector2.zero;
			center = Vector3.zero;
			target = null;
			particleName = string.Empty;

			int			skillIndex = _player.Skills.GetSkillInfoForSkillWithIndex( inputIndex ).Index;
			PlayingSkill	skill = _player.GetSkill( skillIndex );
			SEPAttackFloor		attribute = null;
			for( int i = 0; i < skill.Players.Length; ++i )
			{
				attribute = skill.Players[ i ] as SEPAttackFloor;
				if( attribute != null )
					break;
			}

			if( attribute == null )
				return ( false );

			skillbounds = attribute.Definition.Bounds;
			particleName = attribute.Definition.ParticleName;

			Offset = skillbounds.Offset;
			
			if( skillbounds.Type == SkillBoundsType.Circle )
			{
				// The as-casts assume the bounds Type matches the bounds subclass.
				SkillBoundsCircle	sbc = skillbounds as SkillBoundsCircle;
				radius = sbc.Radius;
			}
			else if( skillbounds.Type == SkillBoundsType.Rectangle )
			{
				SkillBoundsRect		sbr = skillbounds as SkillBoundsRect;
				harfSize = sbr.HarfSize;
			}
			
			if( !attribute.Definition.IsTargeting )
			{
				if( skillbounds.Type == SkillBoundsType.Circle )
					center = _player.Transform.position + _player.Transform.TransformDirection( Offset );
				else if( skillbounds.Type == SkillBoundsType.Rectangle )
					center = _player.Transform.position;
				else if( skillbounds.Type == SkillBoundsType.Arc )
					center = _player.Transform.position;
			}
			else if( attribute.Definition.IsTargeting )
			{
				SetFindTargetRange( _player.Transform.position, _player.Transform.rotation, skill.Definition.Range );
				target = FindTargetToRange();

				if( target != null )
					center = target.Transform.position;
				else
					center = _player.Transform.position + ( _player.Transform.forward * skill.Definition.Range );
			}

			return ( true );
		}

		/// <summary>
		/// Arc of 100 degrees around the facing, with the skill range as radius.
		/// </summary>
		private void				SetFindTargetRange( Vector3 center, Quaternion ratotion, float radius )
		{
			//	プレイヤーの向きを中心に100°の扇形範囲を設定する。
			_findTargetRange.Angle = 100.0f;
			_findTargetRange.CalcBounds( center, ratotion );
			_findTargetRange.Radius = radius;
		}

		/// <summary>
		/// In raid battles the boss is always chosen. Otherwise the current target is kept if it is
		/// inside the arc, else the nearest enemy inside it is picked by squared distance, e.g.
		/// enemies at 3 and 5 give 9 against 25 and the first wins. Returns null when nothing is in
		/// the arc.
		/// </summary>
		private SkillUser			FindTargetToRange()
		{
			SkillUser	unit = _player.Target;
			float		distance = 0;

			if( Sharing.IsRaidBattle && CharActivities.Boss != null )
			{
				unit = CharActivities.Boss;
				return ( unit );
			}
			
			if(unit != null )
			{
				// A unit's NavAgent radius widens the test so its edge counts, with zero when it
				// has no NavAgent.
				if( _findTargetRange.IsInBounds( unit.Transform.position, null != unit.NavAgent ? unit.NavAgent.radius : 0.0f ) )
					return ( unit );
				else
					unit = null;
			}

			List<SkillUser>			Enemys = CharActivities.GetOppositiveForces( _player );
			List<SkillUser>			EnemysTargetInRange = new List<SkillUser>();

			for( int i = 0; i < Enemys.Count; ++i )
			{
				if( _findTargetRange.IsInBounds( Enemys[i].Transform.position,  null != Enemys[i].NavAgent ? Enemys[i].NavAgent.radius : 0.0f ) )
					EnemysTargetInRange.Add( Enemys[i] );
			}

			if( EnemysTargetInRange.Count > 0 )
			{
				unit = EnemysTargetInRange[ 0 ];
				distance = ( unit.Transform.position - _player.Transform.position ).sqrMagnitude;

				for( int i = 1; i < EnemysTargetInRange.Count; ++i )
				{
					float	sqrDistance = ( EnemysTargetInRange[ i ].Transform.position - _player.Transform.position ).sqrMagnitude;
 					if(  distance > sqrDistance )
					{
						unit = EnemysTargetInRange[ i ];
						distance = sqrDistance;
					}
				}
			}

			return ( unit );
		}

		public	void				ClearNextAttackFlag()
		{
			isAttackClicked = false;
			isAttackBtnPressed = false;
		}
		
		/// <summary>
		/// Chains the next hit of a combo and returns true when a hit was started. Fails while an
		/// attack is playing, while attacking is not allowed, and in team battle for characters not
		/// owned by this client.
		/// </summary>
		public	virtual	bool		ChooseNextAttack()
		{
			if( _player.IsAttack )
				return ( false );
			
			//	移動中無敵　CancelAttack中
			if( !CheckAttackEnable() )
				return ( false );

			if( Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle )
			{
				if( _player.Self != Sharing.MyPlayerSelf )
					return ( false );
			}

			if( _player.IsSelectedPlayer )
			{
				UIFixedPad		pad = UIBattle.Instance.Pad;

				//	動かしてる時
				if( pad.IsPadMoved() && !isAttackClicked && !isAttackBtnPressed )
				{
					return ( false );
				}

				bool			actionCheck = false;

				if( isAttackClicked || isAttackBtnPressed )
					actionCheck = true;

				if( actionCheck )
				{
					CheckTargetPresentAndLookAtTarget( _player.Target );
					
					// A requested chain wraps: with 3 attacks and current index 2, index 3 is past
					// the end so attack 0 starts.
					int			index = _player.CurrentAttackIndex + 1;

					if( index < _player.Skills.GetAttackArray().Length )
					{
						_player.UseSkill( UserBattleType.Attack, index );
					}
					else					//	先頭攻撃へJump
					{
						_player.UseSkill( UserBattleType.Attack, 0 );
					}
					ClearNextAttackFlag();

					return ( true );
				}
				
				//	プレイヤー操作ここまで
			}
			
			// Without a request, chaining happens only toward the next index that exists and only
			// when the target is in its range; it never wraps.
			if( _player.Target != null || _player.ManualTarget != null  )
			{
				int			index = _player.CurrentAttackIndex + 1;
				
				if( index >= _player.Skills.GetAttackArray().Length )
					return ( false );

				float		range;
				
				if( _player.IsTargetInAttackRange( out range, UserBattleType.Attack, index ) )
				{
					_player.UseSkill( UserBattleType.Attack, index );

					ClearNextAttackFlag();

					return ( true );
				}
			}

			return ( false );
		}

		public virtual void			OnClickAttackBtn() 
		{
			if( BattleManager.Instance.State != BattleState.Battle )
				return ;
			
			//	チュートリアルを開始する瞬間フライングして攻撃
			if( Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial )
				BattleManager.Instance.SetNextStateFlagForTutorial( TutorialStateInGamePlayer.WaitAttackClick, true );

			if( !CheckAttackEnable() )
				return;

			isAttackClicked = true;

			ClearNextAttackFlag();

			CheckTargetPresentAndLookAtTarget( _player.Target );

			_player.UseSkill( UserBattleType.Attack, 0 );

			_player.ChangeState( PlayerState.Attack );
		}


		/// <summary>
		/// Long press. The pressed flag is set first; when input is locked no attack starts, but
		/// the flag stays for the pad handling and ChooseNextAttack to use.
		/// </summary>
		public virtual void			OnPressAttackBtn() 
		{
			if( BattleManager.Instance.State != BattleState.Battle )
				return ;

			if( !CheckAttackEnable() )
				return;

			isAttackBtnPressed = true;

			if( !_player.IsInputLocked )
			{
				ClearNextAttackFlag();

				CheckTargetPresentAndLookAtTarget( _player.Target );

				_player.UseSkill( UserBattleType.Attack, 0 );

				_player.ChangeState( PlayerState.Attack );
			}
		}

		//	Update中の移動チェック　移動入力遅延のためPlayerステートに依存した移動禁止チェック（硬直したモーション同士は移動可能に）
		public bool CheckMoveEnableByTouch()
		{
			bool		check = true;
			// Locked input blocks moving except in AttackAfterWait; a restraint affliction blocks
			// moving in every case.
			if( _player.IsInputLocked )
			{
				check = false;

				if( _player.CurrentState == PlayerState.AttackAfterWait )
					check = true;
			}

			if( _player.OnIsStatusChanged( StatusChangerType.RestrainAffliction ) )
				check = false;

			return check;
		}

		public bool					CheckMoveEnable()
        {
			return ( _player.CheckMoveEnableBase() );
		}
		public bool					CheckAttackEnable()
        {
			return ( _player.CheckAttackEnableBase() );
		}
		public bool					CheckSkillEnable()
		{
			return ( _player.CheckSkillEnableBase() );
		}
		/// <summary>
		/// Boss presence is checked first, so a boss battle uses the raid rules even in a tutorial.
		/// </summary>
		public void					OnSkillButton( int index )
		{
			if( CharActivities.IsThereBoss() )
				OnSkillButtonInRaidMode( index );
			else if( Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial )
				OnSkillButtonInTutorial( index );
			else
				OnSkillButtonInStageMode( index );
		}

		private void				OnSkillButtonInRaidMode( int index )
		{
			if( !CharActivities.IsThereBoss() )
				return;

			bool		disableCheck = true;
			bool		stateCheck = true;
			
			// An extra skill needs the character alive and free of Stun, StunAffliction,
			// FreezeAffliction and SilenceAffliction, plus the squad's permission.
			if( SkillsInfo.IsExtraSkill( index ) )
			{
				SkillUser	check = _player;

				if( check.GetPureStatus( StatusType.Hitpoint ) <= 0 )
					stateCheck = false;

				if( check.getIsStatusChanged( StatusChangerType.Stun ) )
					stateCheck = false;
				
				if( check.getIsStatusChanged( StatusChangerType.StunAffliction ) )
					stateCheck = false;
				
				if( check.getIsStatusChanged( StatusChangerType.FreezeAffliction ) )
					stateCheck = false;
				
				if( check.getIsStatusChanged( StatusChangerType.SilenceAffliction ) )
					stateCheck = false;
			
				disableCheck = _squad.CanExtraSkillUse();
			}
			else
			{
				// A normal skill only needs the character alive and the player's skill check.
				stateCheck = _player.GetPureStatus( StatusType.Hitpoint ) > 0;
				disableCheck = CheckSkillEnable();
			}

			if( stateCheck && disableCheck )
			{
				// Input is locked before the skill starts, so auto input and movement checks wait
				// while it plays.
				_player.IsInputLocked = true;
				_player.UseSkill( UserBattleType.Skill, index );
				_player.ChangeState( PlayerState.UseSkill );
			}
		}
		
		private void				OnSkillButtonInStageMode( int index )
		{
			bool		disableCheck = true;
			bool		stateCheck = true;
			
			if( SkillsInfo.IsExtraSkill( index ) )
			{
				SkillUser	check = _player;

				if( check.GetPureStatus( StatusType.Hitpoint ) <= 0 )
					stateCheck = false;

				if( check.getIsStatusChanged( StatusChangerType.Stun ) )
					stateCheck = false;
				
				if( check.getIsStatusChanged( StatusChangerType.StunAffliction ) )
					stateCheck = false;
				
				if( check.getIsStatusChanged( StatusChangerType.FreezeAffliction ) )
					stateCheck = false;
				
				if( check.getIsStatusChanged( StatusChangerType.SilenceAffliction ) )
					stateCheck = false;
			
				disableCheck = _squad.CanExtraSkillUse();
			}
			else
			{
				stateCheck = _player.GetPureStatus( StatusType.Hitpoint ) > 0;
				// Stage mode also rejects a normal skill while Stunned or already in UseSkill, and
				// faces the target before using it.
				disableCheck = CheckSkillEnable() && _player.CurrentState != PlayerState.Stunned && _player.CurrentState != PlayerState.UseSkill;
			}

			if( stateCheck && disableCheck )
			{
				CheckTargetPresentAndLookAtTarget( _player.Target );
				_player.IsInputLocked = true;
				_player.UseSkill( UserBattleType.Skill, index );
				_player.ChangeState( PlayerState.UseSkill );
			}
		}

		private void				OnSkillButtonInTutorial( int index )
		{
			bool				stateCheck = true;
			
			// In a tutorial no enable checks apply. When the time scale check fails, only button 2
			// during the WaitExSkillClick step gets through, and it advances the tutorial.
			if( !BattleManager.Instance.CheckTimeScale() )
			{
				stateCheck = false;
				if( Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial )
				{
					if( index == 2 &&
						BattleManager.Instance.TutorialController.CurrentState == TutorialStateInGamePlayer.WaitExSkillClick )
					{
						BattleManager.Instance.SetNextStateFlagForTutorial( TutorialStateInGamePlayer.WaitExSkillClick, true );
						stateCheck = true;
					}
				}
			}

			if( !stateCheck )
				return;

			CheckTargetPresentAndLookAtTarget( _player.Target );
			_player.IsInputLocked = true;
			_player.UseSkill( UserBattleType.Skill, index );
			_player.ChangeState( PlayerState.UseSkill );
		}

		//	ボスバトル開始時にLeaderマークを消してAvoidをOFFにする
		public void					OnBossBattleStarted()
		{
			CallUIShowLeaderMark( false );
			CallUIOnAvoid( false );
		}
		
		//	CharActivitiesに「全員のプレイヤーキャラが中心を向いてください」と指示を出したら実際に中心を向くように
		public void					SetPlayerLookAtCenter()
		{
			_player.SetPlayerLookAtCenter();
		}
		
		//	ボスが発生した際に出現アニメを見終わってからAnimationStateをIdleにしたりStopしたりするように
		public void					DidAllPlayerConfirmBoss()
		{
			_player.OnBossAppeared();
		}

		//	タッチした位置のユニットをRaycastで探してターゲットにする
		public bool					SelectTargetWithTouch()
		{
			//	タッチ情報を共通部分に
			TouchHelper		helper = TouchHelper.Instance;

			//	ターゲット変更出来ない状態ならそのまま終了
			if( !_player.CheckChangeTargetEnableBase() )
				return ( false );

			// SelectFirst must report a touch before any ray is cast from the touch position.
			if( helper.SelectFirst() == true )
			{
				Ray		ray = OffsetFollowCamera.Instance.Camera.ScreenPointToRay( helper.SelectedPosition );
				RaycastHit	hit = new RaycastHit();
				
				if( Physics.Raycast( ray, out hit, Mathf.Infinity, TargetingLayerMask ) )
				{

					SkillUser	target = null;
					// Enemy is looked up on the hit collider's parent transform, while Player is
					// looked up on the root transform.
					Enemy		enemy = hit.collider.GetComponent<Transform>().parent.GetComponent<Enemy>();

					if( enemy != null && !enemy.IsDead && !enemy.IsUpdateDelayed && !enemy.IsIgnoreTargetting )
					{
						target = enemy;
					}
					else
					{
						Player		player;
						player = hit.collider.GetComponent<Transform>().root.GetComponent<Player>();
						if( player != null && !player.IsDead )
						{
							// Hitting one of CharActivities.Players returns false without changing
							// the target, so own-side characters cannot be selected.
							for( int i = 0; i < CharActivities.Players.Count; ++i )
							{
								if( CharActivities.Players[ i ] == player )
									return ( false );
							}
							target = player;
						}
					}
					
					// A hit on a dead, delayed or untargetable unit passes null here and clears
					// the current target.
					_player.SetTarget( target );
					_player.SetChangeTargetUI();

					//	ターゲットが変更されたらパーティーに通知
					if( Sharing.IsCooperative )
						Squad.SetTargetPartyPlayer();
					
					if( null != target )
						return ( true );
				}
			}
			
			return ( false );
		}


		public void					CallUIOnDead()
		{
			if( UIController != null )
				UIController.OnDead();
		}
		
		public void					CallUISkillButtonInteractionAll( bool setValue )
		{	//	Teamでも良くなった
			// PvP never touches the skill button interaction from here.
			if( Sharing.IsPvPMode )
				return;

			if( UIController != null )
				UIController.SetSkillButtonInteractionAll( setValue );
		}
		
		public void					CallUIOnAlive()
		{
			if( UIController != null )
				UIController.OnAlive();
		}
		
		public void					CallUISkillButtonOnUseSkill( int buttonIndex, float coolTime )
		{
			// Enemy-side characters have no skill buttons to update.
			if( _player.IsPvPEnemy() )
				return;
				
			if( UIController != null )
				UIController.SetSkillButtonOnUseSkill( buttonIndex, coolTime );
		}
		
		public void					CallUISetHPGaugeMaximum( int maxHitpoint )
		{
			if( UIController != null )
				UIController.SetHPGaugeMaximum( maxHitpoint );
		}
		
		public bool					CallUILoad( Player player, int skillControllerIndex )
		{
			if( UIController != null )
				return ( UIController.Load( player, skillControllerIndex ) );

			return ( false );
		}
		
		public void					CallUIOnDamage()
		{
			if( UIController != null )
				UIController.OnDamage();

			// Damage also shakes this controller's panel through the squad, even without a UI
			// controller.
			Squad.StartPlayerControllerShake( this );
		}
		
		public void					RemoveStatusChangerToTarget( StatusChangerType type )
		{
			UIBattle.Instance.RemoveStatusChangerToTarget( type );
		}
		
		public void					CallUIAddStatusChanger( StatusChangerType type, float leftTime, bool isPersistent )
		{
			if( UIController != null )
				UIController.AddStatusChanger( type, leftTime, isPersistent );
		}
		
		public void					CallUIRemoveStatusChanger( StatusChangerType type )
		{
			if( UIController != null )
				UIController.RemoveStatusChanger( type );
		}
		
		public void					CallUISetSkillButtonMove( int buttonIndex, bool isAppear )
		{
			if( UIController != null )
				UIController.SetSkillButtonMove( buttonIndex, isAppear );
		}
		
		public void					ChangeTargetForTargetHPGauge( SkillUser target )
		{
			UIBattle.Instance.ChangeTargetForTargetHPGauge( target );
		}
		
		public void					ShowTargetHPGauge( bool isShow )
		{
			UIBattle.Instance.ShowTargetHPGauge( isShow );
		}
		
		public void					CallUISetHPGaugeRatio( float ratio )
		{
			if( UIController != null )
				UIController.SetHPGaugeRatio( ratio );
		}
		
		public void					CallUIShowLeaderMark( bool isSelected )
		{
			if( UIController != null )
				UIController.ShowLeaderMark( isSelected );
		}
		
		public void					CallUIOnAvoid( bool bAvoid )
		{
			if( UIController != null )
				UIController.OnAvoid( false );
		}
		
		public void					CallUISetGlobalCoolTime( float coolTime )
		{
			// The shared cooldown display is only updated for own-side characters and never in
			// multiuser battles.
			if( UIController != null && !_player.IsPvPEnemy() && !Sharing.IsMultiuser )
				UIController.SetGlobalCoolTime( coolTime );
		}
		
		public void					SetAttakedEffectShow()
		{
			// The hit effect shows once HP is at or below 90%, e.g. a ratio of 0.85 shows it and
			// 0.95 hides it.
			if( _player.HpGauge.Ratio <= 0.9f )
				UIBattle.Instance.EnableAttackedEffectShow();
			else
				UIBattle.Instance.DisableAttackedEffectShow();
		}
		
		public void					ShowSkillFace( Sprite face1, Sprite face2 )
		{
			UIBattle.Instance.ShowSkillFace( face1, face2 );
		}
	};
};
