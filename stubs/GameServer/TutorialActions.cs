// Stands in for the game server's tutorial action: the tutorial's clear.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		// Whether a new account starts in the tutorial; GAME_TUTORIAL=0 registers plain players.
		public bool NewAccountTutorial = System.Environment.GetEnvironmentVariable("GAME_TUTORIAL") != "0";

		private void AddTutorialActions()
		{
			actions["cleartutorial"] = ClearTutorial;
		}

		// CLEAR_TUTORIAL {action=cleartutorial, userid}
		// reply: 0 | 101&message (no such id)
		private string ClearTutorial(Dictionary<string, string> form)
		{
			Account account = User(form);
			account.IsTutorial = false;
			return OK.ToString();
		}
	}
}
