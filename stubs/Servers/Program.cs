// The stand-in for the game's servers, as a program:
//   Servers.exe [--port N] [--data DIR] [--bundles DIR]
// Defaults: port 8600; data = the data folder beside the program (copied from stubs/Servers/data);
// bundles = Assets/AssetBundles under the current folder (run it from the repository's root).
// Point the game at it with http_proxy=http://127.0.0.1:PORT. It runs until killed.
using System;
using System.IO;
using System.Threading;

namespace Servers
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8600;
			string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
			string bundles = Path.Combine("Assets", "AssetBundles");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--data": data = args[i + 1]; break;
					case "--bundles": bundles = args[i + 1]; break;
					default: Console.WriteLine("Usage: Servers.exe [--port N] [--data DIR] [--bundles DIR]"); return;
				}
			}
			ServerStandIn server = ServerStandIn.Start(port, data, bundles);
			Console.WriteLine("Servers listening on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
