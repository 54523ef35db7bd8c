using UnityEngine;

/// <summary>
/// Settings kept apart from the game's save data and written at once: the language and the
/// Google Play Games sign-in flags.
/// </summary>
public static class EasyStorage
{
	public static string LoadLanguage()
	{
		return PlayerPrefs.GetString("LANGUAGE", string.Empty);
	}

	public static void SaveLanguage(string language)
	{
		PlayerPrefs.SetString("LANGUAGE", language);
		PlayerPrefs.Save();
	}

	// 1 once the first automatic sign-in has been tried
	public static int LoadFirstGpgSignInCheck()
	{
		return PlayerPrefs.GetInt("GPG_FIRST_CHECK", 0);
	}

	public static void SaveFirstGpgSignInCheck(int value)
	{
		Save("GPG_FIRST_CHECK", value);
	}

	// 1 once the player has signed in, so later starts sign in by themselves
	public static int LoadGPGSignIn()
	{
		return PlayerPrefs.GetInt("GPG_SIGNIN", 0);
	}

	public static void SaveGPGSignIn(int value)
	{
		Save("GPG_SIGNIN", value);
	}

	static void Save(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
