/*
 * Shows a cooldown as an image fill and a countdown in whole seconds, using scaled frame time. The
 * owner calls SetTimer to start it and UpdateTimer each frame. The object hides itself in Awake
 * and stays shown while time remains. On reaching zero it stops, hides and invokes the time-over
 * callback with itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICoolTimer : MonoBehaviour 
{
    [SerializeField]
    private Image _image;
    [SerializeField]
    private Text _text;		// 남은 시간 표시 텍스트

    private float _leftTime = 0;
    private int _displayTime = 0;

    private bool _playTimer;

    private OnSimpleMessageDelegate OnTimeOver = null;

    private float _maxTime = 10;

    public float LeftTime
    {
        get { return _leftTime; }
        set { _leftTime = value; }
    }

    public float MaxTime
    {
        set { _maxTime = value; } 
    }

    public Text TimeText
    {
        get { return _text; }
    }

    public OnSimpleMessageDelegate OnTimeOverCallback
    {
        set { OnTimeOver = value; }
    }

	void Awake() 
	{
		useGUILayout = false;
        
        _playTimer = true;

        gameObject.SetActive(false);
        
    }

    /// <summary>
    /// 해당 CoolTimer를 Update시키는 함수이다.
    /// </summary>
    public void UpdateTimer()
    {
        

        // The decrement happens before the play check, so LeftTime keeps decreasing after the
        // timer has stopped.
        _leftTime -= Time.deltaTime;

        if (!_playTimer)    // 쿨타임 진행 X
            return;

        if (_leftTime <= 0)
        {
            _playTimer = false;
            _leftTime = 0;

            // 콜백 
            if (OnTimeOver != null)
                OnTimeOver(this);

            gameObject.SetActive(false);
        }
        else
        {
			_image.fillAmount = _leftTime / _maxTime;

            if (_text != null)
            {
                // Rounds up, so 2.3 seconds left shows 3; the text is rewritten only when this
                // whole number changes.
                int displayTime = Mathf.CeilToInt(_leftTime);

                if (displayTime != _displayTime)
                {
                    _displayTime = displayTime;
                    _text.text = _displayTime.ToString();
                }
            }

            gameObject.SetActive(true);
        }
    }

    public void SetTimer(float time)
    {
        // A zero time hides the cooldown at once without firing the callback.
        if (time == 0f)
        {
            _playTimer = false;
            _maxTime = _leftTime = time;
            gameObject.SetActive(false);
            return;
        }

        _playTimer = true;
		_maxTime = _leftTime = time;

        _displayTime = Mathf.CeilToInt(time);

        if (_text != null)
        {
            _text.text = _displayTime.ToString();
        }

		_image.fillAmount = 1f;

        gameObject.SetActive(true);
    }

    /// <summary>
    /// 현재 coolTime값이 글로벌 쿨타임 값을 넘으면 false, 넘지못하였으면 true를 리턴한다.
    /// </summary>
    /// <param name="coolTime"></param>
    /// <returns></returns>
    public bool IsGlobalCoolTime(float coolTime)
    {
        // Returns true while the remaining time is at least coolTime; for example, 1.5 left
        // against 1.0 gives true.
        if (_leftTime < coolTime)
            return false;
        
        return true;
    }
}
