/*
 * Describes one timed stat effect loaded as data: each tick either changes a unit parameter by a
 * value based on Delta or, for stun, writes the remaining duration, until the countdown set by
 * ResetEffect runs out. Equality and hashing use only StatID, so two effects on the same stat
 * count as one in hashed collections.
 */
using System.Xml.Serialization;

[System.Serializable]
public class ActiveEffect : IDataBase
{
    public string EffectName;
    public int EffectID;
    public UnitParametrs StatID;
    public int Delta;
    public bool IsSelf;
    public int Duration;
    public int Chance;
    public string ImagePath;

    private int _currentDuration;

    public int GetId()
    {
        return EffectID;
    }

    public override int GetHashCode()
    {
        return StatID.GetHashCode();
    }

    /// <summary>
    /// Effects with different EffectID but the same StatID compare equal; null or any object that
    /// is not an ActiveEffect gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        ActiveEffect effect = obj as ActiveEffect;
        if (effect != null)
        {
            return effect.StatID == StatID;
        }
        return false;
    }

    public string GetName()
    {
        return Language.Get(EffectName);
    }

    public string GetIconPath()
    {
        return ImagePath;
    }

    public string GetDescription()
    {
        return string.Empty;
    }

    public IDataBase ChangeType()
    {
        return this;
    }

    /// <summary>
    /// Returns a fixed display label that is not passed through Language.Get; values without a
    /// case, such as WeightMax, give an empty string.
    /// </summary>
    public static string StatToString(UnitParametrs param)
    {
        string res = string.Empty;
        switch (param)
        {
            case UnitParametrs.Armor:
                res = "Броня";
                break;
            case UnitParametrs.Damage:
                res = "Огненный урон";
                break;
            case UnitParametrs.DamageArmor:
                res = "Коррозийный урон";
                break;
            case UnitParametrs.DamageNeutral:
                res = "Нейтральный урон";
                break;
            case UnitParametrs.DamageShield:
                res = "Шоковый урон";
                break;
            case UnitParametrs.HpCurrent:
                res = "Здоровье";
                break;
            case UnitParametrs.HpMax:
                res = "Макс. Здоровье";
                break;
            case UnitParametrs.ScramCurrent:
                res = "Лом";
                break;
            case UnitParametrs.StunTime:
                res = "Оглушение";
                break;
        }
        return res;
    }

    /// <summary>
    /// Must run before the first OnUpdateEffect; otherwise the counter starts at 0, the first tick
    /// makes it -1 and returns false.
    /// </summary>
    public void ResetEffect()
    {
        _currentDuration = Duration;
    }

    /// <summary>
    /// Decrements first, then applies, and returns true while turns remain: with Duration 3, the
    /// ticks return true, true, false, and for StunTime the parameter is set to 2, 1, 0.
    /// </summary>
    public bool OnUpdateEffect(UnitParametrsData unit, UnitParametrsData owner)
    {
        _currentDuration--;
        if (StatID == UnitParametrs.StunTime)
        {
            unit.SetParametr(StatID, _currentDuration);
        }
        else
        {
            unit.AddParametr(StatID, ParametrValue(owner));
        }
        return _currentDuration > 0;
    }

    /// <summary>
    /// With an owner, an HpCurrent effect scales the owner's Damage by Delta, so Damage 10 and
    /// Delta -2 give -20; any other stat, or no owner, uses Delta as is.
    /// </summary>
    private float ParametrValue(UnitParametrsData owner)
    {
        if (owner == null)
            return Delta;

        switch (StatID)
        {
            case UnitParametrs.HpCurrent:
                return owner.GetParametr(UnitParametrs.Damage) * Delta;
            default:
                return Delta;
        }
    }
}
