using System;

namespace Example
{
	/// <summary>
	/// The start: `dotnet run --project example`, host events on standard input (see README).
	/// Settings: GAME_DATA (the data folder), GAME_SEED (the seed of Random), GAME_DEV_BUILD
	/// (true: GameController.devBuild, as the inspector would set it).
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			HostLoop host = new HostLoop();
			host.Start();
			string line;
			while (!host.quit && (line = System.Console.ReadLine()) != null)
				host.Execute(line);
			if (!host.quit) host.Execute("quit");
		}
	}
}
