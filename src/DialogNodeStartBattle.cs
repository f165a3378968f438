/*
 * Runs a battle from a dialog and branches on its outcome. On start it makes sure the player holds
 * an attack-capable item, opens the battle window, starts either a configured fight or a
 * random-monster fight, and subscribes to the controller's win and loss events. A win runs
 * OnCompleteNode and continues to Targets[0]. A loss runs OnFailNodeBattle and continues to
 * Targets[1] or leaves for the global map. Both paths tear the battle down the same way and
 * unsubscribe the two handlers.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogNodeStartBattle : DialogNodeBase
{
    /// <summary>
    /// monsterName, enemyPrefab, backgroundPrefab and enemyAvatar go to both StartBattle overloads.
    /// Equipment, MaxHp, Armor, Shield and enemyStrikesFirst are used only when isRandomMonster is
    /// false. monsterEn, isStrong and strongKoeff feed only the random overload, though monsterEn
    /// is also recorded on a win.
    /// </summary>
    public string monsterName;
    public bool isRandomMonster;
    public bool isStrong;
    public float strongKoeff;
    public List<UnlockItemAction> Equipment;
    public bool enemyStrikesFirst;
    public int MaxHp;
    public int Armor;
    public int Shield;

    public string enemyAvatar;
    public string enemyPrefab;
    public string backgroundPrefab;
    public BattleBackEnum battleEn;
    public MonsterVisual monsterEn;
    public DialogNodeStartBattle()
    {
        Type = NodeType.StartBattle;
        Equipment = new List<UnlockItemAction>( 4 );

        enemyStrikesFirst = false;
        MaxHp = 100;
        Armor = 0;
        Shield = 0;
        enemyPrefab = string.Empty;

        enemyAvatar = string.Empty;
    }

    public DialogNodeStartBattle( DialogNodeBase node )
        : base( node )
    {
        Type = NodeType.StartBattle;
        Equipment = new List<UnlockItemAction>( 4 );
        MaxHp = 100;
        Armor = 0;
        Shield = 0;
    }

    public DialogNodeStartBattle( DialogNodeStartBattle node )
        : base( node )
    {
        Type = NodeType.StartBattle;
        // Equipment is copied into a new list, so adding to or removing from the duplicate's list
        // leaves the source's list unchanged.
        Equipment = new List<UnlockItemAction>( node.Equipment );
        MaxHp = node.MaxHp;
        Armor = node.Armor;
        Shield = node.Shield;
        enemyStrikesFirst = node.enemyStrikesFirst;
        enemyAvatar = node.enemyAvatar;
        monsterName = node.monsterName;
        isRandomMonster = node.isRandomMonster;
        isStrong = node.isStrong;
        strongKoeff = node.strongKoeff;
        enemyPrefab = node.enemyPrefab;
        backgroundPrefab = node.backgroundPrefab;
        battleEn = node.battleEn;
        monsterEn = node.monsterEn;
    }

    public override DialogNodeBase Duplicate()
    {
        return new DialogNodeStartBattle( this );
    }

    public override void OnStartNode( Dialog dialog )
    {
        base.OnStartNode( dialog );
        AddDefaultWeapon();
        DialogController.Instance.DialogHud.OpenBattleWindow();
        if ( !isRandomMonster )
            DialogController.Instance.DialogHud.battleController.StartBattle( Equipment, MaxHp,
                Armor,
                Shield, enemyStrikesFirst,
                backgroundPrefab,
                enemyPrefab,
                monsterName,
                enemyAvatar );
        else
        {
            DialogController.Instance.DialogHud.battleController.StartBattle( backgroundPrefab, enemyPrefab, monsterName,
                enemyAvatar, monsterEn, isStrong, strongKoeff );
        }
        // Subscribing adds to the controller's events. Both handlers remove themselves again,
        // otherwise a later battle on the same controller would also call this node.
        DialogController.Instance.DialogHud.battleController.OnPlayerWon += OnCompleteNode;
        DialogController.Instance.DialogHud.battleController.OnPlayerLost += OnFailNodeBattle;

        foreach ( var ind in Targets )
        {
            Debug.Log( "Battle exit ID(start): " + ind );
        }
    }

    /// <summary>
    /// Only unlimited-use items (MaxUses 0) count as weapons here, and only effects aimed at the
    /// opponent count: a negative HpCurrent delta or any of the four damage stats. If no equipped
    /// item qualifies, the configured default weapon is loaded from the database and added to the
    /// player's equipment.
    /// </summary>
    private void AddDefaultWeapon()
    {
        bool canAttackByEquipment = false;
        var itemList = EventMapController.Instance.Player.Items.GetEquipments();
        foreach ( var it in itemList )
        {
            if ( it.MaxUses == 0 )
            {
                foreach ( var ef in it.GetActiveEffects() )
                {
                    if ( !ef.IsSelf )
                    {
                        if ( ( ef.StatID == UnitParametrs.HpCurrent && ef.Delta < 0 ) || ef.StatID == UnitParametrs.Damage || ef.StatID == UnitParametrs.DamageArmor
                        || ef.StatID == UnitParametrs.DamageShield || ef.StatID == UnitParametrs.DamageNeutral )
                        {
                            canAttackByEquipment = true;
                            break;
                        }
                    }
                }
            }
        }

        if ( !canAttackByEquipment )
        {
            var defaultWeapon = DataBaseManager.GetElement( EventMapController.Instance.GlobalGameSettings.DefaultWeapon, DataType.Equipment, false ) as Equipment;
            EventMapController.Instance.Player.Items.AddEquipment( new ItemData( defaultWeapon ) );
        }
    }

    /// <summary>
    /// Removes every equipped item whose External_id equals the default weapon id, whether
    /// AddDefaultWeapon added it or not. It runs after both a win and a loss.
    /// </summary>
    private void RemoveDefaultWeapon()
    {
        var itemList = EventMapController.Instance.Player.Items.GetEquipments();
        foreach ( var it in itemList )
        {
            if ( it.External_id == EventMapController.Instance.GlobalGameSettings.DefaultWeapon )
            {
                EventMapController.Instance.Player.Items.RemoveEquipment( new ItemData( it ) );
            }
        }
    }

    /// <summary>
    /// On a win, the defeat of monsterEn is recorded before the shared teardown, and then the
    /// dialog continues at Targets[0].
    /// </summary>
    public override void OnCompleteNode()
    {
        base.OnCompleteNode();
        SaveController.Instance.CurrentInfo.achievementStats.AddDefeatedEnemy( monsterEn );
        foreach ( var ind in Targets )
        {
            Debug.Log( "Battle exit ID(complete): " + ind );
        }
        EventMapController.Instance.BattleUnits = new List<BattleUnitInterface>( 4 );
        EventMapController.Instance.Player.Parametrs.OnUnitDead = null;
        DialogController.Instance.DialogHud.answerPanel.ClearAnswers();
        DialogController.Instance.DialogHud.answerPanel.ResetStartPos();
        DialogController.Instance.DialogHud.battleController.EndFight();
        DialogController.Instance.DialogHud.CloseBattleWindow();
        DialogController.Instance.CurrentDialog.SetNextNode( Targets[0] );
        RemoveDefaultWeapon();
        DialogController.Instance.DialogHud.battleController.OnPlayerWon -= OnCompleteNode;
        DialogController.Instance.DialogHud.battleController.OnPlayerLost -= OnFailNodeBattle;
    }

    /// <summary>
    /// On a loss, the teardown is the same as for a win, but without base.OnCompleteNode or the
    /// achievement record. Targets[1] is the loss branch. When there is no second target, or it
    /// names no node in the current dialog, the save is marked isNewLine and the loading scene
    /// opens with the global map as its destination.
    /// </summary>
    public void OnFailNodeBattle()
    {
        foreach ( var ind in Targets )
        {
            Debug.Log( "Battle exit ID(fail): " + ind );
        }
        EventMapController.Instance.BattleUnits = new List<BattleUnitInterface>( 4 );
        EventMapController.Instance.Player.Parametrs.OnUnitDead = null;
        DialogController.Instance.DialogHud.answerPanel.ClearAnswers();
        DialogController.Instance.DialogHud.answerPanel.ResetStartPos();
        DialogController.Instance.DialogHud.battleController.EndFight();
        DialogController.Instance.DialogHud.CloseBattleWindow();
        RemoveDefaultWeapon();
        DialogController.Instance.DialogHud.battleController.OnPlayerWon -= OnCompleteNode;
        DialogController.Instance.DialogHud.battleController.OnPlayerLost -= OnFailNodeBattle;
        if ( Targets.Count >= 2 )
        {
            if ( DialogController.Instance.CurrentDialog.FindNode( Targets[1] ) != null )
            {
                DialogController.Instance.CurrentDialog.SetNextNode( Targets[1] );
            }
            else
            {
                SaveController.Instance.CurrentInfo.isNewLine = true;
                SceneController.Instance.sceneToLoad = SceneToLoad.globalMap;
                UnityEngine.SceneManagement.SceneManager.LoadScene( "LoadingScene" );
            }
        }
        else
        {
            SaveController.Instance.CurrentInfo.isNewLine = true;
            SceneController.Instance.sceneToLoad = SceneToLoad.globalMap;
            UnityEngine.SceneManagement.SceneManager.LoadScene( "LoadingScene" );
        }
    }
}
