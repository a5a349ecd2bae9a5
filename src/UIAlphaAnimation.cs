/*
 * Fades the listed images and texts from _startAlpha to _endAlpha and keeps each element's colour
 * channels. Enabling resets alpha to the start and picks the fade direction by comparing the two
 * values. Each frame advances the timer, then lerps alpha by the timer's InverseRatio and stops
 * once alpha reaches or passes the end. SetTimer supplies the timer's duration and speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAlphaAnimation : MonoBehaviour {

	[SerializeField] private Image[]			_images;
	[SerializeField] private Text[]			    _texts;
	[SerializeField] private float				_startAlpha	= 1.0f;				//! 재생 시작시, 지정할 알파값
	[SerializeField] private float				_endAlpha;						//! 재생 종료시, 지정할 알파값
    private float				_currentAlpha;						//! 현재 알파
    private float				_speed = 1.0f;
    private JALRODEX.Timer          _timer = new JALRODEX.Timer();
    private bool _isPlaying;
    private bool _isInverseDirection;

    public void SetTimer(float time, float speed = 1.0f)
    {
        _timer.SetTimer(time);
        _timer.SetSpeed(speed);
    }

    private void OnEnable()
    {
        _isPlaying = true;

        // A fade from 1 to 0 counts as inverse, so it stops once alpha is at or below 0.
        _isInverseDirection = _startAlpha > _endAlpha ? true : false;

        _currentAlpha = _startAlpha;
    }

    private void OnDisable()
    {
        _isPlaying = false;

        _currentAlpha = _startAlpha;
    }

    // Update is called once per frame
    void Update () {
        _timer.Update();

        if (_isInverseDirection)
        {
            if (_currentAlpha <= _endAlpha)
                return;
        }
        else
        {
            // If start equals end, this is true at once, so Update never writes alpha.
            if (_currentAlpha >= _endAlpha)
                return;
        }

        // Lerp clamps its ratio to 0 to 1, so alpha stays between the start and end values.
        _currentAlpha = Mathf.Lerp(_startAlpha, _endAlpha, _timer.InverseRatio);

        SetImageAlpha(_currentAlpha);
        SetTextAlpha(_currentAlpha);
    }

    void SetImageAlpha(float alpha)
    {
        for (int i = 0; i < _images.Length; i++)
        {
            // Color is a struct, so a new value is built and assigned back to change only alpha.
            Color color = _images[i].color;
            _images[i].color = new Color(color.r, color.g, color.b, alpha);
        }
    }

    void SetTextAlpha(float alpha)
    {
        for (int i = 0; i < _texts.Length; i++)
        {
            Color color = _texts[i].color;
            _texts[i].color = new Color(color.r, color.g, color.b, alpha);
        }
    }
}
