// Test helper: the web-service stand-in started in-process on a free port, with the game's
// HTTP client pointed at it through HTTP_PROXY, and frames run until its requests are done.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Servers;

public sealed class Web : IDisposable
{
	public readonly WebServices Server = new WebServices();
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "pottery-server-" + Guid.NewGuid().ToString("N"));

	public Web()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Server.Start(DataDir, port);
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
	}

	public string[] Log { get { lock (Server.Log) return Server.Log.ToArray(); } }

	public int Count(string part) { return Log.Count(l => l.Contains(part)); }

	// Frames paced to real time (requests finish in real time) until `done` or the time is up.
	public static bool RunUntil(Func<bool> done, float seconds = 10f)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++)
		{
			UnityEngine.EngineHost.Step();
			System.Threading.Thread.Sleep(10);
		}
		return done();
	}

	public void Dispose()
	{
		Server.Stop();
		Environment.SetEnvironmentVariable("HTTP_PROXY", null);
	}
}
