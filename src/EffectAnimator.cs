/*
 * Spawns one effect prefab under this object for a queued EffectAnimation. SetEffectAnimation and
 * AddAnimation both just replace the queued value. PlayAnimation instantiates the matching prefab
 * and then resets the queue to None. A second PlayAnimation without a new value therefore spawns
 * nothing.
 */
using UnityEngine;

public class EffectAnimator : MonoBehaviour {

    public GameObject effFire;
    public GameObject effCorrosion;
    public GameObject effShock;
    public GameObject effNeutral;

    public GameObject effFireCorrosion;
    public GameObject effFireShock;
    public GameObject effShockCorrosion;
    public GameObject effFireShockCorrosion;
    public GameObject effHeal;
    public GameObject effArmor;
    public GameObject effShield;

    private Animator animator;



    // 0 - Нет эффекта
    // 1 - Только огонь 
    // 2 - Только коррозия
    // 3 - Только шок
    // 4 - Только урон
    // 5 - Огонь + коррозия
    // 6 - Огонь + шок
    // 7 - Шок + коррозия
    // 8 - Огонь + шок + коррозия
    // 9 - Лечение
    // 10 - Броня
    // 11 - Защита

    private EffectAnimation currentAnimation;

    public void SetEffectAnimation(EffectAnimation anim)
    {
        // This overwrites rather than queueing, so only the last value set before PlayAnimation
        // plays.
        currentAnimation = anim;
    }

    public void PlayAnimation()
    {
        Debug.Log("Playing animation effect " + currentAnimation.ToString());
        GameObject effect = null;
        // None, or any value without a case, leaves effect null, so nothing spawns, although the
        // log line still runs.
        switch(currentAnimation)
        {
            case EffectAnimation.Armor: effect = Instantiate(effArmor); break;
            case EffectAnimation.Corrosion: effect = Instantiate(effCorrosion); break;
            case EffectAnimation.Fire: effect = Instantiate(effFire); break;
            case EffectAnimation.FireCorrosion: effect = Instantiate(effFireCorrosion); break;
            case EffectAnimation.FireShock: effect = Instantiate(effFireShock); break;
            case EffectAnimation.FireShockCorrosion: effect = Instantiate(effFireShockCorrosion); break;
            case EffectAnimation.Heal: effect = Instantiate(effHeal); break;
            case EffectAnimation.Neutral: effect = Instantiate(effNeutral); break;
            case EffectAnimation.Shield: effect = Instantiate(effShield); break;
            case EffectAnimation.Shock: effect = Instantiate(effShock); break;
            case EffectAnimation.ShockCorrosion: effect = Instantiate(effShockCorrosion); break;
        }

        if (effect != null)
        {
            // SetParent keeps the world transform, so the local position and scale are reset right
            // after to centre the effect.
            effect.transform.SetParent(transform);
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;

            Debug.Log("Effect spawned " + effect.name);


        }
        currentAnimation = EffectAnimation.None;
    }

    public void AddAnimation(EffectAnimation anim)
    {
        // This behaves the same as SetEffectAnimation: it replaces any value still queued.
        currentAnimation = anim;
    }
}
