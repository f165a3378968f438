/*
 * Holds an item with effects, uses and a cooldown. Its charge is _currentUses, which the increment
 * and decrement methods keep between 0 and MaxUses; they call onChargeChanged only when the value
 * moves, while a reset always calls it. A MaxUses of 0 or less means unlimited use. SetCount also
 * tracks how many items of a rechargeable stack are fully charged, and OnUpdate counts the
 * cooldown down each frame for GetReload.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Equipment : Item
{
    public int Cooldown;
    public int ResourceCostID;
    public int MaxUses;
    public bool Rechargable;
    public EquipmentType EquipType;

    public string EffectPath;
    public string IconPath;
    public string graphicsPath;

    public int chargeResourceID;
    public int chargeResourceCost;
    public OnChargeChanged onChargeChanged;

    private List<ActiveEffect> _activeEffects;
    private float _currentCooldown;
    private int _currentUses;
    private int fullyChargedItems;

    public Equipment()
    {
        Type = ItemType.Equipment;
        _currentCooldown = 0;
        _activeEffects = new List<ActiveEffect>( 4 );
        _currentUses = 0;
    }

    public Equipment( Item item )
        : base( item )
    {
        Type = ItemType.Equipment;
        _currentCooldown = 0;
        _activeEffects = new List<ActiveEffect>( 4 );
        _currentUses = 0;
    }

    public Equipment( Equipment item )
        : base( item )
    {
        Type = ItemType.Equipment;
        _currentCooldown = item._currentCooldown;
        _activeEffects = item._activeEffects;
        // A copy starts fully charged at the source's MaxUses rather than with the source's
        // current charge.
        _currentUses = item.MaxUses;
    }

    public int GetChargeLevel()
    {
        return _currentUses;
    }

    public int GetFullyChargedCount()
    {
        return fullyChargedItems;
    }

    /// <summary>
    /// Returns true when any effect damages: a negative HpCurrent change aimed at another unit, or
    /// any of the four damage stats whether aimed at self or not.
    /// </summary>
    public bool IsAttackEquipment()
    {
        foreach ( var el in _activeEffects )
        {
            if ( ( el.StatID == UnitParametrs.HpCurrent && el.Delta < 0 && !el.IsSelf ) ||
                 el.StatID == UnitParametrs.Damage || el.StatID == UnitParametrs.DamageNeutral || el.StatID == UnitParametrs.DamageArmor ||
                 el.StatID == UnitParametrs.DamageShield )
                return true;
        }
        return false;
    }

    public void DecreaseFullyChargedCount()
    {
        if ( fullyChargedItems > 0 ) fullyChargedItems--;
    }

    public void SetCurrentUses( int u )
    {
        _currentUses = u;
    }

    public List<ActiveEffect> GetActiveEffects()
    {
        return _activeEffects;
    }

    public void AddActiveEffect( ActiveEffect ef )
    {
        _activeEffects.Add( ef );
    }

    /// <summary>
    /// Reorders effects into four groups and keeps input order within each group: certain (Chance
    /// 100 or more) lasting one turn or less, certain lasting longer, chance-based short, and
    /// chance-based lasting. For input [A chance 50, B chance 100 duration 3, C chance 100], the
    /// list gains C, B, A.
    /// </summary>
    public void AddActiveEffects( ActiveEffect[] effects )
    {
        var immidiateEffects = new List<ActiveEffect>();
        var immidiateDuratedEffects = new List<ActiveEffect>();
        var chanceEffects = new List<ActiveEffect>();
        var chanceDuratedEffects = new List<ActiveEffect>();
        foreach ( var it in effects )
        {
            if ( it.Chance >= 100 )
            {
                if ( it.Duration > 1 )
                {
                    immidiateDuratedEffects.Add( it );
                }
                else
                    immidiateEffects.Add( it );
            }
            else
            {
                if ( it.Duration > 1 )
                {
                    chanceDuratedEffects.Add( it );
                }
                else
                    chanceEffects.Add( it );
            }
        }

        _activeEffects.AddRange( immidiateEffects );
        _activeEffects.AddRange( immidiateDuratedEffects );
        _activeEffects.AddRange( chanceEffects );
        _activeEffects.AddRange( chanceDuratedEffects );
    }

    public void IncreaseChargeLevel()
    {
        if ( _currentUses < MaxUses )
        {
            _currentUses++;
            if ( onChargeChanged != null ) onChargeChanged();
        }
    }

    /// <summary>
    /// Unlimited items (MaxUses 0 or below) report 1 whatever their charge.
    /// </summary>
    public int GetUseCount()
    {
        if ( MaxUses <= 0 ) return 1;
        return _currentUses;
    }

    public void ResetUsesCount()
    {
        _currentUses = MaxUses;
        if ( onChargeChanged != null ) onChargeChanged();
    }

    public void DecrementCurrentUses()
    {
        if ( _currentUses > 0 )
        {
            _currentUses--;
            if ( onChargeChanged != null ) onChargeChanged();
        }
    }

    public override void OnLoad()
    {
        _currentUses = MaxUses;
    }

    /// <summary>
    /// For a rechargeable stack of 3, fullyChargedItems becomes 2; DecreaseFullyChargedCount lowers
    /// it but never below 0.
    /// </summary>
    public override void SetCount( int count )
    {
        _count = count;
        if ( Rechargable )
        {
            fullyChargedItems = GetCount() - 1;
        }
    }

    /// <summary>
    /// The countdown stops once the value is below zero, so it ends slightly negative rather than
    /// at 0.
    /// </summary>
    public override void OnUpdate()
    {
        if ( _currentCooldown < 0 )
        {
            return;
        }

        _currentCooldown -= Time.deltaTime;
    }

    /// <summary>
    /// Gives the fraction of the cooldown that has passed: with Cooldown 4 and 1 second left, this
    /// is 1 - 1/4 = 0.75.
    /// </summary>
    public float GetReload()
    {
        return 1f - _currentCooldown / ( float ) Cooldown;
    }
}
