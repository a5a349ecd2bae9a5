/*
 * Drives one player's portrait in the battle HUD, covering face, name, HP gauge, status icons,
 * class and team mark, along with hit flicker and flash effects. Load must run first. It stores
 * the Player, picks the face sprite by game mode and, for anyone but a PvP enemy, binds a
 * UISkillController. Update then feeds that controller cooldowns every frame. Most skill-button
 * methods forward to it and do nothing when none was bound. The face tint is animated by the
 * nested ColorChanger: a hit pushes it toward red and Update eases it back to white, while death
 * and revival pin it to gray or white.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIPlayerController : MonoBehaviour
    {
// ReSharper disable ArrangeTypeMemberModifiers
// ReSharper disable UnassignedField.Global
#pragma warning disable 169, 649
        [SerializeField] private Image _selectedMark;
        /// <summary>
        /// Its image holds the portrait sprite and receives the tint animated by _faceColorChanger.
        /// </summary>
        [SerializeField] private Button _face;
        [SerializeField] private Text _name;
        [SerializeField] private UIFillGauge _hpGauge;
        [SerializeField] private UIPlayerStatusChangers _statusChangers;
        [SerializeField] private Image _class;
        [SerializeField] private Image _attackedEffectInside;
        [SerializeField] private Image _attackedEffectOutside;
        [SerializeField] private Image _teamMarkIcon;
        /// <summary>
        /// Optional objects; ShowFlash and HideFlash check each one for null before toggling it.
        /// </summary>
        [SerializeField] private GameObject _teamMarkFlash;
        [SerializeField] private GameObject _leaderSkillFlash;
// ReSharper restore ArrangeTypeMemberModifiers
// ReSharper restore UnassignedField.Global
#pragma warning restore 169, 649
        private readonly Color DefaultColor = Color.white;
        /// <summary>
        /// Red is the damage target used by OnDamage; gray dims face, name and HP gauge on death,
        /// and white restores them on revival.
        /// </summary>
        private readonly Color DamageColor = new Color(1, 0, 0, 1);
        private readonly Color DeadColor = new Color(.5f, .5f, .5f, 1);
        private readonly Color AliveColor = new Color(1, 1, 1, 1);

        /// <summary>
        /// Seconds to reach DamageColor. StartChange divides the colour difference by it, so from
        /// white the green and blue channels fall at 10 per second.
        /// </summary>
        private const float DamageColorChangeDuration = 0.1f;
        private const float DefaultColorChangeDuration = 1f;

        /// <summary>
        /// Multipliers on Time.time inside Mathf.Sin; at 5 the |sin| flicker repeats every π/5 ≈
        /// 0.63 seconds.
        /// </summary>
        private float _attackedEffectInsideSpeed = 5;
        private float _attackedEffectOutsideSpeed = 5;

        private Player _player;

        /// <summary>
        /// Stays null for PvP enemies, because Load binds a skill controller only for other
        /// players.
        /// </summary>
        private UISkillController _uiSkillController;

        private RectTransform _selectedTransform;

        /// <summary>
        /// A mutable struct held in a field, so StartChange and Update change this stored value in
        /// place.
        /// </summary>
        private ColorChanger _faceColorChanger;

        private GamePlayMode _currentGamePlayMode;

        private RectTransform _rectTransform;

        private bool _isExtraSkillEffectFirst;

        public UIFillGauge HPGauge
        {
            get { return _hpGauge; }
        }

        public UIPlayerStatusChangers StatusChangers
        {
            get { return _statusChangers; }
        }

        public RectTransform RectTransform
        {
            get
            {
                // Lazily caches the component; Unity's overloaded null check also treats a
                // destroyed component as missing.
                if (null == _rectTransform)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }

                return _rectTransform;
            }
        }

        private void Awake()
        {
        }

        private void Start()
        {
            _selectedTransform = _selectedMark.GetComponent<RectTransform>();

            // Gives the changer a white target with zero velocity. Without it the default target
            // is transparent black, and the first Update would snap the face to that.
            _faceColorChanger.StartChange(this.DefaultColor, this.DefaultColor, 1);

            // Picks the font by the numeric value of the current language setting.
            _name.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
        }

        private void Update()
        {
            if (null != _player)
            {
                if (_player.Skills.IsSkillInitialized())
                {
                    // Pushes each skill's remaining cooldown to its button every frame, and calls
                    // OnCoolTimeOverButton on every frame in which a skill reports IsUsable.
                    for (int i = 0; i < _player.Skills.GetSkillArray().Length; ++i)
                    {
                        SkillInfo skillInfo = _player.Skills.GetSkillInfoForSkillWithIndex(i);
                        if (_uiSkillController != null)
                        {
                            _uiSkillController.UpdateTimer(i, skillInfo.CoolTimeLeft);
                            if(skillInfo.IsUsable)
                            {
                                _uiSkillController.OnCoolTimeOverButton(i);
                            }
                        }
                    }
                }
            }

            // Advances the tint toward the changer's target. Once it is reached, a change back to
            // DefaultColor over 0.5 seconds starts, which is how a damage flash fades to white.
            _faceColorChanger.Update(_face.image.color, this.DefaultColor, 0.5f);
            _face.image.color = _faceColorChanger.Current;
        }

        private void OnDestroy()
        {
            _player = null;

            // Drops sprite references on destruction; each object is checked first because it may
            // already be gone.
            if (null != _face && null != _face.image)
            {
                _face.image.sprite = null;
            }

            if (null != _selectedMark)
            {
                _selectedMark.sprite = null;
            }
        }

        public void SetFaceButtonInteraction(bool bInteractable)
        {
            _face.interactable = bInteractable;
        }

        public void SetSkillButtonInteractionAll(bool bInteractable)
        {
            if (_uiSkillController != null)
            {
                _uiSkillController.BlockSkillButton(bInteractable);
            }
        }

        public void ShowLeaderMark(bool isSelected)
        {
            _selectedMark.gameObject.SetActive(isSelected);
        }

        public void OnAvoid(bool bAvoid)
        {
        }

        public void OnDamage()
        {
            // Skips when the face is already red. StartChange also ignores a target it already
            // holds, so a repeated hit does not restart the change.
            if (_face.image.color != this.DamageColor)
            {
                _faceColorChanger.StartChange(_face.image.color, this.DamageColor, UIPlayerController.DamageColorChangeDuration);
            }
        }

        public void OnAlive()
        {
            // Sets the colour directly and makes it the changer's target with zero velocity, so
            // Update leaves the face white instead of animating it.
            _face.image.color = this.AliveColor;
            _faceColorChanger.StartChange(this.AliveColor, this.AliveColor, 1);
            _name.color = this.AliveColor;

            MakeHPGaugeBeAlive();
            if (_uiSkillController != null)
            {
                _uiSkillController.OnAlive(this.AliveColor);
            }

            // Requires Load to have run, since _player is dereferenced here; for the selected
            // player the button at index 2 is moved back into view.
            if (_player.IsSelectedPlayer == true)
            {
                SetSkillButtonMove(2, true);
            }

            // Re-enables the face button that OnDead disabled, together with all skill buttons.
            SetSkillButtonInteractionAll(true);
            SetFaceButtonInteraction(true);
        }

        public void OnDead()
        {
            // Pins the face to gray the same way OnAlive pins it to white, so Update does not
            // animate it away.
            _face.image.color = this.DeadColor;
            _faceColorChanger.StartChange(this.DeadColor, this.DeadColor, 1);

            SetFaceButtonInteraction(false);

            _name.color = this.DeadColor;

            MakeHPGaugeBeDead();

            if (_uiSkillController != null)
            {
                _uiSkillController.OnDead(this.DeadColor);
            }
        }

        private void MakeHPGaugeBeAlive()
        {
            _hpGauge.SetBackColor(this.AliveColor);
            _hpGauge.SetTextColor(this.AliveColor);
        }

        private void MakeHPGaugeBeDead()
        {
            // Empties the gauge before greying it, so a dead player shows no leftover HP.
            _hpGauge.Ratio = 0;

            _hpGauge.SetBackColor(this.DeadColor);
            _hpGauge.SetTextColor(this.DeadColor);
        }

        /// <summary>
        /// Unlike the guarded wrappers below, this and SetGlobalCoolTime dereference
        /// _uiSkillController directly. They must only be called for players that got skill buttons
        /// in Load.
        /// </summary>
        public void SetSkillButtonOnUseSkill(int buttonIndex, float coolTime)
        {
            _uiSkillController.OnUseSkill(buttonIndex, coolTime);
        }

        public void SetGlobalCoolTime(float coolTime)
        {
            _uiSkillController.OnGlobalCoolTime(coolTime);
        }

        /// <summary>
        /// Returns false when the current mode has no face sprite, for example any mode outside
        /// both cases in GetPlayerFace. By then _player is already stored and the rest of the setup
        /// is skipped. In TeamBattle, a level 12 player is labelled "Lv.12 " followed by the
        /// network nickname.
        /// </summary>
        public bool Load(Player player, int skillControllerIndex)
        {
            _currentGamePlayMode = Sharing.GetCurrentGamePlayMode();

            _player = player;

            _face.image.sprite = GetPlayerFace(player);
            if (_face.image.sprite == null)
            {
                return false;
            }

            if (player.IsPvPEnemy() == false)
            {
                InitializeSkillButton(player, skillControllerIndex);
            }

            // The face stays clickable unless this is a multiuser session and the player belongs
            // to another user.
            SetFaceButtonInteraction(!(Sharing.IsMultiuser == true && player.Self != Sharing.MyPlayerSelf));

            string name = string.Empty;
            // Modes not listed leave the name empty, giving a label such as "Lv.3 ".
            switch (Sharing.GetCurrentGamePlayMode())
            {
                case GamePlayMode.Stage:
                case GamePlayMode.PvP:
                case GamePlayMode.Raid:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                case GamePlayMode.Tutorial:
                    name = player.Definition.Name;
                    break;
                case GamePlayMode.TeamBattle:
                    name = player.Self.NetworkInfo.Nickname;
                    break;
            }

            _name.text = "Lv." + player.Level + " " + name;
            ShowLeaderMark(false);

            SetClassIcon(player.Self);

            SetTeamMarkIcon();

            return true;
        }

        /// <summary>
        /// PvP uses the affinity portrait and the other listed modes use the battle portrait; any
        /// other mode yields null, which makes Load return false.
        /// </summary>
        private Sprite GetPlayerFace(Player player)
        {
            switch (_currentGamePlayMode)
            {
                case GamePlayMode.Stage:
                case GamePlayMode.TeamBattle:
                case GamePlayMode.Raid:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                case GamePlayMode.Tutorial:
                    return player.Self.GetBattleFace();
                case GamePlayMode.PvP:
                    return player.Self.GetAffinityFace();
                default:
                    return null;
            }
        }

        /// <summary>
        /// The last Init argument is true when another user controls this player in a multiuser
        /// session.
        /// </summary>
        void InitializeSkillButton(Player player, int skillControllerIndex)
        {
            _uiSkillController = UIBattle.Instance.GetUISkillController(skillControllerIndex);
            _uiSkillController.Init(this, player.Self.Definition.Index, player, IsNotMySelfInTeamBattleMode());
            // Buttons 0 to 2 each get OnSkillButtonClicked as their click action, with no down or
            // pressed handler, and a press-after timer of one second.
            for (int i = 0; i < 3; ++i)
            {
                RegisterSkillButtonAction(i, null, null, OnSkillButtonClicked);
                SetPressAfterEventTimer(i, 1f);
            }
        }

        /// <summary>
        /// This wrapper and those that follow return without effect when Load bound no skill
        /// controller, as happens for a PvP enemy.
        /// </summary>
        public void SetSkillButtonMove(int buttonIndex, bool isAppear)
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.MoveButton(buttonIndex, isAppear, IsNotLederInTeamBattleMode());
        }

        public void SetSkillButtonEnable(bool isAppear)
        {
            if(_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.EnableButton(isAppear);
        }

        public void SetExtraSkillButtonEnable(bool isAppear)
        {
            if(_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.EnableExtraButton(isAppear);
        }

        public void RegisterSkillButtonAction(int buttonIndex, Action<int> buttonDown, Action<int> buttonPressed, Action<int> buttonClicked)
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.RegisterButtonAction(buttonIndex, buttonDown, buttonPressed, buttonClicked);
        }

        public void UnregisterSkillButtonAction(int buttonIndex, Action<int> buttonDown, Action<int> buttonPressed, Action<int> buttonClicked)
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.UnregisterButtonAction(buttonIndex, buttonDown, buttonPressed, buttonClicked);
        }

        public void RegisterSkillButtonPressAfterAction(int buttonIndex, Action<int> action)
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.RegisterButtonPressAfterAction(buttonIndex, action);
        }

        public void UnregisterSkillButtonPressAfterAction(int buttonIndex, Action<int> action)
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.UnregisterButtonPressAfterAction(buttonIndex, action);
        }

        public void RegisterSkillButtonInTimeAction(int buttonIndex, Action<int> action)
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.RegisterButtonInTimeAction(buttonIndex, action);
        }

        public void UnregisterSkillButtonInTimeAction(int buttonIndex, Action<int> action)
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.UnregisterButtonInTimeAction(buttonIndex, action);
        }

        public void SetPressAfterEventTimer(int buttonIndex, float time)
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.SetButtonPressAfterEventTime(buttonIndex, time);
        }

        public void ShowExtraSkillButtonEffect(bool isFirst, bool didExtraSkillEffectRotate)
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.ShowExtraSkillEffect(isFirst, didExtraSkillEffectRotate);
        }

        public void HideExtraSkillButtonEffect()
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.HideExtraSkillEffect();
        }

        public void ShowExtraSkillBlockCover()
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.ShowExtraSkillBlockCover();
        }

        public void HideExtraSkillBlockCover()
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.HideExtraSkillBlockCover();
        }

        public void ShowExtraSkillLockCover()
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.ShowExtraSkillLockCover();
        }

        public void HideExtraSkillLockCover()
        {
            if (_uiSkillController == null)
            {
                return;
            }

            _uiSkillController.HideExtraSkillLockCover();
        }

        public void AddStatusChanger(StatusChangerType type, float leftTime, bool isPersistent)
        {
            StatusChangers.Add(type, leftTime, isPersistent);
        }

        public void RemoveStatusChanger(StatusChangerType type)
        {
            StatusChangers.Remove(type);
        }

        public void SetClassIcon(PlayerInfo playerInfo)
        {
            _class.sprite = playerInfo.GetClassIcon();
        }

        public void ShowHPGaugeText()
        {
            HPGauge.ShowGaugeText();
        }

        public void HideHPGaugeText()
        {
            HPGauge.HideGaugeText();
        }

        public void SetHPGaugeRatio(float ratio)
        {
            HPGauge.Ratio = ratio;
        }

        public void SetHPGaugeMaximum(int maximum)
        {
            HPGauge.Maximum = maximum;
        }

        public void InitializePlayerStatusChangers()
        {
            _statusChangers.Initialize();
        }

        /// <summary>
        /// Routes a clicked skill index straight to the player's input controller;
        /// InitializeSkillButton registers it for buttons 0 to 2.
        /// </summary>
        public void OnSkillButtonClicked(int skillIndex)
        {
            _player.InputController.OnSkillButton(skillIndex);
        }

        /// <summary>
        /// The local isLeader is true when this player differs from CharActivities.Leader, so the
        /// result is true only for non-leaders in a multiuser session.
        /// </summary>
        public bool IsNotLederInTeamBattleMode()
        {
            bool isMultiUser = Sharing.IsMultiuser;
            bool isLeader = (_player != CharActivities.Leader);

            return isMultiUser && isLeader;
        }

        /// <summary>
        /// True only in a multiuser session when this player's PlayerInfo differs from
        /// Sharing.MyPlayerSelf, meaning another user's character.
        /// </summary>
        public bool IsNotMySelfInTeamBattleMode()
        {
            bool isMultiUser = Sharing.IsMultiuser;
            bool isMySelf = (_player.Self != Sharing.MyPlayerSelf);

            return isMultiUser && isMySelf;
        }

        public PlayerType GetPlayerType()
        {
            return _player.Self.Definition.PlayerType;
        }

        /// <summary>
        /// Adds a random offset of up to 6 units per axis to the current anchored position. Nothing
        /// here restores the position, so successive calls add up.
        /// </summary>
        public void ShakePosition(float x, float y)
        {
            Vector2 shakeVector2 = Vector2.zero;
            Vector2 direction = Vector2.zero;

            RectTransform rt = this.RectTransform;

            shakeVector2 = new Vector2(UnityEngine.Random.Range(-6f, 6f), UnityEngine.Random.Range(-6f, 6f));
            direction.Set(x, y);

            rt.anchoredPosition += shakeVector2;
        }

        public void FlickerAlphaInside()
        {
            Color color = _attackedEffectInside.color;

            // Taking |sin| keeps alpha in the range 0 to 1; at Time.time 0.1 with speed 5 it is
            // |sin 0.5| ≈ 0.48.
            float newAlpha = Mathf.Abs(Mathf.Sin(Time.time * _attackedEffectInsideSpeed));
            color.a = newAlpha;
            _attackedEffectInside.color = color;
        }

        public void FlickerFaceColorInside()
        {
            // Red stays full while green and blue swing between 0 and 0.5, about 0.24 at Time.time
            // 0.1. This writes the face colour directly, bypassing the changer.
            float alpha = (Mathf.Abs(Mathf.Sin(Time.time * _attackedEffectInsideSpeed))) * 0.5f;

            _face.image.color = new Color(1, alpha, alpha);
        }

        public void FlickerAlphaOutside()
        {
            Color color = _attackedEffectOutside.color;

            float newAlpha = Mathf.Abs(Mathf.Sin(Time.time * _attackedEffectOutsideSpeed));
            color.a = newAlpha;
            _attackedEffectOutside.color = color;
        }

        public void ShowFlickerEffect()
        {
            // The outer effect always shows; the inner one shows only in the non-PvP modes listed,
            // while PvP instead resets the face to white.
            _attackedEffectOutside.gameObject.SetActive(true);

            GamePlayMode gameMode = Sharing.GetCurrentGamePlayMode();
            switch (gameMode)
            {
                case GamePlayMode.Stage:
                case GamePlayMode.TeamBattle:
                case GamePlayMode.Raid:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                case GamePlayMode.Tutorial:
                    if(null != _attackedEffectInside)
                    {
                        _attackedEffectInside.gameObject.SetActive(true);
                    }
                    break;
                case GamePlayMode.PvP:
                    _face.image.color = Color.white;
                    break;
            }
        }

        public void HideFlickerEffect()
        {
            if(null != _attackedEffectInside)
            {
                _attackedEffectInside.gameObject.SetActive(false);
            }
            
            // Restores the face to the tint that matches the player's state, overwriting any
            // flicker colour; this needs a loaded _player.
            if(_player.IsDead == true)
            {
                _face.image.color = this.DeadColor;
            }
            else
            {
                _face.image.color = this.AliveColor;
            }

            _attackedEffectOutside.gameObject.SetActive(false);
        }

        public void SetTeamMarkIcon()
        {
            if(null == _teamMarkIcon)
            {
                return;
            }

            // Uses the account's mounted team mark rather than anything from _player, and loads
            // its icon path with a "_small" suffix. A missing table entry leaves the previous
            // sprite in place.
            int mountedTeamMarkIndex = UserGoodsInfo.GetMountedTeamMarkIndex();
            TRTeamMark teamMark = Tables.Instance.GetTeamMark(mountedTeamMarkIndex);
            if (teamMark != null)
            {
                _teamMarkIcon.sprite = AssetBundleLoader.Instance.LoadSprite(teamMark.IconPath1 + "_small");
            }
            else
            {
            }
        }

        public void ShowFlash()
        {
            // Nothing flashes before Load has stored a player, or for a PvP enemy.
            if(null == _player)
            {
                return;
            }

            if(_player.IsPvPEnemy() == true)
            {
                return;
            }

            if (null != _teamMarkFlash)
            {
                _teamMarkFlash.gameObject.SetActive(true);
            }

            if (null != _leaderSkillFlash)
            {
                _leaderSkillFlash.gameObject.SetActive(true);
            }
        }

        public void HideFlash()
        {
            if (null != _teamMarkFlash)
            {
                _teamMarkFlash.gameObject.SetActive(false);
            }

            if (null != _leaderSkillFlash)
            {
                _leaderSkillFlash.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Moves a colour toward a target at a constant per-channel velocity measured in real time,
        /// clamping at the target.
        /// </summary>
        private struct ColorChanger
        {
            private Color _velocity;
            private Color _target;
            private Color _current;

            public Color Target
            {
                get { return _target; }
            }

            public Color Current
            {
                get { return _current; }
            }

            /// <summary>
            /// Recomputes velocity only when the target changes, so asking for the same target
            /// again keeps the current speed. Duration must be non-zero. From white to DamageColor
            /// over 0.1 s the velocity is (0, -10, -10, 0).
            /// </summary>
            public void StartChange(Color current, Color target, float duration)
            {
                if (_target != target)
                {
                    _target = target;

                    this._velocity = (target - current) / duration;
                }
            }

            public Color Change(Color current)
            {
                current += _velocity * TimeHelper.DeltaRealTime;

                // Clamps each RGBA channel so it never overshoots: a rising or falling channel
                // stops at the target, and a zero-velocity channel snaps straight to it. With
                // green at 0.05, velocity -10 and a 0.016 s step, 0.05 - 0.16 = -0.11 is raised to
                // 0.
                for (int i = 0; i < 4; ++i)
                {
                    current[i] =
                        _velocity[i] > 0 ?
                            (current[i] > _target[i] ? _target[i] : current[i]) :
                            (_velocity[i] == 0 ? _target[i] :
                                (current[i] < _target[i] ? _target[i] : current[i]));
                }

                return current;
            }

            /// <summary>
            /// Steps the colour only while it differs from the target. On the step where it
            /// arrives, a change toward resetColor begins. Current then holds the result for the
            /// caller to apply.
            /// </summary>
            public void Update(Color currentColor, Color resetColor, float resetDuration)
            {
                if (currentColor != this.Target)
                {
                    currentColor = this.Change(currentColor);

                    if (currentColor == this.Target)
                    {
                        this.StartChange(currentColor, resetColor, resetDuration);
                    }
                }

                _current = currentColor;
            }
        }
    }
}
