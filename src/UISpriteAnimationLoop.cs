/*
 * Cycles an Image through its sprites endlessly, moving one frame each time more than _delay
 * seconds pass. It uses real time, so Time.timeScale does not slow or stop it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpriteAnimationLoop : MonoBehaviour
{
    [SerializeField] private Image _currentSprite;
    [SerializeField] private Sprite[] _sprites;
    [SerializeField] private float _delay;

    private int _curIndex;
    
    private float _elapsedTime;
    private float _timeAtLastFrame = 0.0f;

    void Update()
    {
        float timeNow = Time.realtimeSinceStartup;
        float deltaTime = timeNow - _timeAtLastFrame;
        _elapsedTime += deltaTime;
        _timeAtLastFrame = timeNow;

        if (_elapsedTime > _delay)
        {
            _curIndex++;
            _elapsedTime = 0;
        }

        if (_curIndex >= _sprites.Length)
        {
            _curIndex = 0;
        }

        _currentSprite.sprite = _sprites[_curIndex];
    }
}
