// Part of the stand-in for the Unity 4 engine: box and sphere colliders, raycasts and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Component
	{
		bool _enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;
		[NonSerialized] bool instanced;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		// Like Unity, reading material gives this collider its own copy named "X (Instance)".
		public PhysicMaterial material
		{
			get
			{
				if (sharedMaterial != null && !instanced)
				{
					string n = sharedMaterial.name;
					sharedMaterial = (PhysicMaterial)sharedMaterial.CloneAsset();
					sharedMaterial.name = n + " (Instance)";
					instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = false; }
		}

		internal bool Live { get { return _enabled && !destroyed && gameObjectRaw.activeInHierarchy; } }
		// World shape: a box (centre, unit axes, half sizes) or a sphere (centre, radius).
		internal virtual void Shape(out Vector3 c, out Vector3 ax, out Vector3 ay, out Vector3 az, out Vector3 half, out float radius)
		{
			c = transform.position; ax = Vector3.right; ay = Vector3.up; az = Vector3.forward; half = Vector3.zero; radius = 0;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override void Shape(out Vector3 c, out Vector3 ax, out Vector3 ay, out Vector3 az, out Vector3 half, out float radius)
		{
			Vector3 t;
			transform.Matrix(out ax, out ay, out az, out t);
			c = ax * center.x + ay * center.y + az * center.z + t;
			float lx = ax.magnitude, ly = ay.magnitude, lz = az.magnitude;
			half = new Vector3(size.x * lx, size.y * ly, size.z * lz) * 0.5f;
			ax = lx > 0 ? ax / lx : Vector3.right; ay = ly > 0 ? ay / ly : Vector3.up; az = lz > 0 ? az / lz : Vector3.forward;
			half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
			radius = -1;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override void Shape(out Vector3 c, out Vector3 ax, out Vector3 ay, out Vector3 az, out Vector3 half, out float r)
		{
			Vector3 t;
			transform.Matrix(out ax, out ay, out az, out t);
			c = ax * center.x + ay * center.y + az * center.z + t;
			r = radius * Math.Max(ax.magnitude, Math.Max(ay.magnitude, az.magnitude));
			ax = Vector3.right; ay = Vector3.up; az = Vector3.forward;
			half = new Vector3(r, r, r);
		}
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;
		internal Collider m_Collider;
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in Cast(origin, direction, distance, layerMask))
				if (!found || h.m_Distance < hitInfo.m_Distance) { hitInfo = h; found = true; }
			return found;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(origin, direction, distance, layerMask);
			// Sorted nearest first here; Unity's RaycastAll returns its hits in no set order.
			hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
			return hits.ToArray();
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		// Rays that start inside a collider do not hit it, as in Unity.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return hits;
			foreach (Collider col in Engine.colliders.ToArray())
			{
				if (!col.Live || (layerMask & (1 << col.gameObjectRaw.layer)) == 0) continue;
				Vector3 c, ax, ay, az, half; float r;
				col.Shape(out c, out ax, out ay, out az, out half, out r);
				float t; Vector3 n;
				if (r >= 0 ? RaySphere(origin, d, c, r, out t, out n) : RayBox(origin, d, c, ax, ay, az, half, out t, out n))
				{
					if (t > distance) continue;
					RaycastHit h = new RaycastHit();
					h.m_Collider = col; h.m_Distance = t; h.m_Point = origin + d * t; h.m_Normal = n;
					hits.Add(h);
				}
			}
			return hits;
		}
		static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t, out Vector3 n)
		{
			t = 0; n = Vector3.zero;
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r;
			if (cc <= 0) return false;
			float disc = b * b - cc;
			if (b > 0 || disc < 0) return false;
			t = -b - (float)Math.Sqrt(disc);
			n = (o + d * t - c).normalized;
			return true;
		}
		static bool RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 ax, Vector3 ay, Vector3 az, Vector3 half, out float t, out Vector3 n)
		{
			t = 0; n = Vector3.zero;
			Vector3 m = o - c;
			Vector3[] axes = { ax, ay, az };
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float e = Vector3.Dot(m, axes[i]), f = Vector3.Dot(d, axes[i]), h = half[i];
				if (Math.Abs(f) < 1e-9f) { if (e < -h || e > h) return false; continue; }
				float t1 = (-h - e) / f, t2 = (h - e) / f;
				Vector3 nn = f > 0 ? -axes[i] : axes[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin) { tMin = t1; n = nn; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (tMin < 0) return false;
			t = tMin;
			return true;
		}

		// Trigger messages: OnTriggerEnter to both objects when two live colliders (one a trigger) start to overlap.
		static HashSet<long> overlapping = new HashSet<long>();
		struct Body { public Collider col; public Vector3 c, ax, ay, az, half, min, max; public float r; }
		static readonly List<Body> bodies = new List<Body>();
		static Body[] sorted = new Body[0];
		static float[] keys = new float[0];

		/// <summary>
		/// No Rigidbody is needed here, and only entering is reported; in Unity a trigger pair also
		/// needs a Rigidbody on one side and sends OnTriggerStay and OnTriggerExit as well.
		/// </summary>
		internal static void CheckTriggers()
		{
			bodies.Clear();
			foreach (Collider col in Engine.colliders)
			{
				if (!col.Live) continue;
				Body b = new Body();
				b.col = col;
				col.Shape(out b.c, out b.ax, out b.ay, out b.az, out b.half, out b.r);
				Vector3 e = b.r >= 0 ? b.half : new Vector3(
					Math.Abs(b.ax.x) * b.half.x + Math.Abs(b.ay.x) * b.half.y + Math.Abs(b.az.x) * b.half.z,
					Math.Abs(b.ax.y) * b.half.x + Math.Abs(b.ay.y) * b.half.y + Math.Abs(b.az.y) * b.half.z,
					Math.Abs(b.ax.z) * b.half.x + Math.Abs(b.ay.z) * b.half.y + Math.Abs(b.az.z) * b.half.z);
				b.min = b.c - e; b.max = b.c + e;
				bodies.Add(b);
			}
			// Sweep along the axis where the colliders are most spread out.
			Vector3 lo = Vector3.one * float.MaxValue, hi = -lo;
			foreach (Body b in bodies) { lo = Vector3.Min(lo, b.c); hi = Vector3.Max(hi, b.c); }
			Vector3 spread = hi - lo;
			int ax = spread.x >= spread.y && spread.x >= spread.z ? 0 : spread.y >= spread.z ? 1 : 2;
			int n = bodies.Count;
			if (sorted.Length < n) { sorted = new Body[n * 2]; keys = new float[n * 2]; }
			bodies.CopyTo(sorted);
			for (int i = 0; i < n; i++) keys[i] = sorted[i].min[ax];
			Array.Sort(keys, sorted, 0, n);
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			for (int i = 0; i < n; i++)
			{
				float end = sorted[i].max[ax];
				for (int j = i + 1; j < n && keys[j] <= end; j++)
				{
					Body a = sorted[i], b = sorted[j];
					if (!a.col.isTrigger && !b.col.isTrigger) continue;
					if (a.col.gameObjectRaw == b.col.gameObjectRaw) continue;
					if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z) continue;
					if (!Overlap(a, b)) continue;
					long key = a.col.id < b.col.id ? ((long)a.col.id << 32) | (uint)b.col.id : ((long)b.col.id << 32) | (uint)a.col.id;
					now.Add(key);
					if (!overlapping.Contains(key)) entered.Add(new Collider[] { a.col, b.col });
				}
			}
			overlapping = now;
			foreach (Collider[] p in entered)
			{
				if (p[0].Live && p[1].Live) Engine.Send(p[0].gameObjectRaw, "OnTriggerEnter", p[1]);
				if (p[0].Live && p[1].Live) Engine.Send(p[1].gameObjectRaw, "OnTriggerEnter", p[0]);
			}
		}
		internal static void Clear() { overlapping.Clear(); }

		static bool Overlap(Body a, Body b)
		{
			if (a.r >= 0 && b.r >= 0) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
			if (a.r >= 0) return SphereBox(a, b);
			if (b.r >= 0) return SphereBox(b, a);
			// Separating axis test for two oriented boxes.
			Vector3[] A = { a.ax, a.ay, a.az }, B = { b.ax, b.ay, b.az };
			List<Vector3> axes = new List<Vector3>(A);
			axes.AddRange(B);
			foreach (Vector3 u in A) foreach (Vector3 v in B) { Vector3 x = Vector3.Cross(u, v); if (x.sqrMagnitude > 1e-6f) axes.Add(x.normalized); }
			Vector3 d = b.c - a.c;
			foreach (Vector3 L in axes)
			{
				float ra = a.half.x * Math.Abs(Vector3.Dot(a.ax, L)) + a.half.y * Math.Abs(Vector3.Dot(a.ay, L)) + a.half.z * Math.Abs(Vector3.Dot(a.az, L));
				float rb = b.half.x * Math.Abs(Vector3.Dot(b.ax, L)) + b.half.y * Math.Abs(Vector3.Dot(b.ay, L)) + b.half.z * Math.Abs(Vector3.Dot(b.az, L));
				if (Math.Abs(Vector3.Dot(d, L)) > ra + rb) return false;
			}
			return true;
		}
		static bool SphereBox(Body s, Body b)
		{
			Vector3 d = s.c - b.c, closest = b.c;
			Vector3[] axes = { b.ax, b.ay, b.az };
			for (int i = 0; i < 3; i++) closest += axes[i] * Mathf.Clamp(Vector3.Dot(d, axes[i]), -b.half[i], b.half[i]);
			return (closest - s.c).sqrMagnitude <= s.r * s.r;
		}
	}
}
