/*
 * Runs the in-game tutorial as a sequence of rows from the TutorialInGame table. Each ChangeState
 * exits the current step, moves the command index on and enters the step named by the next row's
 * Type. Step objects are built once, stored by TutorialStateInGamePlayer value, and hold the
 * controller so they can call back into it, as the skip button does with GotoEnd.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class TutorialBase
    {
        public TutorialController  _controller;
        public TutorialStateInGamePlayer _state;

        public TutorialBase(TutorialController controller, TutorialStateInGamePlayer state)
        {
            _controller = controller;
            _state = state;
        }

        public virtual void EnterState() { }
        public virtual void OnUpdate() { }
        public virtual void ExitState() { }

		/// <summary>
		/// Returns without building anything when no TutorialRender instance exists, because that
		/// object's transform is the button's parent.
		/// </summary>
		public void CreateSkipButton(Vector2 pos, string imageName)
		{
			GameObject canvasParent;
			if (TutorialRender.Instance != null)
			{
				canvasParent = TutorialRender.Instance.transform.gameObject;
			}
			else
			{
				return;
			}

			GameObject skipButton = new GameObject("SkipButton");
			Button button = skipButton.AddComponent<Button>();
			button.onClick.AddListener(OnClickSkipButton);

			Image image = skipButton.AddComponent<Image>();
			image.sprite = AssetBundleLoader.Instance.LoadSprite("scenario_btn_skip");
			
			// SetParent keeps world position and scale by default. Local position, then scale
			// (after SetNativeSize matches the sprite's pixel size), are therefore set afterwards
			// to place the button at pos relative to the canvas object.
			skipButton.gameObject.GetComponent<RectTransform>().SetParent(canvasParent.GetComponent<RectTransform>());
			skipButton.transform.localPosition = new Vector3(pos.x, pos.y, 0.0f);
			image.SetNativeSize();
			image.gameObject.GetComponent<Transform>().localScale = new Vector2(1.0f, 1.0f); // 사이즈 조절
		}

		/// <summary>
		/// Jumps to the final tutorial row. If a battle UI exists, it then re-enables the tactics
		/// button and each player controller's extra-skill button, and hides the lock cover.
		/// </summary>
		public void OnClickSkipButton()
		{
			_controller.GotoEnd();

			if (UIBattle.Instance != null)
			{
				UIBattle.Instance.SetTacticsButtonEnabel(true);
				UIBattle.Instance.ShowChangeTacticsButton();

				for (int i = 0; i < UIBattle.Instance.GetUIPlayerControllerCount(); ++i)
				{
					UIBattle.Instance.GetUIPlayerController(i).SetExtraSkillButtonEnable(true);
					UIBattle.Instance.GetUIPlayerController(i).HideExtraSkillLockCover();
				}
			}
		}
    }

    public class TutorialController
    {
        private TutorialBase _currentState;
        private TutorialBase[] _tutorialGroup = new TutorialBase[8];

        private TutorialStateInGamePlayer _tutorialState;
    
        private float _currentTimeScale;
        /// <summary>
        /// Row count of the TutorialInGame table, read once; command indices run from 0 to this
        /// minus one.
        /// </summary>
        private int _commandLength;
        /// <summary>
        /// -1 means no command has started; the first ChangeState moves it to row 0.
        /// </summary>
        private int _currentCommandIndex = -1;
        private TutorialCommander _commander;

        public TutorialController()
        {
            _tutorialGroup[(int)TutorialStateInGamePlayer.None] = new TutorialStateNone(this, TutorialStateInGamePlayer.None);
            _tutorialGroup[(int)TutorialStateInGamePlayer.WaitAttackClick] = new TutorialStateWaitAttackClick(this, TutorialStateInGamePlayer.WaitAttackClick);
			_tutorialGroup[(int)TutorialStateInGamePlayer.FreePlay] = new TutorialStateFreePlay(this, TutorialStateInGamePlayer.FreePlay);
			_tutorialGroup[(int)TutorialStateInGamePlayer.WaitChangeSelectPlayer] = new TutorialStateWaitChangeSelectPlayer(this, TutorialStateInGamePlayer.WaitChangeSelectPlayer);
			_tutorialGroup[(int)TutorialStateInGamePlayer.WaitEnemyUseSkill] = new TutorialStateWaitEnemyUseSkill(this, TutorialStateInGamePlayer.WaitEnemyUseSkill);
			_tutorialGroup[(int)TutorialStateInGamePlayer.WaitTacticsClick] = new TutorialStateWaitTacticsClick(this, TutorialStateInGamePlayer.WaitTacticsClick);
			_tutorialGroup[(int)TutorialStateInGamePlayer.WaitEnemyHitPoint] = new TutorialStateWaitEnemyHitPoint(this, TutorialStateInGamePlayer.WaitEnemyHitPoint);
			_tutorialGroup[(int)TutorialStateInGamePlayer.WaitExSkillClick] = new TutorialStateWaitExSkillClick(this, TutorialStateInGamePlayer.WaitExSkillClick);

            _commandLength = Tables.Instance.GetTableLength(TableType.TutorialInGame);
            _commander = new TutorialCommander();
        }

        public TutorialStateInGamePlayer CurrentState
        {
            get { return _tutorialState; }
        }

        public int CurrentCommandIndex
        {
            get { return _currentCommandIndex; }
        }

        public TutorialCommander TutorialCommander
        {
            get { return _commander; }
        }

        /// <summary>
        /// True until the index reaches the last row. With 10 rows, for example, it is true for
        /// indices -1 through 8 and false at 9, the index GotoEnd sets.
        /// </summary>
        public bool IsTutorialPlaying
        {
            get
            {
                if (_currentCommandIndex < (_commandLength - 1))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void StartController()
        {

        }

        /// <summary>
        /// This is the only method that writes _tutorialState, so CurrentState does not follow
        /// ChangeState or GotoEnd; it also runs no enter or exit hook.
        /// </summary>
        public void SetCurrentState(TutorialBase temp)
        {
            _currentState = temp;
            if (temp != null)
            {
                _tutorialState = temp._state;
            }
            else
            {
                _tutorialState = TutorialStateInGamePlayer.None;
            }
        }

        public void ChangeState()
        {
            if (_currentState != null)
            {
                _currentState.ExitState();
            }

            // The index moves on before the bounds check, so once past the last row each further
            // call still increments it but enters no step.
            _currentCommandIndex++;

            if (_currentCommandIndex >= _commandLength)
            {
                return;
            }

            TRTutorialInGame row = Tables.Instance.GetInGameTutorialRow(_currentCommandIndex);
            if (row != null)
            {
                // Enum.Parse maps the row's Type text to a member by name and throws if the text
                // names none; that value then selects the step from _tutorialGroup.
                int getState = (int)System.Enum.Parse(typeof(TutorialStateInGamePlayer), row.Type);
                TutorialStateInGamePlayer state = (TutorialStateInGamePlayer)getState;

                _currentState = _tutorialGroup[(int)state];
                if (_currentState != null)
                {
                    _currentState.EnterState();
                }
            }
        }

        public void GotoEnd()
        {
            if (_currentState != null)
            {
                _currentState.ExitState();
            }

            // Skips straight to the last row whatever the progress, and enters its step; only the
            // step that was current gets ExitState.
            _currentCommandIndex = _commandLength - 1;

            TRTutorialInGame row = Tables.Instance.GetInGameTutorialRow(_currentCommandIndex);
            if (row != null)
            {
                int getState = (int)System.Enum.Parse(typeof(TutorialStateInGamePlayer), row.Type);
                TutorialStateInGamePlayer state = (TutorialStateInGamePlayer)getState;

                _currentState = _tutorialGroup[(int)state];
                if (_currentState != null)
                {
                    _currentState.EnterState();
                }
            }
        }

        public void Update()
        {
            if (_currentState != null)
            {
                _currentState.OnUpdate();
            }
        }
    }
}
