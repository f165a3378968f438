/*
 * Declares shared battle types: an animation-event callback, enums for animations, bandit skins
 * and combat effects, and the contract each battle unit exposes for turn handling, equipment,
 * health text and percentage, and its animator.
 */
using System.Collections.Generic;

public delegate void AnimEvent();

public enum AnimationType
{
    attack,
    Attack2,
    Attack3,
    idle,
    damage,
    activate,
    death,
    throw_bombs,
    shot,
    shot_2,
    attack_hand,

    none,
}

public enum BanditSkin{
	orange,
	red,
	green
}

public enum EffectAnimation { None, Fire, Corrosion, Shock, Neutral, FireCorrosion, FireShock, ShockCorrosion,FireShockCorrosion,Heal,Armor,Shield }

public interface BattleUnitInterface { 
    bool MyStep { get; set; }
    void OnStartStep();
    bool IsPlayer();
    List<Equipment> GetEquipments();
	string GetHp();
	float GetHpPercent();
	AnimatorController Animator {get;set;}
}
