// Stand-in for the Unity engine's static services (Application, Time, Screen, Input, Debug, Resources, SystemInfo,
// GUI, device helpers), written for this project. Values come from environment settings or the host. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { None = 0, Escape = 27, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, D = 100, G = 103, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftAlt = 308 }
	public enum iPhoneMovieControlMode { Full = 0, Minimal = 1, Hidden = 3 }
	public enum iPhoneMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	public static class Application
	{
		static string dataPath;
		/// <summary>UNITY_PERSISTENT_DATA_PATH, else a folder under the user's local data; the host may set it.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
					dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
						?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Assembly-CSharp");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			// Unity's persistentDataPath is read-only; this stub adds a setter, and its getter
			// creates the folder on every read.
			set { dataPath = value; }
		}
		static RuntimePlatform? _platform;
		/// <summary>UNITY_PLATFORM (a RuntimePlatform name), else IPhonePlayer; the host may set it.</summary>
		public static RuntimePlatform platform
		{
			get
			{
				if (_platform == null)
				{
					RuntimePlatform p;
					_platform = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM") ?? "", out p) ? p : RuntimePlatform.IPhonePlayer;
				}
				return _platform.Value;
			}
			// Unity's Application.platform has no setter; here the host can change the platform at
			// any time.
			set { _platform = value; }
		}
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool runInBackground;
		public static int targetFrameRate = 30;
		public static string loadedLevelName = "";
		/// <summary>
		/// Fixed answers here, while in Unity isEditor is true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool QuitRequested;
		/// <summary>
		/// Unity's Quit closes the player; this one only raises QuitRequested and logs, so the
		/// caller keeps running.
		/// </summary>
		public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>
		/// Unity's OpenURL opens the address on the device; this stub only records it in OpenedUrls
		/// and logs it.
		/// </summary>
		public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("Application.OpenURL " + url); }
		public static void CaptureScreenshot(string file) { Debug.Log("Application.CaptureScreenshot " + file); }
		/// <summary>No scenes exist in this project: the level name is noted and the operation is done at once.</summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { loadedLevelName = name; return new AsyncOperation { isDone = true }; }
		public static void LoadLevel(string name) { loadedLevelName = name; }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static float maximumDeltaTime = 0.3333f;
		public static int frameCount { get; internal set; }
		/// <summary>
		/// In Unity timeSinceLevelLoad restarts at each level load; here it always equals time, and
		/// LoadLevel does not reset it.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		public static float realtimeSinceStartup { get { return (float)UnityHost.clock.Elapsed.TotalSeconds; } }
		internal static void Advance(float dt) { deltaTime = dt * timeScale; time += deltaTime; }
	}

	public static class Screen
	{
		static int Env(string name, int fallback) { int v; return int.TryParse(Environment.GetEnvironmentVariable(name), out v) ? v : fallback; }
		/// <summary>
		/// Unity's Screen.width and height are read-only and follow the real display; here they are
		/// fields read once from the environment, which the host may overwrite.
		/// </summary>
		public static int width = Env("UNITY_SCREEN_WIDTH", 640);
		public static int height = Env("UNITY_SCREEN_HEIGHT", 960);
		public static float dpi = Env("UNITY_SCREEN_DPI", 326);
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	/// <summary>Input is what the host feeds: touches, mouse and keys for the coming frames.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		static Vector3 mouse;
		/// <summary>As on a phone, the first touch stands for the mouse.</summary>
		public static Vector3 mousePosition { get { return touches.Length > 0 ? (Vector3)touches[0].position : mouse; } set { mouse = value; } }
		public static readonly HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
		public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		public static readonly HashSet<string> buttonsDown = new HashSet<string>();
		public static bool GetMouseButton(int b) { return mouseHeld.Contains(b); }
		public static bool GetMouseButtonDown(int b) { return mouseDown.Contains(b); }
		public static bool GetMouseButtonUp(int b) { return mouseUp.Contains(b); }
		public static bool GetKey(KeyCode k) { return keysHeld.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return keysUp.Contains(k); }
		public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }
		/// <summary>Clears the one-frame states (down/up); the host calls it after a frame.</summary>
		public static void EndFrame() { mouseDown.Clear(); mouseUp.Clear(); keysDown.Clear(); keysUp.Clear(); buttonsDown.Clear(); }
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>Every line logged, for the host; the console gets them too unless UNITY_LOG=quiet.</summary>
		public static event Action<LogType, string> Logged;
		static readonly bool quiet = Environment.GetEnvironmentVariable("UNITY_LOG") == "quiet";
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Action<LogType, string> l = Logged;
			if (l != null) l(type, text);
			if (!quiet) lock (Console.Out) Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
		}
		public static bool isDebugBuild = true;
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored here; in Unity it ties the message to that object in the
		/// editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
		public static void DebugBreak() { }
	}

	/// <summary>Resources from the folder Resources beside the assemblies (UNITY_RESOURCES overrides it): text as TextAsset, .png/.jpg as Texture2D.</summary>
	public static class Resources
	{
		static string Root { get { return Environment.GetEnvironmentVariable("UNITY_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		static string Key(string file) { string rel = Path.GetRelativePath(Root, file).Replace('\\', '/'); return rel.Substring(0, rel.Length - Path.GetExtension(rel).Length); }
		static Object Make(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object o;
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg") { Texture2D t = new Texture2D(2, 2); t.LoadImage(File.ReadAllBytes(file)); o = t; }
			else o = new TextAsset(File.ReadAllBytes(file));
			o.name = Path.GetFileNameWithoutExtension(file);
			return o;
		}
		static IEnumerable<string> Files(string folder) { return Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal) : new string[0]; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			foreach (string f in Files(Root))
				if (Key(f) == path) { Object o = Make(f); if (type.IsInstanceOfType(o)) return o; }
			return null;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type) { return Files(Path.Combine(Root, path)).Select(Make).Where(type.IsInstanceOfType).ToArray(); }
		/// <summary>
		/// Does nothing here; Unity unloads assets that are no longer referenced.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class SystemInfo
	{
		/// <summary>Made once per data folder and kept there, so it is stable for that install.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, ".device-id");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file).Trim();
			}
		}
		/// <summary>
		/// Fixed strings here; Unity reads these from the device.
		/// </summary>
		public static string deviceModel = "iPhone";
		public static string operatingSystem = "iPhone OS 7.0";
		public static string deviceName = "Stand-in";
	}

	public static class Handheld
	{
		public static int VibrateCount;
		public static void Vibrate() { VibrateCount++; Debug.Log("Handheld.Vibrate"); }
	}

	public static class iPhoneUtils
	{
		public static void PlayMovieURL(string url, Color bgColor, iPhoneMovieControlMode controlMode, iPhoneMovieScalingMode scalingMode) { Debug.Log("iPhoneUtils.PlayMovieURL " + url); }
	}

	/// <summary>The on-screen keyboard: the host types into the one open and closes it.</summary>
	public class TouchScreenKeyboard
	{
		public static bool hideInput;
		public static bool visible { get { return Current != null && Current.active; } }
		public static TouchScreenKeyboard Current;
		public string text;
		public bool active = true;
		public bool done;
		/// <summary>
		/// Only the text is used, and nothing is shown on screen: the type, autocorrection,
		/// multiline, secure, alert and placeholder arguments are ignored.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string placeholder)
		{
			return Current = new TouchScreenKeyboard { text = text ?? "" };
		}
	}

	public class GUIStyle { public int fontSize; public Font font; public TextAnchor alignment; public GUIStyleState normal = new GUIStyleState(); public bool wordWrap; }
	public class GUIStyleState { public Color textColor; public Texture2D background; }
	public class GUILayoutOption { }
	public class GUIContent { public string text; public GUIContent(string text) { this.text = text; } }

	public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8 }
	/// <summary>The host calls OnGUI once a frame, as the repaint pass.</summary>
	public class Event { public static Event current = new Event(); public EventType type = EventType.Repaint; }

	/// <summary>Immediate-mode GUI: nothing is drawn; a button is pressed when the host names its label for the next frame.</summary>
	public static class GUI
	{
		public static readonly HashSet<string> pressed = new HashSet<string>();
		public static Color color = Color.white;
		public static int depth;
		public static bool Button(Rect position, string text) { return pressed.Remove(text); }
		public static bool Button(Rect position, Texture image) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return text; }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.pressed.Remove(text); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}
}
