// Stand-in for the app's backend server, written for this project: the console program.
// dotnet run --project stubs/Backend [port]   (else env BACKEND_PORT, else 18080)
// Stops on Ctrl-C, SIGTERM or end of standard input.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Backend
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 18080;
			string text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("BACKEND_PORT");
			if (!string.IsNullOrEmpty(text) && !int.TryParse(text, out port))
			{
				Console.Error.WriteLine("usage: Backend [port]   (else env BACKEND_PORT, else 18080)");
				return 2;
			}
			BackendServer.Log = Console.WriteLine;
			BackendServer.Start(port);
			Console.WriteLine("Backend stand-in listening on " + BackendServer.BaseUrl + "/");
			var done = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); }))
			{
				new Thread(() =>
				{
					try
					{
						while (Console.In.ReadLine() != null)
						{
						}
					}
					catch (Exception)
					{
					}
					done.Set();
				}) { IsBackground = true }.Start();
				done.Wait();
			}
			BackendServer.Stop();
			Console.WriteLine("Backend stand-in stopped");
			return 0;
		}
	}
}
