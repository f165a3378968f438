/*
 * Plays UI clips as one-shots on a shared AudioSource; only the add-item sound is throttled.
 */
using UnityEngine;

public class UISoundPlayer : MonoBehaviour
{
	public AudioClip click;

	public AudioClip special_click;

	public AudioClip additem;

	public AudioClip minigame_correct;

	public AudioClip minigame_incorrect;

	public AudioClip roll_open;

	public AudioClip roll_close;

	public AudioClip trophy;

	public AudioSource aSource;

	/// <summary>
	/// Set by PlayAdditem and cleared by Update after more than 0.5 seconds of scaled time, so
	/// repeated add-item calls within that window stay silent.
	/// </summary>
	private bool locked;

	private float timerLocked;

	private void Start()
	{
	}

	public void PlayRollOpen()
	{
		aSource.PlayOneShot(roll_open);
	}

	public void PlayTrophy()
	{
		aSource.PlayOneShot(trophy);
	}

	public void PlayRollClose()
	{
		aSource.PlayOneShot(roll_close);
	}

	public void PlayMinigameCorrect()
	{
		aSource.PlayOneShot(minigame_correct);
	}

	public void PlayMinigameIncorrect()
	{
		aSource.PlayOneShot(minigame_incorrect);
	}

	public void PlayAdditem()
	{
		if (!locked)
		{
			// Resetting the timer here makes the half-second window start from the last sound that
			// was actually played.
			aSource.PlayOneShot(additem);
			timerLocked = 0f;
			locked = true;
		}
	}

	public void PlayClick()
	{
		aSource.PlayOneShot(click);
	}

	public void PlaySpecialClick()
	{
		aSource.PlayOneShot(special_click);
	}

	private void Update()
	{
		if (locked)
		{
			timerLocked += Time.deltaTime;
			if (timerLocked > 0.5f)
			{
				locked = false;
			}
		}
	}
}
