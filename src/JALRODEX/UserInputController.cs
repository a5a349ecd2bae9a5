/*
 * Routes a player's touch and attack-button input to movement, character switching, targeting and
 * attack combos, with one pair of Update methods per game mode (PvP, raid, team battle, stage).
 * Each Update method first returns unless the Sharing mode flags match its mode, and most then act
 * only when this controller's player is the selected squad member. Touch updates drive pad
 * movement through MoveWithPad and may switch characters or pick a target, while input updates
 * acquire a target when the player has none. The attack-button handlers set the isAttackClicked
 * and isAttackBtnPressed flags, which ChooseNextAttack later reads to advance the combo before
 * clearing them.
 */
using UnityEngine;

namespace JALRODEX
{
    public class UserInputController : InputController
    {
        public UserInputController(Player player, Squad squad, TargetingSystem targetingSystem, UIPlayerController uiController)
            : base(player, squad, targetingSystem, uiController) { }

        
        /**
         *  Pvp
         */

        /// <summary>
        /// PvP Touch
        /// </summary>
        public override void UpdateTouchInPvPMode()
        {
            // In PvP, touch only lets the selected player switch characters; there is no pad
            // movement or touch targeting here.
            if (!Sharing.IsPvPAIMode && !Sharing.IsPvPMode) return;
            bool isSelectedPlayer = Squad.IsSelectedPlayer(_player);

            if (isSelectedPlayer)
            {
                ChangeSelectCharacter();
            }
        }


        /**
         * Raid
         */


        /// <summary>
        /// Raid Touch
        /// </summary>
        public override void UpdateTouchInRaidMode()
        {
            // Raid touch behaves like PvP touch: the selected player may switch characters, and
            // nothing else happens.
            if (!Sharing.IsRaidBattle) return;
            bool isSelectedPlayer = Squad.IsSelectedPlayer(_player);

            if (isSelectedPlayer)
            {
                ChangeSelectCharacter();
            }

        }
                

        /**
         *  Team Battle
         */

        /// <summary>
        /// Team Battle Mode Touch
        /// </summary>
        public override void UpdateTouchTeamBattleMode()
        {
            // Team battle has no character switching, so the selected player can always both move
            // with the pad and pick a target by touch.
            if (!Sharing.IsMultiuser) return ;

            bool isSelectedPlayer = Squad.IsSelectedPlayer(_player);

            if (isSelectedPlayer)
            {
                UIFixedPad pad = UIBattle.Instance.Pad;
                // Pad movement needs both a moved pad and CheckMoveEnableByTouch, but
                // SelectTargetWithTouch below runs whether or not the player moved.
                if (pad.IsPadMoved() && CheckMoveEnableByTouch())
                {
                    MoveWithPad(pad);
                }

                SelectTargetWithTouch();
            }
        }

        /**
         *  Stage Battle Mode
         */

        /// <summary>
        /// Stage Battle Mode Touch
        /// </summary>
        public override void UpdateTouchInStageMode()
        {
            if (Sharing.IsPvPMode || Sharing.IsMultiuser || Sharing.IsRaidBattle) return;
            bool isSelectedPlayer = Squad.IsSelectedPlayer(_player);

            if (isSelectedPlayer)
            {
                UIFixedPad pad = UIBattle.Instance.Pad;

                if (pad.IsPadMoved()  && CheckMoveEnableByTouch())
                {
                    MoveWithPad(pad);
                }

                // ChangeSelectCharacter reports whether a switch happened, and touch targeting is
                // tried only when it did not, so one touch never does both.
                if (!ChangeSelectCharacter())
                {
                    SelectTargetWithTouch();
                }
            }
        }

