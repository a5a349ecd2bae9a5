/*
 * Shows the HP gauge of the current target and restyles it by the kind of target. ChangeTarget
 * picks a TargetHPGaugeMode from the target's type, calls SetMode only when that mode differs from
 * _currentMode, then fills the level text, status changers and gauge values and shows the panel.
 * SetMode uses the enum value as an index into _backgrounds, _bars and _faceToMode, so those
 * arrays must be ordered Boss, NamedEnemy, NormalEnemy. In PvP mode the panel hides itself in
 * Start and again on every ChangeTarget.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public enum TargetHPGaugeMode
	{
		/// <summary>
		/// Starting value of _currentMode, so the first ChangeTarget differs from it and calls
		/// SetMode; it must never reach SetMode itself, because it casts to the index -1.
		/// </summary>
		Invalid = -1,
		Boss = 0,
		NamedEnemy,
		NormalEnemy,
	}

	public class UITargetHPGauge : MonoBehaviour
	{
		[SerializeField] private UIFillGauge _gauge;
		[SerializeField] private Text _level;
		[SerializeField] private Text _name;
		[SerializeField] private UITargetStatusChangers _statusChangers;

		[SerializeField] private Sprite[] _backgrounds;
		[SerializeField] private Sprite[] _bars;
		[SerializeField] private Image[] _faceToMode;

		private Image _face;
		private TargetHPGaugeMode _currentMode = TargetHPGaugeMode.Invalid;

		public UIFillGauge Gauge { get { return _gauge; } }
		public UITargetStatusChangers StatusChangers { get { return _statusChangers; } }

		private void Awake()
		{
			useGUILayout = false;
		}

		private void Start()
		{
			_name.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
			// Default face until SetMode picks the face for a mode; OnDestroy clears whichever
			// face is current.
			_face = _faceToMode[0];

			if (Sharing.IsPvPMode)
			{
				gameObject.SetActive(false);
				return;
			}
		}

		private void OnDestroy()
		{
			if (_face != null)
			{
				_face.sprite = null;
			}

			_gauge.Back.sprite = null;
		}

		public void SetMode(TargetHPGaugeMode mode, SkillUser target)
		{
			int index = (int)mode;
			_gauge.Back.sprite = _backgrounds[index];
			_gauge.Bar.sprite = _bars[index];
			_face = _faceToMode[index];
			_face.gameObject.SetActive(true);
			_face.sprite = target.RoundFace;
			
			// 현재 모드가 무엇인지 알려준다.
			_currentMode = mode;
		}

		public void ChangeTarget(SkillUser target)
		{
			if (Sharing.IsPvPMode)
			{
				gameObject.SetActive(false);
				return;
			}

			if (target != null)
			{
				// The Boss type is checked first, a PvP enemy then becomes NamedEnemy, and an
				// Enemy flagged as a middle boss becomes Boss.
				TargetHPGaugeMode mode = target as Boss != null ? TargetHPGaugeMode.Boss : TargetHPGaugeMode.NormalEnemy;

				Enemy enemy = target as Enemy;
				// 일단 PvP는 여기로 다이렉트로 pvp인지 확인한다.
				if (target.IsPvPEnemy()) 
				{
					mode = TargetHPGaugeMode.NamedEnemy;
				}

				if (enemy != null)
				{
					if (enemy.IsMiddleBoss)
					{
						mode = TargetHPGaugeMode.Boss;
					}
					else
					{
						mode = TargetHPGaugeMode.NormalEnemy;
						return;
					}
				}

				// Sprites and face change only when the mode changes, so consecutive targets of
				// the same kind keep the styling that is already applied.
				if (_currentMode != mode)
				{
					SetMode(mode, target);
				}

				_level.text = "Lv " + target.Level + " " + target.Name;
				_name.text = string.Empty;
				_statusChangers.OnEnemyChanged(target);
				_gauge.MaxNumber = target.MaxHitpoint;
				_gauge.ImmediateRatio = target.GetStatus(StatusType.Hitpoint) / target.MaxHitpoint;

				CharActivities.OnTargetChanged();
				gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
