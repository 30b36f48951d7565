// Stand-in for UnityEngine's textures: sizes kept, Texture2D keeps its pixels and encodes them as a real PNG; a RenderTexture keeps pixels too (what its camera would render), which ReadPixels copies.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		internal Texture() { }
		public int width { get; internal set; }
		public int height { get; internal set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class RenderTexture : Texture2D
	{
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth) : base(width, height) { }
		public static RenderTexture active { get; set; }
		public bool Create() => true;
		public void Release() { }
	}

	public class Texture2D : Texture
	{
		readonly TextureFormat format = TextureFormat.RGBA32;
		Color[] pixels;

		internal Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		Color[] Pixels => pixels ?? (pixels = new Color[width * height]);
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
			else { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); }
			return y * width + x;
		}
		public Color GetPixel(int x, int y) => width > 0 && height > 0 ? Pixels[Index(x, y)] : default(Color);
		public void SetPixel(int x, int y, Color color) { if (width > 0 && height > 0) Pixels[Index(x, y)] = color; }
		public void ReadPixels(Rect source, int destX, int destY)
		{
			var from = RenderTexture.active;
			if (from == null) return;
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++)
					SetPixel(destX + x, destY + y, from.GetPixel((int)source.x + x, (int)source.y + y));
		}
		public void Apply() { }

		public void LoadRawTextureData(byte[] data)
		{
			int a = format == TextureFormat.ARGB32 ? 0 : 3, r = format == TextureFormat.ARGB32 ? 1 : 0;
			for (int i = 0; i < Pixels.Length && i * 4 + 3 < data.Length; i++)
				pixels[i] = new Color32(data[i * 4 + r], data[i * 4 + r + 1], data[i * 4 + r + 2], data[i * 4 + a]);
		}

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = Pixels[y * width + x];
					raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			byte[] data = raw.ToArray();
			var z = new MemoryStream();
			z.WriteByte(0x78); z.WriteByte(0x9C);
			using (var deflate = new DeflateStream(z, CompressionMode.Compress, true)) deflate.Write(data, 0, data.Length);
			uint s1 = 1, s2 = 0;
			foreach (byte v in data) { s1 = (s1 + v) % 65521; s2 = (s2 + s1) % 65521; }
			BigEndian(z, s2 << 16 | s1);
			var header = new MemoryStream();
			BigEndian(header, (uint)width); BigEndian(header, (uint)height);
			header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", header.ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(Stream s, uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
		static void Chunk(Stream s, string type, byte[] data)
		{
			var body = new MemoryStream();
			body.Write(Encoding.ASCII.GetBytes(type), 0, 4);
			body.Write(data, 0, data.Length);
			uint crc = ~0u;
			foreach (byte v in body.ToArray())
			{
				crc ^= v;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
			}
			BigEndian(s, (uint)data.Length);
			body.WriteTo(s);
			BigEndian(s, ~crc);
		}
	}
}
