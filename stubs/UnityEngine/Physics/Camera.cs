// Stand-in for UnityEngine's Camera, CameraClearFlags, GeometryUtility and Screen: real perspective projection on a fixed 1920x1080 screen.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }

		public static Camera main
		{
			get
			{
				foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		internal float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		internal static float Aspect => (float)Screen.width / Screen.height;

		// Screen x/y in pixels, z = depth along the camera's forward axis.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var q = transform.rotation;
			var d = position - transform.position;
			float x = Vector3.Dot(d, q * Vector3.right), y = Vector3.Dot(d, q * Vector3.up), z = Vector3.Dot(d, q * Vector3.forward), t = TanHalf;
			return new Vector3((x / (z * t * Aspect) + 1f) * 0.5f * Screen.width, (y / (z * t) + 1f) * 0.5f * Screen.height, z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float t = TanHalf, z = position.z;
			var local = new Vector3((position.x / Screen.width * 2f - 1f) * t * Aspect * z, (position.y / Screen.height * 2f - 1f) * t * z, z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			var p = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(p, p - transform.position);
		}
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			var q = camera.transform.rotation;
			var p = camera.transform.position;
			Vector3 r = q * Vector3.right, u = q * Vector3.up, f = q * Vector3.forward;
			float ty = camera.TanHalf, tx = ty * Camera.Aspect;
			return new[]
			{
				Make(r + f * tx, p), Make(-r + f * tx, p), Make(u + f * ty, p), Make(-u + f * ty, p),
				Make(f, p + f * camera.nearClipPlane), Make(-f, p + f * camera.farClipPlane),
			};
		}

		static Plane Make(Vector3 n, Vector3 a) => new Plane(n, -Vector3.Dot(n.normalized, a));

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (var plane in planes)
			{
				var n = plane.normal;
				if (Vector3.Dot(n, c) + Vector3.Dot(Physics.Abs(n), e) + plane.distance < 0f) return false;
			}
			return true;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static Resolution[] resolutions => new[] { Res(1280, 720), Res(1600, 900), Res(1920, 1080) };
		public static Resolution currentResolution => Res(width, height);

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset() => SetResolution(1920, 1080, true);
		static Resolution Res(int w, int h) => new Resolution { width = w, height = h };
	}
}
