// Stand-in for the Unity engine (UnityEngine): colliders and physics queries as plain geometry, no dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Impulse }

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionZ = 8, FreezeRotationX = 16
	}

	/// <summary>
	/// Only the collider is filled in by this stub, while Unity's hit also carries the point,
	/// normal and distance.
	/// </summary>
	public struct RaycastHit
	{
		public Collider collider;
	}

	public class Collider : Component
	{
		public bool enabled = true;

		internal virtual Vector3 WorldExtents() { return Vector3.zero; }

		// Distance along the ray to this collider, a sphere of the given extra radius swept along it; -1 if none.
		internal virtual float Cast(Ray ray, float extraRadius) { return -1; }

		internal virtual bool Overlaps(Vector3 center, float radius) { return false; }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!enabled) return false;
			float d = Cast(ray, 0);
			if (d < 0 || d > distance) return false;
			hitInfo.collider = this;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		float WorldRadius() { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		Vector3 WorldCenter() { return transform.TransformPoint(center); }

		internal override float Cast(Ray ray, float extraRadius)
		{
			float r = WorldRadius() + extraRadius;
			Vector3 oc = ray.origin - WorldCenter();
			float b = Vector3.Dot(oc, ray.direction);
			float c = oc.sqrMagnitude - r * r;
			if (c <= 0) return 0;
			float disc = b * b - c;
			if (disc < 0) return -1;
			float t = -b - (float)Math.Sqrt(disc);
			return t < 0 ? -1 : t;
		}

		internal override bool Overlaps(Vector3 p, float radius)
		{
			float r = WorldRadius() + radius;
			return (p - WorldCenter()).sqrMagnitude <= r * r;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 WorldExtents()
		{
			Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}

		// The box is taken in its local frame, so a rotated box is cast exactly; a swept sphere widens it.
		internal override float Cast(Ray ray, float extraRadius)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (ray.origin - transform.TransformPoint(center));
			Vector3 d = inv * ray.direction;
			Vector3 e = WorldExtents() + new Vector3(extraRadius, extraRadius, extraRadius);
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < -e[i] || o[i] > e[i]) return -1;
					continue;
				}
				float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return -1;
			}
			if (tMax < 0) return -1;
			return tMin < 0 ? 0 : tMin;
		}

		internal override bool Overlaps(Vector3 p, float radius)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.TransformPoint(center));
			Vector3 e = WorldExtents();
			Vector3 closest = new Vector3(Mathf.Clamp(local.x, -e.x, e.x), Mathf.Clamp(local.y, -e.y, e.y), Mathf.Clamp(local.z, -e.z, e.z));
			return (local - closest).sqrMagnitude <= radius * radius;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;

		public Vector3 position { get { return transform.position; } }

		/// <summary>
		/// The transform moves at once in this stub, whereas Unity moves the body during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		/// <summary>
		/// No force is applied in this stub, whereas Unity pushes a non-kinematic body away from
		/// the explosion point.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
		}
		public void Sleep() { }
		public void WakeUp() { }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 axis = Vector3.right;
	}

	public class HingeJoint : Joint
	{
		public bool useSpring;
		public bool useLimits;
		public bool useMotor;
	}

	public static class Physics
	{
		/// <summary>
		/// Does nothing in this stub, whereas Unity stops collisions between the two layers.
		/// </summary>
		public static void IgnoreLayerCollision(int layer1, int layer2) { }

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (Object o in Object.All.ToArray()) {
				Collider c = o as Collider;
				if (c == null || c.destroyed || !c.enabled || !c.gameObject.inScene || !c.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				yield return c;
			}
		}

		static RaycastHit[] Cast(Ray ray, float radius, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask)) {
				float d = c.Cast(ray, radius);
				// A collider that holds the ray's origin counts here as a hit at distance 0,
				// whereas Unity's raycasts leave out colliders that the ray starts inside.
				if (d < 0 || d > distance) continue;
				hits.Add(new RaycastHit { collider = c });
			}
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return Cast(ray, 0, distance, layerMask); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask) { return Cast(ray, radius, distance, layerMask); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Colliders(layerMask)) if (c.Overlaps(position, radius)) list.Add(c);
			return list.ToArray();
		}
	}
}
