// Stand-in for UnityEngine's Physics, QueryTriggerInteraction, RaycastHit and Collision: queries answered from collider bounds, trigger/collision messages per fixed step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
	}

	public class Collision
	{
		readonly Rigidbody body;
		internal Collision(Collider other) { collider = other; body = other.attachedRigidbody; }
		public Collider collider { get; }
		public GameObject gameObject => body ? body.gameObject : collider.gameObject;
		public Transform transform => gameObject.transform;
	}

	public static class Physics
	{
		const int AllLayers = -1, DefaultRaycastLayers = -5;
		const float Inf = float.PositiveInfinity;
		const QueryTriggerInteraction Global = QueryTriggerInteraction.UseGlobal;
		static Dictionary<(Collider, Collider), bool> pairs = new Dictionary<(Collider, Collider), bool>();

		public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> First(Sweep(ray.origin, ray.direction, maxDistance, Vector3.zero, layerMask, queryTriggerInteraction, false), out hitInfo);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> First(Sweep(origin, direction, maxDistance, Vector3.zero, layerMask, queryTriggerInteraction, false), out hitInfo);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> Sweep(ray.origin, ray.direction, maxDistance, Vector3.zero, layerMask, queryTriggerInteraction, false).ToArray();
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> First(Sweep(origin, direction, maxDistance, Vector3.one * radius, layerMask, queryTriggerInteraction, false), out hitInfo);
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> Sweep(ray.origin, ray.direction, maxDistance, Vector3.one * radius, layerMask, queryTriggerInteraction, true).ToArray();
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> First(Sweep((point1 + point2) * 0.5f, direction, maxDistance, Abs(point2 - point1) * 0.5f + Vector3.one * radius, layerMask, queryTriggerInteraction, false), out hitInfo);

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
			=> Query(layerMask, queryTriggerInteraction).Where(c => (c.Nearest(position) - position).sqrMagnitude <= radius * radius).ToArray();
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			var e = Abs(orientation * Vector3.right) * halfExtents.x + Abs(orientation * Vector3.up) * halfExtents.y + Abs(orientation * Vector3.forward) * halfExtents.z;
			return Query(layerMask, queryTriggerInteraction).Where(c => c.Touches(center - e, center + e)).ToArray();
		}

		static IEnumerable<Collider> Query(int mask, QueryTriggerInteraction q)
			=> Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));

		static List<RaycastHit> Sweep(Vector3 o, Vector3 dir, float max, Vector3 grow, int mask, QueryTriggerInteraction q, bool keepInside)
		{
			var d = dir.normalized;
			var hits = new List<RaycastHit>();
			foreach (var c in Query(mask, q))
				if (c.Cast(o, d, grow, out float t, out Vector3 n) && t <= max && (t >= 0f || keepInside))
					hits.Add(new RaycastHit { point = c.Nearest(o + d * Mathf.Max(t, 0f)), normal = n, distance = Mathf.Max(t, 0f), collider = c });
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static bool First(List<RaycastHit> hits, out RaycastHit hit)
		{
			hit = hits.Count > 0 ? hits[0] : default;
			return hits.Count > 0;
		}

		// Called by the engine once per fixed step, after FixedUpdate.
		internal static void Simulate(float dt)
		{
			foreach (var body in Object.FindObjectsOfType<Rigidbody>()) body.Step(dt);
			var cols = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
			var bounds = cols.Select(c => c.bounds).ToArray();
			var bodies = cols.Select(c => c.attachedRigidbody).ToArray();
			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Collider a = cols[i], b = cols[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ra == rb) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !(ra && !ra.isKinematic) && !(rb && !rb.isKinematic)) continue;
					if (Overlap(a, bounds[i], b, bounds[j])) now[a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a)] = trigger;
				}
			foreach (var p in pairs)
				if (!now.TryGetValue(p.Key, out bool t) || t != p.Value) Send(p.Key, p.Value, "Exit");
			foreach (var p in now)
				Send(p.Key, p.Value, pairs.TryGetValue(p.Key, out bool t) && t == p.Value ? "Stay" : "Enter");
			pairs = now;
		}

		static bool Overlap(Collider a, Bounds ba, Collider b, Bounds bb)
		{
			if (!Overlaps(ba.min, ba.max, bb.min, bb.max)) return false;
			if (a is SphereCollider sa && b is SphereCollider sb) return (sa.Center - sb.Center).magnitude <= sa.Radius + sb.Radius;
			return a is SphereCollider ? a.Touches(bb.min, bb.max) : !(b is SphereCollider) || b.Touches(ba.min, ba.max);
		}

		static bool Live(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

		static void Send((Collider, Collider) pair, bool trigger, string phase)
		{
			Send(pair.Item1, pair.Item2, trigger, phase);
			Send(pair.Item2, pair.Item1, trigger, phase);
		}

		static void Send(Collider self, Collider other, bool trigger, string phase)
		{
			if (!Live(self) || !Live(other)) return;
			string name = (trigger ? "OnTrigger" : "OnCollision") + phase;
			object arg = trigger ? other : (object)new Collision(other);
			var go = self.gameObject;
			go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
			var body = self.attachedRigidbody;
			if (body && body.gameObject != go) body.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset()
		{
			pairs.Clear();
			Screen.Reset();
		}

		internal static Bounds Box(Transform t, Vector3 c, Vector3 size)
		{
			Vector3 h = size * 0.5f, min = Vector3.one * Inf, max = Vector3.one * -Inf;
			for (int i = 0; i < 8; i++)
			{
				var p = t.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				min = Min(min, p);
				max = Max(max, p);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		internal static bool Overlaps(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
			=> amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;

		// Ray (unit direction d) against a box; t is the entry distance, negative when o is inside.
		internal static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 n)
		{
			float tin = -Inf, tout = Inf;
			n = -d;
			t = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = Get(o, i), di = Get(d, i), lo = Get(min, i), hi = Get(max, i);
				if (Mathf.Abs(di) < 1e-8f)
				{
					if (oi < lo || oi > hi) return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di, s = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > tin) { tin = t1; n = new Vector3(i == 0 ? s : 0f, i == 1 ? s : 0f, i == 2 ? s : 0f); }
				if (t2 < tout) tout = t2;
				if (tin > tout) return false;
			}
			if (tout < 0f) return false;
			if (tin < 0f) n = -d;
			t = tin;
			return true;
		}

		static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
		internal static Vector3 Abs(Vector3 v) => new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		internal static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
		internal static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
	}
}
