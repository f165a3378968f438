/*
 * Fills the Text on the same object with the localized string for textKey. In the "MainMeny" scene
 * the lookup waits 0.08 seconds first; elsewhere it runs in Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TextLocale : MonoBehaviour
{
	public string textKey;

	private Text textObject;

	private void Start()
	{
		if (SceneManager.GetActiveScene().name != "MainMeny")
		{
			textObject = GetComponent<Text>();
			if (textObject != null)
			{
				textObject.text = Language.Get(textKey);
			}
		}
		else
		{
			StartCoroutine(DelayedInit());
		}
	}

	private IEnumerator DelayedInit()
	{
		yield return new WaitForSeconds(0.08f);
		textObject = GetComponent<Text>();
		if (textObject != null)
		{
			textObject.text = Language.Get(textKey);
		}
	}

	/// <summary>
	/// Repeats the lookup on demand, without the delay.
	/// </summary>
	public void UpdateLocale()
	{
		textObject = GetComponent<Text>();
		if (textObject != null)
		{
			textObject.text = Language.Get(textKey);
		}
	}
}
