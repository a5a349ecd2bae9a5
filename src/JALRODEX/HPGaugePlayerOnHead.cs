/*
 * Draws an HP gauge above a unit from three sprite renderers and turns it each LateUpdate to face
 * the camera's forward direction. Callers set the gauge with SetRatio or ImmediateRatio, which
 * store the target ratio and push it into this renderer's material as _FillAmount. Update compares
 * the target with the bar's y scale and can deactivate the object once the clamped value reaches
 * zero; ImmediateRatio reactivates it.
 */
using UnityEngine;

namespace JALRODEX
{
    public class HPGaugePlayerOnHead : MonoBehaviour
    {
        [SerializeField]
        SpriteRenderer _back;
        [SerializeField]
        SpriteRenderer _bar;
        [SerializeField]
        SpriteRenderer _back_bar;
        [SerializeField]
        public Transform _xzCorrection; // center
        [SerializeField]
        Transform _camera;
        [SerializeField]
        SpriteRenderer _spriteRenderer;
        [SerializeField]
        private float _speed = 3.0f;

        [SerializeField]
        Sprite[] _barSprites;

        /// <summary>
        /// Reading SpriteRenderer.material gives this renderer its own material instance, so fill
        /// amount and cover colour changes affect this gauge alone.
        /// </summary>
        Material _material;
        
        // 연출에 대한 캐싱.
        Transform _transform;
        Transform _barTransform;
        Transform _back_barTransform;

        // 게이지 진행 정도
        private float _target = 1.0f;

        public float Ratio 
        { 
            get { return _target; } 
        }

        void Awake()
        {
            this.useGUILayout = false;
            _transform = this.GetComponent<Transform>();
            _barTransform = _bar.gameObject.GetComponent<Transform>();
            _back_barTransform = _back_bar.gameObject.GetComponent<Transform>();

            _back_barTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            if( _camera == null )
            {
                // Without an assigned camera, the main camera is used, falling back to
                // OffsetFollowCamera's transform when no main camera exists.
                _camera = Camera.main == null ? OffsetFollowCamera.Instance.Transform : Camera.main.transform;
            }

            _material = _spriteRenderer.material;
        }
        
        /// <summary>
        /// Multiplying by 10 keeps each gauge's three layers together, e.g. baseIndex 2 gives back
        /// bar 21, back 22, bar 23, so the bar draws on top and gauge 3 (31–33) stays above all of
        /// gauge 2.
        /// </summary>
        public void SetupOrder( int baseIndex)
        {
            _back_bar.sortingOrder = baseIndex*10 + 1;
            _bar.sortingOrder = baseIndex * 10 + 3;
            _back.sortingOrder = baseIndex * 10 + 2;
        }

        void SetSpriteFillAmount(float value)
        {
            _material.SetFloat("_FillAmount", value);
        }
        public void SetSpirteCoverColor(Color color)
        {
            _material.SetColor("_CoverColor", color);
        }

        /// <summary>
        /// Requires at least two sprites: index 0 for the leader, index 1 for everyone else.
        /// </summary>
        public void SetBarSprite (bool isLeader)
        {
            if (isLeader) _bar.sprite = _barSprites[0];
            else _bar.sprite = _barSprites[1];
        }

        void Update()
        {
            Vector3 localScale = _barTransform.localScale;
            if( _target < localScale.y )
            {
                localScale.y -= _speed * Time.deltaTime;
                localScale.y = localScale.y < _target ? _target : localScale.y;

                // The clamp above can set y to exactly _target, so with a target of zero the exact
                // comparison can succeed.
                if (localScale.y == 0)
                {
                    this.gameObject.SetActive(false);
                }
            }
            else if( _target > localScale.y )
            {
                localScale.y -= _speed * Time.deltaTime;
                localScale.y = localScale.y < _target ? _target : localScale.y;
            }
        }
        void LateUpdate()
        {
            // Runs after all Update calls so it uses the camera's final orientation for the frame.
            _transform.rotation = Quaternion.LookRotation(_camera.forward);
        }
        
        void OnDestroy()
        {
            if( _bar != null )
                _bar.sprite = null;
        }

        /// <summary>
        /// Ratio returns this stored target, not the bar's current scale.
        /// </summary>
        public void SetRatio(float value)
        {
            _target = value;
            this.SetSpriteFillAmount(value);
        }
        /// <summary>
        /// Same as SetRatio but first reactivates a gauge that Update turned off at zero.
        /// </summary>
        public void ImmediateRatio ( float value)
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
            _target = value;
            this.SetSpriteFillAmount(value);
        }
    }
}
