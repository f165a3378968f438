/*
 * Runs a turn-based fight between the player and one enemy on top of the journey scene. Either
 * StartBattle overload hides the world, spawns the enemy model and background, and builds
 * equipment buttons for both sides. It hooks both units' death events and calls BeginFight after a
 * short delay. Each turn, OnStartStep ticks effects and cooldowns for the side to move, and an
 * item use goes through OnEquipmentUse. There animator events lead to the hit handlers and then to
 * OnEndStep, which hands the turn over. A death starts the fading win or loss screen driven by
 * Update, and EndFight removes every battle object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleController : MonoBehaviour
{

    [HideInInspector]
    public List<EquipElement> PlayerEquipments = new List<EquipElement>(4);
    [HideInInspector]
    public Player player;
    /// <summary>
    /// Pool prefabs picked by GetMonsterPool, which reads indices 0 to 4, so at least five entries
    /// are expected.
    /// </summary>
    public GameObject[] monsterPoolPrefabs;
    public Button enemyAdviceButton;
    public AnimatorController playerAnimator;
    public WeaponAttacher weaponAttacher;
    [HideInInspector]
    public Npc enemy;
    public AnimatorController enemyAnimator;
    public GameObject continueButton;
    public Transform CharRoot;
    public Transform backgroundHolder;
    public BattleBackground backParallax;
    /// <summary>
    /// Background instance created from backPath, later destroyed by EndFight.
    /// </summary>
    GameObject back;
    public GameObject EquipRef;
    public GameObject shockEffectPrefab;
    public GameObject corrosEffectPrefab;
    public GameObject fireEffectPrefab;
    public GameObject stunEffectPrefab;
    public GameObject healEffectPrefab;
    public GameObject stunVisualEffect;
    public Transform playerStunEffectSpot;
    public Transform enemyStunEffectSpot;
    
    public Transform PlayerEquipRoot;
    public Transform EnemuEquipRoot;
    [HideInInspector]
    public List<ActiveEffectElement> playerEffects = new List<ActiveEffectElement>();
    [HideInInspector]
    public List<EquipElement> EnemyEquipments = new List<EquipElement>(4);
    [HideInInspector]
    public List<ActiveEffectElement> enemyEffects = new List<ActiveEffectElement>();
    public Text monsterName;

    /// <summary>
    /// Sorting orders swapped in OnStartStep so the character whose turn it is draws over the other
    /// one.
    /// </summary>
    public int activeCharSortingLayer;
    public int passiveCharSortingLayer;
    public Transform playerEffectRoot;
    public Transform PlayerSpriteAnchor;
    public EffectAnimator playerEffectAnimator;

    public Transform enemyEffectRoot;
    public Transform EnemuSpriteAnchor;
    public EffectAnimator enemyEffectAnimator;

    public Image enemyAvatar;
    public GameObject advicePrefab;
    public Image NpcHp;
    public Text NpcHpLabel;
    public GameObject NpcArmorIcon;
    public Text NpcArmorLabel;
    public GameObject NpcShieldIcon;
    public Text NpcShieldLabel;

    public DamagePopup playerMessage;
    public DamagePopup enemyMessage;

    /// <summary>
    /// Result callbacks, run by ThrowVictory and CallBattleFail.
    /// </summary>
    public OnBattleEnded OnPlayerWon;
    public OnBattleEnded OnPlayerLost;

    /// <summary>
    /// Whose turn it is. BeginFight sets it and OnEndStep flips it; AddActiveEffect and
    /// UpdateActiveEffects also read it to decide which side is acting.
    /// </summary>
    bool _isPlayerStep = true;

    /// <summary>
    /// Set as soon as either side starts its death animation. OnStartStep and UpdateEquipCooldownsP
    /// check it, so no new turn begins after a death.
    /// </summary>
    bool dead;
    
    bool runningBattle = false;

    public Image youDiedBack;
    public Sprite winSprite;
    public Sprite lostSprite;
    public Text youDiedText;
    public Text victoryText;
    public GameObject youDiedButton;

    public EnemyTooltip enemyTooltip;

    /// <summary>
    /// Flags for the result-screen fade in Update. They are cleared once the two-second fade
    /// finishes, so the fade runs once per result.
    /// </summary>
    bool showingDied = false;
    bool showingVictory = false;

    float youDiedTimer = 0f;

    /// <summary>
    /// Tab index stepped by NextTab and reset to 1 at battle start. It is separate from currentTab,
    /// which SetActiveTab records.
    /// </summary>
    int tabb;

    public InventoryTabs invTabs;

    public bool IsRunningBattle()
    {
        return runningBattle;
    }

    /// <summary>
    /// Copies the enemy's HP, shield and armor into the HUD. Called after every change to enemy
    /// parameters.
    /// </summary>
    void UpdateNpcStatus()
    {
        float hp = enemy.Parametrs.GetParametr(UnitParametrs.HpCurrent);
        // Overkill can push HP below zero; the label and bar show it as zero.
        if (hp < 0)
        {
            hp = 0;
        }
        float maxHp = enemy.Parametrs.GetParametr(UnitParametrs.HpMax);
        NpcHpLabel.text = hp + "/" + maxHp;
        // The fill runs from 0.15 at zero HP to 1 at full, so an empty bar still shows a sliver.
        // For example, 50 of 100 HP gives Lerp(0.15, 1, 0.5) = 0.575.
        NpcHp.fillAmount = Mathf.Lerp(0.15f, 1f, hp / maxHp);


        float shield = enemy.Parametrs.GetParametr(UnitParametrs.Shield);
        NpcShieldLabel.text = shield.ToString();
        // The shield icon appears only for a positive value, while the label always shows the
        // number.
        if (shield > 0)
        {
            NpcShieldIcon.SetActive(true);
        }
        else
        {
            NpcShieldIcon.SetActive(false);
        }

        float armor = enemy.Parametrs.GetParametr(UnitParametrs.Armor);
        NpcArmorLabel.text = armor.ToString();
        // Same rule as shield: the icon is visible only when armor is above zero.
        if (armor > 0)
        {
            NpcArmorIcon.SetActive(true);
        }
        else
        {
            NpcArmorIcon.SetActive(false);
        }
    }

    public void ShowWeaponAdvice()
    {
        GameObject advice = Instantiate(advicePrefab);
        // Assigning parent keeps the world transform, so scale is reset to one straight
        // afterwards.
        advice.transform.parent = enemyMessage.gameObject.transform;
        advice.transform.localScale = Vector3.one;
        advice.GetComponent<AdvicePopup>().SetupNewAdvice(Language.Get("advice_attack_mob"));
    }

    /// <summary>
    /// The pool object is only needed for GenerateMonster, so it is removed 0.3 seconds later.
    /// </summary>
    IEnumerator DestroyMobPool(GameObject pool)
    {
        yield return new WaitForSeconds(0.3f);
        Destroy(pool);
    }

    /// <summary>
    /// Maps an enemy visual to its pool prefab; several visuals share one pool. Visuals not listed
    /// get null.
    /// </summary>
    GameObject GetMonsterPool(MonsterVisual vis)
    {
        switch (vis)
        {
            // МОБ 1 - бандиты
            case MonsterVisual.Bandit_Tutorial:
            case MonsterVisual.BanditGreen:
            case MonsterVisual.BanditOrange:
            case MonsterVisual.BanditRed:
                return monsterPoolPrefabs[0];

            case MonsterVisual.BossEnemy:
                return monsterPoolPrefabs[4];

            // МОБ 2 - индейцы
            case MonsterVisual.indians:
                return monsterPoolPrefabs[1];

            // МОБ 3 - роботы
            case MonsterVisual.Robot:
                return monsterPoolPrefabs[2];

            // МОБ 4 - креветки
            case MonsterVisual.Shrimp:
            case MonsterVisual.ShrimpDream:
            case MonsterVisual.ShrimpToxic:
                return monsterPoolPrefabs[3];
        }
        return null;
    }

    /// <summary>
    /// Random variant. A pool object rolls the enemy's equipment, HP, armor, shield, first strike
    /// and name, and the rest of the setup matches the manual overload.
    /// </summary>
    public void StartBattle(string backPath, string enemyPath, string _mobName, string _enemyAvatar, MonsterVisual visual, bool isStrong, float strKoef)
    {
        Debug.Log("-- START BATTLE RANDOM FUNC");
        tabb = 1;

        EventMapController.Instance.PlacePlayerParamsForBattle();

        // random
        List<UnlockItemAction> equipments = new List<UnlockItemAction>();
        // Filled by GenerateMonster through ref parameters; the zero and empty values are only
        // starting values.
        int HP = 0;
        int armor = 0;
        int shield = 0;
        bool strikesFirst = false;
        string resultMobName = string.Empty;

        GameObject pool = Instantiate(GetMonsterPool(visual));

        // isStrong and strKoef are passed straight through to the pool's generator.
        pool.GetComponent<MonsterPool>().GenerateMonster(
			ref equipments, ref HP, ref armor, ref shield, ref strikesFirst,
			ref resultMobName, isStrong, strKoef);

		// random over


		StartCoroutine(DestroyMobPool(pool));

		// Reset so OnStartStep runs again after a previous battle ended in a death.
		dead = false;
		playerMessage.isPlayer = true;
		enemyMessage.isPlayer = false;

		EventMapController.Instance.scrollerArea.SetActive(false);
		enemyAdviceButton.gameObject.SetActive(true);
		continueButton.SetActive(false);

		// The player is re-read from EventMapController each battle and flagged as in battle until
		// EndFight clears it.
		player = EventMapController.Instance.Player;
		player.SetInBattle(true);
		runningBattle = true;


		//handle enemy avatar
		if (!string.IsNullOrEmpty(_enemyAvatar))
		{
			// The avatar is replaced only when a path is given; otherwise the previous sprite
			// stays.
			enemyAvatar.sprite = Resources.Load<Sprite>(_enemyAvatar);
		}
		EventMapController.Instance.musicPlayer.CrossfadeToBattle();
		// A non-empty caller name wins over the generated one.
		enemyTooltip.SetupEnemyTooltip(string.IsNullOrEmpty(_mobName) ? resultMobName : _mobName, 
			HP, armor, shield, equipments);
		// An empty enemyPath falls back to a fixed prefab path.
		string prefabpath = string.IsNullOrEmpty(enemyPath) ? "EnemyPrefabs/Shrimp4.0" : enemyPath;
		
		GameObject enemyPrefab = Instantiate(
			Resources.Load(prefabpath, typeof(GameObject))) as GameObject;

		enemyAnimator = enemyPrefab.GetComponent<AnimatorController>();
		enemyPrefab.transform.parent = EnemuSpriteAnchor;
		// Scale 180 and zero offset under the anchor. The layer is copied from the world parallax
		// so the model renders with it.
		enemyPrefab.transform.localScale = new Vector3(180, 180, 180);
		enemyPrefab.transform.localPosition = new Vector3(0, 0, 0);
		enemyPrefab.layer = EventMapController.Instance.parallax.gameObject.layer;

		playerAnimator.isPlayer = true;
		playerAnimator.PushAnimation(AnimationType.idle);

        enemyAnimator.isPlayer = false;
        // The map-side player object is hidden during battle; EndFight shows it again.
        player.PlayerTransform.gameObject.SetActive(false);

        // The background is loaded only for a non-empty path. BattleBackground is optional and,
        // when present, gets CharRoot so OnEquipmentUse can slide it.
        if (!string.IsNullOrEmpty(backPath))
        {
            back = Instantiate(Resources.Load(backPath, typeof(GameObject))) as GameObject;
            back.transform.SetParent(backgroundHolder);
            back.transform.localPosition = Vector3.zero;
            back.transform.localScale = new Vector3(1, 1, 1);
            backParallax = back.GetComponent<BattleBackground>();
            if (backParallax != null)
            {
                backParallax.SetCharRoot(CharRoot);
            }
        }
		// A fresh Npc each battle, aimed at the player's parameters so its effects land on the
		// player.
		enemy = new Npc();

		enemy.OnLoad(HP, armor, shield, this);
		enemy.Parametrs.Target = player.Parametrs;
		enemy.Animator = EnemuSpriteAnchor.GetComponent<AnimatorController>();

        // Icons left from an earlier battle are destroyed before any new effect is added.
        foreach (ActiveEffectElement e in playerEffects)
        {
            if (e.visualToDestroy != null)
            {
                Destroy(e.visualToDestroy);
            }
            Destroy(e.gameObject);
        }
        playerEffects.Clear();


		foreach (ActiveEffectElement e in enemyEffects)
		{
			if (e.visualToDestroy != null)
			{
				Destroy(e.visualToDestroy);
			}
			Destroy(e.gameObject);
		}
		enemyEffects.Clear();

		// Enemy items first, then every player item of type Equipment. AddPlayerEquipment skips
		// items with no uses left.
		foreach (UnlockItemAction enEQ in equipments)
		{
			AddEnemyEquipment(enEQ);
		}

		foreach (Item item in player.Items.PlayerEquipments)
		{
			if (item.Type == Item.ItemType.Equipment)
			{
				AddPlayerEquipment(item as Equipment);
			}
		}
		// START FIGHT
        StartCoroutine(BindWeaponKeys());
		// Both handlers are removed again by RunPlayerWon and RunPlayerLost, so whichever death
		// comes first disables the other outcome.
		enemy.Parametrs.OnUnitDead += RunPlayerWon;
		player.Parametrs.OnUnitDead += RunPlayerLost;
		// Both units are recalculated before the HUD refresh so the first frame shows correct
		// values.
		enemy.Parametrs.UpdateParametrs(true);
		player.Parametrs.UpdateParametrs(true);

		UpdateNpcStatus();
		EventMapController.Instance.UpdateParametrs(true);

		// The world parallax stays hidden for the whole battle; EndFight turns it back on.
		EventMapController.Instance.parallax.gameObject.SetActive(false);

		// Started one coroutine step later so the equipment and key bindings are in place first.
		StartCoroutine(StartBattleCoroutine(strikesFirst));
	}

	/// <summary>
	/// Manual variant: the caller supplies enemy stats, equipment and the first-strike flag, and
	/// _mobName goes to the tooltip unchanged. Otherwise the setup follows the random overload.
	/// </summary>
	public void StartBattle(List<UnlockItemAction> _enemyEquip, int enemyHP, int enemyArmor, int enemyShield, bool enemyStrikesFirst,
		string backPath, string enemyPath, string _mobName, string _enemyAvatar)
    {
        Debug.Log("-- START BATTLE MANUAL FUNC");
        EventMapController.Instance.PlacePlayerParamsForBattle();
        dead = false;
        playerMessage.isPlayer = true;
        enemyMessage.isPlayer = false;
        tabb = 1;

        EventMapController.Instance.scrollerArea.SetActive(false);
        enemyAdviceButton.gameObject.SetActive(true);
        continueButton.SetActive(false);
        player = EventMapController.Instance.Player;
        player.SetInBattle(true);
        runningBattle = true;


        //handle enemy avatar
        if (!string.IsNullOrEmpty(_enemyAvatar))
        {
            enemyAvatar.sprite = Resources.Load<Sprite>(_enemyAvatar);
        }

        EventMapController.Instance.musicPlayer.CrossfadeToBattle();

        enemyTooltip.SetupEnemyTooltip(_mobName, enemyHP, enemyArmor, enemyShield, _enemyEquip);

        // Same fallback prefab path as the random overload when enemyPath is empty.
        string prefabpath = string.IsNullOrEmpty(enemyPath) ? "EnemyPrefabs/Shrimp4.0" : enemyPath;
        GameObject enemyPrefab = Instantiate(
            Resources.Load(prefabpath,typeof(GameObject))) as GameObject;
        enemyAnimator = enemyPrefab.GetComponent<AnimatorController>();
        enemyPrefab.transform.parent = EnemuSpriteAnchor;
        enemyPrefab.transform.localScale = new Vector3(180, 180, 180);
        enemyPrefab.transform.localPosition = new Vector3(0, 0, 0);
        enemyPrefab.layer = EventMapController.Instance.parallax.gameObject.layer;


        playerAnimator.isPlayer = true;
        enemyAnimator.isPlayer = false;
        player.PlayerTransform.gameObject.SetActive(false);

        if (!string.IsNullOrEmpty(backPath))
        {
            back = Instantiate(Resources.Load(backPath, typeof(GameObject))) as GameObject;
            back.transform.SetParent(backgroundHolder);
            back.transform.localPosition = Vector3.zero;
            back.transform.localScale = new Vector3(1, 1, 1);
            backParallax = back.GetComponent<BattleBackground>();
            if (backParallax != null)
            {
                backParallax.SetCharRoot(CharRoot);
            }
        }
        // Fresh Npc aimed at the player's parameters, as in the random overload.
        enemy = new Npc();
        enemy.OnLoad(enemyHP, enemyArmor, enemyShield, this);
        enemy.Parametrs.Target = player.Parametrs;
        enemy.Animator = EnemuSpriteAnchor.GetComponent<AnimatorController>();
        foreach (ActiveEffectElement e in playerEffects)
        {
            if (e.visualToDestroy != null)
            {
                Destroy(e.visualToDestroy);
            }
            Destroy(e.gameObject);
        }
        playerEffects.Clear();


        foreach (ActiveEffectElement e in enemyEffects)
        {
            if (e.visualToDestroy != null)
            {
                Destroy(e.visualToDestroy);
            }
            Destroy(e.gameObject);
        }
        enemyEffects.Clear();


        foreach (UnlockItemAction enEQ in _enemyEquip)
        {
            AddEnemyEquipment(enEQ);
        }

        foreach (Item item in player.Items.PlayerEquipments)
        {
            if (item.Type == Item.ItemType.Equipment)
            {
                AddPlayerEquipment(item as Equipment);
            }
        }

        StartCoroutine(BindWeaponKeys());
        // Each death handler unsubscribes both, so only the first death decides the battle.
        enemy.Parametrs.OnUnitDead += RunPlayerWon;
        player.Parametrs.OnUnitDead += RunPlayerLost;
        enemy.Parametrs.UpdateParametrs(true);
        player.Parametrs.UpdateParametrs(true);

        UpdateNpcStatus();
        EventMapController.Instance.UpdateParametrs(true);
        EventMapController.Instance.parallax.gameObject.SetActive(false);

        StartCoroutine(StartBattleCoroutine(enemyStrikesFirst));
    }

    /// <summary>
    /// Waits 0.1 seconds before the first turn.
    /// </summary>
    IEnumerator StartBattleCoroutine(bool enemyStrikesFirst)
    {
        yield return new WaitForSeconds(0.1f);
        BeginFight(enemyStrikesFirst);
    }

    /// <summary>
    /// The Npc gets the unlock action for its own logic, and the visible element is built from the
    /// Equipment record looked up by EquipmentId.
    /// </summary>
    void AddEnemyEquipment(UnlockItemAction enEQ)
    {
        enemy.AddEquip(enEQ);
        Equipment eq = DataBaseManager.GetElement(enEQ.EquipmentId, DataType.Equipment, false) as Equipment;
        EnemyEquipments.Add(AddEquipmentElement(eq, false));
    }

    /// <summary>
    /// Cycles 1 to tabCount. With three tabs: 3 becomes 4, which wraps to 1.
    /// </summary>
    public void NextTab()
    {
        tabb += 1;

        if(tabb > tabCount)
           tabb = 1;

        SetActiveTab(tabb);
    }

    void AddPlayerEquipment(Equipment eq)
    {
        Debug.Log("---- Adding battle equipment ----");
        Debug.Log("Name: " + eq.GetName() + "  Uses=" + eq.GetUseCount() + "/" + eq.MaxUses + "  Rechargable=" + eq.Rechargable);
        // Only items with remaining uses get a button, so a used-up item never appears in battle.
        if (eq.GetUseCount() > 0)
         {
            PlayerEquipments.Add(AddEquipmentElement(eq, true));
         }

    }

    /// <summary>
    /// Queues at most one animation for the player. Each effect sets one flag by StatID, with the
    /// first matching test winning. Heal HP beats armor, armor beats shield, shield beats neutral
    /// damage, and then damage combinations follow. For example, Damage plus DamageShield gives
    /// FireShock, all three damage kinds give FireShockCorrosion, and HpCurrent plus Damage gives
    /// only Heal.
    /// </summary>
    void SetPlayerEffect(List<ActiveEffect> effects)
    {
        bool dmgFire = false;
        bool dmgShield = false;
        bool dmgCorros = false;
        bool dmgNeutr = false;
        bool healHp = false;
        bool healArmour = false;
        bool healShield = false;
        foreach (ActiveEffect e in effects)
        {
            if (e.StatID == UnitParametrs.HpCurrent)
            {
                healHp = true;
            }
            else
                if (e.StatID == UnitParametrs.Armor)
                {
                    healArmour = true;
                }
                else
                    if (e.StatID == UnitParametrs.Shield)
                    {
                        healShield = true;
                    }
                    else
                        if (e.StatID == UnitParametrs.DamageNeutral)
                        {
                            dmgNeutr = true;
                        }
                        else
                            if (e.StatID == UnitParametrs.Damage)
                            {
                                dmgFire = true;
                            }
                            else
                                if (e.StatID == UnitParametrs.DamageArmor)
                                {
                                    dmgCorros = true;
                                }
                                else
                                    if (e.StatID == UnitParametrs.DamageShield)
                                    {
                                        dmgShield = true;
                                    }

        }

        // A single animation is picked; the damage flags matter only when no restore or neutral
        // flag is set.
        if (healHp)
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.Heal);
        }
        else if (healArmour)
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.Armor);
        }
        else if (healShield)
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.Shield);
        }
        else if (dmgNeutr)
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.Neutral);
        }
         //fire shield corros
        else if (dmgFire && dmgCorros && dmgShield)
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.FireShockCorrosion);
        }
        else if (dmgFire && dmgCorros)
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.FireCorrosion);
        }                                                 
        else if (dmgCorros && dmgShield)                  
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.ShockCorrosion);
        }
        else if (dmgFire && dmgShield)
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.FireShock);
        }
        else if (dmgFire)
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.Fire);
        }   
        else if (dmgCorros)
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.Corrosion);
        }
        else if (dmgShield)
        {
            playerEffectAnimator.AddAnimation(EffectAnimation.Shock);
        }                                          
    }

    /// <summary>
    /// Splits an item's effects by who they land on. Self effects of a player item and non-self
    /// effects of an enemy item go to the player side, which is the same rule AddActiveEffect uses
    /// (IsSelf == isPlayer). Every effect of the item counts here, since no chance roll is made.
    /// The local list hides the field with the same name.
    /// </summary>
    void SetEquipEffect(List<ActiveEffect> effects, bool isPlayer)
    {
        List<ActiveEffect> playerEffects = new List<ActiveEffect>();
        List<ActiveEffect> npcEffects = new List<ActiveEffect>();
        foreach (ActiveEffect e in effects)
        {
            if ((e.IsSelf && isPlayer) || (!e.IsSelf && !isPlayer))
            {
                playerEffects.Add(e);
            }
            else
            {
                npcEffects.Add(e);
            }
        }
        SetEnemyEffect(npcEffects);
        SetPlayerEffect(playerEffects);
    }

    /// <summary>
    /// Enemy counterpart of SetPlayerEffect with the same priority order, queued on
    /// enemyEffectAnimator.
    /// </summary>
    void SetEnemyEffect(List<ActiveEffect> effects)
    {
        bool dmgFire = false;
        bool dmgShield = false;
        bool dmgCorros = false;
        bool dmgNeutr = false;
        bool healHp = false;
        bool healArmor = false;
        bool healShield = false;
        foreach (ActiveEffect e in effects)
        {
            if (e.StatID == UnitParametrs.HpCurrent)
            {
                healHp = true;
            }
            else
                if (e.StatID == UnitParametrs.Armor)
                {
                    healArmor = true;
                }
                else
                    if (e.StatID == UnitParametrs.Shield)
                    {
                        healShield = true;
                    }
                    else
                        if (e.StatID == UnitParametrs.DamageNeutral)
                        {
                            dmgNeutr = true;
                        }
                        else
                            if (e.StatID == UnitParametrs.Damage)
                            {
                                dmgFire = true;
                            }
                            else
                                if (e.StatID == UnitParametrs.DamageArmor)
                                {
                                    dmgCorros = true;
                                }
                                else
                                    if (e.StatID == UnitParametrs.DamageShield)
                                    {
                                        dmgShield = true;
                                    }

        }

        if (healHp)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.Heal);
        }
        else if (healArmor)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.Armor);
        }
        else if (healShield)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.Shield);
        }
        else if (dmgNeutr)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.Neutral);
        }
        //fire shield corros
        else if (dmgFire && dmgCorros && dmgShield)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.FireShockCorrosion);
        }
        else if (dmgFire && dmgCorros)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.FireCorrosion);
        }
        else if (dmgCorros && dmgShield)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.ShockCorrosion);
        }
        else if (dmgFire && dmgShield)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.FireShock);
        }
        else if (dmgFire)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.Fire);
        }
        else if (dmgCorros)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.Corrosion);
        }
        else if (dmgShield)
        {
            enemyEffectAnimator.AddAnimation(EffectAnimation.Shock);
        }
    }


    /// <summary>
    /// Plays whatever SetEquipEffect queued. Called from the hit and effect handlers once the
    /// animation reaches its event.
    /// </summary>
    void PlayPlayerEffect()
    {
        playerEffectAnimator.PlayAnimation();
    }

    void PlayEnemyEffect()
    {
        enemyEffectAnimator.PlayAnimation();
    }


    /// <summary>
    /// Instantiates EquipRef under the side's root with an identity local transform, then lets the
    /// element set itself up from the Equipment.
    /// </summary>
    EquipElement AddEquipmentElement(Equipment equip, bool isPlr)
    {
        GameObject newItem = Instantiate(EquipRef);
        newItem.transform.SetParent(isPlr ? PlayerEquipRoot : EnemuEquipRoot);
        newItem.transform.localPosition = Vector3.zero;
        newItem.transform.localRotation = Quaternion.identity;
        newItem.transform.localScale = Vector3.one;
        EquipElement newEquipment = newItem.GetComponent<EquipElement>();
        if (isPlr)
        {
            // These two player items are moved to the first child slot. That places them on tab 1
            // and gives them key 1 in BindWeaponKeys, which numbers children in order; if both are
            // present, the later one ends up first.
            if (equip.External_id == 38 || equip.External_id == 142)
            {
                newItem.transform.SetAsFirstSibling();
            }
        }
        newEquipment.OnCreate(equip, isPlr, this);
        return newEquipment;
    }

    /// <summary>
    /// Destroys every effect icon and its attached visual on both sides, then empties both lists.
    /// </summary>
    void ClearActiveEffects()
    {
        foreach (ActiveEffectElement e in playerEffects)
        {
            if (e.visualToDestroy != null)
            {
                Destroy(e.visualToDestroy);
            }
            Destroy(e.gameObject);
        }
        foreach (ActiveEffectElement e in enemyEffects)
        {
            if (e.visualToDestroy != null)
            {
                Destroy(e.visualToDestroy);
            }
            Destroy(e.gameObject);
        }
        playerEffects.Clear();
        enemyEffects.Clear();
    }

    /// <summary>
    /// Enemy death handler. It does nothing without an enemy model. Otherwise it unsubscribes both
    /// death handlers, plays the death animation, stops further turns via dead, and shows victory
    /// when the death animation raises its event.
    /// </summary>
    void RunPlayerWon()
    {
        if (enemyAnimator != null)
        {
            ClearActiveEffects();
            enemy.Parametrs.OnUnitDead -= RunPlayerWon;
            player.Parametrs.OnUnitDead -= RunPlayerLost;
            enemyAnimator.PushAnimation(AnimationType.death);
            dead = true;
            enemyAnimator.OnDeathEvent += ShowVictory;
        }
    }
    
    /// <summary>
    /// The battle node removes its own win handler, so one that a win exit's next battle adds stays.
    /// </summary>
    public void ThrowVictory()
    {
        // Unlike CallBattleFail, this neither checks nor clears OnPlayerWon, so a handler must be
        // attached before the continue flow calls it.
        OnPlayerWon();
    }

    /// <summary>
    /// Marks the battle over and shows the loss screen once the player's death animation raises its
    /// event.
    /// </summary>
    public void ThrowLost()
    {   
        dead = true;
        playerAnimator.PushAnimation(AnimationType.death);
        playerAnimator.OnDeathEvent += () => { ShowYouDied(); };
    }

    /// <summary>
    /// Runs the loss callback at most once; clearing it makes repeat calls do nothing.
    /// </summary>
    public void CallBattleFail()
    {
        if (OnPlayerLost != null)
        {
            OnPlayerLost();
            OnPlayerLost = null;
        }
    }

    /// <summary>
    /// Player death handler: clears effects, removes both death handlers, then starts the death
    /// sequence.
    /// </summary>
    void RunPlayerLost()
    {
        ClearActiveEffects();
        enemy.Parametrs.OnUnitDead -= RunPlayerWon;
        player.Parametrs.OnUnitDead -= RunPlayerLost;
        ThrowLost();
    }

    /// <summary>
    /// The player moves first unless enemyFirst is set.
    /// </summary>
    void BeginFight(bool enemyFirst)
    {
        _isPlayerStep = !enemyFirst;
        StartCoroutine("OnStartStep");
    }

    /// <summary>
    /// Turn start. After 0.3 seconds, and only if nobody has died, the acting side's effects tick.
    /// The player's turn then also ticks cooldowns, unlocks buttons and raises the player's sort
    /// order; the enemy's turn ticks enemy cooldowns and hands control to the Npc.
    /// </summary>
    public IEnumerator OnStartStep()
    {
        yield return new WaitForSeconds(0.3f);

        if (dead)
        {
            yield break;
        }

        // effects before start
        UpdateActiveEffects();

		if (_isPlayerStep)
        {
            // cooldowns
            UpdateEquipCooldownsP();

            // you died after poisoned :-(
            if (!dead)
            {
                // Ticking effects can kill the player and set dead through RunPlayerLost, so
                // buttons stay locked in that case.
                LockPlayerEquipment(true);
            }

            player.OnStartStep();
            playerAnimator.SetOrderInLayer(activeCharSortingLayer);
            enemyAnimator.SetOrderInLayer(passiveCharSortingLayer);
        }
        else
        {
            UpdateEquipCooldownsE();
            enemy.OnStartStep();
            playerAnimator.SetOrderInLayer(passiveCharSortingLayer);
            enemyAnimator.SetOrderInLayer(activeCharSortingLayer);
        }
    }

    /// <summary>
    /// For items with a cooldown, stepsToReuse drops by one per player turn while it is above 1,
    /// and StopItemCooldown runs once it reaches 1 or less. For example, 3 becomes 2, then 1, and
    /// on the next turn the cooldown stops.
    /// </summary>
    void UpdateEquipCooldownsP()
    {
        if (dead)
        {
            return;
        }

        foreach (EquipElement e in PlayerEquipments)
        {
            if (e.Equipment.Cooldown > 0)
            {
                if (e.stepsToReuse > 1)
                {
                    e.stepsToReuse -= 1;
                }
                else
                {
                    e.StopItemCooldown();
                }
            }
        }
    }

    /// <summary>
    /// Same countdown for enemy items, without the dead check.
    /// </summary>
    void UpdateEquipCooldownsE()
    {
        foreach (EquipElement e in EnemyEquipments)
        {
            if (e.Equipment.Cooldown > 0)
            {
                if (e.stepsToReuse > 1)
                {
                    e.stepsToReuse -= 1;
                }
                else 
                {
                    e.StopItemCooldown();
                }
            }
        }
    }

    /// <summary>
    /// Locks the player's buttons and drops all animator subscriptions from this turn so
    /// OnAttackEnd and hit events cannot fire twice. It then flips the turn, gives both units the
    /// same player-turn flag, and starts the next turn.
    /// </summary>
    public void OnEndStep()
    {
        LockPlayerEquipment(false);

        enemyAnimator.UnsubscribeAll();
        playerAnimator.UnsubscribeAll();

        _isPlayerStep = !_isPlayerStep;

        player.MyStep = _isPlayerStep;
        enemy.MyStep = _isPlayerStep;

        StartCoroutine("OnStartStep");
    }

    public bool IsPlayerStep()
    {
        return _isPlayerStep;
    }

    /// <summary>
    /// Adds one effect to a unit. If it lands on the acting side, or has zero duration, it is
    /// applied once right away; with a duration of 1 or less nothing more is kept. Otherwise an
    /// icon tracks the remaining turns. For example, a 3-turn enemy-targeted effect used on the
    /// player's turn is not applied now; its icon ticks at the enemy's turn starts.
    /// </summary>
    void AddActiveEffect(ActiveEffect ef, bool toPlayer)
    {
        Debug.Log("Adding active effect to " + (toPlayer ? "player" : "enemy") + " Effect: " + ef.StatID.ToString() + " Duration: " + ef.Duration);
        bool applyOnce = toPlayer == _isPlayerStep || ef.Duration == 0;

        if (applyOnce)
        {
            // toPlayer picks both the parameter set and the popup that shows the change.
            ActiveEffectsProcessor.ProcessEffect(ef, toPlayer ? player.Parametrs : enemy.Parametrs, 1, toPlayer ? playerMessage : enemyMessage,null
                ,false);
            // no more turns
            if (ef.Duration <= 1)
            {
                return;
            }
        }

        // убираем тики хода
        if (ef.StatID == UnitParametrs.StunTime)
        {
            // Stun does not stack. If an icon already exists, a longer duration replaces the
            // shorter one and moves the icon last. A shorter or equal one is dropped, and no
            // second icon is made.
            if (toPlayer)
            {
                foreach (ActiveEffectElement e in playerEffects)
                {
                    if (e.effect.StatID == UnitParametrs.StunTime)
                    {
                        if (e.duration < ef.Duration)
                        {
                            e.SetDuration(ef);
                            e.transform.SetAsLastSibling();
                        }
                        return;
                    }
                }
            }
            else
            {
                foreach (ActiveEffectElement e in enemyEffects)
                {
                    if (e.effect.StatID == UnitParametrs.StunTime)
                    {
                        if (e.duration < ef.Duration)
                        {
                            e.SetDuration(ef);
                            e.transform.SetAsLastSibling();
                        }
                        return;
                    }
                }
            }
        }
        GameObject newEffect = null;
        // Only these five stats have icon prefabs. Others, such as DamageNeutral, Armor or Shield,
        // leave newEffect null, are logged and are not tracked for later turns.
        switch (ef.StatID)
        {
            case UnitParametrs.DamageArmor:
                newEffect = Instantiate(corrosEffectPrefab);
                break;
            case UnitParametrs.Damage:
                newEffect = Instantiate(fireEffectPrefab);
                break;
            case UnitParametrs.DamageShield:
                newEffect = Instantiate(shockEffectPrefab);
                break;
            case UnitParametrs.StunTime:
                newEffect = Instantiate(stunEffectPrefab);
                break;
            case UnitParametrs.HpCurrent:
                newEffect = Instantiate(healEffectPrefab);
                break;
        }

        if (newEffect != null)
        {
            newEffect.transform.parent = toPlayer ? playerEffectRoot : enemyEffectRoot;
            newEffect.transform.localPosition = Vector3.zero;
            newEffect.transform.localRotation = Quaternion.identity;
            newEffect.transform.localScale = Vector3.one;
            ActiveEffectElement el = newEffect.GetComponent<ActiveEffectElement>();
            el.SetupNewItem(ef, toPlayer);

            // The stun model is placed on the unit's stun spot and tied to the icon, so destroying
            // the icon also removes it.
            if (ef.StatID == UnitParametrs.StunTime)
            {
                GameObject stunEffect = Instantiate(stunVisualEffect);
                stunEffect.transform.SetParent(toPlayer ? playerStunEffectSpot : enemyStunEffectSpot);
                stunEffect.transform.localPosition = Vector3.zero;

                el.visualToDestroy = stunEffect;
            }



            // The immediate application already used one turn, so the icon's duration is reduced
            // once to match.
            if (applyOnce)
            {
                el.DecreaseDuration();
            }


            if (toPlayer)
            {
                playerEffects.Add(el);
            }
            else
            {
                enemyEffects.Add(el);
            }
        }
        else
        {
            Debug.Log("Failed to instantiate effect!!!");
        }
    }

    /// <summary>
    /// Ticks only the acting side's icons. The side's stun state goes to both its animator and the
    /// processor before stats and HUD are refreshed. The player's HUD refreshes through
    /// EventMapController, the enemy's through UpdateNpcStatus.
    /// </summary>
    void UpdateActiveEffects()
    {
        if (_isPlayerStep)
        {
            playerAnimator.isStunned = player.IsStunned();
            ActiveEffectsProcessor.ProcessEffectList(playerEffects,player.Parametrs, playerMessage, playerAnimator, player.IsStunned());
            playerMessage.ShowDamage();
			player.Parametrs.UpdateParametrs(true);
            EventMapController.Instance.UpdateParametrs(true);
        }
        else
        {
            enemyAnimator.isStunned = enemy.IsStunned();
            ActiveEffectsProcessor.ProcessEffectList(enemyEffects, enemy.Parametrs, enemyMessage, enemyAnimator, enemy.IsStunned());
            enemy.Parametrs.UpdateParametrs(true);
            enemyMessage.ShowDamage();
			UpdateNpcStatus();
		}
    }
    /// <summary>
    /// Numbers the player's buttons 1, 2, 3 and so on in child order. The 0.1-second wait lets
    /// Unity finish deferred Destroy and reparenting first. GetComponentsInChildren without
    /// includeInactive skips hidden elements, so only the current tab's buttons get keys. For
    /// example, tab 2 showing three items binds them to 1, 2 and 3.
    /// </summary>
    IEnumerator BindWeaponKeys()
    {
        
        yield return new WaitForSeconds(0.1f);
        EquipElement[] elements = PlayerEquipRoot.GetComponentsInChildren<EquipElement>();
        for (int i = 0; i < elements.Length; ++i)
        {
     
            elements[i].BindKey(i + 1);
        }
    }


    /// <summary>
    /// Spends one use of every element matching equipID. For the player, the inventory decides:
    /// when none are left, the button is removed, the tooltip hidden and keys rebound. For the
    /// enemy, the element's own count decides, and at zero the item is also removed from the Npc.
    /// </summary>
    void ReduceEquipmentUses(int equipID, bool isPlayer)
    {
        if (isPlayer)
        {
            for (int i = 0; i < PlayerEquipments.Count; i++)
            {
                EquipElement e = PlayerEquipments[i];
                if (e.Equipment.External_id == equipID)
                {
                    bool stillHas = player.Items.DecreaseUseCount(equipID);
                    if (!stillHas)
                    {
                        PlayerEquipments.RemoveAt(i);
                        Destroy(e.gameObject);
                        EventMapController.Instance.tooltipController.HideTooltip();
                        StartCoroutine(BindWeaponKeys());
                    }
                    else
                    {
                        e.DecreaseUsesCount();
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < EnemyEquipments.Count; i++)
            {
                EquipElement e = EnemyEquipments[i];
                if (e.Equipment.External_id == equipID)
                {
                    e.DecreaseUsesCount();
                    if (e.usesCount <= 0)
                    {
                        enemy.DeleteEquipment(equipID);
                        EnemyEquipments.RemoveAt(i);
                        Destroy(e.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// false disables every player button. true enables only buttons whose stepsToReuse is 0,
    /// leaving cooling items as they are.
    /// </summary>
    void LockPlayerEquipment(bool state)
    {

        foreach (EquipElement el in PlayerEquipments)
        {
            if (!state)
            {
                el.Button.interactable = state;
            }
            else
            {
                if (el.stepsToReuse == 0 && state)
                {
                    el.Button.interactable = state;
                }
            }
        }
    }

    /// <summary>
    /// Runs on the player animator's effect event after a non-attacking action. It clears itself
    /// first so it fires once, then refreshes stats, HUD and popup and plays the queued effects.
    /// </summary>
    void OnPlayerGetEffect()
    {
        if (playerAnimator != null)
        {
            playerAnimator.OnEffectEvent = null;
            player.Parametrs.UpdateParametrs(false);
            EventMapController.Instance.UpdateParametrs(true);
            playerMessage.ShowDamage();
            PlayPlayerEffect();
        }
    }

    /// <summary>
    /// Enemy counterpart of OnPlayerGetEffect.
    /// </summary>
    void OnEnemyGetEffect()
    {
        if (enemyAnimator != null)
        {
            enemyAnimator.OnEffectEvent = null;
            enemy.Parametrs.UpdateParametrs(false);
            UpdateNpcStatus();
            enemyMessage.ShowDamage();
            PlayEnemyEffect();
        }
    }

    /// <summary>
    /// Resolves one item use for either side. It finds the element (the last match wins) and rolls
    /// each effect's chance. It then queues visuals, spends a use and starts the cooldown. Finally
    /// it plays an attack or activation and subscribes animator events that finish the turn. An
    /// unknown id ends the turn at once.
    /// </summary>
    public void OnEquipmentUse(int equipID, bool isPlayer)
    {
        EquipElement equipEl = null;
        if (isPlayer)
        {
            // Buttons are locked as soon as an item is chosen, so a second click cannot fire
            // during the animation.
            LockPlayerEquipment(false);
            foreach (EquipElement item in PlayerEquipments)
            {
                if (item.Equipment.External_id == equipID)
                {
                    equipEl = item;
                }
            }
        }
        else
        {
            foreach (EquipElement item in EnemyEquipments)
            {
                if (item.Equipment.External_id == equipID)
                {
                    equipEl = item;
                }
            }
        }

        bool damageObserved = false;

        if (equipEl == null)
        {
            OnEndStep();
            return;
        }

        Equipment equip = equipEl.Equipment;

        // APPLY EFFECTS & EQUIPMENTS
        foreach (ActiveEffect ef in equip.GetActiveEffects())
        {
            // Since && binds tighter than ||, HpCurrent counts as damage only with a negative
            // Delta. The other four stats count whatever their sign. Any one match makes the use
            // an attack.
            if (ef.StatID == UnitParametrs.DamageArmor ||
                ef.StatID == UnitParametrs.DamageShield ||
                ef.StatID == UnitParametrs.DamageNeutral ||
                ef.StatID == UnitParametrs.Damage ||
                ef.StatID == UnitParametrs.StunTime ||
                ef.StatID == UnitParametrs.HpCurrent && ef.Delta < 0)
            {
                damageObserved = true;
            }

            // eff % chance
            float chance = Random.Range(0f, 100f);

            // The roll is uniform in 0 to 100, and an effect applies only when the roll is below
            // Chance. With Chance 30, a roll of 29.9 applies and 30 skips; Chance 100 always
            // applies and 0 never does.
            if (chance >= ef.Chance)
            {
                continue;
            }
            // players effects to player and oposite
            bool toPlayer = ef.IsSelf == isPlayer;
            // Self effects land on the user and the others on the opponent: a player item's
            // non-self effect goes to the enemy.
            AddActiveEffect(ef, toPlayer);
        }
        // Visuals are only queued here; they play when the hit or effect event arrives.
        SetEquipEffect(equip.GetActiveEffects(), isPlayer);
        if (equip.MaxUses > 0)
        {
            // Only limited-use items, with MaxUses above 0, spend a use.
            ReduceEquipmentUses(equipID, isPlayer);
        }

        if (equip.Cooldown > 0)
        {
            equipEl.StartItemCooldown();
        }
        if (isPlayer)
        {
            if (damageObserved)
            {

                if (backParallax != null)
                {
                    backParallax.SlideRight();
                }

                // Types not listed keep the generic attack animation.
                AnimationType attAnim = AnimationType.attack;
                switch (equip.EquipType)
                {
                    case EquipmentType.staff:
                        attAnim = AnimationType.attack;
                        break;
                    case EquipmentType.grenade:
                        attAnim = AnimationType.throw_bombs;
                        break;
                    case EquipmentType.pistol:
                        attAnim = AnimationType.shot;
                        break;
                    case EquipmentType.rifle:
                        attAnim = AnimationType.shot_2;
                        break;
                    case EquipmentType.fisting:
                        attAnim = AnimationType.attack_hand;
                        break;
                }

                if (!string.IsNullOrEmpty(equip.graphicsPath))
                {
                    // The weapon sprite is swapped only when a graphics path is set; the second
                    // argument is true only for rifles.
                    weaponAttacher.ReplaceSprite(equip.graphicsPath, equip.EquipType == EquipmentType.rifle);
                }
				playerAnimator.PushAnimation(attAnim);
                // The turn ends when the attack animation ends, and damage visuals play at its
                // damage event through EnemyGetHit.
                playerAnimator.OnAttackEnd += OnEndStep;
                playerAnimator.OnDamageEvent += EnemyGetHit;
            }
            else
            {
                if (backParallax != null)
                {
                    backParallax.SlideLeft();
                }

                playerAnimator.PushAnimation(AnimationType.activate);
                playerAnimator.OnAttackEnd += OnEndStep;
                playerAnimator.OnEffectEvent += OnPlayerGetEffect;
                UpdateNpcStatus();
            }
        }
        else
        {
            if (damageObserved)
            {
                if (backParallax != null)
                {
                    backParallax.SlideLeft();
                }
                if (enemyAnimator != null)
                {
                    enemyAnimator.PushAnimation(AnimationType.attack);
                    enemyAnimator.OnAttackEnd += OnEndStep;
                    enemyAnimator.OnDamageEvent += PlayerGetHit;
                }
            }
            else
            {
                // A non-attacking enemy action has no animation event to wait for, so visuals, HUD
                // and the turn change all happen at once.
                enemyAnimator.PushAnimation(AnimationType.idle);
                enemy.Parametrs.UpdateParametrs(true);
                UpdateNpcStatus();
                PlayEnemyEffect();
                player.Parametrs.UpdateParametrs(true);
                EventMapController.Instance.UpdateParametrs(true);
                OnEndStep();
            }
        }

    }

    /// <summary>
    /// Runs at the player's damage event. It clears that event so it fires once, then plays the
    /// enemy's hurt animation and refreshes enemy stats. It plays both sides' queued effects, so
    /// the attacker's self effects show too, and updates the HUD and popup.
    /// </summary>
    void EnemyGetHit()
    {
        // Попал в цель
        if (enemyAnimator != null)
        {
            playerAnimator.OnDamageEvent = null;
            enemyAnimator.PushAnimation(AnimationType.damage);
            enemy.Parametrs.UpdateParametrs(false);
            PlayEnemyEffect();
            PlayPlayerEffect();
            UpdateNpcStatus();
            enemyMessage.ShowDamage();
        }
    }

    /// <summary>
    /// Mirror of EnemyGetHit for the enemy's attack landing on the player.
    /// </summary>
    void PlayerGetHit()
    {
        if (playerAnimator != null)
        {
            playerAnimator.PushAnimation(AnimationType.damage);
            enemyAnimator.OnDamageEvent = null;
            player.Parametrs.UpdateParametrs(false);
            PlayPlayerEffect();
            PlayEnemyEffect();
            EventMapController.Instance.UpdateParametrs(true);
            playerMessage.ShowDamage();
        }

    }

    /// <summary>
    /// Starts the loss fade in Update, reports the death only if the analytics instance exists,
    /// switches the music back to the world and hides the advice button.
    /// </summary>
    public void ShowYouDied()
    {
        youDiedBack.sprite = lostSprite;
        youDiedBack.gameObject.SetActive(true);
        youDiedTimer = 0f;
        showingDied = true;

        if (StarStoryAnalytics.Instance != null)
        {
            StarStoryAnalytics.Instance.SendDeath();
        }

        EventMapController.Instance.musicPlayer.CrossfadeFromBattle();
        EventMapController.Instance.musicPlayer.ResumeWorldAfterBattle();

        enemyAdviceButton.gameObject.SetActive(false);
    }


    /// <summary>
    /// Records the win for achievements before starting the same fade with the victory sprite.
    /// </summary>
    public void ShowVictory()
    {
        SaveController.Instance.CurrentInfo.achievementStats.AddBattleVictory();
        youDiedBack.sprite = winSprite;
        youDiedBack.gameObject.SetActive(true);
        youDiedTimer = 0f;
        showingVictory = true;
        EventMapController.Instance.musicPlayer.CrossfadeFromBattle();
        EventMapController.Instance.musicPlayer.ResumeWorldAfterBattle();

        enemyAdviceButton.gameObject.SetActive(false);
    }


    /// <summary>
    /// Counts every player button, hidden ones included, to get the tab count. If tabs shrank, it
    /// moves to the last one.
    /// </summary>
    public void UpdateInventoryTabs()
    {
        EquipElement[] elements = PlayerEquipRoot.GetComponentsInChildren<EquipElement>(true);
        tabCount = invTabs.UpdateTabsCount(elements.Length);
        if (currentTab > tabCount)
        {
            SetActiveTab(tabCount);
        }
    }

    /// <summary>
    /// Each tab shows seven buttons in child order: tab 1 shows 0 to 6, tab 2 shows 7 to 13, and
    /// tab 3 shows 14 onwards. For example, with 10 buttons, tab 2 shows 7, 8 and 9. Keys are
    /// rebound only when the tab changes, and other indices just record currentTab.
    /// </summary>
    public void SetActiveTab(int index)
    {
        EquipElement[] elements = PlayerEquipRoot.GetComponentsInChildren<EquipElement>(true);
        if (currentTab != index)
        {
            StartCoroutine(BindWeaponKeys());
        }
        currentTab = index;
        if (index == 1)
        {
            invTabs.SetActiveTab(index);
            for (int i = 0; i < elements.Length; ++i)
            {
                if (i < 7)
                {
                    elements[i].gameObject.SetActive(true);
                }
                else
                {
                    elements[i].gameObject.SetActive(false);
                }
            } 
        }
        if (index == 2)
        {
            invTabs.SetActiveTab(index);
            for (int i = 0; i < elements.Length; ++i)
            {
                if (i >= 7 && i < 14)
                {
                    elements[i].gameObject.SetActive(true);
                }
                else
                {
                    elements[i].gameObject.SetActive(false);
                }
            }
        }
        if (index == 3)
        {
            invTabs.SetActiveTab(index);
            for (int i = 0; i < elements.Length; ++i)
            {
                if (i >= 14 )
                {
                    elements[i].gameObject.SetActive(true);
                }
                else
                {
                    elements[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// currentTab is the tab shown, and tabCount comes from invTabs.
    /// </summary>
    int currentTab = 1;
    int tabCount = 1;

    /// <summary>
    /// Refreshes tabs every frame, so buttons added or removed mid-battle are paged without extra
    /// calls, then advances the result fade.
    /// </summary>
    void Update()
    {
        UpdateInventoryTabs();
        SetActiveTab(currentTab);
        // fade in "You died"
        if (showingDied || showingVictory)
        {
            youDiedTimer += Time.deltaTime;
            // 2 sec
            if (youDiedTimer < 2f)
            {
                // blackout fade
                float alpha = Mathf.Lerp(0, 0.9f, youDiedTimer / 2f);
                // The background fades from 0 to 0.9 over two seconds; at 1.5 seconds alpha is
                // 0.675.
                youDiedBack.color = new Color(255, 255, 255, alpha);
                // sec 1 - 2    "you died" fade
                if (youDiedTimer > 1f)
                {
                    // The text fades in during the second second. At 1.5 seconds, youDiedTimer - 1
                    // = 0.5, giving alpha 0.5.
                    float textAlpha = Mathf.Lerp(0f, 1f, youDiedTimer - 1);
                    if (showingDied)
                    {
                        youDiedText.color = new Color(255, 255, 255, textAlpha);
                    }
                    else if (showingVictory)
                    {
                        victoryText.color = new Color(255, 255, 255, textAlpha);
                    }
                }
            }
            else
            {
                // After two seconds the final alpha is fixed, the right button appears and both
                // flags clear, so this branch runs once.
                if (showingDied)
                {
                    youDiedText.color = new Color(255, 255, 255, 1f);
                    youDiedButton.SetActive(true);
                }
                else if (showingVictory)
                {
                    victoryText.color = new Color(255, 255, 255, 1f);
                    continueButton.SetActive(true);
                }
                youDiedBack.color = new Color(255, 255, 255, 0.9f);
                showingDied = false;
                showingVictory = false;
            }
        }
    }

    /// <summary>
    /// Undoes StartBattle. It restores the world UI, music-free map state and player object, resets
    /// the overlay, and destroys the enemy model, background and all equipment buttons. Effect
    /// icons are not touched here; death handlers and the next StartBattle clear them.
    /// </summary>
    public void EndFight()
    {
        Debug.Log("-- END FIGHT FUNC");
        EventMapController.Instance.PlacePlayerParamsForJourney();
        EventMapController.Instance.tooltipController.HideTooltip();
        EventMapController.Instance.scrollerArea.SetActive(true);
        runningBattle = false;
        player.PlayerTransform.gameObject.SetActive(true);
        player.SetInBattle(false);
        playerAnimator.UnsubscribeAll();
        // The lambda added by ThrowLost is dropped so a later death does not show the screen
        // twice.
        playerAnimator.OnDeathEvent = null;
        youDiedBack.color = new Color(255, 255, 255, 0f);
        youDiedBack.gameObject.SetActive(false);
        youDiedText.color = new Color(141f, 0, 0, 0f);
        victoryText.color = new Color(141f, 0, 0, 0f);
        youDiedButton.SetActive(false);
        continueButton.SetActive(false);

        if (enemyAnimator != null)
        {
            Destroy(enemyAnimator.gameObject);
        }

        if (back != null)
        {
            Destroy(back);
        }

        foreach (EquipElement eq in PlayerEquipments)
        {
            Destroy(eq.gameObject);
        }
        PlayerEquipments = new List<EquipElement>(4);

        foreach (EquipElement eq in EnemyEquipments)
        {
            Destroy(eq.gameObject);
        }
        EnemyEquipments = new List<EquipElement>(4);
        // Stun is reset so the player does not leave battle stunned.
        player.Parametrs.SetParametr(UnitParametrs.StunTime, 0);
        //summon parallax
        EventMapController.Instance.parallax.gameObject.SetActive(true);
    }
}
