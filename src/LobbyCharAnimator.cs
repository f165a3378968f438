/*
 * Switches a Spine skeleton between walking and idle and starts or stops the footstep AudioSource
 * with it. It also fires Animator triggers for moves between lobby objects.
 */
using UnityEngine;

public class LobbyCharAnimator : MonoBehaviour {
	#region PRIVATE VARS
	Spine.Unity.SkeletonAnimation controller;
	#endregion
	#region INSPECTOR VARS
	public AudioSource aSource;
	#endregion

	// Use this for initialization
	void Start () {
		controller = GetComponent<Spine.Unity.SkeletonAnimation>();
	}
	public void StopWalk(){
		controller.state.SetAnimation(0, "walk_to_idle", false);
		// Queued with delay 0, so looping idle starts when the one-shot transition clip ends.
		controller.state.AddAnimation(0, "idle", true, 0);
		aSource.Stop();
	}

	public void StartWalk(){
		controller.state.SetAnimation(0, "idle_to_walk", false);
		controller.state.AddAnimation(0, "walk", true, 0);	
		aSource.Play();
	}
	public void SetAnimationTrigger(LobbyObjects from, LobbyObjects to){
		// The trigger name joins the two enum numbers, so a move from 2 to 5 fires trigger "25".
		// Then "idle" is also set.
		string trigger = ((int)from).ToString() +((int)to).ToString();
        GetComponent<Animator>().SetTrigger(trigger);
        GetComponent<Animator>().SetTrigger("idle");
    }
}
