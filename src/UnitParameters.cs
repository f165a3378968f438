/*
 * Stores a unit's stats as one float per UnitParametrs key. OnLoad sets the defaults,
 * UpdateParametrs clamps HP and scram, and Kill fires a one-shot death callback. Keys that are
 * missing read as 0. NeedUnitParametrs pairs one stat with a value.
 */
using System;
using System.Collections.Generic;

public class NeedUnitParametrs
{
    public UnitParametrs Parametrs;
    public float Value;
    /// <summary>
    /// Defaults to HpCurrent with a value of 10.
    /// </summary>
    public NeedUnitParametrs()
    {
        Parametrs = UnitParametrs.HpCurrent;
        Value = 10;
    }
    /// <summary>
    /// Copies the stat and the value from another instance.
    /// </summary>
    public NeedUnitParametrs(NeedUnitParametrs parametrs)
    {
        Parametrs = parametrs.Parametrs;
        Value = parametrs.Value;
    }
}

[Serializable]
public class UnitParametrsData
{

    public OnUnitDeadEvent OnUnitDead;
    public Dictionary<UnitParametrs, float> UnitParams = new Dictionary<UnitParametrs, float>(4);

    public UnitParametrsData Target;

    bool _startSave = false;

    public void OnLoad(int maxHp, int armor = 0, int shield = 0)
    {

        // Starts from a fresh dictionary and sets every enum value to 1 before the specific
        // overrides, so any stat not named below starts at 1.
        UnitParams = new Dictionary<UnitParametrs, float>(4);

        string[] names = Enum.GetNames(typeof(UnitParametrs));

        foreach (var n in names)
        {
            SetParametr((UnitParametrs)Enum.Parse(typeof(UnitParametrs), n), 1);
        }
        SetParametr(UnitParametrs.StunTime, 0);
        SetParametr(UnitParametrs.HpCurrent, maxHp);
        SetParametr(UnitParametrs.HpMax, maxHp);

        SetParametr(UnitParametrs.Armor, armor);

        SetParametr(UnitParametrs.Shield, shield);

        _startSave = false;
    }

    public void UpdateParametrs(bool checkDeath = true)
    {

        // HP at or below 0 calls Kill when checkDeath is set, then pins HP to 0.
        if (GetParametr(UnitParametrs.HpCurrent) <= 0)
        {
            if (checkDeath)
            {
                Kill();
            }

            SetParametr(UnitParametrs.HpCurrent, 0);
        }
        // Example: HpCurrent 130 with HpMax 120 becomes 120.
        if (GetParametr(UnitParametrs.HpCurrent) > GetParametr(UnitParametrs.HpMax))
        {
            SetParametr(UnitParametrs.HpCurrent, GetParametr(UnitParametrs.HpMax));
        }

        if (GetParametr(UnitParametrs.ScramCurrent) > GetParametr(UnitParametrs.ScramMax))
        {
            SetParametr(UnitParametrs.ScramCurrent, GetParametr(UnitParametrs.ScramMax));
        }
    }

    public void SetParametr(UnitParametrs parametr, float value)
    {
        if (UnitParams.ContainsKey(parametr))
        {
            UnitParams[parametr] = value;
        }
        else
        {
            UnitParams.Add(parametr, value);
        }

    }

    public float GetParametr(UnitParametrs parametr)
    {
        if (UnitParams.ContainsKey(parametr))
        {
            return UnitParams[parametr];
        }
        return 0;
    }

    public void AddParametr(UnitParametrs parametr, float value)
    {
        if (UnitParams.ContainsKey(parametr))
        {
            // A missing key starts at the given value, as if it had been 0 before.
            UnitParams[parametr] += value;
        }
        else
        {
            UnitParams.Add(parametr, value);
        }

    }

    public float GetHp()
    {
        return GetParametr(UnitParametrs.HpCurrent) / GetParametr(UnitParametrs.HpMax);
    }

    public void Kill()
    {
        if (OnUnitDead != null)
        {
            OnUnitDead();
            // Cleared after invoking, so the death handlers run at most once until they are
            // assigned again, however often HP stays at 0.
            OnUnitDead = null;
        }
    }

    public bool IsDead()
    {
        if (GetParametr(UnitParametrs.HpCurrent) <= 0)
        {
            return true;
        }

        return false;
    }
}
