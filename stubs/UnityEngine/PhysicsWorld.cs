// Stand-in for Unity's UnityEngine.Physics: raycasts and sphere casts against box and sphere colliders, a layer
// collision matrix, and the fixed-step world (bodies, wheels, trigger enter/exit) that the engine loop calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		const float Wide = 50; // colliders wider than this on x are kept out of the sorted lists
		static readonly int[] ignore = new int[32];
		// lists[k]: k = (isTrigger ? 1 : 0) + (wider than Wide on x ? 2 : 0) + (on a body ? 4 : 0); the narrow ones sorted on min x
		static readonly List<Collider>[] lists = new List<Collider>[8];
		static readonly List<Collider> all = new List<Collider>(), fresh = new List<Collider>(), dyn = new List<Collider>(), stat = new List<Collider>();
		static readonly List<WheelCollider> wheels = new List<WheelCollider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>(), next = new Dictionary<long, Collider[]>();
		static readonly List<Collider[]> enters = new List<Collider[]>(), exits = new List<Collider[]>();
		static bool dirty, moved;
		static int rbVer, builtVer = -1, nextId, step;

		static Physics() { for (int k = 0; k < 8; k++) lists[k] = new List<Collider>(); }

		public static void IgnoreLayerCollision(int a, int b, bool ignoreIt = true)
		{
			if (ignoreIt) { ignore[a] |= 1 << b; ignore[b] |= 1 << a; }
			else { ignore[a] &= ~(1 << b); ignore[b] &= ~(1 << a); }
		}

		internal static void Add(Collider c)
		{
			c.id = ++nextId;
			c.rbVer = c.list = -1;
			if (c is WheelCollider) wheels.Add((WheelCollider)c);
			else { all.Add(c); fresh.Add(c); dirty = true; }
		}
		internal static void Remove(Collider c)
		{
			if (c is WheelCollider) wheels.Remove((WheelCollider)c);
			else if (all.Remove(c)) { fresh.Remove(c); dirty = true; }
		}
		internal static void AddBody(Rigidbody b) { bodies.Add(b); rbVer++; }
		internal static void RemoveBody(Rigidbody b) { bodies.Remove(b); rbVer++; }

		internal static Rigidbody FindBody(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				Rigidbody r = t.GetComponent<Rigidbody>();
				if (r != null) return r;
			}
			return null;
		}
		static Rigidbody Body(Collider c)
		{
			if (c.rbVer != rbVer) { c.rb = FindBody(c.transform); c.rbVer = rbVer; }
			return c.rb;
		}

		internal static void Internal_Reset()
		{
			foreach (var l in lists) l.Clear();
			all.Clear(); fresh.Clear(); dyn.Clear(); stat.Clear(); wheels.Clear(); bodies.Clear(); pairs.Clear(); next.Clear();
			Array.Clear(ignore, 0, 32);
			gravity = new Vector3(0, -9.81f, 0);
			dirty = false;
		}

		static void Pose(Collider c)
		{
			c.Refresh();
			moved = true;
			c.layer = c.gameObject.layer;
			int k = (c.isTrigger ? 1 : 0) + (c.max.x - c.min.x > Wide ? 2 : 0) + ((object)Body(c) != null ? 4 : 0);
			if (k != c.list) { c.list = k; dirty = true; }
		}

		// mode 0: before a query (new colliders only); 1: start of a step (statics, a sixteenth each step); 2: bodies moved
		static void Prepare(int mode)
		{
			foreach (Collider c in fresh) Pose(c);
			fresh.Clear();
			// Colliders on no body are re-posed only on their turn, one in sixteen per step, and
			// queries (mode 0) never re-pose them, so a moved one shows at its new pose after up
			// to 16 steps. Unity syncs every moved transform to physics before it simulates.
			if (mode == 1)
				for (int i = step % 16; i < stat.Count; i += 16) Pose(stat[i]);
			if (mode == 2)
				foreach (Collider c in dyn) Pose(c);
			if (dirty || builtVer != rbVer)
			{
				foreach (var l in lists) l.Clear();
				dyn.Clear(); stat.Clear();
				foreach (Collider c in all)
				{
					c.list = (c.list & 3) + ((object)Body(c) != null ? 4 : 0);
					lists[c.list].Add(c);
					(c.list >= 4 ? dyn : stat).Add(c);
				}
				dirty = false;
				builtVer = rbVer;
			}
			if (!moved) return;
			moved = false;
			for (int k = 0; k < 8; k++)
			{
				List<Collider> l = lists[k];
				if ((k & 2) != 0) continue;
				for (int i = 1; i < l.Count; i++)
				{
					Collider c = l[i];
					int j = i - 1;
					for (; j >= 0 && l[j].min.x > c.min.x; j--) l[j + 1] = l[j];
					l[j + 1] = c;
				}
			}
		}

		static int Lower(List<Collider> l, float x)
		{
			int a = 0, b = l.Count;
			while (a < b) { int m = (a + b) / 2; if (l[m].min.x < x) a = m + 1; else b = m; }
			return a;
		}

		// ---- queries (one at a time; the current one lives in these fields) ----
		static Vector3 qo, qd, qlo, qhi, bestN;
		static float qr, bestT;
		static int qmask;
		static Rigidbody qskip;
		static Collider bestC;

		static bool Query(Vector3 o, Vector3 dir, float r, float maxT, int mask, bool wheel, Rigidbody skip, out RaycastHit hit)
		{
			Prepare(0);
			hit = new RaycastHit();
			qd = dir.normalized;
			if (qd == Vector3.zero) return false;
			qo = o; qr = r; qmask = mask; qskip = skip;
			bestT = Math.Min(maxT, 1e6f); bestC = null;
			Vector3 e = o + qd * bestT, rr = new Vector3(r, r, r);
			qlo = new Vector3(Math.Min(o.x, e.x), Math.Min(o.y, e.y), Math.Min(o.z, e.z)) - rr;
			qhi = new Vector3(Math.Max(o.x, e.x), Math.Max(o.y, e.y), Math.Max(o.z, e.z)) + rr;
			for (int k = 0; k < (wheel ? 1 : 6); k++)
			{
				if (k == 2) k = 4;
				List<Collider> l = lists[k], big = lists[k + 2];
				for (int a = Lower(l, qlo.x - Wide); a < l.Count && l[a].min.x <= qhi.x; a++) Try(l[a]);
				for (int i = 0; i < big.Count; i++) Try(big[i]);
			}
			if (bestC == null) return false;
			Vector3 c = o + qd * bestT;
			hit.point = r > 0 ? bestC.Closest(c) : c;
			hit.normal = bestN;
			hit.distance = bestT;
			hit.collider = bestC;
			return true;
		}

		static void Try(Collider c)
		{
			float t; Vector3 n;
			if (c.max.x < qlo.x || c.min.x > qhi.x || c.max.y < qlo.y || c.min.y > qhi.y || c.max.z < qlo.z || c.min.z > qhi.z) return;
			if ((qmask >> c.layer & 1) == 0 || !c.Live) return;
			if ((object)qskip != null && (object)Body(c) == (object)qskip) return;
			if (c.Cast(qo, qd, qr, bestT, out t, out n)) { bestT = t; bestN = n; bestC = c; }
		}

		internal static bool CastWheel(Vector3 o, Vector3 dir, float len, WheelCollider w, out RaycastHit hit)
		{
			// Wheel rays search only lists 0 and 2, the colliders that are neither triggers nor on
			// a Rigidbody, so a wheel never stands on another body's collider; Unity's wheel
			// raycast also finds colliders of other rigidbodies.
			return Query(o, dir, 0, len, ~ignore[w.gameObject.layer], true, Body(w), out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Query(origin, direction, 0, maxDistance, layerMask, false, null, out hitInfo);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Query(ray.origin, ray.direction, 0, maxDistance, layerMask, false, null, out hitInfo);
		}
		// colliders the sphere already overlaps at the start are not hit (as in Unity)
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Query(origin, direction, radius, maxDistance, layerMask, false, null, out hitInfo);
		}

		// ---- the fixed step ----
		internal static void Internal_Simulate(float dt)
		{
			step++;
			foreach (Rigidbody b in bodies) b.wheels.Clear();
			foreach (WheelCollider w in wheels)
			{
				Rigidbody b = w.Live ? Body(w) : null;
				if (b != null) b.wheels.Add(w);
				else w.grounded = false;
			}
			Prepare(1);
			// Each body moves only by its own velocity and its wheels. No contact with a solid
			// collider pushes it back, and no OnCollision messages are sent; Unity resolves such
			// contacts and reports them.
			for (int i = 0; i < bodies.Count; i++)
				if (!bodies[i].destroyed && bodies[i].gameObject.activeInHierarchy)
					bodies[i].Step(dt);
			Prepare(2);
			Triggers();
		}

		static bool LiveNow(Collider c)
		{
			if (c.liveStep != step) { c.liveStep = step; c.live = c.Live; }
			return c.live;
		}

		// each body's collider against the x-sorted lists around its own x range (static pairs never come up)
		static void Triggers()
		{
			next.Clear();
			foreach (Collider d in dyn)
				for (int k = 0; k < 8; k++)
				{
					List<Collider> l = lists[k];
					bool wide = (k & 2) != 0;
					int j = wide ? 0 : Lower(l, d.min.x - Wide);
					for (; j < l.Count && (wide || l[j].min.x <= d.max.x); j++)
						if (k < 4 || l[j].id > d.id) Pair(d, l[j]);
				}
			enters.Clear(); exits.Clear();
			foreach (var kv in next) if (!pairs.ContainsKey(kv.Key)) enters.Add(kv.Value);
			foreach (var kv in pairs) if (!next.ContainsKey(kv.Key) && LiveNow(kv.Value[0]) && LiveNow(kv.Value[1])) exits.Add(kv.Value);
			var x = pairs; pairs = next; next = x;
			foreach (Collider[] p in exits) { Send(p[0], p[1], "OnTriggerExit"); Send(p[1], p[0], "OnTriggerExit"); }
			foreach (Collider[] p in enters) { Send(p[0], p[1], "OnTriggerEnter"); Send(p[1], p[0], "OnTriggerEnter"); }
		}

		static void Pair(Collider a, Collider b)
		{
			if (!a.isTrigger && !b.isTrigger || (ignore[a.layer] >> b.layer & 1) != 0) return;
			if (a.max.x < b.min.x || a.min.x > b.max.x || a.max.y < b.min.y || a.min.y > b.max.y || a.max.z < b.min.z || a.min.z > b.max.z) return;
			if ((object)a.rb == (object)b.rb || !LiveNow(a) || !LiveNow(b)) return;
			if (!Overlap(a, b)) return;
			if (a.id > b.id) { Collider t = a; a = b; b = t; }
			next[(long)a.id << 32 | (uint)b.id] = new[] { a, b };
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (!a.IsBox) { Collider t = a; a = b; b = t; }
			if (!a.IsBox) return (a.wc - b.wc).sqrMagnitude <= (a.wr + b.wr) * (a.wr + b.wr);
			if (!b.IsBox) return (a.Closest(b.wc) - b.wc).sqrMagnitude <= b.wr * b.wr;
			Vector3 d = b.wc - a.wc;
			for (int i = 0; i < 15; i++)
			{
				Vector3 l = i < 3 ? Ax(a, i) : i < 6 ? Ax(b, i - 3) : Vector3.Cross(Ax(a, (i - 6) / 3), Ax(b, (i - 6) % 3));
				if (l.sqrMagnitude > 1e-8f && Math.Abs(Vector3.Dot(d, l)) > Proj(a, l) + Proj(b, l)) return false;
			}
			return true;
		}
		static Vector3 Ax(Collider c, int i) { return i == 0 ? c.ax0 : i == 1 ? c.ax1 : c.ax2; }
		static float Proj(Collider c, Vector3 l)
		{
			return c.half.x * Math.Abs(Vector3.Dot(c.ax0, l)) + c.half.y * Math.Abs(Vector3.Dot(c.ax1, l)) + c.half.z * Math.Abs(Vector3.Dot(c.ax2, l));
		}

		static void Send(Collider self, Collider other, string msg)
		{
			if (self == null) return;
			GameObject go = self.gameObject;
			MonoBehaviour.Internal_SendMessage(go, msg, other);
			Rigidbody r = self.rb;
			if (r != null && r.gameObject != go) MonoBehaviour.Internal_SendMessage(r.gameObject, msg, other);
		}
	}
}
