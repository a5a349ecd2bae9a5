/*
 * Fades a full-screen image's alpha toward a target over real time to cover or reveal the screen,
 * and is reached through a static Instance. FadeOut sets a color and target alpha (1 by default),
 * and FadeIn targets 0. Both go through SetTargetAlpha, which cancels any running fade and starts
 * the Fade coroutine. Fade hides the canvas when it reaches 0 and invokes the fade-out callback
 * when it reaches a nonzero target. Zero durations take the immediate paths.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class UIFadeInOut : MonoBehaviour 
{
    // 싱글톤
    private static UIFadeInOut _instance;
    public static UIFadeInOut Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    private Image _fioImage = null;
    [SerializeField]
    private GameObject _fioCanvas = null;

    private IEnumerator _routine = null;
    [SerializeField]
    private bool _fadeOutStart = true;

    // 프로퍼티
    public bool IsFadeOut
    {
        // Counts as faded out only when no coroutine runs and the canvas is shown, so both this
        // and IsFadeIn are false during a fade.
        get { return (_routine == null && _fioCanvas.activeSelf == true); }
    }

    public bool IsFadeIn
    {
        get { return (_routine == null && _fioCanvas.activeSelf == false); }
    }

    private OnWhateverDelegate OnFadeOut = null;
    public OnWhateverDelegate OnFadeOutCallback
    {
        set { OnFadeOut = value; }
    }

    public bool IsFading
    {
        get 
        {
            if (_routine != null)
                return true;

            return false;
        }
    }

    public Image FIOImage
    {
        get { return _fioImage; }
    }


    // -- MEMBER FUNCTION --
    protected void Awake()
    {
        _fioImage.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);

        if(!_fadeOutStart)
        {
            _fioCanvas.SetActive(false);
        }
        // Each Awake overwrites Instance, so the last one awakened is the one used.
        _instance = this;
    }

    protected void OnDestroy()
    {
        _instance = null;
    }

    protected void SetTargetAlpha(Color color, float duration)
    {
        _fioCanvas.SetActive(true);
        if (_routine != null)
        {
            StopCoroutine(_routine);
        }

        float a = _fioImage.color.a;
        // The color changes at once and only alpha is animated. For example, fading to red from a
        // black overlay turns the overlay red immediately, at its old alpha.
        _fioImage.color = new Color(color.r, color.g, color.b, a);


        // Speed is alpha per real second: a full 0 to 1 fade over a duration of 0.5 uses a speed
        // of 2. FadeIn and FadeOut take the immediate paths for a duration of 0.
        _routine = Fade(1f / duration, color.a);
        StartCoroutine(_routine);
    }


    // 페이드 인
    public void FadeIn(float duration)
    {
        // Does nothing while the canvas is hidden.
        if(_fioCanvas.activeSelf)
        {
            if(duration == 0)
            {
                FadeInImmediately();
            }
            else
            {
                Color color = _fioImage.color;
                SetTargetAlpha(new Color(color.r, color.g, color.b, 0), duration);
            }
        }
    }


    // 페이드 아웃
    public void FadeOut(Color color, float duration, float alpha)
    {
        if (duration == 0)
        {
            color.a = alpha;
            FadeOutImmediately(color);
            // Sets the requested alpha after FadeOutImmediately forced it to 1; no callback fires
            // on this path.
            _fioImage.color = color;
        }
        else
        {
            SetTargetAlpha(new Color(color.r, color.g, color.b, alpha), duration);
        }
    }

    public void FadeOut(float duration, float alpha)
    {
        FadeOut(Color.black, duration, alpha);
    }

    public void FadeOut(Color color, float duration)
    {
        FadeOut(color, duration, 1);
    }

    public void FadeOut(float duration)
    {
        FadeOut(Color.black, duration, 1);
    }

    
    // 페이드 통제 함수
    public void FadeOutImmediately()
    {
        FadeOutImmediately(Color.black);
    }

    public void FadeOutImmediately(Color color)
    {
        if (_routine != null)
        {
            StopCoroutine(_routine);
            _routine = null;
        }

        _fioCanvas.SetActive(true);
        _fioImage.color = new Color(color.r, color.g, color.b, 1);
    }

    public void FadeInImmediately()
    {
        if (_routine != null)
        {
            StopCoroutine(_routine);
            _routine = null;
        }
        _fioCanvas.SetActive(false);
    }
    

    // 진성 FadeInOut을 작동하도록 만드는 함수
    private IEnumerator Fade(float speed, float target)
    {
        while (true)
        {
            Color color = _fioImage.color;
            if (color.a != target)
            {
                if (color.a > target)
                {
                    color.a -= speed * JALRODEX.TimeHelper.DeltaRealTime;
                    color.a = color.a < target ? target : color.a;
                }
                else
                {
                    color.a += speed * JALRODEX.TimeHelper.DeltaRealTime;
                    color.a = color.a > target ? target : color.a;
                }

                _fioImage.color = color;
            }

            // Checked even when no step was taken, so a fade to the alpha already shown finishes
            // on its first frame.
            if (color.a == target)
            {
                if (target == 0)
                {
                    _fioCanvas.SetActive(false);
                }
                else
                {
                    if (OnFadeOut != null)
                    {
                        OnFadeOut();
                    }
                }
                break;
            }

            yield return null;
        }

        // Cleared on normal completion; when a fade is stopped early, the method that stopped it
        // clears or replaces this field.
        _routine = null;
    }

}
