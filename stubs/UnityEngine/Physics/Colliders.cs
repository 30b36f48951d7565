// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider, CapsuleCollider and MeshCollider: world bounds from the transform, plain ray tests.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Bounds bounds => WorldBounds();
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			var d = ray.direction.normalized;
			if (!Cast(ray.origin, d, Vector3.zero, out float t, out Vector3 n) || t < 0f || t > maxDistance) return false;
			hitInfo = new RaycastHit { point = Nearest(ray.origin + d * t), normal = n, distance = t, collider = this };
			return true;
		}

		internal virtual Bounds WorldBounds() => Physics.Box(transform, Vector3.zero, Vector3.one);

		// Sweeps a point (grown by `grow` on each axis) along unit direction d; t < 0 means o starts inside.
		internal virtual bool Cast(Vector3 o, Vector3 d, Vector3 grow, out float t, out Vector3 n)
		{
			var b = bounds;
			return Physics.Slab(o, d, b.min - grow, b.max + grow, out t, out n);
		}

		internal virtual Vector3 Nearest(Vector3 p)
		{
			var b = bounds;
			return Physics.Max(b.min, Physics.Min(b.max, p));
		}

		internal virtual bool Touches(Vector3 min, Vector3 max)
		{
			var b = bounds;
			return Physics.Overlaps(b.min, b.max, min, max);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds WorldBounds() => Physics.Box(transform, center, size);
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		internal Vector3 Center => transform.position;
		internal float Radius
		{
			get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}
		internal override Bounds WorldBounds() => new Bounds(Center, Vector3.one * (2f * Radius));

		internal override bool Cast(Vector3 o, Vector3 d, Vector3 grow, out float t, out Vector3 n)
		{
			float r = Radius + Mathf.Max(grow.x, Mathf.Max(grow.y, grow.z));
			var oc = o - Center;
			float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - r * r, disc = b * b - c;
			t = c <= 0f ? -1f : -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
			n = c <= 0f ? -d : (oc + d * t).normalized;
			return c <= 0f || disc >= 0f && t >= 0f;
		}

		internal override Vector3 Nearest(Vector3 p)
		{
			var v = p - Center;
			float r = Radius;
			return v.sqrMagnitude <= r * r ? p : Center + v.normalized * r;
		}

		internal override bool Touches(Vector3 min, Vector3 max)
		{
			var c = Center;
			return (Physics.Max(min, Physics.Min(max, c)) - c).sqrMagnitude <= Radius * Radius;
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }

		// Along the local Y axis (Unity's default direction); treated by its world AABB.
		internal override Bounds WorldBounds()
		{
			var s = transform.lossyScale;
			var c = transform.TransformPoint(center);
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
			var axis = transform.rotation * Vector3.up * Mathf.Max(height * Mathf.Abs(s.y) * 0.5f - r, 0f);
			var e = Physics.Abs(axis) + Vector3.one * r;
			return new Bounds(c, e * 2f);
		}
	}

	public class MeshCollider : Collider
	{
		internal override Bounds WorldBounds()
		{
			var filter = GetComponent<MeshFilter>();
			var mesh = filter ? filter.sharedMesh : null;
			return mesh ? Physics.Box(transform, mesh.bounds.center, mesh.bounds.size) : base.WorldBounds();
		}
	}
}
