// Stand-in for UnityEngine's Mesh and MeshFilter: arrays kept (copied in and out as Unity does), bounds computed.
namespace UnityEngine
{
	public enum MeshTopology { Triangles = 0 }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public class Mesh : Object
	{
		[System.NonSerialized] internal MeshFilter owner;
		Vector3[] verts = new Vector3[0];
		int[] tris = new int[0];
		Vector2[] uvs = new Vector2[0];
		Color32[] cols = new Color32[0];

		public Mesh() { }
		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
		public Vector3[] vertices { get => Copy(verts); set => verts = Copy(value); }
		public int[] triangles { get => Copy(tris); set => tris = Copy(value); }
		public Vector2[] uv { get => Copy(uvs); set => uvs = Copy(value); }
		public Color32[] colors32 { get => Copy(cols); set => cols = Copy(value); }
		public Bounds bounds { get; set; }
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) => triangles = indices;
		public void Optimize() { }
		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = verts[0], max = verts[0];
			foreach (var v in verts)
			{
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
		internal Mesh Clone() => new Mesh { name = name, verts = verts, tris = tris, uvs = uvs, cols = cols, bounds = bounds };
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && sharedMesh.owner == this) return sharedMesh;
				var m = sharedMesh != null ? sharedMesh.Clone() : new Mesh();
				m.owner = this;
				return sharedMesh = m;
			}
			set { sharedMesh = value; if (value != null && value.owner == null) value.owner = this; }
		}
	}
}
