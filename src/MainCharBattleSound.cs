/*
 * Plays the main character's combat sounds as one-shots on the AudioSource fetched in Start,
 * skipping any clip left unassigned. On death it also starts a one-second fade of a separate idle
 * source, which Update advances each frame until that volume reaches zero.
 */
using UnityEngine;

public class MainCharBattleSound : MonoBehaviour {
	public AudioClip fistAttack;
	public AudioClip clubAttack;
	public AudioClip nadeAttack;
	public AudioClip pistolAttack;
	public AudioClip rifleAttack;
	public AudioClip consumable;
	public AudioClip death;
	public AudioClip damage;

	private AudioSource aSource;
	private bool idleFading = false;
	private float idleFadeTimer = 0f;
	public AudioSource idleSource;

	void Start () {
		aSource = GetComponent<AudioSource>();
	}

	public void PlayFist() {
		if(fistAttack != null){
			aSource.PlayOneShot(fistAttack);
		}
	}

	public void PlayClub() {
		if(clubAttack != null)
		{
			aSource.PlayOneShot(clubAttack);
		}
	}

	public void PlayNade() {
		if(nadeAttack != null)
		{
			aSource.PlayOneShot(nadeAttack);
		}
	}

	public void PlayPistol() {
		if(pistolAttack != null)
		{
			aSource.PlayOneShot(pistolAttack);
		}
	}

	public void PlayRifle() {
		if(rifleAttack != null)
		{
			aSource.PlayOneShot(rifleAttack);
		}
	}

	public void PlayConsumable() {
		if(consumable != null)
		{
			aSource.PlayOneShot(consumable);
		}
	}

	public void PlayDamage() {
		if(damage != null)
		{
			aSource.PlayOneShot(damage);
		}
	}

	public void PlayDeath() {
		// The fade starts only when an idle source is assigned, which keeps Update from fading a
		// source that was never set.
		if(idleSource != null)
		{
			idleFading = true;
			// Resetting the timer restarts a fade already in progress, so the next Update sets the
			// volume back to 1 minus one frame's time.
			idleFadeTimer = 0f;
		}
		if(death != null)
		{
			aSource.PlayOneShot(death);
		}
	}

	void Update() {
		if(idleFading) {
			idleFadeTimer += Time.deltaTime;
			// Volume drops linearly over one second, so after 0.25 s it is 0.75; at one second it
			// is set to zero and the fade ends.
			if(idleFadeTimer<1f){
				idleSource.volume = 1f - idleFadeTimer;
			}else{
				idleSource.volume = 0f;
				idleFading = false;
			}
		}
	}
}
