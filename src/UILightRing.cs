/*
 * Spins the light image around its z axis while it is active, in a direction fixed at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILightRing : MonoBehaviour
{
    [SerializeField]
    private Image _light;

    [SerializeField]
    private bool _isForwardDirection;

    private RectTransform _lightTransform;

    [SerializeField]
    private float _speed = 0.016f;

    private float _rotationDirection = 1f;
    // Use this for initialization
    void Awake()
    {
        _lightTransform = _light.GetComponent<RectTransform>();

        // Read only in Awake, so changing _isForwardDirection later has no effect.
        if (_isForwardDirection)
        {
            _rotationDirection = 1f;
        }
        else
        {
            _rotationDirection = -1f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_light.gameObject.activeSelf)
        {
            Vector3 eulerAngle = _lightTransform.eulerAngles;
            // Rotates by 45·_speed degrees per frame, 0.72 by default, without delta time, so the
            // rate scales with frame rate: about 43 degrees per second at 60 fps.
            eulerAngle.z += 45f * _rotationDirection * _speed;
            _lightTransform.eulerAngles = eulerAngle;
        }
    }
}
