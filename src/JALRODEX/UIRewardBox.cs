/*
 * Displays a reward box that the player opens by tapping. Show places it at a given local x,
 * assigns the item sprite and activates it. OnButton swaps in the opened sprite and reveals the
 * light and the item. From then on Update fades both in together and keeps the light spinning and
 * pulsing, and IsCompleted reports true once the item is fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIRewardBox : MonoBehaviour
    {
        [SerializeField] private Image _box = null;
        [SerializeField] private Image _light = null;
        [SerializeField] private Image _item = null;
        [SerializeField] private Sprite _boxOpened = null;

        private RectTransform _transform;
        private RectTransform _lightTransform;
        private float _lightScaleDir;

        private static readonly float LightScaleSpeed = 0.5f;

        public bool IsCompleted
        {
            get
            {
                // The exact comparison holds because TransformLight clamps alpha to exactly 1.0.
                return _item.color.a == 1.0f;
            }
        }
        
        private void Awake()
        {
            useGUILayout = false;

            _transform = GetComponent<RectTransform>();
            _lightTransform = _light.GetComponent<RectTransform>();
            // Light and item start transparent so their shared fade begins at zero.
            _light.color = _item.color = new Color(1.0f, 1.0f, 1.0f, 0f);
            _light.gameObject.SetActive(false);
            _item.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
        private void Update()
        {
            if (_light.gameObject.activeSelf)
            {
                TransformLight();
            }
        }
        private void OnDestroy()
        {
            _item.sprite = null;
        }
        private void TransformLight()
        {
            Color color = _light.color;
            if (color.a < 1.0f)
            {
                // At 2 alpha per second, both are fully visible 0.5 s after opening.
                color.a += Time.deltaTime * 2.0f;
                color.a = (color.a > 1.0f) ? (1.0f) : (color.a);
                _light.color = color;
                _item.color = color;
            }

            Vector3 rotation = _lightTransform.eulerAngles;
            // Spins at 30 degrees per second.
            rotation.z += 30.0f * Time.deltaTime;
            _lightTransform.eulerAngles = rotation;
            Vector3 scale = _lightTransform.localScale;
            scale.x += _lightScaleDir * LightScaleSpeed * Time.deltaTime;
            // Pulses x between 0.8 and 1.0 at 0.5 per second; for example, going from 1.0 down to
            // 0.8 takes 0.4 s, then the direction reverses, and the edge value is clamped when it
            // flips.
            if (_lightScaleDir < 0.0f)
            {
                _lightScaleDir = (scale.x <= 0.8f) ? (1.0f) : (_lightScaleDir);
                scale.x = (scale.x < 0.8f) ? (0.8f) : (scale.x);
            }
            else if (scale.x > 1.0f)
            {
                _lightScaleDir = (scale.x >= 1.0f) ? (-1.0f) : (_lightScaleDir);
                scale.x = (scale.x > 1.0f) ? (1.0f) : (scale.x);
            }
            // y follows x so the light scales uniformly.
            scale.y = scale.x;
            _lightTransform.localScale = scale;
        }

        public void Show(float x, Sprite item)
        {
            Vector3 position = _transform.localPosition;
            position.x = x;
            _transform.localPosition = position;
            _item.sprite = item;

            // Each Show resets the pulse so it starts by shrinking.
            _lightScaleDir = -1.0f;

            gameObject.SetActive(true);
        }
        public void OnButton()
        {
            // Once the box is open, further taps do nothing.
            if (!_item.gameObject.activeSelf)
            {
                _box.sprite = _boxOpened;
                _light.gameObject.SetActive(true);
                _item.gameObject.SetActive(true);
            }
        }
    }
}
