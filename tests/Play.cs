using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
	/// <summary>
	/// Runs the start (example/) in its own process, as a player runs it: the host events on its
	/// standard input, a data folder of the test's own. Returns what it printed.
	/// </summary>
	public sealed class Play : IDisposable
	{
		public readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		/// <summary>The local Facebook user of every launch (FB_USER_ID, FB_USER_NAME), when set.</summary>
		public string facebookId, facebookName;
		/// <summary>Every launch on a device without an internet connection (GAME_OFFLINE).</summary>
		public bool offline;

		public string Run(string events, string seed = "1", bool devBuild = false)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Example.HostLoop).Assembly.Location + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
			};
			start.Environment["GAME_DATA"] = data;
			start.Environment["GAME_SEED"] = seed;
			start.Environment["GAME_DEV_BUILD"] = devBuild ? "true" : "false";
			if (offline) start.Environment["GAME_OFFLINE"] = "true";
			if (facebookId != null) { start.Environment["FB_USER_ID"] = facebookId; start.Environment["FB_USER_NAME"] = facebookName; }
			using (Process process = Process.Start(start))
			{
				process.StandardInput.Write(events.Replace("; ", "\n"));
				process.StandardInput.Close();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		public string Prefs() { return File.ReadAllText(Path.Combine(data, "prefs.json")); }

		public void Dispose()
		{
			if (Directory.Exists(data)) Directory.Delete(data, true);
		}
	}
}
