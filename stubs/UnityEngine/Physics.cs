// Part of the stand-in for the Unity engine: colliders, rays and NavMesh; no physics is simulated: a ray hits box
// colliders, other shapes are not known.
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

		// Where a ray enters this collider's shape, as a distance along it; a shape the stand-in doesn't know is never hit.
		internal virtual bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}
	}

	// A box in its transform's space, center and size as the inspector sets them.
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// The slab test in the box's own space, where it is axis-aligned; the ray's parameter there is still the world distance.
		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 origin = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - transform.InverseTransformPoint(ray.origin);
			float near = 0f;
			float far = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float half = size[axis] * 0.5f;
				if (Math.Abs(direction[axis]) < 1e-9f)
				{
					if (Math.Abs(origin[axis]) > half)
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float enter = (-half - origin[axis]) / direction[axis];
				float exit = (half - origin[axis]) / direction[axis];
				near = Math.Max(near, Math.Min(enter, exit));
				far = Math.Min(far, Math.Max(enter, exit));
			}
			distance = near;
			return near <= far;
		}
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
		// Every layer but Unity's "Ignore Raycast" (2).
		private const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		// The nearest enabled collider of an active object on the mask's layers that the ray enters within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			float nearest = maxDistance;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Intersect(ray, out float distance) && distance <= nearest)
				{
					nearest = distance;
					hitInfo = new RaycastHit { collider = collider };
				}
			}
			return hitInfo.collider != null;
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
