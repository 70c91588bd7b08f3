/*
 * Runs the built server DLL as a child dotnet process on a free loopback port and blocks until it
 * answers HTTP. Start goes through the Lazy url, so it launches one shared instance and publishes
 * its address. Launch can also be called directly for extra instances, each with its own data
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

// Starts the built server stand-in once per test run on a free port and points the game at it (MIMITOS_SERVER).
public static class ServerStandIn
{
	static readonly Lazy<string> url = new Lazy<string>(() => Launch());

	public static string Start()
	{
		Environment.SetEnvironmentVariable("MIMITOS_SERVER", url.Value);
		return url.Value;
	}

	// Another stand-in on its own data folder (players written there before it starts).
	internal static string Launch(string data = null)
	{
		DirectoryInfo root = new DirectoryInfo(AppContext.BaseDirectory);
		// The configuration is the name of the folder above the output folder, for example Debug
		// in bin/Debug/<framework>/.
		string configuration = root.Parent.Name;
		while (!File.Exists(Path.Combine(root.FullName, "Mimitos.sln"))) root = root.Parent;
		string dll = Path.Combine(root.FullName, "stubs", "server", "bin", configuration, "net10.0", "server.dll");
		if (!File.Exists(dll)) throw new FileNotFoundException("Build the server stand-in first", dll);

		// Binding port 0 lets the system pick a free port, which is read and then released for the
		// server to take.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		string baseUrl = "http://127.0.0.1:" + port + "/";

		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls " + baseUrl.TrimEnd('/')) { UseShellExecute = false, RedirectStandardInput = true };
		data = data ?? Path.Combine(Path.GetTempPath(), "mimitos-server-" + Guid.NewGuid().ToString("N"));
		info.Environment["MIMITOS_SERVER_DATA"] = data;
		info.Environment["Logging__LogLevel__Default"] = "Warning";
		info.Environment["MIMITOS_SERVER_STOP_ON_EOF"] = "1";
		Process server = Process.Start(info);
		// At process exit the server's process tree is killed and given up to 5 seconds to end.
		// Its data folder is then deleted, including a folder that was passed in.
		AppDomain.CurrentDomain.ProcessExit += (s, e) => {
			if (!server.HasExited) server.Kill(true);
			server.WaitForExit(5000);
			try { Directory.Delete(data, true); } catch (IOException) { }
		};

		using (HttpClient http = new HttpClient()) {
			// Polls every 100 ms for up to 300 tries, about 30 seconds. Connection failures
			// surface as AggregateException from .Result and are ignored, and a server that has
			// exited ends the wait early.
			for (int i = 0; i < 300; i++) {
				try {
					if (http.GetAsync(baseUrl).Result.IsSuccessStatusCode) return baseUrl;
				} catch (AggregateException) {
				}
				if (server.HasExited) break;
				Thread.Sleep(100);
			}
		}
		throw new InvalidOperationException("The server stand-in did not answer at " + baseUrl);
	}
}
