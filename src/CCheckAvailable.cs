/*
 * Validates login and registration input, returning a localization key for the first rule that
 * fails, or an empty string when every rule passes. Checks run in a fixed order (ID, password,
 * confirmation, optional recommender nickname, nickname), so only the earliest error is reported.
 * An input equal to the localized placeholder text counts as a field the user never filled in.
 * Both private regex helpers return true when the input is invalid, which is why each "if
 * (…Regex)" branch returns an error.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class CCheckAvailable : MonoBehaviour 
{
	private const int MIN_ID_PASSWORD_LENGTH = 4;
	private const int MIN_NICK_LENGTH = 4;
	private const int MAX_NICK_LENGTH = 8;
	
	/// <summary>
	/// The regex results are computed up front but only consulted after the placeholder and length
	/// checks, so a short ID with symbols reports err_moreid rather than err_notvalidid.
	/// </summary>
	public static string CheckAvaliableLogin(string id, string password)
	{
		bool idRegex = IsRegexEnglishNumber(id);
		bool passwordRegex = IsRegexEnglishNumber(password);
		
		if (id.Equals(Localization.instance.Get("id")))
		{
			return "err_inputid";
		}

		// Four is the minimum length for both ID and password.
		if (id.Length < MIN_ID_PASSWORD_LENGTH)
		{
			return "err_moreid";
		}

		if (idRegex)
		{
			return "err_notvalidid";
		}

		if (password.Equals(Localization.instance.Get("password")))
		{
			return "err_inputpassword";
		}

		if (password.Length < MIN_ID_PASSWORD_LENGTH)
		{
			return "err_morepassword";
		}

		if (passwordRegex)
		{
			return "err_notvalidpassword";
		}
		
		return string.Empty;
	}
	
	public static string CheckAvaliableRegister(string id, string password, string password_confirm, string recommand_name, string nickName)
	{
		// The ID, password and confirmation are lowercased before any check, so the match with the
		// confirmation ignores case.
		string mId = id.ToLower();
		string mPwd = password.ToLower();
		string mPwdConfirm = password_confirm.ToLower();
		string mRecomName = recommand_name;
		string mNickName = nickName;
		
		// Blanking an untouched recommender field makes its width count below come out as zero.
		if (Localization.instance.Get("recommand_nickname").Equals(mRecomName))
		{
			mRecomName = string.Empty;
		}

		
		bool idRegex = IsRegexEnglishNumber(mId);
		bool passwordRegex = IsRegexEnglishNumber(mPwd);
		bool recommandNameRegex = IsRegexEnglishHangul(mRecomName);
		bool nickNameRegex = IsRegexEnglishHangul(mNickName);

		int nickNameStringLength = 0;
		int recomNameStringLength = 0;
				
		// Width units: an ASCII letter or digit counts 1 and any other character counts 2, so
		// "ab가나" gives 1+1+2+2 = 6, inside the 4 to 8 range.
		for (int i=0; i<mRecomName.Length; i++)
		{
			string mText = mRecomName.Substring(i, 1);
			if (!IsRegexEnglishNumber(mText))
			{
				recomNameStringLength += 1;
			}
			else
			{
				recomNameStringLength += 2;
			}
		}
		
		for (int i=0; i<mNickName.Length; i++)
		{
			string mText = mNickName.Substring(i, 1);
			if (!IsRegexEnglishNumber(mText))
			{
				nickNameStringLength += 1;
			}
			else
			{
				nickNameStringLength += 2;
			}
		}

		if (mId.Equals(Localization.instance.Get("id")))
		{
			return "err_inputid";
		}

		if (mId.Length < MIN_ID_PASSWORD_LENGTH)
		{
			return "err_moreid";
		}

		if (idRegex)
		{
			return "err_notvalidid";
		}

		if (mPwd.Equals(Localization.instance.Get("password")))
		{
			return "err_inputpassword";
		}

		if (mPwd.Length < MIN_ID_PASSWORD_LENGTH)
		{
			return "err_morepassword";
		}

		if (passwordRegex)
		{
			return "err_notvalidpassword";
		}

		if (!mPwd.Equals(mPwdConfirm))
		{
			return "err_password_confirm";
		}

		// This compares the original recommand_name, so the recommender checks run only when the
		// user edited that field.
		if (!recommand_name.Equals(Localization.instance.Get("recommand_nickname")))
		{
			if (recommandNameRegex)
			{
				return "err_notvalidrecnick";
			}

			if (recomNameStringLength < MIN_NICK_LENGTH || recomNameStringLength > MAX_NICK_LENGTH)
			{
				return "err_recommand_nicklength";
			}
		}

		if (nickName.Equals(Localization.instance.Get("nickname")))
		{
			return "err_inputusernick";
		}

		if (nickNameRegex)
		{
			return "err_notvalidnick";
		}
		
		if (nickNameStringLength < MIN_NICK_LENGTH || nickNameStringLength > MAX_NICK_LENGTH)
		{
			return "err_nick_length";
		}

		// The two names are compared exactly as entered, so they pass if they differ only in case.
		if (nickName.Equals(recommand_name))
		{
			return "register_error_nick_rnick";
		}


		return string.Empty;
	}

	/// <summary>
	/// Returns true when the input holds any character outside ASCII letters and digits; an empty
	/// string matches the pattern and returns false.
	/// </summary>
	private static bool IsRegexEnglishNumber(string input)
	{
		string regex = "^[a-zA-Z0-9]*$";
		return !Regex.IsMatch(input, regex);
	}
	
	/// <summary>
	/// Same inverted sense, but precomposed Hangul syllables also count as valid.
	/// </summary>
	private static bool IsRegexEnglishHangul(string input)
	{
		string regex = "^[a-zA-Z0-9가-힣]*$";
		return !Regex.IsMatch(input, regex);
	}
}
