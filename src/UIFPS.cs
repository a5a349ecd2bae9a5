/*
 * Displays frames per second in this object's GUIText. Update counts frames, and roughly once per
 * real second the coroutine divides that count by the unscaled time gathered from
 * TimeHelper.DeltaRealTime.
 */
using System.Collections;
using UnityEngine;

public class UIFPS : MonoBehaviour 
{
    private GUIText _text;

    private int _frames;

    [SerializeField]
    private bool _colorDisplay = true;
    
    void Awake()
    {
        _text = guiText;
        if (_text != null)
        {
            _text.text = string.Empty;
        }
    }

    void Start()
    {
        if (_text != null)
            StartCoroutine(CalcFPS());
    }

    void Update()
    {
        ++_frames;
    }

    private IEnumerator CalcFPS()
    {
        float accruedTime = 0f;
        while (true)
        {
            accruedTime += JALRODEX.TimeHelper.DeltaRealTime;
            if (accruedTime > 1f)
            {
                // Example: 61 frames over 1.02 s gives 59.80, shown in green. 45 and above is
                // green, 30 and above is white, and anything lower is red.
                float fps = _frames / accruedTime;
                if (_colorDisplay)
                {
                    _text.color = fps >= 45 ? Color.green :
                                fps >= 30 ? Color.white :
                                Color.red;
                }
                _text.text = string.Format("{0:f2}", fps);
                _frames = 0;
                accruedTime = 0f;
            }

            yield return null;
        }
    }
}
