// Stands in for the Unity engine: camera, physics raycasts, colliders, renderers, meshes, materials, textures, text, audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { Rect r = pixelRect; return r.height == 0 ? 1 : r.width / r.height; } }
		Vector3 Half { get { return new Vector3(orthographicSize * aspect, orthographicSize, 1); } }
		/// <summary>
		/// Each conversion takes the camera as orthographic, unrotated and looking along +z, with
		/// depth as a plain z offset; Unity also handles perspective cameras and the camera's
		/// rotation.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint(new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z));
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position, h = Half;
			return new Vector3(c.x + (v.x * 2 - 1) * h.x, c.y + (v.y * 2 - 1) * h.y, c.z + v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position, h = Half;
			return new Vector3((p.x - c.x) / (2 * h.x) + 0.5f, (p.y - c.y) / (2 * h.y) + 0.5f, p.z - c.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		// rays along +z, as a 2D game's touches are cast
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			// The direction is ignored and only enabled BoxColliders are tested, each hit at the
			// near z face of its bounds, and the hits come back nearest first; Unity casts along
			// the direction against every collider type and leaves the order of RaycastAll's
			// results undefined.
			var hits = new List<RaycastHit>();
			foreach (var go in Host.objects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (var c in go.comps)
				{
					var box = c as BoxCollider;
					if (box == null || !box.enabled) continue;
					Vector3 local = go.transform.InverseTransformPoint(origin) - box.center, s = go.transform.lossyScale;
					if (s.x == 0 || s.y == 0 || Math.Abs(local.x) > box.size.x / 2 || Math.Abs(local.y) > box.size.y / 2) continue;
					float z = box.bounds.min.z, d = z - origin.z;
					if (d < 0 || d > distance) continue;
					hits.Add(new RaycastHit { collider = box, distance = d });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled { get { return en; } set { en = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return Renderer.WorldBounds(transform, new Bounds(center, size)); } }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		public bool enabled { get { return en; } set { en = value; } }
		public Material material { set { sharedMaterial = value; } }
		public Bounds bounds
		{
			get
			{
				var text = GetComponent<TextMesh>();
				if (text != null) return WorldBounds(transform, text.LocalBounds());
				var mf = GetComponent<MeshFilter>();
				return WorldBounds(transform, mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds());
			}
		}
		internal static Bounds WorldBounds(Transform t, Bounds b)
		{
			Vector3 min = b.min, max = b.max;
			var w = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
				w.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
			return w;
		}
	}
	public class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { set { sharedMesh = value; } }
	}

	public sealed class Mesh : Object
	{
		Vector3[] v = new Vector3[0];
		Vector2[] uv0 = new Vector2[0];
		Color[] col = new Color[0];
		int[] tris = new int[0];
		public Bounds bounds;
		public Vector3[] normals;
		public Vector2[] uv1;
		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		// as in Unity, vertices fewer than the triangles use, or triangles past the vertices, are refused with an error
		public Vector3[] vertices { get { return Copy(v); } set { var a = Copy(value); if (!Refused(tris, a.Length)) v = a; } }
		/// <summary>
		/// uv and colors take arrays of any length, and triangles takes one of any length, where
		/// Unity rejects uv or colors whose length differs from the vertex count and triangle
		/// arrays whose length is not a multiple of three.
		/// </summary>
		public Vector2[] uv { get { return Copy(uv0); } set { uv0 = Copy(value); } }
		public Color[] colors { get { return Copy(col); } set { col = Copy(value); } }
		public int[] triangles { get { return Copy(tris); } set { var a = Copy(value); if (!Refused(a, v.Length)) tris = a; } }
		static bool Refused(int[] t, int count)
		{
			foreach (int i in t) if (i >= count) { Debug.LogError("Mesh: triangles reference vertex " + i + " of " + count); return true; }
			return false;
		}
		public void Clear() { v = new Vector3[0]; uv0 = new Vector2[0]; col = new Color[0]; tris = new int[0]; }
		public void RecalculateBounds()
		{
			if (v.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(v[0], Vector3.zero);
			foreach (var p in v) b.Encapsulate(p);
			bounds = b;
		}
		/// <summary>
		/// Optimize does nothing here; Unity reorders the mesh's data for faster drawing.
		/// </summary>
		public void Optimize() { }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		/// <summary>
		/// The shader is ignored and not kept; Unity's material uses it.
		/// </summary>
		public Material(Shader shader) { }
	}

	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public sealed class Texture2D : Texture
	{
		Color[] px;
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width; h = height; this.format = format;
			px = new Color[width * height];
			for (int i = 0; i < px.Length; i++) px[i] = new Color(0.804f, 0.804f, 0.804f, format == TextureFormat.RGB24 ? 1 : 0.804f);
		}
		int Index(int x, int y) { return Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1); }
		public Color GetPixel(int x, int y) { return px[Index(x, y)]; }
		public void SetPixel(int x, int y, Color c)
		{
			if (format == TextureFormat.RGB24) c.a = 1;
			px[Index(x, y)] = new Color(Q(c.r), Q(c.g), Q(c.b), Q(c.a));
		}
		static float Q(float f) { return (float)Math.Round(Mathf.Clamp01(f) * 255) / 255f; }
		public void SetPixels(Color[] colors) { for (int i = 0; i < px.Length && i < colors.Length; i++) SetPixel(i % w, i / w, colors[i]); }
		public void Apply() { }
		// the screen is blank: no renderer draws it
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < w && destY + y < h) SetPixel(destX + x, destY + y, Color.black);
		}
		public byte[] EncodeToPNG()
		{
			int bpp = format == TextureFormat.RGB24 ? 3 : 4;
			var rows = new byte[h * (1 + w * bpp)];
			int k = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				rows[k++] = 0;
				for (int x = 0; x < w; x++)
				{
					Color c = px[y * w + x];
					rows[k++] = B(c.r); rows[k++] = B(c.g); rows[k++] = B(c.b);
					if (bpp == 4) rows[k++] = B(c.a);
				}
			}
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true)) z.Write(rows, 0, rows.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, (byte)(bpp == 4 ? 6 : 2), 0, 0, 0 });
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static byte B(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255); }
		static uint[] crcTable;
		static void Chunk(Stream s, string type, byte[] data)
		{
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; crcTable[n] = c; }
			}
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (var b in body) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			crc ^= 0xFFFFFFFF;
			Int(s, (uint)data.Length); s.Write(body, 0, body.Length); Int(s, crc);
		}
		static void Int(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
	}

	public sealed class Font : Object { }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1;
		public Font font;
		public TextAnchor anchor;
		// no glyphs here: each character is half a line wide
		internal Bounds LocalBounds()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (var l in lines) longest = Math.Max(longest, l.Length);
			float w = longest * characterSize * 0.5f, h = lines.Length * characterSize;
			int a = (int)anchor;
			float x = a % 3 == 0 ? w / 2 : a % 3 == 1 ? 0 : -w / 2, y = a / 3 == 0 ? -h / 2 : a / 3 == 1 ? 0 : h / 2;
			return new Bounds(new Vector3(x, y, 0), new Vector3(w, h, 0));
		}
	}

	public sealed class AudioSource : Behaviour
	{
		/// <summary>
		/// Play makes no sound and does nothing; Unity plays the source's clip.
		/// </summary>
		public void Play() { }
	}
}
