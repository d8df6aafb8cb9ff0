// Stand-in for the Google+ sign-in plugin: signs in as the one local account from SignInSettings.
using System.Collections.Generic;
using UnityEngine;

public class GooglePlus
{
	public static bool isGoogle;

	static GooglePlus instance;

	public static GooglePlus Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GooglePlus();
			}
			return instance;
		}
	}

	public string GoogleAccount
	{
		get { return isGoogle ? SignInSettings.Email : string.Empty; }
	}

	public string GoogleUserID
	{
		get { return isGoogle ? SignInSettings.Id : string.Empty; }
	}

	// Signs in, then tells the scene as the native plugin does, by the message "FirstGoogleSigninSuccess" with the account.
	public void GooglePlusLogin()
	{
		isGoogle = true;
		foreach (GameObject go in new List<GameObject>(Engine.Objects))
		{
			if (go != null)
			{
				go.SendMessage("FirstGoogleSigninSuccess", GoogleAccount, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void GooglePlusLogout()
	{
		isGoogle = false;
	}
}
