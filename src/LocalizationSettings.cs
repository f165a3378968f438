/*
 * Stores localization settings as an asset and turns a code string into its LanguageCode value by
 * matching enum names after upper-casing.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationSettings : ScriptableObject 
{
	public string[] sheetTitles;

	public bool useSystemLanguagePerDefault = true;
	public string defaultLangCode = "EN";

	public static LanguageCode GetLanguageEnum(string langCode) 
	{
		langCode = langCode.ToUpper();
		
		foreach(LanguageCode code in System.Enum.GetValues(typeof(LanguageCode))) 
		{
			if(code + string.Empty == langCode) 
			{
				return code;
			}
		}
		
		// An unmatched code logs an error and falls back to EN.
		Debug.LogError("ERORR: There is no language: ["+langCode+"]");
		return LanguageCode.EN;
	}
}
