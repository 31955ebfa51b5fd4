// Stand-in for UnityEngine's physics (the engine is not here): collider shapes in world space, Rigidbody moved per fixed step, Raycast, trigger messages; no gravity, no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool m_enabled = true;
		internal bool m_isTrigger;
		internal float m_contactOffset = 0.01f;

		static Collider() { Physics.EnsureHooked(); }

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
		public float contactOffset { get { return m_contactOffset; } set { m_contactOffset = value; } }

		// The shape in world space; a bare Collider is a point.
		internal virtual ColliderShape WorldShape() { Vector3 p = transform.position; return new ColliderShape { p0 = p, p1 = p }; }

		internal Rigidbody AttachedRigidbody()
		{
			for (Transform t = transform; t != null; t = t.m_parent)
			{
				Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
				if (rb != null) return rb;
			}
			return null;
		}

		internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override ColliderShape WorldShape()
		{
			Vector3 c = transform.TransformPoint(center);
			return new ColliderShape { p0 = c, p1 = c, r = radius * MaxAbs(transform.lossyScale) };
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override ColliderShape WorldShape()
		{
			return new ColliderShape { box = true, c = transform.TransformPoint(center), q = transform.rotation, h = Vector3.Scale(Abs(size), Abs(transform.lossyScale)) * 0.5f };
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		// The axis: 0 = X, 1 = Y, 2 = Z.
		public int direction { get; set; } = 1;

		internal override ColliderShape WorldShape()
		{
			Vector3 s = Abs(transform.lossyScale), axis = Vector3.zero;
			axis[direction] = 1f;
			float r = radius * Math.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
			float half = Math.Max(0f, height * s[direction] * 0.5f - r);
			Vector3 c = transform.TransformPoint(center), d = transform.rotation * axis * half;
			return new ColliderShape { p0 = c - d, p1 = c + d, r = r };
		}
	}

	public class Rigidbody : Component
	{
		internal Vector3 m_force;
		internal bool m_movePending, m_rotatePending;
		internal Vector3 m_movePosition;
		internal Quaternion m_moveRotation;

		static Rigidbody() { Physics.EnsureHooked(); }

		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }
		public Quaternion rotation { get { return transform.rotation; } }

		public void AddForce(Vector3 force) { m_force = m_force + force; }
		public void MovePosition(Vector3 position) { m_movePosition = position; m_movePending = true; }
		public void MoveRotation(Quaternion rot) { m_moveRotation = rot; m_rotatePending = true; }

		// One fixed step: the pending moves, then forces into velocity and velocity into position.
		internal void Integrate(float dt)
		{
			if (m_movePending) transform.position = m_movePosition;
			if (m_rotatePending) transform.rotation = m_moveRotation;
			m_movePending = m_rotatePending = false;
			if (mass > 0f) velocity = velocity + m_force * (dt / mass);
			m_force = Vector3.zero;
			if (velocity.sqrMagnitude > 0f) transform.position = transform.position + velocity * dt;
		}
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
	}

	public struct RaycastHit
	{
		internal Collider m_collider;
		internal Vector3 m_point;

		public Collider collider { get { return m_collider; } }
		public Vector3 point { get { return m_point; } }
		// The rigidbody's transform when the collider has one, else the collider's.
		public Transform transform
		{
			get
			{
				if (m_collider == null) return null;
				Rigidbody rb = m_collider.AttachedRigidbody();
				return rb != null ? rb.transform : m_collider.transform;
			}
		}
	}

	public static class Physics
	{
		sealed class Contact { internal Collider a, b; internal bool trigger; }

		static bool s_hooked;
		static readonly HashSet<long> s_ignored = new HashSet<long>();
		static Dictionary<long, Contact> s_contacts = new Dictionary<long, Contact>();

		// There is no gravity here (and no ground to stand on).
		public static Vector3 gravity { get { return Vector3.zero; } }

		internal static void EnsureHooked()
		{
			if (s_hooked) return;
			s_hooked = true;
			Engine.FixedStep += Step;
		}

		/// <summary>Forgets contacts and ignored pairs (Engine.Reset).</summary>
		internal static void Reset() { s_ignored.Clear(); s_contacts.Clear(); }

		static long Key(Collider a, Collider b)
		{
			int x = Math.Min(a.m_order, b.m_order), y = Math.Max(a.m_order, b.m_order);
			return ((long)x << 32) | (uint)y;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 == null || collider2 == null) return;
			if (ignore) s_ignored.Add(Key(collider1, collider2));
			else s_ignored.Remove(Key(collider1, collider2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			// This overload tests every layer (mask ~0); Unity's overload without a mask uses
			// Physics.DefaultRaycastLayers, which leaves out the Ignore Raycast layer.
			return Raycast(origin, direction, out hitInfo, maxDistance, ~0);
		}

		// The nearest non-trigger collider on a layer in the mask; colliders that contain the origin are not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			if (direction.sqrMagnitude == 0f) return false;
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (Collider c in Colliders())
			{
				// Trigger colliders are never hit in this stub; in Unity, raycasts hit triggers by
				// default while Physics.queriesHitTriggers is true.
				if (c.m_isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (ShapeMath.Ray(c.WorldShape(), origin, d, out float t) && t <= best)
				{
					best = t;
					hitInfo.m_collider = c;
					hitInfo.m_point = origin + d * t;
				}
			}
			return hitInfo.m_collider != null;
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.Loaded())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is Collider col && col.m_enabled && !col.m_destroyed) list.Add(col);
			return list;
		}

		// After each fixed step: move the rigidbodies, then send trigger enter/stay/exit (and collision enter)
		// for pairs where one side has a rigidbody.
		static void Step()
		{
			foreach (GameObject go in Engine.Loaded())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components.ToArray())
						if (c is Rigidbody rb && !rb.m_destroyed) rb.Integrate(Time.fixedDeltaTime);

			List<Collider> all = Colliders();
			Rigidbody[] bodies = new Rigidbody[all.Count];
			ColliderShape[] shapes = new ColliderShape[all.Count];
			for (int i = 0; i < all.Count; i++) { bodies[i] = all[i].AttachedRigidbody(); shapes[i] = all[i].WorldShape(); }

			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					if (bodies[i] == null && bodies[j] == null) continue;
					if (ReferenceEquals(bodies[i], bodies[j])) continue;
					long key = Key(all[i], all[j]);
					if (s_ignored.Contains(key) || !ShapeMath.Overlap(shapes[i], shapes[j])) continue;
					now[key] = s_contacts.TryGetValue(key, out Contact old) ? old
						: new Contact { a = all[i], b = all[j], trigger = all[i].m_isTrigger || all[j].m_isTrigger };
				}

			Dictionary<long, Contact> before = s_contacts;
			s_contacts = now;
			foreach (KeyValuePair<long, Contact> p in now)
				Notify(p.Value, before.ContainsKey(p.Key) ? "Stay" : "Enter");
			foreach (KeyValuePair<long, Contact> p in before)
				if (!now.ContainsKey(p.Key)) Notify(p.Value, "Exit");
		}

		static void Notify(Contact c, string phase)
		{
			if (c.trigger)
			{
				SendTo(c.a, "OnTrigger" + phase, c.b);
				SendTo(c.b, "OnTrigger" + phase, c.a);
			}
			else if (phase == "Enter")
			{
				// Solid pairs get only OnCollisionEnter here, with a Collision that holds only the
				// other object. Unity also sends OnCollisionStay and OnCollisionExit, and fills in
				// contacts, impulse and relative velocity.
				SendTo(c.a, "OnCollisionEnter", new Collision { gameObject = c.b.gameObject });
				SendTo(c.b, "OnCollisionEnter", new Collision { gameObject = c.a.gameObject });
			}
		}

		// To every script on the collider's object, and on its rigidbody's object when that is another one.
		static void SendTo(Collider self, string message, object arg)
		{
			SendAll(self.gameObject, message, arg);
			Rigidbody rb = self.AttachedRigidbody();
			if (rb != null && rb.gameObject != self.gameObject) SendAll(rb.gameObject, message, arg);
		}

		static void SendAll(GameObject go, string message, object arg)
		{
			if (go.m_destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.m_components.ToArray())
				if (!c.m_destroyed) Engine.Send(c, message, new object[] { arg });
		}
	}

	// A collider's shape in world space: a segment with a radius (sphere, capsule) or an oriented box.
	internal struct ColliderShape
	{
		internal bool box;
		internal Vector3 p0, p1;
		internal float r;
		internal Vector3 c, h;
		internal Quaternion q;
	}

	internal static class ShapeMath
	{
		const float Eps = 1e-6f;

		internal static bool Overlap(ColliderShape a, ColliderShape b)
		{
			// Shapes whose bounding spheres are apart do not touch (a cheap test before the exact one).
			float reach = Bound(a) + Bound(b);
			if ((Centre(a) - Centre(b)).sqrMagnitude > reach * reach) return false;
			if (a.box && b.box) return BoxBox(a, b);
			if (a.box) return SegBoxSq(b, a) <= b.r * b.r;
			if (b.box) return SegBoxSq(a, b) <= a.r * a.r;
			float r = a.r + b.r;
			return SegSegSq(a.p0, a.p1, b.p0, b.p1) <= r * r;
		}

		static Vector3 Centre(ColliderShape s) { return s.box ? s.c : (s.p0 + s.p1) * 0.5f; }
		static float Bound(ColliderShape s) { return s.box ? s.h.magnitude : (s.p1 - s.p0).magnitude * 0.5f + s.r; }

		static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }

		// Closest distance between two segments, squared.
		static float SegSegSq(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
			if (a <= Eps && e <= Eps) return r.sqrMagnitude;
			if (a <= Eps) { s = 0f; t = Clamp01(f / e); }
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e <= Eps) { t = 0f; s = Clamp01(-c / a); }
				else
				{
					float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
					s = denom > Eps ? Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) { t = 0f; s = Clamp01(-c / a); }
					else if (t > 1f) { t = 1f; s = Clamp01((b - c) / a); }
				}
			}
			return ((p1 + d1 * s) - (p2 + d2 * t)).sqrMagnitude;
		}

		static float PointSegSq(Vector3 p, Vector3 a, Vector3 b) { return SegSegSq(p, p, a, b); }

		// Distance from a point in the box's space to the box, squared.
		static float PointBoxSq(Vector3 p, Vector3 h)
		{
			float sum = 0f;
			for (int i = 0; i < 3; i++) { float d = Math.Abs(p[i]) - h[i]; if (d > 0f) sum += d * d; }
			return sum;
		}

		// Segment to box, squared: the distance is convex along the segment, so a ternary search finds it.
		static float SegBoxSq(ColliderShape seg, ColliderShape box)
		{
			Quaternion inv = Quaternion.Inverse(box.q);
			Vector3 a = inv * (seg.p0 - box.c), d = inv * (seg.p1 - box.c) - a;
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 40; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (PointBoxSq(a + d * m1, box.h) <= PointBoxSq(a + d * m2, box.h)) hi = m2; else lo = m1;
			}
			return PointBoxSq(a + d * ((lo + hi) * 0.5f), box.h);
		}

		// Separating axis test of two oriented boxes.
		static bool BoxBox(ColliderShape a, ColliderShape b)
		{
			Vector3[] A = { a.q * Vector3.right, a.q * Vector3.up, a.q * Vector3.forward };
			Vector3[] B = { b.q * Vector3.right, b.q * Vector3.up, b.q * Vector3.forward };
			List<Vector3> axes = new List<Vector3>(A);
			axes.AddRange(B);
			foreach (Vector3 x in A) foreach (Vector3 y in B) axes.Add(Vector3.Cross(x, y));
			Vector3 T = b.c - a.c;
			foreach (Vector3 L in axes)
			{
				if (L.sqrMagnitude < Eps) continue;
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++) { ra += Math.Abs(a.h[i] * Vector3.Dot(A[i], L)); rb += Math.Abs(b.h[i] * Vector3.Dot(B[i], L)); }
				if (Math.Abs(Vector3.Dot(T, L)) > ra + rb) return false;
			}
			return true;
		}

		// Where a ray (unit direction) first enters the shape; a shape that holds the origin is not hit.
		internal static bool Ray(ColliderShape s, Vector3 o, Vector3 d, out float t)
		{
			t = float.PositiveInfinity;
			if (s.box)
			{
				Quaternion inv = Quaternion.Inverse(s.q);
				Vector3 lo = inv * (o - s.c), ld = inv * d;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(ld[i]) < Eps) { if (Math.Abs(lo[i]) > s.h[i]) return false; continue; }
					float t1 = (-s.h[i] - lo[i]) / ld[i], t2 = (s.h[i] - lo[i]) / ld[i];
					tmin = Math.Max(tmin, Math.Min(t1, t2));
					tmax = Math.Min(tmax, Math.Max(t1, t2));
					if (tmin > tmax) return false;
				}
				if (tmin <= Eps) return false;
				t = tmin;
				return true;
			}
			if (PointSegSq(o, s.p0, s.p1) <= s.r * s.r + Eps) return false;
			RaySphere(o, d, s.p0, s.r, ref t);
			RaySphere(o, d, s.p1, s.r, ref t);
			Vector3 u = s.p1 - s.p0;
			float len = u.magnitude;
			if (len > Eps)
			{
				u = u / len;
				Vector3 m = o - s.p0, dp = d - u * Vector3.Dot(d, u), mp = m - u * Vector3.Dot(m, u);
				float qa = Vector3.Dot(dp, dp), qb = Vector3.Dot(mp, dp), qc = Vector3.Dot(mp, mp) - s.r * s.r, disc = qb * qb - qa * qc;
				if (qa > Eps && disc >= 0f)
				{
					float tc = (-qb - (float)Math.Sqrt(disc)) / qa, along = Vector3.Dot(m + d * tc, u);
					if (tc >= 0f && along >= 0f && along <= len && tc < t) t = tc;
				}
			}
			return !float.IsPositiveInfinity(t);
		}

		static void RaySphere(Vector3 o, Vector3 d, Vector3 center, float r, ref float t)
		{
			Vector3 m = o - center;
			float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - r * r, disc = b * b - c;
			if ((c > 0f && b > 0f) || disc < 0f) return;
			float ts = -b - (float)Math.Sqrt(disc);
			if (ts >= 0f && ts < t) t = ts;
		}
	}
}
