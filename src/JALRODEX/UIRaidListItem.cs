/*
 * A scroll list row for one raid in Raids.Instance.Items, chosen by the item's _index; Set fills
 * the face, status, countdown, joiners, finder, attribute, level, HP gauge and action button, and
 * keeps the parent list for OnButton. The nested Face and Timer are public and reused by UIRaid:
 * Face loads localized status sprites indexed by RaidState, and Timer counts down to a Unix
 * timestamp in real time. Update ticks the Timer only in the Wait state and refreshes the face and
 * hides the button when it reaches zero.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIRaidListItem : UISmartScrollItem
	{
		[Serializable]
		public class Face
		{
			[SerializeField]
			private Image _face;
			[SerializeField]
			private Image _status;

			/// <summary>
			/// Order Doing, Fail, Wait, Success must match RaidState's numbering, since SetState
			/// indexes this array with the cast state.
			/// </summary>
			private Sprite[] _statusSprites;

			public void Awake()
			{ initRaidList(); }

			private void initRaidList()
			{
				string[] texts = new string[] { "Doing", "Fail", "Wait", "Success" };
				_statusSprites = new Sprite[texts.Length];
				if (_statusSprites == null)
				{
					AppHelper.Quit( "Failed: _statusSprites = new Sprite[" + texts.Length + "]" );
					return;
				}
				for (int i = 0; i < _statusSprites.Length; ++i)
				{
					_statusSprites[i] = AppHelper.LoadSprite( Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.RaidTexts, texts[i] + "_" + LangSettings.GetShortName() );
					if (_statusSprites[i] == null)
					{
						AppHelper.Quit();
						return;
					}
				}
			}

			public void OnDestroy()
			{
				if (_statusSprites != null)
				{
					for (int i = 0; i < _statusSprites.Length; ++i)
					{ _statusSprites[i] = null; }
					_statusSprites = null;
				}
				_status.sprite = null;
				_face.sprite = null;
			}

			public void SetState(RaidState state)
			{
				// Rewarded shares the Success sprite, so only the four states in the name list
				// need sprites.
				state = (state == RaidState.Rewarded) ? RaidState.Success : state;
				// Reloads the sprites if SetState runs before Awake or after OnDestroy cleared
				// them.
				if (_statusSprites == null)
				{
					initRaidList();
				}
				_status.sprite = _statusSprites[(int)state];
			}

			public void SetFace(Sprite face)
			{ _face.sprite = face; }
		}

		[Serializable]
		public class Timer
		{
			[SerializeField]
			protected Text _time;

			private float _timeLeft;
			private int _currentSeconds;


			public bool IsOver
			{ get { return (_currentSeconds == 0); } }
			public GameObject GameObject
			{ get { return _time.gameObject; } }

			protected virtual void SetTime()
			{
				// 3725 seconds gives 1, 2 and 5, shown as "01:02:05"; hours do not wrap at 24.
				int hour = _currentSeconds / 3600;
				int min = (_currentSeconds % 3600) / 60;
				int sec = (_currentSeconds % 60);

				_time.text = string.Format( "{0:00}:{1:00}:{2:00}", hour, min, sec );
			}

			public void Initialize(int timeStamp)
			{
				int now;
				DateTime day = DateTime.UtcNow;
				// now is UTC seconds since the Unix epoch; a timestamp 1000 seconds ahead starts
				// at 1000 ("00:16:40"), and one already passed starts at zero.
				TimeSpan span = day.Subtract( new DateTime( 1970, 1, 1 ) );
				now = (int)span.TotalSeconds;

				if (now > timeStamp)
				{ _timeLeft = _currentSeconds = 0; }
				else
				{ _timeLeft = _currentSeconds = timeStamp - now; }

				SetTime();
			}

			// Return: true - Time over.
			public bool Update()
			{
				// Subtracts real frame time; the whole seconds round up, so 4.2 seconds left shows
				// "00:00:05", and the text is rebuilt only when that whole number changes.
				_timeLeft -= TimeHelper.DeltaRealTime;
				int rounding = Mathf.CeilToInt( _timeLeft );
				if (_currentSeconds != rounding)
				{
					_currentSeconds = rounding;
					SetTime();
				}

				return IsOver;
			}
		}


		protected void Awake()
		{
			base.Awake();

			_face.Awake();
			Font font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
			_finder.font = font;
			_levelName.font = font;
			_joiners.font = font;

			// Index order Fight, Reward, Result matches the sprite indices SetButton picks for
			// Wait, Success and Rewarded.
			string[] texts = new string[] { "Fight", "Reward", "Result" };
			_buttonTextSprites = new Sprite[texts.Length];
			if (_buttonTextSprites == null)
			{
				AppHelper.Quit( "Failed: _buttonTextSprites = new Sprite[" + texts.Length + "]" );
				return;
			}
			for (int i = 0; i < _buttonTextSprites.Length; ++i )
			{
				_buttonTextSprites[i] = AppHelper.LoadSprite( Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.RaidTexts, texts[i] + "_" + LangSettings.GetShortName() );
				if (_buttonTextSprites[i] == null)
				{
					AppHelper.Quit();
					return;
				}
			}

			_joinersSuffix = Tables.Instance.GetString( 31000 );
		}

		protected void OnDestroy()
		{
			base.OnDestroy();

			_face.OnDestroy();
			_finder.font = null;
			_levelName.font = null;
			_joiners.font = null;
			_buttonText.sprite = null;
			if (_buttonTextSprites != null)
			{
				for (int i = 0; i < _buttonTextSprites.Length; ++i)
				{ _buttonTextSprites[i] = null; }
				_buttonTextSprites = null;
			}

			_raid = null;
			_parent = null;
		}

		private void Update()
		{
			// Only Wait-state raids count down; at zero the face is set to Wait again and the
			// action button hidden.
			if (_raid.State == RaidState.Wait && !_timer.IsOver)
			{
				if (_timer.Update())
				{
					_face.SetState( RaidState.Wait );
					_button.SetActive( false );
				}
			}
		}

		private void SetButton()
		{
			// Any state other than Wait, Success or Rewarded keeps -1 and hides the button.
			int spriteIndex = -1;

			if (_raid.State == RaidState.Wait)
			{ spriteIndex = 0; }
			else if (_raid.State == RaidState.Success)
			{ spriteIndex = 1; }
			else if (_raid.State == RaidState.Rewarded)
			{ spriteIndex = 2; }

			if (spriteIndex != -1)
			{ _buttonText.sprite = _buttonTextSprites[spriteIndex]; }

			_button.SetActive( spriteIndex != -1 );
		}

		public void Set(UIRaidList parent)
		{
			// _index comes from the scroll item base and selects this row's raid.
			_raid = Raids.Instance.Items[_index];

			_face.SetFace( _raid.Face );
			_face.SetState( _raid.State );
			_timer.Initialize( _raid.FinishTime );
			_joiners.text = _raid.Joiners + _joinersSuffix;
			_finder.text = _raid.FinderName;
			_attribute.sprite = _attributeSprites[_raid.AttributeIndex];
			_levelName.text = _raid.LevelName;
			_hpGauge.ImmediateRatio = _raid.HitpointRatio;
			SetButton();

			_parent = parent;
		}

		/// <summary>
		/// Needs Set to have run, which stores both the raid and the parent.
		/// </summary>
		public void OnButton()
		{ _parent.OnItemSelected( _raid ); }



		[SerializeField]
		private Face _face;
		[SerializeField]
		private Text _joiners;
		[SerializeField]
		private Timer _timer;
		[SerializeField]
		private Text _finder;
		[SerializeField]
		private Image _attribute;
		[SerializeField]
		private Text _levelName;
		[SerializeField]
		private UIFillGauge _hpGauge;
		[SerializeField]
		private GameObject _button;
		[SerializeField]
		private Image _buttonText;

		[SerializeField]	// Set these at prefab.
		private Sprite[] _attributeSprites;

		private Sprite[] _buttonTextSprites;
		private UIRaidList _parent;

		private RaidInfo _raid;
		private string _joinersSuffix;
	}
}
