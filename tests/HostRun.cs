using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
	// Runs the built start (Game.exe) as a user would: typed commands in, screen text out.
	public static class HostRun
	{
		static readonly string binDir = Path.GetDirectoryName(typeof(HostRun).Assembly.Location);

		public static string Root
		{
			get
			{
				string dir = binDir;
				while (!File.Exists(Path.Combine(dir, "Game.slnx")))
					dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		public static string NewPrefsDir()
		{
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
			ProcessStartInfo info = Mono(Path.Combine(binDir, "Game.exe") + " --seed 1");
			info.RedirectStandardInput = true;
			info.EnvironmentVariables["GAME_PREFS_DIR"] = prefsDir;
			info.EnvironmentVariables["LANG"] = "en_US.UTF-8";
			info.EnvironmentVariables.Remove("http_proxy");
			foreach (string e in env)
			{
				int i = e.IndexOf('=');
				info.EnvironmentVariables[e.Substring(0, i)] = e.Substring(i + 1);
			}
			using (Process p = Process.Start(info))
			{
				string err = null;
				p.ErrorDataReceived += (s, a) => { if (a.Data != null) err += a.Data + "\n"; };
				p.BeginErrorReadLine();
				foreach (string c in commands)
					p.StandardInput.WriteLine(c);
				p.StandardInput.WriteLine("quit");
				p.StandardInput.Close();
				string output = p.StandardOutput.ReadToEnd();
				if (!p.WaitForExit(300000))
					p.Kill();
				p.WaitForExit();
				return output + err;
			}
		}

		public static Process StartServer(out int port)
		{
			ProcessStartInfo info = Mono(Path.Combine(Root, "stubs", "Server", "bin", "Debug", "net48", "RankServer.exe") + " --port 0");
			Process p = Process.Start(info);
			string line = p.StandardOutput.ReadLine();
			port = int.Parse(line.Substring(line.LastIndexOf(' ') + 1));
			return p;
		}

		// A loopback port where nothing listens, for the server-down job.
		public static int FreePort()
		{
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
