/// <summary>
/// Declares shared enums for backgrounds, base upgrades, crafting, data records, equipment,
/// inventory, interface panels, journey characters, languages, lobby objects and monster pools,
/// plus the IDataBase record contract. BackType numbers its members from 1, so default(BackType),
/// which is 0, matches no named member.
/// </summary>
public enum BackType { desert=1, cave=2 };
public enum BackgroundSlide { slidingLeft, slidingRight, SlidingMiddle };



public enum BaseImprovementType { MaxKnowledge, MaxWorkersCount, MaxScrap }
public enum BattleBackEnum
{
    DarkDesert,
    Desert,
    Dream,
    Final,
    FinalCave,
    FireCave,
    Oasis,
    Spaceship,
    SpaceStation,
    Station,
    Temple,
    ToxicDesert,
    Virtual,
    Virtual_des
}
/// <summary>
/// NONE is set to 0 explicitly, so the default value of this enum means no reward; the others
/// follow as 1, 2 and 3.
/// </summary>
public enum CharacterReward { NONE = 0, RESOLVE, INSIGHT, GOODWILL }
public enum ConfirmType { NewGame, Exit}

public enum CraftState
{
    active,
    lackResources,
    stopped
}

/// <summary>
/// Members take implicit values 0 to 11 in declaration order, so inserting one in the middle shifts
/// the number of every member after it.
/// </summary>
public enum DataType
{
    Equipment,
    Resources,
    PassiveEffect,
    Gear,
    Program,
    Reciepe,
    ActiveEffect,
    ReciepeElement,
    Dialog,
    BaseImprovement,
    Cases,
    InteractiveObject
}

public enum DialogNodeState { None, New, Updated, Any }

public enum EquipmentType
{
    staff,
    pistol,
    grenade,
    heal,
    rifle,
    fisting
}
public enum FilterState
{
    weapon,
    nade,
    consum,
    gadget,
    technology
}


public enum GameEventType { Base, Save, DialogEvent }

/// <summary>
/// Common contract for data records: an id, a name, a description and an icon path, plus
/// ChangeType, which returns another IDataBase.
/// </summary>
public interface IDataBase
{
    int GetId();
    string GetName();
    string GetDescription();
    IDataBase ChangeType();
    string GetIconPath();
}

public enum InterfaceType
{
    playerBar,
    enemyBar,
    inventory,
    resInventory,
    battleEquip,
    dialog,
    charStats,
    homeButton,
    backgroundBlocker
}

/// <summary>
/// Mirrors the first four FilterState members in the same order, but its fifth member is resource
/// where FilterState has technology.
/// </summary>
public enum InventoryCellType{ 
	weapon,
    nade,
    consum,
    gadget,
    resource
}


public enum InventoryTab { equipTab, resourceTab }
public enum JourneyCharacter
{
    biker,
    walker,
    spaceship,
    walkerStone,
    capsule
}
/// <summary>
/// N is the first member and so has value 0, which makes it the default for an unset field.
/// </summary>
public enum LanguageCode { N, EN, RU, IT }
/// <summary>
/// Numbered explicitly from 1 to 5, so 0 names no lobby object.
/// </summary>
public enum LobbyObjects
{
    bike=1,
    generator = 2,
    workbench = 3,
    pile=4,
    droid=5
}
public enum MonsterPoolPrefabs { bandits, indians , robot, shrimps, other }
