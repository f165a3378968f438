/*
 * Plays a generator's Spine animations on track 0. Turning on or off plays the transition clip
 * once, then queues the looping idle or off clip; isOn records the last command.
 */
using UnityEngine;
using Spine.Unity;

public class GeneratorAimator : MonoBehaviour {

	SkeletonAnimation skAnimation;
	[HideInInspector]
	public bool isOn = false;
	[SpineEvent(dataField:"skAnimation")]
	public string footstepEventName = "damage";

	void Start () {
		skAnimation = GetComponent<SkeletonAnimation>();
	}

	public void StartGenerator()
	{
		skAnimation.state.SetAnimation (0, "generator_turn_on", false);
		skAnimation.state.AddAnimation (0, "generator_idle", true, 0);
		isOn = true;
	}

	public void StopGenerator()
	{
		skAnimation.state.SetAnimation (0, "generator_turn_off", false);
		skAnimation.state.AddAnimation (0, "generator_off", true, 0);
		isOn = false;
	}

	public void SetOrderInLayer(int ord)
	{
        // Sets the sorting order on the skeleton's mesh renderer.
        skAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = ord;
	}

}
