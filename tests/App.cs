// Test helper: boots the app as the start does (StartScene) against the backend stand-in, run in this process on
// the port the shipped config names, and restarts it by putting the app's static state back as it was before the
// first boot (a new process on a phone). Tests that use it run one after another in the "App" collection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Backend;
using com.clickthrough.thanksapp.level1.analytics;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Network;
using UnityEngine;
using Xunit;

[CollectionDefinition("App", DisableParallelization = true)]
public class AppCollection { }

public static class App
{
	static Dictionary<FieldInfo, object> initial;
	static readonly List<string> log = new List<string>();
	static DateTime lastLog;
	public static string DataPath;

	[DllImport("__Internal")] static extern IntPtr standInCalls();

	/// <summary>Native calls the phone stand-in has been asked so far, one a line.</summary>
	public static string NativeCalls { get { return Marshal.PtrToStringAnsi(standInCalls()); } }

	/// <summary>Boots a fresh install (new data folder), or restarts the app on the last one; config lines set
	/// ("key=value") or removed ("key") hold for this boot only.</summary>
	public static void Boot(bool restart = false, Action beforeLoad = null, params string[] config)
	{
		if (initial == null)
		{
			Debug.Logged += (type, text) => { lock (log) { log.Add(type + ": " + text); lastLog = DateTime.Now; } };
			initial = Statics().ToDictionary(f => f, f => f.GetValue(null));
			BackendServer.Start(0);
			PointConfigAt(BackendServer.Port);
		}
		else
		{
			// The last app's worker threads must be done before its state is put back: they would
			// otherwise reach the next app's repository half made.
			// Its scheduled tasks, calls in flight and the game controller's finalizer look controllers up too.
			ControllerRepository.GetScheduleControllerInstance().AbortAllTasks();
			GC.SuppressFinalize(ControllerRepository.GetGameControllerInstance());
			UnityHost.RunUntil(() => Log().Count(l => l.Contains("SERVER_REQUEST|")) <= Log().Count(l => l.Contains("SERVER_RESPONSE|")), 10);
			UnityHost.RunUntil(() => { lock (log) return (DateTime.Now - lastLog).TotalMilliseconds > 600; }, 10);
			UnityHost.Reset();
			// Its network poll thread never ends: its listeners (tasks holding its controllers) must not hear the next app's changes.
			NetworkEventHandler network = NetworkEventHandler.GetNetworkEventHandlerInstance();
			foreach (INetworkEventListener l in ((List<INetworkEventListener>)typeof(NetworkEventHandler).GetField("registeredListeners",
				BindingFlags.NonPublic | BindingFlags.Instance).GetValue(network)).ToArray()) network.RemoveNetworkEventListener(l);
			lock (EasyAnalytics.Sent) EasyAnalytics.Sent.Clear();
			EtceteraStandIn.Calls.Clear();
			EtceteraStandIn.Notifications.Clear();
			foreach (KeyValuePair<FieldInfo, object> f in initial) f.Key.SetValue(null, f.Value);
		}
		if (!restart)
		{
			BackendServer.Reset();
			DataPath = Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString("N"));
		}
		Application.persistentDataPath = DataPath;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		lock (log) log.Clear();
		if (beforeLoad != null) beforeLoad();
		string file = Path.Combine(Environment.GetEnvironmentVariable("UNITY_RESOURCES"), "Core", "config.txt"), shipped = File.ReadAllText(file);
		try
		{
			string text = shipped;
			foreach (string line in config)
				text = Regex.Replace(text, "(?m)^" + Regex.Escape(line.Split('=')[0]) + "=.*$", line.Contains('=') ? line : "");
			File.WriteAllText(file, text);
			StartScene.Load();
		}
		finally { File.WriteAllText(file, shipped); }
	}

	/// <summary>The shipped Resources, copied with the config's backend port set to the stand-in's.</summary>
	static void PointConfigAt(int port)
	{
		string from = Path.Combine(AppContext.BaseDirectory, "Resources"), to = Path.Combine(Path.GetTempPath(), "app-tests", "Resources" + port);
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target, true);
		}
		string config = Path.Combine(to, "Core", "config.txt");
		File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:18080", "127.0.0.1:" + port));
		Environment.SetEnvironmentVariable("UNITY_RESOURCES", to);
	}

	static IEnumerable<FieldInfo> Statics()
	{
		return new[] { typeof(BackendCOM).Assembly, typeof(StartScene).Assembly }.SelectMany(a => a.GetTypes())
			.Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsInitOnly && !f.IsLiteral);
	}

	/// <summary>Runs frames until the condition holds; fails the test after the timeout.</summary>
	public static void Until(Func<bool> condition, string what, double seconds = 20)
	{
		Assert.True(UnityHost.RunUntil(condition, seconds), "timed out waiting for " + what);
	}

	public static string[] Log() { lock (log) return log.ToArray(); }
	public static bool Logged(string text) { return Log().Any(l => l.Contains(text)); }
	/// <summary>True once the boot script's outcome node of that name has run.</summary>
	public static bool Ran(string outcome) { return Logged("DEBUG_LOG >>>: " + outcome); }
	public static string[] Exceptions() { return Log().Where(l => l.StartsWith("Exception")).ToArray(); }
	public static bool Requested(string path) { return BackendServer.Requests().Any(r => r.Contains(path)); }
}
