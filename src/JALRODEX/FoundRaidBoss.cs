/*
 * Plays a boss appearance. Awake stops the clip, then Start aims the follow camera at the two
 * pivots and hides the object. Appear shows it and plays "appear", IsOver turns true once that
 * clip stops, and PlayIdle switches to the idle clip.
 */
namespace JALRODEX
{
	using UnityEngine;

	public class FoundRaidBoss : MonoBehaviour
	{
		#region STEP0_FIELD
		// serializable
		[SerializeField]
		private Animation _animation;	// bind by hand
		[SerializeField]
		private Transform _cameraPivot;
		[SerializeField]
		private Transform _cameraTarget;
		#endregion

		#region STEP1_PROPERTY
		public bool IsOver
		{
			get
			{
				// Also true before Appear, because nothing is playing then.
				return _animation.IsPlaying("appear") == false;
			}
		}

		public Vector3 Position
		{
			set
			{
				Transform transform = GetComponent<Transform>();
				transform.position = value;
			}
		}
		#endregion

		#region STEP2_FUNC
		#region STEP2.0_UNITY
		// interface functions (called by engine)
		private void Awake()
		{
			useGUILayout = false;
			_animation.Stop();
		}
		private void Start()
		{
			OffsetFollowCamera.Instance.SetLookAtMode(_cameraPivot, _cameraTarget);

			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			_animation = null;
		}
		#endregion

		public void Appear()
		{
			gameObject.SetActive(true);
			_animation.Play("appear");
		}
		public void PlayIdle()
		{
			_animation.Play("idle");
		}
		#endregion
	}
}
