/*
 * Plays a Spine skeleton's animations on track 0 for a battle character. Direct calls replace the
 * current clip, while pushed animations wait in a queue that Update drains only when the track is
 * back on the looping idle clip. Every clip except death is followed by a queued idle, and that
 * idle is what lets the queue move on. Spine events fired during clips are matched by name and
 * passed to the AnimEvent fields.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using System.Collections.Generic;


public class AnimatorController: MonoBehaviour		 
{
	
	private SkeletonAnimation skAnimation;
    [HideInInspector]
    public bool showDamage;
    [HideInInspector]
    public bool isPlayer;
    [HideInInspector]
    public bool isStunned;
    [HideInInspector]
    public bool isDead;
    public AnimEvent OnAttackEnd;
    public AnimEvent OnDamageEvent;
    public AnimEvent OnDeathEvent;
    public AnimEvent OnEffectEvent;

    [SpineEvent()]
    public string footstepEventName = "damage";
    private bool startingStep = false;
    /// <summary>
    /// Queue of animations waiting for track 0 to return to idle. PushAnimation adds to the back
    /// and Update takes from the front.
    /// </summary>
    private List<AnimationType> pushedAnimation = new List<AnimationType>();
	private AnimationType currentAnimation;

    void Start()
    {
        skAnimation = GetComponent<SkeletonAnimation>();
		skAnimation.state.Event += OnEvent;	
		currentAnimation = AnimationType.idle;
    }
	
	private void OnEnable(){
		// Runs on every enable. After a 0.1 second wait it fetches the component again and
		// restarts track 0 on the looping idle clip.
		StartCoroutine(InitAnimator());
	}
	IEnumerator InitAnimator()
	{
		yield return new WaitForSeconds(0.1f);
		skAnimation = GetComponent<SkeletonAnimation>();
		skAnimation.state.SetAnimation(0, "idle", true);
		currentAnimation = AnimationType.idle;
	}
	
    public void PlayStepStart()
    {
        startingStep = true;
    }

    public void SetOrderInLayer(int ord)
    {
        skAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = ord;
    }
	
	/// <summary>
	/// Replaces whatever is playing on track 0. The enum value's name is used as the Spine
	/// animation name, so each AnimationType played here needs a clip of that exact name.
	/// </summary>
	private void SetAnimation(AnimationType type)
    {      
        MainCharBattleSound charSound = GetComponent<MainCharBattleSound>();
        if (charSound != null){
            switch(type){
                case AnimationType.attack:
                    charSound.PlayClub();
                    break;
                case AnimationType.attack_hand:
                    charSound.PlayFist();
                    break;
                case AnimationType.shot:
                    charSound.PlayPistol();
                    break;
                case AnimationType.shot_2:
                    charSound.PlayRifle();
                    break;
                case AnimationType.throw_bombs:
                    charSound.PlayNade();
                    break;
                case AnimationType.activate:
                    charSound.PlayConsumable();
                    break;
                case AnimationType.death:
                    charSound.PlayDeath();
                    break;
                case AnimationType.damage:
                    charSound.PlayDamage();
                    break;
            }
        }
        // Death plays at 0.7 speed. Every other type sets the scale back to 1, so a slowed death
        // does not carry over.
        if(type == AnimationType.death){
            skAnimation.timeScale = .7f;
        }else{
            skAnimation.timeScale = 1;
        }
		skAnimation.state.SetAnimation(0, type.ToString(), false);	
		// No idle is queued after death, so the skeleton stays on the death clip and Update, which
		// waits for idle, drains no more of the queue.
		if (type != AnimationType.death) {
			skAnimation.state.AddAnimation (0, "idle", true, 0);
		}
    }

	

    void Update () 
    {				
		// At most one queued animation starts per frame. For example, pushing attack and then
		// damage plays attack, then its trailing idle, then damage.
		if (pushedAnimation.Count > 0)
		{
			Spine.TrackEntry current = skAnimation.state.GetCurrent(0);
				if (current.Animation.Name == "idle")
				{
				SetAnimation (pushedAnimation [0]);
				pushedAnimation.RemoveAt (0);
				}		
			
		}
    }

   

    public void PushAnimation(AnimationType anim)
    {
        pushedAnimation.Add(anim);
    }
	
	/// <summary>
	/// OnDeathEvent is not cleared here, so death callbacks stay subscribed.
	/// </summary>
	public void UnsubscribeAll()
	{
		OnAttackEnd = null;
		OnEffectEvent = null;
		OnDamageEvent = null;
	}
	
	private void OnEvent(Spine.AnimationState state, int track, Spine.Event e)
	{
        if(e.Data.Name == "damage" || e.Data.Name == "shot" || e.Data.Name == "boom")
		{
			if(OnDamageEvent != null)
				OnDamageEvent.Invoke();		
		}
		else if(e.Data.Name == "stop")
		{
			if(OnDeathEvent != null)
			OnDeathEvent.Invoke();
		}
		else if(e.Data.Name == "effect")
		{
			if(OnEffectEvent != null)
				OnEffectEvent.Invoke();
		}
		else if(e.Data.Name == "go_idle")
		{
			
			Spine.TrackEntry current = skAnimation.state.GetCurrent(0);
			// A go_idle event that fires while the damage clip is current does not count as the
			// end of an attack.
			if(OnAttackEnd != null && current.Animation.Name != "damage")
				OnAttackEnd.Invoke();

			currentAnimation = AnimationType.idle;
			
		}
	}

	
	/// <summary>
	/// Unlike SetAnimation, this appends behind whatever track 0 already has queued, with no sound
	/// and no change of time scale.
	/// </summary>
	public void AddAnimation(AnimationType type)
	{
		skAnimation.state.AddAnimation(0, type.ToString(), false, 0);
		skAnimation.state.AddAnimation(0, "idle", true, 0);
	}

	
	public void FlipAnimationX(bool st)
    {
        // Negates the root bone's horizontal scale, so each call mirrors the skeleton and two
        // calls restore it.
        skAnimation.Skeleton.RootBone.ScaleX = -skAnimation.Skeleton.RootBone.ScaleX;
    }




    public void OnClickAttack()
    {
        SetAnimation(AnimationType.attack);
    }
	
	public void OnClickDamage()
	{
		SetAnimation(AnimationType.damage);
	}
	
	public void OnClickDeath()
	{
		SetAnimation(AnimationType.death);
	}

	
	
}
