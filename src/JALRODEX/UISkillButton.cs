/*
 * Drives one skill button: its cooldown and lock state, plus a hold-aware press pipeline that
 * passes the skill index to registered callbacks. OnButtonkDown fires the down callbacks and arms
 * a hold timer; while the button is held, Update fires the pressed callbacks each frame as long as
 * the pointer stays within a 60 unit circle around the button. When the timer expires, the in-time
 * callbacks run and the press counts as a hold. OnButtonUp then fires the press-after callbacks if
 * the hold time was reached, and the click callbacks, which after a hold also need TouchHelper's
 * selection and the pointer inside the button. OnUseSkill locks the button for a cooldown that
 * UICoolTimer's time-over callback later releases.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UISkillButton : MonoBehaviour
    {
        [SerializeField] private Image _icon = null;
        [SerializeField] private Button _button = null;
        [SerializeField] private UICoolTimer _coolTimer = null;
        [SerializeField] private Image _iconCover = null;
        [SerializeField] private GameObject _coolTimeFinishEffect = null;

        private bool _bInteractionLocked;
        private RectTransform _transform;
        //키 이벤트
        private int _playerIndex;
        private int _skillIndex;

        private UISkillController _uiSkillController = null;

        /// <summary>
        /// A three-component Color, so alpha is 1.
        /// </summary>
        static private readonly Color DisabledColor = new Color(0.5f, 0.5f, 0.5f);

        private System.Action<int> _buttonDown;
        private System.Action<int> _buttonPressed;
        private System.Action<int> _buttonClicked;
        private System.Action<int> _buttonInTimeEvent;
        private System.Action<int> _buttonPressAfterEvent;

        /// <summary>
        /// True from a pointer down until release, or until the pointer leaves the button circle.
        /// </summary>
        private bool _didButtonDown = false;
        private Timer _pressAfterEventTimer = new Timer();
        /// <summary>
        /// Hold length in seconds before the in-time callbacks fire; SetButtonPressAfterEventTime
        /// changes it.
        /// </summary>
        private float _pressAfterEventStartTime = 0.2f;
        /// <summary>
        /// Set when the hold timer expires and in-time listeners exist; it changes how OnButtonUp
        /// decides a click.
        /// </summary>
        private bool _bottonPress = false;

        /// <summary>
        /// Makes the first Update after a down skip the pressed callbacks.
        /// </summary>
        private bool _isFirstButtonDown;

        public bool IsActivated
        {
            get
            {
                // PvP modes never report the button as ready.
                if (Sharing.IsPvPMode || Sharing.IsPvPAIMode)
                {
                    return false;
                }

                if (_bInteractionLocked)
                {
                    return false;
                }
                if (_coolTimer == null)
                {
                    return true;
                }
                // Ready only when the remaining cooldown is exactly zero; with no timer assigned,
                // only the lock matters.
                return _coolTimer.LeftTime == 0.0f;
            }
        }

        public RectTransform RectTransform
        {
            get { return _transform; }
        }

        public float PressAfterEventStartTime
        {
            get { return _pressAfterEventStartTime; }
        }

        private void Awake()
        {
            useGUILayout = false;

            // Falls back to a child Button, and quits the app when neither a Button nor a
            // RectTransform can be found.
            if (_button == null)
            {
                _button = GetComponentInChildren<Button>();
                if (_button == null)
                {
                    AppHelper.Quit("Failed: _button = GetComponentInChildren<Button>()");
                    return;
                }
            }
            _transform = GetComponent<RectTransform>();
            if (_transform == null)
            {
                AppHelper.Quit("Failed: _transform = GetComponent<RectTransform>()");
                return;
            }

            if (_coolTimer != null)
            {
                // The cooldown timer calls back here when it runs out, which is how the button
                // unlocks after OnUseSkill.
                _coolTimer.OnTimeOverCallback = OnTimeOver;
            }
        }

        private void OnDisable()
        {
            // Hides the finish effect whenever the button is disabled.
            HideCoolTimeFinishEffet();
        }
        private void Update()
        {
            // The hold timer is stepped here, so hold detection needs this component active.
            _pressAfterEventTimer.Update();

            //홀드시 판정 방식 변경
            if (_didButtonDown == true)
            {
                Vector2 mousePos = Input.mousePosition;

                // Leaving the circle ends hold tracking for the frames that follow.
                if (IsPointInButtonButton(mousePos) == false)
                {
                    _didButtonDown = false;
                }

                if (_isFirstButtonDown)
                {
                    _isFirstButtonDown = false;
                }
                else if (_buttonPressed != null && _button.interactable == true)
                {
                    _buttonPressed(_skillIndex);
                }
            }
        }

        // Callback
        private void OnTimeOver(object sender)
        {
            // Ignores callbacks from any timer other than this button's own.
            if (sender != _coolTimer)
                return;

            // A button locked through Enable, or in PvP, stays locked and shows no finish effect.
            if (IsActivated == true)
            {
                UnlockButton();

                ShowCoolTimeFinishEffet();
            }
        }

        private void ShowCoolTimeFinishEffet()
        {
            if (null != _coolTimeFinishEffect)
            {
                _coolTimeFinishEffect.SetActive(true);
            }
        }
        private void HideCoolTimeFinishEffet()
        {
            if (null != _coolTimeFinishEffect)
            {
                _coolTimeFinishEffect.SetActive(false);
            }
        }

        public bool Load(UISkillController uiSkillController, int playerIndex, int skillIndex, Sprite skillIcon, int index)
        {
            _uiSkillController = uiSkillController;

            _playerIndex = playerIndex;
            _skillIndex = skillIndex;

            _icon.sprite = skillIcon;
            // The fields are stored even when the sprite is null; false tells the caller no icon
            // was set.
            if (_icon.sprite == null)
            {
                return false;
            }
            return true;
        }

        public void OnUseSkill(float coolTime)
        {
            if (_coolTimer != null)
            {
                _coolTimer.SetTimer(coolTime);
            }
            // Locks regardless of the cooldown length; only the time-over callback or UnlockButton
            // reopens it.
            LockButton();
        }

        public void OnAlive(Color color)
        {
            if (_coolTimer != null)
            {
                // Zeroes the cooldown and applies the tint; interactability is not changed here.
                _coolTimer.SetTimer(0.0f);
            }

            _button.image.color = color;
            _icon.color = color;
        }

        public void OnDead(Color color)
        {
            // Inactive buttons are skipped; otherwise OnUseSkill(0) locks the button with no
            // cooldown.
            if (gameObject.activeSelf)
            {
                OnUseSkill(0.0f);
                _button.image.color = color;
                _icon.color = color;
            }
        }

        public void Move(bool isAppear, bool isNotLederInTeamBattleMode)
        {
            // For a non-leader in team battle the Button component is disabled outright, and the
            // interactable flag is left alone.
            if (isNotLederInTeamBattleMode)
            {
                _button.enabled = false;
            }
            else {
                _button.interactable = isAppear;
            }

            gameObject.SetActive(isAppear);
        }
        public void Enable(bool isAppear)
        {
            _button.interactable = isAppear;

            // Also read by IsActivated and ChangeButtonColor, so Enable(false) stops UnlockButton
            // from reopening the button.
            _bInteractionLocked = !isAppear;

            if (_iconCover != null)
            {
                _iconCover.gameObject.SetActive(!isAppear);
            }
        }

        public void ChnageIconColor(bool isInteractable)
        {
            _icon.color = isInteractable == true ? Color.white : DisabledColor;
        }
        public void UnlockButton()
        {
            // A running cooldown, a lock or PvP mode keeps the button non-interactable.
            if (IsActivated)
            {
                _button.interactable = true;
            }
        }

        public void LockButton()
        {
            _button.interactable = false;
        }

        public void ChangeButtonColor()
        {
            // Colors the button only by the Enable lock, not by the cooldown.
            bool isActivated = !_bInteractionLocked;
            _button.image.color = isActivated == true ? Color.white : DisabledColor;
        }
        
        public void UpdateTimer()
        {
            if (_coolTimer != null)
            {
                _coolTimer.UpdateTimer();
            }
        }

        //홀드시 판정 방식 변경
        public void OnButtonkDown()
        {
            _didButtonDown = true;
            _isFirstButtonDown = true;

            // The down callbacks fire only on an interactable button, but hold tracking and the
            // timer start in every case.
            if (_buttonDown != null && _button.interactable == true)
            {
                _buttonDown(_skillIndex);
            }

            // A timer that is already running is not restarted, so a second down during a hold
            // keeps the original deadline.
            if (_pressAfterEventTimer.IsActive == false)
            {
               _pressAfterEventTimer.SetTimer(_pressAfterEventStartTime);
                _pressAfterEventTimer.SetTimeOverAction(this, OnButtonInTime);

            }
        }

        public void OnButtonInTime(object obj)
        {
           if (_buttonInTimeEvent != null)
           {
                // Without in-time listeners the press is never marked as a hold, so the release
                // counts as a plain click.
                _bottonPress = true;
                _buttonInTimeEvent(_skillIndex);
           }
        }

        public void OnButtonUp()
        {
            // Fires only when the hold ran past its time; for example, releasing 0.3 s into a 0.2
            // s hold fires it, while a quicker release skips it.
            if (_pressAfterEventTimer.IsTimeOver() && _buttonPressAfterEvent != null)
            {
                _buttonPressAfterEvent(_skillIndex);
            }

            _pressAfterEventTimer.StopTimer();
            _didButtonDown = false;

            var touchHelper = TouchHelper.Instance;

            // After a hold, a click also needs TouchHelper to have a selection and the pointer to
            // still be over the button; the selection is then consumed.
            if (_bottonPress == true)
            {
                if (touchHelper.SelectFirst())
                {
                    Vector2 mousePos = Input.mousePosition;

                    if (IsPointInButtonButton(mousePos))
                    {
                        if (_buttonClicked != null && _button.interactable == true)
                        {
                            _buttonClicked(_skillIndex);
                        }
                        touchHelper.UseSelected(true);
                    }
                }
            }
            else
            {
                // A short press clicks directly whenever the button is interactable.
                if (_buttonClicked != null && _button.interactable == true)
                {
                    _buttonClicked(_skillIndex);
                }
            }

            // Reset so the next press starts as a plain click.
            _bottonPress = false;

        }

        public void RegisterButtonPressedAction(System.Action<int> action)
        {
            // Null is ignored. Delegates are multicast, so registering one action twice calls it
            // twice, and each unregister removes one instance.
            if (action != null)
            {
                _buttonPressed += action;
            }
        }

        public void RegisterButtonDownAction(System.Action<int> action)
        {
            if (action != null)
            {
                _buttonDown += action;
            }
        }

        public void RegisterButtonClickedAction(System.Action<int> action)
        {
            if (action != null)
            {
                _buttonClicked += action;
            }
        }

        public void UnregisterButtonPressedAction(System.Action<int> action)
        {
            _buttonPressed -= action;
        }

        public void UnregisterButtonDownAction(System.Action<int> action)
        {
            _buttonDown -= action;
        }

        public void UnregisterButtonClickedAction(System.Action<int> action)
        {
            _buttonClicked -= action;
        }

        public void RegisterButtonPressAfterAction(System.Action<int> action)
        {
            if (action != null)
            {
                _buttonPressAfterEvent += action;
            }
        }

        public void UnregisterButtonPressAfterAction(System.Action<int> action)
        {
            _buttonPressAfterEvent -= action;
        }

        public void SetButtonPressAfterEventTime(float time)
        {
            // Takes effect at the next down, when the timer is armed.
            _pressAfterEventStartTime = time;
        }

        public void RegisterButtonInTimeAction(System.Action<int> action)
        {
            if (action != null)
            {
                _buttonInTimeEvent += action;
            }
        }

        public void UnregisterButtonInTimeAction(System.Action<int> action)
        {
            _buttonInTimeEvent -= action;
        }

        public bool IsPointInButtonButton(Vector2 point)
        {
            RectTransform rect = _button.GetComponent<RectTransform>();
            // The hit test is a circle of radius 60 around the button's RectTransform position,
            // not its rectangle.
            return CollisionHelper.IsPointInCircle(rect.position, 60, point);
        }
    }
}
