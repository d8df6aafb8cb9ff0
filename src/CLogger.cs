using UnityEngine;

/// <summary>
/// Writes the game's diagnostic lines to the log.
/// </summary>
public class CLogger
{
	public static void ConsoleOut(object message)
	{
		Debug.Log(message);
	}

	public static void ConsoleOut(object subject, string message)
	{
		Debug.Log(string.Format("{0} : {1}", subject, message));
	}
}
