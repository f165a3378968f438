/*
 * Passive stat effect record that implements IDataBase. It holds an id, localization keys for name
 * and description, an icon path, a Delta and the stat it targets in StatID. Name and description
 * are passed through Language.Get, and ChangeType returns the instance itself. GetEffectName turns
 * a UnitParametrs value into a display name.
 */
using UnityEngine;

public class PassiveEffect : IDataBase
{
    public int EffectID;

    public string Name;
    public string Description;

    /// <summary>
    /// Signed amount held together with StatID; this class only stores it.
    /// </summary>
    public int Delta;

    public UnitParametrs StatID;

    public string ImagePath;

    public PassiveEffect()
    {
    }
    
    public int GetId()
    {
        return EffectID;
    }

    public string GetName()
    {
        return Language.Get(Name);
    }

    public string GetIconPath()
    {
        return ImagePath;
    }

    public string GetDescription()
    {
        return Language.Get(Description);
    }

    /// <summary>
    /// Has no subclass to convert to, so the same object is returned, matching the IDataBase
    /// contract that Item also meets.
    /// </summary>
    public IDataBase ChangeType()
    {
        return this;
    }

    /// <summary>
    /// Each listed parameter maps to a fixed passive_ key passed through Language.Get; for example,
    /// StunTime looks up passive_stun_time.
    /// </summary>
    public static string GetEffectName(UnitParametrs param)
    {
        string name = string.Empty;

        switch (param)
        {
            case UnitParametrs.Armor:
                name = Language.Get("passive_armor");
                break;
            case UnitParametrs.Damage:
                name = Language.Get("passive_fire_damage");
                break;
            case UnitParametrs.DamageArmor:
                name = Language.Get("passive_corrosion_damage");
                break;
            case UnitParametrs.DamageNeutral:
                name = Language.Get("passive_neutral_damage");
                break;
            case UnitParametrs.DamageShield:
                name = Language.Get("passive_shock_damage");
                break;
            case UnitParametrs.HpCurrent:
                name = Language.Get("passive_health");
                break;
            case UnitParametrs.HpMax:
                name = Language.Get("passive_max_health");
                break;
            case UnitParametrs.ScramCurrent:
                name = Language.Get("passive_scrap");
                break;
            case UnitParametrs.Shield:
                name = Language.Get("passive_shield");
                break;
            case UnitParametrs.StunTime:
                name = Language.Get("passive_stun_time");
                break;
            default:
                // Parameters not listed fall back to the enum member's name, without localization.
                name = param.ToString();
                break;
        }

        return name;
    }
}
