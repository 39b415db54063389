// Stand-in for the Unity engine's player loop, written for this project: the host (a start program or a test)
// creates objects and runs frames here; Awake/OnEnable/Start/Update/coroutines/LateUpdate/OnGUI and deferred
// Destroy happen in Unity's order. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>The host-facing entry: run frames, send messages to named objects, reset the scene.</summary>
	public static class UnityHost
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrame;
		public static Thread MainThread = Thread.CurrentThread;

		/// <summary>As in the player, an exception left on a worker thread is logged and ends that thread only.</summary>
		static UnityHost()
		{
			try { System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => { Debug.LogException(e); return true; }); }
			catch (InvalidOperationException) { }
		}

		internal static void Register(GameObject go) { lock (objects) objects.Add(go); }
		public static GameObject[] AllObjects() { lock (objects) return objects.Where(o => !o.destroyed).ToArray(); }
		public static GameObject Find(string name) { return AllObjects().FirstOrDefault(o => o.name == name && o.activeInHierarchy); }

		/// <summary>UnitySendMessage: calls the method on the active object of that name, as native plugins do.</summary>
		public static bool SendMessage(string objectName, string methodName, string argument)
		{
			GameObject go = Find(objectName);
			if (go == null) { Debug.LogWarning("UnitySendMessage: no object named " + objectName); return false; }
			go.SendMessage(methodName, argument, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			MainThread = Thread.CurrentThread;
			double now = clock.Elapsed.TotalSeconds;
			float dt = (float)Math.Min(now - lastFrame, Time.maximumDeltaTime);
			lastFrame = now;
			Time.Advance(dt);
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live)
				if (!b.started && Live(b)) { b.started = true; object r = Call(b, "Start", null); if (r is IEnumerator) b.StartCoroutine((IEnumerator)r); }
			foreach (MonoBehaviour b in live) if (b.started && Live(b)) Call(b, "Update", null);
			foreach (MonoBehaviour b in live)
			{
				if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
				foreach (Invocation i in b.invocations.ToArray())
					if (i.due <= Time.time)
					{
						if (i.repeat < 0) b.invocations.Remove(i); else i.due += Math.Max(i.repeat, 0.001f);
						Call(b, i.method, null);
					}
				foreach (Coroutine c in b.coroutines.ToArray()) if (c.startFrame != Time.frameCount) c.Step();
			}
			foreach (MonoBehaviour b in live) if (b.started && Live(b)) Call(b, "LateUpdate", null);
			foreach (GameObject g in AllObjects()) Visibility(g);
			// OnGUI runs once a frame here; Unity calls it at least twice a frame, for the Layout
			// and Repaint events.
			foreach (MonoBehaviour b in live) if (b.started && Live(b)) Call(b, "OnGUI", null);
			List<KeyValuePair<Object, float>> due;
			lock (toDestroy) { due = toDestroy.Where(d => d.Value <= Time.time).ToList(); toDestroy.RemoveAll(d => d.Value <= Time.time); }
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
			Time.frameCount++;
		}

		/// <summary>Runs frames until the condition holds or the time is up; frames are paced a few ms apart.</summary>
		public static bool RunUntil(Func<bool> condition, double timeoutSeconds)
		{
			double end = clock.Elapsed.TotalSeconds + timeoutSeconds;
			while (!condition())
			{
				if (clock.Elapsed.TotalSeconds > end) return false;
				Frame();
				Thread.Sleep(5);
			}
			return true;
		}
		public static void Frames(int count) { for (int i = 0; i < count; i++) { Frame(); Thread.Sleep(5); } }

		/// <summary>Destroys every object at once (a new scene).</summary>
		public static void Reset()
		{
			foreach (GameObject go in AllObjects()) DestroyNow(go);
			lock (objects) objects.Clear();
			lock (toDestroy) toDestroy.Clear();
		}

		/// <summary>OnBecameVisible/OnBecameInvisible to the scripts beside a renderer whose isVisible changed (no camera culling).</summary>
		static void Visibility(GameObject g)
		{
			Renderer r = g.renderer;
			if (r == null || r.isVisible == r.wasVisible) return;
			r.wasVisible = r.isVisible;
			foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) if (b.awoken) Call(b, r.wasVisible ? "OnBecameVisible" : "OnBecameInvisible", null);
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }
		static List<MonoBehaviour> Behaviours() { return AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).Where(b => !b.destroyed).ToList(); }

		internal static void ScheduleDestroy(Object o, float delay) { lock (toDestroy) toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
				foreach (Component c in go.components.ToArray().Reverse()) DestroyComponent(c);
				go.transform.SetParent(null);
				go.destroyed = true;
				lock (objects) objects.Remove(go);
			}
			else if (o is Component) { DestroyComponent((Component)o); ((Component)o).gameObject.components.Remove((Component)o); }
			else o.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable", null); }
				if (b.awoken) Call(b, "OnDestroy", null);
				b.coroutines.Clear(); b.invocations.Clear();
			}
			c.destroyed = true;
		}

		internal static void Added(Component c) { Wake(c as MonoBehaviour); }
		static void Wake(MonoBehaviour b)
		{
			if (b == null || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
			if (b.enabled && !b.enabledCalled && !b.destroyed) { b.enabledCalled = true; Call(b, "OnEnable", null); }
		}
		internal static void EnabledChanged(Behaviour c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.awoken) { Wake(b); return; }
			if (b.enabled) Wake(b);
			else if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable", null); }
		}
		internal static void ActiveChanged(GameObject go)
		{
			bool active = go.activeInHierarchy;
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (active) Wake(b);
				else
				{
					if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable", null); }
					b.coroutines.Clear();
				}
			}
		}

		static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

		/// <summary>A message method by name and argument count, looked up once per type (every frame asks for Update).</summary>
		internal static MethodInfo Find(Type type, string name, int args)
		{
			Tuple<Type, string, int> key = Tuple.Create(type, name, args);
			lock (methods)
			{
				MethodInfo found;
				if (methods.TryGetValue(key, out found)) return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				return methods[key] = found;
			}
		}
		/// <summary>Calls a message method by name; an exception is logged and the loop goes on.</summary>
		internal static object Call(MonoBehaviour b, string name, object[] args)
		{
			MethodInfo m = Find(b.GetType(), name, args == null ? 0 : args.Length);
			if (m == null) return null;
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}
		internal static bool Invoke(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = value == null ? (Find(b.GetType(), name, 0) ?? Find(b.GetType(), name, 1)) : (Find(b.GetType(), name, 1) ?? Find(b.GetType(), name, 0));
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			object r = Call(b, name, args);
			if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
			return true;
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	/// <summary>
	/// A yield of WaitForEndOfFrame or WaitForFixedUpdate only resumes at the next frame's Step,
	/// after Update; Unity resumes WaitForEndOfFrame at the end of the same frame, after rendering.
	/// </summary>
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is only 0 or 1 here; Unity reports values in between while a load runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation = true;
		public int priority;
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal string method;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitFor;
		float waitUntil;
		internal bool done;
		internal readonly int startFrame = Time.frameCount;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }
		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		internal void Step()
		{
			if (done) return;
			if (waitFor is Coroutine && !((Coroutine)waitFor).done) return;
			if (waitFor is AsyncOperation && !((AsyncOperation)waitFor).isDone) return;
			if (waitFor is WaitForSeconds && Time.time < waitUntil) return;
			waitFor = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				waitFor = y;
				return;
			}
			Stop();
		}
	}
}
