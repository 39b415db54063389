// Stand-in for the Unity engine's assets and visual/audio components, written for this project. Nothing is drawn
// or played: state is kept so that the app's code reads back what it set. Texture2D encodes and decodes PNG for real
// through StbImageSharp/StbImageWriteSharp. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
	public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] data) { this.data = data; }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
	}

	public class Font : Object { }
	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader, whatever the name, whereas Unity returns null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel;
		public int GetNativeTextureID() { return GetInstanceID(); }
	}

	/// <summary>Pixels stored bottom row first, as Unity does.</summary>
	public class Texture2D : Texture
	{
		Color32[] pixels;
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new Color32[width * height];
		}
		/// <summary>
		/// Coordinates outside the texture always clamp to the edge here, whatever wrapMode is set.
		/// In Unity, Repeat wraps them around instead.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Clamp(y, height) * width + Clamp(x, width)]; }
		static int Clamp(int v, int n) { return v < 0 ? 0 : v >= n ? n - 1 : v; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color[] GetPixels() { return pixels.Select(p => (Color)p).ToArray(); }
		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { pixels = colors.Select(c => (Color32)c).ToArray(); }
		public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
		public void SetPixels(int x, int y, int w, int h, Color[] colors)
		{
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
		}
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Compress(bool highQuality) { }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; return true; }

		public byte[] EncodeToPNG()
		{
			byte[] rgba = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[(height - 1 - y) * width + x];
					int o = (y * width + x) * 4;
					rgba[o] = c.r; rgba[o + 1] = c.g; rgba[o + 2] = c.b; rgba[o + 3] = c.a;
				}
			using (MemoryStream ms = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}

		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			width = img.Width; height = img.Height;
			pixels = new Color32[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int o = (y * width + x) * 4;
					pixels[(height - 1 - y) * width + x] = new Color32(img.Data[o], img.Data[o + 1], img.Data[o + 2], img.Data[o + 3]);
				}
			return true;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { object v; return props.TryGetValue("_MainTex_ST", out v) ? (Vector2)v : Vector2.one; } set { props["_MainTex_ST"] = value; } }
		public int renderQueue;
		public void SetColor(string name, Color c) { props[name] = c; }
		public Color GetColor(string name) { object v; return props.TryGetValue(name, out v) ? (Color)v : Color.white; }
		public void SetTexture(string name, Texture t) { props[name] = t; }
		public Texture GetTexture(string name) { object v; return props.TryGetValue(name, out v) ? (Texture)v : null; }
		public void SetTextureOffset(string name, Vector2 o) { props[name + "_Offset"] = o; }
		public Vector2 GetTextureOffset(string name) { object v; return props.TryGetValue(name + "_Offset", out v) ? (Vector2)v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 s) { props[name + "_ST"] = s; }
		public void SetFloat(string name, float f) { props[name] = f; }
		public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) ? (float)v : 0f; }
		/// <summary>
		/// Always true here, whereas Unity answers from the properties the material's shader
		/// declares.
		/// </summary>
		public bool HasProperty(string name) { return true; }
	}

	public class Renderer : Component
	{
		Material[] _materials = { new Material(Shader.Find("Diffuse")) };
		public bool enabled = true;
		internal bool wasVisible;
		/// <summary>
		/// Here material and sharedMaterial are the same object, whereas Unity's material getter
		/// gives the renderer its own copy the first time it is read.
		/// </summary>
		public Material material { get { return _materials[0]; } set { _materials[0] = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return _materials; } set { _materials = value; } }
		public Material[] sharedMaterials { get { return _materials; } set { _materials = value; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>A unit box around the transform, scaled by it.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
		public void SetVertexCount(int count) { }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		/// <summary>
		/// Only tests where the ray crosses the z plane through the bounds' center, against the
		/// box's x and y extent. A ray nearly parallel to that plane never hits. Unity tests the
		/// collider's actual shape.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			Bounds b = bounds;
			if (Math.Abs(ray.direction.z) < 1e-6f) return false;
			float d = (b.center.z - ray.origin.z) / ray.direction.z;
			Vector3 p = ray.GetPoint(d);
			if (d < 0 || d > distance || p.x < b.min.x || p.x > b.max.x || p.y < b.min.y || p.y > b.max.y) return false;
			hit.point = p; hit.distance = d; hit.transform = transform;
			return true;
		}
	}
	public class BoxCollider : Collider { public Vector3 size = Vector3.one; public Vector3 center; }

	/// <summary>A camera looking down +z; orthographic or perspective projection of screen points.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Returns the first camera found, whatever its tag, whereas Unity returns only a camera
		/// tagged MainCamera, or null if there is none.
		/// </summary>
		public static Camera main { get { return UnityHost.AllObjects().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && (c.tag == "MainCamera" || true)); } }
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor;
		public CameraClearFlags clearFlags;
		public TransparencySortMode transparencySortMode;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float hh = HalfHeightAt(p.z);
			Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * hh * aspect, (p.y / Screen.height * 2 - 1) * hh, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float hh = HalfHeightAt(local.z);
			if (hh == 0) hh = 1e-6f;
			return new Vector3((local.x / (hh * aspect) + 1) / 2 * Screen.width, (local.y / hh + 1) / 2 * Screen.height, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
		public Vector3 WorldToViewportPoint(Vector3 w) { Vector3 s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), far = ScreenToWorldPoint(new Vector3(p.x, p.y, farClipPlane));
			return new Ray(near, far - near);
		}
		public void Render() { }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Material material = new Material(Shader.Find("GUI/Text Shader"));
		public Vector2 pixelOffset;
		public Font font;
		public int fontSize;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
		public float length;
		public int samples;
		public int frequency = 44100;
	}

	/// <summary>Plays nothing: keeps the clip and whether it is playing, which ends after the clip's length.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake;
		public float time;
		float endsAt = -1;
		public bool isPlaying { get { return endsAt >= 0 && (loop || Time.time < endsAt); } }
		public void Play() { endsAt = Time.time + (clip != null ? clip.length : 0f); }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { endsAt = -1; }
		public void Pause() { endsAt = -1; }
	}

	public class AudioListener : Behaviour { }

	public class AnimationClip : Object { public float length = 1f; public WrapMode wrapMode; }
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time, speed = 1f, weight, length = 1f, normalizedTime;
		public bool enabled;
		public WrapMode wrapMode;
	}

	/// <summary>Named states that play for their clip's length; Sample applies nothing.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		string playing;
		float endsAt;
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// An unknown name creates a new state with a length of 1, so Play of any name
				// returns true. In Unity the indexer gives null and Play returns false.
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
				return s;
			}
		}
		public void AddClip(AnimationClip c, string name) { this[name].clip = c; }
		public int GetClipCount() { return states.Count; }
		public bool isPlaying { get { return playing != null && Time.time < endsAt; } }
		public bool IsPlaying(string name) { return playing == name && Time.time < endsAt; }
		public bool Play() { return Play(clip != null ? clip.name : states.Keys.FirstOrDefault() ?? ""); }
		public bool Play(string name) { AnimationState s = this[name]; playing = name; s.enabled = true; s.time = 0; endsAt = Time.time + s.length / Math.Max(Math.Abs(s.speed), 1e-3f); return true; }
		public bool Play(string name, PlayMode mode) { return Play(name); }
		public bool Play(PlayMode mode) { return Play(); }
		/// <summary>
		/// Switches to the new state at once, with no blending over fadeLength.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
		public void Sample() { }
		public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0; }
		public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool loop;
		public float duration = 1f;
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public float startSize = 1f;
		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Emit(int count) { }
		public void Clear() { }
	}
}
