/*
 * Toggles a jukebox with a one-second fade. A click starts the fade, and the image fades out when
 * the jukebox is on or fades in when it is off. At the end, enabled flips, the particles follow
 * it, and music plays if the jukebox is now on. A low-energy switch-off slides the pitch down
 * before stopping; a normal one stops at once.
 */
using UnityEngine;

public class Juvebox : MonoBehaviour
{
	public AudioSource music;
	public SpriteRenderer image;
	public GameObject particles;
	public GameObject pressIndicator;

	float timer;

	bool isFading;
	bool lowEnergy;

	public bool enabled;

	// Use this for initialization
	void Start()
	{
		if(SaveController.Instance.CurrentInfo.baseAlreadyFound)
		{
			pressIndicator.SetActive(false);
		}
		else
		{
			SaveController.Instance.CurrentInfo.baseAlreadyFound = true;
		}
	}

	public void JuveboxClick(bool isLow = false)
	{
		if(!isFading)
		{
			isFading = true;
			lowEnergy = isLow;
			timer = 0;
			pressIndicator.SetActive(false);
			if(enabled && !isLow)
			{
				music.Stop();
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if(isFading)
		{
			timer += Time.deltaTime;
			if(timer < 1f)
			{
				image.color = new Color(255f,255f,255f,enabled? 1f-timer : timer);
				if(enabled && lowEnergy)
				{
					music.pitch = 1f-timer;
				}
			}
			else
			{
				image.color = new Color(255f,255f,255f,enabled? 0 : 1);
				enabled = !enabled;
				particles.SetActive(enabled);
				if(!enabled && lowEnergy)
				{
					music.Stop();
					music.pitch = 1f;
				}
				if(enabled)
				{
					music.Play();
				}
				isFading = false;
				lowEnergy = false;
			}
		}
	}
}
