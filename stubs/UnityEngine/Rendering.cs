// Stands in for the Unity engine's renderer: cameras, lights, meshes, materials, textures, quality settings (plain holders).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public delegate void CameraCallback(Camera cam);
		public static CameraCallback onPreCull, onPostRender;
		public static Camera main { get { foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.gameObject.tag == "MainCamera") return c; return null; } }
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float aspect { get; set; } = 16f / 9f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		/// <summary>
		/// Always scaled by Screen, even when targetTexture is set, whose size Unity would use
		/// instead.
		/// </summary>
		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public int pixelWidth => (int)pixelRect.width;
		public RenderTexture targetTexture { get; set; }
		public Matrix4x4 projectionMatrix
		{
			get
			{
				// Rebuilt from fieldOfView, aspect and the clip planes on every read, with no
				// setter, whereas Unity also lets a custom matrix be assigned.
				float f = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f), n = nearClipPlane, fa = farClipPlane;
				Matrix4x4 m = Matrix4x4.zero;
				m.m00 = f / aspect; m.m11 = f; m.m22 = -(fa + n) / (fa - n); m.m23 = -2f * fa * n / (fa - n); m.m32 = -1f;
				return m;
			}
		}
		public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix;
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(p);
			Vector4 c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			if (c.w == 0f) return Vector3.zero;
			return new Vector3((c.x / c.w + 1f) * 0.5f, (c.y / c.w + 1f) * 0.5f, -v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
	}

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public LightShadows shadows { get; set; }
		public float shadowBias { get; set; } = 0.05f;
	}
	public enum LightType { Point = 2 }
	public enum LightShadows { None }

	public class ReflectionProbe : Behaviour
	{
		public float intensity { get; set; } = 1f;
		/// <summary>
		/// Renders nothing here: the id is always 0, and every id counts as finished at once.
		/// </summary>
		public int RenderProbe() => 0;
		public bool IsFinishedRendering(int renderId) => true;
	}

	public class LODGroup : Component
	{
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get => m_materials.Length > 0 ? m_materials[0] : null; set => m_materials = new[] { value }; }
		/// <summary>
		/// Hands back the shared material itself, where Unity's getter first makes a copy for this
		/// renderer, so a change made here reaches every renderer sharing it.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
		public Material[] sharedMaterials { get => (Material[])m_materials.Clone(); set => m_materials = (Material[])value.Clone(); }
		public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public void SetBlendShapeWeight(int index, float value) { }
	}
	public class SpriteRenderer : Renderer
	{
	}
	public class LineRenderer : Renderer
	{
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public void SetPositions(Vector3[] positions) { }
	}
	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public sealed class Mesh : Object
	{
		int[][] m_triangles = { new int[0] };
		public Mesh() { name = ""; }
		/// <summary>
		/// Hands back the stored array, not a copy as in Unity, so editing its elements changes the
		/// mesh.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int subMeshCount { get => m_triangles.Length; set => Array.Resize(ref m_triangles, value); }
		public int[] triangles { get => GetTriangles(0); set { m_triangles = new[] { value }; } }
		public int blendShapeCount => 0;
		public string GetBlendShapeName(int shapeIndex) => throw new ArgumentOutOfRangeException(nameof(shapeIndex));
		public int[] GetTriangles(int submesh) => (int[])(m_triangles[submesh] ?? new int[0]).Clone();
		/// <summary>
		/// Tangents and colors32 are kept here, while Unity clears all vertex data.
		/// </summary>
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; m_triangles = new[] { new int[0] }; }
		public void MarkDynamic() { }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		public static int PropertyToID(string name) { lock (s_ids) { if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1; return id; } }
		public static void SetGlobalFloat(int nameID, float value) { }
	}

	// Material properties are kept by id, as the renderer would read them.
	public class Material : Object
	{
		readonly Dictionary<int, object> m_props = new Dictionary<int, object>();
		public Material(Shader shader) { name = ""; }
		public Material(Material source) { name = source.name; m_props = new Dictionary<int, object>(source.m_props); }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		T Get<T>(int id, T def) => m_props.TryGetValue(id, out object v) && v is T t ? t : def;
		public void SetColor(string name, Color value) => m_props[Shader.PropertyToID(name)] = value;
		public Color GetColor(string name) => Get(Shader.PropertyToID(name), Color.white);
		public Vector4 GetVector(string name) => Get(Shader.PropertyToID(name), Vector4.zero);
		public void SetTexture(string name, Texture value) => m_props[Shader.PropertyToID(name)] = value;
		public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name), null);
	}

	// Nothing renders here, so nothing reads these back.
	public sealed class MaterialPropertyBlock
	{
		public void SetFloat(string name, float value) { }
		public void SetColor(string name, Color value) { }
		public void SetFloatArray(string name, float[] values) { }
		public void SetBuffer(string name, ComputeBuffer value) { }
	}

	public sealed class ComputeBuffer : IDisposable
	{
		public ComputeBuffer(int count, int stride, ComputeBufferType type) { }
		public void SetData(Array data) { }
		public void Release() { }
		public void Dispose() => Release();
	}

	[Flags] public enum ComputeBufferType { Default = 0, GPUMemory = 512 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
	public enum TextureWrapMode { Repeat }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

	public sealed class Texture2D : Texture
	{
		Color[] m_pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			base.width = width; base.height = height; name = ""; format = textureFormat;
			m_pixels = new Color[width * height];
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color; }
		public Color[] GetPixels() => (Color[])m_pixels.Clone();
		public void SetPixels(Color[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		public void Apply() { }
		/// <summary>
		/// Copies nothing here, where Unity reads the active render target or the screen into the
		/// texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public byte[] GetRawTextureData()
		{
			// Always four RGBA bytes per pixel, whatever the format, so a 2x2 RGB24 texture
			// without mipmaps gives 16 bytes here, against 12 in Unity.
			byte[] b = new byte[m_pixels.Length * 4];
			for (int i = 0; i < m_pixels.Length; i++) { Color32 c = m_pixels[i]; b[i * 4] = c.r; b[i * 4 + 1] = c.g; b[i * 4 + 2] = c.b; b[i * 4 + 3] = c.a; }
			return b;
		}
		public void LoadRawTextureData(byte[] data)
		{
			for (int i = 0; i < m_pixels.Length && i * 4 + 3 < data.Length; i++) m_pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
		}
		/// <summary>
		/// Decodes nothing and always fails, where Unity would load PNG or JPG data and resize the
		/// texture.
		/// </summary>
		public bool LoadImage(byte[] data) => false;
		public TextureFormat format { get; private set; }
		public void Compress(bool highQuality) { format = format == TextureFormat.RGB24 ? TextureFormat.DXT1 : TextureFormat.DXT5; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			base.width = width; base.height = height; name = "";
		}
		public static RenderTexture active { get; set; }
		public bool useMipMap { get; set; }
		public bool IsCreated() => m_created;
		bool m_created;
		public bool Create() { m_created = true; return true; }
		public void Release() { m_created = false; }
	}
	public enum RenderTextureFormat { ARGB32 = 0, ARGBHalf = 2, Default = 7 }
	public enum RenderTextureReadWrite { Default, Linear, sRGB }

	public sealed class Sprite : Object
	{
		Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, name = "" };
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows = true, bool receiveShadows = true) { }
		public static void CopyTexture(Texture src, Texture dst)
		{
			// Copies only Texture2D to Texture2D, as many pixels as both hold, while Unity copies
			// any pair of textures.
			if (src is Texture2D s && dst is Texture2D d) d.SetPixels(s.GetPixels());
		}
	}

	public static class QualitySettings
	{
		public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		/// <summary>
		/// Changes nothing here, where Unity would apply that level's settings to the properties
		/// below.
		/// </summary>
		public static void SetQualityLevel(int index) { }
		public static int vSyncCount { get; set; } = 1;
		public static int maximumLODLevel { get; set; }
		public static float shadowDistance { get; set; } = 150f;
		public static int shadowCascades { get; set; } = 4;
		public static float shadowCascade2Split { get; set; } = 1f / 3f;
		public static Vector3 shadowCascade4Split { get; set; } = new Vector3(0.0667f, 0.2f, 0.4667f);
		public static float shadowNearPlaneOffset { get; set; } = 3f;
		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
	}
	public enum ShadowProjection { CloseFit, StableFit }
	public enum ShadowResolution { Low, Medium, High, VeryHigh }

	public static class RenderSettings
	{
		public static AmbientMode ambientMode { get; set; }
		public static Color ambientLight { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}
	public enum FogMode { Exponential = 2, ExponentialSquared }
}

namespace UnityEngine.Rendering
{
	public enum AmbientMode { Trilight = 1 }
}
