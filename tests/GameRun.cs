using System;
using System.Diagnostics;
using System.IO;
using Servers;

namespace Tests
{
	/// <summary>
	/// A player's device (a data folder) and the servers' stand-in (with its own copy of the shipped
	/// data), and runs of the host program against them through the http_proxy setting.
	/// </summary>
	public class GameRun : IDisposable
	{
		public static readonly string Root = FindRoot();
		readonly string folder = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
		public readonly string data;
		public readonly string serverData;
		public readonly ServerStandIn server;

		public GameRun()
		{
			data = Path.Combine(folder, "device");
			serverData = Path.Combine(folder, "server");
			Copy(Path.Combine(Root, "stubs/Servers/data"), serverData);
			server = ServerStandIn.Start(0, serverData, Path.Combine(Root, "Assets/AssetBundles"));
		}

		static string FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "Game.slnx")))
			{
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			}
			return dir;
		}

		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
			{
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			}
			foreach (string dir in Directory.GetDirectories(from))
			{
				Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
			}
		}

		public void Settings(string json)
		{
			File.WriteAllText(Path.Combine(serverData, "servers.json"), json);
		}

		public string Prefs
		{
			get { return File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")); }
		}

		/// <summary>Runs the host on this device; the servers are down when serverUp is false.</summary>
		public string Host(bool serverUp, params string[] args)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", "Host.exe --data " + data + " " + string.Join(" ", args));
			start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + (serverUp ? server.Port : 1);
			using (Process process = Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		public void Dispose()
		{
			server.Stop();
			Directory.Delete(folder, true);
		}
	}
}
