using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// LocalizeM2H - Setting localized text to the Unity UI framework
/// </summary>

[AddComponentMenu("UI/LocalizeM2H")]
[RequireComponent(typeof(Text))]

public class UGUILocalizeM2H : MonoBehaviour
{
	/// <summary>
	/// Localization key.
	/// </summary>

	public string key;
	private string sheet = "Localisation";

	

	/// <summary>
	/// Localize the widget on enable.
	/// </summary>

	private void OnEnable () { Localize(); }

	/// <summary>
	/// Localize the value on start.
	/// </summary>

	private void Start () { Localize(); }

	/// <summary>
	/// Notification of the language change.
	/// </summary>

	public void ChangedLanguage (LanguageCode code) { Localize(); }

	/// <summary>
	/// Force-localize the widget.
	/// </summary>

	public void Localize()
	{
		Text textContainer = GetComponent<Text>();
		Texture texContainer = GetComponent<Texture>();

		// A null or empty key gives empty text without any lookup. The sheet field is always set
		// here, so the two-argument Get is the one used.
		string text = string.IsNullOrEmpty(key) ? string.Empty : 
					  (!string.IsNullOrEmpty(sheet) ? Language.Get(key, sheet) : Language.Get(key));

		if (textContainer != null) {
			textContainer.text = text;
		} else if (texContainer != null) {
			texContainer.name = text;
		}
	}
}
