/*
 * Pulses the flash image's opacity while it is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlashLight : MonoBehaviour
{
    [SerializeField]
    private Image _flash;

    private RectTransform _rectTransform;

    [SerializeField]
    private float _size = 0.98f;
    [SerializeField]
    private float _offset = 0.1f;
    [SerializeField]
    private float _speed = 6f;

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
            // Alpha is |sin(t·speed)|·offset, which ranges from 0 to 0.1 by default and repeats
            // every π/6 ≈ 0.52 s at speed 6; the colour stays white.
            float alpha = Mathf.Abs(Mathf.Sin(Time.time * _speed) * _offset);
            _flash.color = new Color(1f, 1f, 1f, alpha);
        }
	}
}
