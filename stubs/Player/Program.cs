// Stands in for the Unity player's start: runs the game and reads the player's touches as typed commands.
using System;
using System.Globalization;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string url = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--server")
				{
					url = args[i + 1];
				}
			}
			if (string.IsNullOrEmpty(url))
			{
				url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			}
			GameServer.Server server = null;
			if (string.IsNullOrEmpty(url))
			{
				server = new GameServer.Server();
				url = server.Start(0);
				// "--event ID": an event notice the in-process server shows at login; "--eventcode CODE": the event code it takes.
				for (int i = 0; i + 1 < args.Length; i++)
				{
					if (args[i] == "--event")
					{
						server.Store.Events.Add(new System.Collections.Generic.KeyValuePair<string, string>(args[i + 1], "Today's event: " + args[i + 1]));
					}
					else if (args[i] == "--eventcode")
					{
						server.Store.EventCode = args[i + 1];
					}
				}
			}
			Console.WriteLine("server " + url);
			// The build's bundle folder under the data folder, which the game's code reads and leaves to its build.
			CGlobalvariable.g_rootDirectory = Environment.GetEnvironmentVariable("GAME_ROOT_DIRECTORY") ?? string.Empty;
			Session.Start(url);

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
				{
					continue;
				}
				string command = words[0];
				if (command == "quit")
				{
					break;
				}
				bool found = true;
				if (command == "show")
				{
					Console.Write(Session.Show());
				}
				else if (command == "click" && words.Length > 1)
				{
					found = Session.Click(line.Trim().Substring(6).Trim());
				}
				else if ((command == "press" || command == "release") && words.Length > 1)
				{
					found = Session.Press(words[1], command == "press");
				}
				else if (command == "send" && words.Length > 2)
				{
					string[] parts = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
					found = Session.Send(parts[1], parts[2], parts.Length > 3 ? parts[3] : null);
				}
				else if (command == "input" && words.Length > 1)
				{
					// A name may hold spaces ("Popup List"): the first leading words that name an active object.
					string rest = line.Trim().Substring(6).Trim();
					int cut = rest.IndexOf(' ');
					while (cut > 0 && Session.Find(rest.Substring(0, cut)) == null && rest.IndexOf(' ', cut + 1) > 0)
					{
						cut = rest.IndexOf(' ', cut + 1);
					}
					found = cut > 0 ? Session.Input(rest.Substring(0, cut), rest.Substring(cut + 1)) : Session.Input(rest, "");
				}
				else if (command == "drag" && words.Length > 2)
				{
					found = Session.Drag(words[1], words[2]);
				}
				else if (command == "key" && words.Length > 1)
				{
					found = Session.Key(words[1]);
				}
				else if (command == "wait" && words.Length > 1)
				{
					Session.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				}
				else
				{
					Console.WriteLine("commands: show, click NAME, send NAME METHOD [ARG], input NAME TEXT, drag NAME TARGET, press NAME, release NAME, key KEYCODE, wait SECONDS, quit");
					continue;
				}
				if (!found)
				{
					Console.WriteLine("no active object " + words[1]);
				}
				if (UnityEngine.Application.isQuitting)
				{
					Console.WriteLine("the game quit");
					break;
				}
			}
			if (server != null)
			{
				server.Stop();
			}
			return 0;
		}
	}
}
