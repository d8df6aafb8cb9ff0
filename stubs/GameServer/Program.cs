// Stands in for the game server's process: starts the server stand-in on the port given and runs until killed. Its operator
// types "endday" or "endseason" to end the colosseum's day or season.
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
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "endday")
				{
					server.EndPvpDay();
					Console.WriteLine("day ended");
				}
				else if (line.Trim() == "endseason")
				{
					server.EndPvpSeason();
					Console.WriteLine("season ended");
				}
			}
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
