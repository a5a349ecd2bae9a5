/*
 * Enemy health gauge that faces the camera. SetRatio and ImmediateRatio store the target ratio and
 * write it to _FillAmount on the sprite's material, SetupOrder stacks the three sprites within a
 * band of sorting orders for each gauge, and LateUpdate aligns the gauge with the camera's forward
 * direction.
 */
using UnityEngine;

namespace JALRODEX
{
	public class HPGaugeEnemyOnHead : MonoBehaviour
	{
		[SerializeField]
		private float _speed = 3;

		[SerializeField]
		private SpriteRenderer _back;

		[SerializeField]
		private SpriteRenderer _bar;
		
		[SerializeField]
        private SpriteRenderer _back_bar;
		
		[SerializeField]
		public Transform _xzCorrection;

		[SerializeField]
		private Transform _camera;

		[SerializeField]
		private SpriteRenderer _spriteRenderer;
		
		private float _target = 1;

		private Material _material;
		private Transform _transform;
		private Transform _barTransform;
        private Transform _back_barTransform;

		#region [Unity]
		void Awake()
		{
			useGUILayout = false;

			_transform = GetComponent<Transform>();

			_barTransform = _bar.gameObject.GetComponent<Transform>();
            _back_barTransform = _back_bar.gameObject.GetComponent<Transform>();
            _back_barTransform.localPosition = new Vector3(0f, 0f, 0f);

            // A camera assigned in the inspector wins; otherwise the main camera is used, or the
            // follow camera when no camera is tagged as main.
            if (_camera == null)
            {
            _camera = (Camera.main == null) ? OffsetFollowCamera.Instance.Transform : Camera.main.transform;
            }
			// Renderer.material makes an instance for this renderer, so fill and cover color
			// changes stay on this gauge.
			_material = _spriteRenderer.material;
		}

		public void  SetupOrder(int baseIndex)
        {
            // Example: baseIndex 2 gives 21, 22 and 23, so the back bar draws under the bar and
            // _back draws on top; gauges with different indices do not interleave.
            _back_bar.sortingOrder = baseIndex * 10 + 1;
            _bar.sortingOrder = baseIndex * 10 + 2;
            _back.sortingOrder = baseIndex * 10 + 3;

        }

		void SetSpriteFillAmount(float value)
		{
			_material.SetFloat("_FillAmount", value);
		}

		public void SetSpirteCoverColor(Color color) 
		{
			_material.SetColor("_CoverColor", color);
		}


		void Update()
		{	

			Vector3 scale = _barTransform.localScale;
			if (_target < scale.y)
			{
				scale.y -= _speed * Time.deltaTime;
				scale.y = (scale.y < _target) ? _target : scale.y;

				if (scale.y == 0)
				{
					gameObject.SetActive(false);
				}
			}
			else if (_target > scale.y)
			{
				scale.y -= _speed*Time.deltaTime;
				scale.y = (scale.y < _target) ? _target : scale.y;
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
			// Unlike SetRatio, this re-shows a gauge that has deactivated itself.
			if(gameObject.activeSelf == false) 
			{
				gameObject.SetActive(true);
			}
			_target = value;
			SetSpriteFillAmount(_target);
		}

		#endregion
	}
}
