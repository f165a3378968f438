/*
 * Plays the bay's production animation with a sound on Spine track 0, then queues the looping idle
 * animation behind it.
 */
using UnityEngine;

public class DroidBayAnimator : MonoBehaviour {

    private Spine.Unity.SkeletonAnimation skAnimation;
    public AudioSource aSource;

    // Use this for initialization
    void Start () {
        skAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();	
	}

    public void TriggerProductionAnimation()
    {
        Spine.TrackEntry track = skAnimation.state.GetCurrent(0);
        // A job animation already playing on track 0 is neither restarted nor given a new sound.
        if(track.Animation.Name == "paddock_job")
            return;

        aSource.loop = false;
        aSource.Play();
        skAnimation.state.SetAnimation(0, "paddock_job", false);
        skAnimation.state.AddAnimation(0, "paddock_idle", true, 0);
    }
}
