using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Where a SkillUser runs to: a fixed point or a target it follows, and the squared distance at
	/// which it counts as arrived.
	/// </summary>
	public class RunInfo
	{
		private Transform _target;
		private Vector3 _destination;
		private float _sqrStoppingDistance;
		private float _retargetingTime = -1f;

		public float SqrStoppingDistance { get { return _sqrStoppingDistance; } }

		// A followed target's current position, else the fixed point.
		public Vector3 Destination
		{
			get { return (_target != null) ? _target.position : _destination; }
		}

		public void SetTarget(Transform target, float sqrStoppingDistance)
		{
			_target = target;
			_destination = target.position;
			_sqrStoppingDistance = sqrStoppingDistance;
		}

		public void SetDestination(Vector3 destination, float sqrStoppingDistance)
		{
			_target = null;
			_destination = destination;
			_sqrStoppingDistance = sqrStoppingDistance;
		}

		public void SetWayPoint(Vector3 destination, float sqrStoppingDistance)
		{
			SetDestination(destination, sqrStoppingDistance);
		}

		// Seconds before a followed target's position is taken again; negative: at every check.
		public void SetRetargetingTime(float time)
		{
			_retargetingTime = time;
		}

		/// <summary>
		/// Arrived within the stopping distance of the point the run was given (on the ground plane).
		/// </summary>
		public bool IsArrived(Vector3 position)
		{
			return SqrFlatDistance(position, _destination) <= _sqrStoppingDistance;
		}

		/// <summary>
		/// Arrived within the stopping distance of where the destination is now (a followed target moves).
		/// </summary>
		public bool IsArrived2(Vector3 position)
		{
			return SqrFlatDistance(position, Destination) <= _sqrStoppingDistance;
		}

		private static float SqrFlatDistance(Vector3 a, Vector3 b)
		{
			a.y = 0f;
			b.y = 0f;
			return (a - b).sqrMagnitude;
		}
	}
}
