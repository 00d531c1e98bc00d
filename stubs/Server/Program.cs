// Stand-in for the care-site server: the command that runs it for a person (dotnet run --project stubs/Server -- --urls http://127.0.0.1:5000).
using System;

namespace CareSite
{
	public static class Program
	{
		/// <summary>Arguments: [--urls http://127.0.0.1:PORT | --port PORT | PORT] [--seed FILE]. Binds 127.0.0.1 only.</summary>
		public static int Main(string[] args)
		{
			int port = 5000;
			string seed = null;
			for (int i = 0; i < args.Length; i++)
			{
				var next = i + 1 < args.Length ? args[i + 1] : null;
				if ((args[i] == "--urls" || args[i] == "--port" || args[i] == "--seed") && next == null)
					return Usage();
				if (args[i] == "--urls") port = new Uri(next.Split(';')[0].Replace("*", "localhost").Replace("+", "localhost")).Port;
				else if (args[i] == "--port") port = int.Parse(next);
				else if (args[i] == "--seed") seed = next;
				else if (!int.TryParse(args[i], out port)) return Usage();
				if (args[i].StartsWith("--")) i++;
			}
			using (var server = CareServer.Start(port, seed, Console.WriteLine))
			{
				Console.WriteLine("Care site stand-in at " + server.BaseUrl + " (site list: " + server.BaseUrl + "sites.json)");
				foreach (var u in server.State.Users)
					Console.WriteLine("  user " + u.UserName + " / " + u.Password + (u.IsAdmin ? " (staff)" : " (citizen)"));
				Console.WriteLine("Ctrl+C to stop.");
				server.WaitForShutdown();
			}
			return 0;
		}

		static int Usage()
		{
			Console.Error.WriteLine("usage: Server [--urls http://127.0.0.1:PORT | --port PORT | PORT] [--seed seed.json]");
			return 2;
		}
	}
}
