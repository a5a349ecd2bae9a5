/*
 * Positions and animates three player portrait controllers and their skill-button controllers on a
 * battle screen. Initialize stores the controllers, builds per-mode start angles and rotation
 * tables, and picks one per-frame delegate by play mode. The owner then calls
 * ShowUIPlayerAndUISkillController once and UpdateUIPlayerAndUISkillController every frame. In
 * stage-like and PvP modes each portrait rides a tilted circle whose angle comes from a
 * per-controller Timer2, while team modes pin portraits to recorded anchor positions. A switch
 * goes through CanSwitchSelectedPlayer and then SwitchSelectedPlayer, which starts the tweens;
 * their time-over callbacks shift the slot mapping and hide the outgoing skill controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{   
    public class UIPlayerManager
    {
        // Members ////////////////////////////////////////////////////////////////
        const float PlayerControllerRotationTime         = 0.5f;
        const float SkillControllerRotationTime          = 0.5f;
        const float PlayerControllerShakeDuraionTime     = 1.0f;
        const float PlayerControllerFlickerDuraionTime   = 1.0f;
        /// <summary>
        /// Supplied by Initialize; the loops run to _maxPlayerCount (3), and the skill code indexes
        /// entries 0, 1 and 2 directly, so both arrays need at least three entries when used.
        /// </summary>
        public UIPlayerController[] PlayerControllers    = null;
        public UISkillController[]  SkillControllers     = null;
        /// <summary>
        /// Start angles in radians per controller, read only on the very first position pass; every
        /// later pass reads that controller's angle tween instead.
        /// </summary>
        float[]   _playerControllerParameter             = new float[3];
        /// <summary>
        /// Selected controller index, kept in 0..2 by Mathf.Repeat in SwitchSelectedPlayer and
        /// overwritten from BattleManager by InitUpdate and by the team-battle frame update.
        /// </summary>
        int       _currentPlayerControllerNumber         = 0;
        /// <summary>
        /// First button angle of the incoming skill controller; it is the start value of the skill
        /// ring tween.
        /// </summary>
        float     _skillControllerParameter              = 0.0f;
        /// <summary>
        /// Anchored positions copied once from the team-battle layout transforms; stays null when
        /// Initialize got none.
        /// </summary>
        Vector2[] _playerControllersPosInTeamBattle      = null;
        /// <summary>
        /// Offsets added to the circle position outside PvP: the first for the selected portrait,
        /// the second for the other two.
        /// </summary>
        readonly Vector2 PlayerControllerOffset0         = new Vector2(108, 10);
        readonly Vector2 PlayerControllerOffset          = new Vector2(40, 0);
        bool      _isFirstPlayerControllerUp             = true;
        /// <summary>
        /// Gates UpdatePlayerControllerPosition: set by SwitchSelectedPlayer, cleared by
        /// StopPlayerController, and raised only briefly inside InitUpdate.
        /// </summary>
        bool      _doesMoveUpdate                        = false;
        bool      _isPvPPlayer                           = false;  
        /// <summary>
        /// Per-slot (start angle, end angle) pairs for a forward or a backward turn, filled by
        /// InitializePlayerControllerPivot; the list index is the slot, not the controller.
        /// </summary>
        List<Tuple<float, float>> _playerControllerForwardRotationPivot  = new List<Tuple<float, float>>();
        List<Tuple<float, float>> _playerControllerBackwardRotationPivot = new List<Tuple<float, float>>();
        /// <summary>
        /// Per-slot (start scale, end scale) pairs, used only for a forward turn.
        /// </summary>
        List<Tuple<float, float>> _playerControllerForwardRotationPivot2 = new List<Tuple<float, float>>();
        /// <summary>
        /// Latest circle position of each controller after tilting and centring; its z comes from
        /// the 3D tilt and decides draw order in SortUIPlayerController.
        /// </summary>
        Vector3[] _playerControllerPosition                              = new Vector3[3];
        /// <summary>
        /// Scratch list reused by every sort and cleared at its start.
        /// </summary>
        List<KeyValuePair<int, Vector3>> _playerControllerPositionList   = new List<KeyValuePair<int, Vector3>>();
        /// <summary>
        /// Indexed by controller: the first array yields the circle angle, the second the uniform
        /// scale during a turn.
        /// </summary>
        Timer2[]  _playerControllerTimers = new Timer2[3];
        Timer2[]  _playerControllerTimers2 = new Timer2[3];
        /// <summary>
        /// Only the sign is read: a positive value means a forward turn, a negative one a backward
        /// turn.
        /// </summary>
        float     _playerControllerMoveDelta = 0.16f;
        /// <summary>
        /// Either +1 or -1, added to the selected index on each switch; its sign is set together
        /// with the move directions.
        /// </summary>
        int       _playerControllerNumberDelta = 1;
        /// <summary>
        /// Slot-to-controller mapping: entry n is the controller in slot n. It shifts one step
        /// after each finished turn, so it changes only when the angle tweens end.
        /// </summary>
        int[]     _playerControllerNumbers = {0, 1, 2};
        /// <summary>
        /// Tween for the skill ring, from the incoming controller's first button angle to the start
        /// angle.
        /// </summary>
        Timer2    _skillControllerTimer = new Timer2();
        /// <summary>
        /// Its sign is always set opposite to the portrait direction by the paired switch methods;
        /// it is passed to InitPosition and tested in SwitchSelectedPlayer.
        /// </summary>
        float     _skillControllerMoveDelta = 0.16f;
        float     _skillControllerStepDelta = MathHelper.PI / 2;   
        /// <summary>
        /// Circle centres in anchored coordinates: one for non-PvP modes and two mirrored ones at x
        /// = 480 and x = -480 for the PvP sides.
        /// </summary>
        Vector3   _playerRotationCenter = new Vector3(-530, 211);
        Vector3   _playerRotationCenterInPvP = new Vector3(480, 230);
        Vector3   _pvpPlayerRotationCenterInPvP = new Vector3(-480, 230);
        /// <summary>
        /// Per-frame delegate chosen by play mode in Initialize; a mode that matches no case leaves
        /// it null, and then the frame update does nothing.
        /// </summary>
        Action    _onUpdate = null;       
        /// <summary>
        /// Angle in degrees where the front skill controller settles; each use converts it with
        /// Mathf.Deg2Rad, giving about 1.466 rad.
        /// </summary>
        float     _startAngle = 84;    
        GamePlayMode _playMode;
        int _maxPlayerCount = 3;
        UIBattle   _uiBattle = null;
        /// <summary>
        /// -1 lays out all three skill controllers on the first show; any other value lays out only
        /// that controller.
        /// </summary>
        int _selectedSkillControllerIndex = -1;
        /// <summary>
        /// Makes ShowUIPlayerAndUISkillController run its body only once.
        /// </summary>
        bool _isFirstUpdate = true;  
        /// <summary>
        /// Stays true until the first position pass has covered all three controllers.
        /// </summary>
        bool _isFirstPlayerControllerUpdate = true; 
        bool _isFirstPlayerControllerDown = true;
        bool _isFirstSkillControllerUpdate = true; 
        bool _doesSkillControllerShow = true;
        /// <summary>
        /// Shake state per controller: a flag read each frame, a timer that ends it, and the
        /// index-bound callback that timer fires.
        /// </summary>
        bool[] _doesPlayerControllerShake = new bool[3];
        Timer[] _playerControllerShakeTimer = new Timer[3];
        Action<System.Object>[] _stopPlayerControllerShakeFunctions = new Action<System.Object>[3];
        /// <summary>
        /// Flicker state per controller, with the same layout as the shake state.
        /// </summary>
        bool[] _doesPlayerControllerFlicker = new bool[3];
        Timer[] _playerControllerFlickerTimer = new Timer[3];
        Action<System.Object>[] _stopPlayerControllerFlickerFunctions = new Action<System.Object>[3];  
        // Main methods ////////////////////////////////////////////////////////////
        public void Initialize(UIBattle uiBattle, 
                               UIPlayerController[] playerControllers, 
                               UISkillController[] skillControllers, 
                               RectTransform[] playerControllersPosInTeamBattle, 
                               GamePlayMode playMode, 
                               bool isPvPPlayer = false)
        {                          
            // Skill controllers are optional. When they are absent, _doesSkillControllerShow is
            // false and the switch and PvP paths skip them, but the stage and team-battle frame
            // updates still call SkillControllers[i].Update().
            this.PlayerControllers = playerControllers;
            this.SkillControllers = skillControllers;
            
            if (this.SkillControllers == null)
            {
                _doesSkillControllerShow = false;
            }
            else 
            {
                _doesSkillControllerShow = true;
            }

            _playMode = playMode;
            _isPvPPlayer = isPvPPlayer;
            _uiBattle = uiBattle;
            // Stage, Tutorial, Raid and DailyDungeon share the circle update. TeamBattle and
            // InfinityDungeon first copy the anchor positions and then use the team-battle update.
            // PvP has its own circle update.
            switch (_playMode)
            {
            case GamePlayMode.Stage:
            case GamePlayMode.Tutorial:
                _onUpdate = UpdateInStageMode;
                break;
            case GamePlayMode.TeamBattle:
                InitializeForTeamBattle(playerControllersPosInTeamBattle);
                _onUpdate = UpdateInTeamBattleMode;
                break;
            case GamePlayMode.PvP:
                _onUpdate = UpdateInPvPMode;
                break;
            case GamePlayMode.Raid:
                _onUpdate = UpdateInStageMode;
                break;
            case GamePlayMode.DailyDungeon:
                _onUpdate = UpdateInStageMode;
                break;
            case GamePlayMode.InfinityDungeon:
                InitializeForTeamBattle(playerControllersPosInTeamBattle);
                _onUpdate = UpdateInTeamBattleMode; 
                break;
            }

            // The tweens are created before InitializePlayerControllers and before any position
            // pass reads them; the loop runs to _maxPlayerCount, not to PlayerControllers.Length.
            for (int i = 0; i < _maxPlayerCount; ++i)
            {
                _playerControllerTimers[i] = new Timer2();
                _playerControllerTimers2[i] = new Timer2();
            }
            
            InitializePlayerControllers();
        }
        /// <summary>
        /// Snapshots each transform's anchoredPosition once, so later layout changes to those
        /// transforms are not seen. A null array leaves the field null, yet the team-battle update
        /// indexes it every frame, so team modes need at least three transforms here.
        /// </summary>
        void InitializeForTeamBattle(RectTransform[] playerControllersPosInTeamBattle)
        {
            if (playerControllersPosInTeamBattle == null)
                return;

            _playerControllersPosInTeamBattle = new Vector2[playerControllersPosInTeamBattle.Length];
            for (int i = 0; i < playerControllersPosInTeamBattle.Length; ++i)
            {
                _playerControllersPosInTeamBattle[i] = playerControllersPosInTeamBattle[i].anchoredPosition;
            }   
        }
        /// <summary>
        /// Prepares each controller's status changers and fresh shake and flicker timers, then
        /// builds the rotation tables and binds the stop callbacks. With no controllers it returns
        /// at once, leaving the timers unset and the pivot lists empty.
        /// </summary>
        void InitializePlayerControllers()
        {   
            if (PlayerControllers == null)
                return;

            for (int i = 0; i < PlayerControllers.Length; ++i)
            {
                PlayerControllers[i].InitializePlayerStatusChangers();
                _playerControllerShakeTimer[i] = new Timer();
                _playerControllerFlickerTimer[i] = new Timer();
            }
            InitializePlayerControllerPivot();
            // Three fixed-index callbacks exist because the timer's time-over action receives only
            // a sender object, not a controller index.
            _stopPlayerControllerShakeFunctions[0] = StopPlayerControllerShake0;
            _stopPlayerControllerShakeFunctions[1] = StopPlayerControllerShake1;
            _stopPlayerControllerShakeFunctions[2] = StopPlayerControllerShake2;
            _stopPlayerControllerFlickerFunctions[0] = StopPlayerControllerFlicker0;
            _stopPlayerControllerFlickerFunctions[1] = StopPlayerControllerFlicker1;
            _stopPlayerControllerFlickerFunctions[2] = StopPlayerControllerFlicker2;
        }   
        
        /// <summary>
        /// Fills the tables by play mode. The lists are only appended to, so a repeated call adds
        /// entries after the first three, which are the only ones SwitchSelectedPlayer reads.
        /// TeamBattle and InfinityDungeon match no case and leave all three lists empty.
        /// </summary>
        void InitializePlayerControllerPivot()
        {
            switch (_playMode)
            {
            case GamePlayMode.Stage:
            case GamePlayMode.Raid:
            case GamePlayMode.DailyDungeon:
            case GamePlayMode.Tutorial:
            {
                // Stage-like start angles are controller 0 at PI/2, 1 at 0 and 2 at 3PI/2. A
                // forward turn moves slot 0 from PI/2 to 3PI/2, slot 1 from 0 to PI/2 and slot 2
                // from 3PI/2 to 2PI, so slot 1 ends where slot 0 began.
                _playerControllerParameter[0] = MathHelper.PI / 2;
                _playerControllerParameter[1] = 0;     
                _playerControllerParameter[2] = MathHelper.PI + MathHelper.PI / 2;   
                _playerControllerForwardRotationPivot.Add(new Tuple<float, float>(MathHelper.PI / 2, MathHelper.PI + MathHelper.PI / 2));
                _playerControllerForwardRotationPivot.Add(new Tuple<float, float>(0, MathHelper.PI / 2));                
                _playerControllerForwardRotationPivot.Add(new Tuple<float, float>(MathHelper.PI + MathHelper.PI / 2, 2 * MathHelper.PI));                
                // Backward turn: slot 0 from PI/2 to 0, slot 1 from 2PI to 3PI/2, slot 2 from
                // 3PI/2 to PI/2.
                _playerControllerBackwardRotationPivot.Add(new Tuple<float, float>(MathHelper.PI / 2, 0));                
                _playerControllerBackwardRotationPivot.Add(new Tuple<float, float>(2 * MathHelper.PI, MathHelper.PI + MathHelper.PI / 2));                
                _playerControllerBackwardRotationPivot.Add(new Tuple<float, float>(MathHelper.PI + MathHelper.PI / 2, MathHelper.PI / 2));                
                // Forward scales per slot: slot 0 shrinks from 1 to 0.6, slot 1 grows from 0.6 to
                // 1, slot 2 stays at 0.6.
                _playerControllerForwardRotationPivot2.Add(new Tuple<float, float>(1, 0.6f));                
                _playerControllerForwardRotationPivot2.Add(new Tuple<float, float>(0.6f, 1));                
                _playerControllerForwardRotationPivot2.Add(new Tuple<float, float>(0.6f, 0.6f));                
            }
            break;
            case GamePlayMode.PvP:
            {
                // PvP start angles are 3PI/2, PI and 0. A forward turn again carries slot 1 onto
                // slot 0's start angle, from PI to 3PI/2.
                _playerControllerParameter[0] = MathHelper.PI + MathHelper.PI / 2;
                _playerControllerParameter[1] = MathHelper.PI;     
                _playerControllerParameter[2] = 0;   
                _playerControllerForwardRotationPivot.Add(new Tuple<float, float>(MathHelper.PI + MathHelper.PI / 2, 2 * MathHelper.PI));
                _playerControllerForwardRotationPivot.Add(new Tuple<float, float>(MathHelper.PI, MathHelper.PI + MathHelper.PI / 2));                
                _playerControllerForwardRotationPivot.Add(new Tuple<float, float>(0, MathHelper.PI));                
                _playerControllerBackwardRotationPivot.Add(new Tuple<float, float>(MathHelper.PI + MathHelper.PI / 2, MathHelper.PI));                
                _playerControllerBackwardRotationPivot.Add(new Tuple<float, float>(MathHelper.PI, 0));                
                _playerControllerBackwardRotationPivot.Add(new Tuple<float, float>(2 * MathHelper.PI, MathHelper.PI + MathHelper.PI / 2));     
                _playerControllerForwardRotationPivot2.Add(new Tuple<float, float>(1, 0.6f));                
                _playerControllerForwardRotationPivot2.Add(new Tuple<float, float>(0.6f, 1));                
                _playerControllerForwardRotationPivot2.Add(new Tuple<float, float>(0.6f, 0.6f));                
            }
            break;
            }
        }
                               
        /// <summary>
        /// One-time show. It flashes the portraits and sets forward direction (portraits forward,
        /// skill ring backward, delta +1). It then lays out the skill controllers and places the
        /// portraits through InitUpdate.
        /// </summary>
        public void ShowUIPlayerAndUISkillController(int maxPlayerCount)
        {
            if (_isFirstUpdate == true)
            {   
                ShowPlayerControllerFlash();                
                _isFirstUpdate = false;
                               
                SwitchPlayerAndSkillControllerMoveForward();

                if (_doesSkillControllerShow == true)
                {
                    if (_selectedSkillControllerIndex == -1)
                    {
                        // The three skill controllers are chained: the first at 84°, and each next
                        // one 55° past the previous one's last button parameter.
                        SkillControllers[0].InitPosition(_startAngle * Mathf.Deg2Rad, _skillControllerMoveDelta, SkillControllerRotationTime, false);
                        SkillControllers[1].InitPosition(SkillControllers[0].GetLastParameter() + 55 * Mathf.Deg2Rad, _skillControllerMoveDelta, SkillControllerRotationTime, false);
                        SkillControllers[2].InitPosition(SkillControllers[1].GetLastParameter() + 55 * Mathf.Deg2Rad, _skillControllerMoveDelta, SkillControllerRotationTime, false);    
                    }
                    else 
                    {
                        SkillControllers[_selectedSkillControllerIndex].InitPosition(_startAngle * Mathf.Deg2Rad, _skillControllerMoveDelta, SkillControllerRotationTime, false);
                    }                
                }
                
                InitUpdate();
            }
        }
        
        /// <summary>
        /// Indexes PlayerControllers up to _maxPlayerCount, so it assumes three portraits.
        /// </summary>
        void ShowPlayerControllerFlash()
        {
            for (int i = 0; i < _maxPlayerCount; ++i)
            {
                PlayerControllers[i].ShowFlash();
            }
        }
        
        /// <summary>
        /// Returns false while any portrait angle tween or the skill tween is still running, and
        /// logs which one; callers should check it before SwitchSelectedPlayer.
        /// </summary>
        public bool CanSwitchSelectedPlayer()
        {

            for (int i = 0; i < _maxPlayerCount; ++i)
            {
                if (_playerControllerTimers[i].IsActive == true)
                {
                    Debug.Log("_playerControllerTimers["+i+"].IsActive : "+_playerControllerTimers[i]);
                    return false;    
                }
            }
            if (_skillControllerTimer.IsActive == true)
            {
                Debug.Log(_skillControllerTimer.IsActive);

                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Advances the selection by _playerControllerNumberDelta and starts an angle tween per
        /// slot from the pivot tables, plus scale tweens on a forward turn. It then turns the skill
        /// ring toward the new controller. The slot mapping itself changes later, in
        /// StopPlayerController, when controller 0's angle tween ends.
        /// </summary>
        public void SwitchSelectedPlayer()
        {   
            int tempSelectedPlayerControllerNumber = _currentPlayerControllerNumber;
            _currentPlayerControllerNumber = _currentPlayerControllerNumber + _playerControllerNumberDelta;
            float temp_currentPlayerControllerNumber = _currentPlayerControllerNumber;
            // Mathf.Repeat wraps into 0..2. For example, from 2 with delta +1, the value 3 wraps
            // to 0, and from 0 with delta -1, the value -1 wraps to 2.
            _currentPlayerControllerNumber = (int)Mathf.Repeat(temp_currentPlayerControllerNumber, (float)_maxPlayerCount);
            temp_currentPlayerControllerNumber = (float)_currentPlayerControllerNumber;
            
            // The direction comes from the sign set by SwitchPlayerAndSkillControllerMoveForward
            // or SwitchPlayerAndSkillControllerMoveBackward.
            bool isPlayerForwardMove = _playerControllerMoveDelta > 0;
            
            if (isPlayerForwardMove == true)
            {
                if (_isFirstPlayerControllerUp == true)
                {
                    _isFirstPlayerControllerUp = false;
                    _isFirstPlayerControllerDown = false;
                }
                // Tweens are indexed by controller while pivot entries are indexed by slot, so i1,
                // i2 and i3 name the controller now in each slot.
                int i1 = _playerControllerNumbers[0];
                int i2 = _playerControllerNumbers[1];
                int i3 = _playerControllerNumbers[2];
                _playerControllerTimers[i1].SetTimer(_playerControllerForwardRotationPivot[0].Item1, 
                                   _playerControllerForwardRotationPivot[0].Item2,
                                   PlayerControllerRotationTime);
                
                _playerControllerTimers[i2].SetTimer(_playerControllerForwardRotationPivot[1].Item1, 
                                   _playerControllerForwardRotationPivot[1].Item2,
                                   PlayerControllerRotationTime);
                
                _playerControllerTimers[i3].SetTimer(_playerControllerForwardRotationPivot[2].Item1, 
                                   _playerControllerForwardRotationPivot[2].Item2,
                                   PlayerControllerRotationTime);
   
                _playerControllerTimers2[i1].SetTimer(_playerControllerForwardRotationPivot2[0].Item1, 
                                   _playerControllerForwardRotationPivot2[0].Item2,
                                   PlayerControllerRotationTime);
                
                _playerControllerTimers2[i2].SetTimer(_playerControllerForwardRotationPivot2[1].Item1, 
                                   _playerControllerForwardRotationPivot2[1].Item2,
                                   PlayerControllerRotationTime);
                
                _playerControllerTimers2[i3].SetTimer(_playerControllerForwardRotationPivot2[2].Item1, 
                                   _playerControllerForwardRotationPivot2[2].Item2,
                                   PlayerControllerRotationTime); 
            }
            else
            {
                if (_isFirstPlayerControllerDown == true)
                {
                    _isFirstPlayerControllerUp = false;
                    _isFirstPlayerControllerDown = false;
                }
                int i1 = _playerControllerNumbers[0];
                int i2 = _playerControllerNumbers[1];
                int i3 = _playerControllerNumbers[2];
                // A backward turn starts no scale tweens; EnlargeSelectedPlayerController below
                // sets the scales directly.
                _playerControllerTimers[i1].SetTimer(_playerControllerBackwardRotationPivot[0].Item1, 
                                   _playerControllerBackwardRotationPivot[0].Item2,
                                   PlayerControllerRotationTime);
                
                _playerControllerTimers[i2].SetTimer(_playerControllerBackwardRotationPivot[1].Item1, 
                                   _playerControllerBackwardRotationPivot[1].Item2,
                                   PlayerControllerRotationTime);
                
                _playerControllerTimers[i3].SetTimer(_playerControllerBackwardRotationPivot[2].Item1, 
                                   _playerControllerBackwardRotationPivot[2].Item2,
                                   PlayerControllerRotationTime);
            }

            // Only controller 0's angle tween carries the completion callback; all three angle
            // tweens get the same PlayerControllerRotationTime.
            _playerControllerTimers[0].SetTimeOverAction(this, StopPlayerController);
                                       
            // Snaps the scales at once to 1 for the new selection and 0.6 for the rest.
            EnlargeSelectedPlayerController();
    
            if (_doesSkillControllerShow == true)
            {
                // playerIndex1 is the controller still in slot 0, the outgoing one, because the
                // mapping has not shifted yet.
                int playerIndex1 = _playerControllerNumbers[0];
                SkillControllers[(int)temp_currentPlayerControllerNumber].Show(true);
                if (isPlayerForwardMove == true)
                {
                    // The outgoing controller is re-laid from 84° with its last flag true. The
                    // incoming one follows it 55° past its last button on a forward turn, or at
                    // 84° plus the outgoing controller's first gap on a backward turn.
                    SkillControllers[playerIndex1].InitPosition(_startAngle * Mathf.Deg2Rad, 
                                                                _skillControllerMoveDelta, 
                                                                SkillControllerRotationTime, 
                                                                true);
                                                                   
                    SkillControllers[(int)temp_currentPlayerControllerNumber].InitPosition(
                                   SkillControllers[playerIndex1].GetLastParameter() + 55 * Mathf.Deg2Rad, 
                                   _skillControllerMoveDelta, 
                                   SkillControllerRotationTime, 
                                   false);
                }
                else 
                {
                    SkillControllers[playerIndex1].InitPosition(_startAngle * Mathf.Deg2Rad, 
                                   _skillControllerMoveDelta, 
                                   SkillControllerRotationTime, 
                                   true);
                                       
                    SkillControllers[(int)temp_currentPlayerControllerNumber].InitPosition(_startAngle * Mathf.Deg2Rad + SkillControllers[playerIndex1].GetFirstGap(), 
                                   _skillControllerMoveDelta, 
                                   SkillControllerRotationTime, 
                                   false);
                
                }

                // The skill tween starts at the incoming controller's first button angle and ends
                // at the start angle.
                _skillControllerParameter = SkillControllers[_currentPlayerControllerNumber]._skillButtonParameter[0];
                SkillControllers[0].EnableMoveUpdate();
                SkillControllers[1].EnableMoveUpdate();
                SkillControllers[2].EnableMoveUpdate();
                
                // When the skill direction is positive and the start lies above the target, the
                // end is lifted by a full turn, since an becomes 2π + an, so the tween keeps
                // rising. For example, target 1.466 rad and start 2.0 give an end of about 7.749.
                float parameter = _skillControllerParameter;
                float an = _startAngle * Mathf.Deg2Rad;
                if (_skillControllerMoveDelta > 0 && parameter > an)
                {
                    an = parameter + (2 * Mathf.PI - parameter + an);
                }

                _skillControllerTimer.SetTimer(parameter, 
                               an, 
                               SkillControllerRotationTime);
                                       
                _skillControllerTimer.SetTimeOverAction(this, StopSkillController);
            }

            // Lets the frame update recompute positions until StopPlayerController clears this.
            _doesMoveUpdate = true;
        }
        
        /// <summary>
        /// Snaps the selected controller to full scale and the other two to 0.6, with no animation.
        /// </summary>
        public void EnlargeSelectedPlayerController()
        {
            for (int i = 0; i < _maxPlayerCount; ++i)
            {
                if (i == _currentPlayerControllerNumber)
                {
                    PlayerControllers[i].transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    PlayerControllers[i].transform.localScale = new Vector3(0.6f, 0.6f, 1);
                }
            }
        }   
        
        /// <summary>
        /// Copies each controller's scale tween value straight onto its transform, so the scale
        /// tweens must already have been started.
        /// </summary>
        public void UpdateEnlargeSelectedPlayerController()
        {
            if (_isFirstSkillControllerUpdate == true)
            {
                _isFirstSkillControllerUpdate = false;
            }
            for (int i = 0; i < _maxPlayerCount; ++i)
            {
                float scale = _playerControllerTimers2[i].CurrentValue;
                PlayerControllers[i].transform.localScale = new Vector3(scale, scale, 1);
            }            
        }

        
        /// <summary>
        /// Forward turns the portraits forward and the skill ring the opposite way, and the
        /// selection advances by +1.
        /// </summary>
        public void SwitchPlayerAndSkillControllerMoveForward()
        {
            SwitchPlayerControllerMoveForward();
            SwitchSkillControllerMoveBackward();
            _playerControllerNumberDelta = Mathf.Abs(_playerControllerNumberDelta);
        }
        
        /// <summary>
        /// Backward mirrors the forward setup: the portraits turn backward, the skill ring turns
        /// forward, and the selection steps by -1.
        /// </summary>
        public void SwitchPlayerAndSkillControllerMoveBackward()
        {
            SwitchPlayerControllerMoveBackward();
            SwitchSkillControllerMoveForward();
            _playerControllerNumberDelta = Mathf.Abs(_playerControllerNumberDelta) * -1; 
        }
        
        void SwitchPlayerControllerMoveForward()
        {
            _playerControllerMoveDelta = Mathf.Abs(_playerControllerMoveDelta);
        }
        void SwitchPlayerControllerMoveBackward()
        {   
            _playerControllerMoveDelta = Mathf.Abs(_playerControllerMoveDelta) * -1;
        }
        
        void SwitchSkillControllerMoveForward()
        {
            _skillControllerMoveDelta = Mathf.Abs(_skillControllerMoveDelta);
            _skillControllerStepDelta = Mathf.Abs(_skillControllerStepDelta);
        }
        void SwitchSkillControllerMoveBackward()
        {
            _skillControllerMoveDelta = Mathf.Abs(_skillControllerMoveDelta) * -1;
            _skillControllerStepDelta = Mathf.Abs(_skillControllerStepDelta) * -1;
        }
        
        /// <summary>
        /// Completion callback of controller 0's angle tween. It shifts the slot mapping one step
        /// (left after a forward turn, right after a backward one) and stops position updates, so
        /// the portraits stay at the tween end values.
        /// </summary>
        public void StopPlayerController(System.Object obj)
        {
            bool isPlayerForwardMove = _playerControllerMoveDelta > 0;
            
            if (isPlayerForwardMove == true)
            {                   
                ArrayHelper<int>.LeftShift(_playerControllerNumbers, 1);
            }
            else
            {
                ArrayHelper<int>.RightShift(_playerControllerNumbers, 1);
            }
            
            _doesMoveUpdate = false;
        }
        
        /// <summary>
        /// Completion callback of the skill tween. It hides the controller the selection left,
        /// stops all skill motion and refreshes the normal attack button for the new selection. The
        /// left index is current minus delta, wrapped: current 0 after a forward switch gives -1,
        /// which wraps to 2.
        /// </summary>
        public void  StopSkillController(System.Object obj)
        {
            float skillControllerIndex = (_currentPlayerControllerNumber + _playerControllerNumberDelta * -1);
            skillControllerIndex = (int)Mathf.Repeat(skillControllerIndex, (float)_maxPlayerCount);
            SkillControllers[(int)skillControllerIndex].Show(false);
            SkillControllers[0].DisableMoveUpdate();
            SkillControllers[1].DisableMoveUpdate();
            SkillControllers[2].DisableMoveUpdate();            
            _uiBattle.SetNormalAttackButtonClassIcon(GetSelectedPlayerType());
            _uiBattle.ShowNormalAttackButtonEffect();
        }
        /// <summary>
        /// Deactivates the portrait's GameObject, but the frame loops still index it.
        /// </summary>
        public void DisableUIPlayerController(int index)
        {
            PlayerControllers[index].gameObject.SetActive(false);
        }
        
        public void EnableSkillController(int index)
        {
            SkillControllers[index].Show(true);
        }
        
        public void DisableSkillController(int index)
        {
            SkillControllers[index].Show(false);
        }
        
        /// <summary>
        /// Reads the selection from BattleManager and forces one position pass by raising the
        /// _doesMoveUpdate gate around it. The first pass uses the _playerControllerParameter start
        /// angles; the offsets and scales are applied afterwards.
        /// </summary>
        public void InitUpdate()
        {
            _currentPlayerControllerNumber = BattleManager.Instance.GetSelectedPlayerIndex();
            _doesMoveUpdate = true;
            
            for (int i = 0; i < _maxPlayerCount; ++i)
            {
                UpdatePlayerControllerPosition(i);
            }
            UpdatePlayerControllerPositionOffset();
            EnlargeSelectedPlayerController();
            _doesMoveUpdate = false;
        }
        
        /// <summary>
        /// Sets anchoredPosition to the circle position plus an offset: (108, 10) for the selected
        /// portrait, (40, 0) for the others, and none in PvP. For example, a circle point (-500,
        /// 250) on the selected portrait lands at (-392, 260).
        /// </summary>
        void UpdatePlayerControllerPositionOffset()
        {
            Vector2 positionOffset = Vector2.zero;
            Vector2 position = Vector2.zero;
            for (int i = 0; i < _maxPlayerCount; ++i)
            {
                RectTransform playerController = PlayerControllers[i].RectTransform;
                if (_currentPlayerControllerNumber == i)
                {
                    positionOffset = PlayerControllerOffset0;    
                    if (_playMode == GamePlayMode.PvP)
                    {
                        positionOffset = Vector2.zero;    
                    }
                    
                    position.Set(_playerControllerPosition[i].x, _playerControllerPosition[i].y);
                    playerController.anchoredPosition = position + positionOffset;
                }
                else 
                {
                    positionOffset = PlayerControllerOffset;    
                    if (_playMode == GamePlayMode.PvP)
                    {
                        positionOffset = Vector2.zero;    
                    }
                    position.Set(_playerControllerPosition[i].x, _playerControllerPosition[i].y);
                    playerController.anchoredPosition = position + positionOffset;
                }
            }
        }

        /// <summary>
        /// Ignores the call while that controller's flicker timer runs, so repeated calls neither
        /// restart nor extend it. Otherwise it flags flicker for PlayerControllerFlickerDuraionTime
        /// and shows the effect until the bound stop callback hides it.
        /// </summary>
        public void StartPlayerControllerFlicker(int index)
        {
            if (_playerControllerFlickerTimer[index].IsActive == true)
            {
                return;
            }
            _playerControllerFlickerTimer[index].SetTimer(PlayerControllerFlickerDuraionTime);
            _playerControllerFlickerTimer[index].SetTimeOverAction(this, _stopPlayerControllerFlickerFunctions[index]);
            EnablePlayerControllerFlicker(index);     
            ShowFlickerEffect(index);
        }

        /// <summary>
        /// Time-over targets for controllers 0, 1 and 2: each clears the flicker flag and hides the
        /// effect for its fixed index.
        /// </summary>
        void StopPlayerControllerFlicker0(System.Object sender = null)
        {
            DisablePlayerControllerFlicker(0);   
            HideFlickerEffect(0);
        }
        void StopPlayerControllerFlicker1(System.Object sender = null)
        {
            DisablePlayerControllerFlicker(1); 
            HideFlickerEffect(1);
        }
        void StopPlayerControllerFlicker2(System.Object sender = null)
        {
            DisablePlayerControllerFlicker(2);  
            HideFlickerEffect(2);
        }
        public void EnablePlayerControllerFlicker(int index)
        {
            _doesPlayerControllerFlicker[index] = true;
        }
        public void DisablePlayerControllerFlicker(int index)
        {
            _doesPlayerControllerFlicker[index] = false;
        }
        
        /// <summary>
        /// Runs each frame while the controller is flagged. The mode comes from
        /// Sharing.GetCurrentGamePlayMode() rather than _playMode. PvP flickers the inner face
        /// colour, the other modes the inner alpha, and all of them the outer alpha.
        /// </summary>
        public void FlickerPlayerControllerEffect(int index)
        {
            GamePlayMode playMode = Sharing.GetCurrentGamePlayMode();
            switch (playMode)
            {
            case GamePlayMode.Stage:
            case GamePlayMode.TeamBattle:
            case GamePlayMode.Raid:
            case GamePlayMode.DailyDungeon:
            case GamePlayMode.InfinityDungeon:
            case GamePlayMode.Tutorial:
                PlayerControllers[index].FlickerAlphaInside();
                PlayerControllers[index].FlickerAlphaOutside();
                break;
            case GamePlayMode.PvP:
                PlayerControllers[index].FlickerFaceColorInside();
                PlayerControllers[index].FlickerAlphaOutside();
                break;
            }
        }
        
        /// <summary>
        /// Uses the same one-shot guard as flicker: a running shake is neither restarted nor
        /// extended.
        /// </summary>
        public void StartPlayerControllerShake(int index)
        {
            if (_playerControllerShakeTimer[index].IsActive == true)
            {
                return;
            }
            _playerControllerShakeTimer[index].SetTimer(PlayerControllerShakeDuraionTime);
            _playerControllerShakeTimer[index].SetTimeOverAction(this, _stopPlayerControllerShakeFunctions[index]);
            EnablePlayerControllerShake(index);
        }

        /// <summary>
        /// Time-over targets for controllers 0, 1 and 2: each clears the shake flag for its fixed
        /// index.
        /// </summary>
        void StopPlayerControllerShake0(System.Object sender = null)
        {
            DisablePlayerControllerShake(0);   
        }
        void StopPlayerControllerShake1(System.Object sender = null)
        {
            DisablePlayerControllerShake(1); 
        }
        void StopPlayerControllerShake2(System.Object sender = null)
        {
            DisablePlayerControllerShake(2);  
        }
        public void EnablePlayerControllerShake(int index)
        {
            _doesPlayerControllerShake[index] = true;
        }
        public void DisablePlayerControllerShake(int index)
        {
            _doesPlayerControllerShake[index] = false;
        }
        /// <summary>
        /// Passes the circle position stored in _playerControllerPosition, which excludes the
        /// offsets that UpdatePlayerControllerPositionOffset adds.
        /// </summary>
        void ShakePlayerControllerPosition(int index)
        {
            PlayerControllers[index].ShakePosition(_playerControllerPosition[index].x, _playerControllerPosition[index].y);
        }
        
        /// <summary>
        /// Computes one controller's circle point: a radius-84 circle in the XY plane, tilted by
        /// Euler(45, -45, 0) in stage-like modes or (80, 0, 0) in PvP, then shifted by the centre.
        /// Before the tilt, angle 0 gives (84, 0, 0) and angle PI/2 gives (0, 84, 0). Nothing
        /// happens while _doesMoveUpdate is false.
        /// </summary>
        void UpdatePlayerControllerPosition(int index)
        {
            if (_doesMoveUpdate == false)
            {
                return;
            }
            float parameter = 0;
            // The first pass reads the fixed start angles because no tween has been set yet; the
            // flag clears only after the last index, so all three controllers use their start
            // angles.
            if (_isFirstPlayerControllerUpdate == true)
            {
                parameter = _playerControllerParameter[index];
                if (index == _maxPlayerCount - 1)
                {
                    _isFirstPlayerControllerUpdate = false;
                }
            }
            else
            {
                parameter = _playerControllerTimers[index].CurrentValue;
            }
            
            Vector2 rotationCenter = _playerRotationCenter;
            float   rotateX = 0;
            float   rotateY = 0;
            switch (_playMode)
            {
            case GamePlayMode.Stage:
            case GamePlayMode.Raid:
            case GamePlayMode.DailyDungeon:
            case GamePlayMode.InfinityDungeon:
            case GamePlayMode.Tutorial:
            {
                rotateX = 45;
                rotateY = -45;
            }
            break;
            case GamePlayMode.PvP:
            {
                rotateX = 80;
                rotateY = 0;
                // For the PvP player the centre is the left one (x = -480) when the user sits on
                // the right, and the right one otherwise; the other side is mirrored.
                if (_isPvPPlayer == true)
                {
                    if (UserGoodsInfo.IsPvPPositionAtRight == true)
                    {
                        rotationCenter = GetPlayerRotationCenterInPvPLeft();
                        
                    }
                    else 
                    {
                        rotationCenter = GetPlayerRotationCenterInPvPRight();
                    }
                }
                else 
                {
                    if (UserGoodsInfo.IsPvPPositionAtRight == true)
                    {
                        rotationCenter = GetPlayerRotationCenterInPvPRight();
                        
                    }
                    else 
                    {
                        rotationCenter = GetPlayerRotationCenterInPvPLeft();
                    }
                }
            }
            break;
            }

            Quaternion rot = Quaternion.Euler(rotateX, rotateY, 0);
            Vector3 pos = new Vector3(Mathf.Cos(parameter), Mathf.Sin(parameter), 0);
            pos *= 84.0f;
            pos = rot * pos;
            // z is kept only for SortUIPlayerController.
            _playerControllerPosition[index].Set(pos.x + rotationCenter.x, pos.y + rotationCenter.y, pos.z);
        }
        
        Vector3 GetPlayerRotationCenterInPvPLeft()
        {
            return _pvpPlayerRotationCenterInPvP;
        }
        
        Vector3 GetPlayerRotationCenterInPvPRight()
        {
            return _playerRotationCenterInPvP;
        }
        
        /// <summary>
        /// Per-frame entry point; it does nothing until Initialize has set a delegate. After the
        /// mode update it re-stacks the portraits by depth and ticks the shake and flicker timers,
        /// which fire the stop callbacks.
        /// </summary>
        public void UpdateUIPlayerAndUISkillController()
        {
            if (_onUpdate != null)
            {
                _onUpdate();
                SortUIPlayerController();
                for (int i = 0; i < _maxPlayerCount; ++i)
                {
                    _playerControllerShakeTimer[i].Update();
                    _playerControllerFlickerTimer[i].Update();    
                }
            }
        }
        
        /// <summary>
        /// Per frame: circle positions, offsets, shake and flicker, then the tween ticks. The
        /// positions read the tweens before their Update, so each frame draws the previous tick's
        /// values.
        /// </summary>
        void UpdateInStageMode()
        {
            for (int i = 0; i < 3; ++i)
            {
                UpdatePlayerControllerPosition(i);
            }
            UpdatePlayerControllerPositionOffset();
            for (int i = 0; i < _maxPlayerCount; ++i)
            {
                if (_doesPlayerControllerShake[i] == true)
                {
                    ShakePlayerControllerPosition(i);
                }
                if (_doesPlayerControllerFlicker[i] == true)
                {
                    FlickerPlayerControllerEffect(i);
                }
                _playerControllerTimers[i].Update();
                _playerControllerTimers2[i].Update();
                SkillControllers[i].Update();   
            }
            _skillControllerTimer.Update();
        }
        
        /// <summary>
        /// Reads the selection from BattleManager each frame and places portraits from the recorded
        /// anchors, with no circle update; the scale tweens are not ticked here.
        /// </summary>
        void UpdateInInfinityDungeonMode()
        {
            _currentPlayerControllerNumber = BattleManager.Instance.GetSelectedPlayerIndex();
            UpdatePlayerControllerPositionOffsetTeamBattleMode();
            for (int i = 0; i < 3; ++i)
            {
                if (_doesPlayerControllerShake[i] == true)
                {
                    ShakePlayerControllerPosition(i);
                }
                if (_doesPlayerControllerFlicker[i] == true)
                {
                    FlickerPlayerControllerEffect(i);
                }
                _playerControllerTimers[i].Update();
                SkillControllers[i].Update();   
            }
            _skillControllerTimer.Update();
        }
        
        /// <summary>
        /// Team modes: the selection is re-read from BattleManager every frame and the portraits
        /// use anchor positions; the angle tweens and skill controllers are still ticked.
        /// </summary>
        void UpdateInTeamBattleMode()
        {
            _currentPlayerControllerNumber = BattleManager.Instance.GetSelectedPlayerIndex();
            UpdatePlayerControllerPositionOffsetTeamBattleMode();
            for (int i = 0; i < 3; ++i)
            {
                if (_doesPlayerControllerShake[i] == true)
                {
                    ShakePlayerControllerPosition(i);
                }
                if (_doesPlayerControllerFlicker[i] == true)
                {
                    FlickerPlayerControllerEffect(i);
                }
                _playerControllerTimers[i].Update();
                SkillControllers[i].Update();   
            }
            _skillControllerTimer.Update();
        }
        /// <summary>
        /// PvP works like stage mode but skips the skill controllers when they are absent and does
        /// not tick the scale tweens.
        /// </summary>
        void UpdateInPvPMode()
        {
            for (int i = 0; i < 3; ++i)
            {
                UpdatePlayerControllerPosition(i);
            }
            UpdatePlayerControllerPositionOffset();
            for (int i = 0; i < _maxPlayerCount; ++i)
            {
                if (_doesPlayerControllerShake[i] == true)
                {
                    ShakePlayerControllerPosition(i);
                }
                if (_doesPlayerControllerFlicker[i] == true)
                {
                    FlickerPlayerControllerEffect(i);
                }
                _playerControllerTimers[i].Update();
                if (_doesSkillControllerShow == true)
                {
                    SkillControllers[i].Update();   
                }
            }
            _skillControllerTimer.Update();
        }
        /// <summary>
        /// The selected controller takes an anchor position. Each other one keeps the y of
        /// tempPos[i] and gets x = its recorded x - 150 + half its scaled width; for example,
        /// recorded x 300, width 200 and scale 0.6 give 150 + 60 = 210. tempPos is filled by rank
        /// (the selected controller first, then the other two in ascending order) and read by
        /// controller index i.
        /// </summary>
        void UpdatePlayerControllerPositionOffsetTeamBattleMode()
        {
            List<int> indexIList = new List<int>();
            indexIList.Add(0);
            indexIList.Add(1);
            indexIList.Add(2);
            
            indexIList.Remove(_currentPlayerControllerNumber);
            
            Vector2[] tempPos = new Vector2[3];    
            tempPos[0] = _playerControllersPosInTeamBattle[_currentPlayerControllerNumber];
            tempPos[1] = _playerControllersPosInTeamBattle[indexIList[0]];
            tempPos[2] = _playerControllersPosInTeamBattle[indexIList[1]];
            
            for (int i = 0; i < _maxPlayerCount; ++i)
            {
                RectTransform playerController = PlayerControllers[i].RectTransform;
                float selectedPlayerSizeX = playerController.sizeDelta.x * playerController.localScale.x * 0.5f;
                float duplication = _playerControllersPosInTeamBattle[i].x - 150;
                float offset = duplication + selectedPlayerSizeX;
                if (_currentPlayerControllerNumber == i)
                {
                    playerController.anchoredPosition = tempPos[i];    
                }
                else 
                {
                    playerController.anchoredPosition = new Vector2(offset, tempPos[i].y);
                }
            }
        }
        
        /// <summary>
        /// Sorts by z, largest first, and writes the sibling indices in that order, so the largest
        /// z becomes sibling 0 and is drawn beneath the others. List.Sort is not stable, so
        /// controllers with equal z keep no fixed order.
        /// </summary>
        public void SortUIPlayerController()
        {   
            _playerControllerPositionList.Clear();
            for (int i = 0; i < _playerControllerPosition.Length; ++i)
            {
                _playerControllerPositionList.Add(new KeyValuePair<int, Vector3>(i, _playerControllerPosition[i]));
            }
            _playerControllerPositionList.Sort(delegate (KeyValuePair<int, Vector3> p1, KeyValuePair<int, Vector3> p2)
            {
                if (p1.Value.z > p2.Value.z)
                {
                    return -1;
                }
                else if (p1.Value.z < p2.Value.z)
                {
                    return 1;
                }
                return 0;
            });
            
            for (int i = 0; i < _playerControllerPositionList.Count; ++i)
            {
                int _realIndex = _playerControllerPositionList[i].Key;
                PlayerControllers[_realIndex].RectTransform.SetSiblingIndex(i);
            }
        }
        
        /// <summary>
        /// Reads the type straight from the controller at that index.
        /// </summary>
        public PlayerType GetPlayerType(int index)
        {
            return PlayerControllers[index].GetPlayerType();
        }

        /// <summary>
        /// The result follows _currentPlayerControllerNumber, which changes as soon as
        /// SwitchSelectedPlayer runs, before its tweens finish.
        /// </summary>
        public PlayerType GetSelectedPlayerType()
        {
            return GetPlayerType(_currentPlayerControllerNumber);
        }
        
        /// <summary>
        /// Returns the rect of button index 2 on the selected skill controller.
        /// </summary>
        public RectTransform GetSelectedPlayerExtraSkillRectForTutorial()
        {
            return SkillControllers[_currentPlayerControllerNumber].GetSkillButtonRect(2);
        }
        
        /// <summary>
        /// Forwards the three callbacks to the chosen skill controller's button; SkillControllers
        /// must be present.
        /// </summary>
        public void RegisterButtonAction(int controllerIndex, int buttonIndex, Action<int> buttonDown, Action<int> buttonPressed, Action<int> buttonClicked)
        {
            SkillControllers[controllerIndex].RegisterButtonAction(buttonIndex, buttonDown, buttonPressed, buttonClicked);
        }
        
        public void UnregisterButtonAction(int controllerIndex, int buttonIndex, Action<int> buttonDown, Action<int> buttonPressed, Action<int> buttonClicked)
        {
            SkillControllers[controllerIndex].UnregisterButtonAction(buttonIndex, buttonDown, buttonPressed, buttonClicked);
        }

        /// <summary>
        /// Shows the effect on that portrait; StartPlayerControllerFlicker calls it, and the bound
        /// stop callback later hides it.
        /// </summary>
        public void ShowFlickerEffect(int index)
        {
            PlayerControllers[index].ShowFlickerEffect();   
        }
        
        public void HideFlickerEffect(int index)
        {
            PlayerControllers[index].HideFlickerEffect();  
        }

        /// <summary>
        /// Read only by the first ShowUIPlayerAndUISkillController call, so it must be set before
        /// that call to take effect.
        /// </summary>
        public void SetSelectedSkillControllerIndex(int index)
        {
            _selectedSkillControllerIndex = index;   
        }
    }
}
