/*
 * Health gauge that faces the camera and can use PvP bar sprites. SetRatio only records the target
 * and sets the material's _FillAmount, while ImmediateRatio also re-shows the gauge and sets the x
 * scale of the bar and back bar directly. Awake places both bars at inspector offsets and picks
 * the camera, and LateUpdate turns the gauge toward the camera's forward direction.
 */
using UnityEngine;

namespace JALRODEX
{
	public class HPGaugeOnHead : MonoBehaviour
	{
		public float Speed
		{
			set { _speed = value; }
		}

		/// <summary>
		/// Returns the last requested ratio, not the bar's current scale.
		/// </summary>
		public float Ratio
		{
			get { return _target; }
		}

		[SerializeField]
		private float _speed = 3;

		[SerializeField]
		private SpriteRenderer _back;

		[SerializeField]
		private SpriteRenderer _bar;

        [SerializeField]
        private SpriteRenderer _back_bar;

        [SerializeField]
        private Vector3 _barTransfromOffset;
        [SerializeField]
        private Vector3 _backTransfromOffset;

		[SerializeField]
		private Transform _camera;

		[SerializeField]
		private SpriteRenderer _spriteRenderer;

        
        [SerializeField]
        private Sprite[] _pvpBarSprites;

		private float _target = 1;

		private Material _material;
		private Transform _transform;
		private Transform _barTransform;
        private Transform _back_barTransform;
        public void SetHpBarType(PvPHPBarType type)
        {
            // Requires at least two sprites, 0 for Self and 1 for Opponent; any other type leaves
            // the sprite unchanged.
            switch(type)
            {
                case PvPHPBarType.Self:
                    _bar.sprite = _pvpBarSprites[0];
                    break;
                case PvPHPBarType.Opponent:
                    _bar.sprite = _pvpBarSprites[1];
                    break;
            }
        }
		#region [Unity]
		void Awake()
		{
			useGUILayout = false;

			_transform = GetComponent<Transform>();
			

			_barTransform = _bar.gameObject.GetComponent<Transform>();
            // The offsets overwrite whatever local position the prefab gave the bars.
            _barTransform.localPosition = _barTransfromOffset;


            _back_barTransform = _back_bar.gameObject.GetComponent<Transform>();
            _back_barTransform.localPosition = _backTransfromOffset;

            if(_camera == null)
            {
            // Same camera priority as the enemy gauge: inspector first, then the main camera, then
            // the follow camera.
            _camera  = (Camera.main == null) ? OffsetFollowCamera.Instance.Transform : Camera.main.transform ;
            }
            _material = _spriteRenderer.material;
		}

        public void SetupOrder(int baseIndex)
        {
            // Here the bar sits above _back (baseIndex 1 gives 11, 12 for _back and 13 for the
            // bar), the reverse of the enemy gauge's order.
            _back_bar.sortingOrder = baseIndex * 10 + 1;
            _bar.sortingOrder = baseIndex * 10 + 3;
            _back.sortingOrder = baseIndex * 10 + 2;

        }
		
		void Update()
		{	

			Vector3 scale = _barTransform.localScale;
			if (_target < scale.x)
			{
				scale.x -= _speed * Time.deltaTime;
				scale.x = (scale.x < _target) ? _target : scale.x;

				if (scale.x == 0)
				{
					gameObject.SetActive(false);
				}
			}
			else if (_target > scale.x)
			{
				scale.x -= _speed*Time.deltaTime;
				scale.x = (scale.x < _target) ? _target : scale.x;
			}
		}

		void LateUpdate()
		{
			_transform.rotation = Quaternion.LookRotation(_camera.forward);
		}

		void OnDestroy()
		{
			if (_bar != null)
			{
				_bar.sprite = null;
			}
		}
		#endregion

		#region [Private]

		void SetSpriteFillAmount(float value)
		{
			_material.SetFloat("_FillAmount", value);
		}

		#endregion

		#region [Public]

		// 0 - baer : ex.Enemy, Boss, trap
		public void SetRatio(float value)
		{
			_target = value;
			SetSpriteFillAmount(_target);
		}

		// 1 - immediate.
		public void ImmediateRatio(float value)
		{
			if(gameObject.activeSelf == false) 
			{
				gameObject.SetActive(true);
			}
			_target = value;
			// Example: 0.4 gives a scale of (0.4, 1, 1) on both bars at once, with no animation.
			_barTransform.localScale = new Vector3(value, 1, 1);
			_back_barTransform.localScale = new Vector3(value, 1, 1);
		}

		#endregion
	}
}
