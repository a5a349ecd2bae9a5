/*
 * Pooled trap warning marker: Show places it on its trap and scales the particles to 2.9 × trap
 * radius, Update counts down the warning time and then activates the trap and hides the marker,
 * and OnFinish hides it and returns it to the pool. Trap must be set before Show.
 */
using UnityEngine;

namespace JALRODEX
{
	public class TrapMarker : PoolObject<TrapMarker>
	{
		[SerializeField]
		private ParticleSystem _particle;

		private float	_leftTime;
		private Trap	_trap;

		public Trap Trap
		{
			set { _trap = value; }
		}

		private void Awake()
		{
			useGUILayout = false;
		}

		private void OnDestroy()
		{
			_trap = null;
		}

		private void Update()
		{
			_leftTime -= Time.deltaTime;

			if (_leftTime <= 0f)
			{
				_trap.Activate();
				gameObject.SetActive(false);
			}
		}

		public void Show()
		{
			_transform.position = _trap.Position;

			_particle.startSize = 2.9f * _trap.Definition.Radius;
			_leftTime = _trap.Definition.WarningTime;

			gameObject.SetActive(true);
		}

		public void OnFinish()
		{
			gameObject.SetActive(false);

			if (OnPoolObjectReturn != null)
				OnPoolObjectReturn(this);
		}
	}
}
