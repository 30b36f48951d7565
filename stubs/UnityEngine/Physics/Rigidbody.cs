// Stand-in for UnityEngine's Rigidbody, ForceMode, Joint/HingeJoint and Cloth: velocity and gravity integration (mass 1), no solver.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		Vector3 force, torque;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) this.force += force;
			else velocity += force;
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) this.torque += torque;
			else angularVelocity += torque;
		}

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
				angularVelocity += torque * dt;
				transform.position += velocity * dt;
				float w = angularVelocity.magnitude;
				if (w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
			}
			force = torque = Vector3.zero;
		}
	}

	public class Joint : Component { }

	public class HingeJoint : Joint
	{
		public bool useLimits { get; set; }
	}

	public class Cloth : Component
	{
		public CapsuleCollider[] capsuleColliders { get; set; }
		public void SetEnabledFading(bool enabled, float interpolationTime) { }
	}
}
