/*
 * Drives the traveling character's visuals and sound for each JourneyCharacter mode.
 * SwitchJourneyMode activates the matching visual and picks the looping clip, and StartFlying and
 * StopFlying play the Spine start and stop animations while starting the loop or fading it out.
 * IsFlying reads the moving state from the current animation, or from audio playback for the
 * spaceship. The other methods branch on the mode that SwitchJourneyMode stored.
 */
using UnityEngine;
using Spine.Unity;

public class JourneyCharAnimator : MonoBehaviour {

	public SkeletonAnimation skAnimation;
	public SkeletonAnimation walkingAnimation;

	public GameObject[] teleportParticles;

	public Transform spaceshipAnimator;
	public Transform capsuleAnimator;

	JourneyCharacter charState;

	public AudioSource aSource;

	public AudioClip stepsSand;
	public AudioClip stepsStone;
	public AudioClip spaceshipEngine;
	public AudioClip bikeEngine;

	/// <summary>
	/// Captured in Start from the source's starting volume; fades run from this value down to zero
	/// and then restore it.
	/// </summary>
	private float maxVol;

	private bool isFading = false;
	private float timer;
	
	/// <summary>
	/// Calling this again during a fade does not restart the fade.
	/// </summary>
	void FastFadeOut ()
	{
		if (!isFading) {
			isFading = true;
			timer = 0;
		}
	}
	
	/// <summary>
	/// Fades linearly over 0.5 seconds, then stops the clip and restores the volume so the next
	/// Play starts at full level.
	/// </summary>
	void Update ()
	{
		if (isFading) {
			timer += Time.deltaTime;
			if (timer < 0.5f) {
				aSource.volume = Mathf.Lerp (maxVol, 0, timer / 0.5f);
			} else {
				aSource.Stop ();
				aSource.volume = maxVol;
				isFading = false;
			}
		}
	}

	void Start()
	{
		maxVol = aSource.volume;
	}

	/// <summary>
	/// Does nothing while already moving. The spaceship and capsule get no animation change here,
	/// only the audio loop.
	/// </summary>
	public void StartFlying()
	{
		if (!IsFlying ()) {

			switch (charState) {
			case JourneyCharacter.walker:
			case JourneyCharacter.walkerStone:
				walkingAnimation.state.SetAnimation (0, "idle_to_walk", false);
				walkingAnimation.state.AddAnimation (0, "walk", true, 0);
				break;
			case JourneyCharacter.biker:
				skAnimation.state.SetAnimation (0, "starts", false);
				skAnimation.state.AddAnimation (0, "fly", true, 0);
				break;

			}

			// Capsule mode sets no clip, so it keeps whichever clip the previous mode left.
			if(aSource.clip != null)
			{
				// Cancels a fade in progress so it cannot stop the newly started loop.
				isFading = false;
				aSource.volume = maxVol;
				aSource.loop = true;
				aSource.Play();
			}

		}
	}

