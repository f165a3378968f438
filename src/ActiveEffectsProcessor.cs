/*
 * Applies timed unit effects each tick. ProcessEffectList ages each effect, passes it to
 * ProcessEffect, destroys and removes expired ones, and kills the unit once current HP is at or
 * below zero. ProcessEffect routes each damage kind through shield, then armor, then HP at its own
 * exchange rates. It writes the losses back through UnitParametrsData and reports them to the
 * animator, the popup and, for the player, the achievement stats. IsEffectGood classifies an
 * effect by its stat and sign.
 */
using System.Collections.Generic;
using UnityEngine;


public class ActiveEffectsProcessor
{
    /// <summary>
    /// Duration is decreased before the effect is applied, so an effect still acts on the tick its
    /// duration reaches zero and is only then removed; ProcessEffect receives the already decreased
    /// value.
    /// </summary>
    public static void ProcessEffectList(List<ActiveEffectElement> effects, UnitParametrsData unitParams, DamagePopup message, AnimatorController animator=null, bool isStunned = false)
    {
        for(int i = 0; i < effects.Count; i++)
        {
            ActiveEffectElement effectCur = effects[i];
            effectCur.DecreaseDuration();
            ProcessEffect(effectCur.effect, unitParams, effectCur.duration, message, animator, isStunned);
            if (effectCur.duration <= 0)
            {
                // After RemoveAt the next element shifts into index i, so i is stepped back to
                // avoid skipping it.
                effects.RemoveAt(i);
                if (effectCur.visualToDestroy != null)
                {
                    GameObject.Destroy(effectCur.visualToDestroy);
                }
                GameObject.Destroy(effectCur.gameObject);
                i--;
                continue;
            }

        }

        // Death is checked once, after every effect has run, so a heal later in the list can
        // offset damage from an earlier one within the same tick.
        if (unitParams.GetParametr(UnitParametrs.HpCurrent) <= 0)
        {
            unitParams.Kill();
        }
    }
    public static void ProcessEffect(ActiveEffect ef, UnitParametrsData unitParams, int duration, DamagePopup message, AnimatorController animator = null, bool isStunned = false)
    {
        // Layers are read once up front, and Damage below is reused as the amount left over after
        // each layer.
        float hpCurrent = unitParams.GetParametr(UnitParametrs.HpCurrent);
        float armor = unitParams.GetParametr(UnitParametrs.Armor);
        float shield = unitParams.GetParametr(UnitParametrs.Shield);

        float Damage = ef.Delta;

        float shieldDamage = 0;
        float armorDamage = 0;
        float hpDamage = 0;

        switch (ef.StatID)
        {
            // Plain damage costs shield at half rate (rounded up), armor one to one and HP at
            // double rate. Example: shield 3, armor 4, Delta 12: 12 > 6, so shield loses 3 and 6
            // remains; 6 > 4, so armor loses 4 and 2 remains; HP loses 4, and 11 is reported.
            case UnitParametrs.Damage:
                {
                    if (Damage <= shield * 2)
                    {
                        shieldDamage = Mathf.Ceil(Damage / 2);
                    }
                    else
                    {
                        shieldDamage = shield;

                        Damage -= shield * 2;

                        if (Damage <= armor)
                        {
                            armorDamage = Damage;
                        }
                        else
                        {
                            armorDamage = armor;

                            Damage -= armorDamage;

                            hpDamage = Damage * 2;
                        }
                    }

                    unitParams.AddParametr(UnitParametrs.Shield, -shieldDamage);
                    unitParams.AddParametr(UnitParametrs.Armor, -armorDamage);
                    unitParams.AddParametr(UnitParametrs.HpCurrent, -hpDamage);

                    float fulldmg = shieldDamage + armorDamage + hpDamage;
                    if (animator != null)
                    {
                        animator.PushAnimation(AnimationType.damage);
                    }
                    if (message != null)
                    {
                        message.PushDamage(ef, (int)fulldmg);
                    }
                    break;
                }
            // Armor damage halves on shield but strips armor at double rate, and what passes armor
            // hits HP one to one. Example: shield 2, armor 5, Delta 10: shield loses 2 and 6
            // remains; 12 > 5, so armor loses 5, the remainder drops by Floor(5 / 2) = 2 to 4, and
            // HP loses 4.
            case UnitParametrs.DamageArmor:
                {
                    if (Damage <= shield * 2)
                    {
                        shieldDamage = Mathf.Ceil(Damage / 2);
                    }
                    else
                    {
                        shieldDamage = shield;

                        Damage -= shield * 2;

                        if (Damage * 2 <= armor)
                        {
                            armorDamage = Damage * 2;
                        }
                        else
                        {
                            armorDamage = armor;

                            Damage -= Mathf.Floor(armorDamage / 2);

                            hpDamage = Damage;
                        }
                    }

                    unitParams.AddParametr(UnitParametrs.Shield, -shieldDamage);
                    unitParams.AddParametr(UnitParametrs.Armor, -armorDamage);
                    unitParams.AddParametr(UnitParametrs.HpCurrent, -hpDamage);

                    float fulldmg = shieldDamage + armorDamage + hpDamage;

                    if (animator != null)
                    {
                        animator.PushAnimation(AnimationType.damage);
                    }
                    if (message != null)
                    {
                        message.PushDamage(ef, (int)fulldmg);
                    }
                    break;
                }
            // Shield damage strips shield at double rate, then armor at half rate, then HP one to
            // one. Example: shield 6, armor 2, Delta 10: 20 > 6, so shield loses 6 and the
            // remainder drops by 3 to 7; 7 > 4, so armor loses 2, the remainder drops by 4 to 3,
            // and HP loses 3.
            case UnitParametrs.DamageShield:
                {
                    if (Damage * 2 <= shield)
                    {
                        shieldDamage = Damage * 2;
                    }
                    else
                    {
                        shieldDamage = shield;

                        Damage -= (int)Mathf.Floor(shield / 2);

                        if (Damage <= armor * 2)
                        {
                            armorDamage = Mathf.Ceil(Damage / 2);
                        }
                        else
                        {
                            armorDamage = armor;

                            Damage -= (int)(armorDamage * 2);

                            hpDamage = Damage;
                        }
                    }

                    unitParams.AddParametr(UnitParametrs.Shield, -shieldDamage);
                    unitParams.AddParametr(UnitParametrs.Armor, -armorDamage);
                    unitParams.AddParametr(UnitParametrs.HpCurrent, -hpDamage);

                    float fulldmg = shieldDamage + armorDamage + hpDamage;
                    if (animator != null)
                    {
                        animator.PushAnimation(AnimationType.damage);
                    }
                    if (message != null)
                    {
                        message.PushDamage(ef, (int)fulldmg);
                    }
                    break;
                }
            // Neutral damage passes each layer one to one: shield 3, armor 4 and Delta 10 take 3,
            // 4 and 3.
            case UnitParametrs.DamageNeutral:
                {
                    if (Damage <= shield)
                    {
                        shieldDamage = Damage;
                    }
                    else
                    {
                        shieldDamage = shield;

                        Damage -= shield;

                        if (Damage <= armor)
                        {
                            armorDamage = Damage;
                        }
                        else
                        {
                            armorDamage = armor;

                            Damage -= armor;

                            hpDamage = Damage;
                        }
                    }

                    unitParams.AddParametr(UnitParametrs.Shield, -shieldDamage);
                    unitParams.AddParametr(UnitParametrs.Armor, -armorDamage);
                    unitParams.AddParametr(UnitParametrs.HpCurrent, -hpDamage);

                    float fulldmg = shieldDamage + armorDamage + hpDamage;
                    if (animator != null)
                    {
                        animator.PushAnimation(AnimationType.damage);
                    }
                    if (message != null)
                    {
                        message.PushDamage(ef, (int)fulldmg);
                    }
                    break;
                }
            case UnitParametrs.StunTime:
                {
                    // Stun is not accumulated; the stat is overwritten with the duration passed
                    // in, which from ProcessEffectList is the time left after this tick's
                    // decrease.
                    unitParams.SetParametr(UnitParametrs.StunTime, duration);
                    break;
                }
            // Any other stat is shifted by Delta directly, in either direction, with no layer
            // routing.
            default:
                if (message != null)
                {
                    message.PushDamage(ef, ef.Delta);
                }
                unitParams.AddParametr(ef.StatID, ef.Delta);

                break;
        }

        // Only the three layer losses are counted, so stun and direct stat changes add zero to the
        // player's damage-taken total.
        if (message != null)
        {
            if (message.isPlayer)
            {
                SaveController.Instance.CurrentInfo.achievementStats.AddDamageGot((int)(shieldDamage + armorDamage + hpDamage));
            }
        }
       
    }

    /// <summary>
    /// True only for a positive change to current HP, Armor or Damage; other stats, including the
    /// other damage kinds, and zero or negative deltas give false.
    /// </summary>
    public static bool IsEffectGood(ActiveEffect ef)
    {
        bool isGood = false;
        if (ef.StatID == UnitParametrs.HpCurrent && ef.Delta > 0)
        {
            isGood = true;
        }
        if (ef.StatID == UnitParametrs.Armor && ef.Delta > 0)
        {
            isGood = true;
        }
        if (ef.StatID == UnitParametrs.Damage && ef.Delta > 0)
        {
            isGood = true;
        }
        return isGood;
    }

}
