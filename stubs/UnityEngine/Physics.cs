// Stand-in for the Unity engine: plain physics with spheres, axis-aligned boxes, rays and bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public RigidbodyConstraints constraints;

		// Pushes the body away from the explosion, less the farther it is; nothing past the radius.
		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
			float distance = Vector3.Distance(transform.position, explosionPosition);
			if (distance > explosionRadius) return;
			Vector3 away = (transform.position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			velocity += away * (explosionForce * (1 - distance / explosionRadius) * Time.deltaTime);
		}
	}

	/// <summary>
	/// A sphere when it has a radius, else an axis-aligned box of half size HalfSize around its centre.
	/// </summary>
	public class Collider : Component {
		public bool isTrigger;
		public Vector3 center;

		internal Vector3 Centre { get { return transform.position + center; } }
		internal virtual float Radius { get { return 0; } }
		internal virtual Vector3 HalfSize { get { return Vector3.zero; } }

		internal Vector3 ClosestPoint (Vector3 p) {
			Vector3 c = Centre, h = HalfSize;
			if (Radius > 0) return Vector3.Distance(p, c) <= Radius ? p : c + (p - c).normalized * Radius;
			return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
		}

		internal bool Contains (Vector3 p) { return Vector3.Distance(ClosestPoint(p), p) < 1e-4f; }

		internal bool Overlaps (Collider other) {
			if (Radius > 0) return Vector3.Distance(other.ClosestPoint(Centre), Centre) < Radius;
			if (other.Radius > 0) return other.Overlaps(this);
			Vector3 d = Centre - other.Centre, h = HalfSize + other.HalfSize;
			return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
		}

		// Distance along the ray to where it enters this collider.
		internal bool Raycast (Ray ray, out float distance) {
			Vector3 o = ray.origin - Centre, d = ray.direction;
			distance = 0;
			if (Radius > 0) {
				float b = o.x * d.x + o.y * d.y + o.z * d.z;
				float disc = b * b - (o.x * o.x + o.y * o.y + o.z * o.z - Radius * Radius);
				distance = -b - (float) Math.Sqrt(Math.Max(disc, 0));
				return disc >= 0 && distance >= 0;
			}
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] origin = { o.x, o.y, o.z }, direction = { d.x, d.y, d.z }, half = { HalfSize.x, HalfSize.y, HalfSize.z };
			for (int axis = 0; axis < 3; axis++) {
				if (Math.Abs(direction[axis]) < 1e-9f) {
					if (Math.Abs(origin[axis]) > half[axis]) return false;
					continue;
				}
				float t1 = (-half[axis] - origin[axis]) / direction[axis], t2 = (half[axis] - origin[axis]) / direction[axis];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0;
		}
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		internal override float Radius { get { return radius; } }
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 1);
		internal override Vector3 HalfSize { get { return size / 2; } }
	}

	public class CharacterController : Collider {
		public float radius = 0.5f;
		public float height = 2;
		internal override Vector3 HalfSize { get { return new Vector3(radius, height / 2, radius); } }

		public void Move (Vector3 motion) { transform.position += motion; }
	}

	public class Collision {
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics {
		internal static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
		}

		// The nearest collider along the ray, passing over any that holds the origin.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			Ray ray = new Ray(origin, direction);
			hitInfo = new RaycastHit();
			hitInfo.distance = maxDistance;
			foreach (Collider c in Scene.Live<Collider>()) {
				float distance;
				if (!c.Contains(origin) && c.Raycast(ray, out distance) && distance <= hitInfo.distance) {
					hitInfo.distance = distance;
					hitInfo.collider = c;
				}
			}
			hitInfo.point = origin + ray.direction * hitInfo.distance;
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere (Vector3 position, float radius) {
			return Scene.Live<Collider>().FindAll(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();
		}

		// Moves the bodies, then tells both sides of each pair that began to overlap.
		internal static void Step () {
			foreach (Rigidbody body in Scene.Live<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
			List<Collider> colliders = Scene.Live<Collider>();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || (!a.rigidbody && !b.rigidbody) || !a.Overlaps(b)) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					if (touching.Contains(pair) || !a || !b) continue;
					if (a.isTrigger || b.isTrigger) {
						Scene.Call(a.gameObject, "OnTriggerEnter", b);
						Scene.Call(b.gameObject, "OnTriggerEnter", a);
					} else {
						Scene.Call(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
						Scene.Call(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
					}
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}
	}
}
