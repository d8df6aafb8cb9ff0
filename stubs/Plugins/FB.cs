// Stand-in for the Facebook SDK's FB class: signs in as the one local account from SignInSettings.
using System;

public static class FB
{
	static bool loggedIn;

	public static bool IsLoggedIn
	{
		get { return loggedIn; }
	}

	public static string UserId
	{
		get { return loggedIn ? SignInSettings.Id : string.Empty; }
	}

	public static void Login(string scope, Action<FBResult> callback)
	{
		loggedIn = true;
		if (callback != null)
		{
			callback(new FBResult(null));
		}
	}

	public static void Logout()
	{
		loggedIn = false;
	}
}