	/// <summary>
	/// A walkerScale of 0 means the default of 45. In walker mode the teleport particles scale
	/// along with it, so 45 gives 0.9, 0.9, 0.75.
	/// </summary>
	public void SwitchJourneyMode (JourneyCharacter mode, bool weatherAffect, float walkerScale = 0)
	{
		charState = mode;
		switch (mode) {
		case JourneyCharacter.biker:
			skAnimation.gameObject.SetActive (true);
			walkingAnimation.gameObject.SetActive (false);
			spaceshipAnimator.gameObject.SetActive (false);
			capsuleAnimator.gameObject.SetActive(false);
				GetComponent<AudioReverbFilter>().enabled = false;
			aSource.clip = bikeEngine;
			break;
		case JourneyCharacter.walker:
			skAnimation.gameObject.SetActive (false);
			walkingAnimation.gameObject.SetActive (true);
				if(walkerScale == 0)
				{
					walkerScale = 45;
				}
				walkingAnimation.transform.localScale = new Vector3(walkerScale,walkerScale,1);
				foreach (var item in teleportParticles) {
					item.transform.localScale = new Vector3(walkerScale/50,walkerScale/50,walkerScale/60);
				}
			spaceshipAnimator.gameObject.SetActive (false);
				capsuleAnimator.gameObject.SetActive(false);
				aSource.clip = stepsSand;
				GetComponent<AudioReverbFilter>().enabled = false;
			break;
		case JourneyCharacter.walkerStone :
			skAnimation.gameObject.SetActive (false);
			walkingAnimation.gameObject.SetActive (true);
				if(walkerScale == 0)
				{
					walkerScale = 45;
				}
				walkingAnimation.transform.localScale = new Vector3(walkerScale,walkerScale,1);
			spaceshipAnimator.gameObject.SetActive (false);
				capsuleAnimator.gameObject.SetActive(false);
				aSource.clip = stepsStone;
				// Reverb is turned on only in stone-walking mode.
				GetComponent<AudioReverbFilter>().enabled = true;
			break;
		case JourneyCharacter.spaceship:
			skAnimation.gameObject.SetActive (false);
			walkingAnimation.gameObject.SetActive (false);
			spaceshipAnimator.gameObject.SetActive (true);
				capsuleAnimator.gameObject.SetActive(false);
				aSource.clip = spaceshipEngine;
				GetComponent<AudioReverbFilter>().enabled = false;
			break;
		case JourneyCharacter.capsule:
			skAnimation.gameObject.SetActive (false);
			walkingAnimation.gameObject.SetActive (false);
			spaceshipAnimator.gameObject.SetActive (false);
			capsuleAnimator.gameObject.SetActive(true);
				GetComponent<AudioReverbFilter>().enabled = false;
			break;
		}
	}

	/// <summary>
	/// Runs only while the walking skeleton is active; otherwise no particles or animation play.
	/// </summary>
	public void PlayTeleport ()
	{
		if (walkingAnimation.gameObject.activeSelf) {
			foreach(var item in teleportParticles)
			{
				item.GetComponent<ParticleSystem>().Play();
			}
			walkingAnimation.state.SetAnimation (0, "activate", false);
			walkingAnimation.state.AddAnimation (0, "idle", false, 0);
		}
	}

	public void StopFlying()
	{
		if (IsFlying ()) {
			switch (charState) {
			case JourneyCharacter.spaceship:
				break;
			case JourneyCharacter.walker:
			case JourneyCharacter.walkerStone:
				if (walkingAnimation != null) {
					walkingAnimation.state.SetAnimation (0, "walk_to_idle", false);
					walkingAnimation.state.AddAnimation (0, "idle", true, 0);
				}
				break;
			case JourneyCharacter.biker:
				if (skAnimation != null) {
					skAnimation.state.SetAnimation (0, "brakes", false);
					skAnimation.state.AddAnimation (0, "idle", true, 0);
				}
				break;

			}

			if(aSource.clip != null)
			{
				FastFadeOut();
			}

		}
	}

	/// <summary>
	/// Walkers count as moving only while the current track is "walk", so during "idle_to_walk"
	/// this returns false. The spaceship counts as moving while audio plays, and any other mode,
	/// such as the capsule, always returns true.
	/// </summary>
	public bool IsFlying ()
	{
		switch (charState) {
		case JourneyCharacter.spaceship:
			return aSource.isPlaying;
		case JourneyCharacter.walker:
		case JourneyCharacter.walkerStone :
			Spine.TrackEntry walking = walkingAnimation.state.GetCurrent (0);
			return walking.Animation.Name == "walk";
		case JourneyCharacter.biker:
			Spine.TrackEntry trackEntry = skAnimation.state.GetCurrent (0);
			return trackEntry.Animation.Name == "fly";
		default:
			return true;
		}
	}
}
