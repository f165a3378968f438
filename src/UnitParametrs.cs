/// <summary>
/// Fifteen unit stat keys numbered from zero, plus two parameterless unit-death and battle-end
/// callbacks.
/// </summary>
public enum UnitParametrs{ HpMax, HpCurrent, Damage, Armor, WeightMax, WeightCurrent, MovesMax, MovesCurrent, ScramMax, ScramCurrent, StunTime, Shield, DamageArmor, DamageShield, DamageNeutral }


public delegate void OnUnitDeadEvent();

public delegate void OnBattleEnded();
