// Stand-in for UnityEngine's LayerMask, AnimationCurve (with Keyframe), RectOffset and Resolution.
namespace UnityEngine
{
	public struct LayerMask
	{
		int _mask;
		public static implicit operator LayerMask(int mask) => new LayerMask { _mask = mask };
		public static implicit operator int(LayerMask mask) => mask._mask;
	}

	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		readonly Keyframe[] _keys;
		public AnimationCurve(params Keyframe[] keys)
		{
			_keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
			System.Array.Sort(_keys, (p, q) => p.time.CompareTo(q.time));
		}
		public float Evaluate(float time)
		{
			int n = _keys.Length;
			if (n == 0) return 0f;
			if (time <= _keys[0].time) return _keys[0].value;
			if (time >= _keys[n - 1].time) return _keys[n - 1].value;
			int i = 1;
			while (_keys[i].time < time) i++;
			Keyframe k0 = _keys[i - 1], k1 = _keys[i];
			float dt = k1.time - k0.time, s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * dt * k0.outTangent
				+ (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}

	public class RectOffset
	{
		public int top { get; set; }
		public int bottom { get; set; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}
}
