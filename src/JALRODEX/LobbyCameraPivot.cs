/*
 * Rotates a lobby camera pivot, centered on the average of LobbyManager.PlayerPositions, by
 * dragging one tracked touch. Update claims the first available touch and follows that finger id
 * until it ends or is lost. Rotation applies only when the drag passes a resolution-scaled
 * threshold. Clear resets the rotation and blocks touch for 1.5 seconds.
 */
using UnityEngine;

namespace JALRODEX
{
	public class LobbyCameraPivot : MonoBehaviour
	{
		[SerializeField] private float _moveDistance						= 5;
		[SerializeField] private float _rotationSpeed						= 2;
		[SerializeField] private float _range								= 70;
		[SerializeField] private float _xRange								= 10;

		private Transform _transform;
		/// <summary>
		/// -1 means no finger is tracked; otherwise holds the claimed finger id.
		/// </summary>
		private int _touchSelector											= -1;
		private float _yAngle;
		private float _xAngle;
		private Vector2 _prevPosition;
		private float _sqrMoveDistance;
		private float _touchAllowTime;

		
		private void Awake()
		{
			useGUILayout													= false;
			_transform														= GetComponent<Transform>();
		}


		private void Start()
		{
			Vector3 position												= Vector3.zero;
			for(int i = 0; i < LobbyManager.PlayerPositions.Length; ++i) {
				position													+= LobbyManager.PlayerPositions[i];
			}
			_transform.position												= position / LobbyManager.PlayerPositions.Length;
			// The threshold is scaled, then squared for sqrMagnitude comparison: 5 with Fixer 2
			// gives 10, compared against 100.
			_moveDistance													*= ResolutionHelper.Fixer;
			_sqrMoveDistance												= _moveDistance * _moveDistance;
		}


		private void Update()
		{
			if(Time.time >= _touchAllowTime) {
				TouchHelper touch											= TouchHelper.Instance;

				if(_touchSelector == -1) {
					if(touch.SelectFirst()) {
						_touchSelector										= touch.SelectedFingerId;
						touch.UseSelected(true);
						_prevPosition										= touch.SelectedBeganPosition;
					}
				} else if(_touchSelector != -1) {
					if(touch.Select(_touchSelector, false, true)) {
						if(touch.IsSelectedOver) {
							_touchSelector									= -1;
						} else if(touch.IsSelectedMoved) {
							Vector2 dir										= touch.SelectedPosition - _prevPosition;
							// _prevPosition advances only when a step is applied, so small moves
							// accumulate until they pass the threshold.
							if(dir.sqrMagnitude >= _sqrMoveDistance) {
								_yAngle										+= dir.x * _rotationSpeed;
								// Only the side the drag moved toward needs clamping: at 68 with
								// dir.x 3 and speed 2, yaw becomes 74, clamped to 70.
								if(dir.x < 0)		_yAngle					= _yAngle < -_range ? -_range : _yAngle;
								else				_yAngle					= _yAngle > _range ? _range : _yAngle;

								_xAngle										+= dir.y * _rotationSpeed;
								if(_xAngle > 8.5f)			_xAngle			= 8.5f;
								else if(_xAngle < -8.5f)	_xAngle			= -8.5f;

								_transform.rotation							= Quaternion.Euler(_xAngle, _yAngle, 0);
								_prevPosition								= touch.SelectedPosition;
							}
						}
					} else {
						// Losing the tracked touch frees the selector so another finger can be
						// claimed next frame.
						_touchSelector										= -1;
					}
				}
			}
		}


		public void Clear()
		{
			_touchAllowTime													= Time.time + 1.5f;
			_touchSelector													= -1;
			_yAngle															= 0;
			_transform.rotation												= Quaternion.identity;
		}
	}
}
