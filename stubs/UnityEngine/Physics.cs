// Stand-in for Unity's physics, kept plain: rigidbodies with gravity, drag, forces and frozen
// axes; colliders as axis-aligned world boxes; each fixed step, solid pairs are pushed apart along
// the shallowest axis and pairs that begin or stop touching get Unity's trigger and collision
// messages; raycasts hit the nearest box. No rotation dynamics, no friction.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Impulse and VelocityChange are declared in this stub, while Unity also has Force and
	/// Acceleration, which scale by the step time.
	/// </summary>
	public enum ForceMode { Impulse = 1, VelocityChange = 2 }

	/// <summary>
	/// FreezePositionY, FreezePosition and FreezeAll are not declared here, though Frozen(1) tests
	/// the value 4, which Unity gives FreezePositionY.
	/// </summary>
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public Vector3 centerOfMass;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
			case ForceMode.Impulse: velocity += force / mass; break;
			case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		public bool IsSleeping() { return !isKinematic && velocity.sqrMagnitude < 1e-6f; }

		internal bool Frozen(int axis) { return (constraints & (RigidbodyConstraints)(2 << axis)) != 0; }
		internal bool Dynamic { get { return !isKinematic; } }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.rigidbody;
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }

		protected void Box(Vector3 center, Vector3 half, out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			Quaternion q = transform.rotation;
			Vector3 e = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				Vector3 axis = Vector3.zero;
				axis[i] = Math.Abs(half[i]);
				Vector3 r = q * axis;
				e += new Vector3(Math.Abs(r.x), Math.Abs(r.y), Math.Abs(r.z));
			}
			min = c - e;
			max = c + e;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Box(center, Vector3.Scale(transform.lossyScale, size) * 0.5f, out min, out max);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 c = transform.TransformPoint(center);
			min = c - new Vector3(r, r, r);
			max = c + new Vector3(r, r, r);
		}
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		const float touch = 1e-4f;

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { touching.Clear(); }

		static List<Collider> ActiveColliders()
		{
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in Player.Objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && ((Collider)c).enabled) found.Add((Collider)c);
			return found;
		}

		internal static void Step(float dt)
		{
			foreach (GameObject go in Player.Objects().ToArray())
			{
				Rigidbody rb = go.rigidbody;
				if (rb == null || !rb.Dynamic || !go.activeInHierarchy) continue;
				Vector3 v = rb.velocity;
				if (rb.useGravity) v += gravity * dt;
				v *= Mathf.Clamp01(1f - rb.drag * dt);
				for (int i = 0; i < 3; i++) if (rb.Frozen(i)) v[i] = 0f;
				rb.velocity = v;
				rb.transform.position += v * dt;
			}

			List<Collider> cols = ActiveColliders();
			int n = cols.Count;
			Vector3[] min = new Vector3[n], max = new Vector3[n];
			Rigidbody[] body = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				cols[i].Bounds(out min[i], out max[i]);
				body[i] = cols[i].attachedRigidbody;
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < n; i++)
			{
				if (body[i] == null) continue;
				for (int j = 0; j < n; j++)
				{
					if (j == i || body[j] == body[i] || body[j] != null && j < i) continue;
					if (!Overlap(min[i], max[i], min[j], max[j])) continue;
					bool solid = !cols[i].isTrigger && !cols[j].isTrigger;
					if (solid && !body[i].Dynamic && (body[j] == null || !body[j].Dynamic)) continue;
					now.Add((cols[i], cols[j]));
					if (solid && Separate(i, j, min, max, body))
						for (int k = 0; k < n; k++)
							if (body[k] == body[i] || body[k] == body[j] && body[j] != null) cols[k].Bounds(out min[k], out max[k]);
				}
			}
			HashSet<(Collider, Collider)> before = touching;
			touching = now;
			foreach ((Collider, Collider) pair in now)
				if (!before.Contains(pair) && !before.Contains((pair.Item2, pair.Item1))) Message(pair.Item1, pair.Item2, "Enter");
			// Only pairs with a trigger get an Exit message here, and no pair ever gets a Stay
			// message, while Unity also sends OnCollisionExit and sends the Stay messages each
			// step.
			foreach ((Collider, Collider) pair in before)
				if (!now.Contains(pair) && !now.Contains((pair.Item2, pair.Item1)) && pair.Item1.gameObject.activeInHierarchy
					&& pair.Item2.gameObject.activeInHierarchy && (pair.Item1.isTrigger || pair.Item2.isTrigger)) Message(pair.Item1, pair.Item2, "Exit");
		}

		static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
		{
			for (int k = 0; k < 3; k++)
				if (amin[k] > bmax[k] + touch || bmin[k] > amax[k] + touch) return false;
			return true;
		}

		// Pushes the movable bodies apart along the shallowest axis they can move on, their
		// masses sharing the push. On that axis a body pushed off a fixed one stops moving into
		// it, and two bodies that run into each other go on together, sharing their momentum.
		static bool Separate(int i, int j, Vector3[] min, Vector3[] max, Rigidbody[] body)
		{
			Vector3 depth = Vector3.zero;
			for (int k = 0; k < 3; k++) depth[k] = Math.Min(max[i][k], max[j][k]) - Math.Max(min[i][k], min[j][k]);
			int[] axes = { 0, 1, 2 };
			Array.Sort(axes, (a, b) => depth[a].CompareTo(depth[b]));
			foreach (int k in axes)
			{
				Rigidbody a = body[i] != null && body[i].Dynamic && !body[i].Frozen(k) ? body[i] : null;
				Rigidbody b = body[j] != null && body[j].Dynamic && !body[j].Frozen(k) ? body[j] : null;
				if (a == null && b == null) continue;
				if (depth[k] <= 0f) return false;
				float side = min[i][k] + max[i][k] < min[j][k] + max[j][k] ? -1f : 1f;
				float shareA = a != null && b != null ? b.mass / (a.mass + b.mass) : a != null ? 1f : 0f;
				Move(a, k, side * depth[k] * shareA);
				Move(b, k, -side * depth[k] * (1f - shareA));
				float va = a != null ? a.velocity[k] : 0f, vb = b != null ? b.velocity[k] : 0f;
				if ((va - vb) * side < 0f)
				{
					float shared = a != null && b != null ? (a.mass * va + b.mass * vb) / (a.mass + b.mass) : 0f;
					SetVelocity(a, k, shared);
					SetVelocity(b, k, shared);
				}
				return true;
			}
			return false;
		}

		static void Move(Rigidbody rb, int axis, float distance)
		{
			if (rb == null) return;
			Vector3 p = rb.transform.position;
			p[axis] += distance;
			rb.transform.position = p;
		}

		static void SetVelocity(Rigidbody rb, int axis, float value)
		{
			if (rb == null) return;
			Vector3 v = rb.velocity;
			v[axis] = value;
			rb.velocity = v;
		}

		// Messages go to each collider's object and to its rigidbody's object, as in Unity.
		static void Message(Collider a, Collider b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			Deliver(a, b, trigger, phase);
			Deliver(b, a, trigger, phase);
		}

		static void Deliver(Collider self, Collider other, bool trigger, string phase)
		{
			object arg = trigger ? (object)other : new Collision { collider = other };
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			self.gameObject.SendMessage(message, arg);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, arg);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in ActiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 min, max;
				c.Bounds(out min, out max);
				float t;
				// Every collider is tested as its axis-aligned box, so a sphere can be hit at the
				// corners of its cube, while Unity tests the real shape.
				if (Enter(ray, min, max, out t) && t <= best)
				{
					best = t;
					found = true;
					hitInfo = new RaycastHit { collider = c, distance = t };
				}
			}
			return found;
		}

		// The distance at which the ray enters the box; a ray starting inside hits nothing.
		static bool Enter(Ray ray, Vector3 min, Vector3 max, out float t)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int k = 0; k < 3; k++)
			{
				float o = ray.origin[k], d = ray.direction[k];
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < min[k] || o > max[k]) { t = 0f; return false; }
					continue;
				}
				float t1 = (min[k] - o) / d, t2 = (max[k] - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			return near <= far && near >= 0f;
		}
	}
}
