using System.Collections;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// One touch effect of the UITouchEffects pool: shown at a touch, it plays for _duration seconds,
	/// hides itself and tells OnCompletedCallback so the pool takes it back.
	/// </summary>
	public class UITouchEffect : MonoBehaviour
	{
		[SerializeField]
		private float _duration = 0.5f;

		private Transform _transform;

		public OnSimpleMessageDelegate OnCompletedCallback;

		public Transform Transform
		{
			get { return _transform; }
		}

		public void Initialize()
		{
			_transform = GetComponent<Transform>();
			gameObject.SetActive(false);
		}

		void OnEnable()
		{
			// Plays only once the pool has taken it (Initialize), not when it is made.
			if (_transform != null)
			{
				StartCoroutine(Play());
			}
		}

		private IEnumerator Play()
		{
			yield return new WaitForSeconds(_duration);

			gameObject.SetActive(false);
			if (OnCompletedCallback != null)
			{
				OnCompletedCallback(this);
			}
		}
	}
}
