using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A line of text for short notices in the base modules: a new message shows at once and fades
/// out after showTime seconds.
/// </summary>
public class StatusLine : MonoBehaviour
{
	public Text messageText;
	public float showTime = 3f;
	public float fadeTime = 0.5f;

	private float timer;

	public void NewMessage(string message)
	{
		messageText.text = message;
		messageText.color = new Color(messageText.color.r, messageText.color.g, messageText.color.b, 1f);
		messageText.gameObject.SetActive(true);
		timer = showTime + fadeTime;
	}

	void Update()
	{
		if (timer <= 0)
			return;
		timer -= Time.deltaTime;
		float alpha = Mathf.Clamp01(timer / fadeTime);
		messageText.color = new Color(messageText.color.r, messageText.color.g, messageText.color.b, alpha);
		if (timer <= 0)
			messageText.gameObject.SetActive(false);
	}
}
