-- Battles: the equipment (ids 701-799) that enemies carry and the player may find, its active effects,
-- and the dialogs (70-72) whose battle node (DialogNodeStartBattle) starts a fight. Codes: see rows.sql.
-- An effect on the other side with duration 0 lands at once; one with a duration ticks at the start of
-- that side's turns (stun: the turns it skips).
INSERT INTO item (id, type, external_id, name, description, weight, icon_path) VALUES
	(701, 0, 701, 'eq_club', 'eq_club_desc', 2, 'Icons/Equipment/club'),
	(702, 0, 702, 'eq_stim', 'eq_stim_desc', 1, 'Icons/Equipment/stim'),
	(703, 0, 703, 'eq_zapper', 'eq_zapper_desc', 2, 'Icons/Equipment/zapper'),
	(704, 0, 704, 'eq_acid_bomb', 'eq_acid_bomb_desc', 1, 'Icons/Equipment/acid_bomb'),
	(705, 0, 705, 'eq_shocker', 'eq_shocker_desc', 1, 'Icons/Equipment/shocker');
INSERT INTO equip (id, cooldown, rechargable, max_uses, resource_cost, equip_type, effect_path, icon_path, graphics_path,
	charge_resource_id, charge_resource_cost) VALUES
	(701, 0, FALSE, 0, 0, 0, 'Effects/hit', 'Icons/Equipment/club', 'Weapons/club', 0, 0),
	(702, 3, FALSE, 0, 0, 3, 'Effects/heal', 'Icons/Equipment/stim', 'Weapons/stim', 0, 0),
	(703, 0, FALSE, 0, 0, 1, 'Effects/shock', 'Icons/Equipment/zapper', 'Weapons/zapper', 0, 0),
	(704, 0, FALSE, 1, 0, 2, 'Effects/boom', 'Icons/Equipment/acid_bomb', 'Weapons/acid_bomb', 0, 0),
	(705, 0, TRUE, 2, 0, 1, 'Effects/shock', 'Icons/Equipment/shocker', 'Weapons/shocker', 10, 1);
INSERT INTO active_effect (id, stat_id, delta, is_self, duration, chance, name, icon_path) VALUES
	(701, 14, 8, FALSE, 0, 100, 'effect_hit', 'Icons/Effects/hit'),
	(702, 1, 4, TRUE, 3, 100, 'effect_regen', 'Icons/Effects/regen'),
	(703, 13, 6, FALSE, 0, 100, 'effect_shock', 'Icons/Effects/shock'),
	(704, 12, 6, FALSE, 0, 100, 'effect_corrosion', 'Icons/Effects/corrosion'),
	(705, 10, 1, FALSE, 1, 100, 'effect_stun', 'Icons/Effects/stun');
INSERT INTO equip_effect (equip_id, effect_id) VALUES (701, 701), (702, 702), (703, 703), (704, 704), (704, 705), (705, 703);

-- Dialog 70, an ambush: a scripted bandit (30 HP, armor 4, shield 2; the club while above half its HP,
-- the stim at half or below), the win exit to node 2 and the loss exit to node 3.
INSERT INTO dialog (id, description) VALUES (70, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Name>ambush</Name><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeStartBattle"><Id>1</Id><Targets><int>2</int><int>3</int></Targets><Type>StartBattle</Type>
<monsterName>Bandit</monsterName><Equipment><UnlockItemAction><EquipmentId>701</EquipmentId><LockMinHp>51</LockMinHp></UnlockItemAction>
<UnlockItemAction><EquipmentId>702</EquipmentId><LockMaxHp>50</LockMaxHp></UnlockItemAction></Equipment>
<MaxHp>30</MaxHp><Armor>4</Armor><Shield>2</Shield><enemyAvatar>DialogImages/EnemyAvatars/bandit</enemyAvatar>
<enemyPrefab>EnemyPrefabs/Bandit</enemyPrefab><backgroundPrefab>BattleBackgrounds/Desert</backgroundPrefab><monsterEn>BanditRed</monsterEn></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>2</Id><Targets><int>4</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeReplica"><Id>3</Id><Targets><int>4</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>4</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 71, a robot: a random battle, the enemy rolled by the robots'' monster pool, strong (x1.5).
INSERT INTO dialog (id, description) VALUES (71, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Name>robot</Name><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeStartBattle"><Id>1</Id><Targets><int>2</int></Targets><Type>StartBattle</Type>
<isRandomMonster>1</isRandomMonster><isStrong>1</isStrong><strongKoeff>1.5</strongKoeff>
<enemyPrefab>EnemyPrefabs/Robot</enemyPrefab><backgroundPrefab>BattleBackgrounds/Desert</backgroundPrefab><monsterEn>Robot</monsterEn></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>2</Id></DialogNodeBase>
</Nodes></Dialog>');

-- Dialog 72, scouts: two scripted battles in a row, each enemy striking first, with no loss exit (a lost
-- battle starts a new line); the second enemy has the default look.
INSERT INTO dialog (id, description) VALUES (72, '<Dialog xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Name>scouts</Name><Nodes>
<DialogNodeBase xsi:type="DialogNodeStart"><Id>0</Id><Targets><int>1</int></Targets></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeStartBattle"><Id>1</Id><Targets><int>2</int></Targets><Type>StartBattle</Type>
<monsterName>Scout</monsterName><Equipment><UnlockItemAction><EquipmentId>701</EquipmentId></UnlockItemAction></Equipment>
<enemyStrikesFirst>1</enemyStrikesFirst><MaxHp>10</MaxHp><enemyPrefab>EnemyPrefabs/Bandit</enemyPrefab><monsterEn>BanditGreen</monsterEn></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeStartBattle"><Id>2</Id><Targets><int>3</int></Targets><Type>StartBattle</Type>
<monsterName>Scout leader</monsterName><Equipment><UnlockItemAction><EquipmentId>703</EquipmentId></UnlockItemAction></Equipment>
<enemyStrikesFirst>1</enemyStrikesFirst><MaxHp>10</MaxHp><monsterEn>Shrimp</monsterEn></DialogNodeBase>
<DialogNodeBase xsi:type="DialogNodeNextNode"><Id>3</Id></DialogNodeBase>
</Nodes></Dialog>');
