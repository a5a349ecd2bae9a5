using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// A knock back: a direction, its type (2: by speed), a starting speed and the friction that
	/// takes it down to rest.
	/// </summary>
	public class PushInfo
	{
		private Vector3 _dir;
		private int _pushType;
		private float _speed;
		private float _friction;
		private float _startTime;

		public Vector3 Dir { get { return _dir; } }
		public int PushType { get { return _pushType; } }
		public float Speed { get { return _speed; } }
		public float Friction { get { return _friction; } }

		public void Set(Vector3 dir, int pushType, float speed, float friction)
		{
			dir.y = 0f;
			_dir = dir.normalized;
			_pushType = pushType;
			_speed = speed;
			_friction = friction;
			_startTime = Time.time;
		}

		// Pushed from "from" toward "to".
		public void Set(Vector3 to, Vector3 from, int pushType, float speed, float friction)
		{
			Set(to - from, pushType, speed, friction);
		}

		/// <summary>
		/// The velocity now: the speed slows by the friction each second; zero once it has stopped.
		/// </summary>
		public Vector3 GetVelocity()
		{
			float speed = _speed - _friction * (Time.time - _startTime);
			return (speed > 0f && _dir != Vector3.zero) ? _dir * speed : Vector3.zero;
		}
	}
}
