/*
 * Tracks the display language: wake restores the saved choice or picks one from the system
 * language, SetDefaultLanguage saves a new one and reloads the scene, and Get returns localized
 * text with escaped line breaks made real.
 */
using UnityEngine;
using UnityEngine.UI;

public class Languagemanager : MonoBehaviour
{
	public static string DEFAULT_LANGUAGE = string.Empty;
	/// <summary>
	/// The two characters backslash and n, as stored in text data; newLine is a real newline.
	/// </summary>
	private const string escapedNewLine = "\\n";
	private const string newLine = "\n";

	void Awake()
	{
		DEFAULT_LANGUAGE = Constant.GetStringPref("language", string.Empty);
		// Only when nothing is saved yet: Vietnamese is kept, every other system language becomes
		// English.
		if (DEFAULT_LANGUAGE.Equals(string.Empty))
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.Vietnamese:
					DEFAULT_LANGUAGE = "Vietnamese";
					break;
				default:
					DEFAULT_LANGUAGE = "English";
					break;
			}
			Constant.SetStringPref("language", DEFAULT_LANGUAGE);
		}
		CustomLocalization.language = DEFAULT_LANGUAGE;
	}

	public static void SetDefaultLanguage(string newLanguage)
	{
		DEFAULT_LANGUAGE = newLanguage;
		Constant.SetStringPref("language", DEFAULT_LANGUAGE);
		CustomLocalization.language = DEFAULT_LANGUAGE;
		// Reloading the scene makes each label run its Start localization again in the new
		// language.
		UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	public static string Get(string key)
	{
		string newString = CustomLocalization.Get(key);
		if (newString.Contains(escapedNewLine))
			newString = newString.Replace(escapedNewLine, newLine);
		return newString;
	}
}
