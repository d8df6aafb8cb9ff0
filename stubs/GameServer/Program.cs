// Stands in for the game server's process: starts the server stand-in on the port given and runs until killed.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 0;
			if (args.Length > 0)
			{
				port = Convert.ToInt32(args[0]);
			}

			Server server = new Server();
			Console.WriteLine(server.Start(port));
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