        /// <summary>
        /// Pad Move : turn only while waiting after an attack with attack input, otherwise run or stop at collision
        /// </summary>
        private void MoveWithPad(UIFixedPad pad)
        {
            // While waiting after an attack with combo input pending, the pad only turns the
            // player toward the pad direction, so the next combo hit faces there without being
            // replaced by a run.
            if (_player.CurrentState == PlayerState.AttackAfterWait && (isAttackClicked || isAttackBtnPressed))
            {
                Vector3 dir = pad.Dir;
                Quaternion tempRot = Quaternion.Euler(0, OffsetFollowCamera.Instance.Transform.eulerAngles.y, 0);
                // The 2D pad vector is laid onto the XZ plane and turned by the camera's yaw, so
                // pushing the pad up moves away from the camera. For example, yaw 90 and pad (0,1)
                // give world (1,0,0).
                dir = tempRot * new Vector3(dir.x, 0, dir.y);
                _player.Transform.LookAt(_player.Transform.position + dir);
                return;
            }

            Quaternion cameraRot = Quaternion.Euler(0, OffsetFollowCamera.Instance.Transform.eulerAngles.y, 0);
            Vector3 moveDir = pad.Dir;
            moveDir = cameraRot * new Vector3(moveDir.x, 0, moveDir.y);

            // The destination is one pad vector ahead. If CheckMovePosition rejects it, the player
            // only faces that way and enters RunCollision instead of running.
            if (_player.CheckMovePosition(_player.Transform, _player.Transform.position + moveDir))
            {
                _player.Run(RunState.Manual, null, _player.Transform.position + moveDir, 0.25f);
                // A manual run drops the current target, but only when CheckChangeTargetEnableBase
                // allows the target to change.
                if (_player.CheckChangeTargetEnableBase())
                {
                    _player.SetTarget(null, false);
                }
            }
            else
            {
                _player.Transform.LookAt(_player.Transform.position + moveDir);
                _player.ChangeState(PlayerState.RunCollision);
            }
        }

        /**
         * input in PvP
         */
        /// <summary>
        /// PvP input
        /// </summary>
        public override void UpdateInputInPvPMode()
        {
            // PvP input does nothing beyond the mode check.
            if (!Sharing.IsPvPMode && !Sharing.IsPvPAIMode) return;
        }

        /**
         * input in Raid mode
         */

        /// <summary>
        /// Raid input  (+ Attack)
        /// </summary>

        public override void UpdateInputInRaidMode()
        {
            if (!Sharing.IsRaidBattle) return;

            bool isSelectedPlayer = Squad.IsSelectedPlayer(_player);

            // Raid input is skipped while the player runs to the boss position, while the boss is
            // sleeping or appearing, and once the boss is dead.
            if (_player.RunState == RunState.ToBossPosition) return;
            if (CharActivities.Boss.IsSleeping || CharActivities.Boss.IsAppear) return;
            if (!CharActivities.IsBossAlive()) return;
            SkillUser targetUnit = _player.Target;
            // Without a target of its own, the player falls back to the boss. Because of the alive
            // check above, targetUnit is non-null from here on.
            if (targetUnit == null && CharActivities.IsBossAlive())
            {
                targetUnit = CharActivities.Boss;
            }

            // The selected player is driven by the buttons, so it gets nothing here; unselected
            // squad members attack on their own whenever CheckAttackEnable allows.
            if(isSelectedPlayer)
            {
            }
            else if (targetUnit != null)
            {
                if (CheckAttackEnable())
                {
                    AttackOrSkillBasedOnCurrent();
                }
            }
        }

        /**
         * input in team battle
         */
        /// <summary>
        /// Team Battle Mode input
        /// </summary>
        
        public override void UpdateInputTeamBattleMode()
        {
            if (!Sharing.IsMultiuser) return;

            bool isSelectedPlayer = Squad.IsSelectedPlayer(_player);
            // Input is skipped while the player is in the Run state, such as a pad-driven run, and
            // while input is locked.
            bool isMoveForCollision = _player.CurrentState == PlayerState.Run;

            if (isMoveForCollision)
                return;

            if (_player.IsInputLocked)
                return;

            if (isSelectedPlayer)
            {
                SkillUser target = _player.Target;

                // If no target can be found, the method returns before SetChangeTargetUI, so the
                // target UI is only refreshed when a target exists.
                if (target == null)
                {
                    bool findSuccess = TargetingSystem.FindTargetInManual(_player, out target);
                    if (findSuccess)
                        _player.SetTarget(target, false);
                    else
                        return;

                }

                _player.SetChangeTargetUI();
            }
        }

        /**
         * input in stage mode
         */

