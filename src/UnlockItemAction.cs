/*
 * Decides whether an item may be used, based on the hp of a unit and of its target. Each hp value
 * must lie inside its own inclusive window; by default both windows are 0 to 100.
 */
using UnityEngine;

[System.Serializable]
public class UnlockItemAction
{
    public int EquipmentId = 0;
    public int LockMinHp = 0;
    public int LockMaxHp = 100;
    public int LockMinTargetHp = 0;
    public int LockMaxTargetHp = 100;

    public UnlockItemAction()
    {
        EquipmentId = 0;
        LockMinHp = 0;
        LockMaxHp = 100;
        LockMinTargetHp = 0;
        LockMaxTargetHp = 100;
    }

    public UnlockItemAction(UnlockItemAction action)
    {
        EquipmentId = action.EquipmentId;
        LockMinHp = action.LockMinHp;
        LockMaxHp = action.LockMaxHp;
        LockMinTargetHp = action.LockMinTargetHp;
        LockMaxTargetHp = action.LockMaxTargetHp;
    }

    public bool CanUse(UnitParametrsData unit)
    {
        // A dead unit is rejected before its target is read.
        if (unit.IsDead())
        {
            return false;
        }

        UnitParametrsData target = unit.Target;
        float hp = unit.GetHp();
        float tHp = target.GetHp();

        // Both hp values are multiplied by 100 before the comparison. For example, a value of 0.35
        // becomes 35 and passes a window of 20 to 50, while 0.6 becomes 60 and fails it.
        hp *= 100;
        tHp *= 100;

        if (hp >= LockMinHp && hp <= LockMaxHp && tHp >= LockMinTargetHp && tHp <= LockMaxTargetHp)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
