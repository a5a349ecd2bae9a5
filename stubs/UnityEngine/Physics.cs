// Part of the stand-in for the Unity engine: colliders, rays and NavMesh; no physics is simulated, so queries find nothing.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
	}

	public class Collider2D : Behaviour
	{
	}

	public class PolygonCollider2D : Collider2D
	{
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance)
		{
			return default(RaycastHit2D);
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	// The whole plane is walkable: SetDestination walks straight there at speed, a NavMesh raycast is never blocked.
	public sealed class NavMeshAgent : Behaviour, ITicked
	{
		private Vector3? _destination;
		private bool _stopped;

		public float speed { get; set; } = 3.5f;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float stoppingDistance { get; set; }
		public float acceleration { get; set; } = 8f;
		public Vector3 velocity { get; private set; }

		public bool SetDestination(Vector3 target)
		{
			_destination = target;
			_stopped = false;
			return true;
		}

		public void Stop(bool stopUpdates = false)
		{
			_stopped = true;
			velocity = Vector3.zero;
		}

		public void ResetPath()
		{
			_destination = null;
			velocity = Vector3.zero;
		}

		public void Move(Vector3 offset)
		{
			transform.position += offset;
		}

		public void Resume()
		{
			_stopped = false;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			_destination = null;
			velocity = Vector3.zero;
			return true;
		}

		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
		{
			hit = new NavMeshHit { position = targetPosition };
			return false;
		}

		void ITicked.Tick(float deltaTime)
		{
			if (_destination == null || _stopped)
			{
				return;
			}
			Vector3 to = _destination.Value - transform.position;
			to.y = 0f;
			if (to.magnitude <= Math.Max(stoppingDistance, 1e-4f) || deltaTime <= 0f)
			{
				velocity = Vector3.zero;
				if (deltaTime > 0f)
				{
					_destination = null;
				}
				return;
			}
			Vector3 step = Vector3.MoveTowards(Vector3.zero, to, speed * deltaTime);
			velocity = step / deltaTime;
			transform.position += step;
			transform.rotation = Quaternion.LookRotation(to);
		}
	}
}
