// Stand-in for UnityEngine's renderers, materials, shaders, lights, text meshes and Graphics: plain holders, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => Put(0, value); }
		public Material material { get => Own(0); set { Put(0, value); Claim(value); } }
		public Material[] materials
		{
			get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set { mats = (Material[])value.Clone(); foreach (var m in mats) Claim(m); }
		}

		void Put(int i, Material m)
		{
			var a = new Material[Math.Max(mats.Length, i + 1)];
			mats.CopyTo(a, 0);
			a[i] = m;
			mats = a;
		}
		void Claim(Material m) { if (m != null && m.owner == null) m.owner = this; }
		Material Own(int i)
		{
			var m = i < mats.Length ? mats[i] : null;
			if (m != null && m.owner == this) return m;
			var copy = m != null ? new Material(m) { name = m.name + " (Instance)" } : new Material((Shader)null);
			copy.owner = this;
			Put(i, copy);
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Sprite : Object
	{
		internal Sprite() { }
	}

	public class Shader : Object
	{
		internal Shader() { }
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		[NonSerialized] internal Renderer owner;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

		public bool HasProperty(string name) => name == "_Color" || name == "_MainTex" || colors.ContainsKey(name)
			|| textures.ContainsKey(name) || offsets.ContainsKey(name) || scales.ContainsKey(name);
		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : name == "_Color" ? Color.white : default(Color);
		public void SetTexture(string name, Texture value) => textures[name] = value;
		public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
		public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
		public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
		public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
		public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out var v) ? v : new Vector2(1f, 1f);
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = { Vector3.zero, Vector3.forward };
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public int positionCount { get => positions.Length; set => Array.Resize(ref positions, Math.Max(0, value)); }
		public void SetVertexCount(int count) => positionCount = count;
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public class TextMesh : Component
	{
		public Color color { get; set; } = Color.white;
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
	}
}
