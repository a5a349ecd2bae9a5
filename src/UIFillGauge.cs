/*
 * Animates a UI Image fill toward a target ratio each frame and mirrors it as a count or
 * percentage text. Callers set Ratio for an animated change or ImmediateRatio for a jump. Awake
 * picks one update routine: a single bar, or a bar plus an afterimage that lags behind on
 * decreases. SetText runs after fill changes and redraws only when the displayed integer changes,
 * unless forced.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFillGauge : MonoBehaviour
{
	[SerializeField]
	private Image _back;

	[SerializeField]
	public Image _bar;

	[SerializeField]
	public Image _afterimage;

	[SerializeField]
	public Text _text;

	[SerializeField]
	public Image _character;

	[SerializeField]
	private float _speed = 1f;

	[SerializeField]
	private float _firstSpeed = 3f;

	[SerializeField]
	private bool _percentageText;

	[SerializeField]
	private bool _displayCurrentOnly;

	/// <summary>
	/// Ratio the bar moves toward; the update routines stop once the fill equals it exactly, which
	/// the clamping in each step guarantees.
	/// </summary>
	private float _targetRatio;

	private float _maximum;

	private OnWhateverDelegate OnUpdate;

	/// <summary>
	/// Last displayed integer, a percent or a count depending on mode, used to skip unchanged
	/// redraws.
	/// </summary>
	public float _lastCurrent;

	public float runner;

	public Image Back
	{
		get
		{
			return _back;
		}
	}

	public Image Bar
	{
		get
		{
			return _bar;
		}
	}

	public Text Text
	{
		get
		{
			return _text;
		}
	}

	public float Speed
	{
		set
		{
			_speed = value;
		}
	}

	public float Ratio
	{
		get
		{
			// With an afterimage the reported ratio is the lagging one, so it reaches the target
			// only after the drain finishes.
			if (_afterimage == null)
			{
				return _bar.fillAmount;
			}
			return _afterimage.fillAmount;
		}
		set
		{
			_targetRatio = value;
		}
	}

	public float ImmediateRatio
	{
		set
		{
			// Changes under 0.01 are ignored. The afterimage keeps the old bar value, so a drop
			// shows at once and OnUpdateDual then drains the afterimage.
			if (!(Mathf.Abs(_bar.fillAmount - value) <= 0.01f))
			{
				if (_afterimage != null)
				{
					_afterimage.fillAmount = _bar.fillAmount;
				}
				_bar.fillAmount = (_targetRatio = value);
				SetText(true);
			}
		}
	}

	public int Maximum
	{
		set
		{
			_maximum = value;
			// Setting the maximum also fills the bar; the forced SetText covers the case where
			// ImmediateRatio skipped because the bar was already near full.
			ImmediateRatio = 1f;
			SetText(true);
		}
	}

	public int MaxNumber
	{
		set
		{
			// Unlike Maximum, this only changes the count used for text, without refilling or
			// redrawing.
			_maximum = value;
		}
	}

	private void Awake()
	{
		base.useGUILayout = false;
		if (_bar == null)
		{
			_bar = GetComponent<Image>();
			if (_bar == null)
			{
				AppHelper.Quit("Failed: _image = GetComponent<Image>()");
				return;
			}
		}
		// The routine is chosen once here, so assigning _afterimage after Awake does not switch
		// modes.
		if (_afterimage == null)
		{
			OnUpdate = OnUpdateSingle;
		}
		else
		{
			OnUpdate = OnUpdateDual;
		}
	}

	private void Update()
	{
		if (OnUpdate != null)
		{
			OnUpdate();
		}
	}

	private void SetText(bool bForced)
	{
		if (_text != null)
		{
			if (_percentageText && _character != null)
			{
				int percent = (int)(_bar.fillAmount * 100f);
				if (percent != _lastCurrent || bForced)
				{
					Vector2 anchoredPosition = _character.GetComponent<RectTransform>().anchoredPosition;
					// Moves _character along the bar: fill 0.5 places it at 0.5 * 640 + 78.8 =
					// 398.8.
					anchoredPosition.x = _bar.fillAmount * 640f + 78.8f;
					_character.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
					_text.text = percent + "%";
					_lastCurrent = percent;
				}
			}
			else
			{
				// The ceiling makes any non-zero fill show at least 1: maximum 30 at fill 0.01
				// gives ceil(0.3) = 1, and fill 0.5 gives 15.
				int current = Mathf.CeilToInt(_maximum * _bar.fillAmount);
				if (current != _lastCurrent || bForced)
				{
					if (_displayCurrentOnly)
					{
						_text.text = current.ToString();
					}
					else
					{
						_text.text = current + " / " + _maximum;
					}
					_lastCurrent = current;
				}
			}
		}
	}

	private void OnUpdateSingle()
	{
		float fill = _bar.fillAmount;
		if (fill != _targetRatio)
		{
			if (fill < _targetRatio)
			{
				fill += _speed * Time.deltaTime;
				fill = ((!(fill > _targetRatio)) ? fill : _targetRatio);
			}
			else
			{
				fill -= _speed * Time.deltaTime;
				fill = ((!(fill < _targetRatio)) ? fill : _targetRatio);
			}
			_bar.fillAmount = fill;
			SetText(false);
		}
	}

	private void OnUpdateDual()
	{
		float fill = _bar.fillAmount;
		if (fill != _targetRatio)
		{
			// Rising moves bar and afterimage together at _firstSpeed; falling moves only the bar
			// and leaves the afterimage at the old level.
			if (_targetRatio > fill)
			{
				fill += _firstSpeed * Time.deltaTime;
				fill = ((!(fill > _targetRatio)) ? fill : _targetRatio);
				_bar.fillAmount = fill;
				_afterimage.fillAmount = fill;
			}
			else
			{
				fill -= _firstSpeed * Time.deltaTime;
				fill = ((!(fill < _targetRatio)) ? fill : _targetRatio);
				_bar.fillAmount = fill;
			}
			SetText(false);
		}
		else
		{
			// Once the bar rests, the afterimage drains faster the further it lags: a gap over 0.3
			// uses 3 × _speed, over 0.2 uses _speed / 2, otherwise _speed / 5, so with _speed 1 a
			// gap of 0.25 starts closing at 0.5 per second.
			fill = _afterimage.fillAmount;
			if (fill > _targetRatio)
			{
				float speed = 0f;
				if (fill - _targetRatio > 0.3)
				{
					speed = _speed * 3f;
				}
				else if (fill - _targetRatio > 0.2)
				{
					speed = _speed / 2f;
				}
				else
				{
					speed = _speed / 5f;
				}
				fill -= speed * Time.deltaTime;
				fill = ((!(fill < _targetRatio)) ? fill : _targetRatio);
				_afterimage.fillAmount = fill;
			}
		}
	}

	public void ShowGaugeText()
	{
		if (null != _text)
		{
			_text.gameObject.SetActive(true);
		}
	}

	public void HideGaugeText()
	{
		if (null != _text)
		{
			_text.gameObject.SetActive(false);
		}
	}

	public void SetBackColor(Color color)
	{
		if (null != _back)
		{
			_back.color = color;
		}
	}

	public void SetTextColor(Color color)
	{
		if (null != _text)
		{
			_text.color = color;
		}
	}
}
