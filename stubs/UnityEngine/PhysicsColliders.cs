// Stand-in for Unity's colliders: Collider, BoxCollider, SphereCollider, WheelCollider (with WheelHit) and
// RaycastHit. Shapes are oriented boxes and spheres in the object's rotation and scale; the simulation is in Physics.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		// cached world shape and body, refreshed by Physics
		[NonSerialized] internal Vector3 wc, ax0, ax1, ax2, half, min, max;
		[NonSerialized] internal float wr;
		[NonSerialized] internal Rigidbody rb;
		[NonSerialized] internal int rbVer = -1, id, list = -1, liveStep, layer;
		[NonSerialized] internal bool live;

		public Rigidbody attachedRigidbody { get { return Physics.FindBody(transform); } }

		internal override void Internal_OnAttach() { Physics.Add(this); }
		internal override void Internal_OnDetach() { Physics.Remove(this); }

		internal bool Live { get { return enabled && !destroyed && !gameObject.isPrefab && gameObject.activeInHierarchy; } }
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual bool IsBox { get { return false; } }
		internal virtual float LocalRadius { get { return 0; } }
		internal virtual Vector3 LocalSize { get { return Vector3.zero; } }

		// world pose of the shape and its axis-aligned bounds
		internal void Refresh()
		{
			Transform t = transform;
			Vector3 s = Abs(t.lossyScale);
			wc = t.TransformPoint(LocalCenter);
			Vector3 e;
			if (IsBox)
			{
				Quaternion q = t.rotation;
				ax0 = q * Vector3.right; ax1 = q * Vector3.up; ax2 = q * Vector3.forward;
				half = Vector3.Scale(LocalSize, s) * 0.5f;
				e = Abs(ax0) * half.x + Abs(ax1) * half.y + Abs(ax2) * half.z;
			}
			else
			{
				wr = LocalRadius * Math.Max(s.x, Math.Max(s.y, s.z));
				e = new Vector3(wr, wr, wr);
			}
			min = wc - e; max = wc + e;
		}
		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

		// point of the shape nearest to p (p itself when inside)
		internal Vector3 Closest(Vector3 p)
		{
			Vector3 d = p - wc;
			if (!IsBox)
				return d.sqrMagnitude <= wr * wr ? p : wc + d.normalized * wr;
			return wc + ax0 * Mathf.Clamp(Vector3.Dot(d, ax0), -half.x, half.x)
				+ ax1 * Mathf.Clamp(Vector3.Dot(d, ax1), -half.y, half.y)
				+ ax2 * Mathf.Clamp(Vector3.Dot(d, ax2), -half.z, half.z);
		}

		// ray (unit dir) hits shape grown by radius r at distance t <= maxT; starting inside never hits
		internal bool Cast(Vector3 o, Vector3 dir, float r, float maxT, out float t, out Vector3 n)
		{
			t = 0; n = Vector3.zero;
			Vector3 d = o - wc;
			if (!IsBox)
			{
				float R = wr + r, b = Vector3.Dot(d, dir), c = d.sqrMagnitude - R * R;
				if (c <= 0 || b > 0) return false;
				float disc = b * b - c;
				if (disc < 0) return false;
				t = -b - (float)Math.Sqrt(disc);
				n = (d + dir * t).normalized;
				return t <= maxT;
			}
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = i == 0 ? ax0 : i == 1 ? ax1 : ax2;
				float h = half[i] + r, po = Vector3.Dot(d, a), pd = Vector3.Dot(dir, a);
				if (Math.Abs(po) >= h) inside = false;
				if (Math.Abs(pd) < 1e-8f)
				{
					if (Math.Abs(po) > h) return false;
					continue;
				}
				float t1 = (-h - po) / pd, t2 = (h - po) / pd;
				Vector3 na = pd > 0 ? -a : a;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) { tmin = t1; n = na; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (inside || tmin < 0) return false;
			t = tmin;
			return t <= maxT;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override bool IsBox { get { return true; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override float LocalRadius { get { return radius; } }
	}

	/// <summary>
	/// Only point, normal and collider are given; Unity's WheelHit also reports force, forward and
	/// sideways slip, and their directions.
	/// </summary>
	public struct WheelHit
	{
		public Vector3 point, normal;
		public Collider collider;
	}

	// A wheel: a ray down the body's -up from its centre, radius + suspensionDistance long (see Physics.Simulate).
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f;
		public float motorTorque, brakeTorque, steerAngle;
		[NonSerialized] internal bool grounded;
		[NonSerialized] internal WheelHit hit;
		public bool isGrounded { get { return grounded; } }
		public bool GetGroundHit(out WheelHit h) { h = hit; return grounded; }
		internal override Vector3 LocalCenter { get { return center; } }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}
}
