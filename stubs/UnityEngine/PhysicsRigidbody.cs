// Stand-in for Unity's UnityEngine.Rigidbody and ForceMode: velocity/angular velocity integration with gravity
// (angular velocity lightly damped); a body whose WheelColliders touch ground is held up and driven by them (a plain arcade car model).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, VelocityChange }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool useGravity = true;
		public Vector3 centerOfMass;
		[NonSerialized] public Vector3 velocity, angularVelocity;
		[NonSerialized] Vector3 force, torque;
		[NonSerialized] internal List<WheelCollider> wheels = new List<WheelCollider>();

		internal override void Internal_OnAttach() { Physics.AddBody(this); }
		internal override void Internal_OnDetach() { Physics.RemoveBody(this); }

		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (mode == ForceMode.Force)
				force += f;
			else
				velocity += f;
		}
		// inertia taken as the mass about every axis
		public void AddTorque(Vector3 t, ForceMode mode)
		{
			if (mode == ForceMode.Force)
				torque += t;
			else
				angularVelocity += t;
		}
		public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * t, mode); }
		public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }
		public void AddForceAtPosition(Vector3 f, Vector3 pos, ForceMode mode = ForceMode.Force)
		{
			AddForce(f, mode);
			AddTorque(Vector3.Cross(pos - transform.TransformPoint(centerOfMass), f), mode);
		}

		// Tuning of the wheel model: drive gain over motorTorque/radius, rolling and lateral damping (1/s), max lateral accel.
		const float DriveGain = 4f, RollDecel = 3f, RollPerSpeed = 0.04f, SideDamp = 12f, MaxLateral = 25f;

		internal void Step(float dt)
		{
			Vector3 acc = force / mass, angAcc = torque / mass;
			force = torque = Vector3.zero;
			Transform t = transform;
			Vector3 pos = t.position;
			if (wheels.Count > 0 && StepWheels(t, ref pos, acc, dt))
			{
				t.position = pos;
				return;
			}
			if (useGravity)
				acc += Physics.gravity;
			velocity += acc * dt;
			t.position = pos + velocity * dt;
			if (wheels.Count > 0)
				return; // car bodies stay upright
			angularVelocity = (angularVelocity + angAcc * dt) * Math.Max(0, 1 - 0.05f * dt); // Unity's default angular drag
			if (angularVelocity.sqrMagnitude > 49)
				angularVelocity = angularVelocity.normalized * 7;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f)
				t.rotation = Quaternion.Norm(Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation);
		}

		// returns false when no wheel touches ground (then the body flies)
		bool StepWheels(Transform t, ref Vector3 pos, Vector3 acc, float dt)
		{
			Quaternion rot = t.rotation;
			Vector3 fwd = rot * Vector3.forward;
			fwd.y = 0;
			fwd = fwd.sqrMagnitude > 1e-6f ? fwd.normalized : Vector3.forward;
			Vector3 right = Vector3.Cross(Vector3.up, fwd);
			int n = 0;
			float dy = 0, drive = 0, brake = 0, steer = 0, zMin = 0, zMax = 0;
			for (int i = 0; i < wheels.Count; i++)
			{
				WheelCollider w = wheels[i];
				Vector3 wp = w.transform.TransformPoint(w.center), up = rot * Vector3.up;
				float z = Vector3.Dot(wp - pos, fwd), len = w.radius * 2 + w.suspensionDistance;
				if (i == 0 || z < zMin) zMin = z;
				if (i == 0 || z > zMax) zMax = z;
				if (Math.Abs(w.steerAngle) > Math.Abs(steer)) steer = w.steerAngle;
				RaycastHit h;
				w.grounded = Physics.CastWheel(wp + up * w.radius, -up, len, w, out h);
				if (!w.grounded)
					continue;
				w.hit = new WheelHit { point = h.point, normal = h.normal, collider = h.collider };
				n++;
				dy += h.point.y + w.radius + w.suspensionDistance * 0.5f - wp.y;
				drive += w.motorTorque / w.radius;
				brake += w.brakeTorque / w.radius;
			}
			float vy = velocity.y + acc.y * dt;
			if (n == 0 || vy > 0.5f)
				return false;
			float vF = Vector3.Dot(velocity, fwd) + (Vector3.Dot(acc, fwd) + DriveGain * drive / mass) * dt;
			float vS = Vector3.Dot(velocity, right) + Vector3.Dot(acc, right) * dt;
			float dec = (DriveGain * brake / mass + RollDecel + RollPerSpeed * Math.Abs(vF)) * dt;
			vF = Math.Abs(vF) <= dec ? 0 : vF - Math.Sign(vF) * dec;
			vS *= Math.Max(0, 1 - SideDamp * dt);
			// bicycle model: yaw rate from forward speed, steer angle and wheelbase, capped by lateral grip
			float yawRate = 0, wb = Math.Max(zMax - zMin, 1f);
			if (steer != 0 && vF != 0)
			{
				yawRate = vF * (float)Math.Tan(steer * Mathf.Deg2Rad) / wb;
				float cap = MaxLateral / Math.Abs(vF);
				yawRate = Mathf.Clamp(yawRate, -cap, cap);
			}
			float yaw = rot.eulerAngles.y + yawRate * dt * Mathf.Rad2Deg;
			Quaternion q = Quaternion.Euler(0, yaw, 0);
			t.rotation = q;
			angularVelocity = new Vector3(0, yawRate, 0);
			velocity = q * new Vector3(vS, 0, vF);
			pos += velocity * dt;
			pos.y += dy / n;
			return true;
		}
	}
}
