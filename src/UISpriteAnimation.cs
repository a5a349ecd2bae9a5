/*
 * Plays a sprite sequence on an Image at _fps frames per second, either looping or stopping on the
 * last frame. When it stops, it hides the image and calls the action given to SetFinishAction
 * once. Enabling the object starts playback, and disabling it rewinds to the first frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] private Image _currentSprite;
    [SerializeField] private Sprite[] _sprites;
    [SerializeField] private int _fps;
    [SerializeField] private bool _isLoop;

    private float _spf;
    private int _prevIndex;
    private int _curIndex;
    private float _elapsedTime;
    private bool _isPlaying;
    private Action _onFinishAction;

    public void SetFinishAction(Action action)
    {
        _onFinishAction = action;
    }

    void OnEnable()
    {
        _isPlaying = true;
    }

    void OnDisable()
    {
        _isPlaying = false;
        _prevIndex = 0;
        _curIndex = 0;
        _elapsedTime = 0.0f;
    }

    void Start()
    {
        // Seconds per frame; for example, an _fps of 12 gives about 0.083.
        _spf = 1.0f / _fps;
    }

    void Update()
    {
        if (_isPlaying == false)
        {
            return;
        }

        if (_curIndex >= _sprites.Length - 1 && _isLoop == false)
        {
            _currentSprite.gameObject.SetActive(false);
            _isPlaying = false;

            if (_onFinishAction != null)
            {
                _onFinishAction();
            }

            return;
        }

        if (_elapsedTime > _spf)
        {
            // Several frames can pass in one step: with 0.1 seconds per frame and 0.25 seconds
            // elapsed, the index moves by 2 and 0.05 carries over.
            var frameCount = (int)(_elapsedTime / _spf);
            _elapsedTime -= _spf * frameCount;
            _curIndex += frameCount;
            if (_isLoop && _sprites.Length > 0)
            {
                _curIndex %= _sprites.Length;
            }
        }

        _elapsedTime += Time.deltaTime;
        // With looping on, the index wraps back to the start of the array.
        if (_curIndex < _sprites.Length)
        {
            _currentSprite.sprite = _sprites[_curIndex];
        }

        if (_prevIndex != _curIndex)
        {
            _prevIndex = _curIndex;
        }
    }
}
