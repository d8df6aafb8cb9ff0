// Stand-in helper for the sign-in plugins (Facebook, Google+): the one local account they sign in as.
using System;

internal static class SignInSettings
{
	public static string Id
	{
		get { return Read("GAME_SIGNIN_ID", "localplayer"); }
	}

	public static string Email
	{
		get { return Read("GAME_SIGNIN_EMAIL", "localplayer@localhost"); }
	}

	static string Read(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
}
