/*
 * Holds the player's state for both battle and map: stats, inventory, a battle flag and a timed
 * slide of the UI transform between map nodes. UpdatePlayer is the per-tick entry point. It
 * updates each item, advances any slide started by AdjustHeight, and clamps stats only while no
 * battle runs. AddDefaultWeapon adds a fallback weapon when no rechargeable item carries an
 * attacking effect, and removes it once another such item is held. The battle region repeats Npc's
 * turn checks, but when the player is not stunned it leaves the step open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Player : BattleUnitInterface
{
    #region CONST
    private const float EnterInNodeDist = 0.1f;
    #endregion

    #region SERIALIZE_FIELD
    public float CurrentSpeed = 10f;
    #endregion

    #region UI
    public RectTransform PlayerTransform = null;
    #endregion

    #region PARAMERTRS
    public UnitParametrsData Parametrs = new UnitParametrsData();

    public PlayerItems Items = new PlayerItems();

    //Идёт ли сейчас батл
    private bool inBattle = false;

    #endregion

    /// <summary>
    /// Loaded on the first AddDefaultWeapon call and reused on every later call.
    /// </summary>
    private Equipment _defaultWeapon = null;

    public AnimatorController GlobalAnimator;

    #region PARAMETRS_GET_SET
    public AnimatorController Animator { get; set; }

    public void SetInBattle(bool st)
    {
        this.inBattle = st;
    }

    public bool IsInBattle()
    {
        return inBattle;
    }
    #endregion

    #region MONO_BEHAVIOUR
    private bool isMoving;
    private Vector2 startPosition;
    private Vector2 targetPosition;
    private float timer;
    private float moveTime;
    private MapNode targetNode;

    //Обновляет баффы и дебаффы
    public void UpdatePlayer()
    {
        // Each item's OnUpdate runs on every tick, whether or not a battle is on.
        foreach (Item eq in Items.PlayerEquipments)
        {
            eq.OnUpdate();
        }

        PosUpdate();

        // Outside battle, HP is clamped and death is checked every tick; during battle this
        // happens in OnStartStep instead.
        if (!inBattle)
        {
            Parametrs.UpdateParametrs();
        }
    }

    /// <summary>
    /// Starts a slide that PosUpdate carries from the current anchored position to the target over
    /// time seconds. The timer restarts even if a slide is already running.
    /// </summary>
    public void AdjustHeight(Vector2 nextNodePos, float time)
    {
        targetPosition = (nextNodePos - new Vector2(240, 0));
        timer = 0;
        isMoving = true;
        startPosition = PlayerTransform.anchoredPosition;
        moveTime = time;
    }

    public void RetrieveMoves(int count)
    {
        // Subtracts count from MovesCurrent; a negative count adds moves.
        Parametrs.AddParametr(UnitParametrs.MovesCurrent, -count);
    }


    private void PosUpdate()
    {
        if (isMoving)
        {
            // Unity's Lerp clamps t to 0..1, so on the tick where timer passes moveTime the
            // transform lands exactly on the target, and the following tick clears isMoving.
            // Example: with moveTime 0.5, timer 0.25 puts the transform halfway.
            if (timer < moveTime)
            {
                timer += Time.deltaTime;
                PlayerTransform.anchoredPosition = Vector2.Lerp(startPosition, targetPosition, timer / moveTime);
            }
            else
            {
                isMoving = false;
            }
        }
    }
    #endregion


    #region EQUIP
    public void AddDefaultWeapon()
    {
        var havePossibleEquip = false;
        var alreadyGiven = true;
        // Reads the inventory of the map controller's Player, which need not be this instance.
        var ePlayerEquipments = EventMapController.Instance.Player.Items.GetEquipments();

        for (int i = 0; i < ePlayerEquipments.Count; i++)
        {
            var item = ePlayerEquipments[i];

            // Only rechargeable items count. An effect qualifies when it is not self-targeted and
            // either lowers HpCurrent or touches one of the four damage stats.
            if (item.Rechargable)
            {
                for (int j = 0; j < item.GetActiveEffects().Count; j++)
                {
                    var effect = item.GetActiveEffects()[j];
                    if (!effect.IsSelf)
                    {
                        if ((effect.StatID == UnitParametrs.HpCurrent && effect.Delta < 0) ||
                            (effect.StatID == UnitParametrs.Damage
                            || effect.StatID == UnitParametrs.DamageArmor
                            || effect.StatID == UnitParametrs.DamageShield
                            || effect.StatID == UnitParametrs.DamageNeutral))
                        {
                            havePossibleEquip = true;
                            // Any qualifying item other than the default weapon marks the fallback
                            // as no longer needed.
                            if (item.GetId() != EventMapController.Instance.GlobalGameSettings.DefaultWeapon)
                            {
                                alreadyGiven = false;
                            }
                        }
                    }
                }
            }
        }
        if (_defaultWeapon == null)
        {
            _defaultWeapon = DataBaseManager.GetElement(EventMapController.Instance.GlobalGameSettings.DefaultWeapon, DataType.Equipment, false) as Equipment;
        }
        // With no attacking item at all, the default weapon is granted. If only the default weapon
        // qualified, alreadyGiven stays true and nothing changes.
        if (!havePossibleEquip)
        {
            EventMapController.Instance.Player.Items.AddEquipment(new ItemData(_defaultWeapon));
        }
        else
        {
            if (!alreadyGiven)
            {
                EventMapController.Instance.Player.Items.RemoveEquipment(new ItemData(_defaultWeapon));
            }
        }
    }
    #endregion

    public void SetSpeed(float speed)
    {
        CurrentSpeed = speed;
    }

    #region BATTLE
    public bool MyStep { get; set; }

    public void OnStartStep()
    {
        Parametrs.UpdateParametrs();

        // A stunned player loses the turn at once; otherwise this method returns without ending
        // the step.
        if (Parametrs.GetParametr(UnitParametrs.StunTime) > 0)
        {
            DialogController.Instance.DialogHud.battleController.OnEndStep();
        }
    }

    public bool IsStunned()
    {
        return Parametrs.GetParametr(UnitParametrs.StunTime) > 1;
    }

    public bool IsPlayer()
    {
        return true;
    }

    public List<Equipment> GetEquipments()
    {
        return Items.GetEquipments();
    }

    public string GetHp()
    {
        float max = Parametrs.GetParametr(UnitParametrs.HpMax);
        float cur = Parametrs.GetParametr(UnitParametrs.HpCurrent);

        return cur + "/" + max;
    }
    /// <summary>
    /// HpCurrent divided by HpMax; for example, 30 of 120 gives 0.25.
    /// </summary>
    public float GetHpPercent()
    {
        float max = Parametrs.GetParametr(UnitParametrs.HpMax);
        float cur = Parametrs.GetParametr(UnitParametrs.HpCurrent);

        return cur / max;
    }
    #endregion
}
