using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, from the "language" text asset ("locale" holds the dialog lines only): one
/// line a key, tab separated, key then Russian then English, with "char(10)" standing for a line break
/// as in the dialog lines. Italian reads the English column, as DataBaseManager does for dialogs. Get
/// never gives null: an unknown or empty key, or a key without text in the current language, gives the
/// key back.
/// </summary>
public static class Language
{
	private static LanguageCode currentLanguage = LanguageCode.EN;
	private static Dictionary<string, string[]> texts;

	public static LanguageCode CurrentLanguage()
	{
		return currentLanguage;
	}

	/// <summary>
	/// Every UGUILocalizeM2H in the scene is told, so its label shows the new language at once.
	/// </summary>
	public static void SwitchLanguage(LanguageCode code)
	{
		currentLanguage = code;
		foreach (UGUILocalizeM2H label in Object.FindObjectsOfType<UGUILocalizeM2H>())
		{
			label.ChangedLanguage(code);
		}
	}

	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key))
			return key ?? string.Empty;
		if (texts == null)
			LoadTexts();

		string[] fields;
		if (!texts.TryGetValue(key, out fields))
			return key;
		int column = currentLanguage == LanguageCode.RU ? 1 : 2;
		if (currentLanguage == LanguageCode.N || fields.Length <= column || fields[column].Length == 0)
			return key;
		return fields[column];
	}

	/// <summary>
	/// The text table has a single sheet, so every sheet name reads the same keys.
	/// </summary>
	public static string Get(string key, string sheet)
	{
		return Get(key);
	}

	private static void LoadTexts()
	{
		texts = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load("language") as TextAsset;
		if (asset == null)
		{
			Debug.LogError("The language text asset is missing");
			return;
		}
		foreach (string line in asset.text.Split('\n'))
		{
			string[] fields = line.TrimEnd('\r').Replace("char(10)", "\n").Split('\t');
			if (fields[0].Length > 0)
				texts[fields[0]] = fields;
		}
	}
}