        /// <summary>
        /// Stage Battle Mode input
        /// </summary>
        public override void UpdateInputInStageMode()
        {
            if (Sharing.IsPvPMode || Sharing.IsPvPAIMode || Sharing.IsMultiuser || Sharing.IsRaidBattle) return;
            bool isMoveForCollision = _player.CurrentState == PlayerState.Run;
            
            if (isMoveForCollision)
                return;

            bool isSelectedPlayer = Squad.IsSelectedPlayer(_player);
            SkillUser target = _player.Target;


             // Unlike team battle, SetChangeTargetUI here runs only on the update in which a new
             // target was just found, not on every update that already has one.
             if (isSelectedPlayer && target == null)
            {
                bool findSuccess = TargetingSystem.FindTargetInManual(_player, out target);
                if (findSuccess)
                    _player.SetTarget(target, false);
                else
                    return;
                
                _player.SetChangeTargetUI();
            }
            
        }

        
        /// <summary>
        /// Selected Attack Btn Touch
        /// </summary>
        public override bool ChooseNextAttack()
        {

            UIFixedPad pad = UIBattle.Instance.Pad;

            // Moving the pad with no pending attack input cancels the combo decision.
            if (pad.IsPadMoved() && !isAttackClicked && !isAttackBtnPressed) return false;
            bool isToDecideNextAttack = false;

            if (isAttackClicked || isAttackBtnPressed) isToDecideNextAttack = true;

            // CheckAttackEnable can veto a pending attack input. ClearNextAttackFlag is then
            // skipped, so the flags stay set for a later call.
            if (!CheckAttackEnable()) isToDecideNextAttack = false;
            
            if (isToDecideNextAttack)
            {
                //Attack Button for Attack Combo

                CheckTargetPresentAndLookAtTarget(_player.Target);

                // The combo wraps back to the first attack. With three attacks and current index
                // 2, nextAttack is 3, which is not below 3, so index 0 is used.
                int nextAttack = _player.CurrentAttackIndex + 1;

                if (nextAttack < _player.Skills.GetAttackArray().Length)
                {
                    _player.UseSkill(UserBattleType.Attack, nextAttack);

                }//Error handling: default Attack
                else
                {
                    _player.UseSkill(UserBattleType.Attack, 0);
                }

                // The flags are cleared only after an attack is issued. The true result tells the
                // caller a combo attack was started.
                ClearNextAttackFlag();
                return true;
            }
            return false;
            
        }


        /// <summary>
        /// Attack Btn Touch
        /// </summary>
        public override void OnClickAttackBtn()
        {

            // Clicks outside BattleState.Battle are ignored. In the tutorial, the click is also
            // reported to advance the tutorial's wait state.
            if (BattleManager.Instance.State != BattleState.Battle) return;
            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.Tutorial)
            {
                BattleManager.Instance.SetNextStateFlagForTutorial(TutorialStateInGamePlayer.WaitAttackClick, true);
            }

            // When the player accepts follow-up input, the click is buffered for ChooseNextAttack.
            if (_player.NextAttackInputEnable)
            {
                isAttackClicked = true;
            }

            // If input is not locked and an attack is allowed, the click starts a fresh combo from
            // attack 0 and puts the player in the Attack state.
            if (!_player.IsInputLocked && CheckAttackEnable())
            {
                //Attack Button
                ClearNextAttackFlag();
                CheckTargetPresentAndLookAtTarget(_player.Target);
                _player.UseSkill(UserBattleType.Attack, 0);
                _player.ChangeState(PlayerState.Attack);

            }
        }

        /// <summary>
        /// Maintain Attack Btn Touch : In InGame Attack Btn Not Used
        /// </summary>
        public override void OnPressAttackBtn()
        {

            if (BattleManager.Instance.State != BattleState.Battle) return;
            // Unlike a click, a press must pass CheckAttackEnable before it can even be buffered.
            if (!CheckAttackEnable()) return;

            if (_player.NextAttackInputEnable)
            {
                isAttackBtnPressed = true;
            }

            if (!_player.IsInputLocked && CheckAttackEnable())
            {
                //Attack Button
                ClearNextAttackFlag();
                CheckTargetPresentAndLookAtTarget(_player.Target);
                _player.UseSkill(UserBattleType.Attack, 0);
                _player.ChangeState(PlayerState.Attack);

            }
        }



    }
}
