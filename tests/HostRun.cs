/*
 * Starts the built game under mono with seed 1 and a chosen prefs directory, feeds it one command
 * per line, then "quit", and returns all stdout followed by stderr. In paced mode each command
 * waits until the previous screen has printed, plus 700 ms of real time. The stub rank server and
 * an unused loopback port serve the online tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
	// Runs the built start (Game.exe) as a user would: typed commands in, screen text out.
	public static class HostRun
	{
		/// <summary>
		/// Folder of the test assembly; Game.exe is started from here.
		/// </summary>
		static readonly string binDir = Path.GetDirectoryName(typeof(HostRun).Assembly.Location);

		public static string Root
		{
			get
			{
				string dir = binDir;
				// Climbs until a folder holds Game.slnx; if none does, dir becomes null and the
				// path call throws.
				while (!File.Exists(Path.Combine(dir, "Game.slnx")))
					dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		public static string NewPrefsDir()
		{
			// A unique temp folder per call, so runs share prefs only when the same directory is
			// passed in.
			string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Run(string prefsDir, params string[] commands)
		{
			return RunEnv(prefsDir, new string[0], commands);
		}

		public static string RunEnv(string prefsDir, string[] env, params string[] commands)
		{
			return Start(prefsDir, env, false, commands);
		}

		// The start with http_proxy at the server's port, each command sent once the previous one has printed and
		// given a moment of real time: network calls run on worker threads in real time while `wait` runs at full speed.
		public static string RunOnline(string prefsDir, int port, params string[] commands)
		{
			return Start(prefsDir, new[] { "http_proxy=http://127.0.0.1:" + port }, true, commands);
		}

		static string Start(string prefsDir, string[] env, bool paced, string[] commands)
		{
			ProcessStartInfo info = Mono(Path.Combine(binDir, "Game.exe") + " --seed 1");
			info.RedirectStandardInput = true;
			info.StandardOutputEncoding = Encoding.UTF8;
			info.EnvironmentVariables["GAME_PREFS_DIR"] = prefsDir;
			// Fixed English LANG and no inherited http_proxy, set before env so the caller's
			// entries override them.
			info.EnvironmentVariables["LANG"] = "en_US.UTF-8";
			info.EnvironmentVariables.Remove("http_proxy");
			foreach (string e in env)
			{
				// Each entry is split at its first '='; an entry without one makes Substring
				// throw.
				int i = e.IndexOf('=');
				info.EnvironmentVariables[e.Substring(0, i)] = e.Substring(i + 1);
			}
			StringBuilder output = new StringBuilder();
			string err = null;
			int prints = 0;
			using (Process p = Process.Start(info))
			{
				// Each "buttons:" line counts as one printed screen; the end-of-stream event
				// carries null and appends just a newline.
				p.OutputDataReceived += (s, a) => { lock (output) output.Append(a.Data).Append('\n'); if (a.Data != null && a.Data.StartsWith("buttons:")) Interlocked.Increment(ref prints); };
				p.ErrorDataReceived += (s, a) => { if (a.Data != null) err += a.Data + "\n"; };
				p.BeginOutputReadLine();
				p.BeginErrorReadLine();
				for (int i = 0; i <= commands.Length; i++)
				{
					// Before command i it polls every 20 ms, up to 30 s, until i + 1 screens have
					// printed: the boot screen plus one per earlier command.
					for (int t = 0; paced && t < 1500 && prints <= i && !p.HasExited; t++)
						Thread.Sleep(20);
					if (paced)
						Thread.Sleep(700);
					p.StandardInput.WriteLine(i < commands.Length ? commands[i] : "quit");
				}
				p.StandardInput.Close();
				// Up to 5 minutes for the game to exit after stdin closes, then it is killed.
				if (!p.WaitForExit(300000))
					p.Kill();
				p.WaitForExit();
			}
			return output + err;
		}

		public static Process StartServer(out int port)
		{
			ProcessStartInfo info = Mono(Path.Combine(Root, "stubs", "Server", "bin", "Debug", "net48", "RankServer.exe") + " --port 0");
			Process p = Process.Start(info);
			// The server, started with port 0, prints its chosen port as the last word of its
			// first output line.
			string line = p.StandardOutput.ReadLine();
			port = int.Parse(line.Substring(line.LastIndexOf(' ') + 1));
			return p;
		}

		// A loopback port where nothing listens, for the server-down job.
		public static int FreePort()
		{
			// Port 0 lets the system pick a free port; stopping the listener at once leaves
			// nothing listening there.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static ProcessStartInfo Mono(string args)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", "--debug " + args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			return info;
		}
	}
}
