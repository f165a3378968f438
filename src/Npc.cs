/*
 * Drives a computer-controlled battle unit that keeps its stats in a UnitParametrsData and its
 * equipment as a list of unlock records. OnLoad must run first, because it stores the
 * BattleController that UpdateNpc reads. Each turn, OnStartStep refreshes the stats. A stunned
 * unit then ends its step. Otherwise UpdateNpc picks at random among usable, recharged equipment
 * and hands the choice to the controller.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Npc : BattleUnitInterface
{

    public UnitParametrsData Parametrs = new UnitParametrsData();

    /// <summary>
    /// The 4 is only the initial capacity; AddEquip appends with no limit.
    /// </summary>
    public List<UnlockItemAction> Equip = new List<UnlockItemAction>(4);

    private BattleController battleController;

    public AnimatorController Animator { get; set; }

    /// <summary>
    /// Removes only the first entry with a matching id; later duplicates stay in the list.
    /// </summary>
    public void DeleteEquipment(int equipID)
    {
        for (int i = 0; i < Equip.Count; i++)
        {
            if (Equip[i].EquipmentId == equipID)
            {
                Equip.RemoveAt(i);
                break;
            }
        }
    }

    public void OnLoad(int maxHp, int armor, int shield, BattleController ctr)
    {
        battleController = ctr;
        Parametrs.OnLoad(maxHp, armor, shield);
    }

    //Тут выбираем эквип нпс-ю, который он будет использовать
    public List<Equipment> GetEquipments()
    {
        List<Equipment> eqs = new List<Equipment>();

        foreach (var item in Equip)
        {
            // An element that is not an Equipment comes back null from the as cast, and that null
            // is still added to the list.
            Equipment e = DataBaseManager.GetElement(item.EquipmentId, DataType.Equipment, false) as Equipment;
            eqs.Add(e);
        }

        return eqs;
    }

    public void AddEquip(UnlockItemAction eq)
    {
        Equip.Add(eq);
    }

    public void UpdateNpc()
    {
        List<UnlockItemAction> possibleEquip = new List<UnlockItemAction>();

        // An entry qualifies only if CanUse passes for the current stats and the controller's
        // matching enemy equipment has stepsToReuse at zero or below.
        foreach (var equip in Equip)
        {
            if (equip.CanUse(Parametrs))
            {
                foreach (var eq in battleController.EnemyEquipments)
                {
                    if (eq.Equipment.External_id == equip.EquipmentId && eq.stepsToReuse <= 0)
                    {
                        possibleEquip.Add(equip);
                        break;
                    }
                }

            }
        }

        if (possibleEquip.Count > 0)
        {
            // Range with int arguments excludes the upper bound, so with 3 candidates the index is
            // 0, 1 or 2.
            UseEquip(possibleEquip[UnityEngine.Random.Range(0, possibleEquip.Count)].EquipmentId);
        }
        else
        {
            // With no candidate the turn is ended so the battle can move on.
            DialogController.Instance.DialogHud.battleController.OnEndStep();
        }
    }

    void UseEquip(int id)
    {
        foreach (var equip in Equip)
        {
            // The id is passed to the controller only if it is still present in Equip.
            if (equip.EquipmentId == id)
            {
                battleController.OnEquipmentUse(id, false);
                break;
            }
        }
    }

    public bool MyStep { get; set; }

    public void OnStartStep()
    {
        Parametrs.UpdateParametrs();

        if (Parametrs.GetParametr(UnitParametrs.StunTime) > 0)
        {
            DialogController.Instance.DialogHud.battleController.OnEndStep();
        }
        else
        {
            UpdateNpc();
        }
    }

    public bool IsStunned()
    {
        return Parametrs.GetParametr(UnitParametrs.StunTime) > 1;
    }

    public bool IsPlayer()
    {
        return false;
    }

    public string GetHp()
    {
        float max = Parametrs.GetParametr(UnitParametrs.HpMax);
        float cur = Parametrs.GetParametr(UnitParametrs.HpCurrent);

        return cur + "/" + max;
    }
    public float GetHpPercent()
    {
        float max = Parametrs.GetParametr(UnitParametrs.HpMax);
        float cur = Parametrs.GetParametr(UnitParametrs.HpCurrent);

        return cur / max;
    }
}
