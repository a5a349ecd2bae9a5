/*
 * Bobs the selection mark up and down with a sine wave while its image is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIActSelectMark : MonoBehaviour
{
    [SerializeField]
    private Image _selectMark;
    [SerializeField]
    private float _size = 0.98f;
    [SerializeField]
    private float _offset = 0.1f;
    [SerializeField]
    private float _speed = 8.0f;

    private RectTransform _rectTransform;
    
    
    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }
	
	private void Update ()
    {
        if(_selectMark.gameObject.activeSelf)
        {
            // With the defaults, y swings between 0.88 and 1.08 with a period of about 0.79 s; x
            // is kept.
            float y = Mathf.Sin(Time.time * _speed) * _offset + _size;
            Vector2 position = _rectTransform.anchoredPosition;
            _rectTransform.anchoredPosition = new Vector2(position.x, y);
        }
    }
}
