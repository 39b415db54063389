// The start: does Unity's part for the app and no more. It loads the start scene (the objects and boot scripts
// the first scene would hold), runs the frame loop and turns typed lines into host events:
//   send <object> <method> [argument]   UnitySendMessage to the named object (native plugins answer this way)
//   frames <n>                          run n frames now
//   quit                                stop (so does the end of the input)
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

static class Program
{
	static int Main()
	{
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); });
		reader.IsBackground = true;
		reader.Start();
		StartScene.Load();
		while (!Application.QuitRequested)
		{
			string line;
			while (lines.TryTake(out line)) if (!Command(line.Trim())) Application.QuitRequested = true;
			if (lines.IsCompleted) break;
			UnityHost.Frame();
			Input.EndFrame();
			Thread.Sleep(1000 / Math.Max(Application.targetFrameRate, 1));
		}
		Environment.Exit(0);
		return 0;
	}

	static bool Command(string line)
	{
		string[] p = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0) return true;
		switch (p[0])
		{
		case "quit": return false;
		case "frames":
			int n;
			if (p.Length > 1 && int.TryParse(p[1], out n)) UnityHost.Frames(n); else Console.WriteLine("usage: frames <n>");
			return true;
		case "send":
			if (p.Length < 3) { Console.WriteLine("usage: send <object> <method> [argument]"); return true; }
			string[] m = p[2].Split(new[] { ' ' }, 2);
			UnityHost.SendMessage(p[1], m[0], m.Length > 1 ? m[1] : null);
			return true;
		default:
			Console.WriteLine("commands: send <object> <method> [argument] | frames <n> | quit");
			return true;
		}
	}
}
