/*
 * Pulses this object's scale while the flash image is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlashRing : MonoBehaviour
{
    [SerializeField]
    private Image _flash;

    private RectTransform _rectTransform;

    [SerializeField]
    private float _size = 0.98f;
    [SerializeField]
    private float _offset = 0.1f;
    [SerializeField]
    private float _speed = 8f;

	// Use this for initialization
	void Awake ()
    {
        _rectTransform = GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if(_flash.gameObject.activeSelf)
        {
            // Scale swings between _size - _offset and _size + _offset, which is 0.88 to 1.08 by
            // default, with a period of 2π/8 ≈ 0.79 s.
            float size = Mathf.Sin(Time.time * _speed) * _offset + _size;
            _rectTransform.localScale = new Vector3(size, size);
        }
	}
}
